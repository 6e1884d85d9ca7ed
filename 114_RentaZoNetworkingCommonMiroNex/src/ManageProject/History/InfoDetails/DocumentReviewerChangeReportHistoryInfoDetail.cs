/*
 * History detail with no extra data; its only content is the fixed ReviewerChangeReport type tag
 * set by the property initializer.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class DocumentReviewerChangeReportHistoryInfoDetail : HistoryInfoDetailBase {
		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.ReviewerChangeReport;
	}
}
