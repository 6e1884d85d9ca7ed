/*
 * Records a document return and the workflow status it moved to, stored as a raw ushort in the
 * same way as the delivery detail's status field.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {

    using System;
    using System.Xml.Serialization;

    using EnumsAssembly = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    [Serializable]
    public class DocumentReturnHistoryInfoDetail : HistoryInfoDetailBase {

        public ushort NewWorkflowStatus { get; set; }

        public override EnumsAssembly.HistoryInfoType HistoryInfoType { get; protected set; } =
            EnumsAssembly.HistoryInfoType.DocumentReturn;
    }
}
