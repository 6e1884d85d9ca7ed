/*
 * Imports a package into a new server project through a wizard dialog, with ServerProjectBuilder
 * doing the server-side work. BeginWizard shows the dialog, and Initialize passes the chosen
 * settings to the builder. The overridden hooks create the project and its documents, create
 * termbases and translation memories through the builder, and import their content with remote
 * jobs. When the dialog closes, either Finish attaches the created resources and yields the
 * project guid, or Cleanup deletes them if the dialog or the job was cancelled or the job failed.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Project.LogicAndData.WorldserverPackage;
using RentaZo.Project.ServerProject;
using RentaZo.Project.ServerProject.PublishProject;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.Import;
using RentaZo.TranslationMemory.Import;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject.WorldserverPackage
{
    /// <summary>
    /// used to import worldServer packages to the server
    /// </summary>
    public class WorldserverPackageServerImportController : WorldserverPackageImportControllerBase
    {
        /// <summary>
        /// Shared by every hook, so all created resources are recorded in one place for Finish or
        /// Cleanup.
        /// </summary>
        private readonly ServerProjectBuilder ProjectBuilder;
        public readonly string ServerAddress;

        public WorldserverPackageServerImportController(string packageFilePath, string serverAddress)
            : base(packageFilePath, serverAddress)
        {
            ServerAddress = serverAddress;
            ProjectBuilder = new ServerProjectBuilder(ServerAddress);
        }

        /// <summary>
        /// Returns true with the new project id only after Finish succeeds. On cancel or failure,
        /// the created resources are deleted; if the user chose a local project instead, the
        /// package is opened locally and isPackageOpened is set. Exceptions go to the exception
        /// handler and yield false, with projectId left empty.
        /// </summary>
        public static bool BeginWizard(string sdlppxPath, string serverAddress, out Guid projectId, ref bool isPackageOpened)
        {
            projectId = Guid.Empty;
            var controller = new WorldserverPackageServerImportController(sdlppxPath, serverAddress);
            using (PublishProjectForm publishProjectForm = new PublishProjectForm(controller))
            {
                try
                {
                    if (publishProjectForm.ShowDialog() == DialogResult.Cancel || controller.JobInfo.IsCancelled || controller.JobInfo.HadException)
                    {
                        // Cleanup runs before the local fallback, so nothing this controller
                        // created on the server is left behind.
                        controller.ProjectBuilder.Cleanup();
                        if (publishProjectForm.CreateLocalProjectInstead)
                        {
                            isPackageOpened = true;
                            return FileOpenHandler.OpenPackage(sdlppxPath, "local client");
                        }

                        return false;
                    }
                    projectId = controller.ProjectBuilder.Finish();
                    return true;
                }
                catch (Exception exception)
                {
                    ExceptionHandler.Instance.ProcessException(exception, true);
                    return false;
                }
            }
        }

        public void Initialize(
            string projectName,
            bool disableMTPlugins,
            bool disableLocalCopyMTChange,
            bool disableTBPlugins,
            bool disableTMPlugins,
            bool preventDeliveryOnQAError,
            bool enableCommunication,
            bool projectAllowPackageCreation,
            bool projectAllowOverlappingWorkflow,
            bool projectCanSplitJoin,
            bool projectIncludeSkeleton,
            bool projectIncludePreview,
            bool createOfflineTBTBCheckout,
            bool checkoutIsDisabled,
            bool sourceEditingAllowed,
            bool segmentLockingAllowed,
            PackageResourceIncludeTypes packageResourceIncludeTypes,
            ChangeTrackingDocumentSettings changeTrackingSettings)
        {
            // The project gets the package's single source and target language, and its
            // description, project id, client id, domain and subject are left empty. The single
            // target matters because Finish requires exactly one.
            ProjectBuilder.Set(projectName, PackageInfo.SourceLangCode, new string[] { PackageInfo.TargetLangCode },
                               "", "", "", "", "", disableMTPlugins, disableLocalCopyMTChange, disableTBPlugins,
                               disableTMPlugins, preventDeliveryOnQAError, enableCommunication, projectAllowPackageCreation, projectAllowOverlappingWorkflow,
                               projectCanSplitJoin, projectIncludeSkeleton, projectIncludePreview, createOfflineTBTBCheckout,
                               checkoutIsDisabled, sourceEditingAllowed,
                               segmentLockingAllowed, packageResourceIncludeTypes, changeTrackingSettings);
        }

        protected override void importDocuments()
        {
            // The project is created first, so ProjectInfo carries the server's project guid for
            // the document job.
            ProjectBuilder.CreateProject(this);

            string tempFolder;
            using (TempPathHelper.GetTempFolderForScope(out tempFolder))
            {
                // The document job works in a temporary folder that is deleted when this scope
                // ends, after the job has finished.
                var job = new WorldserverDocumentsServerImportJob(
                    ProjectBuilder.ProjectInfo,
                    tempFolder, ServerAddress);

                job.Prepare(FilterConfig, ImportMetaData, PackagePath);

                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, job, true, false, false);
                // The reports are read after the job has finished running.
                DocumentImportReports = job.Reports;
            }
        }

        protected override void importTBX(string filePath)
        {
            var remoteTBInfo = getTBInfo(ResourceType.Termbase, filePath, ServerAddress);

            // CreateTB sets the guid, and may change the name, on the same object the importer
            // then receives, so the entries go to the newly created termbase.
            ProjectBuilder.CreateTB(remoteTBInfo);
            var options = new TBXImportOptions();
            // Unknown entry-level metadata is kept as notes, and validation is skipped for this
            // import.
            var importer = new RemoteTBXImportJob(remoteTBInfo, options, filePath, ServerAddress)
            {
                SaveUnknownEntryLevelMetasAsNotes = true,
                SuppressValidation = true
            };

            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importer, true, false, false);
        }

        protected override JobBaseWithExecutionContext<IGuiContextProgressForm> createTMImporter(TMGlobalInfo tmGlobalInfo, TMTmxParser iTMImporter)
        {
            return new RemoteTMImporter(tmGlobalInfo, null, iTMImporter);
        }

        protected override TMGlobalInfo createTM(TMGlobalInfo tmGlobalInfo,TMMetaScheme tmScheme,bool assureUniqueName)
        {
            // Creating the TM through the builder records it, so Finish attaches it or Cleanup
            // deletes it.
            return ProjectBuilder.CreateTM(tmGlobalInfo, tmScheme,assureUniqueName);
        }

        protected override void unregisterTMWithNoEntries(TMGlobalInfo tmGlobalInfo)
        {
            // Deletes the empty TM on the server and drops it from the builder's records, so
            // Finish does not attach it.
            ProjectBuilder.UnregisterTM(tmGlobalInfo);
        }

        protected override void setTMReadonly(TMGlobalInfo tmGlobalInfo)
        {
            // This sets ReadOnly to true before pushing the properties to the server.
            tmGlobalInfo.ReadOnly = true;
            TMFunctions.UpdateRemoteProperties(ServerAddress, tmGlobalInfo.Guid, tmGlobalInfo);
        }
    }
}
