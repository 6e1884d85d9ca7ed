using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.AsiaOnlineMT;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.CustomerPortal;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject.ArchiveProject;
using RentaZo.Networking.Common.ServerProject.CustomerPortal;
using RentaZo.Networking.Common.ServerProject.EventLog;
using RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Networking.Common.ServerProject.ProjectSync;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;
using RentaZo.Networking.Common.ServerProject.UserAssignment;
using RentaZo.Networking.Common.WebPM;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Networking.Common.ServerProject.ContentProvider;
using RentaZo.Termbase.Common;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// API of the RentaZo server project management
	/// service. The client is expected to hold on to a
	/// single instance of the communication channel
	/// though this object instance.
	/// </summary>
	[ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IServerProjectManager>))]
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IServerProjectManager : IWebPMManager,
		IOnlineProjectFilesystemManager,
		IProjectArchiveManager,
		IServerProjectMTManager
	{
		/// <summary>
		/// Establishes the connection between usr session
		/// and server project with the given GUID. Only live
		/// projects are accepted: if the project is closed,
		/// but exists on the server, a ForbiddenException
		/// is raised; if the project does not exist, an
		/// ObjectNotFoundException is raised.
		/// Events are only sent for projects which are
		/// connected this way.
		/// A work-offline project on user computer and a
		/// server project with same GUID can exist, but
		/// the server project will not accept connections,
		/// the OfflineProjectUploadRejectedException exception
		/// is thrown in this case.
		/// </summary>
		[OperationContract]
		void ConnectProject(Guid projectGuid);

		/// <summary>
		/// Cancels the connection between the current user
		/// connection and the server project. Does nothing
		/// if there is no connection.
		/// </summary>
		[OperationContract]
		void DisconnectProject();

		/// <summary>
		/// Returns a list of server projects of which the
		/// calling sessions user is a member and the server
		/// propject is not closed.
		/// </summary>
		[OperationContract]
		ServerProjectInfoCollecion ListServerProjectOfCallingUserForConnect();

		/// <summary>
		/// Returns a list of server projects of which the
		/// calling sessions user is a member and the server
		/// project is not closed.
		/// </summary>
		[OperationContract]
		ListServerProjectOfCallingUserForCheckoutResult ListServerProjectOfCallingUserForCheckout();

		/// <summary>
		/// Returns a list of server projects of which the
		/// calling sessions user is a member and the server
		/// project is not closed. Detailed informations
		/// added.
		/// </summary>
		[OperationContract]
		ListServerProjectsOfCallingUserForCheckoutResult ListServerProjectsOfCallingUserForCheckout();

		/// <summary>
		/// Returns a list of active or inactive projects of which the
		/// calling sessions user is a project manager.
		/// </summary>
		[OperationContract]
		ServerProjectInfoCollecion ListServerProjectForManagement(bool includeClosed);

		/// <summary>
		/// Retrieves information about a project with
		/// management data.
		/// </summary>
		[OperationContract]
		ServerProjectInfo GetServerProjectInfo(Guid serverProjectGuid);
		/// <summary>
		/// Modifies the server project with associated tasks in queue, transfers.
		/// </summary>
		/// <param name="serverProjectGuid">Project guid</param>
		/// <param name="request">Project variables</param>
		/// <returns>When a non null guid returned, it is the job guid.</returns>		
		[OperationContract]
		Guid BeginModifyServerProject(Guid serverProjectGuid, ServerProjectModificationRequest request, ProjectCreationType creationType = ProjectCreationType.FromScratch);

		/// <summary>
		/// Deletes a server project.
		/// </summary>
		[OperationContract]
		Guid BeginDeleteProject(Guid serverProjectGuid);

		/// <summary>
		/// Returns a unique name for a new project,
		/// based on the server project provided.
		/// </summary>
		[OperationContract]
		string GetUniqueNameForServerProjectClone(Guid serverProjectGuid);

		/// <summary>
		/// Returns whether the clone was accepted; unlike the Begin operations it hands back no job
		/// guid to follow.
		/// </summary>
		[OperationContract]
		bool CloneProject(ServerProjectCloneSettings settings);

		/// <summary>
		/// Returns the address clients are told to connect to, as text.
		/// </summary>
		[OperationContract]
		string GetClientConnectAddress();

		/// <summary>
		/// Lets a client check a name before create or clone; GetUniqueNameForServerProjectClone
		/// gives a free name directly.
		/// </summary>
		[OperationContract]
		bool CheckIfProjectExistsWithName(string name);

		/// <summary>
		/// Lists the effective GUIDs of the users in the groups
		/// of the server project.
		/// Return value is a dictionary, which is indexed by project ID.
		/// </summary>
		[OperationContract]
		Dictionary<Guid, GroupInfo[]> ListServerProjectUserGroupMap(Guid serverProjectGuid);

		/// <summary>
		/// Lists the members of the server project.
		/// </summary>
		[OperationContract]
		ServerProjectUserInfoCollection ListServerProjectUsers(Guid serverProjectGuid);

		/// <summary>
		/// Lists the headers of users in the
		/// (enabled only if parameter includeDisabled = false) user
		/// group invitations in the given projects.
		/// Returns an empty array, not null, if given project is invalid
		/// </summary>
		[OperationContract]
		ServerProjectUserHeaderInfo[] ListServerProjectUserHeaders(Guid serverProjectGuid, bool includeDisabled);

		/// <summary>
		/// Returns all AP-related information about the N.Task-Roles specific project. Obsolete, use Business Logic Assignment.
		/// </summary>
		[OperationContract]
		ServerProjectAutoAssignInfoCollection GetAutoAssignInfo(Guid serverProjectGuid);

		/// <summary>
		/// Lists the TMs of the server project. Actually it
		/// is a heavy-weight resource Guid/name mapping.
		/// </summary>
		[OperationContract]
		HeavyResourceInfo[] ListServerProjectTMs(Guid serverProjectGuid);

		/// <summary>
		/// Lists the TBs of the server project. Actually it
		/// is a heavy-weight resource Guid/name mapping.
		/// </summary>
		[OperationContract]
		HeavyResourceInfo[] ListServerProjectTBs(Guid serverProjectGuid);

		/// <summary>
		/// Lists the RDs of the server project. Actually it
		/// is a heavy-weight resource Guid/name mapping.
		/// </summary>
		[OperationContract]
		HeavyResourceInfo[] ListServerProjectRDs(Guid serverProjectGuid);

		/// <summary>
		/// Lists all resources of a server project.
        /// </summary>
		[OperationContract]
		ServerProjectResourceInfo[] ListServerProjectResources(Guid serverProjectGuid);

        /// <summary>
        /// List the default resource objects (ResourceRefs) for the logged-in Project Manager user in the server.
        /// </summary>
		[OperationContract]
		ServerProjectResourceInfo[] ListDefaultServerResources(
			string resourceTypeName,
			IEnumerable<string> objectsNeedSettings);

		/// <summary>
		/// Saves the default resource settings of the logged-in Project Manager user in the server.
		/// </summary>
		[OperationContract]
		void SaveDefaultServerResources(
			string resourceTypeName,
			Dictionary<string, List<ResourceRef>> resList);

		#region project publishing

		/// <summary>
		/// Project publishing: reads what is needed to import a published project by its id.
		/// </summary>
		[OperationContract]
		ServerProjectImportInfo GetProjectImportInfo(Guid projectId);

		/// <summary>
		/// Reads the resource sync data of a published project, looked up by the same id as
		/// GetProjectImportInfo.
		/// </summary>
		[OperationContract]
		ServerProjectResourceSyncInfo GetProjectResources(Guid projectId);

		#endregion

		#region document status and history for Document Assignment Mode
		/// <summary>
		/// Returns document history information for the
		/// given server project, if the requesting user
		/// is in Project Manager role there. The returned collection
		/// is not guaranteed to be sorted in any way.
		/// </summary>
		[OperationContract]
		DocumentHistoryInfoCollection ListServerProjectDocumentHistory(Guid serverProjectGuid);
		#endregion

		#region sending out emails only in DAM

		/// <summary>
		/// Begin operations start a server job and return its guid; the result is fetched through
		/// that job, not from this call.
		/// </summary>
		[OperationContract]
		Guid BeginGetDocumentHistory(Guid serverProjectGuid);

		/// <summary>
		/// Same job as BeginGetDocumentHistory, narrowed by the given filter.
		/// </summary>
		[OperationContract]
		Guid BeginGetFilteredDocumentHistory(Guid serverProjectGuid, DocumentHistoryItemFilter filter);

		/// <summary>
		/// WCF needs a distinct operation name for each overload, so this one is exposed as
		/// BeginGetFilteredDocumentHistory_WithRequest; renaming it breaks existing clients.
		/// </summary>
		[OperationContract(Name = "BeginGetFilteredDocumentHistory_WithRequest")]
		Guid BeginGetFilteredDocumentHistory(Guid serverProjectGuid, GetFilteredDocumentHistoryRequest filter);

		/// <summary>
		/// Returns the values a client can offer in a document history filter for this project.
		/// </summary>
		[OperationContract]
		DocumentHistoryFilterValues GetDocumentHistoryFilterValues(
			Guid projectGuid);
		#endregion


		#region Email History and Resending
		/// <summary>
		/// Starts a job that collects the e-mail history of the project; the result comes through
		/// the returned job guid.
		/// </summary>
		[OperationContract]
		Guid BeginGetEMailHistory(Guid serverProjectGuid);

		/// <summary>
		/// Overload with request options; the explicit Name keeps it a separate WCF operation.
		/// </summary>
		[OperationContract(Name = "BeginGetEMailHistory_WithRequest")]
		Guid BeginGetEMailHistory(Guid serverProjectGuid, GetEmailHistoryRequest options);

		/// <summary>
		/// Same as BeginGetEMailHistory, but reads archived history with its own request options.
		/// </summary>
		[OperationContract]
		Guid BeginGetArchivedEmailHistory(Guid serverProjectGuid, GetArchivedEmailHistoryRequest options);
		#endregion


		/// <summary>
		/// <para>Gets detailed information
		/// about the documents of a server project,
		/// for which the currently logged-in user has a Translator or Reviewer role.
		/// If the user is in Project Manager role, all documents are returned.</para>
		/// </summary>
		[OperationContract]
		ServerProjectDetailedInfo GetProjectDetailedInfo2(Guid serverProjectGuid);

		/// <summary>
		/// Gets information about the documents
		/// of a server project of which the calling user is project manager.
		/// </summary>
		[OperationContract]
		OldServerProjectTranslationDocInfoCollection ListServerProjectTranslationDocsAssignedToUser(Guid projectGuid);

		/// <summary>
		/// Gets information about the documents
		/// of a server project of which the calling user is project manager.
		/// </summary>
		[OperationContract]
		OldServerProjectTranslationDocInfoCollection ListServerProjectTranslationDocs(Guid serverProjectGuid);

		/// <summary>
		/// Gets detailed information
		/// about the documents of a server project, if the currently logged-in user has a
		/// Project Manager role in the server project.
		/// Throws InvalidOperationException, if the user does not have PM rights.
		/// </summary>
		[OperationContract]
		ServerProjectDataForManagement GetProjectDataForManagement(Guid serverProjectGuid);

		/// <summary>
		/// <para>Gets detailed information
		/// about settings of a server project, if the currently logged-in user has a
		/// Project Manager role in the server project.
		/// Throws InvalidOperationException, if the user does not have PM rights.</para>
		/// <para>As of now, this method is extended
		/// compared to its predecessor ServerProjectManager.GetProjectDataForManagement:
		/// it gets the data about security</para>
		/// </summary>
		[OperationContract]
		ServerProjectDataForManagement2 GetProjectDataForManagement2(Guid serverProjectGuid);

		/// <summary>
		/// Gets information about the documents
		/// of a server project, if the calling user is project manager.
		/// Throws InvalidOperationException, if the user does not have PM rights.
		/// </summary>
		[OperationContract]
		ServerProjectTranslationDocInfoCollection2 ListServerProjectTranslationDocs2(Guid serverProjectGuid);

		/// <summary>
		/// Returns document infos in restore state.
		/// Only the TranslationDocGuid, TranslationDocName and RestoreStateIssueGuid
		/// attributes will contain information.
		/// </summary>
		[OperationContract]
		ServerProjectTranslationDocInfoCollection2 ListDeletedServerProjectTranslationDocs2(Guid serverProjectGuid);

		/// <summary>
		/// Job-based form of ListDeletedServerProjectTranslationDocs2; the listing comes through
		/// the returned job guid.
		/// </summary>
		[OperationContract]
		Guid  BeginListDeletedTranslationDocuments(ListDeletedTranslationDocumentsRequest request);

		/// <summary>
		/// Closes or opens a project according to the argument.
		/// </summary>
		[OperationContract]
		void SetServerProjectClosedStatus(Guid serverProjectGuid, ServerProjectStatus status);

		#region Online project Filesystem

		/// <summary>
		/// Size in bytes of a file in the online project filesystem; use it to plan GetFileBytes
		/// reads.
		/// </summary>
		[OperationContract]
		long GetFileSize(Guid serverProjectGuid, string fileName);

		/// <summary>
		/// Reads at most count bytes starting at offset into buffer and returns how many were read;
		/// callers loop on offset until GetFileSize is reached.
		/// </summary>
		[OperationContract]
		int GetFileBytes(Guid serverProjectGuid, string fileName, out byte[] buffer, long offset, int count);

		/// <summary>
		/// Role of the given user, not the caller; NotInProject means the user is not a member.
		/// </summary>
		[OperationContract]
		ServerProjectRoles GetUserRoleInServerProject(Guid serverProjectGuid, Guid userId);
		#endregion

		/// <summary>
		/// Starts an LQA statistics job over the listed documents and returns its job guid.
		/// </summary>
		[OperationContract]
		Guid BeginLQAStatistics(Guid serverProjectGuid, Guid[] documentGuids, LQAServerStatisticsOptions options);

		/// <summary>
		/// Starts a job that exports rejected segments of the listed documents by the LQA options.
		/// </summary>
		[OperationContract]
		Guid BeginLQAExportRejectedSegments(Guid serverProjectGuid, Guid[] documentGuids, LQAServerExportRejectedSegmentsOptions options);

		/// <summary>
		/// Kept so older clients can still call it; new callers use the ProjectDocumentScope
		/// overload.
		/// </summary>
		[Obsolete("Use other overload with argument of type ProjectDocumentScope.")]
		[OperationContract]
		Guid BeginStatistics(Guid serverProjectGuid, Guid[] documentGuids, StatisticsOptions options);

		/// <summary>
		/// Exposed under its own WCF name because the contract cannot carry two operations with the
		/// same name.
		/// </summary>
		[OperationContract(Name = "BeginStatistics_WithScope")]
		Guid BeginStatistics(ProjectDocumentScope scope, StatisticsOptions options);

		/// <summary>
		/// Kept for older clients; the scope overload replaces it.
		/// </summary>
		[Obsolete("Use other overload with argument of type ProjectDocumentScope.")]
		[OperationContract]
		Guid BeginPretranslation(Guid serverProjectGuid, Guid[] documentGuids, PretranslateOptions options);

		/// <summary>
		/// Scope-based overload, exposed as BeginPretranslation_WithScope.
		/// </summary>
		[OperationContract(Name = "BeginPretranslation_WithScope")]
		Guid BeginPretranslation(ProjectDocumentScope scope, PretranslateOptions options);

		/// <summary>
		/// Kept for older clients; runs pretranslation and statistics in one job.
		/// </summary>
		[Obsolete("Use other overload with argument of type ProjectDocumentScope.")]
		[OperationContract]
		Guid BeginPretranslationAndStatistics(Guid serverProjectGuid, Guid[] documentGuids, PretranslateOptions preTranslationOptions, StatisticsOptions statisticsOptions);

		/// <summary>
		/// Scope-based overload of the combined job, exposed under its own WCF name.
		/// </summary>
		[OperationContract(Name = "BeginPretranslationAndStatistics_WithScope")]
		Guid BeginPretranslationAndStatistics(ProjectDocumentScope scope, PretranslateOptions preTranslationOptions,
											  StatisticsOptions statisticsOptions);

		/// <summary>
		/// Adding languages runs as a job; RemoveLanguage below is synchronous.
		/// </summary>
		[OperationContract]
		Guid BeginAddLanguage(Guid serverProjectGuid, ServerProjectAddLanguagesParams options);

		/// <summary>
		/// Starts an X-Translate job; the project is identified inside the request.
		/// </summary>
		[OperationContract]
		Guid BeginXTranslate(XTranslateRequest options);

		/// <summary>
		/// Removes one target language at once, with no job guid returned.
		/// </summary>
		[OperationContract]
		void RemoveLanguage(Guid serverProjectGuid, string langCode);

		/// <summary>
		/// Starts a report calculation; read the result later with ListReports and GetReport.
		/// </summary>
		[OperationContract]
		Guid BeginCalculateReport(Guid serverProjectGuid, ServerProjectCalculateReportOptions options);

		/// <summary>
		/// Return type is object, so the caller must know which report type the options ask for;
		/// every returned type must be a known type for WCF.
		/// </summary>
		[OperationContract]
		object GetReport(ServerProjectGetReportOptions options);

		/// <summary>
		/// The older per-language report overview the server keeps for a project (the languages in
		/// options.LanguageCodes); called by 120's older ReportController.
		/// </summary>
		[OperationContract]
		object GetCachedReport(Guid serverProjectGuid, ServerProjectGetReportOptions options);

		/// <summary>
		/// Returns the most recent analysis report matching the request.
		/// </summary>
		[OperationContract]
		DocumentAnalysisReportInfo GetLatestDocumentAnalysisReport(GetLatestAnalysisReportRequest param);

		/// <summary>
		/// Exports a document report in the form the request asks for.
		/// </summary>
		[OperationContract]
		DocumentReportExport ExportDocumentReport(ExportDocumentReportRequest param);

		/// <summary>
		/// Lists stored reports of a project per the given options.
		/// </summary>
		[OperationContract]
		System.Collections.Generic.List<ServerProjectReportInfo> ListReports(ServerProjectListReportOptions options);

		/// <summary>
		/// Deletes the listed reports of the project.
		/// </summary>
		[OperationContract]
		void DeleteReport(Guid serverProjectGuid, Guid[] reportIDs);

		#region Distribution

		/// <summary>
		/// Makes the current server project anonymous and output a distributed project fragment file.
		/// </summary>
		[OperationContract]
		Guid BeginDistributeProject(DistributeProjectOptions options);
		#endregion

		#region Email sending

		/// <summary>
		/// Returns the e-mail history synchronously; BeginGetEMailHistory is the job-based form.
		/// </summary>
		[OperationContract]
		System.Collections.Generic.List<EMailHistoryInfo> GetEmailHistoryInfoList(Guid serverProjectGuid);

		/// <summary>
		/// Clears the notification history of the project.
		/// </summary>
		[OperationContract]
		void ClearNotificationHistory(Guid serverProjectGuid);
		#endregion

		/// <summary>
		/// Sends one e-mail known to the server by its guid.
		/// </summary>
		[OperationContract]
		void SendOutEmail(Guid emailGuid);

		/// <summary>
		/// Lists the project users whose e-mail addresses are invalid, so mail to them can be fixed
		/// before sending.
		/// </summary>
		[OperationContract]
		List<InvalidEmail> GetUsersWithInvalidEmail(Guid serverProjectGuid);

		#region Content connector

		/// <summary>
		/// Tells whether the project is distributed, as BeginDistributeProject makes it.
		/// </summary>
		[OperationContract]
		bool IsDistributed(Guid projectGuid);


		/// <summary>
		/// When simulateGetChanges is true, the job is asked only to simulate fetching changes from
		/// the content source.
		/// </summary>
		[OperationContract]
		Guid BeginImportDocumentsFromContentSource(
			Guid serverProjectGuid,
			bool simulateGetChanges
			);

		/// <summary>
		/// Obsolete form kept for older clients; the ReturnToContentSourceParams overload carries
		/// more options.
		/// </summary>
		[OperationContract, Obsolete]
		Guid BeginSendDocumentsToContentSource(Guid serverProjectGuid, Guid[] documentGuids);

		/// <summary>
		/// Exposed as BeginSendDocumentsToContentSourceEx so it does not clash with the obsolete
		/// overload.
		/// </summary>
		[OperationContract(Name = "BeginSendDocumentsToContentSourceEx")]
		Guid BeginSendDocumentsToContentSource(Guid serverProjectGuid, ReturnToContentSourceParams options);

		/// <summary>
		/// Tells the client whether importing for this project must be done on the server instead
		/// of locally.
		/// </summary>
		[OperationContract]
		bool ImportShouldRunOnServer(Guid projectGuid);
		#endregion

		/// <summary>
		/// Starts a document import job described by the request.
		/// </summary>
		[OperationContract]
		Guid BeginImportDocuments(DocumentImportRequest request);

		/// <summary>
		/// Starts a job that imports TMX files into the project's TMs.
		/// </summary>
		[OperationContract]
		Guid BeginImportTmxFilesIntoTMs(TmxIntoTMImportRequest request);

		/// <summary>
		/// Tells the client whether exporting must be done on the server instead of locally.
		/// </summary>
		[OperationContract]
		bool ExportShouldRunOnServer(Guid projectGuid);

		/// <summary>
		/// Checks the listed documents before export as a separate job, ahead of
		/// BeginExportDocuments.
		/// </summary>
		[OperationContract]
		Guid BeginCheckDocumentsBeforeExport(Guid projectGuid, Guid[] documentGuids);

		/// <summary>
		/// Exports the listed documents with the given options and returns the job guid.
		/// </summary>
		[OperationContract]
		Guid BeginExportDocuments(Guid projectGuid, Guid[] documentGuids, DocumentExportOptions options);

		/// <summary>
		/// Restores a deleted document; deleted ones are listed by
		/// ListDeletedServerProjectTranslationDocs2.
		/// </summary>
		[OperationContract]
		void RestoreDocument(Guid serverProjectGuid, Guid documentGuid);

		/// <summary>
		/// Synchronous call that returns a persistent work unit instead of a job guid.
		/// </summary>
		[OperationContract]
		AOPersistentWorkUnitInfo TranslateWithAsiaOnlineMT(AsiaOnlineMTRequest request);

		#region confirm project
		/// <summary>
		/// Kept for older clients; the ProjectDocumentScope overload replaces it.
		/// </summary>
		[Obsolete("Use overload with argument of type ProjectDocumentScope.")]
		[OperationContract]
		Guid BeginConfirmAll(Guid serverProjectGuid, Guid[] docGuids, ServerConfirmTranslationSettings settings);

		/// <summary>
		/// Exposed as BeginConfirmAll_WithScope so both overloads can coexist in WCF.
		/// </summary>
		[OperationContract(Name = "BeginConfirmAll_WithScope")]
		Guid BeginConfirmAll(ProjectDocumentScope scope, ServerConfirmTranslationSettings settings);
		#endregion

		/// <summary>
		/// bidForDocument selects placing or withdrawing the bid on the listed documents.
		/// </summary>
		[OperationContract(Name = "BidDocuments")]
		bool BidDocuments(Guid serverProjectGuid, Guid[] documentGuids, bool bidForDocument);

		/// <summary>
		/// Request-based bidding with the operation name given explicitly.
		/// </summary>
		[OperationContract(Name = "BidDocumentsEx")]
		bool BidDocumentsEx(BiddingRequest request);

		/// <summary>
		/// Gets the details about a bidding.
		/// </summary>
		/// <param name="biddingGuid">GUID of the bid.</param>
		/// <returns>The bidding details.</returns>
		[OperationContract]
		BiddingInfo GetBiddingInformations(Guid biddingGuid);

		/// <summary>
		/// Gets the information about chaotic sourcing
		/// </summary>
		/// <param name="serverProjectGuid">GUID of the project containing the document.</param>
		/// <param name="documentGuid">GUID of the document.</param>
		/// <param name="roleId">ID of the role.</param>
		[OperationContract]
		ChaotsourcingInfo GetChaotsourcingInformations(Guid serverProjectGuid, Guid documentGuid, UInt16 roleId);

		/// <summary>
		/// Checks if given user is last user in given document role.
		/// </summary>
		/// <param name="serverProjectGuid">GUID of server project</param>
		/// <param name="documentGuid">GUID of translation document</param>
		/// <param name="roleId">Role to check</param>
		/// <returns>True in case user is last in chaotic sourcing role</returns>
		[OperationContract]
		bool UserIsLastUserInRole(Guid serverProjectGuid, Guid documentGuid, UInt16 roleId);

		/// <summary>
		/// Gets the document statistics for the rows.
		/// </summary>
		/// <param name="projectGuid">GUID of project containing the document.</param>
		/// <param name="documentGuid">GUID of the document.</param>
		/// <returns>ID of the job created for this task.</returns>
		[OperationContract]
		Guid BeginGetDocumentStatisticsByRow(Guid projectGuid, Guid documentGuid);

		/// <summary>
		/// Divides a translation document, so the document is splitted up into more
		/// translation documents.
		/// </summary>
		/// <param name="serverProjectGuid">ID of project containing translation document.</param>
		/// <param name="documentGuid">ID of translation document to split up.</param>
		/// <param name="documentRanges">Information about parts of the document which will be
		/// split to individual translation documents.</param>
		[OperationContract]
		void DivideDocument(Guid serverProjectGuid, Guid documentGuid, DocumentRangeInfo[] documentRanges);

		/// <summary>
		/// Reconsolidates the divided document. After dividing a document, it has
		/// multiple parts within the project. This operation will merge these parts
		/// back again.
		/// </summary>
		/// <param name="serverProjectGuid">Server project guid.</param>
		/// <param name="documentGuid">Translation document guid.</param>
		[OperationContract]
		void ReconsolidateDocumentRanges(Guid serverProjectGuid, Guid documentGuid);

		#region diagnonstic
		/// <summary>
		/// Gets the general information for diagnostic data downloading, after checking the provided signature, and timestamp is valid
		/// If the digital signature is valid, and timestamp is younger than 5 minutes, the user will get the chndodle and chAnswer for the session
		/// </summary>
		/// <param name="chPacket">Challange packet for demanding the given information</param>
		/// <param name="challangeDataSignature">signature of minute based serialized form of the client's challange packet data member</param>
		/// <param name="timeStampSignature">signarute of minute based formatted time stamp with given format on the client side</param>
		[OperationContract]
		DiagnosticInfo GetDiagnosticDownloadInfo(ChallangePacket chPacket, byte[] challangeDataSignature, byte[] timeStampSignature);
		/// <summary>
		/// Takes the same challenge and signatures as GetDiagnosticDownloadInfo and starts the
		/// download of the selected files.
		/// </summary>
		[OperationContract]
		Guid BeginDiagnosticDownloadJob(SelectedDiagnosticInfo filesToDownload, ChallangePacket chPacket, byte[] challangeDataSignature, byte[] timeStampSignature);
		/// <summary>
		/// Gives the challenge packet that the client signs for the diagnostic calls.
		/// </summary>
		[OperationContract]
		ChallangePacket GetChallange();
		#endregion

		/// <summary>
		/// Checks whether the given TM is used by a server project.
		/// </summary>
		/// <param name="guid">TM key.</param>
		/// <returns>True if used by a server project.</returns>
		[OperationContract]
		bool IsTMUsedInServerProject(Guid guid);

		/// <summary>
		/// Checks whether the given TMs are used by a server project.
		/// </summary>
		/// <param name="guidList">TM keys.</param>
		/// <returns>Dictionary of the TM guids used by a server project.</returns>
		[OperationContract]
		Dictionary<Guid, bool> AreTMsUsedInServerProject(List<Guid> guidList);


		/// <summary>
		/// Checks whether the given TM is used by a closed server project.
		/// </summary>
		/// <param name="guid">TM key.</param>
		/// <returns>True if used by a closed server project.</returns>
		[OperationContract]
		bool IsTMUsedInArchiveServerProject(Guid guid);

		/// <summary>
		/// Checks whether the given TB is used by a server project.
		/// </summary>
		/// <param name="guid">TB key.</param>
		/// <returns>True if used by a server project.</returns>
		[OperationContract]
		bool IsTBUsedInServerProject(Guid guid);

		/// <summary>
		/// Checks whether the given TBs are used by a server project.
		/// </summary>
		/// <param name="guidList">TB keys.</param>
		/// <returns>Dictionary of the TB guids used by a server project.</returns>
		[OperationContract]
		Dictionary<Guid, bool> AreTBsUsedInServerProject(List<Guid> guidList);

		/// <summary>
		/// Checks whether the given TB is used by a closed server project.
		/// </summary>
		/// <param name="guid">TB key.</param>
		/// <returns>True if used by a closed server project.</returns>
		[OperationContract]
		bool IsTBUsedInArchiveServerProject(Guid guid);


		/// <summary>
		/// Checks whether a remote corpus is used by a server project.
		/// </summary>
		/// <param name="corpusGuid">Corpus key.</param>
		/// <returns>True if used by a server project.</returns>
		[OperationContract]
		bool IsCorpusUsedInServerProject(Guid corpusGuid);

		/// <summary>
		/// Checks whether a list of remote corpuses is used by a server project.
		/// </summary>
		/// <param name="corpusGuid">Corpus keys.</param>
		/// <returns>Dictionary of the corpus guids used by a server project</returns>
		[OperationContract]
		Dictionary<Guid, bool> AreRemoteCorpusesUsedInServerProject(List<Guid> corpusGuid);

		/// <summary>
		/// Checks whether a muse is used by a server project.
		/// </summary>
		/// <param name="museGuid">Muse key.</param>
		/// <returns>True if used by a server project.</returns>
		[OperationContract]
		bool IsMuseUsedInServerProject(Guid museGuid);

		/// <summary>
		/// Checks whether a muse is used by a closed server project
		/// </summary>
		/// <param name="guid">Muse key.</param>
		/// <returns>True if used by a closed server project.</returns>
		[OperationContract]
		bool IsMuseUsedInArchiveServerProject(Guid guid);

		#region Content Sources

		/// <summary>
		/// Lists content source connections at the given provider address for the given auth id.
		/// </summary>
		[OperationContract]
		ContentSourceConnectionInfo[] ListContentSourceConnections(string providerAddress, string authId);
		#endregion

		/// <summary>
		/// Prepares handoff packages as a job; download them later with GetHandoffPackageBytes.
		/// </summary>
		[OperationContract]
		Guid BeginPrepareHandoffPackages(PrepareHandoffPackagesRequest request);

		/// <summary>
		/// Reads a chunk of a package from offset; fileSize gives the total length, so callers loop
		/// until offset reaches it.
		/// </summary>
		[OperationContract]
		int GetHandoffPackageBytes(Guid projectId, Guid packageId, out byte[] data, out long fileSize, long offset);

		/// <summary>
		/// Tells the server the package download is complete.
		/// </summary>
		[OperationContract]
		void HandoffPackageDownloaded(Guid projectGuid, Guid packageId);

		/// <summary>
		/// Returns the handoff settings and state of the project.
		/// </summary>
		[OperationContract]
		ServerHandoffInfo GetServerProjectHandoffInfo(Guid projectGuid);

		/// <summary>
		/// Lists handoff packages that match the filter.
		/// </summary>
		[OperationContract]
		ServerPackageInfoCollection ListHandoffPackages(Guid projectGuid, PackageFilterInfo filter);

		/// <summary>
		/// Returns one handoff package by its id.
		/// </summary>
		[OperationContract]
		ServerPackageInfo GetHandoffPackageInfo(Guid projectGuid, Guid packageId);

		/// <summary>
		/// Starts a job that collects the pending changes of one user.
		/// </summary>
		[OperationContract]
		Guid BeginGetPendingChangesForUser(Guid projectGuid, Guid userGuid);

		/// <summary>
		/// Processes a delivery from a file uploaded earlier, named by uploadFileId.
		/// </summary>
		[OperationContract]
		Guid BeginProcessDelivery(Guid projectGuid, Guid uploadFileId);

		/// <summary>
		/// Imports a handoff package as a job.
		/// </summary>
		[OperationContract]
		Guid BeginImportHandoffPackage(ImportHandoffPackageRequest request);

		/// <summary>
		/// Creates a handoff delivery as a job.
		/// </summary>
		[OperationContract]
		Guid BeginCreateDelivery(CreateHandoffDeliveryRequest request);

		/// <summary>
		/// creationType defaults to FromScratch, which is 0 in ProjectCreationType.
		/// </summary>
		[OperationContract]
		Guid BeginCreateProjectFromTemplate(CreateServerProjectFromTemplateParams createParams,
			ProjectCreationType creationType = ProjectCreationType.FromScratch);

		/// <summary>
		/// Returns the template the project was made from.
		/// </summary>
		[OperationContract]
		ProjectTemplateData GetParentTemplate(Guid projectGuid);

		/// <summary>
		/// Switches the project between Normal and Autopilot view.
		/// </summary>
		[OperationContract]
		void SetServerProjectViewMode(Guid projectGuid, ServerProjectViewMode viewMode);

		/// <summary>
		/// Turns off autopilot with the given parameters.
		/// </summary>
		[OperationContract]
		void TurnOffAutopilot(TurnOffAutopilotParams turnOffParams);

		/// <summary>
		/// Turns off automation with the given parameters.
		/// </summary>
		[OperationContract]
		void TurnOffAutomation(TurnOffAutomationParams turnOffParams);

		/// <summary>
		/// Moves the project to the WrappedUp state of ProjectState.
		/// </summary>
		[OperationContract]
		void WrapUpProject(Guid projectGuid);

		#region Image localization packs
		/// <summary>
		/// Starts a job that creates an image localization pack.
		/// </summary>
		[OperationContract]
		Guid BeginCreateImageLocalizationPack(Guid projectGuid, CreateImageLocalizationPackRequest req);

		/// <summary>
		/// Starts a job that imports an image localization pack.
		/// </summary>
		[OperationContract]
		Guid BeginImportImageLocalizationPack(Guid projectGuid, ImportImageLocalizationPackRequest req);

		#endregion

		#region Row Lock
		/// <summary>
		/// Locks or unlocks segments as a job.
		/// </summary>
		[OperationContract]
		Guid BeginLockUnlock(Guid projectGuid, LockUnlockSegmentsRequest request);
		#endregion

		#region Enterprise
		/// <summary>
		/// Obsolete; BeginGetAlerts replaces it.
		/// </summary>
		[Obsolete]
		[OperationContract]
		Guid BeginGetProjectEventLogEntries(EventLogEntryFilter filter);

		/// <summary>
		/// Obsolete request overload, exposed under its own WCF name.
		/// </summary>
		[Obsolete]
		[OperationContract(Name = "BeginGetProjectEventLogEntries_WithRequest")]
		Guid BeginGetProjectEventLogEntries(RentaZo.Networking.Common.ServerProject.EventLog.GetProjectEventLogRequest request);

		/// <summary>
		/// Starts a job that reads the alerts matching the request.
		/// </summary>
		[OperationContract]
		Guid BeginGetAlerts(GetAlertsRequest request);

		/// <summary>
		/// Obsolete; DismissAlerts replaces it.
		/// </summary>
		[Obsolete]
		[OperationContract]
		void DismissProjectEventLogEntries(DismissEventLogEntryRequest request);

		/// <summary>
		/// Dismisses the alerts named in the request.
		/// </summary>
		[OperationContract]
		void DismissAlerts(DismissAlertRequest request);
		#endregion


		/// <summary>
		/// Returns the details of one document.
		/// </summary>
		[OperationContract]
		DocumentDetails GetDocumentDetails(Guid projectGuid, Guid documentGuid);

		/// <summary>
		/// Returns the import filter configuration of a document as raw bytes.
		/// </summary>
		[OperationContract]
		byte[] GetImportFilterConfiguration(Guid projectGuid, Guid documentGuid);

		/// <summary>
		/// Returns the configuration of several documents in one call.
		/// </summary>
		[OperationContract]
		GetDocumentConfigResponse GetDocumentConfig(Guid projectGuid, Guid[] documentGuids);

		/// <summary>
		/// Returns the weight configuration of the project.
		/// </summary>
		[OperationContract]
		WeightConfig GetProjectWeightConfig(Guid projectGuid);

		/// <summary>
		/// Starts a test call to the project's external web service callback.
		/// </summary>
		[OperationContract]
		Guid BeginTestExternalWebServiceCallback(Guid projectGuid);

		/// <summary>
		/// Tells whether the caller is a project manager in at least one project.
		/// </summary>
		[OperationContract]
		bool IsUserNormalPMInAnyProject();

		#region Dashboard
		/// <summary>
		/// Returns detailed project info for the dashboard.
		/// </summary>
		[OperationContract]
		DashboardProjectDetailedInfo GetProjectDetailedInfoForDashboard(GetProjectDetailedInfoForDashboardRequest request);
		#endregion

		/// <summary>
		/// Changes deadlines in a batch as a job.
		/// </summary>
		[OperationContract]
		Guid BeginBatchChangeDeadline(BatchChangeDeadlineRequest request);

		/// <summary>
		/// Returns the users of all the listed projects together.
		/// </summary>
		[OperationContract]
		ReplaceUser.UserInfo[] ListUsersOfProjects(Guid[] projectGuids);

		/// <summary>
		/// Lists the projects of a user as a job.
		/// </summary>
		[OperationContract]
		Guid BeginListProjectsOfUser(Guid userSid);

		/// <summary>
		/// Replaces one user with another as a job.
		/// </summary>
		[OperationContract]
		Guid BeginReplaceUser(ReplaceUserParams options);

		/// <summary>
		/// Searches projects by the request.
		/// </summary>
		[OperationContract]
		ProjectSearchResult ListProjectsWithSearch(ListProjectsWithSearchRequest searchRequest);

		/// <summary>
		/// Returns the keywords that the same search request offers.
		/// </summary>
		[OperationContract]
		KeywordInfo[] GetProjectSearchKeywords(ListProjectsWithSearchRequest searchRequest);

		/// <summary>
		/// Returns the change tracking settings of the project.
		/// </summary>
		[OperationContract]
		ChangeTrackingDocumentSettings GetChangeTrackingSettings(Guid serverProjectGuid);

		/// <summary>
		/// Creates a project report as a job.
		/// </summary>
		[OperationContract]
		Guid BeginCreateProjectReport(CreateProjectReportRequest request);

		#region CustomerPortal orders
		/// <summary>
		/// Lists the quotes the project can be linked to.
		/// </summary>
		[OperationContract]
		LinkableQuote[] ListLinkableQuotes(Guid projectGuid);

		/// <summary>
		/// Links the project to a quote; the quote here is a string projectId.
		/// </summary>
		[OperationContract]
		void LinkProjectToQuote(Guid serverProjectGuid, string projectId);

		/// <summary>
		/// Unlinks a quote, which is named here by an int quoteId.
		/// </summary>
		[OperationContract]
		void UnlinkProjectFromQuote(Guid projectGuid, int quoteId);

		/// <summary>
		/// An empty result collection means no errors were found.
		/// </summary>
		[OperationContract]
		ProjectDeliverErrorCollection CanPMDeliverProject(Guid mqProjectGuid);

		/// <summary>
		/// Delivers the project to the customer portal as a job.
		/// </summary>
		[OperationContract]
		Guid BeginDeliverProjectToCustomerPortal(Guid mqProjectGuid);

		/// <summary>
		/// Delivers using a file uploaded earlier, named by fileId.
		/// </summary>
		[OperationContract]
		void DeliverProjectToCustomerPortalWithUploadedFile(Guid mqProjectGuid, Guid fileId);

		/// <summary>
		/// Lists the customer portal services that use the template.
		/// </summary>
		[OperationContract]
		CustomerPortalService[] ListServicesUsingTemplate(Guid templateGuid);

		/// <summary>
		/// Lists the services that the template change would affect.
		/// </summary>
		[OperationContract]
		CustomerPortalService[] ListCustomerPortalServicesAffectedByTemplateChange(TemplateChange change);

		/// <summary>
		/// Returns the delivered files as one string.
		/// </summary>
		[OperationContract]
		string GetCustomerPortalDeliveredFiles(Guid mqProjectGuid);
		#endregion

		#region CMS Gateway
		/// <summary>
		/// Lists CMS Gateway connections with their orders.
		/// </summary>
		[OperationContract]
		CGConnectionWithOrders[] ListCGConnectionsWithOrders(ListCGConnectionsWithOrdersRequest request);

		/// <summary>
		/// Imports content from the CMS Gateway as a job.
		/// </summary>
		[OperationContract]
		Guid BeginImportContentFromCG(ImportContentFromCGRequest request);

		/// <summary>
		/// Exports content to the CMS Gateway as a job.
		/// </summary>
		[OperationContract]
		Guid BeginExportContentToCG(ExportContentToCGRequest request);

		/// <summary>
		/// Cancels translation jobs as a job.
		/// </summary>
		[OperationContract]
		Guid BeginCancelTranslationJobs(CancelTranslationJobsRequest request);

		/// <summary>
		/// Deletes translation jobs as a job.
		/// </summary>
		[OperationContract]
		Guid BeginDeleteTranslationJobs(DeleteTranslationJobsRequest request);

		/// <summary>
		/// Lists projects connected to the CMS Gateway.
		/// </summary>
		[OperationContract]
		CGConnectedProjectInfo[] ListCGConnectedProjects();

		/// <summary>
		/// Lists CMS Gateway events that match the filter.
		/// </summary>
		[OperationContract]
		CGEventInfo[] ListCGEvents(CGEventFilter filter);
		#endregion

		/// <summary>
		/// Returns the CC connection info of the project.
		/// </summary>
		[OperationContract]
		CCConnectionInfo GetCCConnectionInfo(Guid serverProjectGuid);

		/// <summary>
		/// Updates the CC connection info of one project.
		/// </summary>
		[OperationContract]
		void UpdateCCConnectionInfo(Guid serverProjectGuid, CCConnectionInfo updatedInfo);

		/// <summary>
		/// Tells whether the given CC connection info is present.
		/// </summary>
		[OperationContract]
		bool CheckForCCConnectionInfo(CCConnectionInfo info);

		/// <summary>
		/// Replaces oldInfo with updatedInfo in every project that uses it.
		/// </summary>
		[OperationContract]
		void UpdateCCConnectionInfoInEveryProject(CCConnectionInfo oldInfo, CCConnectionInfo updatedInfo);
		
		/// <summary>
		/// Returns infos of the project's remote TBs.
		/// </summary>
		[OperationContract]
		TBGlobalInfo[] GetRemoteTBInfos(Guid serverProjectGuid);

		/// <summary>
		/// Returns which of the given assignments are still in progress.
		/// </summary>
		[OperationContract]
		DocumentRoleId[] GetPackageAssignmentsInProgress(Guid serverProjectGuid, DocumentRoleId[] assignments);

		/// <summary>
		/// Starts a QA run as a job.
		/// </summary>
		[OperationContract]
		Guid BeginRunQA(RunQARequest request);

		/// <summary>
		/// Adds package details to the project and returns a guid.
		/// </summary>
		[OperationContract]
		Guid AddServerProjectPackageDetails(Guid serverProjectGuid, ServerProjectPackageDetails details);

		/// <summary>
		/// Returns all package details of the project.
		/// </summary>
		[OperationContract]
		ServerProjectPackageDetails[] GetServerProjectPackageDetails(Guid serverProjectGuid);

		/// <summary>
		/// Returns the Language Terminal data of an LT-connected server project (written from its
		/// callers: the local copy's LT synchronizer and the finance settings; no part holds it).
		/// </summary>
		[OperationContract]
		RentaZo.Networking.Common.LanguageTerminal.Data.LTServerProjectInfo GetLTServerProjectInfo(Guid serverProjectGuid);

		/// <summary>
		/// Returns the calling user's assignments of an LT-connected project with their costs;
		/// <paramref name="downloadFreshDataFromLT"/> fetches them from Language Terminal first.
		/// </summary>
		[OperationContract]
		RentaZo.Networking.Common.LanguageTerminal.Data.LTAssignmentDetails CalculateAssignmentCostsForUser(Guid serverProjectGuid, bool downloadFreshDataFromLT);

		/// <summary>
		/// Sends the calling user's document timelogs to Language Terminal, dated <paramref name="localDate"/>.
		/// </summary>
		[OperationContract]
		RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelogUploadResult CreateDocumentTimelogs(RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelog[] logs, DateTime localDate);

		/// <summary>
		/// Sends the calling user's project-level timelog (one time per role) to Language Terminal.
		/// </summary>
		[OperationContract]
		RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTByRolesTimelogUploadResult CreateDocumentTimelogsByRoles(RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTByRolesTimelog log, DateTime localDate);

		/// <summary>
		/// Returns the time (in minutes) the calling user has logged so far on the given documents and roles.
		/// </summary>
		[OperationContract]
		RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelogDownloadResult GetDocumentTimelogs(RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelogID[] ids);

		/// <summary>
		/// Starts the server job that reprices the given assignments of an LT-connected project with
		/// their best pricing strategies (written from its caller, 120's LTRecalculateBestPricingStrategiesJob).
		/// </summary>
		[OperationContract]
		Guid BeginRecalculateBestPricingStrategies(RentaZo.Networking.Common.ServerProject.LanguageTerminal.RecalculateBestPricingStrategiesRequest request);

		/// <summary>
		/// Starts the server job that downloads an LT-connected project's timelogs (caller: 120's LTTimelogDownsyncClientJob).
		/// </summary>
		[OperationContract]
		Guid BeginLTTimeLogDownsync(Guid serverProjectGuid);

		/// <summary>
		/// Starts the server job that synchronizes a project with Language Terminal (caller: 120's SynchronizeLTProjectJob).
		/// </summary>
		[OperationContract]
		Guid BeginSynchronizeLTProject(RentaZo.Networking.Common.ServerProject.LanguageTerminal.LTProjectSynchronizationRequest request);

		/// <summary>
		/// Starts the server job that publishes a project's assignments on Language Terminal (caller: 120's LTServerAssignmentSynchronizationJob).
		/// </summary>
		[OperationContract]
		Guid BeginLTAssignmentSynchronization(Guid serverProjectGuid);

		/// <summary>
		/// Returns the price offers (pricing strategies) the server holds (caller: 120's SPPricingStrategyWindow).
		/// </summary>
		[OperationContract]
		RentaZo.Networking.Common.LanguageTerminal.UC3.PricingStrategy[] ListPricingStrategies();

		/// <summary>
		/// Creates a Language Terminal customer and returns its id; a name already taken raises
		/// RentaZo.Common.LTCustomerNameExistsException (caller: 120's AddNewCustomerForm).
		/// </summary>
		[OperationContract]
		Guid AddLTCustomer(string name);

		/// <summary>
		/// Returns the Language Terminal project data a new LT project picks from (clients, domains,
		/// subjects, language codes) (caller: 120's LTOnlineProjectDataDownloader).
		/// </summary>
		[OperationContract]
		RentaZo.Networking.Common.LanguageTerminal.LTProjectMeta DownloadLTProjectMeta();

		/// <summary>
		/// Removes a server project's connection to its Language Terminal project; the policy says
		/// what happens to the LT project (caller: 120's finance settings view).
		/// </summary>
		[OperationContract]
		void DisconnectFromLT(Guid serverProjectGuid, RentaZo.Networking.Common.LanguageTerminal.LTProjectConnectionRemovalPolicy policy);

		/// <summary>
		/// Lists the folders directly under a server project folder, each with its entries (files and
		/// folders); an empty map if the folder does not exist (caller: 160's SPLocationManager).
		/// </summary>
		[OperationContract]
		Dictionary<string, string[]> GetServerProjectFolderStructure(string path);

		/// <summary>
		/// Copies the file or folder fileName of the server folder source to destination; false if
		/// it is not there or the copy fails (caller: 160's SPLocationManager).
		/// </summary>
		[OperationContract]
		bool CopyServerProjectFile(string source, string destination, string fileName);

		/// <summary>
		/// Deletes what a server project folder holds (caller: 160's SPLocationManager, after a
		/// cancelled copy).
		/// </summary>
		[OperationContract]
		void DeleteFilesInServerProjectFolder(string path);

		/// <summary>
		/// Calculates the sizes and prices of all assignments of an LT-connected project, with the
		/// time overrides and the issues met (caller: 120's server project finances pane).
		/// </summary>
		[OperationContract]
		RentaZo.Networking.Common.ServerProject.LanguageTerminal.CostCalculationInfo CalculateAssignmentCosts(Guid serverProjectGuid);

		/// <summary>
		/// Lists the users assigned to an LT-connected project, per target language and activity, with
		/// the price (pricing strategy or flat fee) they work for (caller: 120's server project finances pane).
		/// </summary>
		[OperationContract]
		RentaZo.Networking.Common.ServerProject.LanguageTerminal.UserWithPrice[] ListUsersWithPrices(Guid serverProjectGuid);

		/// <summary>
		/// Starts the server job that pins (<paramref name="pin"/> true) or unpins the analysis vectors
		/// of all documents of a project (caller: 120's finances pane's pin jobs).
		/// </summary>
		[OperationContract]
		Guid BeginPinAnalysisVectorsOfAllDocuments(Guid serverProjectGuid, bool pin);

		/// <summary>
		/// Returns the users the caller may see in the availability calendar with their tasks and daily
		/// capacities between the two dates, and the organization's unit settings and time zone
		/// (caller: 120's availability calendar data provider).
		/// </summary>
		[OperationContract]
		GetUsersTasksResponse GetUsersTasks(DateTime fromDate, DateTime toDate);

		/// <summary>
		/// Returns the groups and users the availability calendar filters by (caller: 120's availability
		/// calendar data provider).
		/// </summary>
		[OperationContract]
		GetAvailabilityCalendarFilterDataResponse GetAvailabilityCalendarFilterData();
	}
}
