/*
 * Hosts a WPF dashboard view (navbar, project list and beginners panels) inside a dashboard
 * control, and connects it to a project list manager and a mediator. The constructor builds the
 * view, its view model and the manager around one shared search filter store, then initializes the
 * mediator. OnClose reverses this: it clears the mediator, detaches the refresh handlers and
 * cleans up the view model and view. The HideBeginners command flips a stored user preference,
 * saves it, redraws its own tooltip and icons, and animates the beginners row in or out.
 */
using DevExpress.XtraEditors;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.ProjectList;
using RentaZo.Project.TabDocuments.Dashboard;
using RentaZo.Utils.Gui;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.Project
{
  /// <summary>
  /// Dashboard control bound to the local client; its server URL only accepts local addresses.
  /// </summary>
  [NonLocalized]
  public class TProDashboardControl : RentaZo.Project.TabDocuments.Dashboard.DashboardControl
  {
    private TProDashboardView dashboardView;
    private TProDashboardViewModel dashboardViewModel;
    private IContainer components = (IContainer) null;
    /// <summary>
    /// Key of the command binding that shows or hides the beginners panels.
    /// </summary>
    public const string HideBeginnersCommand = "HideBeginners";

    /// <summary>
    /// Registers the HideBeginners binding and seeds its checked state from the saved preference,
    /// so the toggle matches the last session before the tooltip and icons are set.
    /// </summary>
    protected override void InitCommandTable()
    {
      base.InitCommandTable();
      this.CommandBindingTable[TProDashboardControl.HideBeginnersCommand] = new RentaZo.ApplicationFramework.CommandBinding(TProDashboardControl.HideBeginnersCommand, (RentaZo.ApplicationFramework.CommandBinding.CommandHandler) (() =>
      {
        this.handleHideBeginners();
        return true;
      }), false)
      {
        IsHidden = true
      };
      this.CommandBindingTable[TProDashboardControl.HideBeginnersCommand].IsHidden = false;
      this.CommandBindingTable[TProDashboardControl.HideBeginnersCommand].IsChecked = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.DashboardPreferences.HideBeginnersControlsOnDashboard;
      this.setHideBeginnersCommand();
    }

    /// <summary>
    /// Checked means beginners hidden. Example: unchecked becomes checked, the preference is saved
    /// as true, and ToggleBeginnersAnimated(false) collapses the row.
    /// </summary>
    private void handleHideBeginners()
    {
      this.CommandBindingTable[TProDashboardControl.HideBeginnersCommand].IsChecked = !this.CommandBindingTable[TProDashboardControl.HideBeginnersCommand].IsChecked;
      RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.DashboardPreferences.HideBeginnersControlsOnDashboard = this.CommandBindingTable[TProDashboardControl.HideBeginnersCommand].IsChecked;
      // Persists the flag before the UI updates, so the choice survives a restart.
      RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.saveUserAppData();
      this.setHideBeginnersCommand();
      RentaZo.ApplicationFramework.MainWindowManager.Instance.UpdateMainTabUI();
      this.dashboardView.ToggleBeginnersAnimated(!RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.DashboardPreferences.HideBeginnersControlsOnDashboard);
    }

    private void setHideBeginnersCommand()
    {
      // A checked toggle shows the "Invisible" tooltip and the Toggle_on images; an unchecked one
      // shows the plain tooltip and the Toggle_off images.
      string text = this.CommandBindingTable[TProDashboardControl.HideBeginnersCommand].IsChecked ? RentaZoResourceManager.Instance.GetTrickyString("Commands.HideBeginners.Tooltip.Invisible", (System.Globalization.CultureInfo) null) : RentaZoResourceManager.Instance.GetTrickyString("Commands.HideBeginners.Tooltip", (System.Globalization.CultureInfo) null);
      this.commandBindingTable[TProDashboardControl.HideBeginnersCommand].SetTooltip(text, "");
      System.Drawing.Image icon = this.commandBindingTable[TProDashboardControl.HideBeginnersCommand].IsChecked ? RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.Toggle_on) : RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.Toggle_off);
      System.Drawing.Image image = this.commandBindingTable[TProDashboardControl.HideBeginnersCommand].IsChecked ? RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.Toggle_on_accented) : RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.Toggle_off_accented);
      // The accented image is passed first and the plain icon second.
      this.commandBindingTable[TProDashboardControl.HideBeginnersCommand].SetIcons(image, icon);
    }

    /// <summary>
    /// The toggle is enabled only while the project list is visible.
    /// </summary>
    protected override void handleUpdateCommandUI()
    {
      base.handleUpdateCommandUI();
      // The view is null while InitCommandTable runs from the constructor and after OnClose, so
      // the enabled state is left unchanged then.
      if (this.dashboardView == null)
        return;
      this.CommandBindingTable[TProDashboardControl.HideBeginnersCommand].IsEnabled = this.dashboardView.ProjectListVisible;
    }

    /// <summary>
    /// A change in list contents can switch between the first-start and default layouts, so the
    /// command state is refreshed after the layout.
    /// </summary>
    public override void HandleCollectionChange()
    {
      this.dashboardView.RefreshLayout();
      this.UpdateCommandUI();
    }

    public TProDashboardControl()
      : this(false)
    {
    }

    /// <summary>
    /// Setup order matters: the command table exists before the view, which handleUpdateCommandUI
    /// tolerates, and the mediator is initialized last because it needs the navbar, the list and
    /// the manager.
    /// </summary>
    public TProDashboardControl(bool forManageProjectsView)
      : base(forManageProjectsView)
    {
      this.mediator = new RentaZo.Project.TabDocuments.Dashboard.DashboardMediator();
      this.serverURL = "local client";
      this.InitializeComponent();
      this.InitCommandTable();
      // The navbar view model and the manager share this store, so search filters set in the
      // navbar drive which projects the manager lists.
      ProjectSearchFilterStore searchFilterStore = new ProjectSearchFilterStore();
      this.dashboardView = new TProDashboardView(searchFilterStore, forManageProjectsView);
      this.dashboardViewModel = new TProDashboardViewModel(this.dashboardView.NavbarViewModel);
      this.dashboardView.DataContext = (object) this.dashboardViewModel;
      this.projectListManager = new ProjectListManager(this.ProjectListView, searchFilterStore);
      this.projectListManager.OnRefreshList += new ProjectListManager.OnRefreshListDelegate(this.OnProjectListRefresh);
      // Beginners panels start visible only when the preference does not hide them and this is not
      // the manage-projects view.
      this.dashboardView.ToggleBeginners(!RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.DashboardPreferences.HideBeginnersControlsOnDashboard && !forManageProjectsView);
      this.dashboardView.ProjectList.CommandHandler = (IDashboardCommandHandler)this;
      this.dashboardView.ProjectList.ProgressCalculationMode = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode;
      this.projectListManager = new ProjectListManager(this.ProjectListView, searchFilterStore);
      this.projectListManager.OnRefreshList += new ProjectListManager.OnRefreshListDelegate(this.OnProjectListRefresh);
      // After each refresh the view re-sorts the list using the navbar's current sort property and
      // direction.
      this.projectListManager.OnRefreshList += new ProjectListManager.OnRefreshListDelegate(this.dashboardView.DoThingsAfterListRefresh);
      this.SetHostedControl(this.dashboardView);
      this.initializeMediator();
    }

    private RentaZo.Project.TabDocuments.Dashboard.DashboardMediator mediator { get; set; }

    /// <summary>
    /// Returns null when no view exists, for example after OnClose.
    /// </summary>
    public override IProjectList ProjectListView
    {
      get => this.dashboardView != null ? this.dashboardView.ProjectList : (IProjectList) null;
    }

    private string serverURL { get; set; }

    /// <summary>
    /// The setter ignores any value that Defines.IsMyComputerUrl rejects, so the URL stays local.
    /// </summary>
    public override string ServerURL
    {
      get => this.serverURL;
      set
      {
        if (!Defines.IsMyComputerUrl(value))
          return;
        this.serverURL = value;
      }
    }

    /// <summary>
    /// This dashboard has no archives view: the getter always returns false and the setter does
    /// nothing.
    /// </summary>
    public override bool IsArchivesViewActive
    {
      get => false;
      set
      {
      }
    }

    public override void HandleSelectionChange()
    {
      base.HandleSelectionChange();
      this.dashboardView.HandleSelectionChange();
    }

    public override void HandleSortDirectiveChange(string propertyName, ListSortDirection sortDirection)
    {
      this.dashboardView.HandleSortDirectiveChange(propertyName, sortDirection);
    }

    /// <summary>
    /// Refreshes the list, then selects the first project whose Name matches exactly; with no match
    /// the selection is left unchanged.
    /// </summary>
    public override void InitializeProjects(string selectedProjectName = null)
    {
      this.RefreshList();
      if (selectedProjectName == null)
        return;
      foreach (ProjectItemViewModel project in (IEnumerable<ProjectItemViewModel>) this.ProjectListView.Projects)
      {
        if (project.Name == selectedProjectName)
        {
          this.ProjectListView.SelectedProject = project;
          break;
        }
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Projects are loaded before the layout is computed, because an empty local list triggers
      // the first-start layout.
      this.InitializeProjects();
      this.dashboardView.RefreshLayout();
    }

    /// <summary>
    /// The base close result is computed first and returned unchanged after cleanup.
    /// </summary>
    protected override bool OnClose(bool closeApp)
    {
      bool flag = base.OnClose(closeApp);
      this.cleanUpMediator();
      this.projectListManager.OnRefreshList -= new ProjectListManager.OnRefreshListDelegate(this.OnProjectListRefresh);
      // Delegate removal matches on target and method, so this must run while dashboardView still
      // refers to the same view instance, before it is nulled below.
      this.projectListManager.OnRefreshList -= new ProjectListManager.OnRefreshListDelegate(this.dashboardView.DoThingsAfterListRefresh);
      this.dashboardViewModel.Cleanup();
      this.dashboardViewModel = (TProDashboardViewModel) null;
      this.dashboardView.CleanUp();
      this.dashboardView = (TProDashboardView) null;
      return flag;
    }

    /// <summary>
    /// Detaches the mediator from the navbar, the list, the manager and the server selector logic.
    /// </summary>
    private void cleanUpMediator()
    {
      this.mediator.Navbar = null;
      this.mediator.ProjectList = (IProjectList) null;
      this.mediator.ProjectListManager = (ProjectListManager) null;
      this.mediator.ServerSelectorLogic = null;
    }

    private void initializeMediator()
    {
      this.mediator.Navbar = this.dashboardView.Navbar;
      this.mediator.ProjectList = (IProjectList) this.dashboardView.ProjectList;
      this.mediator.ProjectListManager = this.projectListManager;
      this.mediator.Initialize();
    }

    /// <summary>
    /// Disposes the designer container only on explicit disposal, then lets the base control
    /// release its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Name = nameof (TProDashboardControl);
      this.ResumeLayout(false);
    }
  }
}
