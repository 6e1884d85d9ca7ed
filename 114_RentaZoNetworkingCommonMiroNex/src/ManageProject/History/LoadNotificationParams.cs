/*
 * Request for a page of one project's notifications, identified by ProjectGuid. It carries paging
 * parameters and the term filter echoed in NotificationHistoryInfoData.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System;
    using System.Runtime.Serialization;

    using RentaZo.Networking.Common.MiroNex.Common.Pagination;

    [DataContract]
    public class LoadNotificationParams {
        [DataMember]
        public Guid ProjectGuid { get; set; }

        [DataMember]
        public PaginationParams Pagination { get; set; }

        [DataMember]
        public LoadNotificationFilter Filter { get; set; }
    }
}
