/*
 * Criteria for narrowing a history query by modifying user, document name, target language and a
 * free-text term. The same object is echoed back in HistoryInfoData.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System.Runtime.Serialization;

    [DataContract]
    public class LoadHistoryFilter {
        [DataMember]
        public string ModifierUser { get; set; }

        [DataMember]
        public string DocumentName { get; set; }

        [DataMember]
        public string TargetLanguageCode { get; set; }

        [DataMember]
        public string Term { get; set; }
    }
}
