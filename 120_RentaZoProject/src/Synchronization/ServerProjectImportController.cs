/*
 * Creates a local copy of a server project inside a new project document, as a job run under a
 * progress form. The static Execute overloads refuse to run while a project is open, then build
 * the controller, which checks its arguments and requires server version 6.5.0 or later, and run
 * it. DoJob fills the project info, checks out documents through an embedded sync job, and adds
 * TMs, termbases, corpora, muses and light resources through one LocalCopyResourceSyncHelper.
 * Between stages it advances global progress and returns early on cancellation. A read-only
 * checkout then turns the copy into a standalone project, and an exception or cancellation
 * triggers cleanupOnCancelAndError, which undoes the partial import.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Bridarix.Utils;

using Microsoft.Extensions.DependencyInjection;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using HashHelper = Bridarix.Telemetry.Utils.HashHelper;
using RentaZo.Controls.Job;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Project.Telemetry;
using RentaZo.Translation.Storage;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject.ProjectSync;
using RentaZo.Security;
using RentaZo.Security.Model;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.TEX;
using RentaZo.TranslationEnvironment;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.Synchronization
{
    /// <summary>
    /// Controller for importing Server Projects.
    /// </summary>
    public class ServerProjectImportController
        : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// The constructor sets projectDocument, importParams and importOptions once. importOptions
        /// may be null, and every reader of it falls back to defaults in that case.
        /// </summary>
        private ProjectDocument projectDocument;
        private ServerProjectImportParams importParams;
        private ServerProjectCheckoutParams importOptions;
        /// <summary>
        /// prepareProjectDocument fills this from the session's server info after validating the
        /// session. It is never the empty Guid once that method returns, because the empty case
        /// throws.
        /// </summary>
        private Guid userSid;

        /// <summary>
        /// The logger is resolved from the dependency container on every read, so it is null when
        /// no logger is registered; the caller uses a null-conditional call for that reason.
        /// </summary>
        public static IRentazoTelemetryLogger TelemetryLogger
        {
            get
            {
                return MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
            }
        }

        /// <summary>
        /// Executes the job of sync'ing a new project with a server project with the specified ID
        /// </summary>
        /// <param name="ownerForm">The parent of the progress form of the job</param>
        /// <param name="projectDocument">New project document</param>
        /// <param name="importParams">Data for the project download. Includes the server address and project ID to open.</param>
        /// <param name="importOptions">Project checkout options. Can be null, which means default options are used.</param>
        /// <returns>True if finished successfully, False if cancelled or ended with an error</returns>
        public static bool Execute(
            Form ownerForm, ProjectDocument projectDocument,
            ServerProjectImportParams importParams, ServerProjectCheckoutParams importOptions)
        {
            // Wraps the WinForms owner with ParentForm.CreateParentForm and defers to the
            // IParentForm overload, so both entry points share the same checks.
            return Execute(ParentForm.CreateParentForm(ownerForm), projectDocument, importParams, importOptions);
        }

        /// <summary>
        /// Executes the job of sync'ing a new project with a server project with the specified ID
        /// </summary>
        /// <param name="ownerForm">The parent of the progress form of the job</param>
        /// <param name="projectDocument">New project document</param>
        /// <param name="importParams">Data for the project download. Includes the server address and project ID to open.</param>
        /// <param name="importOptions">Project checkout options. Can be null, which means default options are used.</param>
        /// <returns>True if finished successfully, False if cancelled or ended with an error</returns>
        public static bool Execute(
            IParentForm ownerForm, ProjectDocument projectDocument,
            ServerProjectImportParams importParams, ServerProjectCheckoutParams importOptions)
        {
            if (ownerForm == null)
                throw new ArgumentNullException("ownerForm");

            // The import fills a fresh project document, so it is rejected while the application
            // has any project open.
            if (RentaZo.Application.ClientApplication.Instance.CurrentProjectDocument != null)
                throw new InvalidOperationException("ServerProjectImportController can not be run if a project is open.");

            ServerProjectImportController controller = new ServerProjectImportController(projectDocument, importParams, importOptions);
            // Runs DoJob under a progress form; the outcome is read from JobInfo once this call
            // returns.
            ClientJobExecuter.ExecuteWithProgressForm(controller, ownerForm);
            // True only when the job finished successfully and was not cancelled; a cancelled run
            // returns false even if it is flagged as finished successfully.
            return controller.JobInfo.IsFinishedsuccessfully && !controller.JobInfo.IsCancelled;
        }

        private ServerProjectImportController(ProjectDocument projectDocument, ServerProjectImportParams importParams, ServerProjectCheckoutParams importOptions)
        {
            if (projectDocument == null)
                throw new ArgumentNullException("projectDocument");
            this.projectDocument = projectDocument;

            if (importParams == null)
                throw new ArgumentNullException("spdi");
            this.importParams = importParams;

            this.importOptions = importOptions;

            // The version check runs in the constructor, so an older server fails with an
            // ApplicationException before any progress form or job exists. For example, a 6.4
            // server is rejected, while 6.5.0 passes.
            var serverVersion = ClientSessionManager.Instance.GetServerVersion(importParams.ServerAddress);
            if (serverVersion.IsPointVersionLessThan(new RentaZoVersion(6, 5, 0)))
                throw new ApplicationException("The server version must be at least 6.5.0.");

            base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("ServerProject.ProgressCaption.Importing");
        }

        /// <summary>
        /// Undoes what a partial import may have added. It disposes the storage database, removes
        /// each project TM and termbase from the project, unregisters and deletes its local copy,
        /// and finally deletes the project directory with everything in it. Each step tolerates an
        /// import that stopped early: the storage may be null, the resource lists may be empty, and
        /// directory removal is skipped when no directory was set or it does not exist.
        /// </summary>
        private void cleanupOnCancelAndError()
        {
            // The storage is created late in prepareProjectDocument, so it is null when the import
            // failed before that point.
            if (projectDocument.StorageService != null)
                projectDocument.StorageService.Dispose();

            foreach (RentaZo.TranslationMemory.Common.TMProjectInfo tmProjectInfo in projectDocument.TMProjectInfos)
            {
                RentaZo.TranslationMemory.ProjectTMManager.Instance.RemoveFromProject(tmProjectInfo.GlobalInfo, tmProjectInfo.LanguageCode);                
                RentaZo.TranslationMemory.TMFunctions.UnregisterAndDeleteLocal(tmProjectInfo.Guid, false, true);
            }

            foreach (RentaZo.Termbase.Common.TBProjectInfo tbProjectInfo in projectDocument.TBProjectInfos)
            {
                RentaZo.Termbase.ProjectTBManager.Instance.RemoveFromProject(tbProjectInfo.GlobalInfo, null);
                RentaZo.Termbase.TBFunctions.UnregisterAndDeleteLocal(tbProjectInfo.Guid, false);
            }


            if (string.IsNullOrEmpty(projectDocument.ProjectDirectory))
                return;

            if (!Directory.Exists(projectDocument.ProjectDirectory))
                return;

            // Deletion errors are swallowed so that cleanup never replaces the exception that
            // DoJob rethrows.
            try
            {
                Directory.Delete(projectDocument.ProjectDirectory, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// prepareProjectDocument must run first, because it sets the project directory, creates
        /// the storage database and validates the user session that later stages rely on. Each
        /// stage logs its progress, sets CurrentGlobalProgress and returns if the job was
        /// cancelled. The finally block then performs cleanup for the cancelled case.
        /// </summary>
        public override void DoJob()
        {
            try
            {
                // There are eight progress steps. Progress reaches 1 after preparation and 3 after
                // document checkout, which counts as two steps. It then reaches 4 through 8 after
                // TMs, termbases, corpora, muses and light resources.
                this.JobInfo.MaxGlobalProgress = 8;

                // Both saving flags are cleared only after every stage has completed. An early
                // return on cancellation or an exception leaves them set while the partial project
                // is cleaned up.
                this.projectDocument.blockSavingOverride = true;

                this.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ServerProjectImport.ImportingSP"), importParams.ServerProjectInfo.Name));

                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.PreparingProject"));
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));

                this.prepareProjectDocument();
                this.projectDocument.InheritGlobalSettings();

                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));

                this.JobInfo.CurrentGlobalProgress = 1;

                // Returning here passes through the finally block, which runs cleanup because
                // IsCancelled is true.
                if (this.JobInfo.IsCancelled)
                    return;

                this.JobInfo.LogInfo("");
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingTranslDocs"));

                this.checkoutDocuments();

                this.JobInfo.CurrentGlobalProgress = 3;

                if (this.JobInfo.IsCancelled)
                    return;

                // One helper, built from the server's resource lists and this job's progress,
                // serves all five resource stages below. AddTMsToProject and AddTBsToProject also
                // receive this controller, while the corpus, muse and light-resource stages take
                // no argument.
                var synchronizationHelper = new LocalCopyResourceSyncHelper(new LocalCopyResourceSyncHelper.Parameters()
                {
                    CreateOfflineTMTBCopies = importParams.ServerProjectInfo.CreateOfflineTMTBCopies,
                    ProjectDocument = projectDocument,
                    Progress = this.JobInfo,
                    ServerAddress = importParams.ServerAddress,
                    ServerLightResourceList = importParams.LightResourceInfo,
                    ServerLiveDocsList = importParams.CorpusInfo,
                    ServerProjectId = importParams.ServerProjectInfo.Guid,
                    ServerTBList = importParams.TermBaseInfo,
                    ServerTMList = importParams.TranslationMemoryInfo,
                    ServerProjectResourceInfo = importParams.ServerProjectResourceInfo
                });

                this.JobInfo.LogInfo("");
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingTMs"));
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
                synchronizationHelper.AddTMsToProject(this);
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));

                this.JobInfo.CurrentGlobalProgress = 4;

                if (this.JobInfo.IsCancelled)
                    return;

                this.JobInfo.LogInfo("");
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingTBs"));
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
                synchronizationHelper.AddTBsToProject(this);
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));

                this.JobInfo.CurrentGlobalProgress = 5;

                if (this.JobInfo.IsCancelled)
                    return;

                this.JobInfo.LogInfo("");
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingRDs"));
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
                synchronizationHelper.AddCorporaToProject();
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));

                this.JobInfo.CurrentGlobalProgress = 6;

                if (this.JobInfo.IsCancelled)
                    return;

                this.JobInfo.LogInfo("");
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingMuses"));
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
                synchronizationHelper.AddMusesToProject();
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));

                this.JobInfo.CurrentGlobalProgress = 7;

                if (this.JobInfo.IsCancelled)
                    return;

                this.JobInfo.LogInfo("");
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ServerProjectImport.AddingLightRes"));
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
                synchronizationHelper.AddLightResToProject();
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Common.Done"));


                this.JobInfo.CurrentGlobalProgress = 8;

                if (this.JobInfo.IsCancelled)
                    return;

                // A read-only checkout detaches the copy from the server. The connection info and
                // server URL are cleared, the project becomes its own master with an empty master
                // name and type Standalone, and document version history is turned off. Repetition
                // detection then runs over every target language of the project and reports
                // through this job's progress.
                if (importOptions != null && importOptions.ReadOnlyCheckOut)
                {
                    projectDocument.ProjectInfo.ServerProjectConnectInfo = null;
                    projectDocument.ProjectInfo.CoreInfo.MasterProjectGuid = projectDocument.ProjectInfo.CoreInfo.ID;
                    projectDocument.ProjectInfo.CoreInfo.MasterProjectName = string.Empty;                    
                    projectDocument.ProjectInfo.CoreInfo.Type = ProjectType.Standalone;
                    projectDocument.ProjectInfo.CoreInfo.ServerURL = null;
                    projectDocument.RecordDocumentVersionHistory = false;

                    RepetitionDetectionController.ExecuteProjectWideDetection(projectDocument, projectDocument.TargetLangCodes.ToArray(), this.JobInfo);
                }

                // This point is reached only when no stage threw and the job was not cancelled
                // before the last check, so the project may be saved from here on.
                this.projectDocument.blockSaving = false;
                this.projectDocument.blockSavingOverride = false;
                this.projectDocument.UpdatePluginDisabledStates();
                this.projectDocument.ShowDisabledPluginsMessage(false);
            }
            catch
            {
                // An exception from any stage rolls back the partial project before being rethrown
                // unchanged.
                cleanupOnCancelAndError();

                throw;
            }
            finally
            {
                // Cancellation raises no exception, so cleanup for that case happens here. If a
                // cancelled job also throws, cleanup runs both in the catch block and here.
                if (this.JobInfo.IsCancelled)
                    cleanupOnCancelAndError();
            }
        }

        /// <summary>
        /// Copies the server project's identity, plugin switches, source language, subject, domain,
        /// description and sub-language matching settings into the core info. It also picks a free
        /// project name and directory and creates the storage database there. It then validates the
        /// user session, records the user's SID, sets the target languages from the user's roles,
        /// and connects the project unless the checkout is read-only. Finally it applies the TM
        /// metadata defaults, change tracking settings and weight configuration from the import
        /// parameters.
        /// </summary>
        private void prepareProjectDocument()
        {
            this.projectDocument.ProjectInfo.CoreInfo.ProjectID = importParams.ServerProjectInfo.ProjectID;
            this.projectDocument.ProjectInfo.CoreInfo.ClientID = importParams.ServerProjectInfo.ClientID;
            this.projectDocument.ProjectInfo.CoreInfo.CreationDate = DateTime.Now;

            // The user name and creator default to the session values for this server; a non-null
            // UserName or Creator in importOptions overrides the matching default.
            string userName = ClientSessionManager.Instance.GetUserName(importParams.ServerAddress);
            if (importOptions != null && importOptions.UserName != null)
            {
                userName = importOptions.UserName;
            }

            var serverInfo = ClientSessionManager.Instance.GetServerInfo(importParams.ServerAddress);
            var creator = new RentaZo.Project.LogicAndData.LocalCopyCreator(serverInfo);
            if (importOptions != null && importOptions.Creator != null)
            {
                creator = importOptions.Creator;
            }

            // A null user name is stored as an empty string.
            this.projectDocument.ProjectInfo.CoreInfo.CreatedBy = (userName == null ? string.Empty : userName);

            this.projectDocument.ProjectInfo.CoreInfo.MTPluginsDisabled = importParams.ServerProjectInfo.MTPluginsDisabled;
            this.projectDocument.ProjectInfo.CoreInfo.DisableLocalCopyMTChange = importParams.ServerProjectInfo.DisableLocalCopyMTChange;
            this.projectDocument.ProjectInfo.CoreInfo.TBPluginsDisabled = importParams.ServerProjectInfo.TBPluginsDisabled;
            this.projectDocument.ProjectInfo.CoreInfo.TMPluginsDisabled = importParams.ServerProjectInfo.TMPluginsDisabled;

            this.projectDocument.ProjectInfo.CoreInfo.SDLStudioPackageProject = importParams.ServerProjectInfo.SDLStudioPackageProject;

            this.projectDocument.ProjectInfo.CoreInfo.SourceLangCode = importParams.ServerProjectInfo.SourceLangCode;

            // Target languages start empty and are filled further down, once the session is
            // validated and the user's roles in the online project are known.
            this.projectDocument.ProjectInfo.CoreInfo.TargetLangCodes = new List<string>();

            this.projectDocument.ProjectInfo.CoreInfo.Subject = importParams.ServerProjectInfo.Subject;
            this.projectDocument.ProjectInfo.CoreInfo.Domain = importParams.ServerProjectInfo.Domain;
            this.projectDocument.ProjectInfo.CoreInfo.Description = importParams.ServerProjectInfo.Description;

            this.projectDocument.ProjectInfo.CoreInfo.Type = ProjectType.LocalCopy;
            this.projectDocument.ProjectInfo.CoreInfo.ServerURL = importParams.ServerAddress;

            // Without options, the server project name and the user's projects path are used. With
            // options, ProjectName is taken from them, and ProjectPath falls back to the projects
            // path when it is null.
            string initialProjectName = importOptions == null ? importParams.ServerProjectInfo.Name : importOptions.ProjectName;
            string projectName = initialProjectName;
            string parentDir = importOptions == null ? UserApplicationData.Instance.ProjectsPath : (importOptions.ProjectPath ?? UserApplicationData.Instance.ProjectsPath);

            // The user's roles read further down come from this connect info, so it must be
            // created before the target languages are chosen.
            this.projectDocument.ProjectInfo.ServerProjectConnectInfo = new ProjectInfo.ServerProjectConnectInformation(
                importParams.ServerAddress, 
                importParams.ServerProjectInfo, 
                creator);

            this.projectDocument.ProjectInfo.CoreInfo.RecordDocumentVersionHistory = importParams.ServerProjectInfo.RecordDocumentVersionHistory;
            this.projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatching = importParams.ServerProjectInfo.StrictSubLangMatching;
            this.projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatchingLiveDocs = importParams.ServerProjectInfo.StrictSubLangMatchingLiveDocs;
            this.projectDocument.ProjectInfo.CoreInfo.StrictSubLangMatchingTM = importParams.ServerProjectInfo.StrictSubLangMatchingTM;

            // Appends an increasing counter, with no separator, until the directory is free. For
            // example, if "Alpha" and "Alpha1" already exist under parentDir, the loop tries
            // "Alpha1" and then "Alpha2", and settles on "Alpha2".
            int tryIndex = 1;
            while (Directory.Exists(Path.Combine(parentDir, projectName)))
            {
                projectName = string.Format("{0}{1}", initialProjectName, tryIndex++);
            }

            this.projectDocument.Name = projectName;
            this.projectDocument.Description = importParams.ServerProjectInfo.Description;

            // The project directory is built from the name just chosen, and the storage database
            // is created inside it.
            this.projectDocument.ProjectDirectory = Path.Combine(parentDir, projectDocument.Name);
            this.projectDocument.StorageService = SqlCeStorageService.CreateDatabase(this.projectDocument.ProjectDirectory, this.projectDocument.ProjectGuid, this.projectDocument.GetTranslationDocumentProjectContext());

            // The server info is read again after validation and must carry a non-empty UserSid. A
            // null info or an empty SID throws an ApplicationException whose message is a resource
            // key.
            ClientSessionManager.Instance.ValidateAndGetUserSession(importParams.ServerAddress, RemotingGuiBehavior.ShowMessageOnError, creator);
            var serverInfoWithUserData = ClientSessionManager.Instance.GetServerInfo(importParams.ServerAddress);

            if (serverInfoWithUserData == null || serverInfoWithUserData.UserSid == default(Guid))
            {
                throw new ApplicationException("Project.NoInfoOnDownloadedDoc");
            }

            userSid = serverInfoWithUserData.UserSid;

            // Project managers get every server target language. Other users get only the first
            // one, which is also the language that checkoutDocuments checks for afterwards.
            if (projectDocument.ProjectInfo.CoreInfo.TargetLangCodes.Count == 0)
            {
                if (ServerProjectRoleHelper.IsProjectManager(projectDocument.ProjectInfo.ServerProjectConnectInfo.UserRolesInOnlineProject))
                {
                    projectDocument.ProjectInfo.CoreInfo.TargetLangCodes.AddRange(importParams.ServerProjectInfo.TargetLangCodes);
                }
                else
                {
                    projectDocument.ProjectInfo.CoreInfo.TargetLangCodes.Add(importParams.ServerProjectInfo.TargetLangCodes[0]);
                }
            }

            // Read-only checkouts stay unconnected, and DoJob later clears their server connection
            // info as well.
            if (this.importOptions == null || !this.importOptions.ReadOnlyCheckOut)
            {
                this.projectDocument.ConnectProject(false);
            }

            // Missing TM metadata defaults and change tracking settings fall back to default
            // values, while a null weight config leaves the project's existing one in place.
            this.projectDocument.ProjectInfo.TMMetaDefaultValues = this.importParams.TMMetaDefaultValues ?? new TranslationMemory.Common.TMEntryMetadata();
            // Records when the server's resource list last changed, taken from the import
            // parameters.
            this.projectDocument.ProjectInfo.ServerProjectConnectInfo.ResourceListChangeServerTimestamp = new DateTime?(this.importParams.ResourceLastChangedServerTimestamp);
            this.projectDocument.ProjectInfo.ChangeTrackingSettings = this.importParams.ChangeTrackingSettings ?? ChangeTrackingDocumentSettings.Default;
            if (this.importParams.WeightConfig != null)
            {
                projectDocument.ProjectInfo.ProjectWeightConfig = this.importParams.WeightConfig;
            }
        }

        /// <summary>
        /// Downloads the project's documents by running a LocalCopySyncJob as an embedded,
        /// cancellable sub-job of this job, limited to fetching new documents. Warnings or
        /// exceptions in the sub-job mark this job with a warning. If documents were checked out
        /// but none of them uses the first server target language, that language is removed.
        /// Finally it sends a telemetry event.
        /// </summary>
        private void checkoutDocuments()
        {
            // Resource lists and heavy resources are handled by the helper stages after this step,
            // and project settings were already copied in prepareProjectDocument, so the sync job
            // only gets new documents.
            var syncJob = new LocalCopySyncJob(projectDocument)
            {
                SyncResourceList = false,
                AllowOfflineHeavyResourceSync = false, // We have just created the local copies
                GetNewDocuments = true,
                UploadOfflineChanges = false, // we should not have any
                PrintDetailedActions = false,
                SyncProjectSettings = false,
                ReadOnlyCheckOut = this.importOptions != null && this.importOptions.ReadOnlyCheckOut,
                TalkToServerUsingJobs = true
            };

            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, syncJob, canCancel: true);

            if (syncJob.JobInfo.HadException || syncJob.JobInfo.HasWarning)
            {
                //If the job ended with warnings we need to create a warning for the parent job too.
                //Otherwise the user would assume this project checkout was 100% successful when it's not.
                this.JobInfo.HasWarning = true;
            }

            // The language is removed only when some documents came down. For example, with server
            // languages de and fr and only fr documents, de is removed; with no documents at all,
            // the language list is left as it is.
            if (this.projectDocument.TranslationInfos.Count > 0)
            {
                var hasSelectedTargetLanguageCheckout = projectDocument.TranslationInfos.Any(d => d.TargetLangCode == importParams.ServerProjectInfo.TargetLangCodes[0]);

                if (!hasSelectedTargetLanguageCheckout)
                {
                    this.projectDocument.RemoveLanguage(importParams.ServerProjectInfo.TargetLangCodes[0]);
                }
            }

            // Telemetry failures are caught and logged as warnings, so they never fail the import.
            try
            {
                var serverInfo = ClientSessionManager.Instance.GetServerInfo(this.projectDocument.ServerURLForServerProject);
                // The project and the user are sent only as a hash of a string built from a fixed
                // prefix, the server project GUID and the user's SID.
                TelemetryLogger?.TrackEvent(new ForcedTranslationMemoryTermBaseOfflineSyncEvent()
                {
                    ClientVersion = ActivationHandler.GetMainProductVersion().ToString(),
                    IsOfflineTranslationMemoryTermBaseCheckoutRequested = importParams.ServerProjectInfo.CreateOfflineTMTBCopies.ToString(),
                    ProjectUserServerHash = HashHelper.ComputeHash($"local client/{this.projectDocument.ServerProjectGuid.Value}/{serverInfo.UserSid}"),
                    ServerVersion = serverInfo.ServerVersion.ToString()
                });
            }
            catch (Exception ex)
            {
                Log.WriteWarning("Failed to collect telemetry data on forced TM TB offline sync. " + ex.Message);
            }
        }
    }
}
