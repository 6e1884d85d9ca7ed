/*
 * History detail tagged GroupSourcingDocumentDeliver that records the assignment role and a
 * DocumentComplete flag, which is false by default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class GroupSourcingDocumentDeliverHistoryInfoDetail : HistoryInfoDetailBase {
		public AssignmentRole Role { get; set; }
		public bool DocumentComplete { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.GroupSourcingDocumentDeliver;
	}
}
