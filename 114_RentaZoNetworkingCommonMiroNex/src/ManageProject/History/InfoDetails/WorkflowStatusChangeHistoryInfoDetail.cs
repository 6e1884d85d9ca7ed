/*
 * History detail tagged WorkflowStatusChange that stores the old and new workflow status as raw
 * ushort codes rather than an enum, so no value check applies here.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails {
	using System;
	using RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

	[Serializable]
	public class WorkflowStatusChangeHistoryInfoDetail : HistoryInfoDetailBase {
		public ushort OldWorkflowStatus { get; set; }
		public ushort NewWorkflowStatus { get; set; }

		// - Section: Interface
		public override HistoryInfoType HistoryInfoType { get; protected set; } = HistoryInfoType.WorkflowStatusChange;
	}
}
