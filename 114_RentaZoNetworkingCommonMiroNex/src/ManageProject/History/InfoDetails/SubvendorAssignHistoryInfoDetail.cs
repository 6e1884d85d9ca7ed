/*
 * History detail tagged SubvendorAssign that holds the role, a subvendor string and a deadline;
 * the string is null and the deadline is DateTime.MinValue until set.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class SubvendorAssignHistoryInfoDetail : HistoryInfoDetailBase {
		public AssignmentRole Role { get; set; }
		public string SubVendor { get; set; }
		public DateTime Deadline { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.SubvendorAssign;
	}
}
