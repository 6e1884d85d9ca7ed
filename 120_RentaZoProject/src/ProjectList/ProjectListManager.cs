/*
 * Drives a project list view by choosing a layout and a context menu for the current server and
 * recycle-bin mode, then filling the view's Projects collection from the local project registry,
 * the local archive, or a server-side search call. Filtering either re-runs that fill, or applies
 * a compiled predicate to the items already loaded. The serverAddress field, set on each listing,
 * ties the public entry points, the selection memory and the alert refresh to one server. A
 * request counter makes an older server result give up once a newer request has started, and a
 * static lock guards the Projects collection between a list rebuild and an alert update. After a
 * server list is shown, alerts are requested; their completion handler marks each item and
 * restarts a timer that asks for them again.
 */
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Common.Remoting;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.WPF.Dashboard;
using RentaZo.Networking.Common.ServerProject;
using FreeTextSearchForProjects = RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ServerProject;
using RentaZo.Project.TabDocuments.Dashboard;
using RentaZo.Project.Telemetry;
using RentaZo.Security;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace RentaZo.Project.ProjectList
{
    /// <summary>
    /// One instance per project list view. The alert proxy's event keeps a reference to the
    /// instance, so Cleanup must be called when the view goes away.
    /// </summary>
    public class ProjectListManager
    {
        /// <summary>
        /// Menu for normal lists; listProjects assigns it to the view for local and non-recycle-bin
        /// server lists.
        /// </summary>
        private ContextMenu cmProjectListViewRentazoProjects;
        /// <summary>
        /// Menu for recycle-bin lists, local or remote.
        /// </summary>
        private ContextMenu cmProjectListViewRecycleBin;
        /// <summary>
        /// The three progress-mode check items are kept as fields so
        /// updateProgressCalculationModeAndCountTypeMenu can re-sync their checks and
        /// releaseContextMenuItems can detach their Click handlers.
        /// </summary>
        private ReleaseableMenuItem miBaseProgressOnCharacters;
        private ReleaseableMenuItem miBaseProgressOnSegments;
        private ReleaseableMenuItem miBaseProgressOnWords;
        /// <summary>
        /// Weighted-counts toggle, kept for the same re-sync and release as the progress items.
        /// </summary>
        private ReleaseableMenuItem miWeightedCounts;

        /// <summary>
        /// Used here only to turn the common filter string into an id for the listing telemetry
        /// event.
        /// </summary>
        private readonly ProjectSearchCommonFilters projectSearchCommonFilters = new ProjectSearchCommonFilters();

        /// <summary>
        /// Set true when a server listing gets past its guards. The alert handler stops its
        /// per-item loop when it sees true, so flags are not written onto items about to be
        /// replaced. It is reset to false only after a non-empty server list has been shown.
        /// </summary>
        private bool cancelRefreshingProjects;

        //Cancel the slow task of list projects if another list request has arrived
        //(In that case the result list will be garbage, so it did not make sense to finish it)
        private int currentListRequestId;

        /// <summary>
        /// Project List control.
        /// </summary>
        private readonly IProjectList projectListView;

        /// <summary>
        /// Address of the server whose list is shown; null until the first ListProjects call.
        /// FilterProjects, RefreshMemory, addServerItems and both alert handlers read it, so
        /// listProjects sets it before anything else.
        /// </summary>
        private string serverAddress;

        /// <summary>
        /// Selection memory keyed by server address, plus the literal "local client" key used for
        /// local items. Being static, it is shared by all instances and outlives any one of them.
        /// </summary>
        private static AutoValueDictionary<string, SelectionMemory<ProjectItemViewModel>> selectedProjectsByServers =
            new AutoValueDictionary<string, SelectionMemory<ProjectItemViewModel>>();

        /// <summary>
        /// Static lock shared by all instances; held while addServerProjectsToList rebuilds
        /// Projects and while onAlertsDownloadedForServer takes its snapshot of them.
        /// </summary>
        private static readonly object syncProjectAndAlertRefreshObject = new object();
        /// <summary>
        /// Periodic alert refresh. It is created but not started in the constructor; the first
        /// successful alert download starts it.
        /// </summary>
        private Timer updateAlertsTimer;
        /// <summary>
        /// Supplies the per-server filter memory, the search keywords and the search module used to
        /// build local predicates.
        /// </summary>
        private ProjectSearchFilterStore projectSearchFilterStore;
        private readonly IAlertDownloadProxy alertDownloadProxy;

        public delegate void OnRefreshListDelegate();
        /// <summary>
        /// Resolved from the container on every access with GetService, so it can be null; callers
        /// use the null-conditional operator.
        /// </summary>
        public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        /// <summary>
        /// Raised after a list has been rebuilt with its selection and filter applied. It is not
        /// raised for an empty local registry, for an empty, stale or failed server result, or for
        /// an early return in addServerItems.
        /// </summary>
        public event OnRefreshListDelegate OnRefreshList;

        /// <summary>
        /// Throws only for a null view; projectSearchFilterStore is not checked, but
        /// FilterProjects, ListProjects and the local predicate dereference it.
        /// </summary>
        public ProjectListManager(IProjectList projectListView, ProjectSearchFilterStore projectSearchFilterStore)
        {
            if (projectListView == null)
            {
                throw new ArgumentNullException("projectListView can not be NULL.");
            }

            this.projectListView = projectListView;
            this.projectSearchFilterStore = projectSearchFilterStore;

            // GetRequiredService throws if no alert proxy is registered, so construction fails
            // instead of failing later on first use.
            alertDownloadProxy = MSDependencyContainer.Instance.ServiceProvider
              .GetRequiredService<IAlertDownloadProxy>();

            // Menus are built before anything else can run, because the menu update and release
            // methods dereference the item fields unconditionally.
            buildContextMenus();

            // CacheInvalidationInterval is in seconds and Timer takes milliseconds, so a value of
            // 60 gives 60000 ms. System.Timers.Timer raises Elapsed on a thread-pool thread, not
            // the UI thread.
            updateAlertsTimer = new Timer(AlertDownloadProxy.CacheInvalidationInterval * 1000);
            updateAlertsTimer.Elapsed += updateAlertsTimer_Elapsed;

            // Kept for the lifetime of the instance and detached only in Cleanup.
            alertDownloadProxy.AlertsDownloadedForServer += onAlertsDownloadedForServer;
        }

        /// <summary>
        /// Receives status text through setErrorText, which tolerates null.
        /// CheckServerCompatibility calls it directly, so it must be set before a server list is
        /// requested.
        /// </summary>
        public IErrorMessageHandler ErrorMessageHandler { get; set; }

        // 120's dashboard functions view model hands its search module to the list and keeps each server's filters here.
        public RentaZo.Common.FreeTextSearchLogic.Parse.FreeTextSearchModule SearchModule { get; set; }

        public FilterMemory FilterMemory { get; } = new FilterMemory();

        public IProjectList ProjectListView
        {
            get
            {
                return projectListView;
            }
        }

        /// <summary>
        /// Detaches the alert event first, so a download finishing during teardown does not reach
        /// the timer that is disposed and nulled below. The instance must not be used afterwards,
        /// since updateAlertsTimer is null.
        /// </summary>
        public void Cleanup()
        {
            alertDownloadProxy.AlertsDownloadedForServer -= onAlertsDownloadedForServer;

            releaseContextMenuItems();

            updateAlertsTimer.Stop();
            updateAlertsTimer.Elapsed -= updateAlertsTimer_Elapsed;
            updateAlertsTimer.Dispose();
            updateAlertsTimer = null;
        }

        /// <summary>
        /// Stores the filter for the current server before applying it, so a later ListProjects for
        /// the same server reuses it. The server query is started without awaiting, so this method
        /// can return before the list is rebuilt.
        /// </summary>
        public void FilterProjects(string searchExpression, string commonFilter)
        {
            projectSearchFilterStore.FilterMemory.SetFilters(serverAddress, searchExpression, commonFilter);

            if (Defines.IsMyComputerUrl(serverAddress))
            {
                // The local recycle-bin list is filtered in memory, because its items come from
                // the archive controller and not from the registry.
                if (projectListView.DisplayState.Archived) //Special case: these comes from the (hard disk root) - m.recyclebin folder
                {
                    filterInMemory(searchExpression, commonFilter);
                }
                else
                {
                    // The normal local list is rebuilt from the registry with the new predicate.
                    addLocalItems(searchExpression, commonFilter);
                }

                return;
            }

            // Servers at 7.8.0 or later filter on their side through a fresh query; older ones
            // only filter the items already loaded.
            var actualVersion = ClientSessionManager.Instance.GetServerVersion(serverAddress);

            if (actualVersion.IsVersionMinimum(7, 8, 0))
            {
                addServerItems(searchExpression, commonFilter);
            }
            else
            {
                filterInMemory(searchExpression, commonFilter);
            }

        }

        /// <summary>
        /// Restores the filter remembered for this server, so switching back to a server shows it
        /// with the same search and common filter.
        /// </summary>
        public async Task ListProjects(string serverAddress, bool isRecycleBinModeEnabled = false)
        {
            var filterMemory = projectSearchFilterStore.FilterMemory.GetMemo(serverAddress);
            await listProjects(serverAddress, filterMemory.SearchFilter, filterMemory.CommonFilter, isRecycleBinModeEnabled);
        }

        /// <summary>
        /// Stores the view's current selection for the current server. It is skipped in archived
        /// views, so a recycle-bin selection does not overwrite the selection remembered for the
        /// normal list. serverAddress must already be set.
        /// </summary>
        public void RefreshMemory()
        {
            if (!projectListView.DisplayState.Archived)
            {
                selectedProjectsByServers[serverAddress].Memorize(projectListView);
            }
        }

        /// <summary>
        /// Pushes the stored progress mode into the view and re-syncs the menu checks, which a
        /// click on a checkable item may have toggled on its own.
        /// </summary>
        public void UpdateProgressCalculationMethod()
        {
            projectListView.ProgressCalculationMode = UserApplicationData.Instance.ProgressCalculationMode;
            updateProgressCalculationModeAndCountTypeMenu();
        }

        /// <summary>
        /// Returns false and shows a fatal error through ErrorMessageHandler when the server's
        /// version is not compatible with listing projects.
        /// </summary>
        public bool CheckServerCompatibility(string serverUrl)
        {
            var versionsAreCopatible = PMCompatibilityVersionCheckerInClient.CheckCompatibility(serverUrl, PMCompatibilityVersionChecker.Operation.ListProjects);

            if (!versionsAreCopatible.VersionsAreCompatible)
            {
                ErrorMessageHandler.IndicateFatalError(versionsAreCopatible.ErrorMessage);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks a layout from the two flags. My-computer with recycle bin gives LocalArchived,
        /// my-computer alone gives Local, a remote server with recycle bin gives RemoteArchived,
        /// and otherwise Remote. The layout is set before any items are loaded.
        /// </summary>
        private async Task listProjects(string serverAddress, string searchExpression = null, string commonFilter = null, bool isRecycleBinModeEnabled = false)
        {
            this.serverAddress = serverAddress;

            if (Defines.IsMyComputerUrl(serverAddress) && isRecycleBinModeEnabled)
            {
                projectListView.DisplayState.Layout = ProjectListLayouts.LocalArchived;
            }
            else if (Defines.IsMyComputerUrl(serverAddress))
            {
                projectListView.DisplayState.Layout = ProjectListLayouts.Local;
            }
            else if (isRecycleBinModeEnabled)
            {
                projectListView.DisplayState.Layout = ProjectListLayouts.RemoteArchived;
            }
            else
            {
                projectListView.DisplayState.Layout = ProjectListLayouts.Remote;
            }

            // The local recycle bin is filled from the archive controller, and the literal "local
            // client" address is filled from the registry. Every other address goes through
            // addServerItems, which returns at once for my-computer URLs. Each context menu is
            // assigned only after the items have been loaded.
            if (isRecycleBinModeEnabled && Defines.IsMyComputerUrl(serverAddress))
            {
                addRecycleBinItemsForMyComputer();

                projectListView.ContextMenu = cmProjectListViewRecycleBin;
            }
            else if (serverAddress == "local client")
            {
                addLocalItems(searchExpression, commonFilter);

                projectListView.ContextMenu = cmProjectListViewRentazoProjects;
            }
            else
            {
                await addServerItems(searchExpression, commonFilter);

                projectListView.ContextMenu = isRecycleBinModeEnabled
                    ? cmProjectListViewRecycleBin
                    : cmProjectListViewRentazoProjects;
            }
        }

        /// <summary>
        /// The predicate is built before the list is cleared. With an empty or null registry, the
        /// list stays empty with a message, and selection recall, notification and telemetry are
        /// skipped.
        /// </summary>
        private void addLocalItems(string searchExpression = null, string commonFilter = null)
        {
            var predicate = getLocalFilterPredicate(searchExpression, commonFilter);

            projectListView.Projects.Clear();

            if (ProjectRegisty.projectList == null || ProjectRegisty.projectList.Count() <= 0)
            {
                setErrorText(RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.NoLocalProjectsForFilter", null));
                return;
            }

            // Only registry entries whose ServerURL is the my-computer URL are listed, so local
            // copies of server projects registered under a server URL are left out.
            foreach (var projectInfoBlock in ProjectRegisty.projectList)
            {
                if (Defines.IsMyComputerUrl(projectInfoBlock.CoreInfo.ServerURL))
                {
                    projectListView.Projects.Add(new ProjectItemViewModel(projectInfoBlock));
                }
            }

            // The selection is recalled before the predicate is applied, so items that are
            // recalled but filtered out are hidden rather than dropped.
            selectedProjectsByServers["local client"].Recall(projectListView);
            applyPredicate(predicate);

            setErrorText(null);

            OnRefreshList?.Invoke();

            // The resource telemetry job runs only after a local list has been filled.
            ProjectResourceTelemetryCollector.TryRunBackgroundJob(TelemetryLogger);
        }

        /// <summary>
        /// Throws when the current server is not my computer. The rebuild runs inside a
        /// SelectionReservoir scope on the view, disposed right after the items are added. No
        /// search predicate is applied here; FilterProjects filters this list in memory.
        /// </summary>
        private void addRecycleBinItemsForMyComputer()
        {
            if (!Defines.IsMyComputerUrl(serverAddress))
            {
                throw new InvalidOperationException();
            }

            using (new SelectionReservoir<ProjectItemViewModel>(projectListView))
            {
                projectListView.Projects.Clear();

                foreach (var archivedItem in ArchiveProjectController.Instance.ArchivedProjects)
                {
                    projectListView.Projects.Add(new RecycleBinItemViewModel(archivedItem));
                }
            }

            setErrorText(null);
            OnRefreshList?.Invoke();
        }

        /// <summary>
        /// The id is taken before any early return, so even a request that bails out makes an older
        /// one still awaiting the server discard its result.
        /// </summary>
        private async Task addServerItems(string searchExpression = null, string commonFilter = null)
        {
            //Cancel the slow task if another list request has arrived
            //(In that case the result list will be garbage, so it did not make sense to finish it)
            var requestId = ++currentListRequestId;

            //In this case, we would like to get a "not logged in" error
            //We can succeed with this at the moment, since this function may be
            //called even if the user is not logged in
            if (Defines.IsMyComputerUrl(serverAddress) || !ClientSessionManager.Instance.HasValidActiveSession(serverAddress))
            {
                return;
            }

            var serverCompatibilityCheckerCanAllowQuery = CheckServerCompatibility(serverAddress);

            //If not compatible, an error message will be shown to user, so it is quite safe to give up the listing here
            if (!serverCompatibilityCheckerCanAllowQuery)
            {
                return;
            }

            // A missing edition, or one that sorts below Workgroup, ends the listing silently and
            // leaves the current items and error text as they are.
            var edition = ActivationHandler.GetStrongestEdition(new Activator.Common.Product(Activator.Common.Product.ProductTypes.RentaZo));
            if (edition == null || edition.EditionType < Activator.Common.Edition.EditionTypes.Workgroup)
            {
                return;
            }

            //Cancel refreshing server projects updates if we are going to refresh from server
            cancelRefreshingProjects = true;

            ServerProjectForListingInfo[] serverProjectInfos = null;
            var serverVersion = ClientSessionManager.Instance.GetServerVersion(serverAddress);

            // Filled only when a search expression exists; it is used only for telemetry.
            string[] achievedCustomProperties = null;

            // Collects the IDs of search-box property keywords for which any translation occurs in
            // the expression, sorted ordinally. string.Contains is case-sensitive here, so a
            // translation "Client" does not match an expression containing "client:".
            if (searchExpression != null)
            {
                var keywords = projectSearchFilterStore.RetrieveSearchKeywords(serverAddress);
                var propertyPart = keywords.GetPropertyKeywords(KeywordContext.SearchBox, null);
                achievedCustomProperties = propertyPart.Where(property => property.Translations.Any(translation => searchExpression.Contains(translation.Text)))
                                                        .Select(property => property.ID)
                                                        .OrderBy(propertyId => propertyId, StringComparer.Ordinal)
                                                        .ToArray();
            }

            // Telemetry event, completed with server timings and counts once the search returns.
            var measurement = new ProjectListingEvent
            {
                QuickFilter = projectSearchCommonFilters.RetrieveIdByCondition(commonFilter),
                CustomFilterPropertiesInUse = achievedCustomProperties
            };

            try
            {
                //project-list can be retrieved from server.
                var projectManager = RemotingObjectFactory.GetServerProjectManager(serverAddress, RemotingGuiBehavior.NoGUI);

                // Listing is only supported for servers at 7.8.0 or later; any other version
                // throws, and the outer catch shows the generic message for it.
                if (serverVersion.IsVersionMinimum(7, 8, 0))
                {
                    bool hasErrorHappened = false;
                    // The blocking remote call runs on the thread pool, so the caller's thread is
                    // free while the server filters. Any exception becomes the hasErrorHappened
                    // flag with a null result, so it is reported as an error and not rethrown.
                    var searchResult = await Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            var localProductVersion = ActivationHandler.GetMainProductVersion();
                            // The two requests differ only in shortDatePattern, which is sent only
                            // when the local product version meets the FreeTextSearchByShortDate
                            // minimum. Languages are the UI language followed by "en".
                            if (ServerMinVersions.FreeTextSearchByShortDate.IsMinimumRequirementMetBy(localProductVersion))
                            {
                                // listOnlyInQuotingProjects is true only when the common filter is
                                // exactly the string "status: in quoting".
                                return projectManager.ListProjectsWithSearch(new FreeTextSearchForProjects.ListProjectsWithSearchRequest(
                                    searchExpression: searchExpression,
                                    projectFilter: commonFilter,
                                    languages: new string[2]
                                    {
                                        UserApplicationData.Instance.CurrentUILanguage,
                                        "en"
                                    },
                                    progressBasedOn: (ushort)UserApplicationData.Instance.ProgressCalculationMode,
                                    useWeightedCounts: UserApplicationData.Instance.UseWeightedCounts,
                                    listOnlyInQuotingProjects: commonFilter == "status: in quoting",
                                    listOnlyArchivedProjects: projectListView.DisplayState.Archived,
                                    shortDatePattern: CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern
                                    ));
                            }
                            else
                            {
                                return projectManager.ListProjectsWithSearch(new FreeTextSearchForProjects.ListProjectsWithSearchRequest(
                                    searchExpression: searchExpression,
                                    projectFilter: commonFilter,
                                    languages: new string[2]
                                    {
                                        UserApplicationData.Instance.CurrentUILanguage,
                                        "en"
                                    },
                                    progressBasedOn: (ushort)UserApplicationData.Instance.ProgressCalculationMode,
                                    useWeightedCounts: UserApplicationData.Instance.UseWeightedCounts,
                                    listOnlyInQuotingProjects: commonFilter == "status: in quoting",
                                    listOnlyArchivedProjects: projectListView.DisplayState.Archived,
                                    shortDatePattern: null
                                    ));
                            }
                        }
                        catch
                        {
                            hasErrorHappened = true;
                            return null;
                        }
                    });

                    // The stale check comes before any error text or list change. For example,
                    // request 5 still waiting when request 6 starts finds currentListRequestId
                    // equal to 6 and returns without touching the view.
                    if (currentListRequestId != requestId)
                    {
                        //Canceling (giving up) the work - since a new (better) request has arrived while filtering on the server side
                        return;
                    }

                    // A failed call shows the generic message and leaves the old items in the
                    // list.
                    if (hasErrorHappened)
                    {
                        setErrorText(RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.CouldNotGetProjectListFromServer", null));
                        return;
                    }

                    // A server-side timeout gets its own message and also leaves the list
                    // unchanged.
                    if (searchResult.AbortTimeout)
                    {
                        setErrorText(RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.FilteringTimedOut", null));
                        return;
                    }

                    // For a non-admin user the PM project count is reported as the total; a
                    // non-admin with 12 results reports 12 for both counts.
                    measurement.TimeServer = searchResult.ElapsedTime.ToString();
                    measurement.IsAdminUser = searchResult.IsAdminUser.ToString();
                    measurement.ProjectCount = (searchResult.ServerProjectInfos?.Length ?? 0).ToString();
                    measurement.ProjectCountInWhichUserIsPM = searchResult.IsAdminUser ? searchResult.ProjectCountInWhichUserIsPM.ToString() : measurement.ProjectCount;
                    TelemetryLogger?.TrackEvent(measurement);

                    // Drops results whose closed status does not match the view, and may show a
                    // message box about it.
                    serverProjectInfos = filterSearchResult(searchResult.ServerProjectInfos);
                }
                else
                {
                    throw new NotSupportedException("Old servers are not supported.");
                }

                // This is called even for an empty or null result, so the old items are cleared
                // before the no-projects message is shown. In that case selection recall and
                // OnRefreshList are skipped, and cancelRefreshingProjects stays true.
                addServerProjectsToList(serverProjectInfos);

                if (serverProjectInfos == null || serverProjectInfos.Count() <= 0)
                {
                    setErrorText(RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.NoOnlineProjectsForFilter", null));
                    return;
                }

                // Since it is a full refresh start, it is a new list of items, so cancel the refreshing of project list possibly in-progress
                cancelRefreshingProjects = false;
                // The selection is recalled only after the list has been rebuilt, so it can match
                // against the new items.
                selectedProjectsByServers[serverAddress].Recall(projectListView);
                setErrorText(null);

                OnRefreshList?.Invoke();
            }
            catch (Exception ex)
            {
                // Any other failure, including the version exception above, is logged at verbose
                // level and shown as the generic message.
                Log.WriteVerbose("Failed to get project list", ex);
                setErrorText(RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.CouldNotGetProjectListFromServer", null));
            }
        }

        /// <summary>
        /// Rebuilds Projects under the shared lock, so the alert handler never copies a half-built
        /// list. A null or empty input returns inside the lock, which clears the list and also
        /// skips the alert request at the end.
        /// </summary>
        private void addServerProjectsToList(ServerProjectForListingInfo[] projectInfos)
        {
            lock (syncProjectAndAlertRefreshObject)
            {
                projectListView.Projects.Clear();

                if (projectInfos == null || !projectInfos.Any())
                {
                    return;
                }

                foreach (ServerProjectForListingInfo info in projectInfos)
                {
                    // we list the remote projects and show also the projects, which we have downloaded with the
                    // link of a local project.
                    Guid idOfLocalProject = Guid.Empty;

                    // Finds the registry entry that is a local copy of this server project. The
                    // first match wins, and Guid.Empty means none was found.
                    foreach (var projectInfoBlock in ProjectRegisty.projectList)
                    {
                        if ((projectInfoBlock.LocalCopyInfo != null)
                             && (projectInfoBlock.LocalCopyInfo.ServerProjectGuid == info.Guid))
                        {
                            idOfLocalProject = projectInfoBlock.CoreInfo.ID;
                            break;
                        }
                    }

                    var blockForServerProject = new ProjectAdminInfoBlock(info, serverAddress);

                    // Archived views get recycle-bin items whose AbsolutePath is the server
                    // address; a null TimeClosed becomes DateTime's default value.
                    if (projectListView.DisplayState.Archived)
                    {
                        projectListView.Projects.Add(new RecycleBinItemViewModel(new ArchivedProjectItem()
                        {
                            AbsolutePath = serverAddress,
                            Archived = info.TimeClosed.GetValueOrDefault(),
                            Created = info.CreationTime,
                            Name = info.Name,
                            SizeSegments = blockForServerProject.TotalNumberOfSegments,
                            ProjectInfo = blockForServerProject
                        }));
                    }
                    else
                    {
                        // Normal views get project items linked to their local copy, if one
                        // exists.
                        var viewModel = new ProjectItemViewModel(blockForServerProject)
                        {
                            IdOfLocalCopy = idOfLocalProject
                        };

                        projectListView.Projects.Add(viewModel);
                    }
                }
            }

            //Request  alerts from the alert cache
            alertDownloadProxy.GetAlertsAsync(serverAddress);
        }

        /// <summary>
        /// Returns null for null input. The archived view keeps results that are not ServerActive,
        /// and the normal view drops ServerArchived ones. One message box is shown if anything was
        /// dropped, however many: 10 results with 2 mismatched return 8 and show one message.
        /// </summary>
        private ServerProjectForListingInfo[] filterSearchResult(ServerProjectForListingInfo[] result)
        {
            if (result == null)
            {
                return null;
            }

            var showAlert = true;
            var filteredProjectInfos = new List<ServerProjectForListingInfo>();
            foreach (var projectInfo in result)
            {
                //here is some special handling, because the server doesn't handle the time closed value which we are using
                if (projectListView.DisplayState.Archived &&
                    projectInfo.ClosedStatus == ServerProjectStatus.ServerActive)
                {
                    showAlert = false;
                    continue;
                }

                if (!projectListView.DisplayState.Archived &&
                    projectInfo.ClosedStatus == ServerProjectStatus.ServerArchived)
                {
                    showAlert = false;
                    continue;
                }

                filteredProjectInfos.Add(projectInfo);
            }

            if (!showAlert)
            {
                System.Windows.Forms.MessageBox.Show(RentaZoResourceManager.Instance
                    .GetString("DashboardControl.RefreshList.RecycleBinAssert"), AppDefines.AppName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            return filteredProjectInfos.ToArray();
        }

        /// <summary>
        /// Stops the timer first, so no new request starts while alerts are applied. The timer is
        /// restarted only at the end, so the two early returns below leave it stopped, while a
        /// break on cancelRefreshingProjects still restarts it.
        /// </summary>
        private void onAlertsDownloadedForServer(string serverAddress, Exception exception = null)
        {
            updateAlertsTimer.Stop();

            if (serverAddress != this.serverAddress)
            {
                return;
            }

            if (projectListView == null)
            {
                //Projects have been removed from the list
                return;
            }

            // Copies the items under the lock and updates them outside it, so a list rebuild is
            // blocked only for the copy. cancelRefreshingProjects is checked per item, so a new
            // server listing cuts the loop short.
            var projectItems = new List<ProjectItemViewModel>();
            lock (syncProjectAndAlertRefreshObject)
            {
                foreach (ProjectItemViewModel pi in projectListView.Projects)
                {
                    projectItems.Add(pi);
                }
            }

            foreach (var projectItem in projectItems)
            {
                if (cancelRefreshingProjects)
                {
                    break;
                }

                // AreExportableDocumentsAvailable is set when any alert has type 3, and
                // AreAlertsPresent when any alert has another type. Alerts of types 3 and 3 set
                // only the first flag; types 3 and 5 set both. A null or empty list clears both
                // flags.
                var alerts = alertDownloadProxy.GetAlertsForProjectFromCache(serverAddress, projectItem.Id);
                if (alerts != null && alerts.Count > 0)
                {
                    bool hasExpDocs = false;
                    bool allAlertsVisible = true;

                    foreach (var alert in alerts)
                    {
                        if (alert.AlertType == 3)
                        {
                            hasExpDocs = true;
                        }
                        else
                        {
                            allAlertsVisible = false;
                        }
                    }

                    projectItem.AreAlertsPresent = !allAlertsVisible;
                    projectItem.AreExportableDocumentsAvailable = hasExpDocs;
                }
                else
                {
                    projectItem.AreAlertsPresent = false;
                    projectItem.AreExportableDocumentsAvailable = false;
                }
            }

            updateAlertsTimer.Start();
        }

        /// <summary>
        /// AutoReset keeps its default, so the timer fires every interval until it is stopped; the
        /// download handler's Stop and Start make each interval begin after the last download. It
        /// stops for good once the client has no server info for the address.
        /// </summary>
        private void updateAlertsTimer_Elapsed(object sender, EventArgs e)
        {
            //avoid updating anything if the user hasn't got any longer an active session with the server
            if (ClientSessionManager.Instance.GetServerInfo(serverAddress) == null)
            {
                updateAlertsTimer.Stop();
                return;
            }

            alertDownloadProxy.GetAlertsAsync(serverAddress);
        }

        /// <summary>
        /// A null predicate becomes a pass-all filter, so clearing the search shows every item. The
        /// view is refreshed once, after all filters are set.
        /// </summary>
        private void applyPredicate(Predicate<ProjectItemViewModel> predicate)
        {
            foreach (var viewModel in projectListView.Projects)
            {
                viewModel.Filter = predicate ?? (x => true);
            }

            projectListView.Refresh();
        }

        /// <summary>
        /// Only re-filters the items already in the view; nothing is reloaded.
        /// </summary>
        private void filterInMemory(string searchExpression, string commonFilter)
        {
            var filterPredicate = getLocalFilterPredicate(searchExpression, commonFilter);

            applyPredicate(filterPredicate);
        }

        /// <summary>
        /// Returns null, meaning no filtering, when the store has no search module. Otherwise the
        /// search expression and common filter are parsed into one compiled function, which is
        /// wrapped as a Predicate.
        /// </summary>
        private Predicate<ProjectItemViewModel> getLocalFilterPredicate(string searchExpression, string commonFilter)
        {
            var filterModule = projectSearchFilterStore.SearchModule;
            if (filterModule == null)
            {
                return null;
            }

            var searchParams = new LocalProjectSearchParams(searchExpression, commonFilter);
            var parser = filterModule.GetParseResult<ProjectItemViewModel>(searchParams);
            var filteringFunction = parser.GetCompiledFunction(true);

            Predicate<ProjectItemViewModel> predicate = t => filteringFunction(t);

            return predicate;
        }

        /// <summary>
        /// Uses the command id as its string resource key too.
        /// </summary>
        private void addContextMenuItem(string commandId, bool hasIcon = true)
        {
            addContextMenuItem(commandId, commandId, hasIcon);
        }

        /// <summary>
        /// Adds the item to the normal menu and registers it under the command id with the current
        /// window's command manager.
        /// </summary>
        private void addContextMenuItem(string commandId, string stringResource, bool hasIcon = true)
        {
            var item = createContextMenuItem(commandId, stringResource, hasIcon);

            cmProjectListViewRentazoProjects.Items.Add(item);

            CommandManager.Instance.CurrentWindowCommandManager.AddCommand(commandId, item);
        }

        /// <summary>
        /// Builds a submenu whose three checks come from the stored mode at build time. Clicks
        /// store the new mode, and the checks are re-synced later through
        /// UpdateProgressCalculationMethod.
        /// </summary>
        private void addContextMenuItemProgressCalculationMode()
        {
            var menu = new ReleaseableMenuItem
            {
                Header = RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn"),
            };

            miBaseProgressOnCharacters = new ReleaseableMenuItem
            {
                Header = RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn.Chars"),
                IsCheckable = true,
                IsChecked = UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Characters,

            };
            miBaseProgressOnSegments = new ReleaseableMenuItem
            {
                Header = RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn.Segments"),
                IsCheckable = true,
                IsChecked = UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments

            };
            miBaseProgressOnWords = new ReleaseableMenuItem
            {
                Header = RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn.Words"),
                IsCheckable = true,
                IsChecked = UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words

            };

            miBaseProgressOnCharacters.Click += miBaseProgressOnCharacters_Click;
            miBaseProgressOnSegments.Click += miBaseProgressOnSegments_Click;
            miBaseProgressOnWords.Click += miBaseProgressOnWords_Click;

            menu.Items.Add(miBaseProgressOnCharacters);
            menu.Items.Add(miBaseProgressOnSegments);
            menu.Items.Add(miBaseProgressOnWords);
            cmProjectListViewRentazoProjects.Items.Add(menu);
        }

        /// <summary>
        /// The click handler flips the stored setting and writes IsChecked from the result, so the
        /// check always matches the setting whatever WPF toggled on its own.
        /// </summary>
        private void addContextMenuItemWeightedCounts()
        {
            miWeightedCounts = new ReleaseableMenuItem
            {
                Header = RentaZoResourceManager.Instance.GetString("ProjectList.ContextMenuStripItem.WeightedCounts"),
                IsCheckable = true,
                IsChecked = UserApplicationData.Instance.UseWeightedCounts
            };

            cmProjectListViewRentazoProjects.Items.Add(miWeightedCounts);
            miWeightedCounts.Click += miWeightedCounts_Click;
        }

        /// <summary>
        /// Same as addContextMenuItem, but targets the recycle-bin menu.
        /// </summary>
        private void addRecycleBinContextMenuItem(string commandId, string stringResource, bool hasIcon = true)
        {
            var item = createContextMenuItem(commandId, stringResource, hasIcon);

            cmProjectListViewRecycleBin.Items.Add(item);

            CommandManager.Instance.CurrentWindowCommandManager.AddCommand(commandId, item);
        }

        /// <summary>
        /// Menu order follows the order of these calls, with separators between groups.
        /// ReadOnlyCheckOut is the only entry without an icon, and the report entry uses a literal
        /// command id.
        /// </summary>
        private void buildContextMenuRentazo()
        {
            addContextMenuItem(AppCommands.OpenManage, "Open", true);
            addContextMenuItem(AppCommands.Rename, true);
            addContextMenuItem(AppCommands.ReplaceUser, true);
            cmProjectListViewRentazoProjects.Items.Add(new Separator());
            addContextMenuItem(AppCommands.NewProjectFromTemplate, "CreateLocalFromTemplate", true);
            addContextMenuItem(AppCommands.NewProject, "CreateLocal", true);
            addContextMenuItem(AppCommands.CreateRemoteFromTemplate, true);
            addContextMenuItem(AppCommands.CreateRemote, true);
            addContextMenuItem(AppCommands.ImportPackageIntoExistingProject, true);
            addContextMenuItem(AppCommands.ImportPackageIntoNewProject, true);
            addContextMenuItem(AppCommands.CheckoutServerProject, true);
            addContextMenuItem(AppCommands.ReadOnlyCheckOut, false);
            addContextMenuItem(AppCommands.PublishOnServer, true);
            addContextMenuItem(AppCommands.OpenForManagement, true);
            addContextMenuItem(AppCommands.CloneProject, true);
            addContextMenuItem(AppCommands.LinkProjectToCPQuote, true);
            addContextMenuItem(AppCommands.UnlinkProjectFromCPQuote, true);
            addContextMenuItem(AppCommands.ReconnectToCC, true);
            cmProjectListViewRentazoProjects.Items.Add(new Separator());
            addContextMenuItem(AppCommands.DeliverProjectToCPExport, true);
            addContextMenuItem(AppCommands.DeliverProjectToCPExternal, true);
            addContextMenuItem(AppCommands.WrapUp, true);
            addContextMenuItem(AppCommands.MoveToRecycleBin, true);
            addContextMenuItem(AppCommands.ViewRecycleBin, true);
            addContextMenuItem(AppCommands.ArchiveProject, true);
            addContextMenuItem(AppCommands.ViewArchive, true);
            addContextMenuItem(AppCommands.BackupSelected, true);
            cmProjectListViewRentazoProjects.Items.Add(new Separator());
            addContextMenuItemProgressCalculationMode();
            addContextMenuItemWeightedCounts();
            cmProjectListViewRentazoProjects.Items.Add(new Separator());
            addContextMenuItem("CreateProjectReport", "CreateProjectReport", true);
        }

        /// <summary>
        /// Each entry uses its command id as its string resource key.
        /// </summary>
        private void buildContextMenuRecycleBin()
        {
            addRecycleBinContextMenuItem(AppCommands.RecycleBinDelete, AppCommands.RecycleBinDelete, true);
            addRecycleBinContextMenuItem(AppCommands.RecycleBinRestore, AppCommands.RecycleBinRestore, true);
            addRecycleBinContextMenuItem(AppCommands.RecycleBinEmpty, AppCommands.RecycleBinEmpty, true);
            addRecycleBinContextMenuItem(AppCommands.RecycleBinBackToNormal, AppCommands.RecycleBinBackToNormal, true);
        }

        /// <summary>
        /// Runs once, from the constructor; both menus exist before either is filled.
        /// </summary>
        private void buildContextMenus()
        {
            cmProjectListViewRentazoProjects = new ContextMenu();
            cmProjectListViewRecycleBin = new ContextMenu();

            buildContextMenuRentazo();
            buildContextMenuRecycleBin();
        }

        /// <summary>
        /// The header comes from the "Commands." string resource, with line breaks turned into
        /// spaces. The icon is a relative pack URI in the controls assembly named after the command
        /// id, so "Rename" loads ProjectListContextMenu-WPF/Rename.png.
        /// </summary>
        private ReleaseableMenuItem createContextMenuItem(string commandId, string stringResource, bool hasIcon = true)
        {
            var item = new ReleaseableMenuItem
            {
                Header = RentaZoResourceManager.Instance.GetTrickyString("Commands." + stringResource, null).Replace(Environment.NewLine, " ")
            };

            if (hasIcon)
            {
                item.Icon = new System.Windows.Controls.Image
                {
                    Source = new BitmapImage(
                        new Uri("/RentaZo.Controls;component/Resources/ProjectListContextMenu-WPF/" + commandId + ".png",
                        UriKind.Relative))
                };
            }
            return item;
        }

        /// <summary>
        /// Stores the mode and broadcasts a full GUI refresh; the view's own mode changes when
        /// UpdateProgressCalculationMethod runs.
        /// </summary>
        private void miBaseProgressOnCharacters_Click(object sender, RoutedEventArgs e)
        {
            UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Characters;
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.All);
        }

        private void miBaseProgressOnSegments_Click(object sender, RoutedEventArgs e)
        {
            UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Segments;
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.All);
        }

        private void miBaseProgressOnWords_Click(object sender, RoutedEventArgs e)
        {
            UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Words;
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.All);
        }

        /// <summary>
        /// Flips the stored setting and then mirrors it into the check before broadcasting the
        /// refresh.
        /// </summary>
        private void miWeightedCounts_Click(object sender, RoutedEventArgs e)
        {
            UserApplicationData.Instance.UseWeightedCounts = !UserApplicationData.Instance.UseWeightedCounts;
            miWeightedCounts.IsChecked = UserApplicationData.Instance.UseWeightedCounts;
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.All);
        }

        /// <summary>
        /// Called from Cleanup. OfType visits the top-level ReleaseableMenuItem entries of each
        /// menu and skips separators.
        /// </summary>
        private void releaseContextMenuItems()
        {
            //release event handlers to make them garbage collected
            miBaseProgressOnCharacters.Click -= miBaseProgressOnCharacters_Click;
            miBaseProgressOnSegments.Click -= miBaseProgressOnSegments_Click;
            miBaseProgressOnWords.Click -= miBaseProgressOnWords_Click;
            miWeightedCounts.Click -= miWeightedCounts_Click;

            //release icons
            foreach (ReleaseableMenuItem item in cmProjectListViewRentazoProjects.Items.OfType<ReleaseableMenuItem>())
            {
                item.Release();
            }

            foreach (ReleaseableMenuItem item in cmProjectListViewRecycleBin.Items.OfType<ReleaseableMenuItem>())
            {
                item.Release();
            }
        }

        /// <summary>
        /// Sets every check from the stored settings, so exactly one progress item is checked after
        /// a click may have cleared it.
        /// </summary>
        private void updateProgressCalculationModeAndCountTypeMenu()
        {
            miBaseProgressOnCharacters.IsChecked = UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Characters;
            miBaseProgressOnSegments.IsChecked = UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments;
            miBaseProgressOnWords.IsChecked = UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words;
            miWeightedCounts.IsChecked = UserApplicationData.Instance.UseWeightedCounts;
        }

        /// <summary>
        /// Without a handler the text is dropped; a null text clears the message shown.
        /// </summary>
        private void setErrorText(string errorText = null)
        {
            if (ErrorMessageHandler != null)
            {
                ErrorMessageHandler.ErrorMessage = errorText;
            }
        }
    }
}
