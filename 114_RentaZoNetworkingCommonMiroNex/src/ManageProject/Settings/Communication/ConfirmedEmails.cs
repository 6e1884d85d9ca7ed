/*
 * Two switches for mail sent when segments are confirmed, one per document and one for the whole
 * project. The constructor assigns both, overriding their true initializers.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class ConfirmedEmails
    {
        [DataMember]
        public bool DocumentSegmentsConfirmed { get; set; } = true;

        [DataMember]
        public bool ProjectSegmentsConfirmed { get; set; } = true;

        public ConfirmedEmails(bool documentSegmentsConfirmed, bool projectSegmentsConfirmed)
        {
            DocumentSegmentsConfirmed = documentSegmentsConfirmed;
            ProjectSegmentsConfirmed = projectSegmentsConfirmed;
        }
    }
}
