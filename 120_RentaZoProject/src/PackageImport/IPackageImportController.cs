/*
 * Abstracts what the package import flow needs from its host, generic over the project document
 * type. It covers showing errors, yes/no questions, a project selector and a wizard, and running a
 * job behind a progress form. It also lists package names, translation memories, term bases and
 * LiveDocs corpora, either for one project or globally. The selector and wizard methods return a
 * bool and deliver the chosen value through an out parameter.
 */
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Project.PackageImport.Importers;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.ProjectSelector;
using RentaZo.Project.PackageImport.Wizard;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport
{
    internal interface IPackageImportController<TProjectDocument>
        where TProjectDocument : ProjectDocumentBase
    {
        IParentForm ParentForm { get; }

        ProjectBasicInfo ExtractProjectBasicInfo(TProjectDocument projectDocument);

        void ShowError(string message, string caption);

        bool ShowQuestion(string message, string caption);

        bool ShowProjectSelector(IEnumerable<ProjectSelectorItemViewModel> availableProjects, out ProjectBasicInfo selectedProject);

        bool ShowWizard(IEnumerable<ImportPackageWizardViewModel.CreateWizardPage> flow, out WizardState result);

        bool ExecuteJobWithProgressForm(JobBaseWithExecutionContext<IGuiContextProgressForm> job);

        /// <summary>
        /// projectDocument is passed by ref, so the implementation may replace the caller's
        /// document instance. The import step is handed over as a delegate rather than as a
        /// finished result.
        /// </summary>
        bool ImportPackage(ProjectBasicInfo projectBasicInfo, ref TProjectDocument projectDocument, Func<PackageImportResult> import);

        IEnumerable<string> GetProjectPackageNames(ProjectBasicInfo projectInfo);

        IEnumerable<ProjectTranslationMemoryItem> GetProjectTranslationMemories(ProjectBasicInfo projectInfo);

        IEnumerable<TMGlobalInfo> GetTranslationMemories();

        IEnumerable<TBGlobalInfo> GetProjectTermBases(ProjectBasicInfo projectInfo);

        IEnumerable<TBGlobalInfo> GetTermBases();

        IEnumerable<CorpusInfo> GetProjectLiveDocs(ProjectBasicInfo projectInfo);

        IEnumerable<CorpusInfo> GetLiveDocs();

        /// <summary>
        /// Receives the handoff package's light resources together with the target project info,
        /// and returns nothing.
        /// </summary>
        void SetHandoffPackageLightResourcesImportAction(List<Models.Package.Handoff.HandoffPackageLightResource> lightResources, ProjectBasicInfo projectInfo);
    }
}
