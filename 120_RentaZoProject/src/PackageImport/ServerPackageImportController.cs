/*
 * Imports packages into projects on the one server whose URL the controller keeps for its whole
 * life. The static Import first checks that the user has the project manager or admin role and
 * that an open project document has no pending changes, then creates a controller and calls its
 * instance Import with the document. The overrides give that flow an importer, a filter on package
 * extensions, and lists of projects, packages, TMs, TBs and LiveDocs, all fetched from the server
 * by remoting with relogin forbidden. After a successful import, an open project document is
 * refreshed in place with its earlier target language reselected, or the imported project is
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Project.PackageImport.Importers;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.Models.Package.Handoff;
using RentaZo.Project.PackageImport.Wizard;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;
using RentaZo.Project.ServerProject;
using RentaZo.Project.ServerProject.PackageHub;
using RentaZo.Project.TabDocuments.Dashboard;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.PackageImport
{
    internal class ServerPackageImportController : PackageImportController<ServerProjectDocument>, IServerProjectRegistry
    {
        /// <summary>
        /// Server URL used by every session check, remoting call and resource query in this
        /// controller.
        /// </summary>
        private readonly string serverUrl;

        /// <summary>
        /// Worked out once in the constructor, so a session or server version that changes later is
        /// not seen by IsPackageExtensionSupported.
        /// </summary>
        private readonly bool serverSupportsHandoffPackages;

        /// <summary>
        /// A null serverUrl throws before any session is queried.
        /// </summary>
        public ServerPackageImportController(Bridarix.Utils.IParentForm parentForm, string serverUrl) : base(parentForm)
        {
            this.serverUrl = serverUrl ?? throw new ArgumentNullException(nameof(serverUrl));

            this.serverSupportsHandoffPackages = ServerSupportsHandoffPackages(serverUrl);
        }

        /// <summary>
        /// True only if the server has a valid active session and its version is at least the
        /// minimum for importing handoff packages into an existing project; with no session the
        /// version is not checked.
        /// </summary>
        internal virtual bool ServerSupportsHandoffPackages(string serverUrl)
        {
            return ClientSessionManager.Instance.HasValidActiveSession(serverUrl)
                && ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.ImportHandoffIntoExistingProject, serverUrl);
        }

        /// <summary>
        /// Returns false without importing if role validation fails or if the user declines the
        /// pending-changes warning of the given document.
        /// </summary>
        public static bool Import(Bridarix.Utils.IParentForm parentForm, string serverUrl, ServerProjectDocument projectDocument = null)
        {
            if (!ClientSessionManager.Instance.ValidateRoleUI(serverUrl, true, new Security.Role[] { Security.Role.ProjectManager, Security.Role.Admin }))
            {
                return false;
            }

            // With a null document the null-conditional yields null, which is not equal to false,
            // so the warning is skipped and import goes on.
            if (projectDocument?.WarnUserOfPendingChanges() == false)
            {
                return false;
            }

            var controller = new ServerPackageImportController(parentForm, serverUrl);
            return controller.Import(projectDocument);
        }

        protected override IPackageImporter<ServerProjectDocument> CreateImporter(string packagePath)
        {
            // Passes this controller for two of the factory's parameters, along with the server
            // URL.
            return new ServerPackageImporterFactory(this, this, serverUrl).CreateImporter(packagePath);
        }

        protected override bool IsPackageExtensionSupported(string extension)
        {
            // Only extensions the base accepts are considered further; anything it rejects stays
            // rejected.
            bool supported = base.IsPackageExtensionSupported(extension);
            if (supported)
            {
                // Handoff packages (.mqout) pass only when the server supports them; for example,
                // ".mqout" accepted by the base but with no active session gives false, while any
                // other accepted extension stays true.
                supported = (extension == ".mqout") ? serverSupportsHandoffPackages : true;
            }

            return supported;
        }

        public override ProjectBasicInfo ExtractProjectBasicInfo(ServerProjectDocument projectDocument)
        {
            return new ProjectBasicInfo(projectDocument);
        }

        /// <summary>
        /// Runs the import delegate only when the server allows importing into an existing project,
        /// then refreshes the dashboard and the open document or opens the project.
        /// </summary>
        public override bool ImportPackage(ProjectBasicInfo projectBasicInfo, ref ServerProjectDocument projectDocument, Func<PackageImportResult> import)
        {
            var hasValidActiveSession = ClientSessionManager.Instance.HasValidActiveSession(serverUrl);
            var importPackageIntoExistingProjectIsSupported = ClientSessionManager.Instance.IsServerVersionMinimum(
                ServerMinVersions.ImportPackageIntoExistingProject,
                serverUrl);
            // Returns false before the import delegate runs, so nothing is imported without a
            // valid session and a new enough server.
            if (!hasValidActiveSession || !importPackageIntoExistingProjectIsSupported)
            {
                return false;
            }

            var importResult = import();
            if (!importResult.Success)
            {
                return false;
            }

            // Refreshes every dashboard project list for this server URL so the imported project
            // shows up.
            DashboardRegistry.Instance.RefreshProjectListsWithSameUrl(serverUrl, null);

            if (projectDocument != null)
            {
                // The target language is read before the refresh and re-init steps and reselected
                // last, so the user stays on the same language after the document is rebuilt.
                var targetLangCode = projectDocument.CurrentTargetLangCode;

                projectDocument.RefreshServerProjectDetailedInfo();
                // Only the light resources the import reports as affected are passed for
                // re-initialisation.
                projectDocument.InitOrReInitProjectResources(importResult.AffectedLightResources);
                projectDocument.DocumentControl.ReInit(false);
                projectDocument.DocumentControl.UpdateCurrentLanguageSelector();
                projectDocument.DocumentControl.SelectLangInLanguageSelector(targetLangCode);
            }
            else
            {
                // With no open document, the imported project is opened by its GUID.
                ClientApplication.Instance.OnOpenServerProject(
                    serverUrl,
                    projectBasicInfo.Guid,
                    null,
                    null);
            }

            return true;
        }

        public override IEnumerable<string> GetProjectPackageNames(ProjectBasicInfo projectInfo)
        {
            // Package names come from the server's package details for the project, one per detail
            // entry.
            return RemotingObjectFactory
                .GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ForbidRelogin)
                .GetServerProjectPackageDetails(projectInfo.Guid)
                .Select(x => x.PackageName);
        }

        public override IEnumerable<ProjectTranslationMemoryItem> GetProjectTranslationMemories(ProjectBasicInfo projectInfo)
        {
            // The server can list one TM more than once for a project, hence the Distinct on GUIDs
            // and the grouping below.
            var tms = RemotingObjectFactory
                .GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ForbidRelogin)
                .ListServerProjectTMs(projectInfo.Guid);

            // Global infos for the distinct GUIDs, keyed by GUID; ToDictionary throws if two infos
            // share a GUID.
            var tmGlobalInfos = TMFunctions
                .ListRemoteTMs(serverUrl, tms.Select(tm => tm.Guid).Distinct().ToArray())
                .GlobalInfos
                .Cast<TMGlobalInfo>()
                .ToDictionary(tm => tm.Guid);

            // The grouping and projection run lazily when the caller enumerates; the two remote
            // calls above have already run by then.
            return tms
                .GroupBy(x => x.Guid)
                .Select(x =>
                {
                    // The indexer throws KeyNotFoundException if a project TM has no matching
                    // global info.
                    var tmInfo = tmGlobalInfos[x.Key];

                    // Each flag is true if any entry in the group has it, so a TM listed once with
                    // IsPrimary and once with IsMaster gets both flags.
                    var readOnly = x.Any(tm => tm.IsPrimary);
                    var readWrite = x.Any(tm => tm.IsMaster);

                    return new ProjectTranslationMemoryItem(
                        tmInfo.Guid,
                        tmInfo.Name,
                        tmInfo.LanguagePair.Source.LangCode,
                        tmInfo.LanguagePair.Target.LangCode,
                        readWrite,
                        readOnly);
                });
        }

        public override IEnumerable<TMGlobalInfo> GetTranslationMemories()
        {
            // Only TMs published on the server are listed.
            return TMFunctions
                .ListRemoteTMs(serverUrl, new HeavyResourceFilterInfo() { OnlyPublished = true })
                .GlobalInfos
                .Cast<TMGlobalInfo>();
        }

        public override IEnumerable<TBGlobalInfo> GetProjectTermBases(ProjectBasicInfo projectInfo)
        {
            // A deferred sequence of distinct TB GUIDs; it is materialised by the ToList below.
            var tbs = RemotingObjectFactory
                .GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ForbidRelogin)
                .ListServerProjectTBs(projectInfo.Guid)
                .Select(x => x.Guid).Distinct();

            var tbGlobalInfos = TBFunctions.GetInfos(serverUrl, tbs.ToList())?.Cast<TBGlobalInfo>();

            // A null result from GetInfos becomes an empty array, so callers never get null.
            return tbGlobalInfos ?? Array.Empty<TBGlobalInfo>();
        }

        public override IEnumerable<TBGlobalInfo> GetTermBases()
        {
            // Only TBs published on the server are listed.
            return TBFunctions
                .ListRemoteTBs(serverUrl, new HeavyResourceFilterInfo() { OnlyPublished = true })
                .GlobalInfos
                .Cast<TBGlobalInfo>();
        }

        public override IEnumerable<CorpusInfo> GetProjectLiveDocs(ProjectBasicInfo projectInfo)
        {
            var serverProjectManager = RemotingObjectFactory
                .GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ForbidRelogin);

            // Servers at or above the RentaZo113 minimum list project RDs directly; older ones
            // expose them only through the management data.
            var liveDocs = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.RentaZo113, serverUrl)
                ? serverProjectManager
                    .ListServerProjectRDs(projectInfo.Guid)
                    .Select(x => x.Guid)
                : serverProjectManager
                    .GetProjectDataForManagement2(projectInfo.Guid)
                    .RDs
                    .Select(x => x.Guid);

            // The chosen GUID sequence is materialised and resolved to corpus infos on the server.
            return CorpusFunctions.GetCorpusInfos(serverUrl, liveDocs.ToList());
        }

        public override IEnumerable<CorpusInfo> GetLiveDocs()
        {
            // Only corpora published on the server are listed.
            return CorpusFunctions.GetCorpusInfos(serverUrl, CorpusListFilter.OnlyPublished());
        }

        public IEnumerable<Networking.Common.ServerProject.ServerProjectInfo> GetProjects()
        {
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ForbidRelogin).ListServerProjectForManagement(false);
        }

        /// <summary>
        /// Package details of the given project, fetched from the server with relogin forbidden.
        /// </summary>
        public IEnumerable<ServerProjectPackageDetails> GetProjectPackageDetails(Guid projectGuid)
        {
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ForbidRelogin).GetServerProjectPackageDetails(projectGuid);
        }

        /// <summary>
        /// For each of the LQA and FontSubstitution resource types that the project already has on
        /// the server, calls UpdateResource on the package's light resources with that type name;
        /// other types are left as they are.
        /// </summary>
        public override void SetHandoffPackageLightResourcesImportAction(List<HandoffPackageLightResource> lightResources, ProjectBasicInfo projectInfo)
        {
            var resourcesLocal = LoadProjectResources(projectInfo.Guid);

            var lqa = resourcesLocal.Find(resource => resource.ResourceTypeName == "LQA");
            if (lqa != null)
            {
                UpdateResource(lightResources, "LQA");
            }

            var fontSubstitution = resourcesLocal.Find(resource => resource.ResourceTypeName == "FontSubstitution");
            if (fontSubstitution != null)
            {
                UpdateResource(lightResources, "FontSubstitution");
            }
        }

        protected virtual List<ServerProjectResourceInfo> LoadProjectResources(Guid guid)
        {
            // One remote call, materialised to a List so the caller can use Find on it.
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.ForbidRelogin).ListServerProjectResources(guid).ToList();
        }

        /// <summary>
        /// Imports an update package into the open server project through a handoff import job and
        /// refreshes the document when the job succeeds.
        /// </summary>
        public override bool ImportUpdatePackage(Guid packageMasterProjectGuid, ServerProjectDocument projectDocument, string packagePath)
        {
            // With no open project document, a warning is shown and false is returned, so no job
            // is started.
            if (projectDocument == null)
            {
                var titleRentazo = RentaZoResourceManager.Instance.GetTrickyString("ImportPackageWizard.UpdatePackageCannotBeImportedFromServerDashboardDialog.Title");
                var messageRentazo = RentaZoResourceManager.Instance.GetTrickyString("ImportPackageWizard.UpdatePackageCannotBeImportedFromServerDashboardDialog.Message");
                _ = MessageBox.Show(ParentForm.AsForm(), messageRentazo, titleRentazo, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            // Takes the first handoff package of the open project whose master project GUID
            // matches the update package; with none, an error is shown and false is returned.
            var package = projectDocument.ServerProjectDetailedInfo.PackageDetails.OfType<ServerProjectHandoffPackageDetails>()
                .FirstOrDefault(package => package.MasterProjectGuid == packageMasterProjectGuid);
            if (package == null)
            {
                var messageRentazo = RentaZoResourceManager.Instance.GetString("ImportHandoffPackageJob.DifferentHandoffStory");
                var titleRentazo = RentaZoResourceManager.Instance.GetString("ImportHandoffPackageJob.DifferentHandoffStory.Title");
                _ = MessageBox.Show(ParentForm.AsForm(), messageRentazo, titleRentazo, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            var serverProjectGuid = projectDocument.ServerProjectGuid;
            // The TM, TB and LiveDoc mappings and the final set are passed empty, so the settings
            // name no import targets beyond the package ID.
            var tmMapping = new Dictionary<string, ImportIntoTMTarget>();

            var tbMapping = new Dictionary<string, ImportIntoTBTarget>();

            var ldMapping = new Dictionary<string, ImportIntoLDTarget>();

            var settings = new ImportIntoExistingProjectSettings(package.PackageId, tmMapping, tbMapping, ldMapping, new HashSet<string>());

            // No project TM or TB is imported (the controller has no relock option).
            var requestController = new HandoffPackageImportOnServerController(serverUrl, serverProjectGuid, packagePath,
                false, false, new List<Guid>(), settings);

            // Runs the job with a progress form and waits until that form has closed before using
            // the result.
            var result = ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(requestController, ParentForm.AsForm());
            if (result)
            {
                // Same refresh sequence as after ImportPackage, but InitOrReInitProjectResources
                // gets null instead of a list of affected resources.
                var targetLangCode = projectDocument.CurrentTargetLangCode;

                projectDocument.RefreshServerProjectDetailedInfo();
                projectDocument.InitOrReInitProjectResources(null);
                projectDocument.DocumentControl.ReInit(false);
                projectDocument.DocumentControl.UpdateCurrentLanguageSelector();
                projectDocument.DocumentControl.SelectLangInLanguageSelector(targetLangCode);
            }

            return result;
        }
    }
}
