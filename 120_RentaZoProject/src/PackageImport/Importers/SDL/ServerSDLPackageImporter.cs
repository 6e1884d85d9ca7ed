/*
 * Runs the SDL package import wizard against server-hosted projects by filling in the steps that
 * the SDLPackageImporter base leaves open. The project registry supplies the candidate projects
 * and the package details already recorded for a project, which decide whether this package was
 * imported before. The page factories pass delegates rather than loaded data, so document, term
 * base and translation memory lookups run only when a page invokes them. The final import step
 * builds a package details record, fetches the server project info through a remoting manager for
 * the stored server URL, and runs a ServerSDLPackageImportController job under a progress form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.Models.ImportSettings.SDL;
using RentaZo.Project.PackageImport.Models.Package.SDL;
using RentaZo.Project.PackageImport.ProjectSelector;
using RentaZo.Project.PackageImport.Wizard;
using RentaZo.Project.PackageImport.Wizard.ConfirmPackage;
using RentaZo.Project.PackageImport.Wizard.ConfirmPackage.SDL;
using RentaZo.Project.PackageImport.Wizard.TermBases;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories;
using RentaZo.Project.ServerProject.SDLPackage;

namespace RentaZo.Project.PackageImport.Importers.SDL
{
    internal class ServerSDLPackageImporter : SDLPackageImporter<ServerProjectDocument>
    {
        private readonly IServerProjectRegistry projectRegistry;
        private readonly string serverUrl;

        public ServerSDLPackageImporter(IPackageImportController<ServerProjectDocument> importController,
            IServerProjectRegistry projectRegistry, string packagePath, string serverUrl)
            : base(importController, packagePath)
        {
            // Both arguments are required because every later lookup and the final import job
            // depend on them; a null fails at construction rather than midway through the wizard.
            if (projectRegistry == null)
                throw new ArgumentNullException("projectRegistry");
            if (serverUrl == null)
                throw new ArgumentNullException("serverUrl");

            this.projectRegistry = projectRegistry;
            this.serverUrl = serverUrl;
        }

        /// <summary>
        /// A project qualifies only if it was not created from a handoff package, shares the
        /// package's source language and holds every package target language; for example, a
        /// package with source en and targets de, fr matches a project with en and de, fr, it, but
        /// not one with en and de only.
        /// </summary>
        protected override IEnumerable<ProjectSelectorItemViewModel> GetAvailableProjects(SDLPackageInfo packageInfo)
        {
            return projectRegistry.GetProjects()
                .Where(p => !p.CreatedFromHandoffPackage)
                .Where(p => p.SourceLangCode == packageInfo.SourceLangCode &&
                    packageInfo.TargetLangCodes.All(x => p.TargetLangCodes.Contains(x)))
                .Select(p => new ProjectSelectorItemViewModel(p));
        }

        /// <summary>
        /// OfType skips detail records of other package kinds, so only earlier SDL imports with the
        /// same original package Guid count as a duplicate.
        /// </summary>
        protected override bool IsPackageAlreadyImported(SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            var packageDetails = projectRegistry.GetProjectPackageDetails(projectInfo.Guid);

            return packageDetails.OfType<ServerProjectSDLPackageDetails>()
                .Any(sdlDetails => sdlDetails.OriginalPackageGuid == packageInfo.PackageGuid);
        }

        protected override WizardPageViewModel CreateConfirmPackagePage(WizardState wizardState,
            SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // Project package names are read now, while the document list and the SDL
            // configuration view model are built only when the page calls the delegates.
            return new ConfirmPackageViewModel(wizardState,
                () => GetPackageDocuments(packageInfo),
                importController.GetProjectPackageNames(projectInfo),
                () => new SDLConfigurationViewModel(packageInfo, serverUrl, wizardState.FilterConfiguration));
        }

        protected override WizardPageViewModel CreateTermBasesPage(WizardState wizardState, SDLPackageInfo packageInfo,
            ProjectBasicInfo projectInfo)
        {
            // The package list is narrowed to term bases compatible with the chosen project, and
            // the project and server lists come straight from the import controller.
            return new TermBasesPageViewModel(isServer: true, wizardState: wizardState,
                initPackageTBs: () => GetCompatiblePackageTBs(packageInfo, projectInfo),
                initProjectTBs: () => importController.GetProjectTermBases(projectInfo),
                initLocalOrServerTBs: importController.GetTermBases);
        }

        protected override WizardPageViewModel CreateTranslationMemoriesPage(WizardState wizardState,
            SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // Same pattern as the term base page: package translation memories are filtered for
            // compatibility with the project, the others come from the controller.
            return new TranslationMemoriesPageViewModel(isServer: true, wizardState: wizardState,
                initPackageTMs: () => GetCompatiblePackageTMs(packageInfo, projectInfo),
                initProjectTMs: () => importController.GetProjectTranslationMemories(projectInfo),
                initLocalOrServerTMs: importController.GetTranslationMemories);
        }

        /// <summary>
        /// The returned flag is whatever the progress-form job execution reports.
        /// </summary>
        protected override bool ImportPackage(SDLPackageInfo packageInfo, ProjectBasicInfo projectInfo,
            ServerProjectDocument projectDocument, SDLPackageImportSettings importSettings)
        {
            var projectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.ShowErrors);
            // PackageName comes from the user's import settings, while every other field is copied
            // from the package; OriginalPackageGuid is the value that IsPackageAlreadyImported
            // compares against in later runs.
            var packageDetails = new ServerProjectSDLPackageDetails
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
                FileCount = packageInfo.FileCount
            };
            // The server project info is looked up by the Guid of the project chosen in the wizard
            // and handed to the job together with the details and settings.
            var serverProjectInfo = projectManager.GetServerProjectInfo(projectInfo.Guid);
            var serverJob =
                new ServerSDLPackageImportController(serverUrl, serverProjectInfo, packageDetails, importSettings);
            return importController.ExecuteJobWithProgressForm(serverJob);
        }
    }
}
