using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;
using RentaZo.Project.ProjectList;
using RentaZo.Project.TabDocuments.Dashboard;

namespace RentaZo.Project
{
  // RentaZo.Project has a SortBoxItem of its own; the sort box takes the Controls one.
  using WpfSortBoxItem = RentaZo.Controls.WPF.SortBoxItem;

  /// <summary>
  /// View-model of the dashboard's navigation bar (DashboardNavbarView): search box, common filters,
  /// sort box, one/two rows toggle and the details/alerts panel buttons. Unlike the older
  /// DashboardFunctionsViewModel it does not drive the project list itself: it only raises
  /// ChangeProjectListLook, FilteringPreferenceChanged, SortPreferenceChanged and
  /// SelectedPanelChanged, and DashboardMediator (or the dashboard view) acts on the list.
  /// </summary>
  public class DashboardNavbarViewModel : ViewModelBase
  {
    private bool areAlertsEnabled;
    private bool areAlertsVisible;
    private bool areCommonFiltersEnabled = true;
    private bool areCommonServerFiltersEnabled;
    private bool areDetailsVisible;
    private string commonFilter = string.Empty;
    private string commonFilterLabel;
    private ContextMenu commonFiltersContextMenu;
    private readonly ProjectSearchCommonFilters commonFilters = new ProjectSearchCommonFilters();
    private string defaultCommonFilterLabel;
    private bool isArchivesViewActive;
    private bool isArchivedLayout;
    private readonly bool isFunctionalityLimited;
    private bool isTwoRowsViewSelected;
    private readonly ProjectSearchFilterStore projectSearchFilterStore;
    private DispatcherTimer searchCancelTimer;
    private double searchBoxMaxWidth = 480;
    private string serverAddress = "local client";
    private readonly SortBoxViewModel sortBoxViewModel = new SortBoxViewModel();

    public event Action<ProjectListLooks> ChangeProjectListLook;

    /// <summary>
    /// (search expression, common filter condition)
    /// </summary>
    public event Action<string, string> FilteringPreferenceChanged;

    public event Action<PanelChangedEventArgs> SelectedPanelChanged;

    public event SortDirectiveChangedDelegate SortPreferenceChanged;

    /// <summary>
    /// isFunctionalityLimited: the translator's (TPro) dashboard, local projects only; there are
    /// no server filters and no alerts.
    /// </summary>
    public DashboardNavbarViewModel(ProjectSearchFilterStore projectSearchFilterStore, bool isFunctionalityLimited)
    {
      this.projectSearchFilterStore = projectSearchFilterStore;
      this.isFunctionalityLimited = isFunctionalityLimited;

      defaultCommonFilterLabel = string.Format("[ {0} ]", RentaZoResourceManager.Instance.GetTrickyString("Dashboard.Functions.CommonFilters"));
      commonFilterLabel = defaultCommonFilterLabel;

      SearchBoxViewModel = new SearchBoxViewModel();
      SearchBoxViewModel.StartSearchCommand = new RelayCommand<SearchBoxControl.SearchFinishedDelegate>(onSearchStart);
      SearchBoxViewModel.CancelSearchCommand = new RelayCommand(onSearchCancel);
      searchCancelTimer = new DispatcherTimer();
      searchCancelTimer.Interval = TimeSpan.FromMilliseconds(50);
      searchCancelTimer.Tick += onSearchCancelTimerTick;

      sortBoxViewModel.OnSortPreferenceChanged += onSortPreferenceChanged;

      updateServerDependentState();
      initializeExtraPanels();
    }

    // Each read creates a new command object, as in DashboardFunctionsViewModel.
    public ICommand AlertsCheckedCommand => new RelayCommand(onAlertsChecked);
    public ICommand AlertsUncheckedCommand => new RelayCommand(onUnchecked);
    public ICommand CommonFiltersCommand => new RelayCommand<string>(onApplyCommonFilter);
    public ICommand DetailsCheckedCommand => new RelayCommand(onDetailsChecked);
    public ICommand DetailsUncheckedCommand => new RelayCommand(onUnchecked);
    public ICommand TwoRowsViewCheckedCommand => new RelayCommand(() => setLook(ProjectListLooks.TwoRowsItems));
    public ICommand TwoRowsViewUncheckedCommand => new RelayCommand(() => setLook(ProjectListLooks.OneRowItems));

    public bool AreAlertsEnabled
    {
      get => areAlertsEnabled;
      set
      {
        areAlertsEnabled = value;
        // A disabled button never leaves its panel open.
        if (!areAlertsEnabled && areAlertsVisible)
        {
          AreAlertsVisible = false;
        }
        RaisePropertyChanged("AreAlertsEnabled");
      }
    }

