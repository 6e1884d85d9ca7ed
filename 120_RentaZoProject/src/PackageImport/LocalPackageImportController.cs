/*
 * Provides the local-project side of the package import flow: each project lookup finds the
 * project folder in ProjectRegisty.projectList by GUID and loads its ProjectInfo from the project
 * file, then hands the wizard the project's translation memories, term bases, corpora and package
 * names next to the global registries. ImportPackage opens a temporary ProjectDocument when the
 * caller passed none, runs the supplied import delegate against it, closes that temporary
 * document, and only after a successful import reopens the project in the client application and
 * saves everything. Update packages skip the wizard and go to HandoffImportController.
 */
using System;
using System.Linq;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using System.Collections.Generic;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Project;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Project.PackageImport.Importers;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using RentaZo.Project.PackageImport.Models.Package.Handoff;

namespace RentaZo.Project.PackageImport
{
    /// <summary>
    /// Also serves as the ILocalProjectRegistry, through GetProjects and GetProjectPackageDetails,
    /// for the importers it creates.
    /// </summary>
    internal class LocalPackageImportController : PackageImportController<ProjectDocument>, ILocalProjectRegistry
    {
        public LocalPackageImportController(IParentForm parentForm) : base(parentForm)
        {
        }

        /// <summary>
        /// Entry point for callers; projectDocument may be null when no project document is
        /// supplied, and the result is false whenever the shared Import flow stops early or the
        /// importer reports failure.
        /// </summary>
        public static bool Import(IParentForm parentForm, ProjectDocument projectDocument = null)
        {
            var controller = new LocalPackageImportController(parentForm);
            return controller.Import(projectDocument);
        }

        protected override IPackageImporter<ProjectDocument> CreateImporter(string packagePath)
        {
            // This controller is passed for both factory arguments, so the importer reaches it
            // both as the import controller and as the local project registry.
            return new LocalPackageImporterFactory(this, this).CreateImporter(packagePath);
        }

        public override ProjectBasicInfo ExtractProjectBasicInfo(ProjectDocument projectDocument)
        {
            return new ProjectBasicInfo(projectDocument);
        }

        public override bool ImportPackage(ProjectBasicInfo projectBasicInfo, ref ProjectDocument projectDocument, Func<PackageImportResult> import)
        {
            // First throws InvalidOperationException when no registered project has the GUID, so
            // the project must already be registered before a package is imported into it.
            string projectDirectory = ProjectRegisty.projectList.First(x => x.CoreInfo.ID == projectBasicInfo.Guid).ProjectFolderFullPath;
            ProjectInfo projectInfo = ProjectDocument.LoadProjectInfo(ProjectDocument.GetProjectFilePath(projectDirectory));

            // Captured before the null check because projectDocument is reassigned below; the
            // finally block closes only a document that was created here, never one the caller
            // owns.
            bool existsProjectDocument = projectDocument != null;

            try
            {
                if (projectDocument == null)
                {
                    projectDocument = new ProjectDocument();
                    projectDocument.Name = projectInfo.CoreInfo.Name;
                    projectDocument.ProjectDirectory = projectDirectory;
                    projectDocument.ProjectInfo = projectInfo;
                    // Saving must be enabled on the new document, otherwise the AutoSave call
                    // below could not write the project's current state.
                    projectDocument.blockSaving = false;

                    projectDocument.OpenProjectForPackageImport();
                }

                // Saves the document's state before the import delegate changes it.
                projectDocument.AutoSave();

                var importResult = import();
                // Returning false here still runs the finally block, so a temporary document is
                // closed and the project is not reopened.
                if (!importResult.Success)
                    return false;
            }
            finally
            {
                if (!existsProjectDocument)
                    projectDocument.OnCloseDocument();
            }

            try
            {
                // The project is reopened from its file after the temporary document has been
                // closed; if opening or saving throws, the dashboard is shown so the window is not
                // left without a view, and the exception is rethrown.
                ClientApplication.Instance.OpenProject(projectDocument.GetProjectFilePath());
                ClientApplication.Instance.OnSaveAll();
            }
            catch
            {
                ClientApplication.Instance.ShowDashboard();
                throw;
            }
            
            return true;
         }

        public override IEnumerable<string> GetProjectPackageNames(ProjectBasicInfo projectInfo)
        {
            return new ProjectPackageDetailsManager(projectInfo.Guid).LoadPackageDetails().Select(x => x.PackageName);
        }

