/*
 * Records a change of the user assigned to a role, naming the new user and an optional deadline.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
    using System;
    using System.Xml.Serialization;

    using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;

    using EnumsAssembly = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    [Serializable]
    public class AssignmentChangeHistoryInfoDetail : HistoryInfoDetailBase {

        public override EnumsAssembly.HistoryInfoType HistoryInfoType { get; protected set; }

        public AssignmentRole Role { get; set; }

        public string NewUserName { get; set; }

        /// <summary>
        /// Nullable, so an assignment change can be recorded with no deadline, unlike the required
        /// deadline in DeadlineChangeHistoryInfoDetail.
        /// </summary>
        public Nullable<DateTime> Deadline { get; set; }
    }
}
