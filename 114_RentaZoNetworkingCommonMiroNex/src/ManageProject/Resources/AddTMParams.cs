/*
 * Request to add the listed TM ids to one project for one language; every member is publicly
 * settable and unchecked.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class AddTMParams
    {
        [DataMember]
        public Guid ProjectId { get; set; }
        [DataMember]
        public Guid[] TMIds { get; set; }
        [DataMember]
        public string Lang { get; set; }
    }
}
