/*
 * Describes one project history entry: who made a change and when, which document and target
 * language it concerned, and what kind of entry it is. Kind-specific data travels in
 * HistoryInfoDetail.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System;
    using System.Runtime.Serialization;

    using HistoryEnums = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    [DataContract]
    public class HistoryInfo {

        [DataMember]
        public string ModifierUser { get; set; }

        [DataMember]
        public string ModifierUserFullName { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public string DocumentName { get; set; }

        [DataMember]
        public string DocumentTargetLanguageCode { get; set; }

        [DataMember]
        public HistoryEnums.HistoryInfoType HistoryInfoType { get; set; }

        /// <summary>
        /// This member is typed as the abstract base, so serialization depends on the KnownType
        /// list there to round-trip each concrete detail class.
        /// </summary>
        [DataMember]
        public HistoryInfoDetailBase HistoryInfoDetail { get; set; }
    }
}
