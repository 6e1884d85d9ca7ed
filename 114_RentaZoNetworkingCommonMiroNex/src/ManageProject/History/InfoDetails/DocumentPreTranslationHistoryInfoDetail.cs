/*
 * Marker detail for a document pre-translation event. It carries no data beyond its fixed
 * HistoryInfoType.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {

    using System;
    using System.Xml.Serialization;

    using EnumsAssembly = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    [Serializable]
    public class DocumentPreTranslationHistoryInfoDetail : HistoryInfoDetailBase {

        public override EnumsAssembly.HistoryInfoType HistoryInfoType { get; protected set; } =
            EnumsAssembly.HistoryInfoType.DocumentPreTranslation;
    }
}