    public bool AreAlertsVisible
    {
      get => areAlertsVisible;
      set => Set(ref areAlertsVisible, value);
    }

    public bool AreCommonFiltersEnabled
    {
      get => areCommonFiltersEnabled;
      set => Set(ref areCommonFiltersEnabled, value);
    }

    public bool AreCommonServerFiltersEnabled
    {
      get => areCommonServerFiltersEnabled;
      set
      {
        Set(ref areCommonServerFiltersEnabled, value);
        fillCommonFiltersMenu();
      }
    }

    public bool AreDetailsVisible
    {
      get => areDetailsVisible;
      set => Set(ref areDetailsVisible, value);
    }

    public string CommonFilterLabel
    {
      get => commonFilterLabel;
      set => Set(ref commonFilterLabel, value);
    }

    /// <summary>
    /// The common filters button's menu; DashboardNavbarView hands it over when it gets this view
    /// model, and the filter entries are put into it here.
    /// </summary>
    public ContextMenu CommonFiltersContextMenu
    {
      get => commonFiltersContextMenu;
      set
      {
        commonFiltersContextMenu = value;
        fillCommonFiltersMenu();
      }
    }

    public bool IsArchivesViewActive
    {
      get => isArchivesViewActive;
      set
      {
        Set(ref isArchivesViewActive, value);
        AreCommonFiltersEnabled = !isArchivesViewActive && !isArchivedLayout;
      }
    }

    public bool IsFunctionalityLimited => isFunctionalityLimited;

    public bool IsTwoRowsViewSelected
    {
      get => isTwoRowsViewSelected;
      set => Set(ref isTwoRowsViewSelected, value);
    }

    public double SearchBoxMaxWidth
    {
      get => searchBoxMaxWidth;
      set => Set(ref searchBoxMaxWidth, value);
    }

    public SearchBoxViewModel SearchBoxViewModel { get; private set; }

    /// <summary>
    /// "local client", "Language Terminal" or the address of a server (see DashboardFunctionsViewModel).
    /// </summary>
    public string ServerAddress
    {
      get => serverAddress;
      set
      {
        serverAddress = value;
        RaisePropertyChanged("ServerAddress");
        updateServerDependentState();
      }
    }

    public SortBoxViewModel SortBoxViewModel => sortBoxViewModel;

    public string SortPropertyName => sortBoxViewModel.SortPropertyName;

    /// <summary>
    /// The list changed to another location or to/from archived projects: the sort items, the
    /// common filters and the alerts button follow it.
    /// </summary>
    public void AdaptToProjectListLayout(ProjectListLayouts layout)
    {
      isArchivedLayout = layout == ProjectListLayouts.LocalArchived || layout == ProjectListLayouts.RemoteArchived;
      AreCommonFiltersEnabled = !isArchivedLayout && !isArchivesViewActive;
      setAlertButtonEnabledState();
      refreshSortBoxItems();
    }

    public override void Cleanup()
    {
      sortBoxViewModel.OnSortPreferenceChanged -= onSortPreferenceChanged;
      searchCancelTimer.Stop();
      searchCancelTimer.Tick -= onSearchCancelTimerTick;
      if (commonFiltersContextMenu != null)
      {
        commonFiltersContextMenu.Items.Clear();
      }
      base.Cleanup();
    }

    /// <summary>
    /// Mirrors a sort applied by the list onto the sort box without raising SortPreferenceChanged.
    /// </summary>
    /// <summary>
    /// Another server was chosen in the dashboard's server selector.
    /// </summary>
    public void HandleServerAddressChange(string serverAddress)
    {
      ServerAddress = serverAddress;
    }

    public void RefreshSortingControl(string sortPropertyName, ListSortDirection sortDirection)
    {
      sortBoxViewModel.SetSortDirectionSilently(sortDirection);
      sortBoxViewModel.SetSortPropertyNameSilently(sortPropertyName);
    }

    public void ShowAlerts()
    {
      onAlertsChecked();
      AreAlertsVisible = true;
    }

    /// <summary>
    /// Feeds the meta values of the listed projects to the suggestions of the server's search box.
    /// </summary>
    public void UpdateSearchableMetas(string serverAddress, IEnumerable<ProjectItemViewModel> projects)
    {
      SearchGuiHelper searchGuiHelper = projectSearchFilterStore?.RetrieveSearchKeywords(serverAddress);
      var provider = searchGuiHelper?.SuggestionProvider as ProjectSearchSuggestionProvider;
      if (provider != null && projects != null)
      {
        provider.AddMetaValues(projects);
      }
    }

