/*
 * WPF dashboard layout with a navbar, a project list area and a beginners row holding
 * drag-and-drop and project creation panels. It switches between a first-start layout, shown only
 * for an empty local list outside the manage-projects view, and a default layout. The navbar view
 * model built here is handed out through NavbarViewModel, and CleanUp undoes its event
 * subscription.
 */
using RentaZo.Controls.WPF.Dashboard;
using RentaZo.Project.ProjectList;
using RentaZo.Project.TabDocuments.Dashboard;
using RentaZo.Utils.Gui;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project
{
  /// <summary>
  /// Interaction logic for TProDashboardView.xaml
  /// </summary>
  [NonLocalized]
  public partial class TProDashboardView : UserControl
  {
    /// <summary>
    /// When true, the beginners row stays collapsed and the first-start layout is never used.
    /// </summary>
    private bool isManageProjectsFormViewActive;
    private DashboardNavbarViewModel navbarViewModel;

    public TProDashboardView(
      ProjectSearchFilterStore searchGuiHelperStore,
      bool isManageProjectsFormViewActive)
    {
      this.InitializeComponent();
      this.navbarViewModel = new DashboardNavbarViewModel(searchGuiHelperStore, true);
      this.navbar.DataContext = (object) this.navbarViewModel;
      // Switching panels in the navbar shows the matching panel in the project list area.
      this.navbarViewModel.SelectedPanelChanged += new Action<PanelChangedEventArgs>(this.onSelectedPanelChanged);
      this.navbarViewModel.ServerAddress = "local client";
      this.isManageProjectsFormViewActive = isManageProjectsFormViewActive;
      if (!isManageProjectsFormViewActive)
        return;
      this.initializeManageProjectsView();
    }

    public DashboardNavbarView Navbar => this.navbar;

    public DashboardNavbarViewModel NavbarViewModel => this.navbarViewModel;

    public IProjectList ProjectList => this.projectListAndPanels.ProjectListView;

    /// <summary>
    /// Reflects the list's own Visibility, not the visibility of the area that contains it.
    /// </summary>
    public bool ProjectListVisible => this.projectListAndPanels.ProjectListView.Visibility == Visibility.Visible;

    /// <summary>
    /// Unsubscribes from the navbar event before cleaning up the navbar view model.
    /// </summary>
    public void CleanUp()
    {
      this.navbar.CleanUp();
      this.ctrlDragnDrop.Cleanup();
      this.NavbarViewModel.SelectedPanelChanged -= new Action<PanelChangedEventArgs>(this.onSelectedPanelChanged);
      this.NavbarViewModel.Cleanup();
      this.ctrlProjectCreation.Cleanup();
      this.projectListAndPanels.CleanUp();
    }

    /// <summary>
    /// Sorts by the navbar's current sort settings so a refreshed list keeps the order the user
    /// chose.
    /// </summary>
    public void DoThingsAfterListRefresh()
    {
      this.ProjectList.Sort(this.NavbarViewModel.SortPropertyName, this.NavbarViewModel.SortBoxViewModel.SortDirection);
    }

    public void HandleSelectionChange() => this.projectListAndPanels.Refresh();

    public void HandleSortDirectiveChange(
      string propertyName,
      ListSortDirection sortDirection)
    {
      this.NavbarViewModel.RefreshSortingControl(propertyName, sortDirection);
    }

    public void RefreshLayout()
    {
      // Example: zero projects with a local display state outside manage-projects gives the
      // first-start layout; one project, or a non-local state, gives the default layout.
      if (this.ProjectList.Projects.Count == 0 && this.ProjectList.DisplayState.Local && !this.isManageProjectsFormViewActive)
        this.setFirstStartLayout();
      else
        this.setDefaultLayout();
    }

    /// <summary>
    /// Instantly sets the beginners row to 170 pixels with both panels visible, or to 0 with both
    /// hidden.
    /// </summary>
    public void ToggleBeginners(bool enabled)
    {
      if (enabled)
      {
        this.gridRoot.RowDefinitions[0].Height = new GridLength(170.0);
        this.ctrlDragnDrop.Visibility = Visibility.Visible;
        this.ctrlProjectCreation.Visibility = Visibility.Visible;
      }
      else
      {
        this.gridRoot.RowDefinitions[0].Height = new GridLength(0.0);
        this.ctrlDragnDrop.Visibility = Visibility.Hidden;
        this.ctrlProjectCreation.Visibility = Visibility.Hidden;
      }
    }

    /// <summary>
    /// On expand the panels are made visible before the storyboard runs so they appear while the
    /// row grows; collapse only runs its storyboard.
    /// </summary>
    public void ToggleBeginnersAnimated(bool enabled)
    {
      if (enabled)
      {
        this.ctrlDragnDrop.Visibility = Visibility.Visible;
        this.ctrlProjectCreation.Visibility = Visibility.Visible;
        this.gridRoot.RowDefinitions[0].BeginStoryboard((System.Windows.Media.Animation.Storyboard) this.Resources[(object) "expandStoryBoard"]);
      }
      else
        this.gridRoot.RowDefinitions[0].BeginStoryboard((System.Windows.Media.Animation.Storyboard) this.Resources[(object) "collapseStoryBoard"]);
    }

    /// <summary>
    /// With an empty list nothing changes, since the first-start layout already gives the creation
    /// panel the full height.
    /// </summary>
    private void ctrlProjectCreation_CheckoutModeChanged()
    {
      if (this.ProjectList.Projects.Count <= 0)
        return;
      // Checkout mode narrows the list and navbar to one column, stretches the creation panel over
      // three rows and enables the splitter; leaving it restores the spans and recomputes the
      // layout.
      if (this.ctrlProjectCreation.CheckoutMode)
      {
        Grid.SetColumnSpan((UIElement) this.areaProjectList, 1);
        Grid.SetColumnSpan((UIElement) this.navbar, 1);
        Grid.SetRowSpan((UIElement) this.ctrlProjectCreation, 3);
        this.gridSplitterCheckoutPanel.IsEnabled = true;
      }
      else
      {
        Grid.SetRowSpan((UIElement) this.ctrlProjectCreation, 1);
        Grid.SetColumnSpan((UIElement) this.areaProjectList, 3);
        Grid.SetColumnSpan((UIElement) this.navbar, 3);
        this.gridSplitterCheckoutPanel.IsEnabled = false;
        this.RefreshLayout();
      }
    }

    private void onSelectedPanelChanged(PanelChangedEventArgs obj)
    {
      this.projectListAndPanels.SetSelectedPanel(obj.PanelToShow, true);
    }

    private void initializeManageProjectsView() => this.ToggleBeginners(false);

    /// <summary>
    /// Hides the list and navbar and lets both beginners panels fill three rows.
    /// </summary>
    private void setFirstStartLayout()
    {
      this.areaProjectList.Visibility = Visibility.Hidden;
      this.navbar.Visibility = Visibility.Hidden;
      Grid.SetRowSpan((UIElement) this.ctrlDragnDrop, 3);
      Grid.SetRowSpan((UIElement) this.ctrlProjectCreation, 3);
      this.ctrlProjectCreation.TwoColumnMode = false;
      // Columns 0 and 2 at 1.62 to 1 give column 0 about 62 percent of the star width (1.62 /
      // 2.62).
      this.gridRoot.ColumnDefinitions[0].Width = new GridLength(1.62, GridUnitType.Star);
      this.gridRoot.ColumnDefinitions[2].Width = new GridLength(1.0, GridUnitType.Star);
    }

    private void setDefaultLayout()
    {
      Grid.SetRowSpan((UIElement) this.ctrlDragnDrop, 1);
      // In checkout mode the creation panel keeps its three-row span so the checkout layout
      // survives a refresh.
      if (!this.ctrlProjectCreation.CheckoutMode)
        Grid.SetRowSpan((UIElement) this.ctrlProjectCreation, 1);
      this.ctrlProjectCreation.TwoColumnMode = true;
      this.areaProjectList.Visibility = Visibility.Visible;
      this.navbar.Visibility = Visibility.Visible;
      this.gridRoot.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
      this.gridRoot.ColumnDefinitions[2].Width = new GridLength(1.0, GridUnitType.Star);
    }
  }
}
