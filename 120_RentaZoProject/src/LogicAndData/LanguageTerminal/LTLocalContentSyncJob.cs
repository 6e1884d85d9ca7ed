using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Project.ContentSource;
using RentaZo.Project.LogicAndData.ContentSource;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    class LTLocalContentSyncJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// The project's index.
        /// </summary>
        public string LTProjectId { get; set; }

        /// <summary>
        /// The exception that occurred during job.
        /// </summary>
        public Exception Error { get; set; }

        /// <summary>
        /// Indicates whether content diff calculation are completed or not.
        /// </summary>
        public bool AreActionsDetermined { get { return this.outActions != null; } }

        /// <summary>
        /// When importing or reimporting a file,
        /// whether to show filter configuration window or use saved configuration.
        /// </summary>
        public CpFilterConfigurationWindowPolicy FilterConfigurationWindowPolicy
        {
            get
            {
                return this.filterConfigurationWindowPolicy;
            }
            set
            {
                this.filterConfigurationWindowPolicy = value;
                if (this.importHelper != null)
                    this.importHelper.FilterConfigurationWindowPolicy = value;
            }
        }

        /// <summary>
        /// Download job for doing the content downloads.
        /// </summary>
        public LTProjectDownloadJob DownloadJob { get { return this.downloadJob; } }

        /// <summary>
        /// Inner variables.
        /// </summary>
        private rentazoProjectDocument[] downloadables;
        private LTProjectDownloadJob downloadJob;
        private CpFilterConfigurationWindowPolicy filterConfigurationWindowPolicy;
        private LocalContentSyncImportHelper importHelper;
        private bool isJobRunning;
        private DocActions outActions;
        private ProjectDocument projectDocument;
        private string temporaryDownloadPath;
        private IDisposable tempPathHelper;
        private Dictionary<string, string> ltIdContentIdMapping = new Dictionary<string, string>(); // key: LT document ID, value: content ID

        public LTLocalContentSyncJob(ProjectDocument projectDocument, string ltProjectId)
        {
            if (projectDocument == null)
                throw new ArgumentNullException("projectDocument");
            if (ltProjectId == null)
                throw new ArgumentNullException("ltProjectId");

            LTProjectId = ltProjectId;
            this.projectDocument = projectDocument;
            // Projects created from a template reuse the template's filter configuration;
            // otherwise the filter window appears only for new files.
            this.filterConfigurationWindowPolicy = projectDocument.TemplateManager.ParentTemplate != null ?
                CpFilterConfigurationWindowPolicy.UseConfigurationFromTemplate : CpFilterConfigurationWindowPolicy.ShowOnlyForNewFiles;
            // The helper keeps its own copy of the policy, which is why the property setter
            // forwards changes to it.
            this.importHelper = new LocalContentSyncImportHelper(this, projectDocument) { FilterConfigurationWindowPolicy = this.filterConfigurationWindowPolicy };
            // The temporary folder lives until tempPathHelper is disposed at the end of DoJob;
            // downloaded files are read from it during import.
            this.tempPathHelper = TempPathHelper.GetTempFolderForScope(out this.temporaryDownloadPath, null);
        }

        /// <summary>
        /// Creates an execution context for the job and executes it in a progress window.
        /// </summary>
        /// <param name="projectDocument">The project.</param>
        public static void Synchronize(ProjectDocument projectDocument)
        {
            ProjectInfo info = projectDocument.ProjectInfo;
            if (info.LTConnectedProjectInfo == null)  // project is not connected to Language Terminal
                return;

            var job = new LTLocalContentSyncJob(projectDocument, info.LTConnectedProjectInfo.ProjectId.ToString());
            ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(job, RentaZoApp.Instance.MainWindow, false);
        }

        /// <summary>
        /// Executes the job.
        /// </summary>
        public override void DoJob()
        {
            this.isJobRunning = true;
            try
            {
                // Data of new and existing content will be downloaded only when import actions are executed
                if (this.outActions == null)
                    Download();
                if (this.jobInfo.IsCancelled)
                    return;

                // Download can return early on cancellation, or stop without setting outActions;
                // in both cases there is nothing to import or delete.
                if (this.outActions == null)
                    return; // no diff is available, so no more things to do

                // Importing new and existing content
                if (this.outActions.NewContent.Count() > 0 || this.outActions.ChangedContent.Count() > 0)
                {
                    this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.ContentSync.Importing"));
                    List<ImportResultMeta> importResults = this.importHelper.ImportAndReimportContent(this.outActions.NewContent, this.outActions.ChangedContent);

                    // DownloadJob is only created when there was something to download, which is
                    // always the case when there is new or changed content to import.
                    processImportResultsOnLT(importResults, this.importHelper.FilesWithAnUnsupportedType);
                }

                // Deleting removed documents
                if (this.outActions.RemovableDocs.Count() > 0)
                {
                    this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.ContentSync.Deleting"));
                    this.importHelper.DeleteRemovedContent(this.outActions.RemovableDocs);
                }
            }
            catch (Exception ex)
            {
                this.JobInfo.LogError(RentaZoResourceManager.Instance.GetString("LanguageTerminal.ContentSync.UnexpectedError"));
                Log.WriteWarning("LT document synchronization failed. " + ex.Message);
            }
            finally
            {
                this.isJobRunning = false;
                // The temporary download folder is released even on failure or cancellation, so
                // this job instance cannot be run again once DoJob has finished.
                this.tempPathHelper.Dispose();
            }
        }

        /// <summary>
        /// Method that executes all necessary steps to determine which documents of the LT project need to be downloaded.
        /// </summary>
        public void Download()
        {
            // Collect contents from LT server and rentaZo project
            logInfo("LanguageTerminal.ContentSync.CollectingInformation");
            List<VersionedDocLangWithGuidInfo> clientContentInfo;
            List<ContentLangInfo> serverContentInfo;
            try
            {
                clientContentInfo = collectClientContentInfo();
                serverContentInfo = collectServerContentInfo();
            }
            catch (Exception ex)
            {
                this.Error = ex;
                // Error is recorded before rethrowing so callers that run Download outside DoJob
                // can still inspect the failure. Rethrowing the variable resets the stack trace.
                throw ex;
            }
            if (this.jobInfo.IsCancelled)
                return;

            // Determine which document will be part of actions that will either moved to backup, or temporarily downloaded.
            var uncheckedActions = RentaZo.Project.ContentSource.ContentSyncCompareHelper.GetDocActions(serverContentInfo, clientContentInfo, new List<Guid>());
            try
            {
                // serverContentInfo is replaced by the extended infos (name, size) for new and
                // changed content only. It is null when there is no new or changed content, which
                // is safe only because the projections below then have nothing to enumerate.
                serverContentInfo = extendContentInfos(uncheckedActions);
            }
            catch (Exception ex)
            {
                this.Error = ex;
                throw ex;
            }
            if (this.jobInfo.IsCancelled)
                return;

            // Download the files determined above to a temporary folder.
            logInfo("LanguageTerminal.ContentSync.DownloadingContent");
            Dictionary<string, string> contentIdPathMapping = new Dictionary<string, string>();
            if (this.downloadables != null && this.downloadables.Count() > 0)
            {
                downloadFiles();
                foreach (DownloadedLTDocument downloadedFile in this.downloadJob.DownloadedFiles)
                {
                    foreach (KeyValuePair<string, string> items in downloadedFile.LanguageIdMapping)
                    {
                        string contentId;
                        // A downloaded file can serve several languages; each LT document ID is
                        // mapped to its content ID, and only the first path seen per content ID is
                        // kept, so duplicates never make Add throw.
                        if (this.ltIdContentIdMapping.TryGetValue(items.Value, out contentId) && !contentIdPathMapping.ContainsKey(contentId))
                            contentIdPathMapping.Add(contentId, downloadedFile.Path);
                    }
                }
            }
            if (this.jobInfo.IsCancelled)
                return;

            // Both downloaded files and moved files are involved in actions.
            // Only difference is that the downloaded ones still have a path while the moved ones do not;
            // Both of these need to be transformed to handled by ContentSyncEngine
            logInfo("LanguageTerminal.ContentSync.ProcessingDownloadResults");
            this.outActions = new DocActions(uncheckedActions.RemovableDocs,
                uncheckedActions.NewContent.Where(nc => serverContentInfo.Any(i => i.ContentId == nc.ContentId)).Select(nc => { var ci = serverContentInfo.Single(i => i.ContentId == nc.ContentId); string path = null; contentIdPathMapping.TryGetValue(nc.ContentId, out path); return new NewContentInfo(new ContentInfo(nc.ContentId, ci.Version, ci.Name, path, null, false, false), nc.TargetLangCodes); }).ToArray(),
                uncheckedActions.ChangedContent.Where(cc => serverContentInfo.Any(i => i.ContentId == cc.ContentId)).Select(cc => { var ci = serverContentInfo.Single(i => i.ContentId == cc.ContentId); string path = null; contentIdPathMapping.TryGetValue(cc.ContentId, out path); return new ChangedContentInfo(new ContentInfo(cc.ContentId, ci.Version, ci.Name, path, null, false, false), cc.DocumentGuids, cc.TargetLangCodes); }).ToArray(),
                uncheckedActions.SkippedDocs);
        }

        /// <summary>
        /// Prepares the documents that needs to be imported
        /// (called from controlling code when user answers Yes to 
        /// synchronization prompt).
        /// </summary>
        public void PrepareForImport()
        {
            if (this.outActions == null)
                throw new ArgumentException("outActions have to be provided for preparations.");
            // A prompted synchronization always shows the filter configuration window, overriding
            // the policy chosen in the constructor.
            this.importHelper.FilterConfigurationWindowPolicy = CpFilterConfigurationWindowPolicy.ShowAlways;
            // This method collects information about new and changed content. 
            // It is necessary to be called after calculating action's sets (outActions), 
            // because it uses the Guids of documents that belongs to a change set.
            this.importHelper.PrepareImportJob(this.outActions.NewContent, this.outActions.ChangedContent);
        }

        /// <summary>
        /// Collects locally some metadata about current contents of the rentaZo project.
        /// </summary>
        /// <returns>Information about contents of the rentaZo project.</returns>
        protected List<VersionedDocLangWithGuidInfo> collectClientContentInfo()
        {
            var result = new List<VersionedDocLangWithGuidInfo>();
            foreach (ProjectTranslationDocumentInfo doc in this.projectDocument.TranslationInfos)
            {
                // Skip embedded documents, they cannot be downloaded themselves.
                if (this.projectDocument.TranslationInfos.IsEmbeddedDocument(doc))
                    continue;

                result.Add(new VersionedDocLangWithGuidInfo(doc.SourceFilePath, doc.TargetLangCode, doc.DocumentGuid));
            }
            return result;
        }

        /// <summary>
        /// Collects server version information about the LT project contents.
        /// </summary>
        /// <returns>Metadata of LT project contents.</returns>
        protected List<ContentLangInfo> collectServerContentInfo()
        {
            rentazoProjectDocument2[] ltProjectDocs = null;
            using (AuthenticatedRentazoProjectServiceClient client = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
            {
                ltProjectDocs = client.getProjectDocuments2(this.LTProjectId);
            }

            var result = new List<ContentLangInfo>();
            // An empty or null server list yields no server content, so every local document can
            // end up among the removable documents.
            if (ltProjectDocs == null || ltProjectDocs.Length <= 0)
                return result;

            // Grouping by file ID
            foreach (var gr in from d in ltProjectDocs
                               group d by d.uploadedFileUUID)
            {
                var file = gr.First();
                string contentId = file.uploadedFileUUID;
                // The server's last change time is written as a sortable string such as
                // 20240131235959, and this string is the version compared against the local one.
                // Both collection methods must use the same format.
                result.Add(new ContentLangInfo(contentId, file.lastChangedAt.ToString("yyyyMMddHHmmss"), null, 0,
                    gr.Select(d => { this.ltIdContentIdMapping.Add(d.rentazoUUID, contentId); return d.languageCode; }).Intersect(this.projectDocument.TargetLangCodes).ToArray()));
            }
            return result;
        }

        /// <summary>
        /// Downloads files from LT server that are newly added or whose content had changed.
        /// </summary>
        private void downloadFiles()
        {
            if (this.downloadables == null || this.downloadables.Count() <= 0)
                return;
            // The download job is created once and reused; a finished job is never run again, so a
            // later call reuses its downloaded files.
            if (this.downloadJob == null)
                this.downloadJob = new LTProjectDownloadJob(this.downloadables, this.temporaryDownloadPath);
            else if (this.downloadJob.IsFinished)
                return;
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, this.downloadJob, false, true, false, false, false);
        }

        /// <summary>
        /// Gets contents of the LT project (server state).
        /// </summary>
        /// <param name="docActions">Required data to select the requested contents.</param>
        /// <returns>The contents of the LT project.</returns>
        protected List<ContentLangInfo> extendContentInfos(RentaZo.Project.ContentSource.CpSync.DocActions docActions)
        {
            var contentIds = docActions.NewContent.Select(nc => nc.ContentId).Union(
                    docActions.ChangedContent.Select(cc => cc.ContentId)).ToArray();
            // With no new or changed content there is nothing to request from the server, and null
            // is returned instead of an empty list.
            if (contentIds.Count() <= 0)
                return null;

            using (var client = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
            {
                this.downloadables = client.getSpecifiedProjectDocuments(this.LTProjectId, contentIds);
            }
            if (this.downloadables == null || this.downloadables.Count() <= 0)
                return new List<ContentLangInfo>();

            // Documents are grouped by uploaded file so that each file gives one ContentLangInfo.
            // Name, size and change time come from the first document of the group. The size is
            // cast to int, which truncates files larger than int.MaxValue.
            var result = from d in this.downloadables
                         group d by d.uploadedFileUUID into grouped
                         select grouped into d
                         let file = d.First()
                         let modifiedTime = file.lastChangedAt.ToString("yyyyMMddHHmmss")
                         select
                             new ContentLangInfo(
                                file.uploadedFileUUID,
                                modifiedTime,
                                file.fileName,
                                (int)file.uploadedFile.size,
                                (from i in d select i.language).Intersect(this.projectDocument.TargetLangCodes).ToArray());
            return result.ToList();
        }

        /// <summary>
        /// Logs an information on the progress of the job.
        /// </summary>
        /// <param name="resourceStringId">Id of resource string to log.</param>
        private void logInfo(string resourceStringId)
        {
            // Progress is only logged while DoJob runs, since Download may also be called before
            // the job starts, when JobInfo has no log window to write to.
            if (this.isJobRunning)
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString(resourceStringId));
        }

        /// <summary>
        /// This method write the language ID mappings back to LT server
        /// </summary>
        /// <returns>True if update successful</returns>
        private bool processImportResultsOnLT(List<ImportResultMeta> importResults, List<string> unsupportedFiles)
        {
            // A null result means nothing was imported, which counts as success because there is
            // nothing to report to the server.
            if (importResults == null)
                return true;

            this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.UpdatingDocumentDataOnLT"));
            try
            {
                // Sends the new document identifiers to the server, matched through the downloaded
                // files, and reports files whose type could not be imported.
                LTClientCommon.ProcessImportResults(this.LTProjectId, importResults, this.DownloadJob.DownloadedFiles, unsupportedFiles);
            }
            catch (Exception ex)
            {
                this.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.UpdatingDocumentDataOnLTFailed"));
                Log.WriteWarning("Failed to update document data on Language Terminal. " + ex.Message);
                // A failed update only yields a warning; imported documents stay in the local
                // project.
                return false;
            }
            return true;
        }
    }
}
