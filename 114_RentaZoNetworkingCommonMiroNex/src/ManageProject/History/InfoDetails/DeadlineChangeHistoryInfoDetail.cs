/*
 * Records a new deadline set for an assignment role.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {

    using System;
    using System.Xml.Serialization;

    using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
    using EnumsAssembly = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    [Serializable]
    public class DeadlineChangeHistoryInfoDetail : HistoryInfoDetailBase {

        public override EnumsAssembly.HistoryInfoType HistoryInfoType { get; protected set; } =
            EnumsAssembly.HistoryInfoType.DeadlineChange;

        public AssignmentRole Role { get; set; }

        /// <summary>
        /// Not nullable: if nothing sets it, a default DateTime.MinValue is stored. This differs
        /// from the optional deadline on an assignment change.
        /// </summary>
        public DateTime Deadline { get; set; }
    }
}
