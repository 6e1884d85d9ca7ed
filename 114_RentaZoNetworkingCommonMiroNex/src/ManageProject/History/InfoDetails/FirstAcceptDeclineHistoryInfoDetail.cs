/*
 * History detail tagged FirstAcceptDecline that stores the assignment role plus a
 * FirstAcceptFailed flag; both default to their zero values.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class FirstAcceptDeclineHistoryInfoDetail : HistoryInfoDetailBase {
		public AssignmentRole Role { get; set; }
		public bool FirstAcceptFailed { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.FirstAcceptDecline;
	}
}
