/*
 * Request for a page of one project's history, identified by ProjectGuid. It carries paging
 * parameters and the same filter type that HistoryInfoData echoes back.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System;
    using System.Runtime.Serialization;

    using RentaZo.Networking.Common.MiroNex.Common.Pagination;

    [DataContract]
    public class LoadHistoryParams {

        [DataMember]
        public Guid ProjectGuid { get; set; }

        [DataMember]
        public PaginationParams Pagination { get; set; }

        [DataMember]
        public LoadHistoryFilter Filter { get; set; }
    }
}
