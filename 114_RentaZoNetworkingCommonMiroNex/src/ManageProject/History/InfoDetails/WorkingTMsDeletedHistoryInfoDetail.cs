/*
 * History detail tagged WorkingTMsDeleted that lists deleted TM names; the list is null until
 * assigned, and it may also be empty.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using System.Collections.Generic;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class WorkingTMsDeletedHistoryInfoDetail : HistoryInfoDetailBase {
		public List<string> DeletedTMNames { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.WorkingTMsDeleted;
	}
}
