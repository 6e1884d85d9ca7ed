using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.HandoffDelivery;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource.ImportHandlers;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportHandlers;
using RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase;
using RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers;
using RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory;
using RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;
using RentaZo.Project.ImportExport;
using RentaZo.Project.Logic.Telemetry;
using RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters;
using RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters.Termbase;
using RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters.TranslationMemory;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Project.LogicAndData.ResourceImporters.LightResource;
using RentaZo.Project.LogicAndData.ResourceImporters.LiveDocs;
using RentaZo.Project.PackageImport.Models.ImportSettings.Handoff;
using RentaZo.TranslationEnvironment;
using RentaZo.Translation.Storage;
using Bridarix.Utils;
using Bridarix.Utils.Utils;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>
    /// Imports a handoff package (.mqout): either into a new local project made from the package,
    /// into the open project (update packages), or into a chosen existing project (package import
    /// wizard). The package's documents are added or replaced, its TMs, termbases, LiveDocs and
    /// light resources go through the handoff resource importers, and the documents the package
    /// lists for removal are removed.
    /// </summary>
    public class HandoffImportController : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        private const string PackageInfoEntryName = "HandoffPackageInfo.xml";

        protected IParentForm ownerForm;
        protected string newProjectDirectory;
        protected string newProjectName;
        protected string projectServerUrl;
        protected string packagePath;
        /// <summary>The file of the project that was created; null when an existing one was updated.</summary>
        protected string projectFilePath;
        protected bool updateExistingProject;
        protected bool hadError;
        protected RentaZo.Project.HandoffDelivery.HandoffPackageInfo packageInfo;
        protected ProjectDocument projectDoc;
        /// <summary>Documents imported from the current package.</summary>
        protected List<Guid> processedDocumentGuids = new List<Guid>();
        protected FileStream inputFileStream;
        protected Guid newProjectId;

        private readonly HandoffPackageImportSettings importSettings;
        private int documentCountInPackage;
        private int projectDocumentCountBeforeImport;

        /// <summary>
        /// True when the package goes into an existing project chosen in the package import wizard
        /// (only the resources picked there are imported).
        /// </summary>
        protected bool ImportIntoExistingProject => importSettings != null;

        public HandoffImportController()
        {
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("HandoffImportController.Description");
        }

        public HandoffImportController(RentaZo.Project.HandoffDelivery.HandoffPackageInfo packageInfo, string packagePath, IParentForm ownerForm)
            : this()
        {
            this.packageInfo = packageInfo ?? throw new ArgumentNullException(nameof(packageInfo));
            this.packagePath = packagePath ?? throw new ArgumentNullException(nameof(packagePath));
            this.ownerForm = ownerForm;
        }

        public HandoffImportController(RentaZo.Project.HandoffDelivery.HandoffPackageInfo packageInfo, ProjectDocument projectDoc, ProjectHandoffPackageDetails packageDetails, HandoffPackageImportSettings importSettings, IParentForm parentForm)
            : this(packageInfo, importSettings?.PackagePath, parentForm)
        {
            this.projectDoc = projectDoc ?? throw new ArgumentNullException(nameof(projectDoc));
            this.importSettings = importSettings;
            this.updateExistingProject = true;
        }

        /// <summary>
        /// Imports the package file at <paramref name="path"/>; a package made from a server
        /// project goes through the server handoff import. Returns the project file path, or null
        /// if nothing was imported.
        /// </summary>
        public static string Execute(string path, IParentForm owner, bool updateOpenProject)
        {
            RentaZo.Project.HandoffDelivery.HandoffPackageInfo info = readPackageInfo(path);
            HandoffImportController controller = info.ServerHandoffPackageInfo != null
                ? new ServerHandoffImportController(info, path, owner)
                : new HandoffImportController(info, path, owner);
            return controller.Execute(updateOpenProject);
        }

        public static HandoffImportController CreateControllerForExistingProject(RentaZo.Project.HandoffDelivery.HandoffPackageInfo packageInfo, ProjectDocument projectDoc, ProjectHandoffPackageDetails packageDetails, HandoffPackageImportSettings importSettings, IParentForm parentForm)
        {
            if (packageInfo == null)
                throw new ArgumentNullException(nameof(packageInfo));
            if (packageInfo.ServerHandoffPackageInfo != null)
                return new ServerHandoffImportController(packageInfo, projectDoc, packageDetails, importSettings, parentForm);
            return new HandoffImportController(packageInfo, projectDoc, packageDetails, importSettings, parentForm);
        }

        public virtual string Execute(bool updateOpenProject = false)
        {
            updateExistingProject = updateOpenProject;

            // A new project needs a name and folder before the job starts.
            if (!updateExistingProject && !CheckExistingProjects())
            {
                return null;
            }

            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm?.AsForm());

            if (hadError || JobInfo.IsCancelled)
            {
                return null;
            }

            if (projectFilePath != null)
            {
                TrackHandoffPackageImportedEvent();
                return projectFilePath;
            }
            if (projectDoc != null)
            {
                TrackHandoffPackageImportedEvent();
                return projectDoc.GetProjectFilePath();
            }
            return null;
        }

        /// <summary>
        /// For a new project: refuses a package whose master project and handoff version were
        /// already imported into a registered project (the user is told), and works out the new
        /// project's name (the master project's name, made unique among registered projects) and
        /// folder (under the projects folder), unless the caller has set them.
        /// </summary>
        protected bool CheckExistingProjects()
        {
            // The registry has no handoff version, so it is read from the project file of each
            // project made from the same master project.
            ProjectAdminInfoBlock alreadyImported = ProjectRegisty.projectList.FirstOrDefault(p =>
                p.CoreInfo.MasterProjectGuid == packageInfo.MasterProjectGuid
                && p.CoreInfo.HandoffRole == packageInfo.HandoffRoleEx
                && File.Exists(ProjectDocument.GetProjectFilePath(p.ProjectFolderFullPath))
                && ProjectDocument.LoadProjectInfo(ProjectDocument.GetProjectFilePath(p.ProjectFolderFullPath)).CoreInfo.HandoffVersion == packageInfo.HandoffVersion);
            if (alreadyImported != null)
            {
                MessageBoxEx.ShowFromUIThread(
                    string.Format(RentaZoResourceManager.Instance.GetString("HandoffImportController.PackageAlreadyImported"), alreadyImported.CoreInfo.Name),
                    AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (string.IsNullOrEmpty(newProjectName))
            {
                string baseName = packageInfo.MasterProjectName;
                string name = baseName;
                int counter = 1;
                while (ProjectRegisty.projectList.Any(p => string.Equals(p.CoreInfo.Name, name, StringComparison.InvariantCultureIgnoreCase))
                       || Directory.Exists(Path.Combine(UserApplicationData.Instance.ProjectsPath, name)))
                {
                    name = string.Format("{0} ({1})", baseName, counter++);
                }
                newProjectName = name;
            }
            if (string.IsNullOrEmpty(newProjectDirectory))
            {
                newProjectDirectory = Path.Combine(UserApplicationData.Instance.ProjectsPath, newProjectName);
            }
            return true;
        }

        protected void TrackHandoffPackageImportedEvent()
        {
            var telemetry = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
            if (telemetry == null)
                return;

            ProjectDocument project = projectDoc;
            telemetry.TrackEvent(new HandoffPackageImportedEvent
            {
                HandoffPackageImportType = projectFilePath != null ? HandoffPackageImportType.ImportPackageIntoNewProject : HandoffPackageImportType.ImportPackageIntoExistingProject,
                ProjectGuid = projectFilePath != null ? newProjectId : (project != null ? project.ProjectGuid : Guid.Empty),
                PackageGuid = packageInfo.Id,
                IsUpdatePackage = packageInfo.UpdatePackage,
                ProjectHasTranslatableFilesBeforePackageImport = projectDocumentCountBeforeImport > 0
            });
        }

        public override void DoJob()
        {
            JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("HandoffImportController.ImportingPackage"));
            JobInfo.LogInfo(CommonProgressTexts.Start);
            try
            {
                if (packageInfo == null)
                {
                    packageInfo = readPackageInfo(packagePath);
                }

                if (updateExistingProject)
                {
                    if (projectDoc == null)
                    {
                        projectDoc = ClientApplication.Instance.CurrentProjectDocument as ProjectDocument;
                    }
                    if (projectDoc == null)
                    {
                        throw new ApplicationException("There is no open project to update from the handoff package.");
                    }
                    // Only the project made from the same master project takes an update package.
                    if (!ImportIntoExistingProject && projectDoc.ProjectInfo.CoreInfo.MasterProjectGuid != packageInfo.MasterProjectGuid)
                    {
                        JobInfo.LogError(RentaZoResourceManager.Instance.GetString("HandoffImportController.WrongProject"));
                        hadError = true;
                        return;
                    }
                    if (!verifyBeforeUpdate())
                    {
                        JobInfo.IsCancelled = true;
                        return;
                    }
                }
                else
                {
                    createNewProject();
                }
                projectDocumentCountBeforeImport = projectDoc.TranslationInfos.Count;

                using (inputFileStream = new FileStream(packagePath, FileMode.Open, FileAccess.Read))
                {
                    var source = new HandoffPackageSource(inputFileStream);
                    importResources(source);
                    if (JobInfo.IsCancelled)
                        return;
                    importDocuments(source);
                    if (JobInfo.IsCancelled)
                        return;
                }
                inputFileStream = null;

                removeDocuments();
                processDocumentMetadataChanges();

                if (!ImportIntoExistingProject)
                {
                    projectDoc.ProjectInfo.CoreInfo.HandoffVersion = packageInfo.HandoffVersion;
                    projectDoc.ProjectInfo.CoreInfo.HandoffRole = packageInfo.HandoffRoleEx;
                }
                projectDoc.AutoSave();
                JobInfo.LogInfo(CommonProgressTexts.Finished);
            }
            catch
            {
                // The job executer reports the exception; Execute returns no path.
                hadError = true;
                throw;
            }
        }

        /// <summary>
        /// The workflow data a document from the package gets: the package's deadline and role.
        /// </summary>
        protected virtual WorkflowInfo getDocumentWorkflowInfo(Guid docGuid)
        {
            return new WorkflowInfo
            {
                Deadline = new TimeStamp(packageInfo.Deadline),
                Role = packageInfo.HandoffRoleEx
            };
        }

        /// <summary>
        /// A file package carries the workflow data of its documents only in the documents
        /// themselves, so nothing is left to update here.
        /// </summary>
        protected virtual void processDocumentMetadataChanges()
        {
        }

        /// <summary>Progress counts the package's documents imported so far.</summary>
        protected virtual void updateProgress()
        {
            JobInfo.MaxProgress = documentCountInPackage;
            JobInfo.CurrentProgress = processedDocumentGuids.Count;
        }

        /// <summary>
        /// Name a resource imported as new gets: the master project's name is dropped from its
        /// front, and a counter above 0 puts "[HO<i>n</i>] " before it.
        /// </summary>
        protected virtual string GetResourceNameIfNewImported(string originalNameOfResource, int uniqueNameCounter)
        {
            string resourceName = originalNameOfResource;
            if (resourceName != packageInfo.MasterProjectName && resourceName.StartsWith(packageInfo.MasterProjectName))
            {
                resourceName = resourceName.Substring(packageInfo.MasterProjectName.Length);
            }
            resourceName = resourceName.TrimStart(' ');

            string variablePart = uniqueNameCounter > 0 ? string.Format("[HO{0}] ", uniqueNameCounter) : "";
            return string.Format("{0}{1}", variablePart, resourceName);
        }

        /// <summary>
        /// Stores the imported document under its package guid; a document already in the project
        /// under that guid is replaced (it keeps its export path).
        /// </summary>
        protected virtual void processDocumentAddToProject(ImportTask importTask, Guid docGuid)
        {
            ProjectTranslationDocumentInfo old = projectDoc.TranslationInfos[docGuid];
            if (old != null && projectDoc.IsTranslationDocumentIncludedInView(docGuid))
            {
                foreach (ProjectTranslationDocumentInfo view in projectDoc.GetViewsOfTranslationDocument(docGuid))
                {
                    projectDoc.RemoveDocument(view);
                }
            }

            string lang = importTask.ImportOptions.TargetLangCodes[0];
            string documentsDir = Path.Combine(projectDoc.ProjectDirectory, "Documents");
            string storageDir = Path.GetFileName(DocumentInfo.GetRandomDocumentFolder(documentsDir));
            string exportPath = old != null ? old.ExportPath : importTask.GetExportPath(projectDoc.ProjectFolderExportPathRule, projectDoc, lang, null);
            DocumentInfo docInfo = importTask.CreateDocumentInfoWithGuid(0, lang, storageDir, exportPath, null, docGuid);

            WorkflowInfo workflowInfo = getDocumentWorkflowInfo(docGuid);
            var tdi = new ProjectTranslationDocumentInfo(docInfo, workflowInfo);
            string storagePath = docInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory);
            IOHelper.EnsureDirExists(storagePath);
            IOHelper.CopyContentOfFolder(importTask.StorageFolder, storagePath, false);
            var core = new RentaZo.Translation.TranslationDocumentCore(docInfo, importTask.Content.RowsAsReadOnly(), null) { FullSaveNeeded = true };
            projectDoc.StorageService.SaveDocumentAndAllInfos(core, workflowInfo, importTask.TagDefinition, importTask.ExternalPreviewInfo, LQAModel.GetDefaultEmptyModel(), null);
            if (old != null)
                projectDoc.TranslationInfos.Remove(old);
            projectDoc.TranslationInfos.Add(tdi);
        }

        /// <summary>Asked before an existing project is updated; false stops the import.</summary>
        protected virtual bool verifyBeforeUpdate()
        {
            return true;
        }

        private static RentaZo.Project.HandoffDelivery.HandoffPackageInfo readPackageInfo(string path)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                var source = new HandoffPackageSource(fs);
                var infoEntry = source.GetEntries(e => e.Name.Equals(PackageInfoEntryName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                if (infoEntry == null)
                {
                    throw new ApplicationException("Cannot find handoff package information file in package.");
                }
                return source.DeserializeFromXmlEntry<RentaZo.Project.HandoffDelivery.HandoffPackageInfo>(infoEntry.Name);
            }
        }

        /// <summary>
        /// Makes the local project the package is imported into: name, folder and languages from
        /// the package, bound to its master project (and to the server handoff, if any).
        /// </summary>
        private void createNewProject()
        {
            projectDoc = new ProjectDocument();
            projectDoc.Name = newProjectName;
            projectDoc.ProjectDirectory = newProjectDirectory;
            var core = projectDoc.ProjectInfo.CoreInfo;
            core.Name = newProjectName;
            core.SourceLangCode = packageInfo.SourceLangCode;
            core.TargetLangCodes = new List<string>(packageInfo.NewTargetLangCodes ?? new List<string>());
            core.Description = packageInfo.Description;
            core.Subject = packageInfo.Subject;
            core.Domain = packageInfo.Domain;
            core.ClientID = packageInfo.ClientID;
            core.ProjectID = packageInfo.ProjectID;
            core.MasterProjectGuid = packageInfo.MasterProjectGuid;
            core.MasterProjectName = packageInfo.MasterProjectName;
            core.Type = ProjectType.Handoff;
            core.HandoffRole = packageInfo.HandoffRoleEx;
            core.HandoffVersion = packageInfo.HandoffVersion;
            core.StrictSubLangMatching = packageInfo.StrictSubLangMatching;
            core.StrictSubLangMatchingTM = packageInfo.StrictSubLangMatchingTM;
            core.StrictSubLangMatchingLiveDocs = packageInfo.StrictSubLangMatchingLiveDocs;
            core.OmitHitsWithNoTargetTerm = packageInfo.OmitHitsWithNoTargetTerm;
            if (!string.IsNullOrEmpty(projectServerUrl))
            {
                core.ServerURL = projectServerUrl;
            }
            if (packageInfo.ServerHandoffPackageInfo != null)
            {
                projectDoc.ProjectInfo.ServerHandoffInfo = new ProjectInfo.ServerHandoffInformation(
                    packageInfo.ServerHandoffPackageInfo.HandoffStoryId,
                    packageInfo.ServerHandoffPackageInfo.HUID,
                    new LocalCopyCreator(packageInfo.UserName, packageInfo.ServerHandoffPackageInfo.UserOriginType));
            }

            // As for any new project: the folder, the user's global settings (translation
            // environments, default light resources), the database, then the project is registered
            // and its resource managers set up.
            projectDoc.InheritGlobalSettings();
            projectDoc.StorageService = SqlCeStorageService.CreateDatabase(projectDoc.ProjectDirectory, projectDoc.ProjectGuid, projectDoc.GetTranslationDocumentProjectContext());
            projectDoc.FinalizeProjectCreation(false);
            projectDoc.blockSaving = false;
            projectDoc.AutoSave();

            newProjectId = projectDoc.ProjectGuid;
            projectFilePath = projectDoc.GetProjectFilePath();
        }

        /// <summary>
        /// TMs, termbases and LiveDocs go first, so that the light resources assigned to them
        /// (TM and corpus settings) find their new guids.
        /// </summary>
        private void importResources(HandoffPackageSource source)
        {
            HandoffPackageBasicInfo basicInfo = packageInfo.ToBasicInfo();
            ProjectBasicInfo projectInfo = projectDoc.ToProjectBasicInfo();
            var resourceGuidChanges = new Dictionary<Guid, Guid>();
            var resourcesCreated = new List<object>();
            List<ZipEntryName> entries = source.GetEntries(e => e.IsFile).Select(e => new ZipEntryName(e.Name)).ToList();

            // Translation memories: the project TMs (filtered, one TMX a language) or whole/linked TMs.
            var langsWithPrimaryTM = new HashSet<string>(getLanguagesWithPrimaryTM());
            var tmImporter = new HandoffTMImporter
            {
                ParentJob = this,
                TMSource = source,
                TMFunctions = new HandoffTMLocalFunctions(basicInfo),
                ProjectContext = new HandoffTMLocalProjectContext(projectInfo, langsWithPrimaryTM),
                ImportHandlerFactory = new TMImportHandlerFactory(),
                PackageTMInfoFactory = new PackageTMInfoFactory(),
                TMImportSettings = new HandoffTMLocalImportSettingsFactory().Create(importSettings),
                ResourceGuidChanges = resourceGuidChanges,
                ResourcesCreated = resourcesCreated,
                TMRootFolder = AppPreferences.Instance.TMPath
            };
            List<ZipEntryName> projectTmxs = entries.Where(e => e.IsIn("ProjectTM") && e.HasExtension(".tmx")).ToList();
            foreach (ZipEntryName tmx in projectTmxs)
            {
                tmImporter.ImportProjectTM(tmx.FullName, false);
            }
            foreach (ZipEntryName tmi in entries.Where(e => e.IsIn("TM") && e.HasExtension(".tmi")))
            {
                tmImporter.ImportEntireOrRemoteTM(packageInfo, tmi.FullName);
            }
            if (JobInfo.IsCancelled)
                return;

            // Termbases: the project TB (one CSV a language) or whole/linked termbases.
            var tbImporter = new HandoffTBImporter
            {
                ParentJob = this,
                TBSource = source,
                TBFunctions = new HandoffTBLocalFunctions(basicInfo),
                ProjectContext = new HandoffTBLocalProjectContext(projectInfo),
                ImportHandlerFactory = new TBImportHandlerFactory(),
                PackageTBInfoFactory = new PackageTBInfoFactory(),
                TBImportSettings = new HandoffTBLocalImportSettingsFactory().Create(importSettings),
                ResourceGuidChanges = resourceGuidChanges,
                ResourcesCreated = resourcesCreated,
                TBRootFolder = AppPreferences.Instance.TBPath
            };
            foreach (ZipEntryName csv in entries.Where(e => e.IsIn("ProjectTB") && e.HasExtension(".csv")))
            {
                tbImporter.ImportProjectTB(packageInfo, csv.FullName);
            }
            foreach (ZipEntryName tbi in entries.Where(e => e.IsIn("TB") && e.HasExtension(".tbi")))
            {
                tbImporter.ImportEntireOrRemoteTB(packageInfo, tbi.FullName);
            }
            if (JobInfo.IsCancelled)
                return;

            // LiveDocs corpora.
            var liveDocsImporter = new HandoffLiveDocsImporter
            {
                ParentJob = this,
                LiveDocsSource = source,
                LiveDocsFunctions = new HandoffLiveDocsLocalFunctions(basicInfo),
                ProjectContext = new HandoffLiveDocsLocalProjectContext(projectInfo, projectDoc.CorpusSettingsResources),
                ImportHandlerFactory = new LiveDocsImportHandlerFactory(),
                LiveDocsImportSettings = new HandoffLiveDocsLocalImportSettingsFactory().Create(importSettings),
                ResourceGuidChanges = resourceGuidChanges,
                ResourcesCreated = resourcesCreated,
                LiveDocsRootFolder = AppPreferences.Instance.CorpusPath
            };
            foreach (ZipEntryName rdi in entries.Where(e => e.IsIn("RD") && e.HasExtension(".rdi")))
            {
                liveDocsImporter.ImportEntireOrRemoteLiveDocs(packageInfo, rdi.FullName);
            }
            if (JobInfo.IsCancelled)
                return;

            // Light resources (.mqres under their type's folder).
            var lightResourceImporter = new HandoffLightResourceImporter
            {
                ParentJob = this,
                LightResourceSource = source,
                LightResourceFunctions = new HandoffLightResourceLocalFunctions(basicInfo),
                ProjectContext = new HandoffLightResourceLocalProjectContext(projectDoc),
                ImportHandlerFactory = new LightResourceImportHandlerFactory(),
                PackageLightResourceInfoFactory = new PackageLightResourceInfoFactory(),
                LightResourceImportSettings = new HandoffLightResourceLocalImportSettingsFactory().Create(importSettings),
                ResourceGuidChanges = resourceGuidChanges,
                ResourcesCreated = resourcesCreated
            };
            foreach (ZipEntryName mqres in entries.Where(e => e.HasExtension(".mqres")))
            {
                lightResourceImporter.ImportLightResource(packageInfo, mqres.FullName);
            }
        }

        private static IEnumerable<string> getLanguagesWithPrimaryTM()
        {
            return RentaZo.TranslationMemory.ProjectTMManager.Instance.GetProjectInfos()
                .Cast<RentaZo.TranslationMemory.Common.TMProjectInfo>()
                .Where(tm => tm.IsPrimary)
                .Select(tm => tm.LanguageCode);
        }

        /// <summary>
        /// Imports each document of the package (Documents/&lt;document guid&gt;.mqxlz), with the
        /// read-only reasons of the role the package was handed off for.
        /// </summary>
        private void importDocuments(HandoffPackageSource source)
        {
            if (projectDoc.StorageService == null)
            {
                projectDoc.StorageService = SqlCeStorageService.CreateDatabase(projectDoc.ProjectDirectory, projectDoc.ProjectGuid, projectDoc.GetTranslationDocumentProjectContext());
            }

            List<ZipEntryName> documentEntries = source.GetEntries(e => e.IsFile)
                .Select(e => new ZipEntryName(e.Name))
                .Where(e => e.IsIn("Documents") && e.HasExtension(".mqxlz"))
                .ToList();
            documentCountInPackage = documentEntries.Count;
            updateProgress();

            foreach (ZipEntryName entry in documentEntries)
            {
                if (JobInfo.IsCancelled)
                    return;

                Guid docGuid = new Guid(entry.FileNameWithoutExtension);
                string tempFolderPath;
                using (TempPathHelper.GetTempFolderForScope(out tempFolderPath))
                {
                    Directory.CreateDirectory(tempFolderPath);
                    string xlzPath = Path.Combine(tempFolderPath, docGuid + ".mqxlz");
                    using (Stream entryStream = source.GetZipEntryStream(entry.FullName))
                    using (FileStream output = new FileStream(xlzPath, FileMode.Create, FileAccess.Write))
                    {
                        IOHelper.CopyStreamToStream(entryStream, output);
                    }

                    using (ImportTask importTask = new ImportTask(projectDoc.SourceLangCode, new ImportOptions(xlzPath, "")))
                    {
                        new BilingualXliffImporter(importTask, null).ImportDocument();
                        if (importTask.Status == ImportTask.ImportStatus.Error)
                            throw importTask.ImportError;

                        ushort role = getDocumentWorkflowInfo(docGuid).Role;
                        importTask.SetReadOnlyReasonsOnImport(DocumentAssignmentRoles.GetTranslationStateForAssignmentRole(role));
                        processDocumentAddToProject(importTask, docGuid);
                    }
                }
                processedDocumentGuids.Add(docGuid);
                updateProgress();
            }
        }

        /// <summary>
        /// Removes the documents the package lists for removal (looked up by guid, then by birth
        /// id for documents from an earlier handoff).
        /// </summary>
        private void removeDocuments()
        {
            if (packageInfo.DocumentsToRemove == null || packageInfo.DocumentsToRemove.Count == 0)
                return;

            var toRemove = new List<ProjectTranslationDocumentInfo>();
            // The shared rule: a server package keeps the documents it changed.
            foreach (Guid g in packageInfo.GetRemovedDocuments())
            {
                ProjectTranslationDocumentInfo doc = projectDoc.TranslationInfos[g]
                    ?? projectDoc.TranslationInfos.FirstOrDefault(x => x.DocumentInfo.StaticInfo.BirthId == g);
                if (doc != null && !toRemove.Contains(doc))
                    toRemove.Add(doc);
            }
            if (toRemove.Count > 0)
                projectDoc.RemoveDocuments(toRemove.ToArray(), false);
        }

        /// <summary>
        /// A zip entry name: packages written on Windows separate folders with '\', others with '/'.
        /// </summary>
        private sealed class ZipEntryName
        {
            private readonly string[] parts;

            public ZipEntryName(string fullName)
            {
                FullName = fullName;
                parts = fullName.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            }

            public string FullName { get; }

            public string FileNameWithoutExtension => Path.GetFileNameWithoutExtension(parts.Length == 0 ? "" : parts[parts.Length - 1]);

            public bool IsIn(string topFolder) => parts.Length > 1 && parts[0].Equals(topFolder, StringComparison.InvariantCultureIgnoreCase);

            public bool HasExtension(string extension) => parts.Length > 0 && Path.GetExtension(parts[parts.Length - 1]).Equals(extension, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
