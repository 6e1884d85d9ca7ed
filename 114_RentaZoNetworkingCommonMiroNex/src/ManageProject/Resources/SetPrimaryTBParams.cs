/*
 * Request to make one TB primary for a project and language; TBId is a plain Guid, so this request
 * has no null case.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class SetPrimaryTBParams
    {
        [DataMember]
        public Guid ProjectId { get; set; }
        [DataMember]
        public Guid TBId { get; set; }
        [DataMember]
        public string Lang { get; set; }
    }
}