    private void applyCommonFilter(string filterId)
    {
      ProjectSearchCommonFilters.CommonFilter filter = commonFilters.RetrieveById(filterId);
      // An unknown id leaves the filter and the label as they are.
      if (filter == null)
      {
        return;
      }
      commonFilter = filter.Condition;
      CommonFilterLabel = filter.Label;
    }

    private void doFiltering()
    {
      string searchExpression = SearchBoxViewModel.SearchBoxController?.GetText() ?? string.Empty;
      FilteringPreferenceChanged?.Invoke(searchExpression, commonFilter);
    }

    private void fillCommonFiltersMenu()
    {
      if (commonFiltersContextMenu == null)
      {
        return;
      }
      commonFiltersContextMenu.Items.Clear();
      addCommonFilterMenuItem(ProjectSearchCommonFilters.RecentProjects);
      addCommonFilterMenuItem(ProjectSearchCommonFilters.ActiveProjects);
      addCommonFilterMenuItem(ProjectSearchCommonFilters.AllProjects);
      addCommonFilterMenuItem(ProjectSearchCommonFilters.NonDeliveredProjects);
      // Filters on users, alerts and the customer portal need a server that knows them.
      if (areCommonServerFiltersEnabled)
      {
        addCommonFilterMenuItem(ProjectSearchCommonFilters.MyProjects);
        addCommonFilterMenuItem(ProjectSearchCommonFilters.ProjectsNeedingAttention);
        addCommonFilterMenuItem(ProjectSearchCommonFilters.CustomerPortalProjects);
        addCommonFilterMenuItem(ProjectSearchCommonFilters.CustomerPortalProjectsInQuoting);
      }
    }

    private void addCommonFilterMenuItem(string filterId)
    {
      ProjectSearchCommonFilters.CommonFilter filter = commonFilters.RetrieveById(filterId);
      var item = new MenuItem { Header = filter.Label, Command = CommonFiltersCommand, CommandParameter = filterId };
      commonFiltersContextMenu.Items.Add(item);
    }

    private void fireSelectedPanelChanged(SidePanel panelToShow)
    {
      SelectedPanelChanged?.Invoke(new PanelChangedEventArgs { PanelToShow = panelToShow });
    }

