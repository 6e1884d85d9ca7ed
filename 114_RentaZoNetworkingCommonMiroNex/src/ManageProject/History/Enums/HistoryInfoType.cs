/*
 * Kinds of project history record, from assignment and deadline changes to document imports,
 * reports and automated actions. The enum is marked Serializable rather than DataContract, and
 * only its first member has an explicit value.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums
{
	[Serializable]
	public enum HistoryInfoType
	{
		/// <summary>
		/// Every later member counts up by one from this 0, so DeadlineChange is 1, DocumentDeliver
		/// is 2 and ReviewerChangeReport is 39. Inserting or reordering members renumbers all that
		/// follow.
		/// </summary>
		[EnumMember]
		AssignmentChange = 0,
		[EnumMember]
		DeadlineChange,
		[EnumMember]
		DocumentDeliver,
		[EnumMember]
		DocumentReturn,
		[EnumMember]
		WorkflowStatusChange,
		[EnumMember]
		FirstAcceptAssign,
		[EnumMember]
		FirstAcceptAccept,
		[EnumMember]
		FirstAcceptDecline,
		[EnumMember]
		FirstAcceptFailed,
		[EnumMember]
		GroupSourcingAssign,
		[EnumMember]
		GroupSourcingDocumentDeliver,
		[EnumMember]
		SubvendorAssign,
		[EnumMember]
		SubvendorAssignDeadlineChange,
		[EnumMember]
		DocumentSlicing,
		[EnumMember]
		DocumentReconsolidation,
		[EnumMember]
		DocumentImport,
		[EnumMember]
		DocumentRemove,
		[EnumMember]
		DocumentPreTranslation,
		[EnumMember]
		DocumentBilingualImport,
		[EnumMember]
		DocumentToAsiaOnline,
		[EnumMember]
		DocumentFromAsiaOnline,
		[EnumMember]
		WorkStartedOnProject,
		[EnumMember]
		DocumentAnalysisReport,
		[EnumMember]
		DocumentProgressReport,
		[EnumMember]
		DocumentPTA,
		[EnumMember]
		DocumentCopySourceToTarget,
		[EnumMember]
		DocumentXTranslation,
		[EnumMember]
		DocumentEditDistanceStat,
		[EnumMember]
		DocumentReviewerEditDistanceStat,
		[EnumMember]
		DocumentConfirmAndUpdateRows,
		[EnumMember]
		DocumentRowsLocked,
		[EnumMember]
		DocumentSnapshotCreated,
		[EnumMember]
		WorkingTMsDeleted,
		[EnumMember]
		ProjectLaunched,
		[EnumMember]
		ProjectUnlocked,
		[EnumMember]
		DocumentReturnedToSource,
		[EnumMember]
		AutomatedActionStarted,
		[EnumMember]
		DocumentAutoAssignSuccess,
		[EnumMember]
		DocumentAutoAssignFailed,
		/// <summary>
		/// Members appended after this one take 40 and up, leaving existing numbers unchanged.
		/// </summary>
		[EnumMember]
		ReviewerChangeReport
	}
}
