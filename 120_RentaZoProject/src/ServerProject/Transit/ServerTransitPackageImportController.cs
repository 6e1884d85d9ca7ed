/*
 * Publishes a transit package as a new server project. ImportWithGUI opens the publish form around
 * a controller. Initialize turns the chosen settings into the project info and package options
 * that DoJob later sends, so it must run before ImportContets. DoJob imports the documents into a
 * temporary transport file, uploads it, and runs the reference-file import with the same
 * modification request. It then asks the server to apply that request and reloads the project info
 * that the server returns. A markup error, a cancellation or a failure in any step stops the later
 * steps.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project;
using RentaZo.Project.ImportExport.Transit;
using RentaZo.Project.ServerProject.PublishProject;
using RentaZo.Project.ServerProject.Transit;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;

namespace RentaZo.Project.ServerProject.Transit
{
    public class ServerTransitPackageImportController : TransitPackageImportController<IGuiContextProgressForm>
    {
        private readonly string serverAddress;

        private ServerProjectInfo projectInfo;
        private ServerPackageOptions packageOptions;
        private ChangeTrackingDocumentSettings changeTrackingSettings;

        private Form ownerForm;
        private ServerTransitPackageDocumentImportJob docImportJob; //one step in the complex import job.
        /// <summary>
        /// The reports exist only after DoJob has created docImportJob; before that the field is
        /// null and reading this property throws.
        /// </summary>
        public ImportReport[] DocumentImportReports
        {
            get
            {
                return docImportJob.DocumentImportReports;
            }
        }

        public ServerTransitPackageImportController(string pxfFilePath, string projectName, string serverAddress) : base(pxfFilePath, projectName)
        {
            this.serverAddress = serverAddress;
        }

        /// <summary>
        /// The project initialization (Publish) "wizard".
        /// After this is called, ImportContents() is a must.
        /// </summary>
        public static bool ImportWithGUI(string pxfFilePath, string projectName, string serverAddress, out Guid projectId, ref bool isPackageOpened)
        {
            // projectId stays Guid.Empty on every path that returns before the form succeeds,
            // including the fallback that opens a local package.
            projectId = Guid.Empty;

            try
            {
                ServerTransitPackageImportController controller = new ServerTransitPackageImportController(pxfFilePath, projectName, serverAddress);

                using (PublishProjectForm form = new PublishProjectForm(controller))
                {
                    // The publish counts as failed if the dialog was cancelled or if the
                    // controller's job was cancelled or threw, whatever else the dialog returned.
                    if (form.ShowDialog() == DialogResult.Cancel || controller.JobInfo.IsCancelled || controller.JobInfo.HadException)
                    {
                        if (form.CreateLocalProjectInstead)
                        {
                            // isPackageOpened is set before the open attempt, so it is true even
                            // when OpenPackage fails.
                            isPackageOpened = true;
                            return FileOpenHandler.OpenPackage(pxfFilePath, "local client");
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // When DoJob ran to its end, projectInfo is the copy fetched back from the
                    // server, so this Guid is the one the server assigned.
                    projectId = controller.projectInfo.Guid;
                }
            }
            catch (Exception ex)
            {
                // Any exception from building the controller or running the form goes to the
                // handler and is returned as a plain false.
                ExceptionHandler.Instance.ProcessException(ex, true);
                return false;
            }

            return true;
        }

        public void Initialize(string nameOnServer, bool disableMTPlugins, bool disableLocalCopyMTChange, bool disableTBPlugins, bool disableTMPlugins,
            bool preventDeliveryOnQAError, bool enableCommunication, bool projectAllowPackageCreation, bool projectAllowOverlappingWorkflow,
            bool projectCanSplitJoin, bool projectIncludeSkeleton, bool projectIncludePreview, bool createOfflineTBTBCheckout, bool checkoutIsDisabled, bool sourceEditingAllowed, bool segmentLockingAllowed, PackageResourceIncludeTypes packageResourceIncludeTypes,
            ChangeTrackingDocumentSettings changeTrackingSettings)
        {
            this.changeTrackingSettings = changeTrackingSettings;

            // A source code missing from the supported source languages becomes null. The project
            // info then has no source language, and the document import job will refuse to run.
            var sourceLangCode = sourceLang.LangCode != null && LanguageData.SourceLanguages.Contains(sourceLang.LangCode) ? sourceLang.LangCode : null;
            List<string> tLangs = new List<string>();
            // The target list always holds exactly one entry, which is null when the target code
            // is not a supported target language.
            tLangs.Add(targetLang.LangCode != null && LanguageData.TargetLanguages.Contains(targetLang.LangCode) ? targetLang.LangCode : null);

            // The name entered for the server replaces the package's project name for the rest of
            // the job.
            ProjectName = nameOnServer;
            // Some values are fixed rather than taken from the parameters: version history on,
            // Transit package project on, and all three strict sub-language checks off. The
            // deadline is also set to the current UTC time.
            projectInfo = new ServerProjectInfo(
                ProjectName,
                sourceLangCode,
                tLangs.ToArray(),
                ClientSessionManager.Instance.GetServerInfo(serverAddress).UserSid,
                Guid.Empty,
                null,
                ServerProjectViewMode.None
                )
            {
                Description = description,
                ProjectID = null,
                Domain = null,
                Subject = null,
                ClientID = clientID,
                RecordDocumentVersionHistory = true,
                //Transit specific options
                AllowPackageCreation = projectAllowPackageCreation,
                AllowOverlappingWorkflow = projectAllowOverlappingWorkflow,
                Deadline = DateTime.UtcNow,
                CanSplitJoin = projectCanSplitJoin,
                CreateOfflineTMTBCopies = createOfflineTBTBCheckout,
                CheckoutIsDisabled = checkoutIsDisabled,
                IncludePreview = projectIncludePreview,
                IncludeSkeleton = projectIncludeSkeleton,
                EnableComm = enableCommunication,
                MTPluginsDisabled = disableMTPlugins,
                DisableLocalCopyMTChange = disableLocalCopyMTChange,
                TBPluginsDisabled = disableTBPlugins,
                TMPluginsDisabled = disableTMPlugins,
                TransitPackageProject = true,
                PreventDeliveryOnQAError = preventDeliveryOnQAError,
                StrictSubLangMatching = false,
                StrictSubLangMatchingLiveDocs = false,
                StrictSubLangMatchingTM = false,
                //can edit setting
                SourceTextEditingIsAllowed = sourceEditingAllowed,
                SegmentLockingAllowed = segmentLockingAllowed
            };

            // Without package creation, packageOptions stays null, and the request later carries
            // null package settings.
            if (projectAllowPackageCreation)
            {
                this.packageOptions = new ServerPackageOptions(packageResourceIncludeTypes.ConvertToServerPackageContentOptions(), ServerPackageUpdateDeliveryOptions.GetDefault());
            }
        }

        /// <summary>
        /// Returns true only when no document had a markup error and the job itself finished
        /// successfully.
        /// </summary>
        public bool ImportContets(Form ownerForm, DocumentConverterConfigurationBase config, ImportMetaData importMetaData)
        {
            // The configuration and metadata must be stored before the job starts, because DoJob
            // reads them from the base class and passes them on.
            SetConfigAndImportMetaData(config, importMetaData);
            this.ownerForm = ownerForm;

            // The job is removed from the job manager before the progress-form executer runs it.
            ClientJobManager.Instance.RemoveJob(JobInfo.JobId);
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm);

            return !xmlMarkupError && JobInfo.IsFinishedsuccessfully;
        }

        public override void DoJob()
        {
            // Two of these steps are counted here, one after the upload and one after the server
            // apply.
            JobInfo.MaxGlobalProgress = DocumentList.Count + 2; // Not percent, but absolute values.

            var packageFile = default(string);
            // The temporary transport file lives until the end of this block. That covers the
            // upload, the reference import and the server apply, all of which depend on it.
            using (TempPathHelper.GetTempFileForScope(out packageFile))
            {
                // The document import job checks the language codes itself. It blanks unknown
                // codes, and its ImportFiles throws if either code is missing.
                this.docImportJob = new ServerTransitPackageDocumentImportJob(this.PxfPath, this.DocumentList, this.sourceLang.LangCode, this.targetLang.LangCode, serverAddress);

                this.docImportJob.SetGuiContext(this.GuiContext);

                // ImportFiles returns false only when a document failed with a markup error; an
                // empty document list shows a message and returns true. The server-docs flag
                // decides which storage kind (1 or 2) each imported document records.
                this.xmlMarkupError = !this.docImportJob.ImportFiles(this, ownerForm, base.Config, base.ImportMetaData, packageFile, projectInfo.ServerDocsProject);

                // On a markup error or a cancellation nothing is uploaded and no project change is
                // sent to the server.
                if (this.xmlMarkupError || JobInfo.IsCancelled)
                    return;
                // The new DocumentsDataFileId is also the id the transport file is uploaded under.
                // This lets the server find the documents named in DocumentChanges, which holds
                // one Add entry for each successfully imported document.
                var request = new ServerProjectModificationRequest()
                {
                    DocumentsDataFileId = Guid.NewGuid(),
                    DocumentChanges = this.docImportJob.DocumentChanges,
                    ProjectInfo = projectInfo,
                    PackageSettingsChanges = packageOptions,
                    TimeZoneInfo = TimeZoneInfo.Local,
                    ChangeTrackingSettings = changeTrackingSettings
                };

                #region create target segmenters

                // Prepare segmentation for target languages.
                var targetToSegmenterDictionary = (IDictionary<string, ISegmentMatcher>)new Dictionary<string, ISegmentMatcher>();
                foreach (var targetLang in projectInfo.TargetLangCodes)
                {
                    targetToSegmenterDictionary.Add(targetLang, new NonSegmentingSegmentationHandler());
                }
                #endregion

                JobInfo.LogInfoLocalized(ExceptionMessageSources.CombinedMessage, "ManagerServerProjectJob.Steps.Upload");

                // The upload has to finish before the server is asked to apply the request, since
                // the request refers to the file only by its id.
                ClientUploaderDownloader.UploadFile(serverAddress, request.DocumentsDataFileId, packageFile, JobInfo);

                ++JobInfo.CurrentGlobalProgress;

                // The reference import gets the same request object along with the reference files
                // merged with the document list, so any changes it makes to the request are part
                // of what the server later applies.
                var importReferenceFilesJob = new ServerTransitReferenceDocsImportController(projectInfo,
                    PxfPath,
                    RefenceFilesList.Union(DocumentList),
                    MachineTranslatedFilesList,
                    TermBaseList,
                    serverAddress,
                    ImportTMs,
                    ImportTBs,
                    ImportMTs,
                    PenaltyForMT,
                    Config,
                    request
                    );
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importReferenceFilesJob, true, true, false);

                // A cancelled or failed reference import ends this job before the server apply, so
                // the uploaded documents are never applied to a project.
                if (importReferenceFilesJob.JobInfo.IsCancelled || importReferenceFilesJob.JobInfo.HadException)
                {
                    // We want the job to be completeted before cleaning, but we don't want to change the job state (for the ui message in this is later.)
                    importReferenceFilesJob.CleanUp();
                    // A failed reference import fails this job as well, so no project is reported as published.
                    if (importReferenceFilesJob.JobInfo.HadException)
                        throw importReferenceFilesJob.JobInfo.Exception;
                    return;
                }
                JobInfo.LogInfoLocalized(ExceptionMessageSources.CombinedMessage, "ManagerServerProjectJob.Steps.ServerApply");

                Guid jobId;

                // Older servers do not support the project creation telemetry.
                if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.CreateProjectTelemetry, serverAddress))
                {
                    // Servers that meet the minimum version get the Transit package creation type
                    // for telemetry; older ones get None.
                    jobId = RemotingObjectFactory.GetServerProjectManager(serverAddress).BeginModifyServerProject(projectInfo.Guid, request, ProjectCreationType.WithTransitPackage);
                }
                else
                {
                    jobId = RemotingObjectFactory.GetServerProjectManager(serverAddress).BeginModifyServerProject(projectInfo.Guid, request, ProjectCreationType.None);
                }

                // Blocks until the server-side modification job ends and takes its result as a
                // DocumentImportResult.
                DocumentImportResult result = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverAddress, jobId) as DocumentImportResult;
                // The server's project info replaces the locally built one; ImportWithGUI reads
                // its Guid afterwards.
                projectInfo = (RemotingObjectFactory.GetServerProjectManager(serverAddress).GetServerProjectInfo(result.ServerProjectGuid));
                ++JobInfo.CurrentGlobalProgress;
            }
        }
    }
}
