/*
 * Holds two flags for confirmation emails, one for document segments and one for project segments.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class ConfirmedEmails
    {
        [DataMember]
        public bool DocumentSegmentsConfirmed = true;
        [DataMember]
        public bool ProjectSegmentsConfirmed = true;
        public ConfirmedEmails(bool documentSegmentsConfirmed, bool projectSegmentsConfirmed)
        {
            DocumentSegmentsConfirmed = documentSegmentsConfirmed;
            ProjectSegmentsConfirmed = projectSegmentsConfirmed;
        }
    }
}
