/*
 * Supplies the local-project parts of an SDL package import: which registered local projects can
 * take the package, whether it was already imported into one, the wizard pages for confirmation,
 * term bases and translation memories, and the final import step. Candidate projects come from the
 * local project registry, filtered by project type and language compatibility. The import step
 * attaches a new package details record to the project document, then runs a
 * LocalSDLPackageImportController built on that same record as a job with a progress form.
 */
namespace RentaZo.Project.PackageImport.Importers.SDL;

using RentaZo.Project.LogicAndData.Package;
using RentaZo.Project.LogicAndData.SDLPackage;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.Models.Package.SDL;
using RentaZo.Project.PackageImport.ProjectSelector;
using RentaZo.Project.PackageImport.Wizard;
using RentaZo.Project.PackageImport.Wizard.ConfirmPackage;
using RentaZo.Project.PackageImport.Wizard.ConfirmPackage.SDL;
using RentaZo.Project.PackageImport.Wizard.TermBases;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.Linq;

internal class LocalSDLPackageImporter : SDLPackageImporter<ProjectDocument>
{
    private readonly ILocalProjectRegistry projectRegistry;

    public LocalSDLPackageImporter(IPackageImportController<ProjectDocument> importController, ILocalProjectRegistry projectRegistry, string packagePath)
        : base(importController, packagePath)
    {
        // A null registry fails at construction rather than later, when projects are listed or
        // checked.
        this.projectRegistry = projectRegistry ?? throw new ArgumentNullException(nameof(projectRegistry));
    }

    protected override IEnumerable<ProjectSelectorItemViewModel> GetAvailableProjects(SDLPackageInfo packageInfo)
    {
        // A project qualifies only if it is local, has the package's source language and contains
        // every package target language; extra project targets are allowed. For example, a package
        // en→de,fr fits a project en→de,fr,it but not one with en→de.
        return projectRegistry.GetProjects()
            .Where(p => p.CoreInfo.Type == ProjectType.Local)
            .Where(p => p.CoreInfo.SourceLangCode == packageInfo.SourceLangCode && packageInfo.TargetLangCodes.All(x => p.CoreInfo.TargetLangCodes.Contains(x)))
            .Select(p => new ProjectSelectorItemViewModel(p));
    }

    protected override bool IsPackageAlreadyImported(SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo)
    {
        // The package counts as imported when any SDL package details on the project carry the
        // package's GUID; OfType skips details of other package kinds.
        var projectPackageDetails = this.projectRegistry.GetProjectPackageDetails(projectInfo.Guid);
        return projectPackageDetails
            .OfType<ProjectSDLPackageDetails>()
            .Any(sdlDetails => sdlDetails.OriginalPackageGuid == packageInfo.PackageGuid);
    }

    protected override WizardPageViewModel CreateConfirmPackagePage(WizardState wizardState, SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo)
    {
        // The package documents and the configuration view model are built in lambdas, so they are
        // created only when the page invokes them; the project's existing package names are
        // fetched immediately.
        return new ConfirmPackageViewModel(wizardState, () => this.GetPackageDocuments(packageInfo), this.importController.GetProjectPackageNames(projectInfo), () => new SDLConfigurationViewModel(packageInfo, null, wizardState.FilterConfiguration));
    }

    protected override WizardPageViewModel CreateTermBasesPage(WizardState wizardState, SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo)
    {
        // The compatible package term bases and the project's current term bases are supplied as
        // deferred lambdas, while GetTermBases is passed as a method group for the page to call
        // itself.
        return new TermBasesPageViewModel(false, wizardState, () => this.GetCompatiblePackageTBs(packageInfo, projectInfo), () => this.importController.GetProjectTermBases(projectInfo), this.importController.GetTermBases);
    }

    protected override WizardPageViewModel CreateTranslationMemoriesPage(WizardState wizardState, SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo)
    {
        // Mirrors the term bases page, with translation memory lookups in place of term base ones.
        return new TranslationMemoriesPageViewModel(false, wizardState, () => this.GetCompatiblePackageTMs(packageInfo, projectInfo), () => this.importController.GetProjectTranslationMemories(projectInfo), this.importController.GetTranslationMemories);
    }

    protected override bool ImportPackage(SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo, ProjectDocument projectDocument, Models.ImportSettings.SDL.SDLPackageImportSettings importSettings)
    {
        // Copies the package's descriptive metadata, with the name chosen in the import settings,
        // into a new record; OriginalPackageGuid is the value IsPackageAlreadyImported later
        // matches on.
        var projectPackageDetails = new ProjectSDLPackageDetails()
        {
            OriginalPackageGuid = packageInfo.PackageGuid,
            PackageName = importSettings.PackageName,
            ProjectName = packageInfo.ProjectName,
            Task = packageInfo.Task,
            Deadline = packageInfo.Deadline,
            AssignedBy = packageInfo.AssignedBy,
            AssignedTo = packageInfo.AssignedTo,
            Customer = packageInfo.Customer,
            Comment = packageInfo.Comment,
            FileCount = packageInfo.FileCount,
        };

        projectDocument.AddProjectPackageDetails(projectPackageDetails);
        // The controller receives the same details instance that was just added to the document.
        var controller = new LocalSDLPackageImportController(projectDocument, projectPackageDetails, importSettings);
        return this.importController.ExecuteJobWithProgressForm(controller);
    }
}
