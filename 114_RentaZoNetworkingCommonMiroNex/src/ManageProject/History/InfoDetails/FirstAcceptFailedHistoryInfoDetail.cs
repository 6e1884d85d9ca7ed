/*
 * History detail tagged FirstAcceptFailed with the assignment role and a deadline; Deadline is
 * DateTime.MinValue if never set.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class FirstAcceptFailedHistoryInfoDetail : HistoryInfoDetailBase {
		public AssignmentRole Role { get; set; }
		public DateTime Deadline { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.FirstAcceptFailed;
	}
}
