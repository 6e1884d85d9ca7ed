/*
 * Declares the project service contract and the alert-related enums its messages carry. Operations
 * are Task-returning methods. Every Start operation, and WrapUpProject, returns only a Guid
 * instead of the data it acts on. ServiceKnownType directs WCF to the static GetKnownTypes method
 * of KnownTypeProvider<IProjectService> for extra types the serializer may meet in these messages.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Networking.Common.MiroNex.Projects.Alert;
using RentaZo.Networking.Common.MiroNex.Projects.Alert.Enums;
using RentaZo.Networking.Common.MiroNex.Projects.Enums;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	[ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IProjectService>))]
	public partial interface IProjectService
	{
		/// <summary>
		/// For task-returning methods, WCF drops an Async suffix when naming the operation, so this
		/// one is exposed as ListProjects while the others keep their full names.
		/// </summary>
		[OperationContract]
		Task<ProjectListResult> ListProjectsAsync(ProjectListFilter filter);

		[OperationContract]
		Task<ProjectAlertInformation[]> GetAlertCountsForProjects(Guid[] projects);

		[OperationContract]
		Task<Guid> StartListProjectArchives();

		[OperationContract]
		Task<Guid> StartDeleteProject(DeleteProjectParams deleteParams);

		[OperationContract]
		Task<Guid> StartExportProject(ExportProjectParams exportParams);

		[OperationContract]
		Task<Guid> StartArchiveProject(ArchiveProjectParams archiveParams);

		[OperationContract]
		Task<Guid> StartRestoreArchiveProject(RestoreArchiveProjectParams restoreArchiveParams);

		/// <summary>
		/// Unlike the archive operations around it, this returns a plain Task and no Guid, so
		/// completion of the task is the caller's only result.
		/// </summary>
		[OperationContract]
		Task DeleteArchiveProject(DeleteArchiveProjectParams deleteArchiveParams);

		[OperationContract]
		Task<Guid> StartDownloadArchiveProject(DownloadArchiveProjectParams downloadParams);

		[OperationContract]
		Task<ProjectCounts> GetProjectCounts();

		[OperationContract]
		Task RecycleProject(RecycleProjectParams recycleParams);

		[OperationContract]
		Task RestoreProject(RestoreProjectParams restoreParams);

		[OperationContract]
		Task<Guid> WrapUpProject(WrapUpProjectParams wrapUpParams);

		[OperationContract]
		Task DismissAlerts(DismissAlertParams dismissAlertParams);
	
		[OperationContract]
		Task DismissAllAlerts(DismissAllAlertsParams dismissAllAlertsParams);

		[OperationContract]
		Task<AlertInfoPaginated> ListAlerts(AlertRequest alertRequest);

		[OperationContract]
		Task<Guid> StartDeliverExternalToCustomerPortal(DeliverExternalToCustomerPortalParams deliveryParams);
	}
}

namespace RentaZo.Networking.Common.MiroNex.Projects.Alert.Enums
{
	/// <summary>
	/// This enum is marked Serializable rather than DataContract. Its values are numbered from zero
	/// in declaration order, so inserting a member in the middle shifts the number of every member
	/// after it.
	/// </summary>
	[Serializable]
	public enum AlertInfoType
	{
		[EnumMember]
		AutomationDocumentAlert,

		[EnumMember]
		AutomationTMAlert,

		[EnumMember]
		DocumentImportProblemAlert,

		[EnumMember]
		DocumentReadyForExport,

		[EnumMember]
		FirstAcceptFailed,

		[EnumMember]
		ProjectNotCheckedOut,

		[EnumMember]
		DeadlineMissed,

		[EnumMember]
		SlowProgress,

		[EnumMember]
		AutomationTBAlert,


		[EnumMember]
		AutomationCorpusAlert,

		[EnumMember]
		LTOnlinePmFunctionalityDeactivatedAlert,

		[EnumMember]
		BackgroundTaskJobFailed,


		[EnumMember]
		NewCustomerPortalProject,


		[EnumMember] 
		ContentConnectorDisconnected,


		[EnumMember]
		ExportDeliveredCustomerPortalFiles
	}

	[Serializable]
	public enum AlertSeverity
	{
		[EnumMember]
		Info,

		[EnumMember]
		Warning,

		[EnumMember]
		Error
	}

	/// <summary>
	/// Implicit values continue from the previous member, so the explicit numbers interleave.
	/// ConfirmAndUpdate_NoMasterTM is 3, NoWorkingTM is 27, and CreateSnapshot_DocNotVersioned
	/// restarts at 4, running on to XTranslate_DocsWithoutPrevMajorVersion at 9.
	/// TrackChangesEncountered is 26, and SendToAO_NoSettingsForLanguage resumes at 10, running
	/// through ExportChangeTrackedReport_DeliveryNotFound at 25.
	/// SendContentToCG_ProjectIsNotCGConnected jumps to 28, and the last three follow as 29 to 31.
	/// Each value from 0 to 31 is used exactly once.
	/// </summary>
	[Serializable]
	public enum AutomationProblemType
	{
		[EnumMember]
		UnexpectedError,

		[EnumMember]
		CalculateReviewerEditDistance_DocNotVersioned,

		[EnumMember]
		CalculateReviewerEditDistance_DocNotDelivered,

		[EnumMember]
		ConfirmAndUpdate_NoMasterTM,

		/// <summary>
		/// A member inserted without a value between this one and CreateSnapshot_DocNotVersioned
		/// would get 28, which SendContentToCG_ProjectIsNotCGConnected already holds.
		/// </summary>
		[EnumMember]
		ConfirmAndUpdate_NoWorkingTM = 27,

		[EnumMember]
		CreateSnapshot_DocNotVersioned = 4,

		[EnumMember]
		DeleteWorkingTMs_PrimaryTMsIsMaster,

		[EnumMember]
		LaunchProject_ProjectIsAlreadyDistributed,

		[EnumMember]
		PutUpForFirstAccept_LessThanTwoUsers,

		[EnumMember]
		ReturnToSource_ProjectIsNotSourceConnected,

		[EnumMember]
		XTranslate_DocsWithoutPrevMajorVersion,

		[EnumMember]
		XTranslate_TrackChangesEncountered = 26,

		[EnumMember]
		SendToAO_NoSettingsForLanguage = 10,

		[EnumMember]
		AutoAssign_NoSuitableTranslator,

		[EnumMember]
		AutoAssign_NoSuitableReviewer1,

		[EnumMember]
		AutoAssign_NoSuitableReviewer2,

		[EnumMember]
		ChangeWorkflowStatus_DocsSliced,

		[EnumMember]
		ChangeWorkflowStatus_DocsAssignedToSubvendor,

		[EnumMember]
		CustomMinorNotExisting,

		[EnumMember]
		ExecuteCustomCode_NotExportedDocuments,

		[EnumMember]
		ExecuteCustomCode_ExecutionFailed,

		[EnumMember]
		ExecuteCustomCode_MissingOutput,

		[EnumMember]
		ExecuteCustomCode_NotUpdatedDocuments,

		[EnumMember]
		ExecuteCustomCode_ExecutionNotAllowed,

		[EnumMember]
		ExportToLT_ProjectIsNotLTConnected,

		[EnumMember]
		ExportTargetDocument_TagError,

		[EnumMember]
		ExportTB_QTermTB,

		[EnumMember]
		ExportChangeTrackedReport_DeliveryNotFound,

		[EnumMember]
		SendContentToCG_ProjectIsNotCGConnected = 28,

		[EnumMember]
		SendContentToCG_JobDoesNotExistAnymore,

		[EnumMember]
		SendContentToCG_JobAlreadyCancelled,

		[EnumMember]
		SendContentToCG_UnknownError
	}

	/// <summary>
	/// Unknown is first and therefore zero, the value an unset field holds.
	/// </summary>
	[Serializable]
	public enum BackgroundTaskJobType
	{
		[EnumMember]
		Unknown,

		[EnumMember]
		Statistics,

		[EnumMember]
		Pretranslate,

		[EnumMember]
		XTranslate,

		[EnumMember]
		AnalysisReport,

		[EnumMember]
		EditDistanceReport,

		[EnumMember]
		EditingTimeReport,

		[EnumMember]
		PTAReport,

		[EnumMember]
		ProgressReport,

		[EnumMember]
		ReviewerChangeReport,

		[EnumMember]
		DocumentImport,

		[EnumMember]
		DocumentExport,

		[EnumMember]
		ExportLiveDocs,

		[EnumMember]
		ImportLiveDocs,

		[EnumMember]
		ExportTB,

		[EnumMember]
		ImportTB,

		[EnumMember]
		RepairTB,

		[EnumMember]
		ExportTM,

		[EnumMember]
		ImportTM,

		[EnumMember]
		RepairTM,

		[EnumMember]
		TMRepository,

		[EnumMember]
		SyncLightResource,

		[EnumMember]
		ChangeTrackReport,

		[EnumMember]
		AutomatedAction,
		
		[EnumMember]
		AsiaOnlineMT,
		
		[EnumMember]
		ExportMuse,
		
		[EnumMember]
		ImportMuse
	}

	[Serializable]
	public enum DocumentImportActionType
	{
		[EnumMember]
		ImportAsNew,

		[EnumMember]
		Reimport,

		[EnumMember]
		Update
	}

	[Serializable]
	public enum DocumentImportProblemType
	{
		[EnumMember]
		UnexpectedError,

		[EnumMember]
		CustomCode_ExecutionFailed,

		[EnumMember]
		CustomCode_TimedOut,

		[EnumMember]
		CustomCode_MissingOutput,

		[EnumMember]
		Ambiguous_AutoPickedConfig,
	}
}
