/*
 * Drives the toolbar above a project list: the free-text search box, the preset common filters,
 * the sort box, the server selector, the one-row/two-rows layout toggle and the alerts/details
 * side-panel buttons. Choices are stored in UserApplicationData. A server change can come from the
 * ServerAddress setter, the selector command or the ServerConnectViewModel's ServerSelected event.
 * It saves the old server's sort preferences, restores the new server's remembered filter, loads
 * that server's search keywords and rebuilds the sort items. Searches reach doFiltering, which
 * hands the box text and the current common-filter query to the ProjectListManager. Cleanup undoes
 * the event subscriptions made by the constructors and by the ProjectListView and
 * ProjectListManager setters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using ViewModelBase = RentaZo.Controls.WPF.Common.ViewModelBase;
using GalaSoft.MvvmLight.Command;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.WPF.ServerSelector;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects;
using RentaZo.Project.ProjectList;
using RentaZo.Project.TabDocuments.Dashboard;
using RentaZo.Security;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment;
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;
using WindowManager = RentaZo.ApplicationFramework.MainWindowManager;

namespace RentaZo.Project
{
  /// <summary>
  /// The base class is the RentaZo ViewModelBase brought in by the using alias, not the MvvmLight
  /// type of the same name. Set, RaisePropertyChanging, RaisePropertyChanged and Cleanup come from
  /// it.
  /// </summary>
  public class DashboardFunctionsViewModel : ViewModelBase
  {
    #region Private properties
    /// <summary>
    /// Starts true and is turned off while recycle bin mode is on (see
    /// onRecycleBinModeEnabledChanged).
    /// </summary>
    private bool areCommonFiltersEnabled = true;
    /// <summary>
    /// Computed by updateCommonFilters from the current server address and the cached search
    /// helpers.
    /// </summary>
    private bool areCommonServerFiltersEnabled;
    /// <summary>
    /// The query fragment of the chosen preset, passed with the search text to FilterProjects.
    /// resetCommonFilters sets it to an empty string, and the "recentProjects" preset sets it to
    /// null.
    /// </summary>
    private string commonFilter = string.Empty;
    /// <summary>
    /// Maps preset keys, which arrive as CommonFiltersCommand parameters, to query fragments.
    /// applyFilteringPreferences also searches it by value to turn a remembered query back into a
    /// preset.
    /// </summary>
    private Dictionary<string, string> commonFilterDictionary;
    private string commonFilterLabel;
    /// <summary>
    /// Bracketed localized label that resetCommonFilters restores when no preset is chosen.
    /// </summary>
    private string defaultCommonFilterLabel;
    private bool isSearchBoxEnabled;
    private bool isSearchIndicatorVisible;
    private double searchBoxMaxWidth = 480;
    /// <summary>
    /// Debounce timer for search cancellation: onSearchCancel restarts it, and its tick stops it
    /// and refilters once.
    /// </summary>
    private DispatcherTimer searchCancelTimer;
    /// <summary>
    /// Status text under the search box. It is empty whenever the box is empty.
    /// </summary>
    private string searchFor;
    /// <summary>
    /// Assigned only in the local-server branch of setServerProjectSearchKeywords, and handed to
    /// the ProjectListManager when that is set.
    /// </summary>
    private FreeTextSearchModule searchModule;
    /// <summary>
    /// Keyword helpers keyed by server address, so each server is asked for keywords once. A failed
    /// fetch stores null under its address, and later selections of that server reuse the null
    /// without asking again.
    /// </summary>
    private Dictionary<string, SearchGuiHelper> searchGuiHelperCache = new Dictionary<string, SearchGuiHelper>();
    /// <summary>
    /// Its items are rebuilt by refreshSortBoxItems, and its OnSortPreferenceChanged event drives
    /// saving and re-sorting.
    /// </summary>
    private SortBoxViewModel sortBoxViewModel = new SortBoxViewModel();
    private bool areAlertsEnabled;
    private bool areAlertsVisible;
    private bool areDetailsEnabled;
    private bool areDetailsVisible;
    /// <summary>
    /// Same opaque value that updateColors uses outside recycle bin mode.
    /// </summary>
    private SolidColorBrush backgroundColor = new SolidColorBrush(Color.FromRgb(240, 240, 240));
    /// <summary>
    /// Optional and may stay null; setErrorText checks for that.
    /// </summary>
    private IErrorMessageHandler errorMessageHandler;
    private SolidColorBrush foregroundColor = new SolidColorBrush(Colors.Black);
    /// <summary>
    /// True when built without a ServerConnectViewModel.
    /// </summary>
    private bool isFunctionalityLimited;
    private bool isLanguageTerminalVisible;
    private bool isRecycleBinModeEnabled;
    private bool isTProServerSelectorVisible;
    private bool isTwoRowsViewSelected;
    /// <summary>
    /// Null until the ProjectListManager setter runs. doFiltering and onTProServerChanged use it
    /// without a check, so it must be set before a search or a server selection.
    /// </summary>
    private ProjectListManager projectListManager;
    private IProjectListView projectListView;
    private string selectedTProServer;
    /// <summary>
    /// Current server. It starts as "local client" and keys both searchGuiHelperCache and the
    /// manager's FilterMemory.
    /// </summary>
    private string serverAddress;
    /// <summary>
    /// Set only by the full constructor; null in limited mode.
    /// </summary>
    private RentaZo.Controls.WPF.ServerSelector.ServerConnectViewModel serverConnectViewModel;
    /// <summary>
    /// Index 0 is the local entry and index 1 the "Language Terminal" entry; setLtVisibility
    /// depends on that order.
    /// </summary>
    private ObservableCollection<TProServerSelectorItem> tproServerSelectorItems;
    #endregion
    #region Events
    /// <summary>
    /// Raised by fireSelectedPanelChanged with Alerts, Details or None when the panel buttons
    /// change.
    /// </summary>
    public event Action<PanelChangedEventArgs> SelectedPanelChanged;
    #endregion
    #region Constructors
    /// <summary>
    /// Shared by both public constructors. The view is attached before serverAddress is assigned.
    /// The panels are initialized last, so initializeExtraPanels sees the AreAlertsEnabled value
    /// computed in the ProjectListView setter. With a null view that flag stays false, and a saved
    /// Alerts panel is rewritten as None.
    /// </summary>
    private DashboardFunctionsViewModel(bool isFunctionalityLimited, IProjectListView projectListView, IErrorMessageHandler errorMessageHandler)
    {
      this.IsFunctionalityLimited = isFunctionalityLimited;
      this.ProjectListView = projectListView;
      // Must be set before the init helpers below, because loadSortPreferences,
      // refreshSortBoxItems and updateCommonFilters read it.
      this.serverAddress = "local client";
      this.errorMessageHandler = errorMessageHandler;
      initializeCommonFilters();
      initializeSearchControl();
      initializeServerSelector();
      initializeSortControl();
      initializeExtraPanels();
    }

    /// <summary>
    /// Limited mode: without a ServerConnectViewModel, server changes arrive only through
    /// ServerAddress or the selector command.
    /// </summary>
    public DashboardFunctionsViewModel(IProjectListView projectListView, IErrorMessageHandler errorMessageHandler = null)
      : this(true, projectListView, errorMessageHandler)
    {
    }

    /// <summary>
    /// Hooks onServerSelected to the connect model's selection event; Cleanup unhooks it.
    /// </summary>
    public DashboardFunctionsViewModel(IProjectListView projectListView, ServerConnectViewModel serverConnectViewModel, IErrorMessageHandler errorMessageHandler = null)
      : this(false, projectListView, errorMessageHandler)
    {
      this.serverConnectViewModel = serverConnectViewModel;
      serverConnectViewModel.ServerSelected += onServerSelected;
    }
    #endregion
    #region Commands
    /// <summary>
    /// Each command getter builds a new RelayCommand on every read, so no instance is cached. Both
    /// unchecked commands go to onUnchecked, which reports None only when neither panel remains
    /// visible.
    /// </summary>
    public ICommand AlertsCheckedCommand { get { return new RelayCommand(onAlertsChecked); } }
    public ICommand AlertsUncheckedCommand { get { return new RelayCommand(onUnchecked); } }
    /// <summary>
    /// The parameter is a key of commonFilterDictionary. An unknown key leaves the filter state as
    /// it is, but onApplyCommonFilter still refilters with the current query.
    /// </summary>
    public ICommand CommonFiltersCommand { get { return new RelayCommand<string>(onApplyCommonFilter); } }
    public ICommand DetailsCheckedCommand { get { return new RelayCommand(onDetailsChecked); } }
    public ICommand DetailsUncheckedCommand { get { return new RelayCommand(onUnchecked); } }
    /// <summary>
    /// Receives the selector's SelectionChangedEventArgs; onTProServerChanged reads the first added
    /// item.
    /// </summary>
    public ICommand TProServerChangedCommand { get { return new RelayCommand<SelectionChangedEventArgs>(this.onTProServerChanged); } }
    public ICommand TwoRowsViewCheckedCommand { get { return new RelayCommand(onTwoRowsViewChecked); } }
    public ICommand TwoRowsViewUncheckedCommand { get { return new RelayCommand(onTwoRowsViewUnchecked); } }
    #endregion
    #region Public properties
    /// <summary>
    /// Raises the notification on every set, even when the value is unchanged.
    /// </summary>
    public bool AreCommonFiltersEnabled
    {
      get
      {
        return this.areCommonFiltersEnabled;
      }
      set
      {
        this.areCommonFiltersEnabled = value;
        RaisePropertyChanged("AreCommonFiltersEnabled");
      }
    }

    public bool AreCommonServerFiltersEnabled
    {
      get
      {
        return this.areCommonServerFiltersEnabled;
      }
      set
      {
        // Unlike the setter above, this one returns early on an unchanged value and raises a
        // Changing notification first.
        if (areCommonServerFiltersEnabled == value) return;
        RaisePropertyChanging("AreCommonServerFiltersEnabled");
        areCommonServerFiltersEnabled = value;
        RaisePropertyChanged("AreCommonServerFiltersEnabled");
      }
    }

    /// <summary>
    /// Gets or sets the common filter label.
    /// </summary>
    public string CommonFilterLabel
    {
      get
      {
        return this.commonFilterLabel;
      }
      set
      {
        this.commonFilterLabel = value;
        RaisePropertyChanged("CommonFilterLabel");
      }
    }

    /// <summary>
    /// Gets or sets a boolean value that shows whether search box is enabled or not.
    /// </summary>
    public bool IsSearchBoxEnabled
    {
      get
      {
        return this.isSearchBoxEnabled;
      }
      set
      {
        this.isSearchBoxEnabled = value;
        RaisePropertyChanged("IsSearchBoxEnabled");
      }
    }

    /// <summary>
    /// Gets the search indicator's visibility.
    /// </summary>
    public Visibility SearchIndicatorVisibility
    {
      get
      {
        // Hidden rather than Collapsed, so the indicator keeps its layout space while invisible.
        // There is no setter; code that changes isSearchIndicatorVisible raises
        // "SearchIndicatorVisibility" itself.
        return isSearchIndicatorVisible ? Visibility.Visible : Visibility.Hidden;
      }
    }

    /// <summary>
    /// Gets and sets the max width of the search box control.
    /// </summary>
    public double SearchBoxMaxWidth
    {
      get { return searchBoxMaxWidth; }
      set
      {
        searchBoxMaxWidth = value;
        RaisePropertyChanged("SearchBoxMaxWidth");
      }
    }

    /// <summary>
    /// Gets the search box view-model that can be bound to the search box control.
    /// </summary>
    public SearchBoxViewModel SearchBoxViewModel { get; private set; }

    /// <summary>
    /// Gets the search pharse typed in the search box control.
    /// </summary>
    public string SearchFor
    {
      get
      {
        // Read-only; updateSearchRelatedControls and ClearSearchFilter write the field and raise
        // "SearchFor".
        return this.searchFor;
      }
    }

    /// <summary>
    /// Gets the sort box view-model that can be bound to the sort box control.
    /// </summary>
    public SortBoxViewModel SortBoxViewModel
    {
      get
      {
        return sortBoxViewModel;
      }
    }

    /// <summary>
    /// Gets or sets a boolean value that shows if alert button is enabled or not.
    /// </summary>
    public bool AreAlertsEnabled
    {
      get
      {
        return areAlertsEnabled;
      }
      set
      {
        // Disabling also hides a visible alerts panel; enabling does not show it.
        areAlertsEnabled = value;
        if (!areAlertsEnabled && areAlertsVisible)
        {
          AreAlertsVisible = false;
        }
        this.RaisePropertyChanged("AreAlertsEnabled");
      }
    }

    /// <summary>
    /// Gets or sets a boolean value that shows whether the alert panel is visible.
    /// </summary>
    public bool AreAlertsVisible
    {
      get
      {
        return areAlertsVisible;
      }
      set
      {
        Set(ref areAlertsVisible, value);
      }
    }

    /// <summary>
    /// Gets or sets a boolean value that shows if details button is enabled or not.
    /// </summary>
    public bool AreDetailsEnabled
    {
      get
      {
        return areDetailsEnabled;
      }
      set
      {
        // Same rule as for alerts: disabling hides a visible details panel.
        areDetailsEnabled = value;
        if (!areDetailsEnabled && areDetailsVisible)
        {
          AreDetailsVisible = false;
        }
        this.RaisePropertyChanged("AreDetailsEnabled");
      }
    }

    /// <summary>
    /// Gets or sets a boolean value that shows whether the details panel is visible.
    /// </summary>
    public bool AreDetailsVisible
    {
      get
      {
        return areDetailsVisible;
      }
      set
      {
        Set(ref areDetailsVisible, value);
      }
    }

    /// <summary>
    /// Gets and sets the background color of the control.
    /// </summary>
    public SolidColorBrush BackgroundColor
    {
      get { return backgroundColor; }
      set
      {
        backgroundColor = value;
        RaisePropertyChanged("BackgroundColor");
      }
    }

    /// <summary>
    /// Gets the error message handler.
    /// </summary>
    public IErrorMessageHandler ErrorMessageHandler
    {
      get
      {
        return this.errorMessageHandler;
      }
      set
      {
        // No change notification; setErrorText reads the field at call time.
        this.errorMessageHandler = value;
      }
    }

    /// <summary>
    /// Gets and sets the foreground color of the control.
    /// </summary>
    public SolidColorBrush ForegroundColor
    {
      get { return foregroundColor; }
      set
      {
        foregroundColor = value;
        RaisePropertyChanged("ForegroundColor");
      }
    }

    public bool IsFunctionalityLimited
    {
      get
      {
        return isFunctionalityLimited;
      }
      set
      {
        isFunctionalityLimited = value;
        RaisePropertyChanged("IsFunctionalityLimited");
      }
    }

    public bool IsLanguageTerminalVisible
    {
      get
      {
        return isLanguageTerminalVisible;
      }
      set
      {
        Set(ref isLanguageTerminalVisible, value);
      }
    }

    /// <summary>
    /// Gets or sets a boolean value indicating if the "recycle bin mode" is enabled or not.
    /// </summary>
    public bool IsRecycleBinModeEnabled
    {
      get
      {
        return isRecycleBinModeEnabled;
      }
      set
      {
        // The background is recoloured on each set. The sort items are rebuilt separately, by
        // onRecycleBinModeEnabledChanged.
        isRecycleBinModeEnabled = value;
        this.RaisePropertyChanged("IsRecycleBinModeEnabled");
        this.updateColors();
      }
    }

    public bool IsTProServerSelectorVisible
    {
      get
      {
        return this.isTProServerSelectorVisible;
      }
      set
      {
        this.isTProServerSelectorVisible = value;
        RaisePropertyChanged("IsTProServerSelectorVisible");
      }
    }

    public bool IsTwoRowsViewSelected
    {
      get
      {
        return this.isTwoRowsViewSelected;
      }
      set
      {
        this.isTwoRowsViewSelected = value;
        RaisePropertyChanged("IsTwoRowsViewSelected");
      }
    }

    /// <summary>
    /// Write-only. For a non-null manager, the setter passes on the search module and adopts the
    /// manager's view through the ProjectListView setter, which moves the event subscriptions. It
    /// then routes refreshes to onProjectListChanged and restores the remembered filter. The
    /// as-cast gives null when the manager's view is not an IProjectListView, and that detaches the
    /// current view.
    /// </summary>
    public ProjectListManager ProjectListManager
    {
      set
      {
        projectListManager = value;
        if (projectListManager != null)
        {
          projectListManager.SearchModule = this.searchModule;
          this.ProjectListView = projectListManager.ProjectListView as IProjectListView;
          projectListManager.OnRefreshList += onProjectListChanged;
          applyFilteringPreferences();
        }
      }
    }

    public IProjectListView ProjectListView
    {
      get
      {
        return projectListView;
      }
      set
      {
        // Unsubscribing from the old view before subscribing to the new one keeps any view from
        // holding two sets of handlers.
        if (projectListView != null)
        {
          projectListView.IsRecycleBinModeEnabledChanged -= onRecycleBinModeEnabledChanged;
          projectListView.CloseAlertsClicked -= onCloseAlertsClicked;
        }
        projectListView = value;
        if (projectListView != null)
        {
          projectListView.IsRecycleBinModeEnabledChanged += onRecycleBinModeEnabledChanged;
          projectListView.CloseAlertsClicked += onCloseAlertsClicked;
          // The saved layout is a byte cast to ProjectListViewLayouts; the two-rows commands write
          // it back the same way.
          projectListView.Layout = (ProjectListViewLayouts)UserApplicationData.Instance.DashboardPreferences.ProjectListLayout;
          IsTwoRowsViewSelected = projectListView.Layout == ProjectListViewLayouts.TwoRowsItems;
          // Re-evaluated because whether alerts are allowed depends on the view's
          // IsMyComputerSelected.
          setAlertButtonEnabledState();
        }
      }
    }

    public String SelectedTProServer
    {
      get
      {
        return this.selectedTProServer;
      }
      set
      {
        // Bound selection of the server combo box; onLTConfigChange resets it to "local client".
        Set<String>(ref this.selectedTProServer, value);
      }
    }

    /// <summary>
    /// "serverAddress" can have 3 values:
    /// - "local client" if my computer is selected in server combo box
    /// - "Language Terminal" if Language Terminal is selected in server combo box
    /// - a string denoting ip address or url of the server in any other cases
    /// </summary>
    public string ServerAddress
    {
      get
      {
        return this.serverAddress;
      }
      set
      {
        // Order matters. saveSortPreferences must run while the field still holds the old server,
        // because it picks the local or online preference slots from that field. The field is
        // assigned before onServerSelected, so that method's own address comparison finds them
        // equal and does not save again.
        saveSortPreferences();
        this.serverAddress = value;
        onServerSelected(value);
        loadSortPreferences();

        setAlertButtonEnabledState();
        updateCommonFilters();
      }
    }

    public ObservableCollection<TProServerSelectorItem> TProServerSelectorItems
    {
      get
      {
        return this.tproServerSelectorItems;
      }
      set
      {
        // Uses the overload that takes the property name explicitly.
        Set<ObservableCollection<TProServerSelectorItem>>("TProServerSelectorItems", ref tproServerSelectorItems, value);
      }
    }
    #endregion
    #region Public methods

    /// <summary>
    /// Releases every subscription this model made. The LanguageTerminalPreferencesManager event is
    /// reached through the type name, so it is static and would otherwise keep this instance
    /// reachable.
    /// </summary>
    public override void Cleanup()
    {
      if (serverConnectViewModel != null)
      {
        serverConnectViewModel.ServerSelected -= onServerSelected;
      }
      sortBoxViewModel.OnSortPreferenceChanged -= onSortPreferenceChanged;
      LanguageTerminalPreferencesManager.UserDataChanged -= onLTConfigChange;
      // The timer is created by initializeSearchControl during construction, so it is present
      // here.
      searchCancelTimer.Tick -= onSearchCancelTimerTick;
      if (projectListView != null)
      {
        projectListView.IsRecycleBinModeEnabledChanged -= onRecycleBinModeEnabledChanged;
        projectListView.CloseAlertsClicked -= onCloseAlertsClicked;
      }
      if (projectListManager != null)
      {
        projectListManager.OnRefreshList -= onProjectListChanged;
      }
      MenuItemHelper.ClearAttached();
      base.Cleanup();
    }

    /// <summary>
    /// Empties the box only when it holds text, then resets the status text, hides the indicator
    /// and restores the default preset. No doFiltering call is made here.
    /// </summary>
    internal void ClearSearchFilter()
    {
      if (!string.IsNullOrEmpty(this.SearchBoxViewModel.SearchBoxController.GetText()))
      {
        SearchBoxViewModel.SearchBoxController.SetText(string.Empty);
      }
      this.searchFor = string.Empty;
      this.isSearchIndicatorVisible = false;
      this.RaisePropertyChanged("SearchFor");
      this.RaisePropertyChanged("SearchIndicatorVisibility");

      removeCommonFilter();
    }

    /// <summary>
    /// Records a sort applied elsewhere in the sort box through its Silently setters and persists
    /// it. This method itself does not call projectListView.Sort.
    /// </summary>
    internal void RefreshSortingControl(string sortPropertyName, ListSortDirection sortDirection)
    {
      sortBoxViewModel.SetSortDirectionSilently(sortDirection);
      sortBoxViewModel.SetSortPropertyNameSilently(sortPropertyName);
      saveSortPreferences();
    }

    /// <summary>
    /// Goes through onAlertsChecked so the details panel is hidden and Alerts is reported and
    /// saved, then shows the panel directly because no toggle was clicked.
    /// </summary>
    internal void ShowAlerts()
    {
      onAlertsChecked();
      AreAlertsVisible = true;
    }
    #endregion
    #region Private methods
    /// <summary>
    /// Initializes the filter buttons.
    /// </summary>
    private void initializeCommonFilters()
    {
      // Builds a label of the form "[ X ]" from the localized text.
      defaultCommonFilterLabel = string.Format("[ {0} ]", RentaZoResourceManager.Instance.GetTrickyString("Dashboard.Functions.CommonFilters"));
      commonFilterLabel = defaultCommonFilterLabel;

      // Values are free-text query fragments. "recentProjects" maps to null, so choosing it sets
      // commonFilter to null, and a remembered null filter matches this entry in
      // applyFilteringPreferences.
      commonFilterDictionary = new Dictionary<string, string>
      {
        { "activeProjects", "status: not equals wrapped up" },
        { "allProjects", "no date restriction" },
        { "myProjects", "userlist: contains [me]" },
        { "nonDeliveredProjects", "all documents delivered: no" },
        { "projectsNeedingAttention", "hasalerts: yes" },
        { "recentProjects", null }
      };

      // Sets the initial server-filter state for the starting address.
      updateCommonFilters();
    }

    private void removeCommonFilter()
    {
      // Same effect as resetCommonFilters.
      resetCommonFilters();
    }

    private void resetCommonFilters()
    {
      // An empty string, unlike the null that the "recentProjects" preset stores.
      commonFilter = string.Empty;
      CommonFilterLabel = defaultCommonFilterLabel;
    }

    /// <summary>
    /// Updates the filters.
    /// </summary>
    private void updateCommonFilters()
    {
      // Trace: when the address is the local one, both TryGetValue calls are skipped, both helpers
      // stay null, they compare equal, and the result is false. When both the current address and
      // "local client" are cached, the filters are enabled only if the helpers differ. A server
      // below 7.8.0 caches the local helper object itself, so it gets false. Any other address is
      // enabled unless it is the local or Language Terminal one.
      SearchGuiHelper localClientHelper = null;
      SearchGuiHelper currentSelectionHelper = null;
      if (Defines.IsMyComputerUrl(serverAddress)
        || (this.searchGuiHelperCache.TryGetValue(serverAddress, out currentSelectionHelper)
            && this.searchGuiHelperCache.TryGetValue("local client", out localClientHelper)))
      {
        if (currentSelectionHelper == localClientHelper)
        {
          this.AreCommonServerFiltersEnabled = false;
        }
        else
        {
          this.AreCommonServerFiltersEnabled = true;
        }
      }
      else
      {
        this.AreCommonServerFiltersEnabled = !Defines.IsLanguageTerminalUrl(serverAddress) && !Defines.IsMyComputerUrl(serverAddress);
      }
    }

    /// <summary>
    /// Applies filtering options based on user preferences and shows last search phrase if it exists.
    /// </summary>
    private void applyFilteringPreferences()
    {
      bool filterMemoExists = false;
      /* We nullify the commands so that changing the search phrase and common filters won't induce table updates. */
      SearchBoxViewModel.StartSearchCommand = null;
      SearchBoxViewModel.CancelSearchCommand = null;
      if (projectListManager != null)
      {
        // The memo is looked up per server address, so each server keeps its own search text and
        // preset.
        FilterMemory.Memo filterMemo = projectListManager.FilterMemory.GetMemo(serverAddress);
        if (filterMemo != null)
        {
          if (SearchBoxViewModel.SearchBoxController != null)
          {
            // The search commands are null at this point, so setting the text does not trigger a
            // search.
            SearchBoxViewModel.SearchBoxController.SetText(filterMemo.SearchFilter);
          }
          // A memo query that matches no dictionary value stays in commonFilter, and the label
          // keeps its previous text.
          commonFilter = filterMemo.CommonFilter;
          foreach (KeyValuePair<string, string> commonFilterEntry in commonFilterDictionary)
          {
            // The first preset whose value equals the remembered query wins; applyCommonFilter
            // then stores that same value again and sets its label.
            if (commonFilterEntry.Value == commonFilter)
            {
              applyCommonFilter(commonFilterEntry.Key);
              break;
            }
          }
          // We've found filter memo for the specified server. No need to applying default filtering.
          filterMemoExists = true;
        }
      }
      
      // Without a memo for this server, the box is emptied and the "recentProjects" preset is
      // chosen.
      if (!filterMemoExists)
      {
        // No filter memo was found, so we're applying recent projects filter.
        if (SearchBoxViewModel.SearchBoxController != null)
        {
          SearchBoxViewModel.SearchBoxController.SetText(string.Empty);
        }
        commonFilter = null;
        applyCommonFilter("recentProjects");
      }
      /* It makes sure insta-add won't fire the list update twice. */
      SearchBoxViewModel.StartSearchCommand = new RelayCommand<SearchBoxControl.SearchFinishedDelegate>(onSearchStart);
      SearchBoxViewModel.CancelSearchCommand = new RelayCommand(onSearchCancel);
      // Feeds the current list items to the server's suggestion provider.
      onProjectListChanged();
    }
    /// <summary>
    /// Loads the list view column setting.
    /// </summary>
    private void loadListViewColumnSettings()
    {
      // Applies stored column settings only when at least one exists, converting each stored entry
      // into a ListViewColumnSetting.
      if (projectListView != null && UserApplicationData.Instance.DashboardPreferences.ProjectListColumnSettings != null &&
        UserApplicationData.Instance.DashboardPreferences.ProjectListColumnSettings.Count() > 0)
      {
        projectListView.ColumnSettings = UserApplicationData.Instance.DashboardPreferences.ProjectListColumnSettings.Select(c => new ListViewColumnSetting(c.Id, c.Width, c.IsVisible)).ToList();
      }
    }

    /// <summary>
    /// Loads the user's last sort preferences. If preferences don't exist then default sort property and orientation will be applied.
    /// </summary>
    private void loadSortPreferences()
    {
      string sortPropertyName;
      // There are separate preference slots for the local computer and for online servers. The
      // stored direction is a byte cast back to ListSortDirection.
      if (Defines.IsMyComputerUrl(this.serverAddress))
      {
        sortPropertyName = UserApplicationData.Instance.DashboardPreferences.SortPropertyName;
        //Default sort value and style for local client.
        if (string.IsNullOrEmpty(sortPropertyName))
        {
          // Local default: LastAccessed, descending, which is an item refreshSortBoxItems adds
          // only for the local computer.
          sortBoxViewModel.SetSortDirectionSilently(ListSortDirection.Descending);
          sortPropertyName = "LastAccessed";
        }
        else
        {
          sortBoxViewModel.SetSortDirectionSilently((ListSortDirection)UserApplicationData.Instance.DashboardPreferences.SortDirection);
        }
      }
      else
      {
        sortPropertyName = UserApplicationData.Instance.DashboardPreferences.SortPropertyNameForOnlineProjects;
        //Default sort value and style for online projects.
        if (string.IsNullOrEmpty(sortPropertyName))
        {
          // Online default: Created, descending, which is an item present for every server.
          sortBoxViewModel.SetSortDirectionSilently(ListSortDirection.Descending);
          sortPropertyName = "Created";
        }
        else
        {
          sortBoxViewModel.SetSortDirectionSilently((ListSortDirection)UserApplicationData.Instance.DashboardPreferences.SortDirectionForOnlineProjects);
        }
      }
      // The direction is set before the property name, in both branches.
      sortBoxViewModel.SetSortPropertyNameSilently(sortPropertyName);
    }

    /// <summary>
    /// Saves the list view column settings to memory. And saves the memory to disk.
    /// </summary>
    private void saveListViewColumnSettings()
    {
      // Called before switching to two rows, so the one-row column widths and visibility can be
      // restored by loadListViewColumnSettings when switching back.
      if (projectListView != null && projectListView.ColumnSettings != null)
      {
        UserApplicationData.Instance.DashboardPreferences.ProjectListColumnSettings = projectListView.ColumnSettings.Select(c => new GridViewColumnSettings(c.Id, c.Width, c.IsVisible)).ToList();
        UserApplicationData.Instance.saveUserAppData();
      }
    }

    /// <summary>
    /// Saves the side panels that is visible last.
    /// </summary>
    private void saveShownPanel(SidePanel shownPanel)
    {
      // The enum is stored as a byte and read back by initializeExtraPanels. Each call writes the
      // whole user data to disk.
      UserApplicationData.Instance.DashboardPreferences.ShownPanel = (byte)shownPanel;
      RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.saveUserAppData();
    }

    /// <summary>
    /// Saves the sorting memory to disk.
    /// </summary>
    private void saveSortPreferences()
    {
      // Sorts made in recycle bin mode are not stored. An empty property name leaves the stored
      // preference untouched instead of overwriting it.
      if (isRecycleBinModeEnabled || string.IsNullOrEmpty(sortBoxViewModel.SortPropertyName))
      {
        return;
      }
      if (Defines.IsMyComputerUrl(this.serverAddress))
      {
        UserApplicationData.Instance.DashboardPreferences.SortDirection = (byte)sortBoxViewModel.SortDirection;
        UserApplicationData.Instance.DashboardPreferences.SortPropertyName = sortBoxViewModel.SortPropertyName;
      }
      else
      {
        UserApplicationData.Instance.DashboardPreferences.SortDirectionForOnlineProjects = (byte)sortBoxViewModel.SortDirection;
        UserApplicationData.Instance.DashboardPreferences.SortPropertyNameForOnlineProjects = sortBoxViewModel.SortPropertyName;
      }
      UserApplicationData.Instance.saveUserAppData();
    }

    /// <summary>
    /// Performs filtering based on any conditions.
    /// </summary>
    private void doFiltering()
    {
      // The "searching" text is set before FilterProjects, and the "finished" text after it
      // returns. Requires projectListManager and SearchBoxController to be set.
      updateSearchRelatedControls(searchFinished: false);
      this.projectListManager.FilterProjects(this.SearchBoxViewModel.SearchBoxController.GetText(), commonFilter);
      updateSearchRelatedControls(searchFinished: true);
    }

    private void initializeSearchControl()
    {
      // Guard so a second call does not replace the search box model or add a second timer
      // handler.
      if (SearchBoxViewModel != null)
      {
        return;
      }
      SearchBoxViewModel = new SearchBoxViewModel();
      SearchBoxViewModel.StartSearchCommand = new RelayCommand<SearchBoxControl.SearchFinishedDelegate>(onSearchStart);
      SearchBoxViewModel.CancelSearchCommand = new RelayCommand(onSearchCancel);

      // The local keywords are loaded up front, so the box has a helper before any server is
      // chosen.
      setServerProjectSearchKeywords(serverAddress: "local client"); // Initialize search keywords manually.

      searchCancelTimer = new DispatcherTimer();
      // Calls that arrive within 50 ms of each other collapse into one refilter.
      searchCancelTimer.Interval = TimeSpan.FromMilliseconds(50);
      searchCancelTimer.Tick += onSearchCancelTimerTick;
    }

    /// <summary>
    /// The callback is not invoked here; doFiltering runs to completion before the method returns.
    /// </summary>
    private void onSearchStart(SearchBoxControl.SearchFinishedDelegate searchFinishedCallback)
    {
      doFiltering();
    }

    /// <summary>
    /// Stop followed by Start restarts the interval. For example, cancels at 0 ms and 30 ms produce
    /// a single tick at about 80 ms.
    /// </summary>
    private void onSearchCancel()
    {
      searchCancelTimer.Stop();
      searchCancelTimer.Start();
    }

    private void onSearchCancelTimerTick(object sender, EventArgs e)
    {
      // Stopped first, so the timer acts as a one-shot.
      this.searchCancelTimer.Stop();
      doFiltering();
      updateSearchRelatedControls(searchFinished: true);

      this.isSearchIndicatorVisible = false;
      this.RaisePropertyChanged("SearchIndicatorVisibility");
    }

    /// <summary>
    /// Reloads the project list based on locally saved project lits.
    /// </summary>
    private void reloadLocalList(bool listOnlyRecentProjects)
    {
      // Clears the list and refills it from the local registry, skipping Meta projects.
      ProjectListView.Items.Clear();
      foreach (ProjectAdminInfoBlock pi in ProjectRegisty.projectList)
      {
        if (pi.CoreInfo.Type != ProjectType.Meta)
        {
          // With listOnlyRecentProjects, a project is kept unless its last access is more than 30
          // days ago. Last access 31 days ago is dropped; exactly 30 days is kept, because the
          // test is a strict greater-than.
          if (!listOnlyRecentProjects || !((DateTime.UtcNow - pi.LastAccess.AsUtcDateTime()) > TimeSpan.FromDays(30)))
          {
            this.ProjectListView.Items.Add(new ProjectItemViewModel(pi));
          }
        }
      }
    }

    /// <summary>
    /// Updates the search keywords for the specified server.
    /// </summary>
    private void setServerProjectSearchKeywords(string serverAddress)
    {
      // The parameter shadows the serverAddress field; every use below refers to the argument. The
      // box is disabled during the lookup and re-enabled at the end, also after a failed fetch.
      IsSearchBoxEnabled = false;
      if (string.IsNullOrEmpty(serverAddress))
      {
        serverAddress = "local client";
      }
      
      SearchGuiHelper searchGuiHelper = null;
      // A cache hit skips all building and server calls, including a cached null.
      if (!this.searchGuiHelperCache.TryGetValue(serverAddress, out searchGuiHelper)) // Try to get help context from memory.
      {
        if (Defines.IsMyComputerUrl(serverAddress)) // Local server manual initialization.
        {
          // Standard keyword.
          searchModule = new FreeTextSearchModule(new ProjectSearchConfigurator());
          // Localized keywords
          if (UserApplicationData.Instance.CurrentUILanguage != "en")
          {
            // A non-English UI passes its language together with "en"; an English UI passes "en"
            // alone.
            searchModule.Localize(UserApplicationData.Instance.CurrentUILanguage, "en");
          }
          else
          {
            searchModule.Localize("en");
          }
          searchGuiHelper = new SearchGuiHelper(searchModule.LexicalAnalyzer, searchModule.GlobalScope, new ProjectSearchSuggestionProvider());
        }
        else // Online server manual initialization. We also try to get help context from server.
        {
          try
          {
            RentaZo.Activator.Common.RentaZoVersion versionOfServer = ClientSessionManager.Instance.GetServerVersion(serverAddress);
            // Only servers at 7.8.0 or later are asked for keywords. They are asked in the UI
            // language and in "en".
            if (versionOfServer.IsVersionMinimum(7, 8, 0))
            {
              IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverAddress);
              KeywordInfo[] keywords = serverProjectManager.GetProjectSearchKeywords(new ListProjectsWithSearchRequest(new[] { UserApplicationData.Instance.CurrentUILanguage, "en" }));
              searchGuiHelper = new SearchGuiHelper(keywords, new ProjectSearchSuggestionProvider());
            }
            else // get search keywords from local "provider"
            {
              // Recursion makes sure the local helper exists in the cache. It also sets the box's
              // helper and re-enables the box before this outer call continues.
              setServerProjectSearchKeywords("local client");
              // Reuses the local helper object itself; updateCommonFilters relies on that identity
              // to treat such servers like the local one.
              searchGuiHelper = searchGuiHelperCache["local client"];
            }
          }
          catch (Exception ex)
          {
            // Any failure, such as an unreachable server, is only logged, and searchGuiHelper
            // stays null.
            Log.WriteWarning("Failed to get search keywords for server: \"" + serverAddress + "\". " + ex.Message);
          }
        }
        // Cached even when null, so a failed server is not asked again.
        searchGuiHelperCache[serverAddress] = searchGuiHelper;
      }
      // The box gets whatever was found, possibly null, for the selected server.
      SearchBoxViewModel.SearchGuiHelper = searchGuiHelper;
      IsSearchBoxEnabled = true;
    }

    /// <summary>
    /// Updates the search related controls.
    /// </summary>
    private void updateSearchRelatedControls(bool searchFinished)
    {
      // The resource strings are format strings with the box text as {0}. For example, text "abc"
      // yields the "finished searching" string with "abc" substituted.
      if (string.IsNullOrEmpty(SearchBoxViewModel.SearchBoxController.GetText()))
      {
        this.searchFor = string.Empty;
      }
      else if (searchFinished)
      {
        this.searchFor = string.Format(RentaZoResourceManager.Instance.GetTrickyString("TranslationsTabHierarchicalListView.FinishedSearchingForLabel.Text"), SearchBoxViewModel.SearchBoxController.GetText());
      }
      else
      {
        this.searchFor = string.Format(RentaZoResourceManager.Instance.GetTrickyString("TranslationsTabHierarchicalListView.SearchingForLabel.Text"), SearchBoxViewModel.SearchBoxController.GetText());
      }
      this.RaisePropertyChanged("SearchFor");
    }

    /// <summary>
    /// Builds the two selector entries, hooks Language Terminal preference changes and selects the
    /// local entry.
    /// </summary>
    private void initializeServerSelector()
    {
      // Apply selections
      tproServerSelectorItems = new ObservableCollection<TProServerSelectorItem>();
      // The Add calls go through the property getter, which returns the field assigned just above.
      TProServerSelectorItems.Add(new TProServerSelectorItem { Address = "local client", LocalizedName = RentaZoResourceManager.Instance.GetResFxString("Location.MyComputer"), IsVisible = true });
      // The "Language Terminal" entry starts without IsVisible set; setLtVisibility sets it.
      TProServerSelectorItems.Add(new TProServerSelectorItem { Address = "Language Terminal", LocalizedName = "Language Terminal" });
      LanguageTerminalPreferencesManager.UserDataChanged += onLTConfigChange;
      setLtVisibility();
      SelectedTProServer = "local client";
    }

    /// <summary>
    /// Handler for Language Terminal preference changes: it recomputes the selector's visibility
    /// and falls back to the local selection.
    /// </summary>
    private void onLTConfigChange()
    {
      setLtVisibility();
      SelectedTProServer = "local client";
    }

    /// <summary>
    /// Sets the Language Terminal flag and the selector visibility to false. It then copies that
    /// flag onto the item at index 1, which is the "Language Terminal" entry added by
    /// initializeServerSelector.
    /// </summary>
    private void setLtVisibility()
    {
      IsLanguageTerminalVisible = false;
      IsTProServerSelectorVisible = false;

      TProServerSelectorItems[1].IsVisible = IsLanguageTerminalVisible;
    }

    /// <summary>
    /// Subscribes before building the items; refreshSortBoxItems ends by loading the stored sort
    /// preference.
    /// </summary>
    private void initializeSortControl()
    {
      sortBoxViewModel.OnSortPreferenceChanged += onSortPreferenceChanged;
      refreshSortBoxItems();
    }

    /// <summary>
    /// Persists the new sort first, then re-sorts the view when one is attached.
    /// </summary>
    private void onSortPreferenceChanged(string sortPropertyName, ListSortDirection sortDirection)
    {
      saveSortPreferences();
      if (projectListView != null)
      {
        projectListView.Sort(sortPropertyName, sortDirection);
      }
    }

    /// <summary>
    /// The available items depend on the server and on recycle bin mode. For the local computer
    /// outside recycle bin mode, Alert, PhysicalSize and Archived are left out, and LastAccessed
    /// and Location are included. The second argument of each item is the property name later
    /// passed to Sort.
    /// </summary>
    private void refreshSortBoxItems()
    {
      bool isMyComputer = Defines.IsMyComputerUrl(serverAddress);
      RentaZoResourceManager manager = RentaZoResourceManager.Instance;
      sortBoxViewModel.SortBoxItems.Clear();
      // Alert appears only for servers other than the local computer.
      if (!isMyComputer)
      {
        sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.Alert"), "Alert"));
      }
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.Type"), "Type"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.Name"), "Name"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.Size"), "Size"));
      // PhysicalSize appears only for the local computer in recycle bin mode.
      if (isRecycleBinModeEnabled)
      {
        if (isMyComputer)
        {
          sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.PhysicalSize"), "PhysicalSize"));
        }
      }
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.TotalPrice"), "TotalPrice"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.Status"), "Status"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.OverallProgress"), "Progress"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.R1Progress"), "ProgressReviewer1"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.R2Progress"), "ProgressReviewer2"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.TRProgress"), "ProgressTranslator"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.Deadline"), "Deadline"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.Languages"), "Languages"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.MetaProject"), "MetaProject"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.MetaDomain"), "MetaDomain"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.MetaClient"), "MetaClient"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.MetaSubject"), "MetaSubject"));
      sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.Created"), "Created"));
      if (isMyComputer)
      {
        sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.LastAccessed"), "LastAccessed"));
        sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.Location"), "Location"));
      }
      if (isRecycleBinModeEnabled)
      {
        sortBoxViewModel.SortBoxItems.Add(new RentaZo.Controls.WPF.SortBoxItem(manager.GetTrickyString("SortBox.SortBy.Archived"), "Archived"));
      }
      // Reselects the stored preference for the current kind of server after the list is rebuilt.
      loadSortPreferences();
    }

    /// <summary>
    /// Will apply common filter to the search phrase
    /// </summary>
    private void applyCommonFilter(string filter)
    {
      // Each known key first resets to the empty query and the default label, then stores its own
      // query and localized label.
      switch (filter)
      {
        case "activeProjects":
          {
            resetCommonFilters();
            commonFilter = commonFilterDictionary["activeProjects"];
            CommonFilterLabel = RentaZoResourceManager.Instance.GetTrickyString("Dashboard.Functions.CommonFilters.AmongActiveProjects");
            break;
          }
        case "allProjects":
          {
            resetCommonFilters();
            commonFilter = commonFilterDictionary["allProjects"];
            CommonFilterLabel = RentaZoResourceManager.Instance.GetTrickyString("Dashboard.Functions.CommonFilters.AmongAllProjects");
            break;
          }
        case "myProjects":
          {
            resetCommonFilters();
            commonFilter = commonFilterDictionary["myProjects"];
            CommonFilterLabel = RentaZoResourceManager.Instance.GetTrickyString("Dashboard.Functions.CommonFilters.AmongMyProjects");
            break;
          }
        case "nonDeliveredProjects":
          {
            resetCommonFilters();
            commonFilter = commonFilterDictionary["nonDeliveredProjects"];
            CommonFilterLabel = RentaZoResourceManager.Instance.GetTrickyString("Dashboard.Functions.CommonFilters.AmongNonDeliveredProjects");
            break;
          }
        case "projectsNeedingAttention":
          {
            resetCommonFilters();
            commonFilter = commonFilterDictionary["projectsNeedingAttention"];
            CommonFilterLabel = RentaZoResourceManager.Instance.GetTrickyString("Dashboard.Functions.CommonFilters.AmongProjectsNeedingAttention");
            break;
          }
        case "recentProjects":
          {
            resetCommonFilters();
            commonFilter = commonFilterDictionary["recentProjects"];
            CommonFilterLabel = RentaZoResourceManager.Instance.GetTrickyString("Dashboard.Functions.CommonFilters.AmongRecentProjects");
            break;
          }
        // An unknown key leaves commonFilter and the label as they were.
        default:
          break;
      }
    }

    private void fireSelectedPanelChanged(SidePanel panelToShow)
    {
      // With no subscribers nothing is raised.
      if (SelectedPanelChanged != null)
      {
        PanelChangedEventArgs panelChangedEventArgs = new PanelChangedEventArgs
        {
          PanelToShow = panelToShow
        };
        SelectedPanelChanged(panelChangedEventArgs);
      }
    }

    /// <summary>
    /// Restores the side panel saved last time. Details is always enabled at start. Alerts is shown
    /// only if the alerts button is already enabled; otherwise the saved choice becomes None, so
    /// later starts do not retry.
    /// </summary>
    private void initializeExtraPanels()
    {
      /* initialize panel setting from memory */
      SidePanel lastShownPanel = (SidePanel)UserApplicationData.Instance.DashboardPreferences.ShownPanel;
      AreDetailsEnabled = true;
      if (lastShownPanel == SidePanel.Alerts)
      {
        if (AreAlertsEnabled)
        {
          AreAlertsVisible = true;
        }
        else
        {
          saveShownPanel(SidePanel.None);
        }
      }
      else if (lastShownPanel == SidePanel.Details)
      {
        AreDetailsVisible = true;
      }
    }

    private void onAlertsChecked()
    {
      // The panels are mutually exclusive, so showing alerts hides details first.
      if (AreDetailsVisible)
      {
        // it happens when back from "Language Terminal" to local projects
        AreDetailsVisible = false;
      }
      // Reports Alerts to listeners, then persists it as the last shown panel.
      fireSelectedPanelChanged(SidePanel.Alerts);
      saveShownPanel(SidePanel.Alerts);
    }

    private void onApplyCommonFilter(string filter)
    {
      // Applies the preset and refilters at once with the current box text.
      this.applyCommonFilter(filter);
      this.doFiltering();
    }

    private void onProjectListChanged()
    {
      // Passes the current items to AddMetaValues of the current server's
      // ProjectSearchSuggestionProvider. A cached null helper, or a provider of another type, is
      // skipped.
      if (projectListView == null) return;
      var searchGuiHelper = null as SearchGuiHelper;
      if (this.searchGuiHelperCache.TryGetValue(this.serverAddress, out searchGuiHelper) && searchGuiHelper != null)
      {
        var provider = searchGuiHelper.SuggestionProvider as RentaZo.Project.TabDocuments.Dashboard.ProjectSearchSuggestionProvider;
        if (provider != null)
        {
          provider.AddMetaValues(projectListView.Items);
        }
      }
    }

    /// <summary>
    /// Switching from one row saves the one-row column settings first. If the layout is already two
    /// rows, only the flag is synced. The resulting layout is then persisted as a byte.
    /// </summary>
    private void onTwoRowsViewChecked()
    {
      if (projectListView == null) return;
      if (projectListView.Layout == ProjectListViewLayouts.OneRowItems)
      {
        saveListViewColumnSettings();
        projectListView.Layout = ProjectListViewLayouts.TwoRowsItems;
      }
      IsTwoRowsViewSelected = true;
      UserApplicationData.Instance.DashboardPreferences.ProjectListLayout = (byte)projectListView.Layout;
      UserApplicationData.Instance.saveUserAppData();
    }

    /// <summary>
    /// Switching back to one row reloads the saved columns outside recycle bin mode, then syncs the
    /// flag and persists the layout.
    /// </summary>
    private void onTwoRowsViewUnchecked()
    {
      if (projectListView == null) return;
      if (projectListView.Layout == ProjectListViewLayouts.TwoRowsItems)
      {
        projectListView.Layout = ProjectListViewLayouts.OneRowItems;
        if (!isRecycleBinModeEnabled)
        {
          // In recycle bin mode, hide common columns do not available.
          loadListViewColumnSettings();
        }
      }
      IsTwoRowsViewSelected = false;
      UserApplicationData.Instance.DashboardPreferences.ProjectListLayout = (byte)projectListView.Layout;
      UserApplicationData.Instance.saveUserAppData();
    }

    /// <summary>
    /// Hides the alerts panel when the view's close button is clicked.
    /// </summary>
    private void onCloseAlertsClicked(object sender, EventArgs e)
    {
      AreAlertsVisible = false;
    }

    private void onDetailsChecked()
    {
      // Mirror of onAlertsChecked: showing details hides alerts first.
      if (AreAlertsVisible)
      {
        // it happens when back from "Language Terminal" to local projects
        AreAlertsVisible = false;
      }
      fireSelectedPanelChanged(SidePanel.Details);
      saveShownPanel(SidePanel.Details);
    }

    /// <summary>
    /// Takes the state from the view. In recycle bin mode the common filters and the alerts button
    /// are disabled. The sort items are rebuilt, because that mode adds PhysicalSize and Archived.
    /// </summary>
    private void onRecycleBinModeEnabledChanged()
    {
      if (projectListView == null) return;

      IsRecycleBinModeEnabled = projectListView.IsRecycleBinModeEnabled;
      AreCommonFiltersEnabled = !isRecycleBinModeEnabled;
      setAlertButtonEnabledState();
      this.refreshSortBoxItems();
    }
    
    private bool onServerSelected(string serverAddress)
    {
      // Saved only while serverAddress still holds the previous server.
      if (this.serverAddress != serverAddress)
      {
        saveSortPreferences();
      }
      // Set before the steps below, which all read the field.
      this.serverAddress = serverAddress;
      // Restores the new server's remembered search text and preset.
      applyFilteringPreferences();

      setAlertButtonEnabledState();

      // The main window is a Windows Forms window, so the list update is marshalled to its thread
      // with a synchronous Invoke when needed.
      if (RentaZo.Application.RentaZoApp.Instance.MainWindow.InvokeRequired)
      {
        RentaZo.Application.RentaZoApp.Instance.MainWindow.Invoke(new System.Windows.Forms.MethodInvoker(() =>
        {
          this.updateProjectListAfterServerChanged(serverAddress);
        }));
      }
      else
      {
        this.updateProjectListAfterServerChanged(serverAddress);
      }
      // The result is true on every path.
      return true;
    }

    /// <summary>
    /// Order matters: the keywords are cached first, so updateCommonFilters finds an entry for the
    /// new address. The sort items are rebuilt, loading the stored preference, before that sort is
    /// applied to the view.
    /// </summary>
    private void updateProjectListAfterServerChanged(string serverAddress)
    {
      setServerProjectSearchKeywords(serverAddress);
      updateCommonFilters();
      refreshSortBoxItems();
      if (projectListView != null)
      {
        projectListView.Sort(sortBoxViewModel.SortPropertyName, sortBoxViewModel.SortDirection);
      }
    }

    private void onTProServerChanged(SelectionChangedEventArgs args)
    {
      // Ignored at design time, with no active document, or when the selection change added no
      // item.
      if (WPFDesignHelper.IsDesigning()) return;
      if (WindowManager.Instance.ActiveDocument == null) return;
      if (args.AddedItems.Count == 0) return;

      // The selector items must be TProServerSelectorItem for this cast to give an address.
      string serverAddress = (args.AddedItems[0] as TProServerSelectorItem).Address;

      // Every address other than Language Terminal is treated as the local computer.
      if (Defines.IsLanguageTerminalUrl(serverAddress))
      {
        projectListManager.ListProjects("Language Terminal", false);
        this.ServerAddress = "Language Terminal";
        // Disabling details also hides a visible details panel, through the AreDetailsEnabled
        // setter.
        AreDetailsEnabled = false;
      }
      else // my computer
      {
        projectListManager.ListProjects("local client", false);
        this.ServerAddress = "local client";
        AreDetailsEnabled = true;
      }
    }

    /// <summary>
    /// Reports and saves None only when neither panel is visible after the uncheck.
    /// </summary>
    private void onUnchecked()
    {
      if (!AreAlertsVisible && !AreDetailsVisible)
      {
        fireSelectedPanelChanged(SidePanel.None);
        saveShownPanel(SidePanel.None);
      }
    }

    private void setAlertButtonEnabledState()
    {
      // Alerts are allowed only for a server other than the local computer and Language Terminal,
      // outside recycle bin mode. Without a view the flag is left unchanged.
      if (projectListView != null)
      {
        AreAlertsEnabled = (!isRecycleBinModeEnabled && !projectListView.IsMyComputerSelected && !Defines.IsMyComputerUrl(serverAddress) && !Defines.IsLanguageTerminalUrl(serverAddress));
      }
    }

    private void setErrorText(string errorText = null)
    {
      // The default null argument is written to the handler as well, replacing any message.
      if (errorMessageHandler != null) errorMessageHandler.ErrorMessage = errorText;
    }

    /// <summary>
    /// Updates the colours of the control to show the state of the recycle bin.
    /// </summary>
    private void updateColors()
    {
      Color menuBackgoundColor;
      // In recycle bin mode the background gets a partly transparent tint, with alpha 50 as the
      // first FromArgb argument. Otherwise it returns to the opaque initial value.
      if (isRecycleBinModeEnabled)
      {
        menuBackgoundColor = Color.FromArgb(50, 52, 137, 22);
      }
      else
      {
        menuBackgoundColor = Color.FromRgb(240, 240, 240);
      }
      // A new brush on each call, assigned through the setter so the binding is notified.
      BackgroundColor = new SolidColorBrush(menuBackgoundColor);
    }
    #endregion
  }
}
