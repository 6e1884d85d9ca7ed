/*
 * Synchronizes a locally checked-out server project with its server as a background job. It saves
 * open documents, builds a request of local row, comment and image changes, and sends it to the
 * server either inline or through a server job. It then applies the returned per-document changes,
 * new documents, removals, project settings, divisions and resource lists to the local project.
 * DoJob drives the flow inside one multi-document scope: createSyncRequest, then
 * uploadWaitForServerDownloadResponse, then downloadImportNewDocuments, then
 * updateDocumentWithServerResponse for each returned document. It repeats the exchange for
 * documents whose target hashes disagree with the server after the commit. The response, the retry
 * list, the conflict list and the two message builders are filled during DoJob and read afterwards
 * by the public query members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using RentaZo.ApplicationFramework;
using RentaZo.Controls.Application;
using RentaZo.Common.Application;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.DocumentSync;
using Bridarix.Utils;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;
using RentaZo.CoreStructures;
using RentaZo.Common.ResFx;
using RentaZo.Project.POVReports.LocalCopySync;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;
using RentaZo.Controls.Utils;
using RentaZo.TranslationMemory;
using RentaZo.Activator.Common;
using RentaZo.Termbase.GUI;
using System.Data.SqlClient;
using System.Data.Common;
using RentaZo.Application;
using System.Text;
using System.Windows.Forms;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using RentaZo.Common.Remoting;
using Bridarix.Utils.Serialization;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project.Synchronization
{
	/// <summary>
	/// Background job that syncs the localcopy to the server.
	/// </summary>
	public class LocalCopySyncJob : JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextProgressForm>
	{
		/// <summary>
		/// The project being synchronized; server URLs, storage, translation infos and views all
		/// come from it, so every step of the job reads or writes through this one object.
		/// </summary>
		private ProjectDocument projectDocument;
		/// <summary>
		/// Null or empty means the changes of every non-local document are collected; otherwise
		/// only listed GUIDs are opened and scanned. DoJob overwrites it with the documents that
		/// failed hash verification before a retry pass.
		/// </summary>
		private IList<Guid> documentsToUpdate;
		/// <summary>
		/// Gates only the plugin-disable flags and AllowSplitJoin copied from the response;
		/// discussion, sub-language matching, term-hit, QA and locking settings are copied whether
		/// or not this is set.
		/// </summary>
		public bool SyncProjectSettings;
		/// <summary>
		/// When true, uploadWaitForServerDownloadResponse starts with the upload-then-server-job
		/// path even for a small request, instead of the inline Synchronize call.
		/// </summary>
		public bool TalkToServerUsingJobs;
		/// <summary>
		/// Chooses what the finally block of DoJob logs: the full per-document action list when
		/// true, otherwise only the conflict warnings and only if the job has a warning.
		/// </summary>
		public bool PrintDetailedActions;
		/// <summary>
		/// Makes downloads use the older full-document request, stores new documents as local type,
		/// and sets their versions to -1 after import.
		/// </summary>
		public bool ReadOnlyCheckOut;
		/// <summary>
		/// Last server answer, set on each pass of the DoJob loop; null when the upload was
		/// cancelled. GetIsDocumentRemoved and GetIsDocumentReimported read it after the job ends.
		/// </summary>
		private ServerDocumentSyncResponse response;

		/// <summary>
		/// Each access resolves the proxy through the cached remote object for the project's
		/// current server URL, so a changed URL is picked up on the next access.
		/// </summary>
		private IServerProjectManager serverProjectManager
		{
			get { return __serverProjectManager.GetObject(projectDocument.ServerURLForServerProject, remotingGuiBehavior); }
		}

		private IServerDocumentManager serverDocumentManager
		{
			get { return __serverDocumentManager.GetObject(projectDocument.ServerURLForServerProject, remotingGuiBehavior); }
		}

		private IServerJobManager serverJobManager
		{
			get { return __serverJobManager.GetObject(projectDocument.ServerURLForServerProject, remotingGuiBehavior); }
		}

		/// <summary>
		/// GUIDs of documents whose row count or per-row target hashes did not match the server's
		/// hashes after the commit. A non-empty list makes DoJob run another pass restricted to
		/// these documents; it is cleared at the start of each pass.
		/// </summary>
		private List<Guid> documentSyncError = new List<Guid>();
		/// <summary>
		/// Controls both whether changed rows are collected for upload and whether the committed
		/// document is verified against TargetSegmentHashes afterwards.
		/// </summary>
		public bool UploadOfflineChanges = true;
		/// <summary>
		/// Together with GetNewDocuments, decides whether known document GUIDs are listed in the
		/// request. The server can only tell new documents from known ones through that list.
		/// </summary>
		public bool GetMetaOnKnownDocuments = true;
		/// <summary>
		/// Also set to false by DoJob before a retry pass, so a retry does not import documents
		/// again.
		/// </summary>
		public bool GetNewDocuments = true;
		public bool AllowOfflineHeavyResourceSync = true;
		public bool SyncResourceList = true;
		public bool SyncDiscussionTopics = true;
		/// <summary>
		/// Receives only the unresolved-conflict lines; it is written to the log in the finally
		/// block when detailed printing is off and the job has a warning.
		/// </summary>
		private StringBuilder warningsByDoc = new StringBuilder();
		/// <summary>
		/// Accumulates one line per new, removed, updated or conflicting document, using the static
		/// message formats defined further down.
		/// </summary>
		private StringBuilder detailedActionsByDoc = new StringBuilder();
		/// <summary>
		/// Documents skipped from upload because a row in their assigned region still carries a
		/// ConflictMerge mark. Exposed through GetDocumentsUnresolvedConficts and
		/// HaveUnresolvedConflicts.
		/// </summary>
		private List<ProjectTranslationDocumentInfo> documentsWithUnresolvedOfflineConflict = new List<ProjectTranslationDocumentInfo>();
		/// <summary>
		/// Passed to session validation and to every remote-object lookup in this class.
		/// </summary>
		private RemotingGuiBehavior remotingGuiBehavior = RemotingGuiBehavior.Interactive;
		private RemoteCachedObject<IServerDocumentManager> __serverDocumentManager = new RemoteCachedObject<IServerDocumentManager>("ServerDocumentManager");
		private RemoteCachedObject<IServerJobManager> __serverJobManager = new RemoteCachedObject<IServerJobManager>("ServerJobManager");
		/// <summary>
		/// Static, so one cache of this proxy is shared by all instances of the job, unlike the two
		/// instance caches above.
		/// </summary>
		private static RemoteCachedObject<IServerProjectManager> __serverProjectManager = new RemoteCachedObject<IServerProjectManager>("ServerProjectManager");

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="projectDocument"></param>
		public LocalCopySyncJob(ProjectDocument projectDocument)
			: this(projectDocument, null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="projectDocument"></param>
		/// <param name="documentsToUpdate"></param>
		public LocalCopySyncJob(ProjectDocument projectDocument, IList<Guid> documentsToUpdate)
		{
			// Global progress is step-based here; DoJob sets the maximum and the individual phases
			// advance it one step at a time.
			this.JobInfo.HasNonGradualGlobalProgress = true;
			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdateProgressCaption");

            this.projectDocument = projectDocument;
			this.documentsToUpdate = documentsToUpdate;
		}


		/// <summary>
		/// Executes the job: sends the changes made to the documents since the last sync, receives the sync response and updates the server project
		/// </summary>
		public override void DoJob()
		{
            // One pass that goes through a server job advances global progress seven times:
            // request built, server job finished, response downloaded, documents updated, TM list
            // step, end of loop, final save. The inline Synchronize path advances it once instead
            // of twice, giving six, and retry passes add more.
            JobInfo.MaxGlobalProgress = 7;
            // Despite the name, this is set from the request: true when any document in it carries
            // row changes to commit. The catch below uses it to decide between showing the
            // incomplete-sync message and rethrowing.
            bool wasThereError = false;

            // Document-info updates and GUI refresh events stay suspended for the whole job. The
            // finally block re-enables them and fires one refresh, which also happens after an
            // early return on cancellation.
            projectDocument.blockTranslationDocInfoUpdate = true;
            GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Documents);
            GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.ProjectFiles);

            // Set after the update phase to true when the response carries a resource list with a
            // TM list; it decides both the TM fallback download and whether existing TMs are
            // removed in updateAssignedResources.
            bool biLingual = false;
            try
            {
                try
                {
                    #region prepare client with all the document info and sync request
                    JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.QueryServer");

                    JobInfo.LogInfo(CommonProgressTexts.Start);
                    // A session is validated before anything is sent; a failure here skips the
                    // inner handler's recovery logic only if it is a checkout-disabled exception,
                    // otherwise it goes through the same catch as the rest of the inner block.
                    ClientSessionManager.Instance.ValidateAndGetUserSession(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, remotingGuiBehavior);

                    JobInfo.LogInfo(CommonProgressTexts.Finished);
                    // Every open document with an environment is saved on the UI thread of the
                    // project control, so the storage holds the latest edits before
                    // createSyncRequest reads them.
                    RentaZo.ApplicationFramework.Document[] allDocuments = Application.ClientApplication.Instance.WindowManager.OpennedDocuments;
                    for (int n = 0; n < allDocuments.Length; n++)
                    {
                        RentaZo.ApplicationFramework.Document doc = allDocuments[n];

                        if (doc != null && doc.DocumentEnvironment != null)
                        {
                            Bridarix.Utils.InvokeHelper.SyncInvoke(projectDocument.DocumentControl, delegate { projectDocument.SaveDocument(doc); });
                        }
                    }

                    // One scope shared by request building, import and update, so each document is
                    // opened once per job and released when the scope ends.
                    using (TranslationDocumentScopeMultiple docScope = new TranslationDocumentScopeMultiple(projectDocument))
                    {
                        // Loops until a pass finishes with no hash mismatches; each retry resends
                        // only the mismatching documents, which still carry
                        // SynchronizationInProgress and are therefore requested in full.
                        while (true)
                        {
                            // Cleared before building the request so that only mismatches found in
                            // this pass decide whether another pass is needed.
                            documentSyncError.Clear();
                            ServerDocumentSyncRequest request = createSyncRequest(docScope);
                            wasThereError = request.Documents.Any(x => x.HasRowChangesToCommit());
                            // Null only when the job was cancelled after the upload; then the
                            // settings block is skipped and the cancellation check below returns.
                            response = uploadWaitForServerDownloadResponse(request);

                            if (response != null)
                            {
                                // Runs before any other change is applied; if a removed document
                                // belongs to a view, removeDocsNoLongerAssigned only logs a
                                // warning and removes nothing.
                                if (response.DocumentsRemoved.Count > 0)
                                {
                                    removeDocsNoLongerAssigned(response.DocumentsRemoved);
                                }

                                if (this.SyncProjectSettings)
                                {
                                    projectDocument.ProjectInfo.CoreInfo.MTPluginsDisabled = response.MTPluginsDisabled;
                                    projectDocument.ProjectInfo.CoreInfo.DisableLocalCopyMTChange = response.DisableLocalCopyMTChange;
                                    projectDocument.ProjectInfo.CoreInfo.TBPluginsDisabled = response.TBPluginsDisabled;
                                    projectDocument.ProjectInfo.CoreInfo.TMPluginsDisabled = response.TMPluginsDisabled;
                                    if (response.AllowSplitJoin.HasValue)
                                    {
                                        projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin = response.AllowSplitJoin.Value;
                                    }
                                }
                                // These discussion, sub-language matching, term-hit,
                                // source-editing and locking settings are taken from the server on
                                // every successful exchange, regardless of SyncProjectSettings.
                                projectDocument.ProjectInfo.ServerProjectConnectInfo.ProjectAndDocDiscussionsAreDisabled = response.ProjectAndDocDiscussionsAreDisabled;
                                projectDocument.ProjectInfo.ServerProjectConnectInfo.QTermDiscussionsAreDisabled = response.QTermDiscussionsAreDisabled;

                                projectDocument.ProjectInfo.DocumentsWithDiscussionTopics = response.DocumentsWithDiscussionTopics;

                                // Each matching flag is written to three places, connection info,
                                // core info and the project document itself, so every reader of
                                // either copy sees the server value.
                                projectDocument.ProjectInfo.ServerProjectConnectInfo.StrictSubLangMatching = response.StrictSubLangMatching;
                                projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatching = response.StrictSubLangMatching;
                                projectDocument.StrictSubLangMatching = response.StrictSubLangMatching;
                                projectDocument.ProjectInfo.ServerProjectConnectInfo.StrictSubLangMatchingLiveDocs = response.StrictSubLangMatchingLiveDocs;
                                projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatchingLiveDocs = response.StrictSubLangMatchingLiveDocs;
                                projectDocument.StrictSubLangMatchingLiveDocs = response.StrictSubLangMatchingLiveDocs;
                                projectDocument.ProjectInfo.ServerProjectConnectInfo.StrictSubLangMatchingTM = response.StrictSubLangMatchingTM;
                                projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatchingTM = response.StrictSubLangMatchingTM;
                                projectDocument.StrictSubLangMatchingTM = response.StrictSubLangMatchingTM;

                                projectDocument.ProjectInfo.ServerProjectConnectInfo.OmitHitsWithNoTargetTerm = response.OmitHitsWithNoTargetTerm;
                                projectDocument.ProjectInfo.CoreInfo.OmitHitsWithNoTargetTerm = response.OmitHitsWithNoTargetTerm;
                                projectDocument.OmitHitsWithNoTargetTerm = response.OmitHitsWithNoTargetTerm;

                                // Applied only when the server sends a value; otherwise the
                                // locally stored setting is kept.
                                if (response.PreventDeliveryOnQAError.HasValue)
                                {
                                    projectDocument.ProjectInfo.ServerProjectConnectInfo.PreventDeliveryOnQAError = response.PreventDeliveryOnQAError.Value;
                                }

                                // The server reports the negative form, so the flag is inverted:
                                // SourceEditingDisabled true becomes SourceTextEditingIsAllowed
                                // false.
                                projectDocument.ProjectInfo.ServerProjectConnectInfo.SourceTextEditingIsAllowed = !response.SourceEditingDisabled;
                                projectDocument.ProjectInfo.ServerProjectConnectInfo.SegmentLockingAllowed = response.SegmentLockingAllowed;
                            }
                            #endregion
                            // Returning here skips all document updates and the final save, but
                            // the finally block still restores events and refreshes the GUI.
                            if (this.JobInfo.IsCancelled)
                            {
                                return;
                            }
                            #region update local info
                            // All storage writes made while applying server data carry these
                            // preferences: they keep the stored modification time and user and set
                            // NoCommitToServer, under the project's creating user.
                            SavePreferences savePreferences = new SavePreferences(projectDocument.ProjectInfo.CoreInfo.CreatedBy) { KeepModifTimeAndUser = true, NoCommitToServer = true };

                            // Filled by downloadImportNewDocuments; later used to skip change
                            // marks for fresh documents and to set their workflow status and
                            // versions.
                            List<Guid> newDocumentGuids = new List<Guid>();

                            //download new documents (parallel to document changes
                            if (GetNewDocuments)
                            {
                                // Import runs in its own transaction committed before the update
                                // pass, so the new translation infos exist when the update loop
                                // looks them up by GUID.
                                using (DBStorageScope dbtran = projectDocument.StorageService.BeginLongScopeWithTransaction(savePreferences))
                                {
                                    downloadImportNewDocuments(request, newDocumentGuids, docScope, dbtran, savePreferences);
                                    dbtran.CommitDBTransaction();
                                }
                            }

                            this.JobInfo.CurrentProgress = 0;
                            this.JobInfo.CurrentGlobalProgress++;
                            JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.UpdatingDocuments");

                            JobInfo.LogInfo(CommonProgressTexts.Start);
                            // One progress unit per document in the response; documents dropped
                            // during import for a version failure are no longer in the list.
                            JobInfo.MaxProgress = this.response.Documents.Count;
                            using (DBStorageScope dbtran = projectDocument.StorageService.BeginLongScopeWithTransaction(savePreferences))
                            {
                                foreach (ServerDocumentChanges serverChangeLog in this.response.Documents)
                                {
                                    // A server-side failure for one document is logged and that
                                    // document is skipped; user exceptions become warnings, other
                                    // exceptions are also passed to the exception handler without
                                    // showing it.
                                    if (serverChangeLog.Exception != null)
                                    {
                                        if (serverChangeLog.Exception is UserException)
                                        {
                                            JobInfo.LogWarning(serverChangeLog.Exception.Message);
                                        }
                                        else
                                        {
                                            ExceptionHandler.Instance.ProcessException(new ApplicationException(string.Format("An error occurred while updating document '{0}'.", serverChangeLog.DocumentName), serverChangeLog.Exception), false);
                                            JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingDocuments.UpdateError"), serverChangeLog.DocumentName));
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // addChangeMarks is false for documents imported in
                                            // this pass, so their rows are not highlighted as
                                            // changed by the server.
                                            ProjectTranslationDocumentInfo tdi = projectDocument.TranslationInfos[serverChangeLog.DocumentGuid];
                                            updateDocumentWithServerResponse(
                                                docScope, serverChangeLog, 
                                                request.Documents.Find(clientChange => clientChange.DocumentGuid == serverChangeLog.DocumentGuid), 
                                                !newDocumentGuids.Contains(tdi.DocumentGuid), 
                                                savePreferences);

                                            //documents need to be refreshed after sync, but only if they are opened in readonly mode (ClearUndoRedoLists refreshes doc after sync)
                                            tdi.Document.Accessor.ClearUndoRedoLists();

                                            // A document skipped from upload for an unresolved
                                            // conflict is reported in both builders; only other
                                            // existing documents get the updated line, since new
                                            // ones already got a new-document line during import.
                                            if (this.documentsWithUnresolvedOfflineConflict.Contains(tdi))
                                            {
                                                warningsByDoc.AppendLine(String.Format(messageDocUnresolvedConflict, tdi.Name, tdi.TargetLangCode));
                                                detailedActionsByDoc.AppendLine(String.Format(messageDocUnresolvedConflict, tdi.Name, tdi.TargetLangCode));
                                            }
                                            else
                                            {
                                                if (!newDocumentGuids.Contains(tdi.DocumentGuid))
                                                {
                                                    detailedActionsByDoc.AppendLine(String.Format(messageDocUpdated, tdi.Name, tdi.TargetLangCode));
                                                }
                                            }

                                            // Only freshly imported documents take the server
                                            // workflow status here; for existing ones
                                            // updateDocumentWithServerResponse has already set it.
                                            if (GetNewDocuments && newDocumentGuids.Contains(serverChangeLog.DocumentGuid))
                                            {
                                                tdi.WorkflowStatus = serverChangeLog.WorkflowStatus; 
                                                projectDocument.StorageService.SaveDocumentWorkflowInfo(tdi.DocumentInfo, tdi.WorkflowInfo);

                                                if (ReadOnlyCheckOut)
                                                {
                                                    tdi.DocumentInfo.MajorVersion = -1; //maxValue is not as Version always considers this the most recent 
                                                    tdi.DocumentInfo.MinorVersion = -1; //maxValue is not as Version always considers this the most recent 
                                                }
                                            }


                                        }
                                        catch (MinRequiredVersionNotMetException ex)
                                        {
                                            //skip this one document and log it.
                                            JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingDocuments.UpdateError"), serverChangeLog.DocumentName));
                                            JobInfo.LogWarning(ex.Message);
                                        }
                                        catch (Exception ex)
                                        {
                                            ExceptionHandler.Instance.ProcessException(
                                                new ApplicationException(string.Format("An error occurred while updating document '{0}'.", serverChangeLog.DocumentName), ex),
                                                false);
                                            JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingDocuments.UpdateError"), serverChangeLog.DocumentName));
                                        }
                                        // Runs after every document, whether it succeeded or hit a
                                        // caught exception, so one failing document does not roll
                                        // back the others.
                                        dbtran.CommitOrKeepPendingChange();

                                        this.JobInfo.CurrentProgress++;
                                    }
                                }
                                dbtran.CommitDBTransaction();
                            }

                            // Views are refreshed for every document the server answered without
                            // error, including documents whose local update failed in the loop
                            // above.
                            ProjectDocument.UpdateOpenViews(response.Documents.Where(d => d.Exception == null).Select(d => d.DocumentGuid));


                            JobInfo.LogInfo(CommonProgressTexts.Finished);
                            #endregion

                            #region update TMs TBs
                            JobInfo.CurrentProgress = 0;
                            this.JobInfo.CurrentGlobalProgress++;
                            JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.UpdatingTMList");

                            // A resource list without a TM list means the TMs must be fetched
                            // separately, which downloadTMsFromOldServers does only for servers
                            // below its version check.
                            biLingual = response.ProjectResourceList != null && response.ProjectResourceList.TMs != null;
                            if (!biLingual)
                            {
                                downloadTMsFromOldServers(response, newDocumentGuids);
                            }
                            //TMs (and TBs) are intentionally not saved during normal sync, but on the next save of the project
                            #endregion

                            JobInfo.CurrentProgress = 0;
                            this.JobInfo.CurrentGlobalProgress++;

                            // No mismatches ends the loop; otherwise the next pass stops importing
                            // new documents and limits the request to the mismatching GUIDs.
                            if (documentSyncError.Count == 0)
                            {
                                break;
                            }
                            else
                            {
                                GetNewDocuments = false;
                                documentsToUpdate = new List<Guid>(documentSyncError);
                            }
                        }
                    
                        // Uses the response from the last pass only.
                        projectDocument.UpdateUserRolesInOnlineProject(response.UserRoleInProject);

                        // The project deadline is the latest document deadline that is earlier
                        // than the sentinel used for documents without a server deadline. For
                        // documents with deadlines D1 and D2 (D1 earlier) and one with the
                        // sentinel, the project gets D2; with none it becomes null.
                        List<DateTime> deadlines = projectDocument.TranslationInfos.Where(d => d.Deadline != null && d.Deadline.AsUtcDateTime() < ServerProjectTranslationDocInfo2.LocalDeadlineForNullServerDeadline).Select(d => d.Deadline.AsUtcDateTime()).ToList();
                        if (deadlines != null && deadlines.Any())
                        {
                            projectDocument.Deadline = deadlines.Max();
                        }
                        else
                        {
                            projectDocument.Deadline = null;
                        }
                    }

                    //analysis reports in upload
                    if (this.response.ProjectAnalysisAndPTAReports != null)
                    {
                        // The response field is typed generally, so it is cast to the local-copy
                        // report data before being stored through the report controller.
                        var serverData = (ServerProjectDocumentReportDataForLocalCopy) this.response.ProjectAnalysisAndPTAReports;
                        var saver = new LocalCopyReportSyncHelper(projectDocument.ReportController);
                        saver.SaveIntoProject(serverData);
                    }

                    // Saving is re-enabled only when the document pass completed without an
                    // exception.
                    projectDocument.blockSaving = false;
                }
                catch (ServerProjectCheckoutIsDisabledException)
                {
                    // Rethrown without the incomplete-sync handling, so the outer catch reports it
                    // to the caller.
                    throw;
                }
                catch (Exception ex)
                {
                    // For a non-server-document project whose request carried row changes, the
                    // failure is shown, logged and handled, and the job continues with resource
                    // sync; in every other case it is rethrown.
                    if (!projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerDocumentProject && wasThereError)
                    {
                        GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext, RentaZoResourceManager.Instance.GetString("ServerProject.OfflineDocuments.IncompleteSync"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Bridarix.Utils.Log.WriteError("Document sync failed.", ex);
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, true);
                    }
                    else
                    {
                        throw;
                    }
                }

                JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.UpdatingTMsTBs");
                // Resets the per-phase maximum so syncOfflineHeavyResources can add one unit for
                // each offline TM and TB.
                JobInfo.MaxProgress = 0; //fix the current sync solution

                // Offline TM and TB sync runs only for non-server-document projects and when
                // allowed; otherwise just the start and finished markers are logged so the
                // progress text stays consistent.
                if (!projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerDocumentProject && AllowOfflineHeavyResourceSync)
                {
                    syncOfflineHeavyResources();
                }
                else
                {
                    JobInfo.LogInfo(CommonProgressTexts.Start);
                    JobInfo.LogInfo(CommonProgressTexts.Finished);
                }

                // Resource assignment also runs after a handled document failure, as long as a
                // response with a resource list was received.
                if (SyncResourceList && response != null && response.ProjectResourceList != null)
                {
                    this.updateAssignedResources(response.ProjectResourceList, biLingual);
                }

                // A cancellation during the resource phases returns before the timestamp and save
                // below, so the last full sync time is not advanced.
                if (this.JobInfo.IsCancelled)
                {
                    return;
                }

                this.JobInfo.CurrentProgress = 0;
                this.JobInfo.CurrentGlobalProgress++;

                //Save the changes made in the sync job - so the user does not have to do a manual save
                //Saving here as the last thing because 
                //1. do not want to interrupt the job in the middle 
                //2. I have changes that I can throw away if user wants to discard changes 
                this.projectDocument.ProjectInfo.ServerProjectConnectInfo.LastFullSyncWithServerTimestamp = DateTime.UtcNow;
                // The whole project, including the applied server changes and the new sync
                // timestamp, is written in one save at the very end.
                this.projectDocument.SaveDocument(this.projectDocument);
            }
            catch (MinRequiredVersionNotMetException ex)
            {
                // A version requirement failure anywhere in the job is logged as a job error and
                // swallowed rather than rethrown.
                JobInfo.LogError(ex.Message);
            }
            catch (Exception ex)
            {
                // Communication errors additionally notify the project of the failed server
                // connection before the exception is rethrown to the job framework.
                if (ExceptionHandlerHelper.IsServerCommunicationError(ex, false, false))
                {
                    projectDocument.OnUnsuccessfulServerConnect(ex, true);
                }
                throw;
            }
            finally
            {
                // Logged even after a failure or cancellation, so the user sees whatever actions
                // were recorded before the job stopped.
                if (PrintDetailedActions)
                {
                    this.JobInfo.LogInfo(detailedActionsByDoc.ToString());
                }
                else if (this.JobInfo.HasWarning)
                {
                    this.JobInfo.LogInfo(warningsByDoc.ToString());
                }

                // Mirrors the suspension at the start of DoJob; both event categories must be
                // resumed or the GUI stops refreshing documents and project files.
                projectDocument.blockTranslationDocInfoUpdate = false;
                GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Documents);
                GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.ProjectFiles);

                // All GUI refreshes run on the main form thread, because this method runs on the
                // job's background thread.
                UIThreadInvokeService.InvokeActionInAppMainFormThread(() =>
                {
                    GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.ProjectFiles, projectDocument.ProjectGuid, null);
                    Application.ClientApplication.Instance.UpdateActiveDocUI();
                    if (SyncResourceList)
                    {
                        projectDocument.DocumentControl?.OnCurrentTargetLanguageChanged();
                    }
                    projectDocument.DocumentControl?.ReInitTranslationLists();
                    projectDocument.DocumentControl?.RefreshMTSettingsControl();
                    if (Application.ClientApplication.Instance.CurentCommunication != null)
                    {
                        Application.ClientApplication.Instance.CurentCommunication.RefreshDiscussion();
                    }
                });
            }
        }

		/// <summary>
		/// Creates the sync request with the information about the objects expected to change.
		/// </summary>
		/// <returns></returns>
		private ServerDocumentSyncRequest createSyncRequest(TranslationDocumentScopeMultiple docScope)
		{
			this.JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.PrepareLocalData");

			JobInfo.LogInfo(CommonProgressTexts.Start);
			// Progress advances once per translation info, including local documents that are
			// skipped.
			JobInfo.MaxProgress = projectDocument.TranslationInfos.Count;
			// True when StatusForConfirm equals 5000; the value is only passed to the request
			// constructor.
			bool isDMSProject = this.projectDocument.StatusForConfirm == 5000;
			ServerDocumentSyncRequest request = new ServerDocumentSyncRequest(
				projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid, isDMSProject);

			// The request carries the job's option flags, so the server sends only the kinds of
			// data the caller asked for.
			request.GetMetaOnKnowDocuments = this.GetMetaOnKnownDocuments;
			request.GetNewDocuments = this.GetNewDocuments;
			request.GetResourceListIfChanged = this.SyncResourceList;
			// The stored resource-list timestamp is sent so GetResourceListIfChanged can leave the
			// list out when it has not changed since the last sync.
			if (this.SyncResourceList)
			{
				request.ResourceListServerTimestamp = projectDocument.ProjectInfo.ServerProjectConnectInfo.ResourceListChangeServerTimestamp;
			}
			request.GetDiscussionTopics = this.SyncDiscussionTopics;
			// Analysis and PTA reports are always requested; DoJob stores them if the response
			// carries any.
			request.GetAnalysisAndPTAReports = true;

			foreach (ProjectTranslationDocumentInfo tdi in projectDocument.TranslationInfos)
			{
				this.JobInfo.CurrentProgress++;

				// Local documents are left out entirely: they are neither listed as known nor
				// scanned for changes.
				if (!DocumentTypes.IsLocal(tdi.TranslationDocumentType))
				{
					// Searches open documents for this one; if it is open as a dynamic view, its
					// filter, sorting and undo history are reset on its UI thread before the rows
					// are read. Any other open instance stops the search untouched.
					RentaZo.ApplicationFramework.Document[] allDocuments = Application.ClientApplication.Instance.WindowManager.OpennedDocuments;
					for (int n = 0; n < allDocuments.Length; n++)
					{
						RentaZo.ApplicationFramework.Document documentOpenned = allDocuments[n];
						
						if (documentOpenned is TranslationDocument && ((TranslationDocument)documentOpenned).DocumentGuid == tdi.DocumentGuid)
						{
							if (!((TranslationDocument)documentOpenned).IsDynamicView) { break; }

							InvokeHelper.SyncInvoke(documentOpenned.DocumentControl, () => 
							{
								((TranslationControl)documentOpenned.DocumentControl).ResetFilterAndSorting();
								((TranslationDocument)documentOpenned).Accessor.ClearUndoRedoLists();
							});
							break;
						}
					}

					// The known-document list is what downloadImportNewDocuments compares against,
					// so it must be filled whenever new documents are to be detected.
					if (this.GetNewDocuments || this.GetMetaOnKnownDocuments)
					{
						request.DocumentsKnownByClient.Add(tdi.DocumentGuid);
					}

					// Null or empty documentsToUpdate means every non-local document is scanned; a
					// retry pass limits the scan to the mismatching ones.
					if (documentsToUpdate == null || documentsToUpdate.Count == 0 || documentsToUpdate.Contains(tdi.DocumentGuid))
					{
						TranslationDocument doc = docScope.OpenDocument(tdi);

						// Flushes pending edits from the control and saves on its UI thread, so
						// the read-only snapshot below contains them.
						InvokeHelper.SyncInvoke(doc.DocumentControl, doc.FlushControlAndSave);
						// SynchronizationInProgress left set by an interrupted or mismatching
						// earlier sync makes the request ask the server for all rows of the
						// document.
						bool haveLocalChanged = getLocalChangesOfDocument(request, doc.AsReadonlyDocument(false), tdi.DocumentInfo.SynchronizationInProgress);
						// After a successful collection the change marks are cleared; a false
						// result means a ConflictMerge row blocked the upload, so the document is
						// recorded as an unresolved conflict and the job gets a warning.
						if (haveLocalChanged)
						{
							doc.ClearAllChangeMarks();
						}
						else
						{
							this.documentsWithUnresolvedOfflineConflict.Add(tdi);
                            this.JobInfo.HasWarning = true;
                        }
					}
				}
			}
			JobInfo.LogInfo(CommonProgressTexts.Finished);

			JobInfo.CurrentProgress = 0;
			this.JobInfo.CurrentGlobalProgress++;
			return request;
		}

		/// <summary>
		/// Download TMs from resources servers.
		/// </summary>
		/// <param name="response"></param>
		private void downloadTMsFromOldServers(ServerDocumentSyncResponse response, IEnumerable<Guid> newDocumentGuids)
		{
			// Without a server project GUID there is no project to query, so nothing is added.
			if (!projectDocument.ServerProjectGuid.HasValue)
			{
				return;
			}
			string server = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName;
			RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(server);
			// Servers at or above this version are skipped; the fallback query is only made for
			// servers below it.
			if (serverVersion.IsVersionMinimum(new RentaZoVersion(7, 8, 100)))
			{
				return;
			}
			IServerProjectManager projectManager = RemotingObjectFactory.GetServerProjectManager(server);
			ServerProjectDetailedInfo projectDetails = projectManager.GetProjectDetailedInfo2(projectDocument.ServerProjectGuid.Value);

			// Old languages are targets of documents that existed before this pass; new languages
			// are targets only newly imported documents have. With existing docs in two languages
			// and a new doc in a third, only the third language's TMs are selected.
			IEnumerable<string> oldLanguageCodes = projectDocument.TranslationInfos.Where(t => !newDocumentGuids.Contains(t.DocumentGuid)).Select(t => t.TargetLangCode);
			IEnumerable<string> newLanguageCodes = projectDocument.TranslationInfos.Where(t => newDocumentGuids.Contains(t.DocumentGuid) && !oldLanguageCodes.Contains(t.TargetLangCode)).Select(t => t.TargetLangCode);
			IEnumerable<HeavyResourceInfo> newTms = projectDetails.TMs.Where(m => newLanguageCodes.Contains(m.LanguageCode));

			// Nothing is added when the response has no resource list or no TM matches a new
			// language.
			if (response.ProjectResourceList != null && newTms != null && newTms.Count() > 0)
			{
				if (response.ProjectResourceList.TMs == null)
				{
					response.ProjectResourceList.TMs = newTms.ToArray();
				}
				else
				{
					// Server TMs whose GUID is already in the response list are left out, so no TM
					// appears twice.
					response.ProjectResourceList.TMs = response.ProjectResourceList.TMs.Concat(newTms.Where(m => response.ProjectResourceList.TMs.All(m2 => m2.Guid != m.Guid)))
						.ToArray();
				}
			}
		}

		private void syncOfflineHeavyResources()
		{
			// The first two loops count every offline TM and TB into the maximum before any work
			// is done, so progress has a fixed total.
			foreach (TMProjectInfo tmpi in projectDocument.TMProjectInfos)
			{
				if (tmpi.GlobalInfo.Type == ResourceType.Offline)
				{
					this.JobInfo.MaxProgress++;
				}
			}

			foreach (TBProjectInfo tbpi in projectDocument.TBProjectInfos)
			{
				if (tbpi.GlobalInfo.Type == ResourceType.Offline)
				{
					this.JobInfo.MaxProgress++;
				}
			}

			foreach (TMProjectInfo tmpi in projectDocument.TMProjectInfos)
			{
				// Only intact offline TMs are synchronized; read-only ones are logged as skipped
				// and the loop moves on.
				if (tmpi.GlobalInfo.Type == ResourceType.Offline && tmpi.GlobalInfo.IsIntact)
				{
					this.JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingTM"), tmpi.GlobalInfo.Name));
					this.JobInfo.LogInfo(CommonProgressTexts.Start);
					try
					{
						if (tmpi.GlobalInfo.ReadOnly)
						{
							JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("LocalCopy.Synchronize.ReadOnlyOfflineTM.Skipped"), tmpi.GlobalInfo.Name));
							continue;
						}
						else
						{
							// Each TM is synchronized in both directions by a separate local job
							// that this job registers and then waits for.
							TMSynchronizerJob job = new TMSynchronizerJob(null, tmpi.GlobalInfo);
							job.DownloadChanges = true;
							job.UploadChanges = true;
							ClientJobManager.Instance.RegisterLocalJob(job);

							try
							{
								// The wait returns early when this job is cancelled; the finally
								// block then cancels the child job instead of ending it.
								ClientJobManager.Instance.WaitForJobToFinish(job.JobInfo.JobId, false, false, () => { return JobInfo.IsCancelled; });
								this.JobInfo.LogInfo(CommonProgressTexts.Finished);

							}
							finally
							{
								if (JobInfo.IsCancelled)
								{
									ClientJobManager.Instance.CancelJob(job.JobInfo.JobId);
								}
								else
								{
									ClientJobManager.Instance.EndJob(job.JobInfo.JobId);
								}
							}
						}
					}
					catch (TMReadOnlyException ex)
					{
						Bridarix.Utils.Log.WriteError("Offline TM synchronization failed.", ex);
						JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("LocalCopy.Synchronize.ReadOnlyOfflineTM.FailedMessage"), tmpi.GlobalInfo.Name));
					}
                    catch (Exception ex)
                    {
                        // A failure with one TM is logged and reported as a warning, and the loop
                        // continues with the next resource.
                        Bridarix.Utils.Log.WriteError("Offline TM synchronization failed.", ex);
                        JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("LocalCopy.Synchronize.OfflineTM.FailedMessage"), tmpi.GlobalInfo.Name));
                    }
					this.JobInfo.CurrentProgress++;
				}
			}
			foreach (TBProjectInfo tbpi in projectDocument.TBProjectInfos)
			{
				if (tbpi.GlobalInfo.Type == ResourceType.Offline && tbpi.GlobalInfo.IsIntact)
				{
					this.JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingTB"), tbpi.GlobalInfo.Name));
					this.JobInfo.LogInfo(CommonProgressTexts.Start);
					try
					{
						// TBs follow the same register, wait, then cancel-or-end pattern as the
						// TMs, with one local job per intact offline TB.
						TBSynchronizer job = new TBSynchronizer(null, tbpi.GlobalInfo, true);
						ClientJobManager.Instance.RegisterLocalJob(job);

						try
						{
							ClientJobManager.Instance.WaitForJobToFinish(job.JobInfo.JobId, false, false, () => { return JobInfo.IsCancelled; });
							this.JobInfo.LogInfo(CommonProgressTexts.Finished);
						}
						finally
						{
							if (JobInfo.IsCancelled)
							{
								ClientJobManager.Instance.CancelJob(job.JobInfo.JobId);
							}
							else
							{
								ClientJobManager.Instance.EndJob(job.JobInfo.JobId);
							}
						}
					}
					catch (Exception ex)
					{
						Bridarix.Utils.Log.WriteError("Offline TB synchronization failed.", ex);
						JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("LocalCopy.Synchronize.OfflineTB.FailedMessage"), tbpi.GlobalInfo.Name));
					}
					this.JobInfo.CurrentProgress++;
				}
			}


		}

		/// <summary>
		/// Updates the resource assignment according to the resources connected to the document in the server.
		/// </summary>
		/// <param name="serverResources"></param>
		private void updateAssignedResources(ServerDocumentSyncResponse.ProjectResources serverResources, bool doFullTMSync = true)
		{
			// The helper receives the server's lists; existing resources are always removed before
			// the update, but existing TMs only when doFullTMSync is true. DoJob passes false when
			// the TM list came from the fallback download, keeping the current TMs.
			LocalCopyResourceSyncHelper helper = new LocalCopyResourceSyncHelper(new LocalCopyResourceSyncHelper.Parameters
			{
				CreateOfflineTMTBCopies = serverResources.CheckoutOfflineTMTB,
				Progress = JobInfo,
				ProjectDocument = this.projectDocument,
				RemoveExistingResourcesBeforeUpdate = true,
				RemoveExistingTMsBeforeUpdate = doFullTMSync,
				ServerAddress = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName,
				ServerLightResourceList = serverResources.LightResources,
				ServerLiveDocsList = serverResources.LiveDocs,
				ServerMuseList = serverResources.Muses,
				ServerTBList = serverResources.TBs,
				ServerTMList = serverResources.TMs
			});

			// Each resource kind is applied only when the server sent its list, so a missing list
			// leaves those assignments unchanged.
			if (serverResources.TMs != null)
			{
				JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "LocalCopy.Synchronize.ResourceList.TM");
				helper.AddTMsToProject(this);
			}

			if (serverResources.TBs != null)
			{
				JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "LocalCopy.Synchronize.ResourceList.TB");
				helper.AddTBsToProject(this);
			}

			if (serverResources.LiveDocs != null)
			{
				JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "LocalCopy.Synchronize.ResourceList.RD");
				helper.AddCorporaToProject();
			}

			if (serverResources.Muses != null)
			{
				JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "LocalCopy.Synchronize.ResourceList.Muses");
				helper.AddMusesToProject();
			}

			// Light resources whose type the server reports as changed are removed first and then
			// re-added from the server list.
			if (serverResources.ChangedLightResources != null)
			{
				JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "LocalCopy.Synchronize.ResourceList.LightResource");
				removeChangedLightResourcesFromProject(serverResources.ChangedLightResources);
				helper.AddLightResToProject();
			}

			// The stored timestamp is sent with the next request, letting the server omit the list
			// when nothing changed.
			this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ResourceListChangeServerTimestamp = serverResources.ChangeTimestamp;
			this.projectDocument.AutoSave();
		}

		private void downloadImportNewDocuments(ServerDocumentSyncRequest request, List<Guid> newDocumentGuids, TranslationDocumentScopeMultiple docScope, DBStorageScope dbtran, SavePreferences savePreferences)
		{
			//check for documents in package - either documents update or new documents
			//download new documents
			List<ServerDocumentChanges> newDocsToDownload = new List<ServerDocumentChanges>();
			// Any response document whose GUID was not in the request's known list is treated as
			// new and is queued for download.
			foreach (ServerDocumentChanges docChanges in response.Documents)
			{
				if (!request.DocumentsKnownByClient.Contains(docChanges.DocumentGuid))
				{
					detailedActionsByDoc.AppendLine(String.Format(messageNewDoc, docChanges.DocumentName));
					newDocumentGuids.Add(docChanges.DocumentGuid);
					newDocsToDownload.Add(docChanges);
				}
			}
			
			// An empty list means the package download below is skipped entirely.
			if (newDocumentGuids.Count == 0) { return;	}

            List<ProjectTranslationDocumentInfo> viewsWithNewDocs = new List<ProjectTranslationDocumentInfo>();
            foreach (Guid guid in newDocumentGuids)
            {
                // If a project view has the same GUID as a new document, none of the new documents
                // are imported; a warning lists the views and the method returns.
                ProjectTranslationDocumentInfo view = projectDocument.ViewInfos[guid];
                if (view != null) { viewsWithNewDocs.Add(view); }
            }
            if (viewsWithNewDocs.Count > 0)
            {
				JobInfo.LogWarning(String.Format(
                    RentaZoResourceManager.Instance.GetString("Project.LocalCopy.DocumentSync.AddDoc.ViewsNeedToBeRemoved"), 
                    String.Join(", ", viewsWithNewDocs.Select(d => d.Name).ToArray())));

				return;
            }

			//do not close, otherwise other document open on the same langpair with the same name are closed

			using (TempPathHelper.GetTempFileForScope(out var downloadTarget))
			{
				JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("Common.Downloading"), ""));

				// Decides below whether imported documents take the project's change-tracking
				// settings or the defaults.
				var serverChangeTracksSupport = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.TrackChanges, projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName);

				bool getsSkeletonFromServer;
				// Starts the server package job, waits for it and downloads the package into the
				// temp file, which is removed when the scope ends.
				downloadDocuments(newDocumentGuids, downloadTarget, out getsSkeletonFromServer);

				using (var transporter = new BinaryTransportImporter(downloadTarget))
				{
					this.JobInfo.CurrentProgress = 0;
					this.JobInfo.MaxProgress = transporter.NumberOfDocuments;

					foreach (var newdoc in transporter)
					{
						try
						{
							// A document requiring a newer client throws here; the catch below
							// removes it from the response so the update loop does not touch it.
							newdoc.MinRequiredContentVersion.AssertIsMinimumRequirementMetBy(MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion, MinRequiredVersion.CheckReason.Document);
							// A target language missing from the project is added first, through
							// the project control on its UI thread when one exists, so the
							// document has a language to belong to.
							if (!projectDocument.ProjectInfo.CoreInfo.TargetLangCodes.Contains(newdoc.DocumentInfo.TargetLangCode))
							{
								//this can only happen, if some strange synchronization error occurred from outside rentaZo, or bug in rentaZo
								var CP = projectDocument.DocumentControl;
								if (CP != null)
								{
									InvokeHelper.SyncInvoke(CP, delegate { projectDocument.DocumentControl.AddLanguage(AddLanguageOptions.CreateForSimpleAdd(newdoc.DocumentInfo.TargetLangCode)); });
								}
								else
								{
									projectDocument.AddLanguage(AddLanguageOptions.CreateForSimpleAdd(newdoc.DocumentInfo.TargetLangCode));
								}
							}

							DocumentInfo docInfo = newdoc.DocumentInfo;
							ChangeTrackingDocumentSettings s = projectDocument.ProjectInfo.ChangeTrackingSettings;
							// For each role in the enabled-state list, the document takes the
							// project setting when the server supports track changes, otherwise
							// the default setting.
							foreach (ushort role in ChangeTrackingDocumentSettings.EnabledStateRoles)
							{
								var enabled = serverChangeTracksSupport ? s.GetEnabledStateForRole(role) : ChangeTrackingDocumentSettings.Default.GetEnabledStateForRole(role);
								docInfo.DynamicInfo.SetChangeTrackingEnabledStateForRole(role, enabled);
							}

							// Read-only checkout stores the document as local type; otherwise,
							// when the package lacks skeletons, the skeleton flag is kept only if
							// the document had one and the project includes skeletons.
							if (this.ReadOnlyCheckOut)
							{
								docInfo = docInfo.CloneWithDocTypeSetLocal();
							}
							else if (!getsSkeletonFromServer)
							{
								docInfo = docInfo.CloneWithNoSkeletonFlag((docInfo.HasSkeleton) && !getsSkeletonFromServer && projectDocument.ProjectInfo.ServerProjectConnectInfo.IncludeSkeleton);
							}

							ProjectTranslationDocumentInfo newTDI = new ProjectTranslationDocumentInfo(docInfo, new WorkflowInfo());

							// Local-copy change flags on all rows and image info are cleared so
							// the freshly downloaded content is not uploaded as local edits in the
							// next sync.
							var doc = new TranslationDocumentCore(docInfo, newdoc.Rows.ToList(), null);
							foreach (var row in doc.Rows)
							{
								((IRowDecorationStorage)row.Decoration).SetAllLocalCopyChangedFlags(false);
							}
							if (docInfo.IsImage)
							{
								((IDocumentImageInfoStorage)docInfo.ImageInfo).LocalCopyChangedImageProperties = false;
								((IDocumentImageInfoStorage)docInfo.ImageInfo).LocalCopyChangedLocalizedImageFile = false;
							}
							// A full save is forced because the document does not exist in storage
							// yet.
							doc.FullSaveNeeded = true;

							//add info for new document
							projectDocument.TranslationInfos.Add(newTDI);

							//save document
							projectDocument.StorageService.SaveDocumentAndAllInfos(
								doc,
								newTDI.WorkflowInfo,
								newdoc.TagDefinition,
								newdoc.ExternalPreviewInfo,
								newdoc.DocumentLQAModel,
								newdoc.DocumentInfo.AnalyzedSize,
								savePreferences);
							// Skeleton and preview files are copied from the package into the
							// document's storage and preview directories after the rows and infos
							// are saved.
							transporter.CopySkeletons(docInfo, docInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory));
							transporter.CopyPreview(docInfo, docInfo.GetPreviewDirectoryPath(projectDocument.ProjectDirectory));

							this.JobInfo.CurrentProgress++;

							// Committed per document, so a later failing document does not undo
							// earlier imports.
							dbtran.CommitOrKeepPendingChange();
						}
						catch (MinRequiredVersionNotMetException minReqEx)
						{
							//skip this one document and log it.
							JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingDocuments.UpdateError"), newdoc.DocumentInfo.Name));
							JobInfo.LogWarning(minReqEx.Message);
							// Removing the document from the response keeps the update loop,
							// GetIsDocumentRemoved and view refreshes from treating it as
							// received.
							response.Documents.RemoveAll(x => x.DocumentGuid == newdoc.DocumentInfo.DocumentGuid);
						}
					}

					//analysis reports in the package
					ServerProjectDocumentReportDataForLocalCopy analReports = null;
					// Reports packed with the documents under this key are stored in the project
					// like the reports in the sync response.
					if (transporter.TryGetCustomData("localcopyreports", b => new ServerProjectDocumentReportDataForLocalCopy(b), out analReports))
					{
						var saver = new LocalCopyReportSyncHelper(projectDocument.ReportController);
						saver.SaveIntoProject(analReports);
					}
				}
			}
		}

		private void removeChangedLightResourcesFromProject(string[] changedLightResources)
		{
			// Types the project must always have are excluded first, so they are never removed
			// here.
			foreach (string lrType in changedLightResources.Except(ProjectResourceHelper.ProjectMustHaveResourceTypes))
			{
				// Settings resources held per assignment object are removed object by object; the
				// others are removed in one call. Unknown type names fall through and change
				// nothing.
				switch (lrType)
				{
					case "VeldeVik":
						foreach (var obj in projectDocument.VeldeViklationRuleResources.GetAssigmentObjects()) { projectDocument.VeldeViklationRuleResources.RemoveAndCloseResourcesOfObject(obj); }
						break;
					case "NonTrans":
						projectDocument.NonTranslatableRuleResources.RemoveAndCloseAllResources();
						break;
					case "TMSettings":
						foreach (var obj in projectDocument.TMSettingsResources.GetAssigmentObjects()) { projectDocument.TMSettingsResources.RemoveAndCloseResourcesOfObject(obj); }
						break;
					case "CorpusSettings":
						foreach (var obj in projectDocument.CorpusSettingsResources.GetAssigmentObjects()) { projectDocument.CorpusSettingsResources.RemoveAndCloseResourcesOfObject(obj); }
						break;
					case "IgnoreLists":
						foreach (var obj in projectDocument.IgnoreListsResources.GetAssigmentObjects()) { projectDocument.IgnoreListsResources.RemoveAndCloseResourcesOfObject(obj); }
						break;
					case "LQA":
						projectDocument.LQAModelResources.RemoveAndCloseAllResources();
						break;
					case "FontSubstitution":
						projectDocument.FontSubstitutionResources.RemoveAndCloseAllResources();
						break;
					case "MTSettings":
						foreach (var obj in projectDocument.MTSettingsResources.GetAssigmentObjects()) { projectDocument.MTSettingsResources.RemoveAndCloseResourcesOfObject(obj); }
						break;
					default:
						break;
				}
			}
		}

		private void removeDocsNoLongerAssigned(List<Guid> documentsRemoved)
		{
			// Null or an empty list returns immediately.
			if (documentsRemoved != null && documentsRemoved.Count > 0)
			{
				List<ProjectTranslationDocumentInfo> viewsWithRemovedDocs = new List<ProjectTranslationDocumentInfo>();
				foreach (Guid guid in documentsRemoved)
				{
					List<ProjectTranslationDocumentInfo> views = projectDocument.GetViewsOfTranslationDocument(guid);
					if (views != null && views.Count > 0)
					{
						viewsWithRemovedDocs.AddRange(views);
					}
				}
								
				// All removals are refused when any removed document is a member of a view; the
				// warning lists the views and nothing is closed or removed.
				if (viewsWithRemovedDocs.Count > 0)
				{
					this.JobInfo.LogWarning(String.Format(
						RentaZoResourceManager.Instance.GetString("Project.LocalCopy.DocumentSync.RemoveDoc.ViewsNeedToBeRemoved"),
						String.Join(", ", viewsWithRemovedDocs.Select(d => d.Name).ToArray())));

					return;
				}

				foreach (Guid guid in documentsRemoved)
				{
					// Cancellation stops between documents, so documents already handled stay
					// removed.
					if (JobInfo.IsCancelled)
					{
						return;
					}
					// Each removed document is logged, closed together with related views on the
					// main thread, then removed from the project.
					ProjectTranslationDocumentInfo tdi = this.projectDocument.TranslationInfos[guid];
					detailedActionsByDoc.AppendLine(String.Format(messageDocRemoved, tdi.Name, tdi.TargetLangCode));
					this.closeDocAndRelatedSafe(tdi);
					this.projectDocument.RemoveDocument(tdi);
				}
			}
		}

		private void downloadDocuments(List<Guid> docsToDownload, string downloadTarget, out bool getsSkeletonFromServer)
		{
			// The three steps must stay in this order: the server prepares the package as a job,
			// the client waits for it, then downloads the result by that job id.
			Guid jobid = beginServerJobForDownloading(docsToDownload, out getsSkeletonFromServer);
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, jobid, false, true, false);
			ClientUploaderDownloader.DownloadFile(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, jobid, downloadTarget, JobInfo, false);
		}

		private Guid beginServerJobForDownloading(List<Guid> docsToDownload, out bool getsSkeletonFromServer)
		{
			// Servers supporting checkout without skeletons use the newer request, and the package
			// reports whether it contains skeletons; read-only checkout always uses the older
			// request.
			if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.LocalProjectCheckoutWithoutSkeletons, this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName)
				&& !ReadOnlyCheckOut)
			{
				var result = serverDocumentManager.BeginGetDocumentsForCheckout(
					projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
					new GetDocumentsForCheckoutRequest()
					{
						DocumentGuids = docsToDownload.ToArray(),
						IncludeWeightedCountAnalysisReport = true,
						IncludeAnalysisAndPTAReportsForQuoting = true
					});
				getsSkeletonFromServer = result.PackageContainsSkeletons;
				return result.ServerJobId;
			}
			else
			{
				// With the older request, skeletons are included exactly when the project setting
				// asks for them, so that setting is also the answer for getsSkeletonFromServer.
				getsSkeletonFromServer = projectDocument.ProjectInfo.ServerProjectConnectInfo.IncludeSkeleton;
				return serverDocumentManager.BeginGetDocuments(
					projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
					new DownloadDocumentsRequest()
					{
						DocumentGuids = docsToDownload.ToArray(),
						IncludePreview = projectDocument.ProjectInfo.ServerProjectConnectInfo.IncludePreview,
						IncludeSkeletons = projectDocument.ProjectInfo.ServerProjectConnectInfo.IncludeSkeleton,
						GetReducedSkeletonsForExport = false,
						IncludeAnalysisAndPTAReportsForQuoting = true,
						IncludeVersionStore = false,
						IncludeWeightedCountAnalysisReport = true
					});
			}
		}

		private void closeDocAndRelatedSafe(ProjectTranslationDocumentInfo docInfo)
		{
			// Matches an open document that is this document or a view listing it as a member;
			// every match queues a close of the document and its related views on the main form
			// thread.
			foreach (ApplicationFramework.Document doc in Application.ClientApplication.Instance.WindowManager.OpennedDocuments)
			{
				Document docLocal = doc;
				if (docLocal is TranslationDocument && ((docLocal as TranslationDocument).DocumentGuid == docInfo.DocumentGuid 
					|| (docLocal as TranslationDocument).IsView && (docLocal as TranslationDocument).DocumentInfo.ViewInfo.MemberDocuments.Contains(docInfo.DocumentGuid)))
				{
					UIThreadInvokeService.InvokeActionInAppMainFormThread(() => { projectDocument.CloseDocumentAndRelatedViews(docInfo); });
				}
			}
		}

		/// <summary>
		/// Returns true if the document was not found in the sync response
		/// </summary>
		/// <param name="docInfo"></param>
		/// <returns></returns>

		public bool GetIsDocumentRemoved(ProjectTranslationDocumentInfo docInfo)
		{
			// Calling this before the job has finished executing throws InvalidOperationException.
			if (!JobInfo.IsExecutionFinished) { throw new InvalidOperationException(); }

			// Without a response, for example after a cancelled upload, nothing counts as removed.
			if (response == null) { return false; }

			foreach (ServerDocumentChanges changes in response.Documents)
			{
				if (changes.DocumentGuid == docInfo.DocumentGuid)
				{
					return false;
				}
			}

			// A document is reported removed when the final response lists no changes for it,
			// which includes documents dropped during import.
			return true;
		}

		/// <summary>
		/// Same contract and result as GetIsDocumentRemoved: throws before execution finishes,
		/// false without a response, true when the GUID is absent from the response.
		/// </summary>
		public bool GetIsDocumentReimported(ProjectTranslationDocumentInfo docInfo)
		{
			if (!JobInfo.IsExecutionFinished) { throw new InvalidOperationException(); }

			if (response == null) { return false; }

			foreach (ServerDocumentChanges changes in response.Documents)
			{
				if (changes.DocumentGuid == docInfo.DocumentGuid)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns documents with unresolved conflicts
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ProjectTranslationDocumentInfo> GetDocumentsUnresolvedConficts()
		{
			// The list itself is returned, so callers see its current contents, not a copy.
			return documentsWithUnresolvedOfflineConflict;
		}

		/// <summary>
		/// Checks if the sync resulted in an unresolved conflict
		/// </summary>
		public bool HaveUnresolvedConflicts
		{
			get { return documentsWithUnresolvedOfflineConflict.Count != 0;	}
		}

        /// <summary>
        /// Gets a value indicating whether there were problems with handling a document in a named view.
        /// </summary>
        /// <value>
        /// true if there is problem with document in a named view during the sync.
        /// </value>
        public bool HasProblemWithDocumentInNamedView
        {
            // Set when committing server changes deleted rows of a document that belongs to a
            // named view; that document is then left unsaved in this sync.
            get;
            private set;
        }


		/// <summary>
		/// Applies the chagnes to the document according to the ServerDocumentChanges.
		/// </summary>
		/// <param name="serverChangeLog"></param>
		private void updateDocumentWithServerResponse(TranslationDocumentScopeMultiple docScope, ServerDocumentChanges serverChangeLog, ClientDocumentChanges clientChangeLog, bool addChangeMarks, RentaZo.Translation.Storage.SavePreferences savePreferences)
		{
			// A document needing a newer client throws MinRequiredVersionNotMetException, which
			// DoJob catches per document.
			if (serverChangeLog.MinRequiredClientVersion != null)
			{
				serverChangeLog.MinRequiredClientVersion.AssertIsMinimumRequirementMetBy(MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion, MinRequiredVersion.CheckReason.Document);
			}

			ProjectTranslationDocumentInfo tdi = this.projectDocument.TranslationInfos[serverChangeLog.DocumentGuid];
			// The flag is saved before anything changes, so an interrupted update leaves it set
			// and the next sync requests every row of this document.
			tdi.DocumentInfo.SynchronizationInProgress = true;
            projectDocument.StorageService.SaveDocumentProperties(tdi.DocumentInfo, null);

			if (tdi.Document == null)
			{
				docScope.OpenDocument(tdi);
			}

			// The sync accessor is told whether split and join is allowed and whether any view
			// lists this document as a member.
			var doc = tdi.Document.Accessor.GetDocSyncAccessor(
				this.projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin,
				projectDocument.ViewInfos.Any(v => v.ViewInfo.MemberDocuments.Contains(tdi.DocumentGuid)));

			setUserAssignments(tdi.WorkflowInfo.BasicWorkflowInfo, serverChangeLog.UserAssignments);
			doc.DocumentInfo.DynamicInfo.SegmentLockingAllowed = !serverChangeLog.SegmentLockingToggleDisabled;
			doc.DocumentInfo.DynamicInfo.SourceEditingDisabled = serverChangeLog.SourceEditingDisabled;
			setMultiUserAssignmentInfo(tdi.WorkflowInfo, serverChangeLog.UserAssignments, serverChangeLog.BiddingInfo, serverChangeLog.UserCanBid, serverChangeLog.BiddingStatus);

			// Deadlines equal to DateTime.MinValue, in year 2499 or later, or before 2008 are
			// stored as TimeStamp.MinValue; any other server deadline is converted to local time.
			// A deadline in year 2600 becomes MinValue.
			tdi.Deadline = serverChangeLog.Deadline == DateTime.MinValue || serverChangeLog.Deadline.Year >= 2499 || serverChangeLog.Deadline.Year < 2008 ? TimeStamp.MinValue : new TimeStamp(serverChangeLog.Deadline.ToLocalTime());
			tdi.WorkflowStatus = serverChangeLog.WorkflowStatus;
			tdi.DocumentInfo.MajorVersion = serverChangeLog.MajorVersion;
			tdi.DocumentInfo.MinorVersion = serverChangeLog.MinorVersion;

			// Set when either vector set changes, so the analyzed size is saved after the
			// document.
			bool analReportsUpdated = false;

			if (serverChangeLog.ChangedAnalysisVectors != null)
			{
				tdi.DocumentInfo.AnalyzedSize.AnalysisVectors = serverChangeLog.ChangedAnalysisVectors;
				analReportsUpdated = true;
			}

			if (serverChangeLog.ChangedPTAVectors != null)
			{
				tdi.DocumentInfo.AnalyzedSize.PTAVectors = serverChangeLog.ChangedPTAVectors;
				analReportsUpdated = true;
			}

			//apply new doc comments, must be applied even if the doc was moved to another owner
			((IDocumentCommentsStorage)doc.DocumentInfo.DocumentComments).SetDocumentSyncOnClient(serverChangeLog.DocumentCommentChanges, serverChangeLog.ServerTimeStampForClientChanges);

			//change the lqa model
			if (serverChangeLog.DocumentLQAModelChange != null)
			{
				// The document and related views are closed, then the same document object is put
				// back on the info so the later save of document and workflow info still works.
				TranslationDocument currentDoc = tdi.Document;
				closeDocAndRelatedSafe(tdi);
				tdi.Document = currentDoc; //save the doucment and workflow info

				//#5119 - modifying a doc and modifying LQA at the same time cause LQA lost.
				JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("Project.LocalCopy.DocumentSync.LQAChanged"), tdi.Name));
				projectDocument.StorageService.SaveDocumentLQAModel(tdi.DocumentInfo, serverChangeLog.DocumentLQAModelChange);
			}

			// For image documents, client image changes that were sent are marked as uploaded with
			// the timestamps the client sent, then server image changes are committed and their
			// timestamps stored.
			if (doc.DocumentInfo.IsImage)
			{
				if (clientChangeLog != null)
				{
					if (clientChangeLog.HasImageLocalizedFileChange() || clientChangeLog.HasImagePropertiesChange())
					{
						((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalCopyChangedImageProperties = false;
						((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalCopyChangedLocalizedImageFile = false;
						((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).ImagePropertiesServerTimestamp = clientChangeLog.ImagePropertiesLastSyncWithServer;
						((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalizedImageFileServerTimestamp = clientChangeLog.ImageLocalizedFileLastSyncWithServer;
					}
				}
				if (serverChangeLog.HasImagePropertiesChange() || serverChangeLog.HasImageLocalizedFileChange())
				{
					TranslationDocumentChangeCommitter.CommitImageDocChanges(doc.DocumentInfo, serverChangeLog, projectDocument.ProjectDirectory);
					if (serverChangeLog.ImagePropertiesLastSyncWithServer != null)
					{
						((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).ImagePropertiesServerTimestamp = serverChangeLog.ImagePropertiesLastSyncWithServer;
					}
					if (serverChangeLog.ImageLocalizedFileLastSyncWithServer != null)
					{
						((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalizedImageFileServerTimestamp = serverChangeLog.ImageLocalizedFileLastSyncWithServer;
					}
				}
			}

			//reset all decorations that were uploaded with sync
			bool rowsDeleted = false;
			bool filterSortForcedToDrop = false;
			// Rows uploaded in this exchange lose their local-change flags and take the server
			// timestamp, so they are not sent again and later scans measure from this sync.
			if (clientChangeLog != null && clientChangeLog.HasRowChangesToCommit())
			{
				for (int n = 0; n < clientChangeLog.ChangesIndexes.Count; n++)
				{
					((IRowDecorationStorage)doc.GetRow(clientChangeLog.ChangesIndexes[n]).Decoration).SetAllLocalCopyChangedFlags(false);
					((IRowDecorationStorage)doc.GetRow(clientChangeLog.ChangesIndexes[n]).Decoration).ServerTimeStamp = serverChangeLog.ServerTimeStampForClientChanges;
				}
			}

			//commit row changes from server
			if (serverChangeLog.HasRowChangesToCommit() || serverChangeLog.HasConflicts())
			{
				// Filled by the commit with the segments the server changed; used only to place
				// Changed marks.
				HashSet<Guid> segmentGuidsUpdated = new HashSet<Guid>();

				bool viewUpdateRequired = false;
				TranslationDocumentChangeCommitter.CommitDocChanges(doc, serverChangeLog, out segmentGuidsUpdated, out rowsDeleted, out filterSortForcedToDrop, out viewUpdateRequired);

				// Deleted rows stop the update for this document: a warning names its views, the
				// in-progress flag is cleared and saved, and the document itself is not saved.
				if (rowsDeleted)
				{
                    this.HasProblemWithDocumentInNamedView = true;
                    this.JobInfo.LogWarning(String.Format(
                        RentaZoResourceManager.Instance.GetString("Project.LocalCopy.DocumentSync.SplitJoin.ViewsNeedToBeRemoved"),
                        tdi.Name,
                        String.Join(", ", this.projectDocument.GetViewsOfTranslationDocument(tdi.DocumentInfo.DocumentGuid).Select(d => d.Name).ToArray())));
					tdi.DocumentInfo.SynchronizationInProgress = false;
					projectDocument.StorageService.SaveDocumentProperties(tdi.DocumentInfo, null);
					return;
				}
				else if (filterSortForcedToDrop)
				{
					// When the commit needs unfiltered, unsorted rows, filter and sort are dropped
					// in the accessor and in the control on its UI thread, and the commit is run
					// again.
					doc.DropFilterSort();
					InvokeHelper.SyncInvoke(tdi.Document.DocumentControl, () => ((TranslationControl)tdi.Document.DocumentControl).ResetFilterAndSorting());

					JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("Project.LocalCopy.DocumentSync.SplitJoin.FilteredSorted"), tdi.Name));
					TranslationDocumentChangeCommitter.CommitDocChanges(doc, serverChangeLog, out segmentGuidsUpdated, out rowsDeleted, out filterSortForcedToDrop, out viewUpdateRequired);
				}

				//highlight changed rows, operations except CheckSpell should not add change marks
				if (tdi.TranslationDocumentType == DocumentTypes.Local && addChangeMarks)
				{
					// Change marks are added only to local-type documents that existed before this
					// pass.
					updateChangeMarksInEachRow(doc, serverChangeLog, clientChangeLog, segmentGuidsUpdated);
				}
				tdi.Document.UpdateHtmlPreview(0, tdi.Document.RowCount - 1, true, false);

				if (this.UploadOfflineChanges)
				{
					// Verification: a row count different from the server's hash count, or any row
					// whose target hash differs, records the document for a retry pass. With 120
					// hashes and 119 rows it is recorded without comparing hashes.
					if (doc.RowCount != serverChangeLog.TargetSegmentHashes.Length)
					{
						documentSyncError.Add(tdi.DocumentGuid);
					}
					else
					{
						for (int iRow = 0; iRow < tdi.Document.FullRowCount; iRow++)
						{
							if (doc.GetRow(iRow).Target.GetHashCode() != serverChangeLog.TargetSegmentHashes[iRow])
							{
								documentSyncError.Add(tdi.DocumentGuid);
								break;
							}
						}
					}
				}
			}

			//update split-join, divisions
			((IDocumentDynamicInfoServerSync)doc.DocumentInfo.DynamicInfo).ServerLastSplitJoinTimeStamp = serverChangeLog.LastSplitJoinServerTimestamp ?? TimeStamp.MinValue;
			((IDocumentDynamicInfoServerSync)doc.DocumentInfo.DynamicInfo).LQAModelLastChangedTimeStamp = serverChangeLog.LastLQAModelChangeServerTimestamp ?? TimeStamp.MinValue;
			// Timestamps default to TimeStamp.MinValue when the server sends none, then divisions
			// are brought in line with the server.
			updateDocDivisionInfo(tdi, doc, serverChangeLog);

			tdi.DocumentInfo.SynchronizationInProgress = false;
			// A mismatching document keeps the flag, so the retry pass requests all its rows.
			if (documentSyncError.Contains(tdi.DocumentGuid)) { tdi.DocumentInfo.SynchronizationInProgress = true; }//will be reset in next go-around

			//check if doc has changes, set quicksync possible
			bool docHasPendingChanges = false;
			// Only when no row still has a local change is the document marked as having no
			// pending changes and quick sync possible.
			for (int n = 0; n < doc.RowCount; n++)
			{
				if (((IRowDecorationStorage)doc.GetRow(n).Decoration).LocalCopyAnyChanged)
				{
					docHasPendingChanges = true;
					break;
				}
			}
			if (!docHasPendingChanges)
			{
				doc.DocumentInfo.DynamicInfo.LocalCopyHasPendingChanges = false;
				doc.DocumentInfo.DynamicInfo.IsQuickSynchPossible = true;
			}

			//save doc and workflow info
			tdi.Document.Accessor.SaveDocumentAndWorkflowInfo(tdi.WorkflowInfo, savePreferences);

			if (analReportsUpdated)
			{
				projectDocument.StorageService.SaveDocumentAnalyzedSize(tdi.DocumentInfo);
			}

			// Every open view is refreshed from the accessor, letting views that include this
			// document show the synced rows.
			foreach (RentaZo.ApplicationFramework.Document od in MainWindowManager.Instance.OpennedDocuments)
			{
				if (od is TranslationDocument && (od as TranslationDocument).IsView)
				{
					ProjectDocument.RefreshViewFromRecentlySyncedDocument(od as TranslationDocument, doc);
				}
			}
		}

		private void updateDocDivisionInfo(ProjectTranslationDocumentInfo tdi, DocumentAccessor.DocAccessorForSynchronization doc, ServerDocumentChanges serverChangeLog)
		{
			// A null server division list means the document has at most one division, handled in
			// the final else branch.
			if (serverChangeLog.Divisions != null)
			{
				// Divisions differ when the local list is null, or when the GUID sets differ
				// counting only server divisions assigned to this user. Local {A, B} against
				// assigned server {A, C} differ in both directions.
				bool areDifferent = tdi.AssignedDivisions == null;
				if (!areDifferent)
				{
					//server has more than me (only consider own-division user-assignments)
					if (tdi.AssignedDivisions.Any(localDiv =>
						!serverChangeLog.Divisions.Where(div => div.AssignedToUser).Any(serverDiv =>
							serverDiv.DivisionGuid == localDiv.DivisionGuid)))
					{
						areDifferent = true;
					}
					//I have more than the server (only consider own-division user-assignments)
					if (serverChangeLog.Divisions.Where(div => div.AssignedToUser).Any(serverDiv =>
						!tdi.AssignedDivisions.Any(localDiv =>
							serverDiv.DivisionGuid == localDiv.DivisionGuid)))
					{
						areDifferent = true;
					}
				}

				if (areDifferent)
				{
					//update noSplitJoin-s
					Dictionary<Guid, int> rowIdToRowIndex = new Dictionary<Guid, int>();
					// Row GUIDs are mapped to indexes once; every server division must name rows
					// present in the document, otherwise the lookup throws KeyNotFoundException.
					for (int n = 0; n < doc.RowCount; n++)
					{
						rowIdToRowIndex[doc.GetRow(n).RowID] = n;
					}

					List<DocDivisionInfo> newDivisions = new List<DocDivisionInfo>();
					// Only divisions assigned to this user become local divisions; their counts
					// cover rows from the first to the last index inclusive.
					foreach (DivisionInfo newDiv in serverChangeLog.Divisions.Where(div => div.AssignedToUser))
					{
						int firstRowIndex = rowIdToRowIndex[newDiv.FirstRowGuid];
						int lastRowIndex = rowIdToRowIndex[newDiv.LastRowGuid];
						SegmentCounts counts = new SegmentCounts();
						for (int n = firstRowIndex; n <= lastRowIndex; n++)
						{
							counts.AddRowInfo(doc.GetRow(n));
						}
						DocDivisionInfo newDocDiv = new DocDivisionInfo(
							newDiv.DivisionGuid,
							newDiv.FirstRowGuid,
							newDiv.LastRowGuid,
							firstRowIndex,
							lastRowIndex,
							counts,
							newDiv.AnalyzedSize);

						setUserAssignments(newDocDiv.BasicWorkflowInfo, newDiv.UserAssignments);
						newDocDiv.BasicWorkflowInfo.Deadline = new TimeStamp(newDiv.Deadline.ToLocalTime());
						newDocDiv.BasicWorkflowInfo.WorkFlowStatus = newDiv.WorkflowStatus;
						newDivisions.Add(newDocDiv);
					}

					// The user's division list is replaced as a whole, rather than merged with the
					// old one.
					tdi.AssignedDivisions = newDivisions.ToArray();

					//remove, add division-boundary nosplitjoins
					for (int n = 0; n < doc.RowCount; n++)
					{
						// Division-boundary reasons are removed from rows that are no longer the
						// first or last row of any server division, assigned or not; the while
						// loop removes duplicates one at a time.
						while (doc.GetRow(n).Decoration.NoSplitJoinReasons.Any(nsjr => nsjr.Reason == "DivisionBoundary") &&
							!serverChangeLog.Divisions.Any(div => div.FirstRowGuid == doc.GetRow(n).RowID || div.LastRowGuid == doc.GetRow(n).RowID))
						{
							doc.RemoveNoSplitJoinReason(n, doc.GetRow(n).Decoration.NoSplitJoinReasons.First(nsjr => nsjr.Reason == "DivisionBoundary"));
						}
					}
					// Both boundary rows of every server division get one DivisionBoundary reason,
					// added only when absent, so split and join cannot cross a boundary.
					foreach (DivisionInfo serverDiv in serverChangeLog.Divisions)
					{
						int firstRowIndex = rowIdToRowIndex[serverDiv.FirstRowGuid];
						if (!doc.GetRow(firstRowIndex).Decoration.NoSplitJoinReasons.Any(nsjr => nsjr.Reason == "DivisionBoundary"))
						{
							doc.AddNoSplitJoinReason(firstRowIndex, new NoSplitJoinReason("DivisionBoundary", NoSplitJoinReason.Kind.SplitJoin));
						}

						int lastRowIndex = rowIdToRowIndex[serverDiv.LastRowGuid];
						if (!doc.GetRow(lastRowIndex).Decoration.NoSplitJoinReasons.Any(nsjr => nsjr.Reason == "DivisionBoundary"))
						{
							doc.AddNoSplitJoinReason(lastRowIndex, new NoSplitJoinReason("DivisionBoundary", NoSplitJoinReason.Kind.SplitJoin));
						}
					}

					// Slices are rebuilt from the new list after the boundaries are in place.
					doc.ResetDocumentSlices(tdi.AssignedDivisions);
				}
				else //update info inside division slices
				{
					// With an unchanged division set, only assignments and workflow status are
					// updated on the matching local divisions; server divisions without a local
					// match are ignored.
					foreach (DivisionInfo serverDiv in serverChangeLog.Divisions)
					{
						DocDivisionInfo localDiv = tdi.AssignedDivisions.FirstOrDefault(x => x.DivisionGuid == serverDiv.DivisionGuid);
						if (localDiv != null)
						{
							setUserAssignments(localDiv.BasicWorkflowInfo, serverDiv.UserAssignments);
							localDiv.BasicWorkflowInfo.WorkFlowStatus = serverDiv.WorkflowStatus;
						}
					}
				}
			}
			else //update doc to single division (or no division
			{
				// A document that had divisions loses them all: every boundary reason is removed
				// and slices are rebuilt from null.
				if (tdi.AssignedDivisions != null)
				{
					tdi.AssignedDivisions = null;
					for (int n = 0; n < doc.RowCount; n++)
					{
						while (doc.GetRow(n).Decoration.NoSplitJoinReasons.Any(nsjr => nsjr.Reason == "DivisionBoundary"))
						{
							doc.RemoveNoSplitJoinReason(n, doc.GetRow(n).Decoration.NoSplitJoinReasons.First(nsjr => nsjr.Reason == "DivisionBoundary"));
						}
					}
					doc.ResetDocumentSlices(tdi.AssignedDivisions);
				}
			}
		}

		/// <summary>
		/// These are format strings: the new-document message takes the name only, the others take
		/// name and target language.
		/// </summary>
		private static readonly string messageNewDoc = RentaZoResourceManager.Instance.GetTrickyString("ServerProject.OnlineDocumentServer.UpdateTypeNew");
		private static readonly string messageDocRemoved = RentaZoResourceManager.Instance.GetTrickyString("ServerProject.OnlineDocumentServer.UpdateTypeRemoved");
		private static readonly string messageDocUpdated = RentaZoResourceManager.Instance.GetTrickyString("ServerProject.OnlineDocumentServer.UpdateTypeUpdated");
		private static readonly string messageDocUnresolvedConflict = RentaZoResourceManager.Instance.GetTrickyString("ServerProject.OfflineDocuments.UnresolvedConflict");

		/// <summary>
		/// Updates the row changes with the highlight for changed row, rows with conflict, or merged rows.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="serverChangeLog"></param>
		/// <param name="clientChangeLog"></param>
		/// <param name="segmentGuidsUpdated"></param>
		private static void updateChangeMarksInEachRow(DocumentAccessor.DocAccessorForSynchronization doc, ServerDocumentChanges serverChangeLog, ClientDocumentChanges clientChangeLog, HashSet<Guid> segmentGuidsUpdated)
		{
			// GUID lookups are built once so the per-row checks below do not search the lists for
			// each row.
			Dictionary<Guid, bool> idToHasBeenMerged = new Dictionary<Guid, bool>();
			for (int n = 0; n < serverChangeLog.MergedSegmentGuids.Count; n++)
			{
				idToHasBeenMerged[serverChangeLog.MergedSegmentGuids[n]] = true;
			}

			Dictionary<Guid, bool> idToHasBeenRejected = new Dictionary<Guid, bool>();
			for (int n = 0; n < serverChangeLog.RejectedSegmentGuids.Count; n++)
			{
				idToHasBeenRejected[serverChangeLog.RejectedSegmentGuids[n]] = true;
			}

			for (int n = 0; n < doc.RowCount; n++)
			{
				Guid sourceSegGuid = doc.GetRow(n).RowID;
				bool hasBeenMerged = idToHasBeenMerged.ContainsKey(sourceSegGuid);
				bool hasBeenRejected = idToHasBeenRejected.ContainsKey(sourceSegGuid);
				bool hasBeenUpdated = segmentGuidsUpdated.Contains(sourceSegGuid);

				// Priority per row is rejected, then merged, then updated; a row in none of the
				// sets keeps its existing mark.
				if (hasBeenRejected) //overrides merged, as merged rows cannot be rejected
				{
					//#4092: ClientDocumentChanges.ChangesRows only contains the changed target segments in ClientDocumentChanges.ChangesIndexes, but also ChangesRows[i] is not necessarily ChangesIndexes[i]!
					TranslationRowImpl originalClientRow = clientChangeLog.ChangesRows.FirstOrDefault(x => x.RowID == sourceSegGuid);
					doc.AddChangeMark(n, RowDecorationImpl.RowChangeMarks.ConflictTranslation, originalClientRow);
				}
				else if (hasBeenMerged)
				{
					// A merged row's mark carries the server's lost version of the row, found by
					// row GUID.
					TranslationRow serverRows = serverChangeLog.ConflictRowsLostVersion.FirstOrDefault(x => x.RowID == sourceSegGuid);
					doc.AddChangeMark(n, RowDecorationImpl.RowChangeMarks.ConflictMerge, serverRows);
				}
				else if (hasBeenUpdated)
				{
					doc.AddChangeMark(n, RowDecorationImpl.RowChangeMarks.Changed);
				}
			}
		}

		/// <summary>
		/// Sets the user assignment information to the Translation or Review data
		/// </summary>
		/// <param name="targetWorkflow"></param>
		/// <param name="userAssignmentInfo"></param>
		private void setUserAssignments(BasicWorkflowInfo targetWorkflow, UserAssignmentInfo[] userAssignmentInfo)
		{
			//some HACK to find the translator
			UserAssignmentInfo translatorInfo = userAssignmentInfo.SingleOrDefault((UserAssignmentInfo ua) => { return ua.Role == 1000; });
			// SingleOrDefault throws if the server sends two assignment entries for the same role;
			// a missing role clears the name.
			if (translatorInfo != null)
			{
				// Several users in one role are shown as a single localized placeholder name
				// instead of a list.
				if (translatorInfo.UserNames.Length > 1)
				{
					targetWorkflow.TranslatorName = RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName");
				}
				else
				{
					targetWorkflow.TranslatorName = translatorInfo.UserNames[0];
				}
				// Same deadline rule as document deadlines but without the lower year bound:
				// DateTime.MinValue or year 2499 and later become TimeStamp.MinValue.
				targetWorkflow.TranslatorDeadline = translatorInfo.Deadline == DateTime.MinValue || translatorInfo.Deadline.Year >= 2499 ? TimeStamp.MinValue : new TimeStamp(translatorInfo.Deadline.ToLocalTime());

				// Role is set only when the project's creating user is among the names, compared
				// case-insensitively, and is not reset otherwise. A user in roles 1000 and 2000
				// ends with 2000, since later checks overwrite earlier ones.
				if (translatorInfo.UserNames.Contains(projectDocument.ProjectInfo.CoreInfo.CreatedBy, StringComparer.InvariantCultureIgnoreCase)) //also possibility to avoid hack info, not really faster
				{
					targetWorkflow.Role = 1000;
				}
			}
			else
			{
				targetWorkflow.TranslatorName = null;
			}

			//some HACK to find the review1 guy
			UserAssignmentInfo reviewer1 = userAssignmentInfo.SingleOrDefault((UserAssignmentInfo ua) => { return ua.Role == 2000; });
			if (reviewer1 != null)
			{
				if (reviewer1.UserNames.Length > 1)
				{
					targetWorkflow.Reviewer1Name = RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName");
				}
				else
				{
					targetWorkflow.Reviewer1Name = reviewer1.UserNames[0];
				}
				targetWorkflow.Reviewer1Deadline = reviewer1.Deadline == DateTime.MinValue || reviewer1.Deadline.Year >= 2499 ? TimeStamp.MinValue : new TimeStamp(reviewer1.Deadline.ToLocalTime());

				if (reviewer1.UserNames.Contains(projectDocument.ProjectInfo.CoreInfo.CreatedBy, StringComparer.InvariantCultureIgnoreCase))
				{
					targetWorkflow.Role = 2000;
				}
			}
			else
			{
				targetWorkflow.Reviewer1Name = null;
			}

			//some HACK to find the guy doing review2

			UserAssignmentInfo reviewer2 = userAssignmentInfo.SingleOrDefault((UserAssignmentInfo ua) => { return ua.Role == 3000; });
			if (reviewer2 != null)
			{
				if (reviewer2.UserNames.Length > 1)
				{
					targetWorkflow.Reviewer2Name = RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName");
				}
				else
				{
					targetWorkflow.Reviewer2Name = reviewer2.UserNames[0];
				}
				targetWorkflow.Reviewer2Deadline = reviewer2.Deadline == DateTime.MinValue || reviewer2.Deadline.Year >= 2499 ? TimeStamp.MinValue : new TimeStamp(reviewer2.Deadline.ToLocalTime());

				if (reviewer2.UserNames.Contains(projectDocument.ProjectInfo.CoreInfo.CreatedBy, StringComparer.InvariantCultureIgnoreCase))
				{
					targetWorkflow.Role = 3000;
				}
			}
			else
			{
				targetWorkflow.Reviewer2Name = null;
			}
		}

		/// <summary>
		/// Sets the Multi-user assignment information to the Translation or Review data
		/// </summary>
		/// <param name="targetWorkflow"></param>
		/// <param name="userAssignmentInfo"></param>
		private void setMultiUserAssignmentInfo(WorkflowInfo targetWorkflow, UserAssignmentInfo[] userAssignmentInfo, DocumentBiddingInfo[] biddingInfo, bool userCanBid, BiddingStatus biddingStatus)
		{
			// The list replaces the previous multi-user info as a whole; single-user roles get no
			// entry.
			List<MultiUserAssignmentInfo> muaList = new List<MultiUserAssignmentInfo>();

			// The translator entry, role 1000, is created first and takes the document-level
			// bidding values passed in.
			UserAssignmentInfo translatorInfo = userAssignmentInfo.SingleOrDefault(ua => ua.Role == 1000);
			if (translatorInfo != null && translatorInfo.UserNames.Length > 1)
				muaList.Add(
					new MultiUserAssignmentInfo
					{
						Role = 1000,
						UserCanBid = userCanBid,
						BiddingStatus = biddingStatus,
						BiddingRejected = false,
						AssignedUserNames = translatorInfo.UserNames.ToList()
					}
				);

			// Each multi-user role is paired with its own bidding entry; SingleOrDefault throws if
			// bidding info lists the same role twice.
			foreach (UserAssignmentInfo assignmentInfo in userAssignmentInfo.Where(ua => ua.UserNames.Length > 1))
			{
				DocumentBiddingInfo docBiddingInfo = null;
				if (biddingInfo != null)
				{
					//bidding info is only interesting for translator role, as there is no bid check in multi-review at the moment
					//but the effort to identify it and throw it away is comparable with the effort of getting it and storing it
					docBiddingInfo = biddingInfo.SingleOrDefault(b => b.Role.Equals(assignmentInfo.Role));
				}

				// The translator entry already exists, so it only receives the rejected flag from
				// its bidding entry and is not added again.
				if (assignmentInfo.Role.Equals((ushort)1000))
				{
					if (docBiddingInfo != null)
					{
						//there could be only one multi-translator assignment at most
						muaList.Single(ai => ai.Role.Equals((ushort)1000)).BiddingRejected = docBiddingInfo.Rejected;
					}
					continue;
				}

				// Other roles get an entry with their own bidding values, or NotApplicable and no
				// bidding when the server sent none. Translator with three names plus reviewer
				// with two gives two entries.
				muaList.Add(
					new MultiUserAssignmentInfo
					{
                        Role = assignmentInfo.Role,
						UserCanBid = docBiddingInfo != null && docBiddingInfo.UserCanBid,
						BiddingStatus = docBiddingInfo != null ? (BiddingStatus)docBiddingInfo.BiddingStatus : BiddingStatus.NotApplicable,
						BiddingRejected = docBiddingInfo != null && docBiddingInfo.Rejected,
                        AssignedUserNames = assignmentInfo.UserNames.ToList()
					}
				);
			}

			targetWorkflow.MultiUserAssignmentInfo = muaList.ToArray();
		}

		/// <summary>
		/// Collects the changes of the TU offline since the time of the last sync
		/// </summary>
		/// <param name="request"></param>
		/// <param name="doc"></param>
		/// <param name="requestAllRowsOfDocument"></param>
		/// <returns></returns>
		private bool getLocalChangesOfDocument(ServerDocumentSyncRequest request, ReadOnlyDocumentCore doc, bool requestAllRowsOfDocument)
		{
			// The assignment role and whether the client holds a non-default LQA model are sent
			// along with the changes.
			ClientDocumentChanges cdc = new ClientDocumentChanges() { DocumentGuid = doc.DocumentGuid, TargetLang = doc.TargetLangCode };
			cdc.ClientDocumentAssignmentRole = projectDocument.GetDocumentAssignmentRole(doc.DocumentGuid);
			cdc.DocumentHasLQAModelInClient = doc.LQAModel != null && !doc.LQAModel.IsDefaultEmptyModel;
			// Comments are sent only when changed locally; otherwise null tells the server there
			// is nothing to merge.
			cdc.DocumentCommentChanges = ((IDocumentCommentsStorage)doc.DocumentInfo.DocumentComments).LocalCopyChanged ? doc.DocumentInfo.DocumentComments.Comments.ToArray() : null;
			// A report ID is sent only when its vectors are available, so the server can skip
			// reports the client already has.
			cdc.AnalysisVectorReportIDKnownByClient= doc.DocumentInfo.AnalyzedSize.AnalysisVectors.VectorsAvailable 
				? doc.DocumentInfo.AnalyzedSize.AnalysisVectors.ReportID 
				: (Guid?)null;
			cdc.PTAVectorReportIDKnownByClient = doc.DocumentInfo.AnalyzedSize.PTAVectors.VectorsAvailable 
				? doc.DocumentInfo.AnalyzedSize.PTAVectors.ReportID 
				: (Guid?)null;

			// Image documents send their last sync timestamps and, when flagged as changed
			// locally, the image properties and the localized file bytes.
			if (doc.DocumentInfo.IsImage)
			{
				cdc.ImagePropertiesLastSyncWithServer = ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).ImagePropertiesServerTimestamp;
				cdc.ImageLocalizedFileLastSyncWithServer = ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalizedImageFileServerTimestamp;

				if (((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalCopyChangedImageProperties)
				{
					cdc.ImagePropertiesChanges = doc.DocumentInfo.ImageInfo;
				}
				if (((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalCopyChangedLocalizedImageFile)
				{
					if (String.IsNullOrEmpty(doc.DocumentInfo.ImageInfo.LocalizedImageFileName))
					{
						cdc.ImageLocalizedFileData = new byte[0]; //this works to remove the file on the server.
					}
					else
					{
						string imageFullPath = Path.Combine(doc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory), doc.DocumentInfo.ImageInfo.LocalizedImageFileName);
						cdc.ImageLocalizedFileData = File.ReadAllBytes(imageFullPath);
					}
				}
			}

			// The equality chain evaluates left to right: true when the document-is-Local test and
			// AllowSplitJoin agree. Then every row GUID is sent, so the server can compare row
			// structure.
			bool allowSJ = doc.DocumentInfo.TranslationDocumentType == DocumentTypes.Local == projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin;

			//check for changed rows
			if (allowSJ)
			{
				for (int n = 0; n < doc.Length; n++)
				{
					cdc.RowGuids.Add(doc[n].RowID);
				}
			}

			// A full request sends MinValue timestamps and collects no changed rows; otherwise the
			// timestamps come from the document and changed rows are collected.
			if (requestAllRowsOfDocument || documentSyncError.Contains(doc.DocumentGuid))
			{
				cdc.LastSyncWithServer = TimeStamp.MinValue;
				cdc.LastSplitJoinServerTimestamp = TimeStamp.MinValue;
			}
			else
			{
				// The newest row server timestamp marks the last sync; if no row has one, MinValue
				// requests everything.
				cdc.LastSyncWithServer = doc.Rows.Max(r => ((IRowDecorationStorage)r.Decoration).ServerTimeStamp);
				if (doc.Rows.All(r => ((IRowDecorationStorage)r.Decoration).ServerTimeStamp == null))
				{
					cdc.LastSyncWithServer = TimeStamp.MinValue;
				}

				cdc.LastSplitJoinServerTimestamp = doc.DocumentInfo.DynamicInfo.ServerLastSplitJoinTimeStamp;
				cdc.LastLQAModelChangeServerTimestamp = doc.DocumentInfo.DynamicInfo.LQAModelLastChangedTimeStamp;

				if (this.UploadOfflineChanges)
				{
					for (int n = 0; n < doc.Length; n++)
					{
						// Only rows in the user's assigned region are scanned, uploaded or able to
						// block the upload.
						if (projectDocument.IsDocumentRowInAssignedRegion(doc.DocumentGuid, n))
						{
							// Returning false leaves this document out of the request; the caller
							// records it as an unresolved conflict.
							if (doc[n].Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.ConflictMerge)
							{
								return false; //no upload, no conflict resolve
							}
							if (((IRowDecorationStorage)doc[n].Decoration).LocalCopyAnyChanged)
							{
								cdc.ChangesIndexes.Add(n);
								cdc.ChangesRows.Add((TranslationRowImpl)doc[n]);
							}
						}
					}
				}
			}

			// Adding the changes and returning true happen together, so every document in the
			// request is one for which collection succeeded.
			request.Documents.Add(cdc);
			return true;
		}


		/// <summary>
		/// Uploads the stream with the request to the server and waits for the download of the response.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		private RentaZo.Networking.Common.ServerProject.DocumentSync.ServerDocumentSyncResponse uploadWaitForServerDownloadResponse(ServerDocumentSyncRequest request)
		{
			// The request is serialized into a temp file stream, which is reused to hold the
			// downloaded response on the job-based paths.
			using (TempFileStream stream = TempFileStream.Create(TempPathHelper.GetTempFileNameC(null)))
			{
				JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.OnConnect.ContactingServer");

				JobInfo.LogInfo(CommonProgressTexts.Start);
				ByteBufferWithStream bstream = new ByteBufferWithStream(stream);
				ByteBufferWithStream.CompactSave(bstream, request, true);

				// Starts true when TalkToServerUsingJobs is set; a timeout on the inline call
				// switches it on and the loop tries again.
				bool useLongPolling = this.TalkToServerUsingJobs;

				while (true)
				{
					// Large requests or forced job mode go through upload, a server job and a
					// download; small ones use a direct call.
					if (useLongPolling || stream.Length > 84975/* about 85KB is the limit of the standard SOAP packet*/)
					{
						Guid jobId = this.JobInfo.JobId;
						// The request is uploaded under this job's own id, which the server's sync
						// job then reads.
						ClientUploaderDownloader.UploadStream(projectDocument.ServerURLForServerProject, jobId, stream);
						// Null returned on cancellation after the upload makes DoJob skip the
						// response and return.
						if (this.JobInfo.IsCancelled)
						{
							return null;
						}

						//server job executor must be created first for the job
						Guid syncJobId = serverDocumentManager.BeginSynchronize(jobId);

						// The server sync job is registered with the client job manager so it can
						// be waited on, cancelled or ended below.
						ClientJobManager.Instance.RegisterServerJob(projectDocument.ServerURLForServerProject, syncJobId, false);

						JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.OnConnect.ServerExaminigChanges");
						JobInfo.LogInfo(CommonProgressTexts.Start);
						// Waiting stops early when this job is cancelled; the server job is then
						// cancelled instead of ended.
						ClientJobManager.Instance.WaitForJobToFinish(syncJobId, false, true, () => { return JobInfo.IsCancelled; });
						JobInfo.LogInfo(CommonProgressTexts.Finished);

						JobInfo.CurrentProgress = 0;
						this.JobInfo.CurrentGlobalProgress++;

						if (this.JobInfo.IsCancelled)
						{
							ClientJobManager.Instance.CancelJob(syncJobId);
						}
						else
						{
							ClientJobManager.Instance.EndJob(syncJobId);
						}

						JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.OnConnect.DownloadingChanges");
						JobInfo.LogInfo(CommonProgressTexts.Start);
						// The stream is emptied before the response is downloaded into it, so no
						// request bytes remain after the response.
						stream.Seek(0, SeekOrigin.Begin);
						stream.SetLength(0);
						ClientUploaderDownloader.DownloadStream(projectDocument.ServerURLForServerProject, syncJobId, stream, null, true);

						JobInfo.LogInfo(CommonProgressTexts.Finished);

						JobInfo.CurrentProgress = 0;
						this.JobInfo.CurrentGlobalProgress++;

						// Rewound and switched to read mode so the response is read from its first
						// byte; the final argument depends on whether the server meets the
						// EliminateBinaryFormatterPart11_3 version.
						stream.Seek(0, SeekOrigin.Begin);
						bstream.SetStream(stream, ByteBufferWithStream.Mode.Read);
						return bstream.CreateAndCompactLoad(b => new ServerDocumentSyncResponse(b, x => new ServerProjectDocumentReportDataForLocalCopy(x), ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_3, projectDocument.ServerURLForServerProject)));
					}
					else if (request.Documents.Count == 0
						&& !ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(6, 8, 55), projectDocument.ServerURLForServerProject))
					{
						// Servers below this version get an empty request as bytes in the begin
						// call itself, then the same wait, end and download sequence as the job
						// path.
						byte[] bytes = new byte[stream.Length];
						stream.Read(bytes, 0, bytes.Length);

						//server job executor must be created first for the job
						Guid syncJobId = serverDocumentManager.BeginSynchronize(bytes);

						ClientJobManager.Instance.RegisterServerJob(projectDocument.ServerURLForServerProject, syncJobId, false);

						JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.OnConnect.ServerExaminigChanges");
						JobInfo.LogInfo(CommonProgressTexts.Start);

						ClientJobManager.Instance.WaitForJobToFinish(syncJobId, false, true, () => { return JobInfo.IsCancelled; });
						JobInfo.LogInfo(CommonProgressTexts.Finished);

						JobInfo.CurrentProgress = 0;
						this.JobInfo.CurrentGlobalProgress++;

						if (this.JobInfo.IsCancelled)
						{
							ClientJobManager.Instance.CancelJob(syncJobId);
						}
						else
						{
							ClientJobManager.Instance.EndJob(syncJobId);
						}

						JobInfo.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.OnConnect.DownloadingChanges");
						JobInfo.LogInfo(CommonProgressTexts.Start);
						stream.Seek(0, SeekOrigin.Begin);
						stream.SetLength(0);
						ClientUploaderDownloader.DownloadStream(projectDocument.ServerURLForServerProject, syncJobId, stream, null, true);
						JobInfo.LogInfo(CommonProgressTexts.Finished);

						JobInfo.CurrentProgress = 0;
						this.JobInfo.CurrentGlobalProgress++;

						stream.Seek(0, SeekOrigin.Begin);
						bstream.SetStream(stream, ByteBufferWithStream.Mode.Read);
						return bstream.CreateAndCompactLoad(b => new ServerDocumentSyncResponse(b, x => new ServerProjectDocumentReportDataForLocalCopy(x), ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_3, projectDocument.ServerURLForServerProject)));
					}
					else
					{
						try
						{
							byte[] bytes = new byte[stream.Length];
							stream.Read(bytes, 0, bytes.Length);
							// The inline call returns the serialized response directly, advancing
							// global progress once instead of twice.
							byte[] result = serverDocumentManager.Synchronize(bytes);

							JobInfo.LogInfo(CommonProgressTexts.Finished);

							JobInfo.CurrentProgress = 0;
							this.JobInfo.CurrentGlobalProgress++;

							return ByteBuffer.CreateAndCompactLoad(result, b => new ServerDocumentSyncResponse(b, x => new ServerProjectDocumentReportDataForLocalCopy(x), ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_3, projectDocument.ServerURLForServerProject)));
						}
						catch (TimeoutException)
						{
							// A timeout is not rethrown; the loop repeats and takes the job-based
							// path with the request still in the stream.
							useLongPolling = true;
						}
					}
				}
			}
		}
	}
}
