/*
 * Imports a handoff package into an existing server project as part of the import wizard. The
 * overrides give the wizard its data: candidate projects come from the project registry, filtered
 * by language. Each resource page receives delegates that read package and project resources from
 * the import controller when called. ImportPackage first records the package details on the server
 * and then runs the import job. That order is fixed, because the id the server returns for the
 * details goes into the import options the job uses. Remote translation memories, termbases and
 * LiveDocs are dropped from the package's compatible lists.
 */
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Project.HandoffDelivery;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.Models.ImportSettings;
using RentaZo.Project.PackageImport.Models.ImportSettings.Handoff;
using RentaZo.Project.PackageImport.Models.Package.Handoff;
using HandoffPackageInfo = RentaZo.Project.PackageImport.Models.Package.Handoff.HandoffPackageInfo;
using RentaZo.Project.PackageImport.ProjectSelector;
using RentaZo.Project.PackageImport.Wizard;
using RentaZo.Project.PackageImport.Wizard.ConfirmPackage;
using RentaZo.Project.PackageImport.Wizard.LiveDocs;
using RentaZo.Project.PackageImport.Wizard.LightResources;
using RentaZo.Project.PackageImport.Wizard.TermBases;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories;
using RentaZo.Project.ServerProject.PackageHub;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.PackageImport.Importers.Handoff
{
    /// <summary>
    /// Helper class for the wizard import process. This concrete importer class is capable of
    /// importing an handoff package into a server project.
    /// </summary>
    internal class ServerHandoffPackageImporter : HandoffPackageImporter<ServerProjectDocument>
    {
        private readonly IServerProjectRegistry projectRegistry;
        private readonly string serverUrl;
        private readonly IServerProjectManager serverProjectManager;

        public ServerHandoffPackageImporter
        (
            IPackageImportController<ServerProjectDocument> importController,
            IServerProjectRegistry projectRegistry,
            IServerProjectManager serverProjectManager,
            string packagePath,
            string serverUrl)
            : base(importController, packagePath)
        {
            // Each dependency is rejected with ArgumentNullException when null, so the other
            // methods use these fields without checks.
            this.projectRegistry = projectRegistry ?? throw new ArgumentNullException(nameof(projectRegistry));
            this.serverUrl = serverUrl ?? throw new ArgumentNullException(nameof(serverUrl));
            this.serverProjectManager = serverProjectManager ?? throw new ArgumentNullException(nameof(serverProjectManager));
        }

        /// <summary>
        /// Offers only projects that were not themselves created from a handoff package. The source
        /// language must match exactly, and the project's targets must include every package
        /// target; extra project targets are allowed. For example, a package en→de,fr matches a
        /// project en→de,fr,it but not en→de. A package with no targets matches any project with
        /// the same source, since All is true on an empty sequence.
        /// </summary>
        protected override IEnumerable<ProjectSelectorItemViewModel> GetAvailableProjects(HandoffPackageInfo packageInfo)
        {
            return projectRegistry.GetProjects()
                .Where(p => !p.CreatedFromHandoffPackage)
                .Where(p => p.SourceLangCode == packageInfo.SourceLangCode && packageInfo.TargetLangCodes.All(x => p.TargetLangCodes.Contains(x)))
                .Select(p => new ProjectSelectorItemViewModel(p));
        }

        protected override bool IsPackageAlreadyImported(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // Reads every package detail stored for the project on the server.
            var packageDetails = serverProjectManager.GetServerProjectPackageDetails(projectInfo.Guid);

            // OfType skips non-handoff details. A match on the original package GUID means this
            // package is already in the project, whatever name it was given.
            return packageDetails
                .OfType<ServerProjectHandoffPackageDetails>()
                .Any(handoffDetails => handoffDetails.OriginalPackageGuid == packageInfo.PackageGuid);
        }

        protected override WizardPageViewModel CreateConfirmPackagePage
        (
            WizardState wizardState,
            HandoffPackageInfo packageInfo,
            ProjectBasicInfo projectInfo)
        {
            // Documents load only when the page invokes the delegate. The project's existing
            // package names are fetched now and passed to the page as names already in use.
            return new ConfirmPackageViewModel
            (
                wizardState,
                initDocuments: () => GetPackageDocuments(packageInfo),
                alreadyUsedPackageNames: importController.GetProjectPackageNames(projectInfo));
        }

        protected override IEnumerable<PackageTMItemViewModel> GetCompatiblePackageTMs(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // A server project is offered only the package translation memories that are not
            // remote; the base class does the compatibility filtering.
            return base.GetCompatiblePackageTMs(packageInfo, projectInfo).Where(x => !x.IsRemote);
        }

        protected override IEnumerable<PackageTBItemViewModel> GetCompatiblePackageTBs(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // Same non-remote restriction as for translation memories, applied to termbases.
            return base.GetCompatiblePackageTBs(packageInfo, projectInfo).Where(x => !x.IsRemote);
        }

        protected override IEnumerable<PackageLDItemViewModel> GetCompatiblePackageLDs(HandoffPackageInfo packageInfo, ProjectBasicInfo projectInfo)
        {
            // Same non-remote restriction, applied to LiveDocs.
            return base.GetCompatiblePackageLDs(packageInfo, projectInfo).Where(x => !x.IsRemote);
        }

        protected override WizardPageViewModel CreateTermBasesPage
        (
            WizardState wizardState,
            HandoffPackageInfo packageInfo,
            ProjectBasicInfo projectInfo)
        {
            // The package and project lists are deferred through lambdas bound to this package and
            // project. The selectable termbases come from the controller's method directly, with
            // no project argument.
            return new TermBasesPageViewModel
            (
                isServer: true,
                wizardState,
                initPackageTBs: () => GetCompatiblePackageTBs(packageInfo, projectInfo),
                initProjectTBs: () => importController.GetProjectTermBases(projectInfo),
                initLocalOrServerTBs: importController.GetTermBases
            );
        }

        protected override WizardPageViewModel CreateTranslationMemoriesPage
        (
            WizardState wizardState,
            HandoffPackageInfo packageInfo,
            ProjectBasicInfo projectInfo)
        {
            // Built in the same shape as the termbase page, with isServer set and lazily loaded
            // package and project lists.
            return new TranslationMemoriesPageViewModel
            (
                isServer: true,
                wizardState,
                initPackageTMs: () => GetCompatiblePackageTMs(packageInfo, projectInfo),
                initProjectTMs: () => importController.GetProjectTranslationMemories(projectInfo),
                initLocalOrServerTMs: importController.GetTranslationMemories
            );
        }

        protected override WizardPageViewModel CreateLiveDocsPage
        (
            WizardState wizardState,
            HandoffPackageInfo packageInfo,
            ProjectBasicInfo projectInfo)
        {
            // Built in the same shape as the termbase page, for LiveDocs.
            return new LiveDocsPageViewModel
            (
                isServer: true,
                wizardState,
                initPackageLDs: () => GetCompatiblePackageLDs(packageInfo, projectInfo),
                initProjectLDs: () => importController.GetProjectLiveDocs(projectInfo),
                initLocalOrServerLDs: importController.GetLiveDocs
            );
        }

        protected override WizardPageViewModel CreateLightResourcesPage
        (
            WizardState wizardState,
            HandoffPackageInfo packageInfo,
            ProjectBasicInfo projectInfo)
        {
            // Unlike the other resource pages, this one gets no server flag and only the package's
            // own compatible resources.
            return new LightResourcesPageViewModel
            (
                wizardState,
                initPackageResourcess: () => GetCompatiblePackageLightResources(packageInfo, projectInfo)
            );
        }

        protected override PackageImportResult ImportPackage
        (
            HandoffPackageInfo packageInfo,
            ProjectBasicInfo projectInfo,
            ServerProjectDocument projectDocument,
            HandoffPackageImportSettings importSettings)
        {
            var originalHandoffInfo = packageInfo.OriginalInfo;

            // DueDate uses the latest deadline among the server handoff's document changes when
            // server info is present; deadlines on day 3 and day 10 give day 10. Without server
            // info it uses the package's single Deadline. The server fields then become null, and
            // HandoffStoryId becomes Guid.Empty.
            var packageDetails = new ServerProjectHandoffPackageDetails
            {
                OriginalPackageGuid = packageInfo.PackageGuid,
                PackageName = importSettings.PackageName,
                DueDate = originalHandoffInfo.ServerHandoffPackageInfo != null
                    ? originalHandoffInfo.ServerHandoffPackageInfo.DocumentChanges.Max(d => d.Deadline)
                    : originalHandoffInfo.Deadline,
                AssignedTo = originalHandoffInfo.UserName,
                MasterProjectGuid = originalHandoffInfo.MasterProjectGuid,
                MasterProjectName = originalHandoffInfo.MasterProjectName,
                Description = originalHandoffInfo.Description,
                Subject = originalHandoffInfo.Subject,
                Domain = originalHandoffInfo.Domain,
                Client = originalHandoffInfo.ClientID,
                Project = originalHandoffInfo.ProjectID,
                NumberOfDocuments = originalHandoffInfo.NumberOfDocuments,
                HandoffVersion = originalHandoffInfo.HandoffVersion,
                HandoffRole = originalHandoffInfo.HandoffRoleEx,
                TargetLangCodes = originalHandoffInfo.NewTargetLangCodes.ToArray(),
                ServerUrl = originalHandoffInfo.ServerHandoffPackageInfo?.ServerAddress,
                HandoffStoryId = originalHandoffInfo.ServerHandoffPackageInfo?.HandoffStoryId ?? Guid.Empty,
                HandoffUserId = originalHandoffInfo.ServerHandoffPackageInfo?.HUID
            };

            // The id assigned by the server is written back onto the details object, so it must be
            // set before the import options below read PackageId.
            packageDetails.PackageId = serverProjectManager.AddServerProjectPackageDetails(projectInfo.Guid, packageDetails);

            // Each resource is keyed by its path inside the package. ToDictionary throws
            // ArgumentException if two entries share an ImportPath, and an entry with no Target
            // maps to a null value. Light resources are passed only as a set of paths, so
            // duplicate paths collapse.
            var importOptions = new ImportIntoExistingProjectSettings
            (
                packageDetailsId: packageDetails.PackageId,
                translationMemories: importSettings.TranslationMemories.ToDictionary(x => x.ImportPath, x => x.Target?.ToDto()),
                termbases: importSettings.Termbases.ToDictionary(x => x.ImportPath, x => x.Target?.ToDto()),
                liveDocs: importSettings.LiveDocs.ToDictionary(x => x.ImportPath, x => x.Target?.ToDto()),
                lightResources: new HashSet<string>(importSettings.LightResources.Select(x => x.ImportPath))
            );

            // The job targets the server URL this importer was constructed with, not the
            // ServerAddress stored in the package details.
            var controller = new HandoffPackageImportOnServerController
            (
                serverUrl,
                projectInfo.Guid,
                importSettings.PackagePath,
                false,
                false,
                new List<Guid>(),
                importOptions
            );

            // Runs the job under a progress form; the returned flag is the only outcome kept.
            var success = importController.ExecuteJobWithProgressForm(controller);

            // Lists the resource type names of every selected light resource, with duplicates
            // removed, whether or not the job succeeded.
            return new PackageImportResult
            (
                success,
                AffectedLightResources: importSettings.LightResources.Select(lr => lr.ResourceTypeName).ToHashSet()
            );
        }
    }
}
