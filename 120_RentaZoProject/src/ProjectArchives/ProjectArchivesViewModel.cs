/*
 * Shows the project archives stored on a server as a sortable, searchable tree and keeps it in
 * step with the dashboard view model that owns the server address. The constructor wires up the
 * sort box, the free-text search box and the selection command. Refresh or an expanding folder
 * calls UpdateFileList, which lists archives through a server job, rebuilds the tree while keeping
 * selection and expansion by entry id, re-sorts it and updates the status bar. A search started
 * during a download is parked in searchFinishedCallback and resumed or completed when the download
 * ends. Failures set ErrorMessage and disable the navbar through IndicateFatalError.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;
using RentaZo.Project.ServerProject;
using RentaZo.Project.TabDocuments.Dashboard.PM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows;
using System.Threading;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common;
using System.Windows.Threading;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Networking.Common.ServerProject.ArchiveProject;
using RentaZo.Common.Models;
using RentaZo.Common.Remoting;

namespace RentaZo.Project.ProjectArchives
{
    public class ProjectArchivesViewModel : HierarchicalListViewViewModel, IErrorMessageHandler
    {
        private RentaZo.Project.TabDocuments.Dashboard.PM.PMDashboardViewModel dashboardViewModel;

        public event EventHandler SelectionChanged;
        /// <summary>
        /// Starts enabled and goes false only through IndicateFatalError; it returns to true only
        /// after a load that yields at least one entry.
        /// </summary>
        private bool isNavbarEnabled = true;
        private SortBoxViewModel sortBoxViewModel = new SortBoxViewModel();

        /// <summary>
        /// Set after a server listing completes without error, even an empty one, and cleared by
        /// Refresh; while true, UpdateFileList returns at once, so the archives are fetched from
        /// the server at most once per Refresh.
        /// </summary>
        private bool fullContentIsAvailable;
        private bool downloadingContent;
        private bool suspendSortPreferenceChangedNotifications;//suspend notifications when changing the sort properties
        private string searchingFor = string.Empty;
        private FreeTextSearchModule searchModule;
        /// <summary>
        /// Holds a search request that arrived before the listing was ready; the finally block of
        /// UpdateFileList takes it and clears it exactly once.
        /// </summary>
        private SearchBoxControl.SearchFinishedDelegate searchFinishedCallback;
        private string errorMessage;

        /// <summary>
        /// The order matters: SearchBoxViewModel must exist before any search command can fire, and
        /// the sort box must have its defaults before the first Sort in UpdateFileList reads them.
        /// </summary>
        public ProjectArchivesViewModel(ProjectArchivesView view, PMDashboardViewModel dashboardViewModel) : base(true)
        {
            this.dashboardViewModel = dashboardViewModel;
            this.dashboardViewModel.PropertyChanged += new PropertyChangedEventHandler(dashboardViewModel_PropertyChanged);
            this.initializeSortBox();
            this.initializeSearchControl();
            this.SelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(this.onSelectionChanged, this.selectionChangedCanExecute);
        }

        public RelayCommand<SelectionChangedEventArgs> SelectionChangedCommand { get; private set; }

        public bool IsNavbarEnabled
        {
            get
            {
                return isNavbarEnabled;
            }

            set
            {
                isNavbarEnabled = value;
                base.RaisePropertyChanged("IsNavbarEnabled");
            }
        }

        /// <summary>
        /// False when no dashboard view model is set; otherwise it forwards the dashboard's flag,
        /// and dashboardViewModel_PropertyChanged re-raises its change notification here.
        /// </summary>
        public bool IsArchivesListVisible
        {
            get
            {
                return dashboardViewModel != null && dashboardViewModel.IsArchivesListVisible;
            }
        }

        public string ServerAddress
        {
            get
            {
                return dashboardViewModel.ServerAddress;
            }
            set
            {
                this.dashboardViewModel.ServerAddress = value;
            }
        }

        public bool DownloadingContent
        {
            get
            {
                return this.downloadingContent;
            }

            private set
            {
                this.downloadingContent = value;
                RaisePropertyChanged("DownloadingContent");
            }
        }

        public string SearchingFor
        {
            get
            {
                return this.searchingFor;
            }
        }

        /// <summary>
        /// The "searching for" label is shown only in the flat view; tree mode hides it whatever
        /// the search text.
        /// </summary>
        public Visibility SearchingForIsVisible
        {
            get
            {
                if (DisplayMode == HierarchicalListViewDisplayMode.FlatView)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public SearchBoxViewModel SearchBoxViewModel { get; private set; }

        public SortBoxViewModel SortBoxViewModel
        {
            get
            {
                return this.sortBoxViewModel;
            }
        }

        /// <summary>
        /// Checks the server for the LoadServerProject operation; on a mismatch the server's
        /// message becomes a fatal error and false is returned, so callers should stop before
        /// listing archives.
        /// </summary>
        public bool CheckServerCompatibility(string serverUrl)
        {
            PMCompatibilityVersionChecker.CheckResult checkResult = ServerProject.PMCompatibilityVersionCheckerInClient.CheckCompatibility(serverUrl, PMCompatibilityVersionChecker.Operation.LoadServerProject);
            if (!checkResult.VersionsAreCompatible)
            {
                IndicateFatalError(checkResult.ErrorMessage);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Detaches both subscriptions made during construction; removing a newly built handler
        /// works because delegates compare equal by target and method.
        /// </summary>
        public void Cleanup()
        {
            this.sortBoxViewModel.OnSortPreferenceChanged -= this.onSortPreferenceChanged;
            if (this.dashboardViewModel != null)
            {
                this.dashboardViewModel.PropertyChanged -= new PropertyChangedEventHandler(dashboardViewModel_PropertyChanged);
            }
        }

        /// <summary>
        /// Copies the base list's current sort column and direction into the sort box; the flag
        /// stops onSortPreferenceChanged from sorting again if the sort box reports these
        /// assignments, and finally clears it even if a setter throws.
        /// </summary>
        public void OnSortPreferenceChanged(object sender, HierarchicalListViewSortPreferenceChangedEventArgs e)
        {
            try
            {
                this.suspendSortPreferenceChangedNotifications = true;
                this.sortBoxViewModel.SortPropertyName = this.sortPropertyName;
                this.sortBoxViewModel.SortDirection = this.sortDirection;
            }
            finally
            {
                this.suspendSortPreferenceChangedNotifications = false;
            }
        }

        /// <summary>
        /// Returns generated content after a five-second delay on a pool thread: six "Client n"
        /// folders, plus, unless rootDirectoryOnly, three .mqarch files in each with today's UTC
        /// date and a size from 10000 to 99998, so 6 or 24 entries in all.
        /// </summary>
        public Task<RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FileSystemContents> ListContentsAsync(bool rootDirectoryOnly)
        {
            return System.Threading.Tasks.Task.Factory.StartNew<RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FileSystemContents>(() =>
            {
                System.Threading.Thread.Sleep(5000);

                List<RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntry> entries = new List<RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntry>();
                System.Random r = new Random();

                for (int i = 1; i <= 6; ++i)
                {
                    string clientName = string.Format("Client {0}", i);
                    RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntry client = new RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntry(clientName);
                    entries.Add(client);

                    if (!rootDirectoryOnly)
                    {
                        for (int j = 1; j <= 3; ++j)
                        {
                            DateTime now = DateTime.UtcNow;

                            entries.Add(new RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntry(string.Format("{0}\\Client{1}-Project{2}-{3}-{4}-{5}.mqarch", clientName, i, j, now.Year, now.Month, now.Day), r.Next(10000, 99999), DateTime.UtcNow));
                        }
                    }
                }

                return new RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FileSystemContents(entries.ToArray());
            });
        }

        /// <summary>
        /// With restore true the current items stay visible until the new listing replaces them;
        /// either way the flag is cleared so UpdateFileList really fetches, and the status bar
        /// shows zeros meanwhile.
        /// </summary>
        public void Refresh(bool restore = false)
        {
            if (!restore)
            {
                ClearItems();
            }

            this.fullContentIsAvailable = false;
            DashboardStatusBarHandler.Instance.UpdateStatusBarInfo(0, 0, 0);
            this.UpdateFileList();
        }

        /// <summary>
        /// Async void, so callers cannot await it; they learn of completion through
        /// DownloadingContent, fullContentIsAvailable and the parked search callback. The two
        /// guards below make repeated calls harmless while a download runs or after one has
        /// completed.
        /// </summary>
        public async void UpdateFileList()
        {
            if (this.DownloadingContent)
            {
                return;
            }

            if (this.fullContentIsAvailable)
            {
                return;
            }

            try
            {
                IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(this.ServerAddress);
                // Set before the await so a second call made during the download returns at once;
                // the outer finally always clears it.
                this.DownloadingContent = true;
                FileSystemContents fileList = null;
                try
                {
                    Guid jobId = serverProjectManager.BeginListArchivesRecursive();
                    // The server starts a listing job and returns its id; the client job manager
                    // turns that job into an awaitable task for the file system contents.
                    fileList = await RentaZo.Common.Job.ClientJobManager.Instance.CreateTaskFromServerJob<FileSystemContents>(this.ServerAddress, jobId);
                }
                catch (AggregateException ae)
                {
                    // Only the first inner exception is inspected, since both branches return: a
                    // timeout gives the timed-out message, anything else the could-not-get-list
                    // message.
                    foreach (Exception e in ae.InnerExceptions)
                    {
                        if (e is TimeoutException)
                        {
                            this.IndicateFatalError(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.FilteringTimedOut", null));
                            return;
                        }

                        this.IndicateFatalError(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.CouldNotGetProjectListFromServer", null));
                        return;
                    }
                }
                catch (TimeoutException)
                {
                    this.IndicateFatalError(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.FilteringTimedOut", null));
                    return;
                }
                catch (Exception)
                {
                    this.IndicateFatalError(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.CouldNotGetProjectListFromServer", null));
                    return;
                }

                // Marked available before the empty check, so an empty listing is not fetched
                // again on the next expand or search until Refresh.
                this.fullContentIsAvailable = true;

                // An empty or missing listing only sets a message; the old items are not cleared
                // here, and the finally block still resumes any pending search.
                if (fileList == null || fileList.Contents.Length == 0)
                {
                    ErrorMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.NoArchivesForFilter", null);
                    return;
                }

                List<ProjectArchivesItemViewModel> projectArchivesViewModelList = new List<ProjectArchivesItemViewModel>();

                foreach (FilesystemEntry entry in fileList.Contents)
                {
                    projectArchivesViewModelList.Add(new ProjectArchivesItemViewModel(entry));
                }

                // Generate folder structure
                ProjectArchivesFolderCreationStrategy strategy = new ProjectArchivesFolderCreationStrategy(projectArchivesViewModelList);

                IEnumerable<HierarchicalListViewItemViewModelBase> sourceStructure = strategy.CreateTree();

                // Selection and expansion are remembered by FilesystemEntryId rather than by item
                // object, because every item view model is rebuilt from the new listing.
                HashSet<FilesystemEntryId> selectedNodes = new HashSet<FilesystemEntryId>();
                HashSet<FilesystemEntryId> expandedNodes = new HashSet<FilesystemEntryId>();

                // The explicit cast in this foreach means the collection must hold only
                // ProjectArchivesItemViewModel items, or it throws InvalidCastException.
                foreach (ProjectArchivesItemViewModel item in this.SuspendableObservableCollection)
                {
                    if (item.IsSelected)
                    {
                        selectedNodes.Add(item.FilesystemEntry.Id);
                    }

                    if (item.NodeType == NodeTypeEnum.Folder && item.IsExpanded)
                    {
                        expandedNodes.Add(item.FilesystemEntry.Id);
                    }

                    // Detached from the old items so they cannot trigger UpdateFileList after
                    // being replaced; the new items get the handler only after their expanded
                    // state is restored below.
                    item.OnIsExpandedChanged -= this.onItemIsExpandedChanged;
                }

                ClearItems();

                // Add new items
                AddItemRangeRecursively(sourceStructure);

                // Collapse all items
                this.SetItemsExpandedState(false);

                // Restore the selected items and expanded items
                foreach (ProjectArchivesItemViewModel item in this.suspendableObservableCollection)
                {
                    if (selectedNodes.Contains(item.FilesystemEntry.Id))
                    {
                        item.IsSelected = true;
                    }

                    // A folder is re-expanded only if it still has children in the new tree; empty
                    // folders stay collapsed.
                    if (item.NodeType == NodeTypeEnum.Folder && expandedNodes.Contains(item.FilesystemEntry.Id) && item.HasItems)
                    {
                        item.IsExpanded = true;
                    }

                    item.OnIsExpandedChanged += this.onItemIsExpandedChanged;
                }

                // Re-sorts with whatever the sort box currently holds, because the rebuilt tree
                // arrives in the folder strategy's order.
                this.Sort(this.SortBoxViewModel.SortPropertyName, this.SortBoxViewModel.SortDirection);
                // Arguments are file count, folder count and total file size; for example two
                // folders holding archives of 12000 and 30000 bytes give (2, 2, 42000), assuming
                // folder nodes report zero size.
                DashboardStatusBarHandler.Instance.UpdateStatusBarInfo(
                    this.suspendableObservableCollection.Count(a => a.NodeType != NodeTypeEnum.Folder),
                    this.suspendableObservableCollection.Count(a => a.NodeType == NodeTypeEnum.Folder),
                    (int)this.suspendableObservableCollection.Sum(a => ((ProjectArchivesItemViewModel)a).SortableSize));
                ErrorMessage = null;
                IsNavbarEnabled = true;
            }
            finally
            {
                // Runs on every exit path, including the early returns above. A pending search is
                // taken and cleared first, so it runs only once: with content available it goes
                // through onStartToSearch, otherwise its callback gets true so the search box does
                // not wait forever.
                this.DownloadingContent = false;
                SearchBoxControl.SearchFinishedDelegate pendingCallback = this.searchFinishedCallback;
                this.searchFinishedCallback = null;
                if (pendingCallback != null)
                {
                    if (this.fullContentIsAvailable)
                    {
                        this.onStartToSearch(pendingCallback);
                    }
                    else
                    {
                        pendingCallback(true);
                    }
                }
            }
        }

        public override double NameColumnInitialWidth
        {
            get
            {
                return 500;
            }
        }

        public override object NameColumnTooltip
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Only expanding triggers a reload attempt, and UpdateFileList returns at once when
        /// content is already available, so in practice this fetches only when the last listing did
        /// not complete.
        /// </summary>
        private void onItemIsExpandedChanged(HierarchicalListViewItemViewModelBase senderDataContext, bool newValue)
        {
            if (!newValue)
            {
                return;
            }

            this.UpdateFileList();
        }

        private void onSelectionChanged(SelectionChangedEventArgs e)
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// SelectionChanged is a routed event, so it also bubbles up from controls nested in the
        /// list; only events raised by the list itself are forwarded.
        /// </summary>
        private bool selectionChangedCanExecute(SelectionChangedEventArgs e)
        {
            return e.OriginalSource is HierarchicalListView;
        }

        private void onSortPreferenceChanged(string sortPropertyName, System.ComponentModel.ListSortDirection sortDirection)
        {
            if (!this.suspendSortPreferenceChangedNotifications)
            {
                this.Sort(sortPropertyName, sortDirection);
            }
        }

        /// <summary>
        /// Starts a fetch first; if the listing is not yet available because a download is running
        /// or has failed, the callback is parked and UpdateFileList's finally block finishes it.
        /// </summary>
        private void onStartToSearch(SearchBoxControl.SearchFinishedDelegate searchFinishedCallback)
        {
            this.UpdateFileList();

            if (!this.fullContentIsAvailable)
            {
                this.searchFinishedCallback = searchFinishedCallback;
                return;
            }

            // In tree mode with an empty search box there is nothing to filter, so the search
            // completes at once without changing the current filter.
            if (this.DisplayMode != HierarchicalListViewDisplayMode.FlatView
                && string.IsNullOrEmpty(this.SearchBoxViewModel.SearchBoxController.GetText()))
            {
                searchFinishedCallback(true);
                return;
            }

            this.updateSearchRelatedControls(false);
            // Invoking an empty delegate at Background priority lets the dispatcher handle pending
            // higher-priority work, such as rendering the "searching for" label, before filtering
            // blocks the UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
            // A null predicate from getFilterPredicate, for empty text, removes any filter.
            SetViewModelFilterPredicate(this.getFilterPredicate());

            this.updateSearchRelatedControls(true);
            searchFinishedCallback(true);

            // An empty result is shown as the no-archives message rather than as a fatal error, so
            // the navbar stays enabled.
            if (this.CollectionView.IsEmpty)
            {
                ErrorMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.NoArchivesForFilter", null);
            }
            else
            {
                ErrorMessage = null;
            }

        }

        /// <summary>
        /// Cancelling has an effect only in the flat view: the filter is removed and the label
        /// switches to its finished text.
        /// </summary>
        private void onCancelSearch()
        {
            if (DisplayMode == HierarchicalListViewDisplayMode.FlatView)
            {
                SetViewModelFilterPredicate(null);
                this.updateSearchRelatedControls(true);

                if (this.CollectionView.IsEmpty)
                {
                    ErrorMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.NoArchivesForFilter", null);
                }
                else
                {
                    ErrorMessage = null;
                }
            }
        }

        /// <summary>
        /// Both label resources are format strings that receive the current search text; the second
        /// notification keeps the label's visibility in step with the display mode.
        /// </summary>
        private void updateSearchRelatedControls(bool searchFinished)
        {
            if (!searchFinished)
            {
                searchingFor = string.Format(RentaZoResourceManager.Instance.GetTrickyString("ProjectArchivesViewModel.SearchingForLabel.Text", null), this.SearchBoxViewModel.SearchBoxController.GetText());
            }
            else
            {
                searchingFor = string.Format(RentaZoResourceManager.Instance.GetTrickyString("ProjectArchivesViewModel.FinishedSearchingForLabel.Text", null), this.SearchBoxViewModel.SearchBoxController.GetText());
            }

            RaisePropertyChanged("SearchingFor");
            RaisePropertyChanged("SearchingForIsVisible");
        }

        /// <summary>
        /// The property names given here must match the sortable properties of the item view
        /// models, because Sort receives them as the sort key; the default is ascending by name.
        /// </summary>
        private void initializeSortBox()
        {
            RentaZoResourceManager tricky = RentaZoResourceManager.Instance;

            this.sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(tricky.GetTrickyString("SortBox.SortBy.Name", null), "SortableName"));
            this.sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(tricky.GetTrickyString("SortBox.SortBy.Size", null), "SortableSize"));
            this.sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(tricky.GetTrickyString("SortBox.SortBy.CreatedOn", null), "SortableCreated"));
            this.sortBoxViewModel.SortPropertyName = "SortableName";
            this.sortBoxViewModel.SortDirection = ListSortDirection.Ascending;
            this.sortBoxViewModel.OnSortPreferenceChanged += this.onSortPreferenceChanged;
        }

        /// <summary>
        /// Returns early if already set up, so subscriptions and the search module are created only
        /// once.
        /// </summary>
        private void initializeSearchControl()
        {
            if (this.SearchBoxViewModel != null)
            {
                return;
            }

            this.SearchBoxViewModel = new SearchBoxViewModel
            {
                StartSearchCommand = new RelayCommand<SearchBoxControl.SearchFinishedDelegate>(this.onStartToSearch),
                CancelSearchCommand = new RelayCommand(this.onCancelSearch)
            };

            this.searchModule = new FreeTextSearchModule(new ProjectArchivesSearchConfigurator());

            // A non-English UI language is localized with English as the second argument, while
            // English is localized on its own.
            if (UserApplicationData.Instance.CurrentUILanguage != "en")
            {
                this.searchModule.Localize(UserApplicationData.Instance.CurrentUILanguage, "en");
            }
            else
            {
                this.searchModule.Localize("en");
            }

            this.SearchBoxViewModel.SearchGuiHelper = new SearchGuiHelper(this.searchModule.LexicalAnalyzer, this.searchModule.GlobalScope, null);
        }

        /// <summary>
        /// Returns null for empty text so the list is unfiltered; otherwise the text is parsed into
        /// a compiled function over archive items, and any object that is not an archive item
        /// reaches that function as null.
        /// </summary>
        private Predicate<object> getFilterPredicate()
        {
            Predicate<object> searchFilter = null;
            string searchText = this.SearchBoxViewModel.SearchBoxController.GetText();
            if (!string.IsNullOrEmpty(searchText))
            {
                var searchParams = new FreeTextSearchParams(this.SearchBoxViewModel.SearchBoxController.GetText());

                var res = this.searchModule.GetParseResult<ProjectArchivesItemViewModel>(searchParams);
                var func = res.GetCompiledFunction(false);
                searchFilter = delegate (object t) { return func(t as ProjectArchivesItemViewModel); };
            }

            return searchFilter;
        }

        /// <summary>
        /// Only the archives-list visibility change is relayed; other dashboard property changes
        /// are ignored.
        /// </summary>
        private void dashboardViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsArchivesListVisible")
            {
                this.RaisePropertyChanged("IsArchivesListVisible");
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }

            // Also raises IsArchivesListVisible so bindings re-read the dashboard's visibility
            // whenever the message changes.
            set
            {
                this.errorMessage = value;
                this.RaisePropertyChanged("ErrorMessage");
                this.RaisePropertyChanged("IsArchivesListVisible");
            }
        }

        /// <summary>
        /// Disables the navbar as well as showing the message; only a later load that yields
        /// entries enables it again.
        /// </summary>
        public void IndicateFatalError(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
            this.IsNavbarEnabled = false;
        }
    }
}
