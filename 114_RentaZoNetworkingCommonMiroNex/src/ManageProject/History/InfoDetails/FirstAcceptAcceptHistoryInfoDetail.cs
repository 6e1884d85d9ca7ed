/*
 * History detail tagged FirstAcceptAccept that records the assignment role involved; Role holds
 * the enum's default value until set.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class FirstAcceptAcceptHistoryInfoDetail : HistoryInfoDetailBase {
		public AssignmentRole Role { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.FirstAcceptAccept;
	}
}
