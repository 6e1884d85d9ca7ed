/*
 * Records a document delivery and the workflow status it led to. The status is a raw ushort, so
 * readers must map the number to a status themselves.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {

    using System;
    using System.Xml.Serialization;

    using EnumsAssembly = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    [Serializable]
    public class DocumentDeliverHistoryInfoDetail : HistoryInfoDetailBase {

        public ushort NewWorflowStatus { get; set; }

        public override EnumsAssembly.HistoryInfoType HistoryInfoType { get; protected set; } =
            EnumsAssembly.HistoryInfoType.DocumentDeliver;
    }
}