        public override IEnumerable<ProjectTranslationMemoryItem> GetProjectTranslationMemories(ProjectBasicInfo projectInfo)
        {
            string projectDirectory = ProjectRegisty.projectList.First(x => x.CoreInfo.ID == projectInfo.Guid).ProjectFolderFullPath;
            ProjectInfo rentazoProjectInfo = ProjectDocument.LoadProjectInfo(ProjectDocument.GetProjectFilePath(projectDirectory));

            // The same memory can appear in several project entries, for example once as primary
            // and once as master; grouping by GUID yields one item per memory, taking name and
            // languages from the first entry and OR-ing the flags, so two entries with one
            // IsPrimary and one IsMaster give one item with both flags true.
            return rentazoProjectInfo.TMProjectInfos.Cast<TMProjectInfo>().GroupBy(x => x.Guid).Select(
                x =>
                {
                    var tmInfo = x.First().GlobalInfo;
                    var hasMountedPTM = x.Any(tm => tm.IsPrimary);
                    var hasSystemPTM = x.Any(tm => tm.IsMaster);

                    return new ProjectTranslationMemoryItem(tmInfo.Guid, tmInfo.Name, tmInfo.LanguagePair.Source.LangCode, tmInfo.LanguagePair.Target.LangCode, hasSystemPTM, hasMountedPTM);
                });
        }

        public override IEnumerable<TMGlobalInfo> GetTranslationMemories()
        {
            return TMFunctions.Registry.GetAllInfos();
        }

        public override IEnumerable<TBGlobalInfo> GetProjectTermBases(ProjectBasicInfo projectInfo)
        {
            string projectDirectory = ProjectRegisty.projectList.First(x => x.CoreInfo.ID == projectInfo.Guid).ProjectFolderFullPath;
            ProjectInfo rentazoProjectInfo = ProjectDocument.LoadProjectInfo(ProjectDocument.GetProjectFilePath(projectDirectory));

            // OfType drops entries of any other type, and duplicate GUIDs collapse to the first
            // entry's global info.
            return rentazoProjectInfo.TBProjectInfos.OfType<TBProjectInfo>().GroupBy(tb => tb.Guid).Select(x => x.First().GlobalInfo);
        }

        public override IEnumerable<TBGlobalInfo> GetTermBases()
        {
            return Termbase.TBFunctions.Registry.GetAllInfos();
        }

        public override IEnumerable<CorpusInfo> GetProjectLiveDocs(ProjectBasicInfo projectInfo)
        {
            string projectDirectory = ProjectRegisty.projectList.First(x => x.CoreInfo.ID == projectInfo.Guid).ProjectFolderFullPath;
            return ProjectDocument.LoadProjectInfo(ProjectDocument.GetProjectFilePath(projectDirectory)).RDProjectInfos.CorpusList;
        }

        public override IEnumerable<CorpusInfo> GetLiveDocs()
        {
            return CorpusFunctions.GetLocalList(null);
        }

        public IEnumerable<ProjectAdminInfoBlock> GetProjects()
        {
            return ProjectRegisty.projectList;
        }

        public IEnumerable<ProjectPackageDetails> GetProjectPackageDetails(Guid projectGuid)
        {
            return new ProjectPackageDetailsManager(projectGuid).LoadPackageDetails();
        }

        /// <summary>
        /// For LQA and for FontSubstitution separately: when the project already has at least one
        /// resource list of that type, the package's matching light resource is marked so it is not
        /// added as new; otherwise that resource is left untouched.
        /// </summary>
        public override void SetHandoffPackageLightResourcesImportAction(List<HandoffPackageLightResource> lightResources, ProjectBasicInfo projectInfo)
        {
            string projectDirectory = ProjectRegisty.projectList.First(x => x.CoreInfo.ID == projectInfo.Guid).ProjectFolderFullPath;

            if (LoadProjectResources(projectDirectory, "LQA").Count > 0)
            {
                UpdateResource(lightResources, "LQA");
            }

            if (LoadProjectResources(projectDirectory, "FontSubstitution").Count > 0)
            {
                UpdateResource(lightResources, "FontSubstitution");
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply the resource lists without reading the project folder.
        /// </summary>
        protected virtual List<ResourceListForObject> LoadProjectResources(string projectFolder, string resType)
        {
            return ProjectResourceRegistry.LoadProjectResourceFileNoFallback(projectFolder, resType).GetAsResourceListForObject(null);
        }

        public override bool ImportUpdatePackage(Guid packageMasterProjectGuid, ProjectDocument projectDocument, string packagePath)
        {
            // The third argument is true when a project document was passed in; the method returns
            // true whatever the handoff import does.
            HandoffImportController.Execute(packagePath, ThreadParentFormHelper.ApplicationMainForm, projectDocument != null);
            return true;
        }
    }
}
