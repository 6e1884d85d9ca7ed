/*
 * Marker history detail that carries only the ProjectUnlocked type tag, assigned by its property
 * initializer.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class ProjectUnlockedHistoryInfoDetail : HistoryInfoDetailBase {
		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.ProjectUnlocked;
	}
}
