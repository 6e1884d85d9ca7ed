/*
 * Request to add the given TB ids to a project for one language. It also carries a
 * FilterForResources map in which each key Guid can name at most one other Guid.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class AddTBParams
    {
        [DataMember]
        public Guid ProjectId { get; set; }
        [DataMember]
        public Guid[] TBIds { get; set; }
        [DataMember]
        public string Lang { get; set; }

        [DataMember]
        public Dictionary<Guid, Guid> FilterForResources { get; set; }
    }
}
