/*
 * Request to remove the listed TB ids from one project for one language; it mirrors AddTBParams
 * without the filter map.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class RemoveTBParams
    {
        [DataMember]
        public Guid ProjectId { get; set; }

        [DataMember]
        public Guid[] TBIds { get; set; }

        [DataMember] 
        public string Lang { get; set; }
    }
}
