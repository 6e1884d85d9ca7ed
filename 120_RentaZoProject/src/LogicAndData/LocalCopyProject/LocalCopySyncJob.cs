/*
 * Synchronizes a project's local copy of server documents with the server in several rounds of
 * upload, merge and apply. DoJob builds a request of local row changes for each document
 * (createSyncRequest, getLocalChangesOfDocument) and exchanges it with the server
 * (uploadWaitForServerDownloadResponse). It keeps the server's reply in the response field, then
 * removes unassigned documents, imports new ones and commits the server's changes, assignments and
 * divisions into each document. Documents whose row hashes still differ from the server's are
 * gathered in documentSyncError, and the loop runs again for just those documents. After the loop
 * it syncs offline translation memories and termbases and the assigned resource list, then
 * restores the suspended GUI events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Delegates;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Utils;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.Muse;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.DocumentSync;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using RentaZo.Activator.Common;
using System.Collections;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project.LogicAndData.LocalCopyProject {
    /// <summary>
    /// A background job that reports progress through JobInfo. Callers set the public option fields
    /// before it runs and read the conflict and removal queries after it finishes.
    /// </summary>
    public class LocalCopySyncJob : JobBaseWithExecutionContext<IGuiContextProgressForm> {
        /// <summary>
        /// Localized format strings for the per-document lines in the detailed and warning logs.
        /// messageNewDoc is formatted with the document name only; the other three are formatted
        /// with the name and the target language code.
        /// </summary>
        static readonly string messageNewDoc = RentaZoResourceManager.Instance.GetTrickyString(
            "ServerProject.OnlineDocumentServer.UpdateTypeNew");
        static readonly string messageDocRemoved = RentaZoResourceManager.Instance.GetTrickyString(
            "ServerProject.OnlineDocumentServer.UpdateTypeRemoved");
        static readonly string messageDocUpdated = RentaZoResourceManager.Instance.GetTrickyString(
            "ServerProject.OnlineDocumentServer.UpdateTypeUpdated");
        static readonly string messageDocUnresolvedConflict = RentaZoResourceManager.Instance.GetTrickyString(
            "ServerProject.OfflineDocuments.UnresolvedConflict");

        /// <summary>
        /// Guids of documents whose targets did not match the server's hashes after the commit.
        /// DoJob clears this list at the start of every round and retries the documents in it.
        /// getLocalChangesOfDocument also asks the server for all rows of any document listed here.
        /// </summary>
        private List<Guid> documentSyncError = new List<Guid>();

        private ProjectDocument projectDocument;
        /// <summary>
        /// Restricts which documents are opened and uploaded. Null or empty means every non-local
        /// document. DoJob replaces it with the error list for a retry round.
        /// </summary>
        private IList<Guid> documentsToUpdate;
        /// <summary>
        /// When false, no local row changes go into the request and the per-row hash check after
        /// the commit is skipped.
        /// </summary>
        public bool UploadOfflineChanges = true;
        public bool GetMetaOnKnownDocuments = true;
        /// <summary>
        /// Set to false after the first round, so retry rounds never import documents again.
        /// </summary>
        public bool GetNewDocuments = true;
        /// <summary>
        /// When true, the plugin-disabled flags and, if the server sends it, AllowSplitJoin are
        /// copied from the response into the project.
        /// </summary>
        public bool SyncProjectSettings;
        /// <summary>
        /// Forces the streamed, job-based upload path in uploadWaitForServerDownloadResponse
        /// whatever the request size.
        /// </summary>
        public bool TalkToServerUsingJobs;
        /// <summary>
        /// Enables syncOfflineHeavyResources. It has no effect for ServerDocumentProject projects.
        /// </summary>
        public bool AllowOfflineHeavyResourceSync = true;
        public bool SyncResourceList = true;
        public bool SyncDiscussionTopics = true;
        public bool PrintDetailedActions = false;
        /// <summary>
        /// When true, imported documents get document type 0 in their static info, and major and
        /// minor versions of -1.
        /// </summary>
        public bool ReadOnlyCheckOut = false;
        /// <summary>
        /// Only one of the two logs is written in the finally block of DoJob: the detailed one when
        /// PrintDetailedActions is set, otherwise the warnings, and those only if a warning was
        /// raised.
        /// </summary>
        private StringBuilder warningsByDoc = new StringBuilder();
        private StringBuilder detailedActionsByDoc = new StringBuilder();
        /// <summary>
        /// Documents that still have a ConflictTranslation mark in a row of their assigned region.
        /// They get no entry in request.Documents, so none of their local changes are uploaded, and
        /// they are reported as unresolved conflicts.
        /// </summary>
        private List<ProjectTranslationDocumentInfo> documentsWithUnresolvedOfflineConflict = new List<ProjectTranslationDocumentInfo>();

        /// <summary>
        /// Passed to every remote object lookup and to session validation, so all server calls show
        /// progress in the same way.
        /// </summary>
        private RemotingGuiBehavior remotingGuiBehavior = RemotingGuiBehavior.IndicateProgress;

        /// <summary>
        /// This cache is static and shared by all jobs, while the other two caches belong to each
        /// instance. Each property asks its cache again on every access, with the server URL read
        /// from projectDocument at that moment.
        /// </summary>
        private static RemoteCachedObject<IServerProjectManager> __serverProjectManager = new RemoteCachedObject<IServerProjectManager>("ServerProjectManager");
        private IServerProjectManager serverProjectManager {
            get { return __serverProjectManager.GetObject(projectDocument.ServerURLForServerProject, remotingGuiBehavior); }
        }

        private RemoteCachedObject<IServerDocumentManager> __serverDocumentManager = new RemoteCachedObject<IServerDocumentManager>("ServerDocumentManager");
        private IServerDocumentManager serverDocumentManager {
            get { return __serverDocumentManager.GetObject(projectDocument.ServerURLForServerProject, remotingGuiBehavior); }
        }

        private RemoteCachedObject<IServerJobManager> __serverJobManager = new RemoteCachedObject<IServerJobManager>("ServerJobManager");
        private IServerJobManager serverJobManager {
            get { return __serverJobManager.GetObject(projectDocument.ServerURLForServerProject, remotingGuiBehavior); }
        }

        public LocalCopySyncJob(ProjectDocument projectDocument)
            : this(projectDocument, null) { }

        /// <summary>
        /// Both constructors end here. Passing null for documentsToUpdate syncs every non-local
        /// document of the project.
        /// </summary>
        public LocalCopySyncJob(ProjectDocument projectDocument, IList<Guid> documentsToUpdate) {
            JobInfo.HasNonGradualGlobalProgress = true;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdateProgressCaption");
            this.projectDocument = projectDocument;
            this.documentsToUpdate = documentsToUpdate;
        }

        /// <summary>
        /// The reply of the latest round. It is null only when the job was cancelled after the
        /// upload. Later rounds overwrite it, so the final steps and the GetIs... queries see the
        /// last round only.
        /// </summary>
        ServerDocumentSyncResponse response;

        /// <summary>
        /// Global progress has a fixed maximum of 7, and each phase adds one step. Local sync
        /// failures in non-ServerDocumentProject projects are logged and do not stop the later
        /// resource steps. All other errors are rethrown.
        /// </summary>
        public override void DoJob() {
            JobInfo.MaxGlobalProgress = 7;
            bool isLocalSyncMade = false;
            // The info-update block and the suspended GUI events are undone in the outer finally
            // block, so they are restored on cancel, return or exception too.
            projectDocument.blockTranslationDocInfoUpdate = true;
            GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Documents);
            GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.ProjectFiles);
            try {
                try {
                    JobInfo.LogInfoLocalized(ExceptionMessageSources.Main, "ServerProject.OnlineDocumentServer.QueryServer");
                    JobInfo.LogInfo(CommonProgressTexts.Preparing);

                    // This makes sure we have a valid session to the server.
                    ClientSessionManager.Instance.ValidateAndGetUserSession(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName,
                        remotingGuiBehavior);

                    // Every open document is saved on the UI thread of the project control before
                    // any rows are read, so unsaved edits become part of the upload.
                    JobInfo.LogInfo(CommonProgressTexts.Done);

                    // Save changes
                    foreach(Document doc in RentaZoApp.Instance.WindowManager.OpennedDocuments) {
                        if(doc != null && doc.DocumentEnvironment != null) {
                            projectDocument.DocumentControl.Invoke(new MethodInvoker(() => projectDocument.SaveDocument(doc)));
                        }
                    }

                    // The scope keeps the documents opened during the sync available to
                    // createSyncRequest, the import and the update steps until the loop is
                    // finished.
                    using(TranslationDocumentScopeMultiple docScope = new TranslationDocumentScopeMultiple(projectDocument)) {
                        // Loop until all documents were synchronized. If a document sync error occured, we retry it in the next iteration
                        while(true) {
                            // Cleared before the request is built, so only errors from the current
                            // round cause another round.
                            documentSyncError.Clear();
                            ServerDocumentSyncRequest request = createSyncRequest(docScope);
                            // Records whether any local row changes are being uploaded. The catch
                            // block below uses it to decide whether to show the incomplete-sync
                            // message or rethrow.
                            isLocalSyncMade = request.Documents.Any(x => x.HasRowChangesToCommit());
                            response = uploadWaitForServerDownloadResponse(request);
                            // The response is null only when cancellation was seen during the
                            // upload. The cancel check below then returns before
                            // response.Documents is read.
                            if(response != null) {
                                if(response.DocumentsRemoved.Count > 0) {
                                    removeDocsNoLongerAssigned(response.DocumentsRemoved);
                                }
                                if(SyncProjectSettings) {
                                    projectDocument.ProjectInfo.CoreInfo.MTPluginsDisabled = response.MTPluginsDisabled;
                                    projectDocument.ProjectInfo.CoreInfo.TBPluginsDisabled = response.TBPluginsDisabled;
                                    projectDocument.ProjectInfo.CoreInfo.TMPluginsDisabled = response.TMPluginsDisabled;
                                    // AllowSplitJoin is nullable. A missing value leaves the
                                    // project's current setting in place.
                                    if(response.AllowSplitJoin != null) {
                                        projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin = (bool)response.AllowSplitJoin;
                                    }
                                }
                                // Discussion topics and strict sub-language matching are always
                                // taken from the server, whatever SyncProjectSettings says. The
                                // matching flag is copied to all three places that hold it.
                                projectDocument.ProjectInfo.DocumentsWithDiscussionTopics = response.DocumentsWithDiscussionTopics;
                                projectDocument.ProjectInfo.ServerProjectConnectInfo.StrictSubLangMatching = response.StrictSubLangMatching;
                                projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatching = response.StrictSubLangMatching;
                                projectDocument.StrictSubLangMatching = response.StrictSubLangMatching;
                            }

                            if(JobInfo.IsCancelled)
                                return;

                            // Holds the guids imported in this round. For these documents the loop
                            // below skips change marks and the "updated" log line, and copies the
                            // server's workflow status.
                            List<Guid> newDocumentGuids = new List<Guid>();
                            if(GetNewDocuments) {
                                downloadImportNewDocuments(request, newDocumentGuids, docScope);
                            }

                            JobInfo.CurrentProgress = 0;
                            JobInfo.CurrentGlobalProgress += 1;
                            JobInfo.LogInfoLocalized(ExceptionMessageSources.Main, "ServerProject.OnlineDocumentServer.UpdatingDocuments");
                            JobInfo.LogInfo(CommonProgressTexts.Preparing);
                            // The maximum is the number of response entries, but progress advances
                            // only for entries without a server exception.
                            JobInfo.MaxProgress = response.Documents.Count;
                            foreach(ServerDocumentChanges serverChangeLog in response.Documents) {
                                // A server-side error for one document skips its update. A
                                // UserException message is shown as a warning; any other exception
                                // goes to the exception handler and the user sees a generic
                                // warning.
                                if(serverChangeLog.Exception != null) {
                                    if(serverChangeLog.Exception is UserException) {
                                        JobInfo.LogWarning(serverChangeLog.Exception.Message);
                                    } else {
                                        RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(new ApplicationException(
                                            String.Format("An error occured while updating document '{0}'.", serverChangeLog.DocumentName),
                                            serverChangeLog.Exception), false);
                                        JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString(
                                            "ServerProject.OnlineDocumentServer.UpdatingDocuments.UpdateError"),
                                            serverChangeLog.DocumentName));
                                    }
                                } else {
                                    try {
                                        ProjectTranslationDocumentInfo tdi = projectDocument.TranslationInfos[serverChangeLog.DocumentGuid];
                                        // The matching client entry is null for documents that
                                        // sent no changes, were outside documentsToUpdate or had
                                        // an unresolved conflict. Change marks are added only to
                                        // documents that were not new in this round.
                                        updateDocumentWithServerResponse(docScope, serverChangeLog, request.Documents.Find(
                                            (clientChange) => clientChange.DocumentGuid == serverChangeLog.DocumentGuid),
                                            !newDocumentGuids.Contains(tdi.DocumentGuid));
                                        // Undo history is cleared because the sync changed the
                                        // rows underneath any open editor.
                                        tdi.Document.Accessor.ClearUndoRedoLists();
                                        if(documentsWithUnresolvedOfflineConflict.Contains(tdi)) {
                                            warningsByDoc.AppendLine(String.Format(messageDocUnresolvedConflict, tdi.Name, tdi.TargetLangCode));
                                            detailedActionsByDoc.AppendLine(String.Format(messageDocUnresolvedConflict, tdi.Name, tdi.TargetLangCode));
                                        } else if(!newDocumentGuids.Contains(tdi.DocumentGuid)) {
                                            detailedActionsByDoc.AppendLine(string.Format(messageDocUpdated, tdi.Name, tdi.TargetLangCode));
                                        }
                                        // New documents take the server's workflow status, which
                                        // is saved to storage. In a read-only checkout their
                                        // versions are also set to -1.
                                        if(GetNewDocuments && newDocumentGuids.Contains(serverChangeLog.DocumentGuid)) {
                                            tdi.WorkflowStatus = serverChangeLog.WorkflowStatus;
                                            projectDocument.StorageService.SaveDocumentWorkflowInfo(tdi.DocumentInfo, tdi.WorkflowInfo, null);
                                            if(ReadOnlyCheckOut) {
                                                tdi.DocumentInfo.MajorVersion = -1;
                                                tdi.DocumentInfo.MinorVersion = -1;
                                            }
                                        }
                                    } catch(Exception ex) {
                                        RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(new ApplicationException(
                                            String.Format("An error occured while updating document '{0}'.", serverChangeLog.DocumentName),
                                            ex), false);
                                        JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString(
                                            "ServerProject.OnlineDocumentServer.UpdatingDocuments.UpdateError"),
                                            serverChangeLog.DocumentName));
                                    }
                                    JobInfo.CurrentProgress += 1;
                                }
                            }

                            JobInfo.LogInfo(CommonProgressTexts.Done);
                            JobInfo.CurrentProgress = 0;
                            JobInfo.CurrentGlobalProgress += 1;
                            // When documents failed the hash check, another round runs for only
                            // those documents and imports nothing new. getLocalChangesOfDocument
                            // then asks the server for all of their rows.
                            if(documentSyncError.Count == 0)
                                break;
                            GetNewDocuments = false;
                            this.documentsToUpdate = new List<Guid>(documentSyncError);
                        }
                        // The user roles come from the last round's response.
                        projectDocument.UpdateUserRolesInOnlineProject(response.UserRoleInProject);
                        // If there are any documents with a deadline we assign the maximum one to the project.
                        if(projectDocument.TranslationInfos.Any(d => d.Deadline != null))
                            projectDocument.Deadline = projectDocument.TranslationInfos
                                .Where(d => d.WorkflowInfo.Deadline != null)
                                .Max(d => d.WorkflowInfo.Deadline.AsUtcDateTime());
                        else
                            projectDocument.Deadline = null;
                    }

                    // Saving of the project is unblocked only when the document sync finished
                    // without an exception.
                    projectDocument.blockSaving = false;
                } catch(Exception ex) {
                    // For projects that are not ServerDocumentProject and that uploaded changes,
                    // the error is shown, logged and reported, and execution goes on to the
                    // resource steps. In every other case the outer catch block receives it.
                    if(!projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerDocumentProject && isLocalSyncMade) {
                        GuiContext.ShowMessageBoxFromBackgroundThread(RentaZoResourceManager.Instance.GetString("ServerProject.OfflineDocuments.IncompleteSync"),
                            "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Log.WriteError("Document sync failed.", ex);
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, true);
                    } else {
                        throw;
                    }
                }
                JobInfo.LogInfoLocalized(ExceptionMessageSources.Main, "ServerProject.OnlineDocumentServer.UpdatingTMsTBs");
                JobInfo.MaxProgress = 0;
                // Offline translation memories and termbases are synced only for projects that are
                // not ServerDocumentProject and only if enabled. Otherwise the log just shows
                // Preparing and Done so the step list stays the same.
                if(!projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerDocumentProject && AllowOfflineHeavyResourceSync) {
                    syncOfflineHeavyResources();
                } else {
                    JobInfo.LogInfo(CommonProgressTexts.Preparing);
                    JobInfo.LogInfo(CommonProgressTexts.Done);
                }

                // The server sends a resource list only when asked to (GetResourceListIfChanged);
                // a null list leaves the assignments as they are.
                if(SyncResourceList && response != null && response.ProjectResourceList != null) {
                    updateAssignedResources(response.ProjectResourceList);
                }

                JobInfo.CurrentProgress = 0;
                JobInfo.CurrentGlobalProgress += 1;
                // The full-sync timestamp is stored in UTC and saved with the project only after
                // every step succeeded.
                projectDocument.ProjectInfo.ServerProjectConnectInfo.LastFullSyncWithServerTimestamp = DateTime.UtcNow;
                projectDocument.SaveDocument(projectDocument);
            } catch(Exception ex) {
                // Server communication errors are passed to the project's connection-failure
                // handler before the exception is rethrown.
                if(ExceptionHandlerHelper.IsServerCommunicationError(ex, false, false)) {
                    projectDocument.OnUnsuccessfulServerConnect(ex, true);
                }
                throw;
            } finally {
                // Runs whatever the outcome: it writes one summary log, lifts the info-update
                // block, resumes the two suspended event categories, and then fires the refresh
                // and re-initialises the translation lists on the main window's thread.
                if(PrintDetailedActions)
                    JobInfo.LogInfo(detailedActionsByDoc.ToString());
                else if(JobInfo.HasWarning)
                    JobInfo.LogInfo(warningsByDoc.ToString());

                projectDocument.blockTranslationDocInfoUpdate = false;

                GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Documents);
                GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.ProjectFiles);

                RentaZoApp.Instance.MainWindow.Invoke(new SimpleDelegate(() => {
                    GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.ProjectFiles, projectDocument.ProjectGuid);
                    RentaZoApp.Instance.UpdateActiveDocUI();
                    if(SyncResourceList && projectDocument.DocumentControl != null) {
                        projectDocument.DocumentControl.OnCurrentTargetLanguageChanged();
                    }
                    if(projectDocument.DocumentControl != null) {
                        projectDocument.DocumentControl.ReInitTranslationLists();
                    }
                }));
            }
        }

        /// <summary>
        /// Builds the sync request and advances global progress by one. For each document of the
        /// project it resets any dynamic views, marks the document as known, and adds its local
        /// changes if the document is selected. On success the document's change marks are cleared;
        /// on a conflict it is recorded and a warning is raised.
        /// </summary>
        private ServerDocumentSyncRequest createSyncRequest(TranslationDocumentScopeMultiple docScope) {
            JobInfo.LogInfoLocalized(ExceptionMessageSources.Main, "ServerProject.OnlineDocumentServer.PrepareLocalData");
            JobInfo.LogInfo(CommonProgressTexts.Preparing);
            JobInfo.MaxProgress = projectDocument.TranslationInfos.Count;
            // The second argument is true when the project's StatusForConfirm equals 5000.
            ServerDocumentSyncRequest request = new ServerDocumentSyncRequest(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
                projectDocument.StatusForConfirm == 5000);
            request.GetMetaOnKnowDocuments = GetMetaOnKnownDocuments;
            request.GetNewDocuments = GetNewDocuments;
            request.GetResourceListIfChanged = SyncResourceList;
            if(SyncResourceList) { // only set if tracked
                request.ResourceListServerTimestamp = projectDocument.ProjectInfo.ServerProjectConnectInfo.ResourceListChangeServerTimestamp;
            }
            request.GetDiscussionTopics = SyncDiscussionTopics;
            foreach(ProjectTranslationDocumentInfo docInfo in projectDocument.TranslationInfos) {
                JobInfo.CurrentProgress += 1;
                // Local-type documents are skipped entirely: they are not uploaded and not listed
                // as known to the client.
                if(DocumentTypes.IsLocal(docInfo.TranslationDocumentType))
                    continue;
                // Any dynamic view of this document has its filter, sorting and undo lists reset
                // on its own UI thread. The search stops at the first open document with this
                // guid.
                foreach(Document documentOpenned in RentaZoApp.Instance.WindowManager.OpennedDocuments) {
                    if(documentOpenned is TranslationDocument && ((TranslationDocument)documentOpenned).DocumentGuid == docInfo.DocumentGuid) {
                        if(((TranslationDocument)documentOpenned).IsDynamicView) {
                            TranslationControl tctrl = (TranslationControl)((TranslationDocument)documentOpenned).DocumentControl;
                            tctrl.Invoke(new SimpleDelegate(() => {
                                ((TranslationControl)documentOpenned.DocumentControl).ResetFilterAndSorting();
                                ((TranslationDocument)documentOpenned).Accessor.ClearUndoRedoLists();
                            }));
                        }
                        break;
                    }
                }

                // The server uses this list to tell which documents are new to the client, and
                // downloadImportNewDocuments checks response entries against it. Documents outside
                // documentsToUpdate are still listed here.
                if(GetNewDocuments || GetMetaOnKnownDocuments) {
                    request.DocumentsKnownByClient.Add(docInfo.DocumentGuid);
                }
                // Only selected documents are opened, flushed and uploaded. Unselected ones get no
                // entry in request.Documents.
                if(documentsToUpdate == null || documentsToUpdate.Count == 0 || documentsToUpdate.Contains(docInfo.DocumentGuid)) {
                    TranslationDocument doc = docScope.OpenDocument(docInfo);
                    // Opened regular document editor
                    if(doc.DocumentControl != null) {
                        // An open editor is flushed and saved on its UI thread so the read-only
                        // snapshot below contains its latest edits.
                        doc.DocumentControl.Invoke(new MethodInvoker(() => doc.FlushControlAndSave()));
                    }
                    // SynchronizationInProgress stays set after an interrupted or mismatched sync.
                    // In that case all rows of the document are requested again.
                    bool documentSyncSuccessful = getLocalChangesOfDocument(request, doc.AsReadonlyDocument(false), docInfo.DocumentInfo.SynchronizationInProgress);
                    // Change marks are cleared only when the document could be uploaded. A
                    // document with an unresolved conflict keeps its marks, is recorded and sets
                    // the job's warning flag.
                    if(documentSyncSuccessful) {
                        // Reset while document is open.
                        doc.ClearAllChangeMarks();
                    } else {
                        documentsWithUnresolvedOfflineConflict.Add(docInfo);
                        JobInfo.HasWarning = true;
                    }
                }
            }
            JobInfo.LogInfo(CommonProgressTexts.Done);
            JobInfo.CurrentProgress = 0;
            JobInfo.CurrentGlobalProgress += 1;
            return request;
        }

        /// <summary>
        /// First counts every offline translation memory and termbase to size the progress bar,
        /// including those that are not intact. It then runs one synchronizer job after the other
        /// and waits for each. Memories and termbases that are not intact get no progress step, and
        /// neither do read-only memories, which are skipped with a message.
        /// </summary>
        private void syncOfflineHeavyResources() {
            foreach(TMProjectInfo tmPi in projectDocument.TMProjectInfos) {
                if(tmPi.GlobalInfo.Type == ResourceType.Offline) {
                    JobInfo.MaxProgress += 1;
                }
            }
            foreach(TBProjectInfo tbPi in projectDocument.TBProjectInfos) {
                if(tbPi.GlobalInfo.Type == ResourceType.Offline) {
                    JobInfo.MaxProgress += 1;
                }
            }
            foreach(TMProjectInfo tmpi in projectDocument.TMProjectInfos) {
                if(tmpi.GlobalInfo.Type == ResourceType.Offline && tmpi.GlobalInfo.IsIntact) {
                    JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingTM"),
                        tmpi.GlobalInfo.Name));
                    JobInfo.LogInfo(CommonProgressTexts.Preparing);
                    try {
                        // The continue statement leaves the loop iteration before the progress
                        // increment, so a skipped read-only memory does not advance progress.
                        if(tmpi.GlobalInfo.ReadOnly) {
                            JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("LocalCopy.Synchronize.ReadOnlyOfflineTM.Skipped"),
                                tmpi.GlobalInfo.Name));
                            continue;
                        } else {
                            // The child job both uploads and downloads changes. It is registered
                            // locally and waited for with this job's cancel flag as the stop
                            // condition.
                            TMSynchronizerJob job = new TMSynchronizerJob(null, tmpi.GlobalInfo);
                            job.DownloadChanges = job.UploadChanges = true;
                            ClientJobManager.Instance.RegisterLocalJob(job, false);
                            try {
                                ClientJobManager.Instance.WaitForJobToFinish(job.JobInfo.JobId, false, false,
                                    () => JobInfo.IsCancelled);
                                JobInfo.LogInfo(CommonProgressTexts.Done);
                            } finally {
                                // The finally block either cancels or ends the child job, so the
                                // job manager releases it even when waiting throws.
                                if(JobInfo.IsCancelled)
                                    ClientJobManager.Instance.CancelJob(job.JobInfo.JobId);
                                else
                                    ClientJobManager.Instance.EndJob(job.JobInfo.JobId);
                            }
                        }
                    } catch(RentaZo.TranslationMemory.Common.TMReadOnlyException ex) {
                        Log.WriteError("Offline TM synchronization failed.", ex);
                        JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("LocalCopy.Synchronize.ReadOnlyOfflineTM.FailedMessage"),
                            tmpi.GlobalInfo.Name));
                    } catch(Exception ex) {
                        Log.WriteError("Offline TM synchronization failed.", ex);
                        JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("LocalCopy.Synchronize.OfflineTM.FailedMessage"),
                            tmpi.GlobalInfo.Name));
                    }
                    JobInfo.CurrentProgress += 1;
                }
            }
            foreach(TBProjectInfo tbpi in projectDocument.TBProjectInfos) {
                if(tbpi.GlobalInfo.Type == ResourceType.Offline && tbpi.GlobalInfo.IsIntact) {
                    JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdatingTB"),
                        tbpi.GlobalInfo.Name));
                    JobInfo.LogInfo(CommonProgressTexts.Preparing);
                    try {
                        TBSynchronizer synchronizer = new TBSynchronizer(null, tbpi.GlobalInfo, true);
                        // The termbase synchronizer is itself the job that gets registered. It
                        // follows the same wait and then cancel-or-end pattern as the memory job
                        // above.
                        ClientJobManager.Instance.RegisterLocalJob(synchronizer, false);
                        try {
                            ClientJobManager.Instance.WaitForJobToFinish(synchronizer.JobInfo.JobId, false, false,
                                () => JobInfo.IsCancelled);
                            JobInfo.LogInfo(CommonProgressTexts.Done);
                        } finally {
                            if(JobInfo.IsCancelled)
                                ClientJobManager.Instance.CancelJob(synchronizer.JobInfo.JobId);
                            else
                                ClientJobManager.Instance.EndJob(synchronizer.JobInfo.JobId);
                        }
                    } catch(Exception ex) {
                        Log.WriteError("Offline TB synchronization failed.", ex);
                        JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("LocalCopy.Synchronize.OfflineTB.FailedMessage"),
                            tbpi.GlobalInfo.Name));
                    }
                    JobInfo.CurrentProgress += 1;
                }
            }
        }

        /// <summary>
        /// For each resource category the server sent (TMs, TBs, LiveDocs, light resources), every
        /// project resource of that category tied to this server is removed, and the server's list
        /// is then added. A null category is left untouched. The server's change timestamp is then
        /// stored for the next request and the project is auto-saved.
        /// </summary>
        private void updateAssignedResources(ServerDocumentSyncResponse.ProjectResources serverResources)
        {
            if (serverResources.TMs != null)
            {
                JobInfo.LogInfoLocalized(
                    ExceptionMessageSources.Main,
                    "LocalCopy.Synchronize.ResourceList.TM");
                // Only offline or remote memories whose URL equals this server's name are
                // replaced; local memories stay. ToList takes a snapshot first because
                // RemoveFromProject changes the collection being filtered.
                List<TMProjectInfo> remoteTms = projectDocument.TMProjectInfos.Cast<TMProjectInfo>().Where(
                    (x) => (x.GlobalInfo.Type == ResourceType.Offline || x.GlobalInfo.Type == ResourceType.Remote)
                           && x.GlobalInfo.Url == projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName).ToList();

                foreach (TMProjectInfo tm in remoteTms)
                {
                    ProjectTMManager.Instance.RemoveFromProject(tm.GlobalInfo, tm.LanguageCode);
                }

                LocalCopyHelper.AddTMsToProject(
                    projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName,
                    serverResources.TMs,
                    projectDocument,
                    false,
                    JobInfo);
            }

            if (serverResources.TBs != null) {
                JobInfo.LogInfoLocalized(
                    ExceptionMessageSources.Main,
                    "LocalCopy.Synchronize.ResourceList.TB");
                // Selects termbases in the same way as the memories above, so local termbases are
                // kept.
                List<TBProjectInfo> remoteTbs = projectDocument.TBProjectInfos.Cast<TBProjectInfo>().Where(
                    (x) => (x.GlobalInfo.Type == ResourceType.Offline || x.GlobalInfo.Type == ResourceType.Remote)
                           && x.GlobalInfo.Url == projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName).ToList();

                foreach (TBProjectInfo tb in remoteTbs) {
                    TermbaseManager.Instance.RemoveFromProject(tb.GlobalInfo, "");
                }

                LocalCopyHelper.AddTBsToProject(
                    projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName,
                    serverResources.TBs,
                    false,
                    projectDocument,
                    JobInfo);
            }

            if (serverResources.LiveDocs != null) {
                JobInfo.LogInfoLocalized(
                    ExceptionMessageSources.Main,
                    "LocalCopy.Synchronize.ResourceList.RD");
                // Reference corpora count as this server's when they are not local and their
                // ServerURL equals the server name.
                List<CorpusInfo> oldCorpora = projectDocument.RDProjectInfos.CorpusList.Where(
                    (x) => !x.IsLocal() && x.ServerURL == projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName).ToList();

                foreach (CorpusInfo corpusInfo in oldCorpora) {
                    RentaZo.ReferenceDocuments.CorpusManager.ProjectCorpusManager.Instance.RemoveCorpusFromProject(projectDocument.ProjectGuid, corpusInfo);
                }

                LocalCopyHelper.AddLiveDocsToProject(
                    projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName,
                    serverResources.LiveDocs,
                    projectDocument,
                    JobInfo);
            }

            // Only the light-resource categories the server marks as changed are cleared.
            // Mandatory types are excluded from the removal, and names that match no case are left
            // as they are. AddLightResToProject then receives the server's full LightResources
            // list.
            if (serverResources.ChangedLightResources != null) {
                JobInfo.LogInfoLocalized(
                    ExceptionMessageSources.Main,
                    "LocalCopy.Synchronize.ResourceList.LightResource");
                // first remove all changed light resources, except the types a project must always have
                foreach (string resource in serverResources.ChangedLightResources.Except(ProjectResourceHelper.ProjectMustHaveResourceTypes))
                {
                    // Some categories are cleared one assignment object at a time with
                    // RemoveAndCloseResourcesOfObject. The others are cleared at once with
                    // RemoveAndCloseAllResources.
                    switch (resource)
                    {
                        case "VeldeVik":
                            foreach (string rule in projectDocument.VeldeViklationRuleResources.GetAssigmentObjects())
                            {
                                projectDocument.VeldeViklationRuleResources.RemoveAndCloseResourcesOfObject(rule);
                            }
                            break;

                        case "NonTrans":
                            projectDocument.NonTranslatableRuleResources.RemoveAndCloseAllResources();
                            break;

                        case "TMSettings":
                            foreach (string tmSetting in projectDocument.TMSettingsResources.GetAssigmentObjects())
                            {
                                projectDocument.TMSettingsResources.RemoveAndCloseResourcesOfObject(tmSetting);
                            }
                            break;

                        case "CorpusSettings":
                            foreach (string corpusSetting in projectDocument.CorpusSettingsResources.GetAssigmentObjects())
                            {
                                projectDocument.CorpusSettingsResources.RemoveAndCloseResourcesOfObject(corpusSetting);
                            }
                            break;

                        case "IgnoreLists":
                            foreach (string ignoreLists in projectDocument.IgnoreListsResources.GetAssigmentObjects())
                            {
                                projectDocument.IgnoreListsResources.RemoveAndCloseResourcesOfObject(ignoreLists);
                            }
                            break;

                        case "LQA":
                            projectDocument.LQAModelResources.RemoveAndCloseAllResources();
                            break;

                        case "FontSubstitution":
                            projectDocument.FontSubstitutionResources.RemoveAndCloseAllResources();
                            break;
                    }
                }

                LocalCopyHelper.AddLightResToProject(
                    this.projectDocument,
                    this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName,
                    serverResources.LightResources);
            }

            // The timestamp is stored even when every category was null, so the next request with
            // SyncResourceList reports the server's latest change time.
            this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ResourceListChangeServerTimestamp
                = serverResources.ChangeTimestamp;

            this.projectDocument.AutoSave();
        }

        /// <summary>
        /// New documents are the response entries whose guid the client did not list as known. If
        /// any of them already has a view info entry, nothing is imported and a warning names those
        /// views. Otherwise the documents are downloaded as one package to a temporary file, and
        /// each entry is added to the project and saved with its skeletons and preview.
        /// </summary>
        private void downloadImportNewDocuments(ServerDocumentSyncRequest request, List<Guid> newDocumentGuids, TranslationDocumentScopeMultiple docScope) {
            List<ServerDocumentChanges> newDocs = new List<ServerDocumentChanges>();
            foreach(ServerDocumentChanges serverChangeLog in response.Documents) {
                if(!request.DocumentsKnownByClient.Contains(serverChangeLog.DocumentGuid)) {
                    detailedActionsByDoc.AppendLine(string.Format(messageNewDoc,
                        serverChangeLog.DocumentName));
                    newDocumentGuids.Add(serverChangeLog.DocumentGuid);
                    newDocs.Add(serverChangeLog);
                }
            }
            // We can't import a document when we have closed a view.
            List<ProjectTranslationDocumentInfo> viewInfosToBeClosed = new List<ProjectTranslationDocumentInfo>();
            // The ViewInfos indexer gives null when no view exists for the guid, which the check
            // below relies on.
            foreach(Guid newDocumentGuid in newDocumentGuids) {
                ProjectTranslationDocumentInfo viewInfoForNewDoc = projectDocument.ViewInfos[newDocumentGuid];
                if(viewInfoForNewDoc != null)
                    viewInfosToBeClosed.Add(viewInfoForNewDoc);
            }
            if(viewInfosToBeClosed.Count > 0) {
                JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString(
                    "Project.LocalCopy.DocumentSync.AddDoc.ViewsNeedToBeRemoved"), String.Join(", ",
                    viewInfosToBeClosed.Select(d => d.Name).ToArray())));
                return;
            }
            string downloadTarget;
            // The temporary download file exists only for the using block that covers both the
            // download and the import.
            using(TempPathHelper.GetTempFileForScope(out downloadTarget)) {
                JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("Common.Downloading"), ""));
                downloadDocuments(newDocumentGuids, downloadTarget);

                using(BinaryTransportImporter importer = new BinaryTransportImporter(downloadTarget)) {
                    JobInfo.CurrentProgress = 0;
                    JobInfo.MaxProgress = importer.NumberOfDocuments;

                    foreach(BinaryTransportImporter.DocumentEntry newdoc in importer) {
                        // A target language missing from the project is added first. When an
                        // editor is open this goes through its control on the main window thread,
                        // otherwise directly on the project.
                        if(!projectDocument.ProjectInfo.CoreInfo.TargetLangCodes.Contains(newdoc.DocumentInfo.TargetLangCode)) {
                            if(projectDocument.DocumentControl != null) {
                                RentaZoApp.Instance.MainWindow.Invoke(new MethodInvoker(() =>
                                    projectDocument.DocumentControl.AddLanguage(AddLanguageOptions.CreateForSimpleAdd(newdoc.DocumentInfo.TargetLangCode))));
                            } else {
                                projectDocument.AddLanguage(AddLanguageOptions.CreateForSimpleAdd(newdoc.DocumentInfo.TargetLangCode));
                            }
                        }
                        DocumentInfo docInfo = newdoc.DocumentInfo;
                        // Read-only checkout rebuilds the static info with document type 0 and
                        // copies every other field unchanged.
                        if(ReadOnlyCheckOut) {
                            docInfo = new DocumentInfo(new DocumentStaticInfo(docInfo.StaticInfo.DocumentGuid,
                                docInfo.StaticInfo.TargetLangCode, 0, docInfo.StaticInfo.StorageDirectoryName, docInfo.StaticInfo.LangIndependentGroupId,
                                docInfo.StaticInfo.BirthId, docInfo.StaticInfo.OriginalFile, docInfo.StaticInfo.FilterName, docInfo.StaticInfo.HasSkeleton,
                                docInfo.StaticInfo.MultiDocGroupId, docInfo.StaticInfo.ParentDocumentBirthId, docInfo.StaticInfo.ParentDocumentImportPath,
                                docInfo.StaticInfo.FilterConfigName, docInfo.StaticInfo.ImportedAt, docInfo.StaticInfo.ExternalToolDocumentId), docInfo.DynamicInfo, docInfo.SegmentStatistics,
                                docInfo.DocumentComments, docInfo.ImageInfo, docInfo.AnalyzedSize);
                        }
                        // When the project does not include skeletons, the static info is rebuilt
                        // with HasSkeleton false. This runs after the read-only rebuild and copies
                        // its document type, so both changes can apply together.
                        if(docInfo.HasSkeleton && !projectDocument.ProjectInfo.ServerProjectConnectInfo.IncludeSkeleton) {
                            docInfo = new DocumentInfo(new DocumentStaticInfo(docInfo.StaticInfo.DocumentGuid,
                                docInfo.StaticInfo.TargetLangCode, docInfo.StaticInfo.DocumentType, docInfo.StaticInfo.StorageDirectoryName, docInfo.StaticInfo.LangIndependentGroupId, docInfo.StaticInfo.BirthId, docInfo.StaticInfo.OriginalFile, docInfo.StaticInfo.FilterName,
                                false, docInfo.StaticInfo.MultiDocGroupId, docInfo.StaticInfo.ParentDocumentBirthId, docInfo.StaticInfo.ParentDocumentImportPath,
                                docInfo.StaticInfo.FilterConfigName, docInfo.StaticInfo.ImportedAt, docInfo.StaticInfo.ExternalToolDocumentId), docInfo.DynamicInfo, docInfo.SegmentStatistics,
                                docInfo.DocumentComments, docInfo.ImageInfo, docInfo.AnalyzedSize);
                        }
                        // The workflow info starts empty. DoJob fills in the server's workflow
                        // status once the update step has run for this document.
                        ProjectTranslationDocumentInfo tdi = new ProjectTranslationDocumentInfo(docInfo, new WorkflowInfo());
                        TranslationDocumentCore tmpDoc = new TranslationDocumentCore(docInfo, newdoc.Rows, null);
                        // Imported rows get their local-copy change flags cleared, and image
                        // documents their image change flags, so the next upload does not send the
                        // imported content back as local edits.
                        foreach(TranslationRowImpl row in tmpDoc.Rows) {
                            ((IRowDecorationStorage)row.Decoration).SetAllLocalCopyChangedFlags(false);
                        }
                        if(docInfo.IsImage) {
                            IDocumentImageInfoStorage imageChg = docInfo.ImageInfo;
                            imageChg.LocalCopyChangedImageProperties = imageChg.LocalCopyChangedLocalizedImageFile = false;
                        }
                        // The info is added to the project before the full save. The skeletons and
                        // preview are then copied from the package into the document's own
                        // directories.
                        tmpDoc.FullSaveNeeded = true;
                        projectDocument.TranslationInfos.Add(tdi);
                        projectDocument.StorageService.SaveDocumentAndAllInfos(tmpDoc,
                            tdi.WorkflowInfo, newdoc.TagDefinition, newdoc.DocumentLQAModel, null);
                        importer.CopySkeletons(docInfo, docInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory));
                        importer.CopyPreview(docInfo, docInfo.GetPreviewDirectoryPath(projectDocument.ProjectDirectory));
                        JobInfo.CurrentProgress += 1;
                    }
                }
            }
        }

        /// <summary>
        /// If any removed document still has views, a warning names them and no document is
        /// removed. Otherwise each document is logged, its dynamic views are closed and it is
        /// removed from the project. Cancellation is checked before each document, so a cancel can
        /// leave the list half processed.
        /// </summary>
        private void removeDocsNoLongerAssigned(List<Guid> documentsRemoved) {
            if(documentsRemoved != null && documentsRemoved.Count > 0) {
                // We can't throw away a document when we have closed a view.
                List<ProjectTranslationDocumentInfo> viewInfosToBeClosed = new List<ProjectTranslationDocumentInfo>();
                foreach(Guid guid in documentsRemoved) {
                    List<ProjectTranslationDocumentInfo> views;
                    views = projectDocument.GetViewsOfTranslationDocument(guid);
                    if(views != null && views.Count > 0)
                        viewInfosToBeClosed.AddRange(views);
                }
                if(viewInfosToBeClosed.Count > 0) {
                    JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString(
                        "Project.LocalCopy.DocumentSync.RemoveDoc.ViewsNeedToBeRemoved"), String.Join(", ",
                        viewInfosToBeClosed.Select(d => d.Name).ToArray())));
                    return;
                }
                foreach(Guid guid in documentsRemoved) {
                    if(JobInfo.IsCancelled)
                        return;
                    ProjectTranslationDocumentInfo tdi = projectDocument.TranslationInfos[guid];
                    detailedActionsByDoc.AppendLine(String.Format(messageDocRemoved, tdi.Name, tdi.TargetLangCode));
                    closeDocAndRelatedSafe(tdi);
                    projectDocument.RemoveDocument(tdi);
                }
            }
        }

        /// <summary>
        /// Asks the server to prepare a package of the given documents, waits for that server job,
        /// then reads the bytes in chunks from a growing offset into the target file until a read
        /// returns zero bytes. Preview and skeletons are included according to the project's
        /// connection settings; the version store is not.
        /// </summary>
        private void downloadDocuments(List<Guid> docsToDownload, string downloadTarget) {

            Guid downloadJobId = serverDocumentManager.BeginGetDocuments(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
                new DownloadDocumentsRequest {
                    DocumentGuids = docsToDownload.ToArray(),
                    IncludePreview = projectDocument.ProjectInfo.ServerProjectConnectInfo.IncludePreview,
                    IncludeSkeletons = projectDocument.ProjectInfo.ServerProjectConnectInfo.IncludeSkeleton,
                    IncludeVersionStore = false
                });
            ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, downloadJobId, false, true, false);

            int offset = 0;
            long fileSizeLong = 0;
            const int BUFFER_SIZE = 100 * 1024;
            byte[] buffer = new byte[BUFFER_SIZE];
            using(FileStream fs = new FileStream(downloadTarget, FileMode.OpenOrCreate, FileAccess.Write)) {
                // A single chunk may time out at most three times in a row. The counter is reset
                // after every read that does not throw. For example, timeouts on the first and
                // second attempts leave 2 and then 1, and a third timeout reaches 0 and rethrows.
                int retries = 3;
                long bytes;
                do {
                    try {
                        buffer = null;
                        bytes = serverJobManager.GetBytes(downloadJobId, out buffer, out fileSizeLong, offset);
                    } catch (Exception e) {
                        if(ExceptionHandlerHelper.IsServerTimeoutError(e)) {
                            if(--retries <= 0)
                                throw;
                            // In a do-while loop, continue jumps to the condition. Setting bytes
                            // to 1 makes the condition true, so the same offset is requested
                            // again.
                            bytes = 1;// To restart the loop.
                            continue;
                        } else {
                            throw;
                        }
                    }
        
                    if (JobInfo.IsCancelled)
                        return;
                    // Progress uses the total file size that the server reports with each chunk
                    // and the offset written so far.
                    JobInfo.MaxProgress = (int)fileSizeLong;
                    JobInfo.CurrentProgress = offset;
                    if(bytes > 0) {
                        offset += (int)bytes;
                        fs.Write(buffer, 0, (int)bytes);
                    }
                    retries = 3;
                } while(bytes > 0);
                fs.Close();
            }
        }

        /// <summary>
        /// Closes the document and its related views on the UI thread, and only when an open
        /// dynamic view includes it as a member. The break makes this happen at most once.
        /// </summary>
        private void closeDocAndRelatedSafe(ProjectTranslationDocumentInfo docInfo) {
            foreach(Document doc in RentaZoApp.Instance.WindowManager.Documents) {
                if(doc is TranslationDocument && (doc as TranslationDocument).IsView
                    && (doc as TranslationDocument).IsDynamicView
                    && (doc as TranslationDocument).DocumentInfo.ViewInfo.MemberDocuments.Contains(docInfo.DocumentGuid)) {
                    RentaZoApp.Instance.MainWindow.Invoke(new MethodInvoker(() => projectDocument.CloseDocumentAndRelatedViews(docInfo)));
                    break;
                }
            }
        }

        /// <summary>
        /// Says if a document was removed from the assignment when the synch job finished execution. If so, can't ask the questions about the reimport.
        /// </summary>
        /// <param name="docInfo">The document info.</param>
        public bool GetIsDocumentRemoved(ProjectTranslationDocumentInfo docInfo) {
            // Valid only after the job has finished; before that it throws. It returns false when
            // there was no response. Otherwise it returns true exactly when the document's guid is
            // absent from the last response's document list.
            if(!JobInfo.IsExecutionFinished)
                throw new InvalidOperationException();
            if(response == null)
                return false;
            foreach(ServerDocumentChanges change in response.Documents) {
                if(change.DocumentGuid == docInfo.DocumentGuid) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Says if a document was new when the synch job was executed.
        /// </summary>
        /// <param name="docInfo">The document info</param>
        public bool GetIsDocumentReimported(ProjectTranslationDocumentInfo docInfo) {
            // Checks the same conditions and answers by the same lookup as GetIsDocumentRemoved:
            // true only when the guid is not in the last response's documents.
            if(!JobInfo.IsExecutionFinished)
                throw new InvalidOperationException();
            if(response == null)
                return false;
            foreach(ServerDocumentChanges change in response.Documents) {
                if(change.DocumentGuid == docInfo.DocumentGuid) {
                    return false;
                }
            }
            return true;
        }

        public IEnumerable<ProjectTranslationDocumentInfo> GetDocumentsUnresolvedConficts() {
            // Returns the job's own list object, which can still change while the job is running.
            return documentsWithUnresolvedOfflineConflict;
        }

        public bool HaveUnresolvedConflicts {
            get {
                return documentsWithUnresolvedOfflineConflict.Count != 0;
            }
        }

        /// <summary>
        /// Set to true when a commit reports a split or join in a document that belongs to named
        /// views. Nothing in this class resets it.
        /// </summary>
        public bool HasProblemWithDocumentInNamedView { get; private set; }

        /// <summary>
        /// Applies one server entry to one document. The document is first flagged as syncing and
        /// saved, so an interrupted sync later asks for all rows again. Then assignments, deadline,
        /// status, versions and comments are applied, followed by image changes, row commits and
        /// the hash check. Division updates come last, then the pending-change flags and a save
        /// that does not commit to the server. A split or join found by the commit ends the method
        /// early, after the flag is cleared and saved.
        /// </summary>
        private void updateDocumentWithServerResponse(TranslationDocumentScopeMultiple docScope, ServerDocumentChanges serverChangeLog, ClientDocumentChanges clientChangeLog, bool addChangeMarks) {
            ProjectTranslationDocumentInfo tdi = projectDocument.TranslationInfos[serverChangeLog.DocumentGuid];

            tdi.DocumentInfo.SynchronizationInProgress = true;
            projectDocument.StorageService.SaveDocumentProperties(tdi.DocumentInfo, null);
            if(tdi.Document == null) {
                docScope.OpenDocument(tdi);
            }

            // The sync accessor receives whether split and join are allowed, and whether any view
            // of the project lists this document as a member.
            DocumentAccessor.DocAccessorForSynchronization doc = tdi.Document.Accessor.GetDocSyncAccessor(
                projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin,
                projectDocument.ViewInfos.Any(v => v.ViewInfo.MemberDocuments.Contains(tdi.DocumentGuid)));

            setUserAssignments(tdi.WorkflowInfo.BasicWorkflowInfo, serverChangeLog.UserAssignments);
            setMultiUserAssignmentInfo(tdi.WorkflowInfo, serverChangeLog.UserAssignments, serverChangeLog.BiddingInfo, serverChangeLog.UserCanBid,
                (Networking.Common.ServerProject.BiddingStatus)serverChangeLog.BiddingStatus);
            // The document deadline counts as unset (TimeStamp.MinValue) when it is
            // DateTime.MinValue or its year is 2499 or later or before 2008. For example, a year
            // of 2500 or 2007 gives MinValue, while a year of 2020 is converted to local time.
            tdi.Deadline = serverChangeLog.Deadline == DateTime.MinValue || serverChangeLog.Deadline.Year >= 2499 || 
                serverChangeLog.Deadline.Year < 2008 ?
                TimeStamp.MinValue : new TimeStamp(serverChangeLog.Deadline.ToLocalTime());
            tdi.WorkflowStatus = serverChangeLog.WorkflowStatus;
            tdi.DocumentInfo.MajorVersion = serverChangeLog.MajorVersion;
            tdi.DocumentInfo.MinorVersion = serverChangeLog.MinorVersion;
            ((IDocumentCommentsStorage)doc.DocumentInfo.DocumentComments).SetDocumentSyncOnClient(serverChangeLog.DocumentCommentChanges,
                serverChangeLog.ServerTimeStampForClientChanges);

            if(doc.DocumentInfo.IsImage) {
                //////Here setting LocalCopyChangedImageProperties/LocalCopyChangedLocalizedImageFile to false. Later
                //////these values will get modified by the commit if there are server data to apply. 
                if(clientChangeLog != null) {
                    // When the client sent image changes, the image change flags are cleared and
                    // the server's image timestamps are recorded before any server image data is
                    // committed.
                    if(clientChangeLog.HasImageLocalizedFileChange() || clientChangeLog.HasImagePropertiesChange()) {
                        IDocumentImageInfoStorage imgInfoStorage = doc.DocumentInfo.ImageInfo;
                        imgInfoStorage.LocalCopyChangedImageProperties = imgInfoStorage.LocalCopyChangedLocalizedImageFile = false;
                        imgInfoStorage.ImagePropertiesServerTimestamp = serverChangeLog.ImagePropertiesLastSyncWithServer;
                        imgInfoStorage.LocalizedImageFileServerTimestamp = serverChangeLog.ImageLocalizedFileLastSyncWithServer;
                    }
                }
                // Server image changes are committed to the project directory, and each server
                // timestamp is stored only when the server supplied it.
                if(serverChangeLog.HasImagePropertiesChange() || serverChangeLog.HasImageLocalizedFileChange()) {
                    TranslationDocumentChangeCommitter.CommitImageDocChanges(doc.DocumentInfo, serverChangeLog, projectDocument.ProjectDirectory);
                    if(serverChangeLog.ImagePropertiesLastSyncWithServer != null) {
                        ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).ImagePropertiesServerTimestamp = serverChangeLog.ImagePropertiesLastSyncWithServer;
                    }
                    if(serverChangeLog.ImageLocalizedFileLastSyncWithServer != null) {
                        ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalizedImageFileServerTimestamp = serverChangeLog.ImageLocalizedFileLastSyncWithServer;
                    }
                }
            }

            // only change commit(not split/join) can rebuild the local copy changes, so reversed condition must be in client change is null...
            if(clientChangeLog != null) {
                if(clientChangeLog.HasRowChangesToCommit()) {
                    // Every row the client uploaded has its local-copy flags cleared and gets the
                    // server's timestamp for the client changes. These rows then count towards the
                    // latest-sync maximum that the next request sends.
                    for(int i = 0; i < clientChangeLog.ChangesIndexes.Count; i++) {
                        ((IRowDecorationStorage)doc.GetRow(clientChangeLog.ChangesIndexes[i]).Decoration).SetAllLocalCopyChangedFlags(false);
                        ((IRowDecorationStorage)doc.GetRow(clientChangeLog.ChangesIndexes[i]).Decoration).ServerTimeStamp = serverChangeLog.ServerTimeStampForClientChanges;
                    }
                }
            }
            if(serverChangeLog.HasRowChangesToCommit() || serverChangeLog.HasConflicts()) {
                HashSet<Guid> segmentGuidsUpdated;
                bool splitJoinMade;
                bool redoSortAndFilter;
                bool causedHardConflicts = false;
                // CommitDocChanges reports which segments it updated, whether a split or join
                // happened, whether sort and filter must be redone, and whether hard conflicts
                // arose.
                TranslationDocumentChangeCommitter.CommitDocChanges(doc, serverChangeLog, out segmentGuidsUpdated, out splitJoinMade, out redoSortAndFilter, out causedHardConflicts);
                if(splitJoinMade) {
                    // Can happen only in Split/Join blocks.
                    HasProblemWithDocumentInNamedView = true;
                    JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString(
                        "Project.LocalCopy.DocumentSync.SplitJoin.ViewsNeedToBeRemoved"),
                       tdi.Name, String.Join(", ", projectDocument.GetViewsOfTranslationDocument(tdi.DocumentInfo.DocumentGuid).Select(d => d.Name).ToArray())));
                    tdi.DocumentInfo.SynchronizationInProgress = false;
                    projectDocument.StorageService.SaveDocumentProperties(tdi.DocumentInfo, null);
                    return;
                }
                // If a hard conflict, we must redo filter and sort. There can be a hard conflict only when split join was used.
                if(redoSortAndFilter) {
                    // The commit runs a second time after the reset so its conflict indexes match
                    // the new row order. This assumes the document has an open translation
                    // control.
                    doc.DropFilterSort();
                    tdi.Document.DocumentControl.Invoke(new SimpleDelegate(((TranslationControl)tdi.Document.DocumentControl).ResetFilterAndSorting));
                    JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString(
                        "Project.LocalCopy.DocumentSync.SplitJoin.FilteredSorted"), tdi.Name));
                    // Recommit the segments because sorting was redone, so we have to recalculate segment-conflict indexes.
                    TranslationDocumentChangeCommitter.CommitDocChanges(doc, serverChangeLog, out segmentGuidsUpdated, out splitJoinMade, out redoSortAndFilter, out causedHardConflicts);
                }

                // Change marks are added only to documents with TranslationDocumentType 2 that
                // were not imported in this round.
                if(tdi.TranslationDocumentType == 2) {
                    if(addChangeMarks) {
                        updateChangeMarksInEachRow(doc, serverChangeLog, clientChangeLog, segmentGuidsUpdated);
                    }
                }
                tdi.Document.UpdateHtmlPreview(0, tdi.Document.RowCount - 1, true, false);

                // The server sends one hash per target segment. A different row count, or any row
                // whose target GetHashCode differs from the server's hash, puts the document into
                // documentSyncError, which triggers another round.
                if(UploadOfflineChanges) {
                    if(doc.RowCount != serverChangeLog.TargetSegmentHashes.Length) {
                        // No hash, force Sync. The time stamps are not set!
                        documentSyncError.Add(tdi.DocumentGuid);
                    } else {
                        for(int i = 0; i < tdi.Document.FullRowCount; i++) {
                            if(doc.GetRow(i).Target.GetHashCode() != serverChangeLog.TargetSegmentHashes[i]) {
                                // set time stamp to min, so next sync operation can make a update
                                documentSyncError.Add(tdi.DocumentGuid);
                                break;
                            }
                        }
                    }
                }
            }

            ((IDocumentDynamicInfoServerSync)tdi.DocumentInfo.DynamicInfo).ServerLastSplitJoinTimeStamp = serverChangeLog.LastSplitJoinServerTimestamp ?? TimeStamp.MinValue;
            // The division update always runs, whether or not the server sent row changes.
            updateDocDivisionInfo(tdi, doc, serverChangeLog);

            // The syncing flag stays set for mismatched documents. Any later sync, including the
            // retry round, then requests all their rows.
            tdi.DocumentInfo.SynchronizationInProgress = false;
            if(documentSyncError.Contains(tdi.DocumentGuid)) {
                tdi.DocumentInfo.SynchronizationInProgress = true;
            }
            // The pending-changes and quick-sync flags are updated only when no row still carries
            // a local-copy change flag; otherwise they keep their values.
            bool localCopySynchronizationNeeded = false;
            for(int i = 0; i < doc.RowCount; i++) {
                if(((IRowDecorationStorage)doc.GetRow(i).Decoration).LocalCopyAnyChanged) {
                    localCopySynchronizationNeeded = true;
                    break;
                }
            }
            if(!localCopySynchronizationNeeded) {
                doc.DocumentInfo.DynamicInfo.LocalCopyHasPendingChanges = false;
                doc.DocumentInfo.DynamicInfo.IsQuickSynchPossible = true;
            }
            // The save keeps the stored modification time and user and sets NoCommitToServer.
            tdi.Document.Accessor.SaveDocumentAndWorkflowInfo(tdi.WorkflowInfo, new SavePreferences(
                projectDocument.ProjectInfo.CoreInfo.CreatedBy) { KeepModifTimeAndUser = true, NoCommitToServer = true });

            //Refresh associated views
            foreach(Document doc2 in RentaZoApp.Instance.WindowManager.OpennedDocuments) {
                if(doc2 is TranslationDocument && (doc2 as TranslationDocument).IsView) {
                    ProjectDocument.RefreshViewFromRecentlySyncedDocument(doc2 as TranslationDocument, doc);
                }
            }
        }

        /// <summary>
        /// Handles three cases. If the set of divisions assigned to the user changed, the divisions
        /// are rebuilt with row ranges, counts and boundary markers. If the server sent divisions
        /// and the set is unchanged, only assignments and status are updated. If the server sent no
        /// divisions, local divisions and their boundary markers are removed.
        /// </summary>
        private void updateDocDivisionInfo(ProjectTranslationDocumentInfo tdi, DocumentAccessor.DocAccessorForSynchronization doc, ServerDocumentChanges serverChangeLog) {
            if(serverChangeLog.Divisions != null && (tdi.AssignedDivisions == null || tdi.AssignedDivisions.Any(localDiv =>
                !serverChangeLog.Divisions.Where(div => div.AssignedToUser).Any(serverDiv => serverDiv.DivisionGuid == localDiv.DivisionGuid)) ||
                serverChangeLog.Divisions.Where(div => div.AssignedToUser).Any(serverDiv =>
                    !tdi.AssignedDivisions.Any(localDiv => serverDiv.DivisionGuid == localDiv.DivisionGuid)))) {
                // Assignment changed
                Dictionary<Guid, int> index = new Dictionary<Guid, int>();
                // Maps each row id to its index. A division whose first or last row id is not in
                // the document makes the indexer below throw KeyNotFoundException.
                for(int i = 0; i < doc.RowCount; i++) {
                    index[doc.GetRow(i).RowID] = i;
                }
                List<DocDivisionInfo> divList = new List<DocDivisionInfo>();
                foreach(RentaZo.Networking.Common.ServerProject.DocumentSync.DivisionInfo divInfo in serverChangeLog.Divisions.Where(div => div.AssignedToUser)) {
                    int startI = index[divInfo.FirstRowGuid];
                    int endI = index[divInfo.LastRowGuid];
                    SegmentCounts count = new SegmentCounts();
                    // The row range is inclusive. A division from index 4 to 6 counts rows 4, 5
                    // and 6.
                    for(int i = startI; i <= endI; i++) {
                        count.AddRowInfo(doc.GetRow(i));
                    }
                    DocDivisionInfo docDivInfo = new DocDivisionInfo(divInfo.DivisionGuid, divInfo.FirstRowGuid, divInfo.LastRowGuid,
                        startI, endI, count);
                    setUserAssignments(docDivInfo.BasicWorkflowInfo, divInfo.UserAssignments);
                    docDivInfo.BasicWorkflowInfo.Deadline = new TimeStamp(divInfo.Deadline.ToLocalTime());
                    docDivInfo.BasicWorkflowInfo.WorkFlowStatus = divInfo.WorkflowStatus;
                    divList.Add(docDivInfo);
                }
                tdi.AssignedDivisions = divList.ToArray();

                // Remove NoSplitJoinReasons
                for(int i = 0; i < doc.RowCount;) {
                    if(doc.GetRow(i).Decoration.NoSplitJoinReasons.Any(nsjr => nsjr.Reason == "DivisionBoundary") &&
                        !serverChangeLog.Divisions.Any(div => div.FirstRowGuid == doc.GetRow(i).RowID ||
                            div.LastRowGuid == doc.GetRow(i).RowID)) {
                        doc.RemoveNoSplitJoinReason(i, doc.GetRow(i).Decoration.NoSplitJoinReasons.First(nsjr => nsjr.Reason == "DivisionBoundary"));
                    } else {
                        i++;
                    }
                }

                // Set correct NSJ
                foreach(RentaZo.Networking.Common.ServerProject.DocumentSync.DivisionInfo div in serverChangeLog.Divisions) {
                    int startI = index[div.FirstRowGuid];
                    if(!doc.GetRow(startI).Decoration.NoSplitJoinReasons.Any(nsjr => nsjr.Reason == "DivisionBoundary")) {
                        doc.AddNoSplitJoinReason(startI, new NoSplitJoinReason("DivisionBoundary",
                             NoSplitJoinReason.Kind.SplitJoin));
                    }
                    int endI = index[div.LastRowGuid];
                    if(!doc.GetRow(endI).Decoration.NoSplitJoinReasons.Any(nsjr => nsjr.Reason == "DivisionBoundary")) {
                        doc.AddNoSplitJoinReason(endI, new NoSplitJoinReason("DivisionBoundary",
                            NoSplitJoinReason.Kind.SplitJoin));
                    }
                }

                doc.ResetDocumentSlices(tdi.AssignedDivisions);
            } else if(serverChangeLog.Divisions != null) {
                // Maybe status changed
                foreach(RentaZo.Networking.Common.ServerProject.DocumentSync.DivisionInfo div in serverChangeLog.Divisions) {
                    // Server divisions missing from the local list are ignored here. This branch
                    // does not update deadlines.
                    DocDivisionInfo docDivInfo = tdi.AssignedDivisions.FirstOrDefault(x => x.DivisionGuid == div.DivisionGuid);
                    if(docDivInfo != null) {
                        setUserAssignments(docDivInfo.BasicWorkflowInfo, div.UserAssignments);
                        docDivInfo.BasicWorkflowInfo.WorkFlowStatus = div.WorkflowStatus;
                    }
                }
                // Else: Not for me...
            } else {
                // There is no division for me, maybe have to remove
                if(tdi.AssignedDivisions != null) {
                    // Removes every DivisionBoundary reason from every row, using the same
                    // advance-only-when-kept loop as above, then resets the slices to no
                    // divisions.
                    tdi.AssignedDivisions = null;
                    for(int i = 0; i < doc.RowCount;) {
                        if(doc.GetRow(i).Decoration.NoSplitJoinReasons.Any(nsjr => nsjr.Reason == "DivisionBoundary")) {
                            doc.RemoveNoSplitJoinReason(i, doc.GetRow(i).Decoration.NoSplitJoinReasons.First(nsjr => nsjr.Reason == "DivisionBoundary"));
                        } else {
                            i++;
                        }
                    }
                    doc.ResetDocumentSlices(tdi.AssignedDivisions);
                }
            }
        }

        /// <summary>
        /// Uses two dictionaries as sets of merged and rejected segment guids, then marks each row
        /// with the first case that applies. A rejected row is marked as a conflict and carries the
        /// client's uploaded row. A merged row is marked as a merge and carries the server's lost
        /// version. A row updated by the commit is marked as changed. All other rows are left as
        /// they are.
        /// </summary>
        private static void updateChangeMarksInEachRow(DocumentAccessor.DocAccessorForSynchronization doc, ServerDocumentChanges serverChangeLog, ClientDocumentChanges clientChangeLog, HashSet<Guid> segmentGuidsUpdated) {
            Dictionary<Guid, bool> mergedGuids = new Dictionary<Guid, bool>();
            for(int i = 0; i < serverChangeLog.MergedSegmentGuids.Count; i++) {
                mergedGuids[serverChangeLog.MergedSegmentGuids[i]] = true;
            }
            Dictionary<Guid, bool> conflictGuids = new Dictionary<Guid, bool>();
            for(int i = 0; i < serverChangeLog.RejectedSegmentGuids.Count; i++) {
                conflictGuids[serverChangeLog.RejectedSegmentGuids[i]] = true;
            }
            // Mark up all confirmations.
            for(int i = 0; i < doc.RowCount; i++) {
                Guid sourceSegGuid = doc.GetRow(i).RowID;
                bool isMerged = mergedGuids.ContainsKey(sourceSegGuid);
                bool isConflict = conflictGuids.ContainsKey(sourceSegGuid);
                bool isMainChange = segmentGuidsUpdated.Contains(sourceSegGuid);
                if(isConflict) {
                    // Send change marking notification.
                    TranslationRowImpl r = clientChangeLog.ChangesRows.FirstOrDefault(x => x.RowID == sourceSegGuid);
                    doc.AddChangeMark(i, RowDecorationImpl.RowChangeMarks.ConflictTranslation, r);
                } else if(isMerged) {
                    // Send change marking notification.
                    TranslationRow r = serverChangeLog.ConflictRowsLostVersion.FirstOrDefault(x => x.RowID == sourceSegGuid);
                    doc.AddChangeMark(i, RowDecorationImpl.RowChangeMarks.ConflictMerge, r);
                } else if(isMainChange) {
                    // Send change marking notification.
                    doc.AddChangeMark(i, RowDecorationImpl.RowChangeMarks.Changed, null);
                }
            }
        }

        /// <summary>
        /// Reads roles 1000, 2000 and 3000 in that order. For each role present it sets a name (a
        /// placeholder when several users share the role) and a deadline. When the project creator
        /// is among the users it sets the workflow role, so a later role overrides an earlier one.
        /// A missing role clears the name but leaves the deadline and role. Two entries with the
        /// same role make SingleOrDefault throw.
        /// </summary>
        private void setUserAssignments(BasicWorkflowInfo targetWorkflow, UserAssignmentInfo[] userAssignmentInfo) {
            UserAssignmentInfo translatorAssignmentInfo = userAssignmentInfo.SingleOrDefault(ua => ua.Role == 1000);
            if(translatorAssignmentInfo != null) {
                if(translatorAssignmentInfo.UserNames.Length > 1) {
                    targetWorkflow.TranslatorName = RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName");
                } else {
                    targetWorkflow.TranslatorName = translatorAssignmentInfo.UserNames[0];
                }
                // A deadline of DateTime.MinValue or in year 2499 or later becomes
                // TimeStamp.MinValue. Unlike the document deadline, there is no lower year bound
                // here.
                targetWorkflow.TranslatorDeadline = translatorAssignmentInfo.Deadline == DateTime.MinValue || translatorAssignmentInfo.Deadline.Year >= 2499 ?
                    TimeStamp.MinValue : new TimeStamp(translatorAssignmentInfo.Deadline.ToLocalTime());
                if(translatorAssignmentInfo.UserNames.Contains(projectDocument.ProjectInfo.CoreInfo.CreatedBy, StringComparer.InvariantCultureIgnoreCase)) {
                    targetWorkflow.Role = 1000;
                }
            } else {
                targetWorkflow.TranslatorName = null;
            }

            UserAssignmentInfo reviewer1AssignmentInfo = userAssignmentInfo.SingleOrDefault(ua => ua.Role == 2000);
            if(reviewer1AssignmentInfo != null) {
                if(reviewer1AssignmentInfo.UserNames.Length > 1) {
                    targetWorkflow.Reviewer1Name = RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName");
                } else {
                    targetWorkflow.Reviewer1Name = reviewer1AssignmentInfo.UserNames[0];
                }
                targetWorkflow.Reviewer1Deadline = reviewer1AssignmentInfo.Deadline == DateTime.MinValue || reviewer1AssignmentInfo.Deadline.Year >= 2499 ?
                    TimeStamp.MinValue : new TimeStamp(reviewer1AssignmentInfo.Deadline.ToLocalTime());
                if(reviewer1AssignmentInfo.UserNames.Contains(projectDocument.ProjectInfo.CoreInfo.CreatedBy, StringComparer.InvariantCultureIgnoreCase)) {
                    targetWorkflow.Role = 2000;
                }
            } else {
                targetWorkflow.Reviewer1Name = null;
            }

            UserAssignmentInfo reviewer2AssignmentInfo = userAssignmentInfo.SingleOrDefault(ua => ua.Role == 3000);
            if(reviewer2AssignmentInfo != null) {
                if(reviewer2AssignmentInfo.UserNames.Length > 1) {
                    targetWorkflow.Reviewer2Name = RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName");
                } else {
                    targetWorkflow.Reviewer2Name = reviewer2AssignmentInfo.UserNames[0];
                }
                targetWorkflow.Reviewer2Deadline = reviewer2AssignmentInfo.Deadline == DateTime.MinValue ||
                    reviewer2AssignmentInfo.Deadline.Year >= 2499 ?
                    TimeStamp.MinValue : new TimeStamp(reviewer2AssignmentInfo.Deadline.ToLocalTime());
                if(reviewer2AssignmentInfo.UserNames.Contains(projectDocument.ProjectInfo.CoreInfo.CreatedBy, StringComparer.InvariantCultureIgnoreCase)) {
                    targetWorkflow.Role = 3000;
                }
            } else {
                targetWorkflow.Reviewer2Name = null;
            }
        }

        /// <summary>
        /// Builds one entry for each role assigned to more than one user. The translator entry is
        /// created first with the document-level bidding values. In the loop it only receives the
        /// rejected flag from its role's bidding. Other roles get their own bidding values, or
        /// false and status 255 when the server sent none. The array is replaced every time and is
        /// empty when no role has several users.
        /// </summary>
        private void setMultiUserAssignmentInfo(WorkflowInfo targetWorkflow, UserAssignmentInfo[] userAssignmentInfo, DocumentBiddingInfo[] biddingInfo, bool userCanBid, Networking.Common.ServerProject.BiddingStatus biddingStatus) {
            List<MultiUserAssignmentInfo> multiUserAssignmentInfo = new List<MultiUserAssignmentInfo>();

            UserAssignmentInfo translatorAssignmentInfo = userAssignmentInfo.SingleOrDefault(ua => ua.Role == 1000);
            if(translatorAssignmentInfo != null && translatorAssignmentInfo.UserNames.Length > 1) {
                multiUserAssignmentInfo.Add(new MultiUserAssignmentInfo {
                    Role = 1000,
                    UserCanBid = userCanBid,
                    BiddingStatus = biddingStatus,
                    BiddingRejected = false,
                    AssignedUserNames = translatorAssignmentInfo.UserNames.ToList()
                });
            }

            foreach(UserAssignmentInfo assignmentInfo in userAssignmentInfo.Where(ua => ua.UserNames.Length > 1)) {
                DocumentBiddingInfo assignmentBidding = null;
                if(biddingInfo != null) {
                    // DocumentBiddingInfo and UserAssignmentInfo are treated as a 1:1 relation.
                    assignmentBidding = biddingInfo.SingleOrDefault(b => b.Role.Equals(assignmentInfo.Role));
                }
              
                if(assignmentInfo.Role.Equals((ushort)1000)) {
                    // Translator - nothing specific for the multi-user - only rejected flag set
                    if(assignmentBidding != null ) {
                        multiUserAssignmentInfo.Single(ai => ai.Role.Equals((ushort)1000)).BiddingRejected = assignmentBidding.Rejected;
                    }
                } else {
                    // Review1 or Review2 -> MultiUser specific dataset
                    multiUserAssignmentInfo.Add( new MultiUserAssignmentInfo {
                        Role = assignmentInfo.Role,
                        UserCanBid = assignmentBidding != null && assignmentBidding.UserCanBid,
                        BiddingStatus = (Networking.Common.ServerProject.BiddingStatus)(assignmentBidding != null ? assignmentBidding.BiddingStatus : 255),
                        BiddingRejected = assignmentBidding != null && assignmentBidding.Rejected,
                        AssignedUserNames = assignmentInfo.UserNames.ToList()
                    });
                }
            }

            targetWorkflow.MultiUserAssignmentInfo = multiUserAssignmentInfo.ToArray();
        }

        /// <summary>
        /// Builds the client entry for one document and appends it to the request. It returns false
        /// without appending when an assigned row still carries a ConflictTranslation mark.
        /// Comments are sent only when changed. Image timestamps are always sent, and image data
        /// only when flagged. Row guids are sent when type-2 status matches AllowSplitJoin.
        /// </summary>
        private bool getLocalChangesOfDocument(ServerDocumentSyncRequest request, ReadOnlyDocumentCore doc, bool requestAllRowsOfDocument) {
            ClientDocumentChanges clientChanges = new ClientDocumentChanges {
                DocumentGuid = doc.DocumentGuid,
                TargetLang = doc.TargetLangCode,
                ClientDocumentAssignmentRole = projectDocument.GetDocumentAssignmentRole(doc.DocumentGuid, false),
                DocumentCommentChanges = ((IDocumentCommentsStorage)doc.DocumentInfo.DocumentComments).LocalCopyChanged ? doc.DocumentInfo.DocumentComments.Comments.ToArray() : null,
            };
            if(doc.DocumentInfo.IsImage) {
                clientChanges.ImagePropertiesLastSyncWithServer = ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).ImagePropertiesServerTimestamp;
                clientChanges.ImageLocalizedFileLastSyncWithServer = ((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalizedImageFileServerTimestamp;

                if(((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalCopyChangedImageProperties) {
                    clientChanges.ImagePropertiesChanges = doc.DocumentInfo.ImageInfo;
                }
                if(((IDocumentImageInfoStorage)doc.DocumentInfo.ImageInfo).LocalCopyChangedLocalizedImageFile) {
                    // A flagged image with no localized file name is sent as an empty byte array.
                    // Otherwise the file's bytes are read from the document's storage directory.
                    if(String.IsNullOrEmpty(doc.DocumentInfo.ImageInfo.LocalizedImageFileName))
                        clientChanges.ImageLocalizedFileData = new byte[0];
                    else {
                        string pathToCopy = Path.Combine(doc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory), doc.DocumentInfo.ImageInfo.LocalizedImageFileName);
                        clientChanges.ImageLocalizedFileData = File.ReadAllBytes(pathToCopy);
                    }
                }
            }
            // The comparison is true in two cases: a document of type 2 while split and join are
            // allowed, or any other type while they are not.
            if((doc.DocumentInfo.TranslationDocumentType == 2) == projectDocument.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin) {
                for(int i = 0; i < doc.Length; i++) {
                    clientChanges.RowGuids.Add(doc[i].RowID);
                }
            }
            // A full resync sends both timestamps as MinValue and no changed rows. Local edits of
            // such a document are therefore not uploaded in that round.
            if(requestAllRowsOfDocument || documentSyncError.Contains(doc.DocumentGuid)) {
                // we need the documents that wasn't number of true synchronized, yet, so we send a request for this documents
                clientChanges.LastSyncWithServer = TimeStamp.MinValue;
                clientChanges.LastSplitJoinServerTimestamp = TimeStamp.MinValue;
            } else {
                // The latest row server timestamp tells the server where to start. When no row has
                // one, MinValue is sent instead, so all rows are requested.
                clientChanges.LastSyncWithServer = doc.Rows.Max(r => ((IRowDecorationStorage)r.Decoration).ServerTimeStamp);
                // Quick sync check.
                if(doc.Rows.All(r => ((IRowDecorationStorage)r.Decoration).ServerTimeStamp == null))
                    clientChanges.LastSyncWithServer = TimeStamp.MinValue;
                clientChanges.LastSplitJoinServerTimestamp = doc.DocumentInfo.DynamicInfo.ServerLastSplitJoinTimeStamp;
                if(UploadOfflineChanges) {
                    for(int i = 0; i < doc.Length; i++) {
                        // Only rows in the user's assigned region are considered. The first
                        // conflict-marked row in that region ends the method with false.
                        if(projectDocument.IsDocumentRowInAssignedRegion(doc.DocumentGuid, i)) {
                            if(doc[i].Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.ConflictTranslation) {
                                return false;
                            } else if(((IRowDecorationStorage)doc[i].Decoration).LocalCopyAnyChanged) {
                                clientChanges.ChangesIndexes.Add(i);
                                clientChanges.ChangesRows.Add((TranslationRowImpl)doc[i]);
                            }
                        }
                    }
                }
            }
            request.Documents.Add(clientChanges);
            return true;
        }

        /// <summary>
        /// Serializes the request into a temporary file stream, then picks a transport. The
        /// streamed job path is used when it is forced or the data is over 84987 bytes. The job
        /// channel path is used when the request has no documents and the server is older than the
        /// checked version. Otherwise the server is called directly, and a TimeoutException
        /// switches the loop to the streamed path. All paths deserialize the reply into a response.
        /// </summary>
        private ServerDocumentSyncResponse uploadWaitForServerDownloadResponse(ServerDocumentSyncRequest request) {
            using(TempFileStream stream = TempFileStream.Create(TempPathHelper.GetTempFileNameC(), FileAccess.ReadWrite)) {
                JobInfo.LogInfoLocalized(ExceptionMessageSources.Main, "ServerProject.OnlineDocumentServer.OnConnect.ContactingServer");
                JobInfo.LogInfo(CommonProgressTexts.Preparing);
                ByteBufferWithStream byteBuffer = new ByteBufferWithStream(stream);
                ByteBufferWithStream.CompactSave(byteBuffer, request, true);
                bool useStream = TalkToServerUsingJobs;
                while(true) {
                    if(useStream || stream.Length > 84987) {
                        // Talk to server streaming
                        Guid jobId = JobInfo.JobId;
                        // The request is uploaded under this job's id, which BeginSynchronize then
                        // uses to find it on the server. A cancel right after the upload returns
                        // null.
                        ClientUploaderDownloader.UploadStream(projectDocument.ServerURLForServerProject, jobId, stream, null, false);
                        if (JobInfo.IsCancelled)
                            return null;

                        // Let the server do the job
                        Guid serverJobId = serverDocumentManager.BeginSynchronize(jobId);
                        ClientJobManager.Instance.RegisterServerJob(projectDocument.ServerURLForServerProject, serverJobId, false);
                        JobInfo.LogInfoLocalized(ExceptionMessageSources.Main, "ServerProject.OnlineDocumentServer.OnConnect.ServerExaminigChanges");
                        JobInfo.LogInfo(CommonProgressTexts.Preparing);
                        // Waiting stops early on cancel. The server job is then cancelled instead
                        // of ended, but its result is still downloaded below.
                        ClientJobManager.Instance.WaitForJobToFinish(serverJobId, false, true, () => JobInfo.IsCancelled);
                        JobInfo.LogInfo(CommonProgressTexts.Done);
                        JobInfo.CurrentProgress = 0;
                        JobInfo.CurrentGlobalProgress += 1;
                        if (JobInfo.IsCancelled)
                            ClientJobManager.Instance.CancelJob(serverJobId);
                        else
                            ClientJobManager.Instance.EndJob(serverJobId);

                        JobInfo.LogInfoLocalized(ExceptionMessageSources.Main, "ServerProject.OnlineDocumentServer.OnConnect.DownloadingChanges");
                        JobInfo.LogInfo(CommonProgressTexts.Preparing);
                        // The same temporary stream is emptied and reused for the reply, so
                        // request bytes cannot remain after a shorter response.
                        stream.Seek(0, SeekOrigin.Begin);
                        stream.SetLength(0);
                        RentaZo.Controls.Job.UploaderDownloader.Download(
                            (byte[] buffer, int getBytesSize, long fileSize, long offset) => {
                                int result = ClientJobManager.Instance.GetBytes(serverJobId, out buffer, out fileSize, offset);
                                stream.Seek(offset, SeekOrigin.Begin);
                                stream.Write(buffer, 0, result);
                                return result;
                            }, () => false);
                        JobInfo.LogInfo(CommonProgressTexts.Done);
                        JobInfo.CurrentProgress = 0;
                        JobInfo.CurrentGlobalProgress += 1;
                        stream.Seek(0, SeekOrigin.Begin);
                        byteBuffer.SetStream(stream, ByteBufferWithStream.Mode.Read);
                        return byteBuffer.CreateAndCompactLoad(b => new ServerDocumentSyncResponse(b));
                    } else {
                        if(request.Documents.Count == 0 && !ClientSessionManager.Instance.IsServerVersionMinimum(
                            new RentaZoVersion(6, 8, 55), projectDocument.ServerURLForServerProject)) {
                            // We notice a buggy pool limitation on the server which causes transient Request Channels to be kept unused. In the end we can't register Request Channels. So
                            // This is a workaround to use Job channel instead which is working better on the buggy server.
                            // Do Job channel...
                            byte[] requestBytes = new byte[stream.Length];
                            // This path sends the request as a byte array to BeginSynchronize,
                            // waits for the server job, and downloads the reply into the same
                            // stream as the streamed path does.
                            stream.Read(requestBytes, 0, requestBytes.Length);
                            Guid jobId = serverDocumentManager.BeginSynchronize(requestBytes);
                            ClientJobManager.Instance.RegisterServerJob(projectDocument.ServerURLForServerProject, jobId, false);
                            JobInfo.LogInfoLocalized(ExceptionMessageSources.Main, "ServerProject.OnlineDocumentServer.OnConnect.ServerExaminigChanges");
                            JobInfo.LogInfo(CommonProgressTexts.Preparing);
                            ClientJobManager.Instance.WaitForJobToFinish(jobId, false, true, () => JobInfo.IsCancelled);
                            JobInfo.LogInfo(CommonProgressTexts.Done);
                            JobInfo.CurrentProgress = 0;
                            JobInfo.CurrentGlobalProgress += 1;
                            if(JobInfo.IsCancelled)
                                ClientJobManager.Instance.CancelJob(jobId);
                            else
                                ClientJobManager.Instance.EndJob(jobId);

                            JobInfo.LogInfoLocalized(ExceptionMessageSources.Main, "ServerProject.OnlineDocumentServer.OnConnect.DownloadingChanges");
                            JobInfo.LogInfo(CommonProgressTexts.Preparing);
                            stream.Seek(0, SeekOrigin.Begin);
                            stream.SetLength(0);
                            RentaZo.Controls.Job.UploaderDownloader.Download(
                                (byte[] buffer, int getBytesSize, long fileSize, long offset) => {
                                    int result = ClientJobManager.Instance.GetBytes(jobId, out buffer, out fileSize, offset);
                                    stream.Seek(offset, SeekOrigin.Begin);
                                    stream.Write(buffer, 0, result);
                                    return result;
                                }, () => false);
                            JobInfo.LogInfo(CommonProgressTexts.Done);
                            JobInfo.CurrentProgress = 0;
                            JobInfo.CurrentGlobalProgress += 1;
                            stream.Seek(0, SeekOrigin.Begin);
                            byteBuffer.SetStream(stream, ByteBufferWithStream.Mode.Read);
                            return byteBuffer.CreateAndCompactLoad(b => new ServerDocumentSyncResponse(b));
                        } else {
                            // We notice a buggy pool limitation on the server which causes transient Request Channels to be kept unused. In the end whenever they timeout, we got TimeoutException
                            // Talk to server directly...
                            try {
                                byte[] requestBytes = new byte[stream.Length];
                                stream.Read(requestBytes, 0, requestBytes.Length);
                                // The direct call returns the whole serialized reply in one array
                                // and advances global progress by one step instead of two.
                                byte[] responseBytes = serverDocumentManager.Synchronize(requestBytes);
                                JobInfo.LogInfo(CommonProgressTexts.Done);
                                JobInfo.CurrentProgress = 0;
                                JobInfo.CurrentGlobalProgress += 1;
                                return ByteBuffer.CreateAndCompactLoad(responseBytes, b => new ServerDocumentSyncResponse(b));
                            } catch(TimeoutException) {
                                // After a timeout the while loop runs again with streaming forced,
                                // so the same serialized request is sent through the job path.
                                useStream = true;
                            }
                        }
                    }
                }
            }
        }
    }
}
