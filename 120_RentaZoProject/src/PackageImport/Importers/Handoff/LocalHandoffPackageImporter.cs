/*
 * Imports a handoff package into an existing local project: it offers matching local projects,
 * detects repeat imports, builds the wizard pages for the package and finally runs the import.
 * GetAvailableProjects filters the project registry by project type and languages, and
 * IsPackageAlreadyImported looks for the package guid among the project's stored package details.
 * Each Create...Page method hands its wizard page lambdas, so package and project lists are
 * fetched only when the page invokes them. ImportPackage records the package details on the
 * project document, runs a controller job behind a progress form, logs telemetry on success and
 * reports the selected light resource type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Project.Logic.Telemetry;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.Models.ImportSettings.Handoff;
using RentaZo.Project.PackageImport.Models.Package.Handoff;
using HandoffPackageInfo = RentaZo.Project.PackageImport.Models.Package.Handoff.HandoffPackageInfo;
using RentaZo.Project.PackageImport.ProjectSelector;
using RentaZo.Project.PackageImport.Wizard;
using RentaZo.Project.PackageImport.Wizard.ConfirmPackage;
using RentaZo.Project.PackageImport.Wizard.LightResources;
using RentaZo.Project.PackageImport.Wizard.TermBases;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using ImageSource = System.Windows.Media.ImageSource;
using RentaZo.Common;
using RentaZo.Project.LogicAndData.HandoffDelivery;

namespace RentaZo.Project.PackageImport.Importers.Handoff
{
    internal class LocalHandoffPackageImporter
        : HandoffPackageImporter<ProjectDocument>
    {
        /// <summary>
        /// Source of candidate projects for the selector; the constructor rejects null, so later
        /// calls can use it directly.
        /// </summary>
        private readonly ILocalProjectRegistry projectRegistry;

        public LocalHandoffPackageImporter(IPackageImportController<ProjectDocument> importController, ILocalProjectRegistry projectRegistry, string packagePath)
            : base(importController, packagePath)
        {
            this.projectRegistry = projectRegistry ?? throw new ArgumentNullException(nameof(projectRegistry));
        }

        protected override IEnumerable<ProjectSelectorItemViewModel> GetAvailableProjects(HandoffPackageInfo packageInfo)
        {
            // A project qualifies only if it is local, has the package's source language, and
            // contains every package target language; extra project targets are allowed. Example:
            // package targets de and fr match a project with de, fr and it, but not a project with
            // only de. With no package targets, All returns true and only type and source language
            // decide.
            return this.projectRegistry.GetProjects()
                .Where(p => p.CoreInfo.Type == TranslationEnvironment.ProjectType.Local)
                .Where(p => p.CoreInfo.SourceLangCode == packageInfo.SourceLangCode && packageInfo.TargetLangCodes.All(x => p.CoreInfo.TargetLangCodes.Contains(x)))
                .Select(p => new ProjectSelectorItemViewModel(p));
        }

        protected override bool IsPackageAlreadyImported(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // Package details are loaded anew for the project guid on each call; only handoff
            // entries are compared, by the original package guid.
            List<ProjectPackageDetails> projectPackageDetails = new ProjectPackageDetailsManager(projectInfo.Guid).LoadPackageDetails();
            return projectPackageDetails.OfType<ProjectHandoffPackageDetails>()
                .Any(handoffDetails => handoffDetails.OriginalPackageGuid == packageInfo.PackageGuid);
        }

        protected override WizardPageViewModel CreateConfirmPackagePage(WizardState wizardState, HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // Package documents are supplied through a lambda, so they are read only when the page
            // asks for them; the last argument is passed as null.
            return new ConfirmPackageViewModel(wizardState,
                () => this.GetPackageDocuments(packageInfo),
                this.importController.GetProjectPackageNames(projectInfo),
                null);
        }

        protected override WizardPageViewModel CreateTermBasesPage(WizardState wizardState, HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // Compatible package term bases and the project's term bases are both deferred through
            // lambdas; the first argument is false, as on the translation memory and LiveDocs
            // pages.
            return new TermBasesPageViewModel(false, wizardState,
                                                () => GetCompatiblePackageTBs(packageInfo, projectInfo),
                                                () => this.importController.GetProjectTermBases(projectInfo),
                                                this.importController.GetTermBases);
        }

        protected override WizardPageViewModel CreateTranslationMemoriesPage(WizardState wizardState, HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            return new TranslationMemoriesPageViewModel(false, wizardState,
                                                            () => GetCompatiblePackageTMs(packageInfo, projectInfo),
                                                            () => this.importController.GetProjectTranslationMemories(projectInfo),
                                                            this.importController.GetTranslationMemories);
        }

        protected override WizardPageViewModel CreateLiveDocsPage(WizardState wizardState, HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            return new Wizard.LiveDocs.LiveDocsPageViewModel(false, wizardState,
                                                        () => GetCompatiblePackageLDs(packageInfo, projectInfo),
                                                        () => this.importController.GetProjectLiveDocs(projectInfo),
                                                        this.importController.GetLiveDocs);
        }

        protected override WizardPageViewModel CreateLightResourcesPage(WizardState wizardState, HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // This page gets only the compatible package light resources, with no project-side
            // list.
            return new LightResourcesPageViewModel(wizardState,
                                                    () => this.GetCompatiblePackageLightResources(packageInfo, projectInfo));
        }

        protected override PackageImportResult ImportPackage(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo, ProjectDocument projectDocument, HandoffPackageImportSettings importSettings)
        {
            var originalInfo = packageInfo.OriginalInfo;
            // This details record is both stored on the project document and passed to the import
            // controller below, so both see the same object.
            var projectHandoffPackageDetails = new ProjectHandoffPackageDetails
            {
                OriginalPackageGuid = packageInfo.PackageGuid,
                PackageName = importSettings.PackageName,
                DueDate = originalInfo.ServerHandoffPackageInfo?.DocumentChanges.Max(d => d.Deadline) ?? originalInfo.Deadline,
                AssignedTo = originalInfo.UserName,
                MasterProjectGuid = originalInfo.MasterProjectGuid,
                MasterProjectName = originalInfo.MasterProjectName,
                Description = originalInfo.Description,
                Subject = originalInfo.Subject,
                Domain = originalInfo.Domain,
                Client = originalInfo.ClientID,
                Project = originalInfo.ProjectID,
                NumberOfDocuments = originalInfo.NumberOfDocuments,
                HandoffVersion = originalInfo.HandoffVersion,
                HandoffRole = originalInfo.HandoffRoleEx,
                TargetLangCodes = new ReadOnlyArray<string>(originalInfo.NewTargetLangCodes.ToArray()),
                ServerUrl = originalInfo.ServerHandoffPackageInfo?.ServerAddress,
                HandoffStoryId = originalInfo.ServerHandoffPackageInfo?.HandoffStoryId ?? Guid.Empty,
                HandoffUserId = originalInfo.ServerHandoffPackageInfo?.HUID
            };
            projectDocument.AddProjectPackageDetails(projectHandoffPackageDetails);
            
            // Captured before the import runs, so the telemetry below can report whether the
            // project already had translatable files.
            int projectTranslationInfos_OriginalCount = projectDocument.TranslationInfos.Count;

            var controller = HandoffImportController.CreateControllerForExistingProject(packageInfo.OriginalInfo, projectDocument, projectHandoffPackageDetails, importSettings, this.importController.ParentForm);
            // The job runs under a progress form owned by the import controller's parent form; its
            // boolean result drives both the telemetry and the returned result.
            bool success = this.importController.ExecuteJobWithProgressForm(controller);
            if (success)
            {
                // The telemetry logger is resolved from the shared service container; if none is
                // registered, the event is skipped and the import still succeeds.
                var rentazoTelemetryService = RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

                if (rentazoTelemetryService != null)
                {
                    rentazoTelemetryService.TrackEvent(new HandoffPackageImportedEvent {
                        HandoffPackageImportType = HandoffPackageImportType.ImportPackageIntoExistingProject,
                        ProjectGuid = projectInfo.Guid,
                        PackageGuid = packageInfo.PackageGuid,
                        IsUpdatePackage = packageInfo.IsUpdatePackage,
                        ProjectHasTranslatableFilesBeforePackageImport = projectTranslationInfos_OriginalCount > 0
                    });

                }
            }

            // Returned whether or not the job succeeded; duplicate light resource type names
            // collapse into one entry in the set.
            return new PackageImportResult(success, importSettings.LightResources.Select(lr => lr.ResourceTypeName).ToHashSet());
        }
    }
}
