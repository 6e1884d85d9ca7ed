/*
 * Marker detail for confirming and updating document rows. Its HistoryInfoType is
 * DocumentConfirmAndUpdateRows, with a plural Rows unlike the class name, and it has no further
 * data.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {

    using System;
    using System.Xml.Serialization;

    using EnumsAssembly = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    [Serializable]
    public class DocumentConfirmAndUpdateRowHistoryInfoDetail : HistoryInfoDetailBase {

        public override EnumsAssembly.HistoryInfoType HistoryInfoType { get; protected set; } =
            EnumsAssembly.HistoryInfoType.DocumentConfirmAndUpdateRows;
    }
}
