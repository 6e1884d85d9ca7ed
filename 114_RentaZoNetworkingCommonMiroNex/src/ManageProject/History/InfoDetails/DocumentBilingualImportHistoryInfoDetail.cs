/*
 * Records a bilingual file import into a document. The format is kept as free text rather than an
 * enum, so any string is stored as given.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {

    using System;
    using System.Xml.Serialization;

    using EnumsAssembly = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    [Serializable]
    public class DocumentBilingualImportHistoryInfoDetail : HistoryInfoDetailBase {

        public override EnumsAssembly.HistoryInfoType HistoryInfoType { get; protected set; }=
            EnumsAssembly.HistoryInfoType.DocumentBilingualImport;

        public string BilingualFormat { get; set; }
    }
}
