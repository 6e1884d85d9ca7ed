/*
 * Hosts the project manager dashboard: a WPF dashboard view and its view model, with a server
 * selector, project list manager, archives manager and mediator wired together inside this
 * control. The constructor builds these in a fixed order, because each later piece takes
 * references from the ones before it. When a server is selected, both lists are marked stale and
 * the server is registered with the reference counter. The session and compatibility are then
 * checked, and only the active view (projects or archives) is refreshed; the other view refreshes
 * lazily when the user switches to it. PMDashboardDocument carries the reference counter that the
 * control picks up when it is attached, and OnClose unhooks events and tears the parts down.
 */
using System;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.ServerSelector;
using RentaZo.Controls.WPF.ServerSelector;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ProjectArchives;
using RentaZo.Project.ProjectList;
using RentaZo.Project.TabDocuments.Dashboard;
using RentaZo.Project.TabDocuments.Dashboard.PM;
using RentaZo.Security.Client;
using RentaZo.Security.Client.WCF;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
	/// <summary>
	/// The project manager dashboard control.
	/// The Project Manager Dashboard lists projects and provides a lot of functionality 
	/// to connect to PM servers and work on their projects.
	/// </summary>
	[NonLocalized]
	public class PMDashboardControl : DashboardControl, ISupportsServerReferenceCounting
	{
		#region Public

		public PMDashboardControl()
			: this(null, false)
		{
		}

		public PMDashboardControl(IServerReferenceCounter serverReferenceCounter, bool forManageProjectsFormView)
			: base(forManageProjectsFormView)
		{
			InitializeComponent();

			// In the designer the method returns here, so every field below stays null and no
			// server work runs.
			if (DesignHelper.IsDesigning())
			{
				return;
			}

			// The view model does not exist yet, so ServerURL reads as "" when a non-null counter
			// registers here.
			ServerReferenceCounter = serverReferenceCounter;
			MyViewMenuVisibility = MainWindowCommandControl.ViewMenuVisibility.None;

			// The view must exist before initializeComponents, because the server selector takes
			// its Dispatcher.
			dashboardView = new PMDashboardView();
			initializeComponents(forManageProjectsFormView);

			// These handlers are removed again in OnClose.
			serverSelectorLogic.InvalidServerSelected += onInvalidServerSelected;
			serverSelectorLogic.ServerSelected += onServerSelected;
		}

		public override bool IsArchivesViewActive
		{
			get => dashboardViewModel.IsArchivesViewActive;
			// The tab title is set before the view model flag changes, and command states are
			// recomputed after it.
			set
			{
				if (value)
				{
					ClientApplication.Instance.MainTabCtrl.MainTabTitle = RentaZoResourceManager.Instance.GetString("ProjectArchives.Caption");
				}
				else
				{
					ClientApplication.Instance.MainTabCtrl.MainTabTitle = RentaZoResourceManager.Instance.GetString("Dashboard.Caption");
				}

				dashboardViewModel.IsArchivesViewActive = value;
				SetCommandStates();
			}
		}

		public override IProjectList ProjectListView => dashboardView?.ProjectList;

		public override ProjectArchivesView ProjectArchivesView => dashboardViewModel?.ProjectArchivesView;

		/// <summary>
		/// The getter falls back to "" once the view model is gone after close; the setter needs
		/// the view model to exist.
		/// </summary>
		public override string ServerURL
		{
			get => dashboardViewModel?.ServerAddress ?? "";
			set => dashboardViewModel.ServerAddress = value;
		}

		/// <summary>
		/// Write-only. It registers this control as a user of the current server, with reason
		/// Dashboard, whenever the value is non-null.
		/// </summary>
		public IServerReferenceCounter ServerReferenceCounter
		{
			set
			{
				serverReferenceCounter = value;
				if (value != null)
				{
					serverReferenceCounter.UseServer(this, ServerURL, ServerReferenceReason.Dashboard);
				}
			}
		}

		public override void HandleSelectionChange()
		{
			base.HandleSelectionChange();
			dashboardView.HandleSelectionChange();
		}

		public override void HandleSortDirectiveChange(string propertyName, System.ComponentModel.ListSortDirection sortDirection)
		{
			dashboardViewModel.HandleSortDirectiveChange(propertyName, sortDirection);
		}

		/// <summary>
		/// Refreshes the newly shown view only if it is stale. The flag is cleared only after a
		/// passed compatibility check, so a failed check retries on the next switch.
		/// </summary>
		protected override void HandleViewArchive()
		{
			base.HandleViewArchive();

			if (IsArchivesViewActive)
			{
				if (archivesListInvalidated && checkServerCompatibility(ServerURL))
				{
					projectArchivesManager.ViewModel.Refresh(false);
					archivesListInvalidated = false;
				}
			}
			else
			{
				if (projectListInvalidated && checkServerCompatibility(ServerURL))
				{
					updateProjectList();
					RefreshList();
					projectListInvalidated = false;
				}
			}

			updateStatusBar();
			SetCommandStates();
		}

		/// <summary>
		/// The project whose Name matches exactly is selected, and only the first match. If nothing
		/// matches, the selection is left unchanged.
		/// </summary>
		public override void InitializeProjects(string selectedProjectName = null)
		{
			UpdateStatusBars();
			RefreshList();

			if (selectedProjectName != null)
			{
				foreach (var project in this.ProjectListView.Projects)
				{
					if (project.Name == selectedProjectName)
					{
						this.ProjectListView.SelectedProject = project;
						break;
					}
				}
			}
		}

		/// <summary>
		/// ProjectArchivesView is read through dashboardViewModel, so it must be cleaned up before
		/// the view model is set to null. The reference counter must be set by now, which OnLoad
		/// enforces.
		/// </summary>
		protected override bool OnClose(bool closeApp)
		{
			bool didClose = base.OnClose(closeApp);

			cleanUpMediator();

			serverSelectorLogic.InvalidServerSelected -= onInvalidServerSelected;
			serverSelectorLogic.ServerSelected -= onServerSelected;

			projectArchivesManager.ViewModel.SelectionChanged -= onArchivesSelectionChanged;
			projectListManager.OnRefreshList -= OnProjectListRefresh;

			ProjectArchivesView.CleanUp();
			ProjectArchivesView.ViewModel?.Cleanup();
			serverReferenceCounter.ReleaseAllServer(this);

			dashboardView.AlertsPanelClosed -= onAlertsPanelClosed;
			dashboardView.CleanUp();
			dashboardView = null;

			dashboardViewModel.Cleanup();
			dashboardViewModel = null;

			serverConnectViewModel.Cleanup();

			return didClose;
		}

		/// <summary>
		/// The field is assigned directly, not through the property, so no UseServer call is made
		/// here. The document must be a PMDashboardDocument, or the cast yields null and the
		/// dereference throws.
		/// </summary>
		protected override void OnDocumentAttached()
		{
			serverReferenceCounter = (this.Document as PMDashboardDocument).ServerReferenceCounter;

			base.OnDocumentAttached();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The counter must come from the constructor or from OnDocumentAttached before load.
			if (this.serverReferenceCounter == null)
			{
				throw new ApplicationException("serverReferenceCounter should have been already initialized.");
			}

			InitializeProjects();
		}

		protected override void OnProjectListRefresh()
		{
			base.OnProjectListRefresh();
			dashboardView.OnListRefresh();
		}

		public override void RefreshSelectedServer()
		{
			RefreshList();
			SetCommandStates();
		}

		public override void ShowAlerts()
		{
			dashboardViewModel.ShowAlerts();
		}

		public override void UpdateManageProjectsControl()
		{
			RefreshList();
			SetCommandStates();
		}

		#endregion

		#region Private

		/// <summary>
		/// Starts true so the first look at archives loads them; handleServerSelected sets it true
		/// again on each server change.
		/// </summary>
		private bool archivesListInvalidated = true;

		/// <summary>
		/// Wired in initializeMediator and detached in cleanUpMediator during close.
		/// </summary>
		private DashboardMediator mediator = new DashboardMediator();

		private PMDashboardView dashboardView;
		private PMDashboardViewModel dashboardViewModel;
		private ProjectArchivesManager projectArchivesManager;
		private ServerConnectViewModel serverConnectViewModel;
		private IServerReferenceCounter serverReferenceCounter;
		private ServerSelectorWpfLogic serverSelectorLogic;

		private bool projectListInvalidated = true;

		private void onAlertsPanelClosed(object sender, EventArgs e)
		{
			mediator.HandleAlertsPanelClosed();
		}

		private void onArchivesSelectionChanged(object sender, EventArgs e)
		{
			SetCommandStates();
		}

		private void onInvalidServerSelected(string serverAddress)
		{
			ProjectListView.SetBusy(false);
		}

		private bool onServerSelected(string serverAddress)
		{
			return handleServerSelected(serverAddress);
		}

		/// <summary>
		/// Order matters: the selector logic is passed to the view model, the manager needs
		/// ProjectListView and the view model, the archives view is read from the view model, and
		/// the mediator needs the manager.
		/// </summary>
		private void initializeComponents(bool forManageProjectsFormView)
		{
			var searchGuiHelperStore = new ProjectSearchFilterStore();

			initializeServerSelector();
			initializeView(searchGuiHelperStore, forManageProjectsFormView);
			initializeViewModel();
			initializeProjectListManager(searchGuiHelperStore, dashboardViewModel);

			this.SetHostedControl(dashboardView);

			initializeProjectList();
			initializeProjectArchivesView();
			SetCommandStates();

			initializeMediator();

			updateProjectList();
		}

		private void initializeServerSelector()
		{
			var settings = new ServerSelectorConfig(true, true, false, "");
			serverConnectViewModel = new ServerConnectViewModel();
			// Selection results arrive through the InvalidServerSelected and ServerSelected events
			// hooked in the constructor.
			serverSelectorLogic = new ServerSelectorWpfLogic(serverConnectViewModel, dashboardView.Dispatcher, config: settings);
		}

		private void initializeView(ProjectSearchFilterStore searchGuiHelperStore, bool forManageProjectsFormView)
		{
			dashboardViewModel = new PMDashboardViewModel(searchGuiHelperStore, forManageProjectsFormView, this.serverSelectorLogic);

			dashboardViewModel.ManageLoginsCommand = new RelayCommand(manageLogins);
			// canForgetLogin decides whether the command can run, so forget is disabled while no
			// view model exists or the server is My Computer.
			dashboardViewModel.ForgetLoginCommand = new RelayCommand(forgetLogin, canForgetLogin);

			dashboardView.SetViewModel(dashboardViewModel);
			dashboardView.AlertsPanelClosed += new EventHandler(onAlertsPanelClosed);
		}

		private void manageLogins()
		{
			ManageLoginsHelper.ManageLogins(ThreadParentFormHelper.CurrentThreadsParentForm, this);
		}

		private void forgetLogin()
		{
			// The My Computer check is made on the server key derived from ServerURL, and it
			// throws if the command ran anyway.
			var serverUrl = WcfClientHelper.WCFPolicy.GetServerKey(this.ServerURL);
			if (Defines.IsMyComputerUrl(serverUrl))
			{
				throw new InvalidOperationException("Can't forget login for My Computer. Why is the link enabled?");
			}

			ManageLoginsHelper.ForgetLogin(serverUrl, this);
		}

		private bool canForgetLogin()
		{
			return dashboardViewModel != null && !Defines.IsMyComputerUrl(this.ServerURL);
		}

		private void initializeViewModel()
		{
			dashboardViewModel.SelectServer();
		}

		private void initializeProjectListManager(ProjectSearchFilterStore projectFilterStore, PMDashboardViewModel viewModel)
		{
			projectListManager = new ProjectListManager(ProjectListView, projectFilterStore);
			projectListManager.ErrorMessageHandler = viewModel;
			projectListManager.OnRefreshList += OnProjectListRefresh;
		}

		private void initializeMediator()
		{
			mediator.Navbar = dashboardView.Navbar;

			mediator.ProjectList = dashboardView.ProjectList;
			mediator.ProjectListManager = projectListManager;

			mediator.ServerSelectorLogic = serverSelectorLogic;

			mediator.Initialize();
		}

		private void initializeProjectList()
		{
			ProjectListView.CommandHandler = this;
			ProjectListView.ProgressCalculationMode = UserApplicationData.Instance.ProgressCalculationMode;
		}

		private void initializeProjectArchivesView()
		{
			projectArchivesManager = new ProjectArchivesManager(ProjectArchivesView, dashboardViewModel);
			projectArchivesManager.ViewModel.SelectionChanged += onArchivesSelectionChanged;
		}

		/// <summary>
		/// Only changes the layout for the My Computer server: LocalArchived in recycle bin mode,
		/// otherwise Local. Other servers keep their current layout.
		/// </summary>
		private void updateProjectList()
		{
			if (ProjectListView == null)
			{
				return;
			}

			if (!Defines.IsMyComputerUrl(ServerURL))
			{
				return;
			}

			ProjectListView.DisplayState.Layout = this.IsRecycleBinModeEnabled ? ProjectListLayouts.LocalArchived : ProjectListLayouts.Local;
		}

		private void cleanUpMediator()
		{
			mediator.Navbar = null;
			mediator.ProjectList = null;
			mediator.ProjectListManager = null;
			mediator.ServerSelectorLogic = null;
		}

		/// <summary>
		/// "local client" always passes. Any other address must first yield a user session (the
		/// lookup may interact with the user); any exception counts as failure. The address is then
		/// checked by whichever of the archives or project list views is active.
		/// </summary>
		private bool checkServerCompatibility(string serverAddress)
		{
			if (serverAddress != "local client")
			{
				bool authorized = false;

				try
				{
					ClientSessionManager.Instance.ValidateAndGetUserSession(serverAddress, RemotingGuiBehavior.Interactive, SessionLookupMode.Global);
					authorized = true;
				}
				catch
				{
				}

				if (authorized)
				{
					if (IsArchivesViewActive)
					{
						return ProjectArchivesView.ViewModel.CheckServerCompatibility(serverAddress);
					}
					else
					{
						return projectListManager.CheckServerCompatibility(serverAddress);
					}
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Both lists are marked stale first, and only the one refreshed below is cleared. Example:
		/// picking "local client" while archives are shown passes the check, switches to the
		/// project list (which also resets the tab title), and refreshes it, so
		/// projectListInvalidated becomes false while archivesListInvalidated stays true.
		/// </summary>
		private bool handleServerSelected(string serverAddress)
		{
			projectListInvalidated = true;
			archivesListInvalidated = true;

			this.ServerURL = serverAddress;

			if (serverReferenceCounter != null)
			{
				serverReferenceCounter.UseServer(this, ServerURL, ServerReferenceReason.Dashboard);
			}

			bool serverHandled = checkServerCompatibility(serverAddress);

			ClientApplication.Instance.UpdateSelectedServer();

			// On a failed check no list is refreshed, but the method still returns true, as it
			// does on every path.
			if (!serverHandled)
			{
				SetCommandStates();
				updateStatusBar();

				return true;
			}

			if (serverAddress == "local client" && IsArchivesViewActive)
			{
				IsArchivesViewActive = false;
			}

			if (IsArchivesViewActive)
			{
				//Get the project archives list
				projectArchivesManager.ViewModel.Refresh(false);
				archivesListInvalidated = false;
			}
			else
			{
				updateProjectList();

				//Get rentaZo Server's list of projects
				RefreshList();

				projectListInvalidated = false;
			}

			SetCommandStates();
			updateStatusBar();

			return true;
		}
		#endregion

		#region IDisposable

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Only components from the designer are disposed here; the dashboard parts are released in
		/// OnClose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PMDashboardControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "PMDashboardControl";
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}

	/// <summary>
	/// Holds the reference counter given at construction, so the control can read it in
	/// OnDocumentAttached.
	/// </summary>
	public class PMDashboardDocument : DashboardDocument
	{
		private readonly IServerReferenceCounter serverReferenceCounter;

		public PMDashboardDocument(IServerReferenceCounter serverReferenceCounter)
		{
			this.serverReferenceCounter = serverReferenceCounter;

			// Status strip items are taken from the shared DashboardStatusBarHandler when the
			// document is created.
			this.SetStatusStripItems(DashboardStatusBarHandler.Instance.StatusBarItems.ToArray());
		}

		public IServerReferenceCounter ServerReferenceCounter => this.serverReferenceCounter;
	}
}
