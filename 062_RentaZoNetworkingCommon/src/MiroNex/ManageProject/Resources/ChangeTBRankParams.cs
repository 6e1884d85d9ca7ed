/*
 * Request payload that reorders the TBs of project ProjectId for language Lang, carrying the TB
 * ids as an array in TBsInRankOrder.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class ChangeTBRankParams
    {
        [DataMember] public Guid ProjectId;
        [DataMember] public string Lang;
        [DataMember] public Guid[] TBsInRankOrder;

        public ChangeTBRankParams() { }
    }
}
