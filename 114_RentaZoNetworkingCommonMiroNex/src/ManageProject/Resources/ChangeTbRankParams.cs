/*
 * Request to reorder a project's TBs for one language; the array's order carries the ranking, and
 * nothing here stops duplicate ids.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class ChangeTBRankParams
    {
        [DataMember]
        public Guid ProjectId { get; set; }

        [DataMember]
        public string Lang { get; set; }

        [DataMember]
        public Guid[] TBsInRankOrder { get; set; }
    }
}
