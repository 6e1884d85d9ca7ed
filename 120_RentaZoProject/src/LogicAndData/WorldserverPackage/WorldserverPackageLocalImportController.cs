/*
 * Imports a package into a new project on the local computer, built through LocalProjectBuilder.
 * BeginWizard creates the controller and shows the new-project wizard, which runs the base class's
 * DoJob. DoJob in turn calls the overrides here, so documents, termbases and TMs all end up in the
 * shared ProjectBuilder. BeginWizard then either finishes the project or cleans it up, depending
 * on how the wizard ended.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.ServerSelector;
using RentaZo.Project.Dialogs.ProjectCreateForms;
using RentaZo.Project.Telemetry;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.Import;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.Import;
using RentaZo.TranslationMemory.Import;
using Microsoft.Extensions.DependencyInjection;
using UserSettings = RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.LogicAndData.WorldserverPackage {
    public class WorldserverPackageLocalImportController : WorldserverPackageImportControllerBase {
        public readonly LocalProjectBuilder ProjectBuilder;

        /// <summary>
        /// Passes "local client" so that the base class chooses local TM types. The project name
        /// and folder under the user's projects path are prefilled from the package, and so is the
        /// source language.
        /// </summary>
        public WorldserverPackageLocalImportController(string packageFilePath)
            : base(packageFilePath, "local client") {
            ProjectBuilder = new LocalProjectBuilder();
            // A name that is empty or only dots gives no folder of its own: the wizard's first page
            // asks for the name then.
            if (PackageInfo.ProjectName.Trim(' ', '.').Length > 0) {
                ProjectBuilder.ProjectDocument.Name = PackageInfo.ProjectName;
                ProjectBuilder.ProjectDocument.ProjectDirectory = Path.Combine(UserSettings.UserApplicationData.Instance.ProjectsPath, ProjectBuilder.ProjectDocument.Name);
            }
            ProjectBuilder.ProjectDocument.ProjectInfo.CoreInfo.SourceLangCode = PackageInfo.SourceLangCode;
        }

        /// <summary>
        /// Returns true with the project path when the wizard completes. After a cancel, a
        /// cancelled job or a failed job, the half-built project is cleaned up and false is
        /// returned. The exception is when the user chose an online project instead: the package is
        /// then opened with the first recent server that is not the local computer, and that call's
        /// result is returned. Any exception is shown to the user and gives false.
        /// </summary>
        public static bool BeginWizard(string sdlppxPath, out string finalProjectPath) {
            finalProjectPath = null;
            using (NewProjectForm dialog = new NewProjectForm()) {
                WorldserverPackageLocalImportController controller;
                try {
                    controller = new WorldserverPackageLocalImportController(sdlppxPath);
                    dialog.Initialize(controller);
                    if (dialog.ShowDialog() == DialogResult.Cancel || controller.JobInfo.IsCancelled || controller.JobInfo.HadException) {
                        controller.ProjectBuilder.Cleanup();

                        // switch to online project upload
                        if (dialog.CreateOnlineProjectInstead) {
                            ServerSelectorConfig config = new ServerSelectorConfig(true, true, false, "");
                            string firstServer = RecentServerManager.Instance.GetServerList(config).Where(s => !Defines.IsMyComputerUrl(s)).FirstOrDefault();
                            return FileOpenHandler.OpenPackage(sdlppxPath, firstServer);
                        }

                        return false;
                    }
                    // Telemetry
                    var logger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
                    logger.TrackEvent(CreateProjectEvent.FromProjectInfo(
                        info: controller.ProjectBuilder.ProjectDocument.ProjectInfo,
                        type: CreateProjectEvent.ProjectCreationType.WorldserverPackage));

                    // Reached only after the wizard closed without cancel, cancellation or
                    // exception; Finish supplies the path handed back to the caller.
                    finalProjectPath = controller.ProjectBuilder.Finish();
                } catch (Exception e) {
                    ExceptionHandler.Instance.ProcessException(e, true);
                    return false;
                }
            }
            return true;
        }

        protected override void importDocuments() {
            // Project information must be complete before the document job is built. The job then
            // runs embedded in this job, and its reports become DocumentImportReports.
            ProjectBuilder.PrepareAfterAlInformationSet();
            var importJob = new WorldserverDocumentsLocalImportJob(ProjectBuilder.ProjectDocument);
            importJob.Prepare(this.FilterConfig, this.ImportMetaData, base.PackagePath);
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importJob, true, false, false);
            DocumentImportReports = importJob.Reports;
        }

        protected override void importTBX(string filePath) {
            var tbGlobalInfo = getTBInfo(ResourceType.Local, filePath, null);
            // CreateTB may return changed settings, so its result is the one passed to the TBX
            // import job.
            tbGlobalInfo = ProjectBuilder.CreateTB(tbGlobalInfo, true, true);
            var options = new TBXImportOptions();
            var importJob = new TBXLocalImporterJob(tbGlobalInfo, options, filePath) {
                SaveUnknownEntryLevelMetasAsNotes = true,
                SuppressValidation = true
            };
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importJob, true, false, false);
        }

        protected override JobBaseWithExecutionContext<IGuiContextProgressForm> createTMImporter(TMGlobalInfo tmGlobalInfo, TMTmxParser iTMImporter) {
            return new LocalTMImporter(tmGlobalInfo, (string)null, iTMImporter);
        }

        protected override TMGlobalInfo createTM(TMGlobalInfo tmGlobalInfo, TMMetaScheme tmScheme, bool assureUniqueName) {
            return ProjectBuilder.CreateTM(tmGlobalInfo, tmScheme, assureUniqueName, true);
        }

        protected override void unregisterTMWithNoEntries(TMGlobalInfo tmGlobalInfo) {
            ProjectBuilder.UnregisterTM(tmGlobalInfo);
        }

        /// <summary>
        /// Sets the flag on the settings and then writes them back to the local TM store, which is
        /// what makes read-only take effect.
        /// </summary>
        protected override void setTMReadonly(TMGlobalInfo tmGlobalInfo) {
            tmGlobalInfo.ReadOnly = true;
            TMFunctions.UpdateLocal(tmGlobalInfo);
        }
    }
}