    private void initializeExtraPanels()
    {
      SidePanel lastShownPanel = (SidePanel) UserApplicationData.Instance.DashboardPreferences.ShownPanel;
      // A saved Alerts choice is dropped when alerts are not available here.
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

    private void loadSortPreferences()
    {
      string sortPropertyName;
      // Local and online projects keep separate sort slots, as DashboardMediator saves them.
      if (Defines.IsMyComputerUrl(serverAddress))
      {
        sortPropertyName = UserApplicationData.Instance.DashboardPreferences.SortPropertyName;
        if (string.IsNullOrEmpty(sortPropertyName))
        {
          sortBoxViewModel.SetSortDirectionSilently(ListSortDirection.Descending);
          sortPropertyName = "LastAccessed";
        }
        else
        {
          sortBoxViewModel.SetSortDirectionSilently((ListSortDirection) UserApplicationData.Instance.DashboardPreferences.SortDirection);
        }
      }
      else
      {
        sortPropertyName = UserApplicationData.Instance.DashboardPreferences.SortPropertyNameForOnlineProjects;
        if (string.IsNullOrEmpty(sortPropertyName))
        {
          sortBoxViewModel.SetSortDirectionSilently(ListSortDirection.Descending);
          sortPropertyName = "Created";
        }
        else
        {
          sortBoxViewModel.SetSortDirectionSilently((ListSortDirection) UserApplicationData.Instance.DashboardPreferences.SortDirectionForOnlineProjects);
        }
      }
      sortBoxViewModel.SetSortPropertyNameSilently(sortPropertyName);
    }

    private void onAlertsChecked()
    {
      // The alerts and details panels exclude each other.
      if (AreDetailsVisible)
      {
        AreDetailsVisible = false;
      }
      fireSelectedPanelChanged(SidePanel.Alerts);
      saveShownPanel(SidePanel.Alerts);
    }

    private void onApplyCommonFilter(string filterId)
    {
      applyCommonFilter(filterId);
      doFiltering();
    }

    private void onDetailsChecked()
    {
      if (AreAlertsVisible)
      {
        AreAlertsVisible = false;
      }
      fireSelectedPanelChanged(SidePanel.Details);
      saveShownPanel(SidePanel.Details);
    }

    private void onSearchCancel()
    {
      // Restarting the timer turns a burst of cancels into one refilter.
      searchCancelTimer.Stop();
      searchCancelTimer.Start();
    }

    private void onSearchCancelTimerTick(object sender, EventArgs e)
    {
      searchCancelTimer.Stop();
      doFiltering();
    }

    private void onSearchStart(SearchBoxControl.SearchFinishedDelegate searchFinishedCallback)
    {
      doFiltering();
    }

    private void onSortPreferenceChanged(string sortPropertyName, ListSortDirection sortDirection)
    {
      SortPreferenceChanged?.Invoke(sortPropertyName, sortDirection);
    }

    private void onUnchecked()
    {
      if (!AreAlertsVisible && !AreDetailsVisible)
      {
        fireSelectedPanelChanged(SidePanel.None);
        saveShownPanel(SidePanel.None);
      }
    }

    private void refreshSortBoxItems()
    {
      bool isMyComputer = Defines.IsMyComputerUrl(serverAddress);
      RentaZoResourceManager manager = RentaZoResourceManager.Instance;
      // The same items as DashboardFunctionsViewModel; archived lists stand for its recycle bin mode.
      sortBoxViewModel.SortBoxItems.Clear();
      if (!isMyComputer)
      {
        sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.Alert"), "Alert"));
      }
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.Type"), "Type"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.Name"), "Name"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.Size"), "Size"));
      if (isArchivedLayout && isMyComputer)
      {
        sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.PhysicalSize"), "PhysicalSize"));
      }
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.TotalPrice"), "TotalPrice"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.Status"), "Status"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.OverallProgress"), "Progress"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.R1Progress"), "ProgressReviewer1"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.R2Progress"), "ProgressReviewer2"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.TRProgress"), "ProgressTranslator"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.Deadline"), "Deadline"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.Languages"), "Languages"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.MetaProject"), "MetaProject"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.MetaDomain"), "MetaDomain"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.MetaClient"), "MetaClient"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.MetaSubject"), "MetaSubject"));
      sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.Created"), "Created"));
      if (isMyComputer)
      {
        sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.LastAccessed"), "LastAccessed"));
        sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.Location"), "Location"));
      }
      if (isArchivedLayout)
      {
        sortBoxViewModel.SortBoxItems.Add(new WpfSortBoxItem(manager.GetTrickyString("SortBox.SortBy.Archived"), "Archived"));
      }
      loadSortPreferences();
    }

    private void saveShownPanel(SidePanel shownPanel)
    {
      UserApplicationData.Instance.DashboardPreferences.ShownPanel = (byte) shownPanel;
      UserApplicationData.Instance.saveUserAppData();
    }

    private void setAlertButtonEnabledState()
    {
      // Alerts come from a server; local, Language Terminal and archived lists have none.
      AreAlertsEnabled = !isFunctionalityLimited && !isArchivedLayout
        && !Defines.IsMyComputerUrl(serverAddress) && !Defines.IsLanguageTerminalUrl(serverAddress);
    }

    private void setLook(ProjectListLooks look)
    {
      IsTwoRowsViewSelected = look == ProjectListLooks.TwoRowsItems;
      ChangeProjectListLook?.Invoke(look);
    }

    /// <summary>
    /// Keywords of the server for the search box, its stored filters, sort items and alerts.
    /// </summary>
    private void updateServerDependentState()
    {
      SearchGuiHelper serverHelper = projectSearchFilterStore?.RetrieveSearchKeywords(serverAddress);
      SearchBoxViewModel.SearchGuiHelper = serverHelper;

      // A server of its own keywords (7.8 and newer) knows the server-only filters; an older one
      // got the local client's keywords.
      SearchGuiHelper localHelper = projectSearchFilterStore?.RetrieveSearchKeywords("local client");
      AreCommonServerFiltersEnabled = !isFunctionalityLimited && !Defines.IsMyComputerUrl(serverAddress)
        && !Defines.IsLanguageTerminalUrl(serverAddress) && serverHelper != null && serverHelper != localHelper;

      // The filters last used on this server are shown again.
      // A null common filter is "recent projects", the empty string none.
      FilterMemory.Memo memo = projectSearchFilterStore?.FilterMemory.GetMemo(serverAddress);
      commonFilter = memo != null ? memo.CommonFilter : string.Empty;
      string filterId = commonFilters.RetrieveIdByCondition(commonFilter);
      ProjectSearchCommonFilters.CommonFilter filter = filterId == null ? null : commonFilters.RetrieveById(filterId);
      CommonFilterLabel = filter?.Label ?? defaultCommonFilterLabel;
      SearchBoxViewModel.SearchBoxController?.SetText(memo?.SearchFilter ?? string.Empty);

      setAlertButtonEnabledState();
      refreshSortBoxItems();
    }
  }
}
