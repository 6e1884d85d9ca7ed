/*
 * Marker history detail with no fields beyond its DocumentReviewerEditDistanceStat type tag,
 * assigned by the initializer at construction.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class DocumentReviewerEditDistanceStatHistoryInfoDetail : HistoryInfoDetailBase {
		// - Section: Interface 
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.DocumentReviewerEditDistanceStat;
	}
}
