/*
 * Marks that an automated action began and records which action type it was, using an enum from
 * the shared ManageProject.Common.Enums namespace. The entry kind is fixed by the property
 * initialiser at construction.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {

    using System;
    using System.Xml.Serialization;

    using AutomatedActionsEnums = RentaZo.Networking.Common.MiroNex.ManageProject.Common.Enums;
    using EnumsAssembly = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    [Serializable]
    public class AutomatedActionStartedHistoryInfoDetail : HistoryInfoDetailBase {

        public override EnumsAssembly.HistoryInfoType HistoryInfoType { get; protected set; } =
            EnumsAssembly.HistoryInfoType.AutomatedActionStarted;

        public AutomatedActionsEnums.AutomatedActionType AutomatedActionType { get; set; }
    }
}
