/*
 * Imports a zipped translation package into a local project. The single-path constructor builds a
 * new ProjectDocument from the parsed package metadata for the wizard. The other constructor wraps
 * an existing document with explicit import settings. BeginWizard drives the creation dialog,
 * cleans up after cancellation and records telemetry. ImportContents prepares the project folder
 * and storage, runs the job behind a progress form, and deletes newly created TMs and TBs on
 * cancel or failure. The protected overrides size the progress bar, wire up resource functions,
 * import documents and save, and LocalSdlTbResourceFunctions binds the term-base steps to the
 * project document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.ServerSelector;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common;
using RentaZo.Project.Dialogs.ProjectCreateForms;
using RentaZo.Project.ImportExport;
using RentaZo.Project.ImportExport.SDLPackage;
using RentaZo.Project.ImportExport.SDLPackage.Resources;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Project.PackageImport.Models.ImportSettings;
using RentaZo.Project.PackageImport.Models.ImportSettings.SDL;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Project.Telemetry;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Translation.Storage;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Microsoft.Extensions.DependencyInjection;
using BaseExceptionHandler = Bridarix.Utils.Application.ExceptionHandler;

namespace RentaZo.Project.LogicAndData.SDLPackage
{
    /// <summary>
    /// Local-computer variant of the package import controller; the project lives on disk under the
    /// user's projects path rather than on a server.
    /// </summary>
    public class LocalSDLPackageImportController : SDLPackageImportController<IGuiContextProgressForm>
    {
        /// <summary>
        /// Not readonly because BeginWizard sets it to null once the project has been closed after
        /// a successful import.
        /// </summary>
        private ProjectDocument projectDoc;
        /// <summary>
        /// Filled by ImportDocuments from the document import job's reports and passed to the
        /// report viewer in ImportContents.
        /// </summary>
        private ImportReport[] docImportReports;
        private readonly ProjectSDLPackageDetails packageDetails;
        /// <summary>
        /// Null when built through the wizard constructor; every use goes through ?. and falls back
        /// to the lists parsed from the package.
        /// </summary>
        private readonly SDLPackageImportSettings importSettings;

        public ProjectDocument ProjectDocument => projectDoc;
        
        /// <summary>
        /// Wizard path: the new project takes its name, source language and descriptive fields from
        /// the package, and its folder is derived from that name.
        /// </summary>
        public LocalSDLPackageImportController(string sdlppxPath)
            : base(sdlppxPath, false)
        {
            var parsedInfo = ParseZippedSdlProj(sdlppxPath);
            projectDoc = new ProjectDocument();
            projectDoc.Name = ProjectName;
            // The folder name is the project name itself, so two packages with the same project
            // name resolve to the same directory.
            projectDoc.ProjectDirectory = Path.Combine(RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProjectsPath, projectDoc.Name);
            projectDoc.ProjectInfo.CoreInfo.SourceLangCode = SourceLangCode;
            projectDoc.ProjectInfo.CoreInfo.Description = Description;
            projectDoc.ProjectInfo.CoreInfo.Domain = Domain;
            projectDoc.ProjectInfo.CoreInfo.Subject = Subject;
            projectDoc.ProjectInfo.CoreInfo.ClientID = ClientID;
            projectDoc.ProjectInfo.CoreInfo.SDLStudioPackageProject = true;
            // Keeps package-level data (task, deadline, assignees, customer) on the project;
            // FileCount is the number of source documents found in the package.
            packageDetails = new ProjectSDLPackageDetails
            {
                OriginalPackageGuid = parsedInfo.PackageGuid,
                PackageName = Path.GetFileNameWithoutExtension(parsedInfo.PackagePath),
                ProjectName = parsedInfo.ProjectName,
                Task = parsedInfo.Task,
                Deadline = parsedInfo.Deadline,
                AssignedBy = parsedInfo.AssignedBy,
                AssignedTo = parsedInfo.AssignedTo,
                Customer = parsedInfo.Customer,
                Comment = parsedInfo.Comment,
                FileCount = parsedInfo.SourceDocuments.Count()
            };
            projectDoc.AddProjectPackageDetails(packageDetails);
        }

        /// <summary>
        /// Path for importing into an existing project; the package is parsed from the path stored
        /// in the import settings.
        /// </summary>
        public LocalSDLPackageImportController(ProjectDocument projectDoc, ProjectSDLPackageDetails packageDetails, SDLPackageImportSettings importSettings) :
            base(importSettings.PackagePath, true)
        {
            ParseZippedSdlProj(SdlppxPath);
            this.projectDoc = projectDoc ?? throw new ArgumentNullException(nameof(projectDoc));
            this.packageDetails = packageDetails ?? throw new ArgumentNullException(nameof(packageDetails));
            this.importSettings = importSettings ?? throw new ArgumentNullException(nameof(importSettings));

            // A filter configuration is optional; without one, the converter config and metadata
            // from parsing are left as they are.
            if (importSettings.FilterConfiguration != null)
            {
                SetConfigAndImportMetaData(importSettings.FilterConfiguration.DocConverterConfiguration,
                    importSettings.FilterConfiguration.ImportMetaData);
            }

            // Importing into an existing project always brings in both TMs and TBs.
            ImportTM = true;
            ImportTBs = true;
        }

        /// <summary>
        /// Returns true and sets finalProjectPath only when the dialog finished without
        /// cancellation or exception; otherwise the partly built project is torn down and false, or
        /// the online-open result, is returned.
        /// </summary>
        public static bool BeginWizard(string sdlppxPath, out string finalProjectPath)
        {
            finalProjectPath = null;
            NewProjectForm customProjectCreateForm = null;
            try
            {
                customProjectCreateForm = new NewProjectForm();
                LocalSDLPackageImportController importLPImportCtrl = new LocalSDLPackageImportController(sdlppxPath);
                customProjectCreateForm.Initialize(importLPImportCtrl);
                var dialogResult = customProjectCreateForm.ShowDialog();
                // Covers three ways the import can fail to complete: the dialog was cancelled, the
                // job was cancelled, or the job recorded an exception.
                if (dialogResult == DialogResult.Cancel || importLPImportCtrl.JobInfo.IsCancelled || importLPImportCtrl.JobInfo.HadException)
                {
                    ProjectDocument doc = importLPImportCtrl.projectDoc;
                    // The document is closed only when global settings were inherited, which is
                    // the state in which it was actually opened.
                    if (doc.InheritGlobalSettingsCalled)
                    {
                        doc.OnCloseDocument();
                    }
                    // Removes the half-created project folder so a later attempt starts clean.
                    if (!string.IsNullOrEmpty(doc.ProjectDirectory) && Directory.Exists(doc.ProjectDirectory))
                    {
                        doc.OnCleanup(doc.ProjectDirectory);
                    }

                    // The user chose to create the project online instead: the first recent server
                    // that is not the local computer is used, which may be null if none exists.
                    if (customProjectCreateForm.CreateOnlineProjectInstead)
                    {
                        var serverSelectorConfig = new ServerSelectorConfig(true, true, false);
                        var serverList = RecentServerManager.Instance.GetServerList(serverSelectorConfig);
                        var serverUri = serverList
                            .Where(s => !Defines.IsMyComputerUrl(s))
                            .FirstOrDefault();
                        return FileOpenHandler.OpenPackage(sdlppxPath, serverUri);
                    }

                    return false;
                }

                // Telemetry is sent only for projects that were actually created from a package.
                IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider
                    .GetService<IRentazoTelemetryLogger>();
                telemetryLogger.TrackEvent(CreateProjectEvent.FromProjectInfo(
                    importLPImportCtrl.projectDoc.ProjectInfo, CreateProjectEvent.ProjectCreationType.SdlPackage));

                // The project path must be read before the document is closed and the field
                // cleared.
                finalProjectPath = importLPImportCtrl.projectDoc.GetProjectFilePath();
                importLPImportCtrl.projectDoc.OnCloseDocument();
                importLPImportCtrl.projectDoc = null;
            }
            catch (OnlyUnknownTargetLanguagesException opnlueX)
            {
                // Raised when none of the package's target languages are recognised; the user sees
                // a dedicated warning and no project is created.
                OnlyUnknownTargetLanguagesWarningView uknTargLangsMsg = new OnlyUnknownTargetLanguagesWarningView(opnlueX.Message);
                uknTargLangsMsg.ShowDialog();
                return false;
            }
            catch (Exception ex)
            {
                ((BaseExceptionHandler)ExceptionHandler.Instance).ProcessException(ex, true);
                return false;
            }
            finally
            {
                // Runs on every exit path, including the early returns inside try.
                if (customProjectCreateForm != null)
                    customProjectCreateForm.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Progress steps are one for documents plus one per TM and one per TB being imported; for
        /// example, two TMs and one TB with both flags on give MaxGlobalProgress = 4.
        /// </summary>
        protected override void PreparationBeforePackageImport()
        {
            // Progress bar
            int numTM = ImportTM ? (importSettings?.TranslationMemories.Count ?? translationMemories.Count) : 0;
            // Explicit import settings take precedence over the TB list parsed from the package.
            int numTB = ImportTBs ? (importSettings?.TermBases.Count ?? termBases.Count) : 0;
            JobInfo.MaxGlobalProgress = 1 + numTM + numTB;
            InitializeResourceFunctions();
        }

        /// <summary>
        /// Builds the LQA, TM and TB helpers over the same project document and JobInfo, so
        /// progress and logging go to a single job.
        /// </summary>
        private void InitializeResourceFunctions()
        {
            var lqaResourceFunctions = new LocalSdlLqaResourceFunctions(projectDoc, JobInfo, TQAInfo,
                importIntoExistingProject);
            var projectMetadata = new ProjectMetadataInformation(Description, Domain, ClientID, ProjectID, Subject);
            var tmResourceFunctions = new LocalSdlTmResourceFunctions(projectDoc, importSettings, JobInfo,
                projectMetadata, translationMemories, importedTMs, importIntoExistingProject, primaryTMs);
            var tbResourceFunctions = new LocalSdlTbResourceFunctions(projectDoc, importSettings, JobInfo, importedTBs,
                termBases);
            SetResourceFunctions(lqaResourceFunctions, tbResourceFunctions, tmResourceFunctions);
        }

        protected override void SaveChangesAfterPackageImport()
        {
            projectDoc.AutoSave();
        }

        /// <summary>
        /// Requires Config to be set beforehand. It returns true even when the job is cancelled or
        /// fails; callers detect those cases through JobInfo.
        /// </summary>
        public bool ImportContents(Form ownerForm)
        {
            if (Config == null)
            {
                throw new ArgumentNullException("config");
            }

            // Prepare projects dir if necessary
            if (!Directory.Exists(projectDoc.ProjectDirectory))
            {
                // The directory must exist before the SQL CE database is created inside it.
                Directory.CreateDirectory(projectDoc.ProjectDirectory);
            }

            // Create document store
            if (projectDoc.StorageService == null)
            {
                // The store is created only once; on a repeated call the existing service is
                // reused.
                projectDoc.StorageService = SqlCeStorageService.CreateDatabase(projectDoc.ProjectDirectory,
                    projectDoc.ProjectGuid, projectDoc.GetTranslationDocumentProjectContext());
            }

            projectDoc.blockSaving = false; // We need this, so that AutoSave() will do the memory saving in the LH3 files we don't have in this process
            projectDoc.AutoSave();

            // Blocks until the progress form closes, so the JobInfo flags read below reflect the
            // finished job.
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm);
            if (JobInfo.HadException)
            {
                ((BaseExceptionHandler)ExceptionHandler.Instance).ProcessException(jobInfo.Exception, true);
            }
            ImportReportHandler.ShowImportReport(docImportReports, ownerForm);

            // kill new resources if the user cancelled
            if (JobInfo.IsCancelled || JobInfo.HadException)
            {
                foreach (var tmgi in importedTMs) TMFunctions.UnregisterAndDeleteLocal(tmgi.Guid, true, true);
                foreach (var tbgi in importedTBs) TBFunctions.UnregisterAndDeleteLocal(tbgi.Guid, true);
            }

            return true;
        }

        /// <summary>
        /// Runs the embedded document import job, then copies the package's .sdlproj file into each
        /// document's storage folder as sdlstudioproject.dat.
        /// </summary>
        protected override bool ImportDocuments(string tempFolder, LQAModel lqaModel)
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.ImportDoc"));

            // An empty package only produces a warning; the import still goes on to set up the
            // project.
            if (languageFiles.Count == 0)
            {
                JobInfo.LogWarningLocalized(default(ExceptionMessageSources), "SdlPackageImport.JobInfo.NoImportDocs");
            }

            // Call the onCreate function
            projectDoc.AutomatedActionManager.Initialize(projectDoc);

            // Call the job that imports the translationdocuments
            var importDocJob = new LocalSDLPackageDocumentImportJob(projectDoc, SdlppxPath, tempFolder);
            // packageDetails?.PackageId passes null when no details are set.
            importDocJob.Prepare(languageFiles, sourceDocuments, Config, ImportMetaData, packageDetails?.PackageId, lqaModel);
            // Waits for the embedded job to finish, so its reports and cancellation state are
            // final when read below.
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importDocJob, true, false, false);
            docImportReports = importDocJob.Reports;
            // Accounts for the single document step reserved in PreparationBeforePackageImport.
            JobInfo.CurrentGlobalProgress++;

            // On cancellation the .sdlproj copies are skipped and false is returned.
            if (importDocJob.JobInfo.IsCancelled)
            {
                return false;
            }

            // Expects at least one .sdlproj in the extracted folder; if there are several, the
            // first returned is used.
            var sdlInfoFile = Directory.GetFiles(tempFolder, "*.sdlproj")[0];
            foreach (var tdoci in projectDoc.TranslationInfos)
            {
                string sdlstudioDataFilePath = Path.Combine(tdoci.DocumentInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory), "sdlstudioproject.dat");
                // File.Copy is called without overwrite, so documents that already hold the file
                // keep it and no exception is raised.
                if (!File.Exists(sdlstudioDataFilePath))
                {
                    File.Copy(sdlInfoFile, sdlstudioDataFilePath);
                }
            }

            return true;
        }

        protected override ProjectTemplateFilterConfigHelperBase GetProjectTemplateFilterConfigHelper(
            List<TemplateFilterConfigResourceInfo> filterConfigurations)
        {
            // Template-based filter configuration is not available for local package imports.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Term-base hooks for a local project: TBs are created and registered locally, and project
    /// membership is written into projectDoc.TBProjectInfos.
    /// </summary>
    internal class LocalSdlTbResourceFunctions : SdlTbResourceFunctions
    {
        private readonly ProjectDocument projectDoc;
        private readonly SDLPackageImportSettings importSettings;

        public LocalSdlTbResourceFunctions(ProjectDocument projectDoc, SDLPackageImportSettings importSettings,
            JobInfo jobInfo, List<TBGlobalInfo> importedTBs, HashSet<string> termBases)
            : base(jobInfo, importedTBs, termBases)
        {
            this.projectDoc = projectDoc;
            this.importSettings = importSettings;
        }

        protected override void ImportTermBaseEntries(string path, TBGlobalInfo tbGlobalInfo, List<Languages.Language> tbLangs)
        {
            // Forwards to the base entry import unchanged.
            base.ImportTBEntries(path, tbGlobalInfo, tbLangs);
        }

        protected override List<HeavyResourceInfo> GetServerProjectTermBases()
        {
            // A local project has no server term bases, so the list is empty.
            return new List<HeavyResourceInfo>();
        }

        protected override HashSet<string> GetTermBasesToImport()
        {
            // With settings, only the paths the user selected are imported; otherwise every term
            // base parsed from the package is imported.
            return importSettings?.TermBases.Select(x => x.ImportPath).ToHashSet() ?? base.TermBases;
        }

        protected override Dictionary<string, HashSet<Guid>> GetProjectTermBases(List<HeavyResourceInfo> tbList)
        {
            // Maps each target language to the GUIDs of the project TBs for it; for example, TBs
            // g1 and g2 for de and g3 for fr give { de: {g1, g2}, fr: {g3} }.
            return projectDoc.TBProjectInfos
                .OfType<TBProjectInfo>()
                .GroupBy(tb => tb.TargetLanguage)
                .ToDictionary(x => x.Key,
                    x => x.Select(tb => tb.Guid).ToHashSet());
        }

        protected override HashSet<string> GetProjectLanguages()
        {
            // A HashSet, so a target language equal to the source language is not added twice.
            var languages = new HashSet<string>
            {
                projectDoc.SourceLangCode
            };
            foreach (string targetLangCode in projectDoc.TargetLangCodes)
            {
                languages.Add(targetLangCode);
            }

            return languages;
        }

        protected override TBGlobalInfo GetTBGlobalInfo(Guid tbGuid)
        {
            // The second argument of GetInfo is passed as true.
            return TBFunctions.Registry.GetInfo(tbGuid, true);
        }

        protected override void DeleteTBGlobalInfo(Guid tbGuid)
        {
            TBFunctions.UnregisterAndDeleteLocal(tbGuid, true);
        }

        protected override void UpdateTBGlobalInfo(TBGlobalInfo tbGlobalInfo)
        {
            TBFunctions.UpdateProperties(tbGlobalInfo);
        }

        /// <summary>
        /// Returns the user's chosen target TB and its add-missing-languages flag, or (null, false)
        /// when there are no settings or no entry matches tbFile.
        /// </summary>
        protected override (Guid?, bool) GetFirstTermBaseToImportInto(string tbFile)
        {
            // User can only select a single termbase when importing a SDL Package.
            TargetTB tb = importSettings?.TermBases.FirstOrDefault(x => x.ImportPath == tbFile)?.Target;
            if (tb == null)
            {
                return (null, false);
            }
            return (tb.Guid, tb.AddMissingLanguages);
        }

        protected override void AddTermBaseToProjectsTermBaseCollection(
            Dictionary<string, HashSet<Guid>> projectTBs,
            List<HeavyResourceInfo> tbList,
            TBGlobalInfo tbGlobalInfo)
        {
            // Attaches the TB once per target language. projectTBs is updated in step with
            // TBProjectInfos, so later calls within the same import do not add duplicates.
            foreach (string targetLanguageCode in projectDoc.TargetLangCodes)
            {
                // Add to project tb info
                if (projectTBs.TryGetValue(targetLanguageCode, out HashSet<Guid> guidsInProject))
                {
                    if (!guidsInProject.Contains(tbGlobalInfo.Guid))
                    {
                        // if the term base is not in the project yet, add it
                        projectDoc.TBProjectInfos.Add(TBProjectInfo.CreateNewBasedOnGlobalInfo(null, null, tbGlobalInfo, targetLanguageCode));
                        guidsInProject?.Add(tbGlobalInfo.Guid);
                    }
                }
                else
                {
                    projectTBs.Add(targetLanguageCode, new HashSet<Guid> { tbGlobalInfo.Guid });
                    projectDoc.TBProjectInfos.Add(TBProjectInfo.CreateNewBasedOnGlobalInfo(null, null, tbGlobalInfo, targetLanguageCode));
                }
            }
        }

        /// <summary>
        /// Saving happens later in SaveChangesAfterPackageImport through projectDoc.AutoSave.
        /// </summary>
        protected override void SaveChangesAfterTermBaseImport(HeavyResourceInfo[] tbList)
        {
            // Save handled in package importer
        }

        protected override Guid GetTbGlobalInfoGuid(TBGlobalInfo tbgi)
        {
            // Creates a local TB from the global info and returns the new TB's GUID.
            return TBFunctions.CreateLocal(tbgi).Guid;
        }

        protected override TBGlobalInfo CreateTB(string tbName, List<Languages.Language> tbLangs)
        {
            // New TBs are local resources placed in the application's configured TB folder; an
            // empty string is passed as the last argument.
            return CreateTB(tbName, tbLangs, ResourceType.ttLocal, RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TBPath, string.Empty);
        }

        protected override Termbase.Common.IBuildSession GetTbBuildSession(Guid tbGuid)
        {
            // The build session is tagged as a project resource.
            return TBFunctions.GetTB(tbGuid).GetBuildSession(LifecycleManagedResourceTag.ProjectResource);
        }
    }
}
