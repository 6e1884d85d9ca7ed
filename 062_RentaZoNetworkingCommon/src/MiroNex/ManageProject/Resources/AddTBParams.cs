/*
 * Request payload that adds the TBs listed in TBIds to project ProjectId for language Lang, with
 * an optional Guid-to-Guid map in FilterForResources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class AddTBParams
    {
        [DataMember] public Guid ProjectId;
        [DataMember] public Guid[] TBIds;
        [DataMember] public string Lang;
        [DataMember] public Dictionary<Guid, Guid> FilterForResources;

        public AddTBParams() { }
    }
}
