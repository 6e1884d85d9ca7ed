/*
 * Bundles a page of HistoryInfo entries with the LoadHistoryFilter and PaginationInfo that go with
 * it, so a response carries its query next to its results.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System.Runtime.Serialization;

    using RentaZo.Networking.Common.MiroNex.Common.Pagination;

    [DataContract]
    public class HistoryInfoData {
        [DataMember]
        public HistoryInfo[] Data { get; set; }

        [DataMember]
        public LoadHistoryFilter Filter { get; set; }

        [DataMember]
        public PaginationInfo PaginationInfo { get; set; }
    }
}
