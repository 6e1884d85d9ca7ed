/*
 * Marker history detail that holds nothing but the WorkStartedOnProject type tag from its
 * initializer.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class WorkStartedOnProjectHistoryInfoDetail : HistoryInfoDetailBase {
		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.WorkStartedOnProject;
	}
}
