/*
 * Request to change one TB's UseInQA flag in a project; unlike the other TB requests, it carries
 * no language.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class UpdateTBSettingsParams
    {
        [DataMember]
        public Guid ProjectId { get; set; }
        [DataMember]
        public Guid TBId { get; set; }
        [DataMember]
        public bool UseInQA { get; set; }
    }
}
