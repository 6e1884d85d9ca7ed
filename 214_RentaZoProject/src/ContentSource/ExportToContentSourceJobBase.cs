/*
 * Exports translated documents back to a content source as a fixed sequence of steps. Derived
 * classes supply the post-translation analysis, the document export and the handling of a deleted
 * connection. The shared state is exportItems: each entry carries a local file path and an export
 * result, gains a FileGuid when its file is uploaded, and is then sent to the content service by
 * ID, version and target language. Large files go through the file manager and are referenced by
 * GUID, while small ones are sent inline as bytes. The constructor creates a per-job temp folder,
 * which DoJob deletes at the end.
 */
using RentaZo.Common.Job;
using RentaZo.TranslationEnvironment;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using System.Threading;
using Bridarix.Utils;
using RentaZo.Networking.Common.ServerProject;
using System.Web.Services.Protocols;


namespace RentaZo.Project.ContentSource
{
    /// <summary>
    /// Base class of exporting jobs to upload contents to a content source provider
    /// </summary>
    public abstract class ExportToContentSourceJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
           where TGuiContext : IGuiContext
    {
        protected SourceConnectionInfo connectionInfo;
        protected string authId;
        /// <summary>
        /// The GUID suffix makes the folder unique for each job instance. DoJob deletes it in its
        /// finally block.
        /// </summary>
        protected string tempFolder;
        protected IFileManagerService fileManager;
        protected IContentService contentManager;

        /// <summary>
        /// GUIDs returned by successful uploads, appended in upload order.
        /// </summary>
        protected List<Guid> uploadedFileGuids;

        /// <summary>
        /// Read by every later step. The upload step assigns FileGuid on these entries, and the
        /// send step chooses upload reference or inline bytes from that value.
        /// </summary>
        protected List<ExportItem> exportItems = new List<ExportItem>();

        private bool isServerProject;
        private Guid projectGuid;

        public ExportToContentSourceJobBase(IContentService contentService, IFileManagerService fileManagerService, SourceConnectionInfo connectionInfo, Guid projectGuid, bool isServerProject, string authId) {
            this.fileManager = fileManagerService;
            this.contentManager = contentService;
            this.connectionInfo = connectionInfo;
            this.isServerProject = isServerProject;
            this.projectGuid = projectGuid;
            this.authId = authId;
            this.uploadedFileGuids = new List<Guid>();
            this.tempFolder = Path.Combine(TempPathHelper.GetTempPathC(), "rentazo_cs_exp_" + Guid.NewGuid().ToString());
            Directory.CreateDirectory(this.tempFolder);
        }

		/// <summary>
		/// The order matters. Uploads must finish before sendContentToSource, which relies on the
		/// FileGuids of uploaded files. The temp folder is removed last, after every step that
		/// reads from it. If a step throws, removeTempFolder is still reached.
		/// </summary>
		public override void DoJob() {
            try {
                this.calculatePostTransAnalysis();
                this.exportDocuments();
                this.uploadExportedDocuments();
                this.sendContentToSource();
                this.sendNotification();
            } finally {
                this.removeTempFolder();
            }
        }

        /// <summary>
        /// Calculates the PostTrans analysis if it is needed and configured
        /// </summary>
        private void calculatePostTransAnalysis() {
            // Skipped entirely unless the connection's report options request the analysis.
            if (!this.connectionInfo.ReportOptions.CalculatePostTransAnalysis) {
                return;
            }

            this.doCalculatePostTransAnalysis();
        }

        protected abstract void doCalculatePostTransAnalysis();

        /// <summary>
        /// Starts export of documents. To be implemented in child class.
        /// </summary>
        private void exportDocuments() {
            this.jobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("ExportToContentSource.ExportingDocuments"));

            Thread.Sleep(500);

            doExportDocuments();
        }

        protected abstract void doExportDocuments();

        /// <summary>
        /// Upload exported documents to the content source server. 
        /// Don't upload small files, these are sent as byte array in SetContent()
        /// </summary>
        private void uploadExportedDocuments() {
            // After a cancel, nothing is uploaded. sendContentToSource checks the same flag, so
            // nothing is sent either.
            if (jobInfo.IsCancelled)
                return;

            this.jobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("ExportToContentSource.UploadingDocuments"));

            Thread.Sleep(500);

            jobInfo.MaxGlobalProgress = this.exportItems.Count;
            jobInfo.CurrentGlobalProgress = 0;

