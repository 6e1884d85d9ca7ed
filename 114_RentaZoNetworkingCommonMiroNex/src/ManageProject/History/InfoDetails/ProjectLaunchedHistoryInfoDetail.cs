/*
 * History detail tagged ProjectLaunched with a flag for whether a distribution file was attached;
 * the flag is false unless set.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class ProjectLaunchedHistoryInfoDetail : HistoryInfoDetailBase {
		public bool DistributionFileAttached { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.ProjectLaunched;
	}
}
