/*
 * Bundles a page of NotificationHistoryInfo entries with the LoadNotificationFilter and
 * PaginationInfo that go with it.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System.Runtime.Serialization;

    using RentaZo.Networking.Common.MiroNex.Common.Pagination;

    [DataContract]
    public class NotificationHistoryInfoData {
        [DataMember]
        public NotificationHistoryInfo[] Data { get; set; }

        [DataMember]
        public LoadNotificationFilter Filter { get; set; }

        [DataMember]
        public PaginationInfo PaginationInfo { get; set; }
    }
}
