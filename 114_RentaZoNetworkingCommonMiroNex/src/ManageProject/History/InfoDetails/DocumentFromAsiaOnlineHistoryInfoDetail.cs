/*
 * Marker detail carrying only its fixed HistoryInfoType. Every other fact about the event lives in
 * the owning HistoryInfo entry.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {

    using System;
    using System.Xml.Serialization;

    using EnumsAssembly = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    [Serializable]
    public class DocumentFromAsiaOnlineHistoryInfoDetail : HistoryInfoDetailBase {

        public override EnumsAssembly.HistoryInfoType HistoryInfoType { get; protected set; } =
            EnumsAssembly.HistoryInfoType.DocumentFromAsiaOnline;
    }
}
