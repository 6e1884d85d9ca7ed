/*
 * Shared base for package import controllers of one project document type. Import decides whether
 * the currently open project has to be closed, lets the user pick a package file, and routes
 * update packages to ImportUpdatePackage while any other package gets an importer from
 * CreateImporter and its wizard. Importers call back into the dialog helpers here (project
 * selector, wizard, progress job, error and question boxes), all of which are owned by ParentForm.
 * Subclasses supply the project data lookups and the actual import steps through the abstract
 * members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.HandoffDelivery;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.PackageImport.Importers;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.ProjectSelector;
using RentaZo.Project.PackageImport.Wizard;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using RentaZo.Project.PackageImport.Models.Package.Handoff;
using RentaZo.Common.ResFx;
using ProjectBasicInfo = RentaZo.Project.PackageImport.Models.ProjectBasicInfo;
using System.IO.Abstractions;

namespace RentaZo.Project.PackageImport
{
    internal abstract class PackageImportController<TProjectDocument> : IPackageImportController<TProjectDocument>
        where TProjectDocument : ProjectDocumentBase
    {
        /// <summary>
        /// Each pair is a file extension and its display text for the open-file filter; the array
        /// order is the order of the filter entries.
        /// </summary>
        private readonly IReadOnlyCollection<(string, string)> packageExtensions = new[]
        {
            (".sdlppx", RentaZoResourceManager.Instance.GetString("Project.SDLStudioPackage.Filter.ImportPackage")),
            (".mqout", RentaZoResourceManager.Instance.GetString("Project.HandoffPackage.FileTypeString"))
        };

        protected PackageImportController(IParentForm parentForm)
        {
            // A null parent form is rejected because every dialog shown by this class is owned by
            // it.
            ParentForm = parentForm ?? throw new ArgumentNullException(nameof(parentForm));
        }

        public IParentForm ParentForm { get; }

        public bool ShowProjectSelector(IEnumerable<ProjectSelectorItemViewModel> availableProjects, out ProjectBasicInfo selectedProject)
        {
            selectedProject = null;

            var dialog = new ProjectSelectorDialog(availableProjects);
            // On cancel the out value stays null and false is returned.
            if (!dialog.ShowDialog(ParentForm.AsForm())) return false;

            selectedProject = dialog.Result.ToProjectInfo();
            return true;
        }

        public bool ShowWizard(IEnumerable<ImportPackageWizardViewModel.CreateWizardPage> flow, out WizardState result)
        {
            result = null;

            var wizard = new ImportPackageWizard(flow);
            if (!wizard.ShowDialog(ParentForm.AsForm())) return false;

            result = wizard.Result;
            return true;
        }

        public bool ExecuteJobWithProgressForm(JobBaseWithExecutionContext<IGuiContextProgressForm> job)
        {
            // Returns false only when the job reports that it was cancelled; every other outcome
            // returns true.
            ClientJobExecuter.ExecuteWithProgressForm(job, ParentForm, false, false);
            if (job.JobInfo.IsCancelled)
            {
                return false;
            }

            return true;
        }

        public void ShowError(string message, string caption)
        {
            MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public bool ShowQuestion(string message, string caption)
        {
            // True only when the user answers Yes.
            return MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        protected bool Import(TProjectDocument projectDocument)
        {
            // Open-project handling applies only when this controller's parent is the application
            // main window.
            var openWindow = ParentForm.ID == ThreadParentFormHelper.ApplicationMainForm?.ID;
            if (openWindow)
		    {
                // With no document, or a document for another project than the one currently open,
                // the open project is closed (the user may refuse, which aborts the import) and
                // the dashboard is shown; a document for the same project keeps it open.
                if (projectDocument is null || projectDocument.ProjectGuid != ClientApplication.Instance.CurrentProjectDocument?.ProjectGuid)
                {
                    if (!ClientApplication.Instance.TryCloseCurrentlyOpenProject(true)) return false;
                    ClientApplication.Instance.ShowDashboard();                   
                }
            }

            if (!BrowsePackage(out var packagePath)) return false;

            // Guid.Empty means the package is not an update package or could not be read as a
            // valid handoff package, and it then goes to the regular importer.
            var masterProjectGuid = GetMasterProjectGuidIfUpdatePackage(packagePath);
            if (masterProjectGuid != Guid.Empty)
            {
                return ImportUpdatePackage(masterProjectGuid, projectDocument, packagePath);
            }

            var importer = CreateImporter(packagePath);
            return importer.StartImportWizard(projectDocument);
        }

        protected abstract IPackageImporter<TProjectDocument> CreateImporter(string packagePath);

        public abstract ProjectBasicInfo ExtractProjectBasicInfo(TProjectDocument projectDocument);

        public abstract bool ImportPackage(ProjectBasicInfo projectBasicInfo, ref TProjectDocument projectDocument, Func<PackageImportResult> import);

        protected Guid GetMasterProjectGuidIfUpdatePackage(string packagePath)
        {
            // The package is read before any importer is created, solely to learn whether it is an
            // update package and which master project it belongs to.
            HandoffPackageCheckResult packageCheckResult = HandoffPackageReaderWithDelayedProgressForm.ReadPackageContent(ParentForm.AsForm(), packagePath, new FileSystem(), new HandoffPackageSourceFactory());
            if (packageCheckResult.IsValid && packageCheckResult.PackageInfo.UpdatePackage)
                return packageCheckResult.PackageInfo.MasterProjectGuid;

            return Guid.Empty;
        }

        public abstract IEnumerable<string> GetProjectPackageNames(ProjectBasicInfo projectInfo);

        public abstract IEnumerable<ProjectTranslationMemoryItem> GetProjectTranslationMemories(ProjectBasicInfo projectInfo);
        public abstract IEnumerable<TMGlobalInfo> GetTranslationMemories();

        public abstract IEnumerable<TBGlobalInfo> GetProjectTermBases(ProjectBasicInfo projectInfo);
        public abstract IEnumerable<TBGlobalInfo> GetTermBases();

        public abstract IEnumerable<CorpusInfo> GetProjectLiveDocs(ProjectBasicInfo projectInfo);
        public abstract IEnumerable<CorpusInfo> GetLiveDocs();

        public abstract void SetHandoffPackageLightResourcesImportAction(List<HandoffPackageLightResource> lightResources, ProjectBasicInfo projectInfo);

        /// <summary>
        /// The default accepts every listed extension; a subclass overrides this to drop entries
        /// from the file filter.
        /// </summary>
        protected virtual bool IsPackageExtensionSupported(string extension)
        {
            return true;
        }

        private bool BrowsePackage(out string packagePath)
        {
            packagePath = null;

            var extensions = packageExtensions.Where(ext => IsPackageExtensionSupported(ext.Item1)).ToArray();

            // For example the pair (".mqout", T) becomes the entry "T (*.mqout)|*.mqout".
            var filters = extensions.Select(ext => $"{ext.Item2} (*{ext.Item1})|*{ext.Item1}").ToList();
            // With more than one extension a combined entry is appended, such as "text
            // (*.sdlppx;*.mqout)|*.sdlppx;*.mqout", so all packages can be shown at once.
            if (extensions.Length > 1)
            {
                var text = RentaZoResourceManager.Instance.GetString("Project.PackageImport.FileTypeString");
                var extensionsAsString = string.Join(";", extensions.Select(ext => $"*{ext.Item1}"));

                filters.Add($"{text} ({extensionsAsString})|{extensionsAsString}");
            }

            // FilterIndex is 1-based, so filters.Count preselects the last entry: the combined
            // entry when there is one, otherwise the single extension.
            var openDialog = new OpenFileDialog
            { 
                InitialDirectory = UserApplicationData.Instance.DocumentPath, 
                Multiselect = false, 
                CheckFileExists = true, 
                CheckPathExists = true, 
                RestoreDirectory = true, 
                ShowHelp = false, 
                DereferenceLinks = true, 
                Filter = String.Join("|", filters), 
                FilterIndex = filters.Count 
            };
            using (openDialog)
            {
                if (openDialog.ShowDialog(ParentForm) != DialogResult.OK) return false;
            }

            packagePath = openDialog.FileName;
            // Remembers the package's folder as the starting directory for the next browse.
            UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(packagePath);
            return true;
        }

        public abstract bool ImportUpdatePackage(Guid packageMasterProjectGuid, TProjectDocument projectDocument, string packagePath);

        protected void UpdateResource(List<HandoffPackageLightResource> lightResources, string resourceType)
        {
            // Only the first light resource of the given type is changed, and a missing type
            // leaves the list untouched.
            HandoffPackageLightResource resource = lightResources.Find(resource => resource.Type == resourceType);
            if (resource != null)
            {
                resource.AddAsNew = false;
            }
        }
    }
}
