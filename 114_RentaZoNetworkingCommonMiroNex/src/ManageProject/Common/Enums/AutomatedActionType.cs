/*
 * Serializable kinds of automated project action, numbered 0 to 36 without gaps. Each member
 * carries EnumMember, so it takes part in the data contract. Because members serialize by name,
 * renaming one breaks peers that still use the old name.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Common.Enums
{
	/// <summary>
	/// All supported action types.
	/// </summary>
	[DataContract]
	public enum AutomatedActionType
	{
		/// <summary>
		/// Unknown is 0, the value default(AutomatedActionType) gives, so an unset field reads as
		/// Unknown rather than as a real action.
		/// </summary>
		[EnumMember]
		Unknown = 0,

		[EnumMember]
		CreateAnalysisReport = 1,

		[EnumMember]
		PreTranslate = 2,

		[EnumMember]
		LockSegments = 3,

		[EnumMember]
		CreateSnapshot = 4,

		[EnumMember]
		CopySourceToTargetWhereEmpty = 5,

		[EnumMember]
		RunPostTranslationAnalysis = 6,

		[EnumMember]
		XTranslate = 7,

		[EnumMember]
		Export = 8,

		[EnumMember]
		ConfirmAndUpdate = 9,

		[EnumMember]
		DeleteWorkingTMs = 10,

		[EnumMember]
		CreateProgressReport = 11,

		[EnumMember]
		AutoAssignUsersToDocuments = 12,

		[EnumMember]
		LaunchProject = 13,

		[EnumMember]
		ReturnToSource = 14,

		[EnumMember]
		PutUpForFirstAccept = 15,

		[EnumMember]
		CalculateEditDistance = 16,

		[EnumMember]
		CalculateReviewerEditDistance = 17,

		[EnumMember]
		SendToAO = 18,

		[EnumMember]
		ChangeWorkflowStatus = 19,

		[EnumMember]
		ExecuteCustomCode = 20,

		/// <summary>
		/// Values 21 to 31 are export variants alongside the general Export at 8. Each number is
		/// explicit, so a member can be added or moved without shifting the others.
		/// </summary>
		[EnumMember]
		SourceDocumentExport = 21,

		[EnumMember]
		TargetDocumentExport = 22,

		[EnumMember]
		MQXLIFFExport = 23,

		[EnumMember]
		TwoColumnRTFExport = 24,

		[EnumMember]
		TMExport = 25,

		[EnumMember]
		TBExport = 26,

		[EnumMember]
		LiveDocsExport = 27,

		[EnumMember]
		LTExport = 28,

		[EnumMember]
		QAReportExport = 29,

		[EnumMember]
		LQAStatisticsExport = 30,

		[EnumMember]
		LQAErrorListExport = 31,

		[EnumMember]
		ExportChangeTrackedReport = 32,

		[EnumMember]
		CreateReviewerChangeReport = 33,

		[EnumMember]
		ExportContentToCG = 34,

		[EnumMember]
		ExportDeliveredCustomerPortalFiles = 35,

		[EnumMember]
		DeliverToCustomerPortal = 36,
	}
}