            foreach (var item in this.exportItems) {
                if (jobInfo.IsCancelled)
                    return;

                try {
                    // Failed exports are neither uploaded nor, in the send step, sent.
                    if (!item.ExportResult.Success) {
                        continue;
                    }

                    //Small files: don't upload, these are sent as byte array in SetContent()
                    FileInfo fileInfo = new FileInfo(item.Path);
                    // Files under 100000 bytes are not uploaded and keep their existing FileGuid.
                    // For example, an 80000-byte file goes inline, while a 250000-byte file is
                    // uploaded.
                    if (fileInfo.Length < 100000) {
                        continue;
                    }

                    this.uploadFile(item.Path);

                } finally {
                    // Runs for skipped items too, so progress counts every item the loop reaches.
                    jobInfo.CurrentGlobalProgress++;
                }
            }
        }

        /// <summary>Upload a file to the provider's fileManagerService</summary>
        /// <param name="filePath">Path of the file to upload</param>
        private void uploadFile(string filePath) {
            try {
                Guid fileGuid;
                // A false result means no GUID was issued, so no item changes.
                bool Success = FileManager.UploadFile(this.fileManager, this.jobInfo, filePath, out fileGuid);
                if (!Success)
                    return; // Upload was cancelled by the user probably
                this.uploadedFileGuids.Add(fileGuid);
                // Every item with the same path receives the GUID, so one upload serves all
                // entries that share the file.
                foreach (var item in this.exportItems) {
                    if (item.Path == filePath)
                        item.FileGuid = fileGuid;
                }
            } catch (Exception ex) {
                // Only this exact message counts as a deleted connection: the subclass hook runs,
                // the error is logged, and a UserException is thrown in place of the original.
                if (ex.Message.Equals("The connection has been deleted, probably by another user.")) {
                    this.handleConnectionDeleted();
                    Log.WriteError(string.Format("Error sending doc to content source: the connection {0} has been deleted from content provider {1}.", this.connectionInfo.Name, this.connectionInfo.ProviderAddress), ex);
                    throw new UserException(ExceptionMessageSources.ResourceStrings, "ContentSourceProvider.ConnectionDeleted.Message", this.connectionInfo.Name, this.connectionInfo.ProviderAddress);
                }
            }
        }

        protected abstract void handleConnectionDeleted();

        /// <summary>
        /// Send exported contents to the content source provider.
        /// </summary>
        private void sendContentToSource() {
            if (jobInfo.IsCancelled)
                return;

            this.jobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("ExportToContentSource.SendingDataToContentSource"));

            jobInfo.MaxGlobalProgress = this.exportItems.Count;
            jobInfo.CurrentGlobalProgress = 0;

            Thread.Sleep(500);

            ExportItem currentItem = null;
            try {
                foreach (var item in this.exportItems) {
                    if (jobInfo.IsCancelled)
                        return;

                    currentItem = item;
                    if (item.ExportResult.Success) {
                        // A non-empty FileGuid means the file was uploaded, so only its GUID is
                        // passed. Otherwise the whole file is read and sent as bytes.
                        if (item.FileGuid != Guid.Empty) {
                            this.contentManager.ImportContent(this.connectionInfo.Guid, this.projectGuid, item.ContentId, item.Version, item.TargetLangCode, item.FileGuid, this.isServerProject, this.authId);
                        } else {
                            byte[] exported = File.ReadAllBytes(item.Path);
                            this.contentManager.SetContent(this.connectionInfo.Guid, this.projectGuid, item.ContentId, item.Version, item.TargetLangCode, exported, this.isServerProject, this.authId);
                        }
                        // Counts only items that were actually sent.
                        this.jobInfo.CurrentGlobalProgress++;
                    }
                }

            } catch (SoapException ex) {
                // Maps SOAP fault codes to user-facing errors. ConnectionNotFound also runs
                // handleConnectionDeleted, and any other code keeps the SOAP exception as the
                // inner exception.
                if (ex.Code.Name == "InvalidAuthId") {
                    throw new UserException(ExceptionMessageSources.ResourceStrings, "ContentSourceProvider.InvalidAuthId.Message", this.connectionInfo.Name, this.connectionInfo.ProviderAddress);
                } else if (ex.Code.Name == "ConnectionNotFound") {
                    this.handleConnectionDeleted();
                    throw new UserException(ExceptionMessageSources.ResourceStrings, "ContentSourceProvider.ConnectionDeleted.Message", this.connectionInfo.Name, this.connectionInfo.ProviderAddress);
                } else if (ex.Code.Name == "ProjectDisconnected") {
                    throw new UserException(ExceptionMessageSources.ResourceStrings, "ContentSourceProvider.ProjectDisconnectedError.Message");
                } else {
                    throw new UserException(ExceptionMessageSources.ResourceStrings, "ContentSourceProvider.CPServerGeneralError.Message", new string[] { this.connectionInfo.Name, this.connectionInfo.ProviderAddress }, ex);
                }
            }
        }

		/// <summary>This is executed after the files were sent. To be overriden in child class</summary>
		protected virtual void sendNotification() { }

        /// <summary>
        /// A failure is logged rather than thrown, so it cannot replace an exception already
        /// leaving DoJob's try block.
        /// </summary>
        private void removeTempFolder() {
            try {
                Directory.Delete(this.tempFolder, true);
            }
            catch (Exception ex) {
                Log.WriteError("Failed to delete temp folder.", ex);
            }
        }

        /// <summary>
        /// Stores data of exported documents.
        /// </summary>
        protected class ExportItem {
            /// <summary>
            /// Path is the local exported file. FileGuid starts with the creator's value and is
            /// replaced after a successful upload.
            /// </summary>
            public string Name;
            public string Path;
            public string ContentId;
            public string Version;
            public string TargetLangCode;
            public Guid FileGuid;
            public ExportResult ExportResult;
            public Guid DocumentGuid;
            public Guid ProjectGuid;

            public ExportItem(string name, string path, string contentId, string version, string targetLangCode, Guid fileGuid, ExportResult exportResult, Guid documentGuid, Guid projectGuid) {
                this.Name = name;
                this.Path = path;
                this.ContentId = contentId;
                this.Version = version;
                this.TargetLangCode = targetLangCode;
                this.FileGuid = fileGuid;
                this.ExportResult = exportResult;
                this.DocumentGuid = documentGuid;
                this.ProjectGuid = projectGuid;
            }
        }

        /// <summary>
        /// Stores result of one document export.
        /// </summary>
        protected struct ExportResult {
            /// <summary>
            /// The default value has Success false, so an unset result counts as a failed export
            /// and is skipped.
            /// </summary>
            public bool Success;
            public Exception Exception;
        }
    }
}
