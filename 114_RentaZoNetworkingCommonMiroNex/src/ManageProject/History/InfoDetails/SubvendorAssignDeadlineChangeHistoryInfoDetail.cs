/*
 * History detail tagged SubvendorAssignDeadlineChange that holds the assignment role and a
 * deadline; unlike SubvendorAssign, it carries no subvendor string.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class SubvendorAssignDeadlineChangeHistoryInfoDetail : HistoryInfoDetailBase {
		public AssignmentRole Role { get; set; }
		public DateTime Deadline { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.SubvendorAssignDeadlineChange;
	}
}
