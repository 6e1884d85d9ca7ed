/*
 * Builds, runs and shuts down the desktop client's application object, and carries its project,
 * dashboard, template and server-project commands. Start-up calls InitGlobalSettings first (Muse
 * path, config items, converter and heavy-resource set-up), then InitializeApp (sessions, command
 * handler, status strip, activation, engines, dependencies, the Hey service), then
 * InitializeAfterMainFormShownAsync for the background modules, and StartupOrArgs to act on the
 * command line or show the dashboard. Both static initializers reuse the single instance kept by
 * ClientAppBase, so the private constructor runs only when none is set yet. The currentProject
 * field is the shared state: its setter records recent projects, raises ProjectChanged and
 * retitles the main window, and the open, create, checkout and close paths all go through it.
 * UnInitializeApp undoes start-up at exit, saving window bounds and closing documents unless an
 * exception ended the run.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Interop;

using DevExpress.XtraBars.Ribbon;

using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Threading;

using RentaZo.Activator.Common;
using RentaZo.ActivatorGUI;
using RentaZo.ActivatorGUI.ActivationWizard;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Application;
using RentaZo.Common.Data;
using RentaZo.Common.Framework;
using RentaZo.Common.Framework.Modules;
using RentaZo.Common.GUI;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Common.Telemetry.Demography;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Controls._AppFx_.AppSerives_;
using RentaZo.Controls._Client_;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.GlobalSettings;
using AppPreferences = RentaZo.Controls.Application.GlobalSettings.AppPreferences;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Async;
using RentaZo.Controls.AutoErrorReporting;
using RentaZo.Controls.Dictation;
using RentaZo.Controls.Dictation.Entities;
using RentaZo.Controls.Dictation.Ui;
using RentaZo.Controls.Job;
using RentaZo.Controls.Job.TaskTracker.ResultHandlers;
using RentaZo.Controls.LanguageTerminal.User;
using RentaZo.Controls.MailBox;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Ribbon;
using RentaZo.Controls.Security;
using RentaZo.Controls.ServerSelector;
using RentaZo.Controls.WorkUnit;
using LocalWorkUnitManager = RentaZo.Controls.WorkUnit.LocalWorkUnitManager;
using RentaZo.Controls.WPF.BalloonTip;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using RentaZo.CoreStructures.Lookup;
using RentaZo.DocConverterFramework.ResFx;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Client;
using RentaZo.Networking.Client.BroadcastMessages;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using RentaZo.Project.ExportPath;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.PackageImport;
using RentaZo.Project.ProjectList;
using RentaZo.Project.ProjectTemplate;
using RentaZo.Project.Services;
using RentaZo.Project.ServerProject;
using RentaZo.Project.ServerProject.ConnectServerProject;
using RentaZo.Project.ServerProject.PackageHub;
using RentaZo.Project.Synchronization;
using RentaZo.Project.TabDocuments.Dashboard;
using RentaZo.Project.TermbaseServices;
using RentaZo.Project.Test.MemoryLeakDetector;
using RentaZo.QA;
using RentaZo.QA.GUI;
using RentaZo.QA.QAAddins;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Security;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Client.WCF;
using RentaZo.Security.WCF;
using RentaZo.Telemetry;
using RentaZo.Termbase;
using RentaZo.Termbase.CellBased.XLSX;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Termbase.GUI.DirectEdit;
using RentaZo.Termbase.TBAddin;
using RentaZo.TEX;
using RentaZo.TEX.Data;
using RentaZo.Translation;
using RentaZo.Translation.Data.SegmentExpandedFormat;
using RentaZo.Translation.Termbase.Interfaces;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment.TMPlugin;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;
using Splash = RentaZo.Common.GUI.Splash;
using ConfigManager = RentaZo.ApplicationFramework.ConfigManager;
using ConfigItem = RentaZo.ApplicationFramework.ConfigItem;
using ServerAuthCodeProvider = RentaZo.Project.ServerAuthCodeProvider;
using Language = RentaZo.Languages.Language;
using EditionTypes = RentaZo.Activator.Common.Edition.EditionTypes;
using LanguageData = RentaZo.Languages.LanguageData;
using SQLiteTelemetryDataStore = RentaZo.Common.Telemetry.SQLiteTelemetryDataStore;
using StatInfo = RentaZo.Project.StatisticsResult.StatInfo;
using Permissions = RentaZo.Security.ServerProjectPCR.Permissions;

namespace RentaZo.Application
{
	public partial class RentaZoApp : AppModel, IRentaZoApp, IApplication, IClientApplication
	{
		/// <summary>
		/// Slots of the application menu's recent-template list; UpdateRecentFilesCommandUI fills
		/// slot i from the i-th recent template, blanks the slots past the list's count and skips
		/// null slots, and it reads Length, so an array must be in place before that method reaches
		/// its template loop.
		/// </summary>
		public static RecentTemplateListBoxItem[] RecentTemplateAppMenuList;

		private const int MaxRecentProject = 4;

		/// <summary>
		/// The status strip handed to InitializeApp; updateStatusBar hides every item except the
		/// jobs summary and the mailbox label, then re-adds and shows the project's and the active
		/// document's own items.
		/// </summary>
		private StatusStrip statusStrip;
		/// <summary>
		/// Mailbox label on the status strip: shown only while there are unread messages and a
		/// project is open, clicked to toggle the mailbox, and hovered to start the one-second
		/// timer.
		/// </summary>
		private ToolStripStatusLabel statusStripItemMailBox;
		/// <summary>
		/// One-shot hover timer: MouseEnter enables it, MouseLeave disables it, and its Tick
		/// disables it again before opening the mailbox, so one hover opens the mailbox at most
		/// once.
		/// </summary>
		private System.Windows.Forms.Timer timerMailBoxOnStatusBar;
		/// <summary>
		/// Jobs summary label; InitializeApp creates it, UpdateCommandUI adds it to the strip the
		/// first time it is missing, and a double-click on it opens the task tracker.
		/// </summary>
		private ToolStripStatusLabel statusStripItemJobsSummary;
		/// <summary>
		/// Backing field of CurrentProject; safeCloseDocument compares documents against it by
		/// reference to tell the project tab from the others.
		/// </summary>
		private ProjectDocument currentProject;
		/// <summary>
		/// The open communication control; when it is set, OnCommunication shows its existing
		/// document instead of creating a new one.
		/// </summary>
		private CommunicationControl curentCommunication;
		/// <summary>
		/// Created in InitializeApp once the main window is known; CurrentProject's setter and many
		/// commands call UpdateCommandUI on it, so they need InitializeApp to have run.
		/// </summary>
		private RentaZo.Controls._AppFx_.Command.ICommandHandler appLevelCommandHandler;

		#region initialization and termination

		/// <summary>
		/// The pending Muse path change is carried out before InitHeavyResourceManagers builds the
		/// managers, and ChangeMuseDirectories runs after them; InitGlobalSettings gives
		/// MuseManager its path before it creates this object.
		/// </summary>
		private RentaZoApp()
		{
			TMExceptionHandlerHelper.EnsureInit();
			WcfClientHelper.PreInitForRentaZo();
			MusePathChanger.CheckIfPathChangeIsPendingAndExecute();
			InitHeavyResourceManagers();
			MusePathChanger.ChangeMuseDirectories();
		}

		/// <summary>
		/// With exceptionOccured set, window bounds are not saved and the project and documents are
		/// not closed; the service shutdown below still runs in full.
		/// </summary>
		public void UnInitializeApp(bool exceptionOccured = false)
		{	
			GuiPerformanceHelper.DisableAllForRentaZoClosing();

			// Unhooked before anything closes, so a license change during shutdown cannot make
			// onLicensesUpdated close and rebuild the dashboard.
			WindowManager.LicensesUpdated -= onLicensesUpdated;
			WindowManager.ShuttingDown = true;
			IHeyRentaZoService hmq;
			// Local work units get at most five seconds: the token source cancels itself after
			// that span, and it is disposed as soon as Shutdown returns.
			using ( var tokenSource = new CancellationTokenSource( TimeSpan.FromSeconds( 5.0 ) ) ) {
				LocalWorkUnitManager.Instance.Shutdown( tokenSource.Token );
			}
			if (!exceptionOccured)
			{
				UserApplicationData uap = UserApplicationData.Instance;
				if (mainWindow != null)
				{
					mainWindow.Visible = false;
					// A minimized window is stored as Maximized, so the next start does not come
					// up minimized; Normal and Maximized are stored as they are.
					uap.WindowState = (mainWindow.WindowState == FormWindowState.Minimized)
						? FormWindowState.Maximized
						: mainWindow.WindowState;
					// In the Normal state the live bounds are saved; otherwise RestoreBounds is,
					// so a maximized window keeps its normal size and place for LoadUserSettings
					// to restore.
					if (mainWindow.WindowState == FormWindowState.Normal)
					{
						uap.WindowLocation = mainWindow.Location;
						uap.WindowSize = mainWindow.Size;
					}
					else
					{
						uap.WindowLocation = mainWindow.RestoreBounds.Location;
						uap.WindowSize = mainWindow.RestoreBounds.Size;
					}
				}

				// Closed without asking for confirmation; the project's own OnBeforeClosing can
				// still refuse, and the result is not checked before the documents loop.
				TryCloseCurrentlyOpenProject();

				// The loop ends only when each OnCloseDocument call removes Documents[0] from the
				// list.
				while (WindowManager.Documents.Count > 0)
				{
					WindowManager.OnCloseDocument(WindowManager.Documents[0], true);
				}
			}
			// The preview tools' manager that InitializeAfterMainFormShownAsync started: its pipe loop runs on a foreground
			// thread, which would keep the process after the end.
			RentaZo.Controls.PreviewFramework.ExternalPreview.PreviewToolManager.Instance.Stop();

			// Releases the mutex whose global name InitializeApp used for the single-instance
			// check.
			clientRunningMutex.Close();

			TMPluginManager.Instance.Dispose();

			disposeAddinModules();

			ClientJobManager.Instance.UnInitialize();

			// The project resource managers go after the job manager; the corpus manager's Dispose
			// also stops the indexer thread started in InitializeAfterMainFormShownAsync.
			ProjectTMManager.Instance.Dispose();
			ProjectTBManager.Instance.Dispose();
			ProjectCorpusManager.Instance.Dispose();

			// Sessions are logged out while WCF is still set up; Uninitialize then undoes the
			// pre-initialisation done in the constructor.
			ClientSessionManager.Instance.LogoutAll();
			WcfClientHelper.Uninitialize();

			TelemetryCollector.Shutdown();
			// The shared WPF resources: where WPF is not installed (Mono) their type can't load; warned, and the end goes on.
			try { WpfAppManager.Instance.UnloadApplicationResources(); }
			catch (Exception ex) when (ex is FileNotFoundException || ex is TypeLoadException) { Log.WriteWarning("WPF resources unavailable (no WPF)", ex); }

			#region WindowManager

			WindowManager.Uninitialize();

			#endregion WindowManager
			// This lookup relies on the registration made in initializeHeyRentaZoService; if
			// InitializeApp never reached that point, the dependency is not registered.
			hmq = DependencyCollector.GetDependency<IHeyRentaZoService>("HeyRentaZoService");
			// The disconnect is started and not awaited, so the steps below do not wait for it.
			hmq.DisconnectAsync();

			// The handle stays zero when InitializeApp's load failed or never ran, and only a
			// non-zero handle is freed.
			if ( usp10LibraryHandle != IntPtr.Zero ) {
				NativeDLLHelper.UnloadLibrary( usp10LibraryHandle );
			}

			// Handlers of ApplicationShutdown run after sessions are logged out and the window
			// manager is uninitialised, so they must not rely on either.
			if (ApplicationShutdown != null)
			{
				ApplicationShutdown();
			}
			BalloonTipManagerStore.CleanUp();
		}
		#endregion

		#region properties


		public AppPreferences AppPreferences
		{
			// Casts the shared preferences singleton to the GlobalSettings preferences type.
			get { return (AppPreferences)AppPreferences.Instance; }
		}

		public CommunicationControl CurentCommunication
		{
			get
			{
				return curentCommunication;
			}
			set
			{
				curentCommunication = value;
			}
		}

		public MainWindowManager WindowManager
		{
			get
			{
				// Casts the base class's window manager; the open, close and show calls throughout
				// this class go through it.
				return (MainWindowManager)windowManager;
			}
		}

		/// <summary>
		/// Setting the same object again returns at once, with no event and no title change.
		/// </summary>
		public ProjectDocument CurrentProject
		{
			get
			{
				return currentProject;
			}
			set
			{
				if (currentProject == value)
					return;
				currentProject = value;
				// A new project is recorded in the recent list and the command UI refreshed;
				// clearing it only raises ProjectChanged. Either way the title then shows the
				// dashboard caption or the caption prefix followed by the project name.
				if (currentProject != null)
				{
					RecentProjectManager.Instance.AddRecentProject(currentProject);
					onProjectChanged();
					AppLevelCommandHandler.UpdateCommandUI();
				}
				else
				{
					onProjectChanged();
				}
				if (mainWindow != null)
				{
					if (currentProject == null)
						mainWindow.Text = RentaZoResourceManager.Instance.GetString("MainWindow.DashboardCaption");
					else
						mainWindow.Text = RentaZoResourceManager.Instance.GetString("MainWindow.CaptionPrefix") + currentProject.Name;
				}
			}
		}

		/// <summary>The current project, under the name that the newer callers use.</summary>
		public ProjectDocument CurrentProjectDocument { get => CurrentProject; set => CurrentProject = value; }
		#endregion

		#region ThreadParentForm, delegates, and events

		public event EventHandler ProjectChanged;
		/// <summary>
		/// Each of these raisers passes this class as sender and null EventArgs, so handlers must
		/// not read the event arguments.
		/// </summary>
		private void onProjectChanged()
		{
			if (ProjectChanged != null)
			{
				ProjectChanged(this, null);
			}
		}

		/// <summary>
		/// Raised by NewProjectWithResult right after the new project becomes current and before
		/// global settings are inherited and the first save.
		/// </summary>
		public event EventHandler ProjectCreated;
		private void onProjectCreated()
		{
			if (ProjectCreated != null)
			{
				ProjectCreated(this, null);
			}
		}

		/// <summary>
		/// Raised after a project is created or checked out and before it is first saved.
		/// </summary>
		public event EventHandler InheritGlobalSettings;
		private void onInheritGlobalSettings()
		{
			if (InheritGlobalSettings != null)
			{
				InheritGlobalSettings(this, null);
			}
		}

		/// <summary>
		/// Raised by openProject after CurrentProject is set and before the project's documents are
		/// restored, and by doCheckoutServerProject after the project is shown; InitializeApp
		/// subscribes MainWindowManager's handler.
		/// </summary>
		public event EventHandler ProjectOpened;
		private void onProjectOpened()
		{
			if (ProjectOpened != null)
			{
				ProjectOpened(this, null);
			}
		}
		#endregion

		#region methods - other
		private void loadGlobalSettings()
		{
		}

		/// <summary>
		/// Called by InitializeApp after the base initialisation, and it changes the window only
		/// while it is still in the Normal state.
		/// </summary>
		void LoadUserSettings()
		{
			UserApplicationData uap = UserApplicationData.Instance;
			//Load the Userapplicationdata
			if (uap != null)
			{
				if (mainWindow != null &&
					mainWindow.WindowState == FormWindowState.Normal)
				{
					// A coordinate of -1 means no location was saved; both X and Y must differ
					// from -1 for the saved place to be used.
					if (uap.WindowLocation.X != -1)
					{
						if (uap.WindowLocation.Y != -1)
						{
							// Caps the saved place so the window's far edge stays on the virtual
							// screen: a saved X of 3000 with a 1920-wide screen and a 1200-wide
							// window becomes 720.
							mainWindow.Location = new Point(
								Math.Min(uap.WindowLocation.X, SystemInformation.VirtualScreen.Width - mainWindow.Width),
								Math.Min(uap.WindowLocation.Y, SystemInformation.VirtualScreen.Height - mainWindow.Height));
						}
					}
					mainWindow.WindowState = uap.WindowState;
					//Make sure the window is visible
					if (!SystemInformation.VirtualScreen.Contains(mainWindow.Location))
					{
						mainWindow.Location = new Point(0, 0);
						mainWindow.WindowState = FormWindowState.Maximized;
					}
				}

				//Changing the current uilanguage
				if (uap.CurrentUILanguage != null)
				{
					// Only the calling thread's UI culture changes, so this has to run on the
					// thread that builds the user interface.
					System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(uap.CurrentUILanguage);
				}
			}

			// The recent lists are pruned at every start, before any menu shows them.
			removeNonExistingItemsFromRecentLists();
		}

		/// <summary>
		/// Prunes recent projects, then local recent templates that no longer exist; templates with
		/// a server address are kept untouched, since checking them would need the server.
		/// </summary>
		private void removeNonExistingItemsFromRecentLists()
		{         
			UserApplicationData uap = UserApplicationData.Instance;

			//checking and deleting non valid recent projects
			RecentProjectManager.RemoveNonExistingProjectsFromUserProfile();

			//checking and deleting non valid recent templates without contacting the server
			List<RecentTemplate> removeList = new List<RecentTemplate>();
			// Items are collected first and removed afterwards, because removing from the
			// collection while enumerating it would break the foreach.
			foreach (RecentTemplate item in uap.RecentTemplates.Items)
			{
				if (string.IsNullOrEmpty(item.ServerAddress)
					&& !checkIfTemplateExists(null, item.Guid))
				{
					removeList.Add(item);
				}
			}
			foreach (RecentTemplate removeRT in removeList)
			{
				uap.RecentTemplates.Remove(removeRT);
			}
		}

		/// <summary>
		/// Terminal-server deployments may end the process inside the check; otherwise
		/// OnLicensesUpdated is raised whatever the result, so listeners such as the dashboard
		/// switch see the licensing state found here.
		/// </summary>
		private void checkActivation()
		{
			if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.TerminalServer)
			{
				checkActivationTerminalServerDeployment();
			}
			else
			{
				checkActivationRegularDeployment();
			}
			WindowManager.OnLicensesUpdated();
		}

		/// <summary>
		/// Returns true only when an edition is already activated; the permanent CAL path and the
		/// wizard path both return false, whatever the wizard's outcome.
		/// </summary>
		private bool checkActivationRegularDeployment()
		{
			if (CALConfigurationProvider.PermanentCALConfigured)
			{
				// With a permanent CAL configured, the license is requested from the CAL server
				// and the edition check below is skipped.
				Splash.SetSplashStatusText(RentaZoResourceManager.Instance.GetString("SplashScreen.RequestingCALLicense"));
				TryGetCALLicense(true);
				return false;
			}

			if (ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo)) != null)
			{
				return true;
			}

			// Without a user to answer the wizard, start-up stops with an exception instead of
			// blocking on a dialog.
			if (RentaZo.Common.AppDefines.RunningInNonInteractiveEnvironment)
			{
				throw new ApplicationException("The activation module needs your attention. Please start rentaZo to see details.");
			}

			// The wizard is owned by the splash screen while it is up, otherwise by the main
			// window.
			Form parentForm = Splash.TheSplashForm;
			if (parentForm == null)
			{
				parentForm = mainWindow;
			}
			try
			{
				// The splash label updates are paused while the wizard is open, and the finally
				// block turns them back on even when the wizard throws.
				Splash.EnableUpdateOfLabelShowingLoadedAssemblies(false);
				// SyncInvoke runs the wizard on the thread that owns the owner form, which need
				// not be the calling thread.
				parentForm.SyncInvoke(delegate
				{
					using (ActivationWizardForm activationForm = ActivationWizardForm.CreateForBasicMode())
					{
						// Over the splash screen the wizard gets its own taskbar button, so it can
						// still be found if the splash loses focus.
						if (parentForm == Splash.TheSplashForm)
						{
							activationForm.ShowInTaskbar = true;
						}
						activationForm.ShowProdOnLoad = true;						
						activationForm.ShowDialog(parentForm);
					}
				});
			}
			finally
			{
				Splash.EnableUpdateOfLabelShowingLoadedAssemblies(true);
			}
			return false;
		}

		/// <summary>
		/// Forwards to the CAL manager; startTimer is passed through unchanged.
		/// </summary>
		public static void TryGetCALLicense(bool startTimer)
		{
			ClientCALManager.Instance.TryGetCALLicense(startTimer);
		}

		/// <summary>
		/// In terminal-server mode start-up cannot go on without a CAL: a missing server URL or a
		/// refused license shows an error and ends the process.
		/// </summary>
		private void checkActivationTerminalServerDeployment()
		{
			Form parentForm = Splash.TheSplashForm;
			if (parentForm == null)
			{
				parentForm = this.mainWindow;
			}

			string caladdress = CALTSSettings.Instance.CALServerURL;
			if (string.IsNullOrEmpty(caladdress))
			{
				#region message
				MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(parentForm,
					RentaZoResourceManager.Instance.GetString("CAL.TerminalServer.Application.Startup.Error.NotConfigured"),
					RentaZoResourceManager.Instance.GetString("CAL.TerminalServer.Application.Startup.Error.Caption"),
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				#endregion
				Environment.Exit(0); //we can not exit from Application.Run() and return to Main. This is intended.
			}

			// The server address is set before the request, since TryGetCALLicense asks that
			// server.
			ClientCALManager.Instance.SetCALServerInfo_TSMode(caladdress); 
			ClientCALManager.Instance.TryGetCALLicense(true);
			if (!ClientCALManager.Instance.LicenseInUse)
			{
				#region messages               
				string resx;
				// Each known rejection reason maps to its own message; an unknown or null reason
				// gets the generic unknown-error text.
				LicenseRequestRejectionReason? reason = ClientCALManager.Instance.RejectionReason;
				if (reason != null)
				{
					switch (reason)
					{
						case LicenseRequestRejectionReason.PermanentCALPropertyNotSet:
							resx = RentaZoResourceManager.Instance.GetString("CAL.TerminalServer.Application.Startup.Error.NotConfigured");
							break;
						case LicenseRequestRejectionReason.TimeOut:
							resx = RentaZoResourceManager.Instance.GetString("CALActivation.Result.NoServerAnswer.Text");
							break;
						case LicenseRequestRejectionReason.RentaZoServerIsNotConfiguredForCAL:
							resx = RentaZoResourceManager.Instance.GetString("CALActivation.Result.RentaZoServerDoesNotUseCAL.Text");
							break;
						case LicenseRequestRejectionReason.CALIDisNotExists:
							resx = RentaZoResourceManager.Instance.GetString("CALActivation.Result.NoValidCredential.Text");
							break;
						case LicenseRequestRejectionReason.NoValidCALwasFoundForTheClients:
							resx = RentaZoResourceManager.Instance.GetString("CALActivation.Result.NoLicenseForTheClient.Text");
							break;
						default:
							resx = RentaZoResourceManager.Instance.GetString("CALActivation.Result.UnknownError.Text");
							break;
					}
				}
				else
				{
					resx = RentaZoResourceManager.Instance.GetString("CALActivation.Result.UnknownError.Text");
				}

				MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(parentForm,
					resx,
					RentaZoResourceManager.Instance.GetString("CAL.TerminalServer.Application.Startup.Error.Caption"),
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				#endregion
				Environment.Exit(0); //we can not exit from Application.Run() and return to Main. This is intended.
			}
		}

		/// <summary>
		/// Does nothing while a CAL is in use; otherwise it warns about a missing or weak edition,
		/// reading the CAL manager's rejection reason for the message text.
		/// </summary>
		public void CheckCALLicense()
		{
			if(ClientCALManager.Instance.LicenseInUse)
			{
				return;
			}

			Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
			if (edition == null)
			{
				string caption = RentaZoResourceManager.Instance.GetString("GetCALLicenseAtStartup.RequireCALLicenseFailed.NoValidEdition.Caption");
				// The reason becomes part of a resource key: a TimeOut reason reads
				// "LicenseRequestRejectionReason.TimeOut", and Value presumes the CAL manager has
				// a reason set.
				string message = String.Format(RentaZoResourceManager.Instance.GetString("GetCALLicenseAtStartup.RequireCALLicenseFailed.NoValidEdition.Text"), RentaZoResourceManager.Instance.GetString("LicenseRequestRejectionReason." + ClientCALManager.Instance.RejectionReason.Value.ToString()));
				
				// OK opens the activation form modally over the main window; Cancel only closes
				// the message.
				if (MessageBox.Show(mainWindow, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK)
				{
					using (RentaZoActivationForm actWin = new RentaZoActivationForm(true))
					{
						actWin.ShowDialog(mainWindow);
					}
				}
				return;
			}

			// Compares by the EditionTypes order, so every edition below Cloud_Multi gets the
			// weak-edition warning and Cloud_Multi or stronger gets nothing.
			if (edition.EditionType < EditionTypes.Cloud_Multi)
			{
				string caption = RentaZoResourceManager.Instance.GetString("GetCALLicenseAtStartup.RequireCALLicenseFailed.WeakEdition.Caption");
				string message = String.Format(RentaZoResourceManager.Instance.GetString("GetCALLicenseAtStartup.RequireCALLicenseFailed.WeakEdition.Text"), RentaZoResourceManager.Instance.GetString("LicenseRequestRejectionReason."+ClientCALManager.Instance.RejectionReason.Value.ToString()));
				MessageBox.Show(mainWindow, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
		}

		/// <summary>
		/// Inits the pointer to Applications config manager 
		/// </summary>
		private void InitGlobalConfig()
		{
			// Clearing first means the table ends with only the dock-layout entry, whatever was
			// registered before; the entry stores a string-to-bytes dictionary in
			// DockLayoutConfigs.bin.
			ConfigManager.ConfigItems.Clear();
			ConfigManager.ConfigItems.Add("DockLayoutConfigs",
										  new ConfigItem("",
														 "DockLayoutConfigs.bin",
														 ConfigItem.ConfigParam.None,
														 typeof(Dictionary<string, byte[]>), true)
				);
		}

		/// <summary>
		/// Registers one handler for each light-resource type the client knows with the ResFx
		/// resource manager, then starts the client resource manager without waiting for it.
		/// </summary>
		public static void InitResFx()
		{
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new TranslationEnvironment.VeldeViklation.VeldeViklationResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new TranslationEnvironment.SegmentationRules.SegmentationResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new TranslationEnvironment.NonTranslatable.NonTranslatableResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.Translation.IgnoreListResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new TranslationEnvironment.AutoCorrect.AutoCorrectResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new FilterConfigResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new ExportPathResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.Common.LightResources.KeyboardShortcuts.KeyboardShortcutsResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.Common.LightResources.KeyboardShortcuts.KeyboardShortcuts2ResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.QA.ResFx.QAConfigurationResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.TranslationMemory.TMSettingsResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.ReferenceDocuments.CorpusSettingsResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.Common.LightResources.Stopwords.StopwordResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.TranslationEnvironment.LQA.LQAResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.TranslationEnvironment.WebSearch.WebSearchResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.DocConverterFramework.FontSubstitution.FontSubstitutionResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.TranslationEnvironment.ProjectTemplate.ProjectTemplateResourceHandler());
			RentaZo.Common.ResFx.ResourceManager.Instance.RegisterResourceType(new RentaZo.TranslationEnvironment.MT.MTSettingsResourceHandler());

			// The creation is not awaited; the Lazy below reads ClientResourceManager.Instance
			// only on its first use, so callers of the base services do not need the manager to be
			// ready now.
			ClientResourceManager.EnsureCreatedAsync();
			GlobalServiceManager.Instance.BaseServices.SetClientResourceManager(
				new Lazy<IClientResourceManager>( () => ClientResourceManager.Instance ) );
		}
		public static string GetTranslationDocExtension()
		{
			// The file extension of translation documents.
			return ".mtd";
		}
		#endregion methods

		#region properties
		/// <summary>
		/// Null until InitializeApp creates the handler.
		/// </summary>
		public override Controls._AppFx_.Command.ICommandHandler AppLevelCommandHandler
		{
			get
			{
				return appLevelCommandHandler;
			}
		}

		/// <summary>
		/// The application-level command bindings (222's QA module adds its RunQA binding here).
		/// </summary>
		public CommandBindingTable CommandBindingTable
		{
			get { return appLevelCommandHandler.CommandBindingTable; }
		}
		#endregion properties

		#region private fields
		/// <summary>
		/// Created in InitializeApp for the single-instance check and closed in UnInitializeApp.
		/// </summary>
		private NamedMutex clientRunningMutex;
		/// <summary>
		/// Zero until InitializeApp loads the library; UnInitializeApp frees it only when non-zero.
		/// </summary>
		private IntPtr usp10LibraryHandle;

		public static RentaZoApp Instance
		{
			// Casts the base singleton, so it throws if ClientAppBase holds an object of another
			// type.
			get { return (RentaZoApp)ClientAppBase.Instance; }
		}

		public bool IsClosing;
		#endregion

		#region methods - GUI-Update

		/// <summary>
		/// Wires the application to the main window in a fixed order: sessions and serializers
		/// first, then the application object and command handler, then settings, activation,
		/// services, engines, dependencies and the Hey service. The four controls are checked up
		/// front because every later step uses them.
		/// </summary>
		public static void InitializeApp(RibbonCommandForm mainWindow, Controls.MainTabControl mainTabCtrl, StatusStrip statusStrip, DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl, Action configureServices)
		{
			if (mainWindow == null) { throw new ArgumentException("Invalid main window", "mainWindow"); }
			if (mainTabCtrl == null) { throw new ArgumentException("Invalid tab control", "tabCtrl"); }
			if (statusStrip == null) { throw new ArgumentException("Invalid status strip", "statusStrip"); }
			if (ribbonControl == null) { throw new ArgumentException("Invalid ribbon control", "ribbonControl"); }

			TMEntryDeserializer.Ping();


			// Sessions are set up first with the user's WCF choice, since the login factory,
			// activation and server calls below all go through this manager.
			ClientSessionManager.Init(UserApplicationData.Instance.UseWcf,
				new UIHandlerForClientSessionManager(),
				new LoginClientFactory { LanguageTerminalUserDataProvider = new LanguageTerminalUserDataProvider() });

			ClientSessionManagerLogic.LanguageTerminalUserDataProvider = new LanguageTerminalUserDataProvider();


			TheDataContractSurrogate.Instance.AddHandler(new ClientKeyboardShortcutDataSerializationHandler());
			LTManager.Initialize();
			// The stored LanguageTerminal account, which the start-up wizard and automatic relogins ask for.
			RentaZo.Common.LanguageTerminal.LTCredentialProvider.Init(new RentaZo.Project.LogicAndData.LanguageTerminal.LTCredentialProvider());
			Bridarix.Utils.Net.Proxy.ProxySettingsProvider.Source = new RentaZo.Controls.Application.GlobalSettings.RentazoClientProxySettingsSource();

			RentaZoApp app;
			// InitGlobalSettings normally creates the instance first; this branch covers the case
			// where it did not.
			if (ClientAppBase.IsInstanceSet())
			{
				app = Instance;
			}
			else
			{
				app = new RentaZoApp();
				ClientAppBase.SetInstance(app);
			}

			AsyncProcessingBase.MainWindow = mainWindow;

			// The telemetry logger is taken from the Microsoft dependency container; GetService
			// returns null when no logger is registered, and the handler then gets null.
			app.appLevelCommandHandler = new RentaZoAppLevelCommandHandler(mainWindow, (RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger)MSDependencyContainer.Instance.ServiceProvider.GetService(typeof(RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger)));  //mainWindow needed
			app.ribbonCtrl = ribbonControl;
			app.statusStrip = statusStrip;

			statusStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;

			// The strip's click handlers hit-test the point, so one pair of handlers serves both
			// the jobs label and the mailbox label.
			app.statusStrip.MouseDoubleClick += statusStrip_MouseDoubleClick;
			app.statusStrip.MouseClick += statusStrip_MouseClick;

			app.statusStripItemJobsSummary = new ToolStripStatusLabelEx();
			app.statusStripItemJobsSummary.BackColor = Color.Transparent;
			app.statusStripItemJobsSummary.Alignment = ToolStripItemAlignment.Right;

			// Not initially owned; the global prefix puts the name in the global namespace, so the
			// single-instance check sees every session on the machine.
			app.clientRunningMutex = new NamedMutex(false, NamedSystemLock.GetSyncObjectNameWithGlobalPrefix(AppMutexNames.RentaZoClientRunning)); //this is the syncobject name for the single instance check
			// Initialize builds the commands that the tab handlers, LoadUserSettings and the
			// command lookups below rely on.
			app.Initialize(mainWindow, mainTabCtrl, ribbonControl);

			mainTabCtrl.TabCloseClicked += app.OnTabClose;
			mainTabCtrl.OnCloseAllClicked += app.CloseAllTabs;
			mainTabCtrl.MainTabCloseClicked += delegate { app.OnCloseProject(); };

			app.WindowManager.ActiveDocumentChanging += app.OnActiveDocChanging;
			app.WindowManager.ActiveDocumentChanged += app.OnActiveDocChanged;
			app.WindowManager.LicensesUpdated += app.onLicensesUpdated;
			app.WindowManager.AppStatusStrip = statusStrip;

			//after command initialization
			app.LoadUserSettings();

			RentaZo.Common.RentaZoResourceManager rentaZoResManager = RentaZo.Common.RentaZoResourceManager.Instance;

			// Activation is checked after the window settings and before services are registered;
			// in terminal-server mode it can end the process here.
			app.checkActivation();

			app.registerApplicationServices();
			
			// Runs after registerApplicationServices, so the window manager's late set-up sees the
			// registered application and resources.
			MainWindowManager.Instance.InitAfterModulesLoaded();

			app.ProjectOpened += MainWindowManager.Instance.OnProjectOpenedHandler;

			Command command = null;
			// The preview command is hidden while HTML preview is off; the null check covers a
			// command table without it.
			command = app.CommandManager.GetCommand(AppCommands.ShowPreviewOnViewPane);
			if (command != null)
			{
				command.IsHidden = !MQLayoutSettings.Instance.HtmlPreviewEnabled;
			}
			#region mailbox
			app.statusStripItemMailBox = new ToolStripStatusLabelEx();
			app.statusStripItemMailBox.MouseEnter += statusStripItemMailBox_MouseEnter;
			app.statusStripItemMailBox.MouseLeave += statusStripItemMailBox_MouseLeave;
			app.statusStripItemMailBox.BorderSides = ToolStripStatusLabelBorderSides.Right;

			app.statusStrip.Items.Add(app.statusStripItemMailBox);

			// One-second interval, started disabled; only hovering the mailbox label turns it on.
			app.timerMailBoxOnStatusBar = new System.Windows.Forms.Timer();
			app.timerMailBoxOnStatusBar.Interval = 1000;
			app.timerMailBoxOnStatusBar.Enabled = false;
			app.timerMailBoxOnStatusBar.Tick += timerMailBoxOnStatusBar_Tick;

			MailBox.Instance.MailBoxStatusChanged += Instance_MailBoxStatusChanged;
			// Called once by hand so the mailbox label starts out in the state the mailbox already
			// has.
			Instance_MailBoxStatusChanged(null, null);
			GlobalServiceManager.Instance.BaseServices.SetMailBox(MailBox.Instance);
			#endregion
			#region ltest
			LanguageTerminalTestCertificateValidator.Configure();
			#endregion

			#region TM

			// The TM, indexer and termbase engines all get the same CustomConfig instance.
			TMEngineWrapper.TranslationMemory.InitModule(ConfigBase<CustomConfig>.Instance);

			#endregion

			#region indexer

			Indexing.Indexer.InitModule(ConfigBase<CustomConfig>.Instance);

			#endregion

			#region termbase
			TBEngineWrapper.TermBase.InitModule(ConfigBase<CustomConfig>.Instance);
			#endregion

			// The engines' log folder is the user's roaming application data folder, then the
			// client's folder name, then "Log".
			string path;
			path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path = Path.Combine(path, RentaZo.Common.AppDefines.ClientAppDirName);
			path = Path.Combine(path, "Log");

			TMEngineCollection.Init(AppPreferences.Instance.TMPath, path, Bridarix.Utils.Log.TraceLevel);

			DeferLoadedResourceStateChangeListener.Init();

			int minWorkerThreads;
			int minIocpThreads;
			ThreadPool.GetMinThreads(out minWorkerThreads, out minIocpThreads);
			Log.WriteVerbose(string.Format("ThreadPool.GetMinThreads: {0}, {1}", minWorkerThreads, minIocpThreads));
			int maxWorkerThreads;
			int maxIocpThreads;
			ThreadPool.GetMaxThreads(out maxWorkerThreads, out maxIocpThreads);
			Log.WriteVerbose(string.Format("ThreadPool.GetMaxThreads: {0}, {1}", maxWorkerThreads, maxIocpThreads));
			// Doubles the worker minimum and sets the I/O minimum to 30: with a minimum of 8
			// workers the new minimum is 16. SetMinThreads returns false and changes nothing when
			// a value is above the maximum, and the logged result shows which happened.
			bool success = ThreadPool.SetMinThreads(minWorkerThreads * 2, 30);
			Log.WriteVerbose("ThreadPool.SetMinThreads success: " + success);

			// Loaded for the whole run and freed in UnInitializeApp.
			app.usp10LibraryHandle = NativeDLLHelper.LoadLibraryOSArchitectureIndependent( "usp10" );

			ErrorReporter.Initialize( new ClientErrorReporter() );

			//IoC 
			Bridarix.Utils.Utils.IocContainer.Instance.Register<RentaZo.Utils.Gui.CommonControls.ILanguageControl, RentaZo.Controls.LanguageControl>();
			// The IoC container maps these interfaces to their client implementations for code
			// that resolves them by type.
			Bridarix.Utils.Utils.IocContainer.Instance.Register<RentaZo.CommonControls.ISelectedSegmentsProvider, RentaZo.Controls._Client_.SelectedSegmentsProvider>();
			// Each DependencyCollector entry is a name and a factory: some factories build a new
			// object, others hand back an existing singleton.
			DependencyCollector.SetDependency<ISegmentExpandedFormatConverter>
				( "SegmentExpandedFormatConverter", 
				  () => new SegmentExpandedFormatConverter() );
			DependencyCollector.SetDependency<IChangeTrackedLookupExecuter>
				( "ChangeTrackedLookupExecuter", 
				  () => TranslationEnvironment.Common.ChangeTrackedLookupExecuter.Instance );
			DependencyCollector.SetDependency<ITBExampleUpdater>
				( "TBExampleUpdater", 
				  () => new TBExampleUpdater() );
			DependencyCollector.SetDependency<ITBEditHelper>
				( "TBEditHelper",
				  () => new TBEditHelper() );
			DependencyCollector.SetDependency<ICellBasedTBExportProvider>
				( "XLSXTBExportProvider",
				  () => new XLSXTBExportProvider() );
			DependencyCollector.SetDependency<IControlLocalizer>
				( "ControlLocalizer",
				  () => RentaZo.Controls.ControlLocalizer.Instance );
			DependencyCollector.SetDependency<IThreadParentFormHelper>
				( "ThreadParentFormHelper",
				  () => new RentaZo.Controls.ThreadParentFormHelper() );
			DependencyCollector.SetDependency<IUserApplicationData>
				( "UserApplicationData",
				  () => RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance );
			// The caller's registrations run after the built-in ones and before the Hey service
			// and layout rules.
			if (configureServices != null)
				configureServices.Invoke();

			DefaultCommandHandler.Instance.ActiveDocumentAccessor = new RentaZo.Project.ActiveDocumentAccessor();

			#region hmq

			// Must run for UnInitializeApp, which looks the service up by name at exit.
			initializeHeyRentaZoService();
		#endregion


			#region - Layout Factory -

			// The QA terms tab and the package resources control get server-dependent versions,
			// chosen by the server's version when the layout factory builds them.
			LayoutFactory.RegisterControlVersions(typeof(QAConfigSegmentTermsTabBase),
				createLayoutFactoryRulesForQASettings());
			LayoutFactory.RegisterControlVersions(typeof(PackageResourcesBaseControl),
				createLayoutFactoryRulesForPackageResources());
			#endregion

		    NewsFeedManager.SendClientData();
		}
		/// <summary>
		/// The QA terms tab is used by default and the variant with non-translatables only for
		/// servers at or above CheckQAForConsistentNonTrans.
		/// </summary>
		private static LayoutFactoryRules createLayoutFactoryRulesForQASettings()
		{
			Type baseType = typeof(QAConfigSegmentTermsTab);
			List<LayoutFactoryRuleItem> versionInfoList = new List<LayoutFactoryRuleItem>();
			versionInfoList.Add( new ServerDependentUIVersion( ServerMinVersions.CheckQAForConsistentNonTrans, typeof( QAConfigSegmentTermsTabWithNonTrans ) ) );
			return new LayoutFactoryRules(baseType, versionInfoList);
		}
		/// <summary>
		/// The legacy package resources control is used unless the server is at least at
		/// PackageResourcesIndependently.
		/// </summary>
		private static LayoutFactoryRules createLayoutFactoryRulesForPackageResources()
		{
			Type baseType = typeof( PackageResourcesLegacyControl );
			List<LayoutFactoryRuleItem> versionInfoList = new List<LayoutFactoryRuleItem>();
			versionInfoList.Add( new ServerDependentUIVersion( new MinRequiredVersion( ServerMinVersions.PackageResourcesIndependently ), typeof( PackageResourcesControl ) ) );
			return new LayoutFactoryRules( baseType, versionInfoList );
		}


		/// <summary>
		/// Starts the rest of start-up in the background and returns without waiting. It must be
		/// called on the UI thread, because it captures that thread's synchronization context for
		/// the JIT-warming step.
		/// </summary>
		public static void InitializeAfterMainFormShownAsync()
		{
			QAAddinManager.Init( new QAAddinManagerContext( UserApplicationData.Instance.CurrentUILanguage ) );
			// MT resources load on a pool thread; nothing waits for it.
			Task.Factory.StartNew( () => {
				MTResourceInitializer.InitializeMTResource();
			} );

			#region telemetry
			// WCF initialisation is started before telemetry, whose server preferences come from
			// the session manager.
			WcfClientHelper.AsyncInitWaitable.StartIfNotStarted();
			// Telemetry keeps its files under the application data folder for 31 days, stores data
			// in SQLite under the user data folder and has no organization identity provider.
			Task.Factory.StartNew(() => { 
				TelemetryCollector.InitializeCached(
					storageFilesDirectoryPath: RentaZo.Common.AppDefines.AppDataBasePath,
					appFilesExpirationAge: TimeSpan.FromDays( 31.0 ),
					productInformationProvider: new ActivationHandlerProductInformationProvider(),
					logger: new TelemetryLogger(),
					telemetryDataStore: SQLiteTelemetryDataStore.DataStoreDALFactory.Create( PathHelper.UserDataDir ),
					telemetryUserIdentityProvider: new UserTrackingIDForTelemetry(),
					preferencesProvider: new RentaZoTelemetryPreferencesProvider(),
					organizationIdentityProvider: null,
				serverPreferencesProvider: ClientSessionManager.Instance );
			} ).ContinueWith( (Task task) => {
				// The continuation runs whether the initialisation succeeded or faulted;
				// showTelemetrySettingsDialog moves to the main window's thread itself.
				Instance.showTelemetrySettingsDialog();
			} );
			#endregion telemetry

			//initialize module manager
			Task<Task> moduleManagerTask = Task.Factory.StartNew( () => ModuleManager.EnsureCreatedAsync() );

			// The addin managers and the MT settings migration start from the module manager
			// task's continuation.
			moduleManagerTask.ContinueWith( (Task<Task> _) => { //init addin managers after all modules are loaded
				TBAddinManager.EnsureCreatedAsync();
				TMPluginManager.EnsureCreatedAsync();
				QAAddinManager.EnsureCreatedAsync();
				MTLegacySettingsMigrator.MigrateIfNeeded();
			});

			// After four seconds: the broadcast handler, the job manager (task tracker initialised
			// once it exists), the job result handlers and the work unit manager. Broadcast
			// messages are unsuppressed last, once the handlers are registered.
			Task.Delay( TimeSpan.FromSeconds(4) ).ContinueWith( (Task _) => {
				BroadcastMessageClientHandler.EnsureCreated();
				ClientJobManager.EnsureCreatedAsync().ContinueWith( __ => {
					((TaskTrackerLogic) TaskTrackerManager.Instance).Init();
				});
				// Handlers are keyed by Type.ToString(), the full type name, with "+" before a
				// nested type: StatInfo's key is "RentaZo.Project.StatisticsResult+StatInfo".
				JobResultHandlerRegistry.RegisterHandler( typeof( StatInfo ).ToString(), () => new SPStatisticsJobResultHandler() );
				JobResultHandlerRegistry.RegisterHandler( typeof( RentaZo.Project.POVReports.CalculateReportJobResult ).ToString(), () => new SPReportResultHandler() );
				JobResultHandlerRegistry.RegisterHandler( typeof( RentaZo.Controls.Job.TaskTracker.JobResults.ServerExportResult ).ToString(), () => new ServerExportControllerViewResultHandler() );
				JobResultHandlerRegistry.RegisterHandler( typeof( RentaZo.Controls.Job.TaskTracker.JobResults.ClientExportResult ).ToString(), () => new ClientExportViewResultHandler() );
				JobResultHandlerRegistry.RegisterHandler( typeof( RentaZo.Project.ConfirmAllResultInfo ).ToString(), () => new SPConfirmAllResultHandler() );

				ClientWorkUnitManager.EnsureCreatedAsync();

				BroadcastMessageClientHandler.Instance.SuppressMessages = false;
			} );

			// The UI thread's scheduler, captured here, so the continuation below runs on the UI
			// thread.
			TaskScheduler sync = TaskScheduler.FromCurrentSynchronizationContext();
			// The empty task defers the warm-up to a later turn of the UI message loop instead of
			// running it during this call.
			Task.Factory.StartNew( () => { } ).ContinueWith( (Task _) => {
				Type[] typesToPrepare = new Type[] {
					typeof( ProjectControl ),
					typeof( ProjectDocument ),
					typeof( ProjectSettingsControl ),
					typeof( ProjectOverviewControl ),
					typeof( TranslationControl ),
					typeof( TranslationDocument ),
				};
				foreach ( Type type in typesToPrepare ) {
					// Each method declared on these six types is JIT-compiled ahead of time, so
					// opening the first project and translation document does not pay the compile
					// cost.
					foreach ( MethodInfo method in type.GetMethods( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
						System.Runtime.CompilerServices.RuntimeHelpers.PrepareMethod( method.MethodHandle );
					}
				}
				RentaZo.Project.ProjectDocument.CreateSomeFakeControlsForFasterOpenLater();
			}, sync );

			// Preview tools start only when enabled; UnInitializeApp stops their manager either
			// way.
			if ( RentaZo.Controls.Application.UserSettings.PreviewToolSettings.Instance.PreviewToolsEnabled ) {
				RentaZo.Controls.PreviewFramework.ExternalPreview.PreviewToolManager.Instance.StartAsync();
			}

			// The local corpora's indexer: it indexes the documents imported into them (LiveDocs lookups and concordance find
			// only indexed rows); UnInitializeApp stops it (ProjectCorpusManager's Dispose).
			CorpusFunctions.StartIndexerThread();
		}
		/// <summary>
		/// Asks about telemetry at most three times per product version while it is off, and until
		/// demographic data is answered while it is on. With a stored count of 2, the dialog opens
		/// with 2 and 3 is saved; at 3 it returns early. When telemetry is on, the count is not
		/// changed.
		/// </summary>
		private void showTelemetrySettingsDialog() {
			mainWindow.SyncInvoke( 
				() => {
					TelemetryCollectionSettings settings = TelemetryCollectionSettings.Instance;
					bool telemetryEnabled = settings.EnabledState.ToTelemetryCollectionEnabledState() == TelemetryCollectionEnabledState.Enabled;
					bool demoDataWasAnswered = settings.DemographicDataState.ToDemographicTelemetryState() != DemographicTelemetryState.NotAnswered;
					if ( telemetryEnabled && demoDataWasAnswered ) return;
					RentaZo.Activator.Common.RentaZoVersion mainProductVersion = RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion();
					int displayedCount = settings.DisplayedInfo.GetDisplayedCountForVersion( mainProductVersion );
					if ( !telemetryEnabled ) {
						if ( displayedCount >= 3 ) return;
						// The first showing for this version records the version and sets the
						// count to 1.
						if ( displayedCount == 0 ) {
							settings.DisplayedInfo.ClientVersions.Add( mainProductVersion );
							settings.DisplayedInfo.DisplayedCount = 1;
							TelemetryCollectionSettings.Save();
						} else {
							settings.DisplayedInfo.DisplayedCount++;
							TelemetryCollectionSettings.Save();
						}
					}
					var formView = new RentaZo.Project.Dialogs.TelemetrySettings.TelemetrySettingsWindowView( displayedCount, settings.EnabledState.ToTelemetryCollectionEnabledState() );
					// WindowInteropHelper makes the WinForms main window the owner of this WPF
					// dialog, so it stays modal over it.
					WindowInteropHelper helper = new WindowInteropHelper(formView);
					helper.Owner = mainWindow.Handle;
					formView.ShowDialog();
				});
		}

		#region Hey RentaZo
		/// <summary>
		/// Links the three layers both ways: the socket calls back into the communication manager
		/// and the manager into the service. The dictation settings are read twice, once for the
		/// product info's app id and once for the service.
		/// </summary>
		private static void initializeHeyRentaZoService() {
			var webSocketConnection = new HeyMiroNexSocketConnection();
			var dictationSettings = DictationSettings.LoadFromUserPreferences();
			var productInfo = new HeyRentaZoProductInfoProvider( dictationSettings.RentaZoAppId );
			var communicationManager = new HeyRenraTormunicationManager( webSocketConnection, productInfo );
			var voiceCommand = new HeyRentaZoVoiceCommandManager();
			HeyRentaZoService service = new HeyRentaZoService( communicationManager, voiceCommand, DictationSettings.LoadFromUserPreferences(), (RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger)MSDependencyContainer.Instance.ServiceProvider.GetService( typeof(RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger) ) );
			communicationManager.RegisterCallback( service );
			webSocketConnection.RegisterCallback( communicationManager );

			// Registered before ConnectAsync; the factory hands back this one service, which
			// UnInitializeApp disconnects.
			DependencyCollector.SetDependency<IHeyRentaZoService>( "HeyRentaZoService", () => service );
			service.RegisterStatusChangeObserver( new RibbonIconUpdater() );

			// Started and not awaited, so start-up does not wait for the connection.
			service.ConnectAsync();
		}
		#endregion
		/// <summary>
		/// Asks the close manager once for all translation documents; then, while more than one
		/// document remains, the document at index 1 is closed, so tab 0 stays open.
		/// </summary>
		private void CloseAllTabs(object sender, CloseAllEventArgs e)
		{
			if (!DocumentCloseManager.Instance.CanCloseAllOpenTranslationDocuments())
			{
				return;
			}
			while (WindowManager.Documents.Count > 1)
				OnTabClose(1);
		}

		private static void statusStrip_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// Hit-tests the double-click; only a double-click on the jobs summary opens the task
			// tracker.
			ToolStripItem tssl = Instance.statusStrip.GetItemAt(e.Location);
			if (tssl == Instance.statusStripItemJobsSummary)
				TaskTrackerView.ShowTaskTrackerWindow();
		}
		static void statusStrip_MouseClick(object sender, MouseEventArgs e)
		{
			// Only left clicks toggle the mailbox; the back colour is set from the state before
			// the toggle.
			if (e.Button != MouseButtons.Left)
				return;
			ToolStripItem tssl = Instance.statusStrip.GetItemAt(e.Location);
			if (tssl == Instance.statusStripItemMailBox)
			{
				Instance.statusStripItemMailBox.BackColor = MailBox.Instance.MailBoxIsDisplayed
					? SystemColors.Control : SystemColors.ActiveCaption;
				if (!MailBox.Instance.MailBoxIsDisplayed)
				{
					MailBox.Instance.ShowMailBox(Instance.mainWindow, Instance.statusStrip.Height);
				}
				else
				{
					MailBox.Instance.CloseMailBox();
				}
			}
		}

		static void Instance_MailBoxStatusChanged(object sender, EventArgs e)
		{
			showMailBoxOnStatusStrip();
		}
		/// <summary>
		/// Shows the label only while there are unread messages and a project is open. The text and
		/// popup change on the main window's thread; the icon and tooltip go through
		/// StatusbarHelper after the invoke.
		/// </summary>
		private static void showMailBoxOnStatusStrip()
		{
			if (MailBox.Instance.IsAnyUnread() && Instance.CurrentProject != null)
			{
				Instance.mainWindow.SyncInvoke(delegate
				{
					Instance.statusStripItemMailBox.BackColor = SystemColors.Control;
					Instance.statusStripItemMailBox.Visible = true;
					// The label text is a resource format filled with the unread count.
					Instance.statusStripItemMailBox.Text = string.Format(RentaZoResourceManager.Instance.GetString("RentaZo.Controls.Statusbar.NewMessages"), MailBox.Instance.UnreadMessageCount);

					showMailboxPopupFormIfEnabled();
				});

				Image mbImage = ImageProviderProxy.GetImage(ImageName.Email);
				StatusbarHelper.UpdateStatusStripItemIcon(Instance.statusStripItemMailBox, mbImage);
				StatusbarHelper.UpdateStatusStripItemToolTipText(Instance.statusStripItemMailBox, string.Format(RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Mailbox.Tooltip", null), MailBox.Instance.UnreadMessageCount));
			}
			else
			{
				Instance.mainWindow.SyncInvoke(delegate
				{
					Instance.statusStripItemMailBox.Visible = false;
				});
				StatusbarHelper.UpdateStatusStripItemIcon(Instance.statusStripItemMailBox, null);
			}
		}

		private static void showMailboxPopupFormIfEnabled()
		{
			// The popup appears only while the user's ShowMailBoxPopup setting is on.
			if (!UserApplicationData.Instance.ShowMailBoxPopup)
			{
				return;
			}
			MailBox.Instance.ShowPopupForm(Instance.mainWindow, Instance.statusStrip.Height);
		}

		static void statusStripItemMailBox_MouseLeave(object sender, EventArgs e)
		{
			Instance.statusStripItemMailBox.BackColor = SystemColors.Control;
			// Leaving the label cancels a pending hover-open unless the mailbox is already
			// displayed.
			if (!MailBox.Instance.MailBoxIsDisplayed)
				Instance.timerMailBoxOnStatusBar.Enabled = false;
		}
		static void statusStripItemMailBox_MouseEnter(object sender, EventArgs e)
		{
			Instance.statusStripItemMailBox.BackColor = SystemColors.ActiveCaption;
			// Entering the label starts the one-second hover timer unless the mailbox is already
			// displayed.
			if (!MailBox.Instance.MailBoxIsDisplayed)
				Instance.timerMailBoxOnStatusBar.Enabled = true;
		}
		static void timerMailBoxOnStatusBar_Tick(object sender, EventArgs e)
		{
			// Disabled first, so each hover opens the mailbox once.
			Instance.timerMailBoxOnStatusBar.Enabled = false;
			if (!MailBox.Instance.MailBoxIsDisplayed)
				MailBox.Instance.ShowMailBox(Instance.mainWindow, Instance.statusStrip.Height);
		}

		/// <summary>
		/// Closes the dashboard, then runs the chosen action; an exception goes to the exception
		/// handler and is not rethrown, and the dashboard comes back whenever the action did not
		/// report success.
		/// </summary>
		public static void OnDashboardAction(DashboardResult dr)
		{
			Instance.WindowManager.OnCloseDocument(dr.DashboardDocument, false);
			bool success = false;
			try
			{
				if (dr.ActionType == DashboardResult.ActionTypes.OpenRecent)
				{
					// For OpenRecent, Param is the project path.
					success = Instance.openProject(dr.Param);
				}
				else if (dr.ActionType == DashboardResult.ActionTypes.NewProject)
				{
					success = Instance.NewProjectWithResult(false);
				}
				else if (dr.ActionType == DashboardResult.ActionTypes.OpenProject)
				{
					success = Instance.OpenProjectWithResult(null);
				}
				else if (dr.ActionType == DashboardResult.ActionTypes.CheckoutServer)
				{
					success = Instance.ConnectServerProjectWithResult();
				}
				else
				{
					// An unknown action type throws, is caught just below, and ends with the
					// dashboard shown again.
					throw new ArgumentException("Unknown Dashboard result type: " + dr.ActionType);
				}
			}
			catch (Exception e)
			{
				RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(e, true);
			}
			if (!success)
			{
				Instance.WindowManager.OnShowDocument(dr.DashboardDocument);
			}
		}

		public static void StartupOrArgs()
		{
			string[] args = System.Environment.GetCommandLineArgs();
			bool success = false;
			// Index 0 is the executable path, so more than one entry means arguments were given.
			if (args.Length > 1) // 0 is the application pathname
			{
				// The working directory becomes the installation directory, so relative paths in
				// the arguments resolve from there.
				System.IO.Directory.SetCurrentDirectory( InstallationDirectory.Get() );
				success = Instance.ProcessCmdLineArgs(args.Skip(1).ToArray());
			}
			if (!success)
			{
				// The dashboard is shown whenever the arguments did not open something.
				Instance.ShowDashboard();
			}
		}

		public static void InitGlobalSettings()
		{
			// The local Muses' folder, where the Muse manager keeps its registry and makes new Muses: set before the
			// application object starts making the heavy-resource managers.
			RentaZo.Muse.Lifecycle.MuseManager.InitInstance(AppPreferences.Instance.MusePath);
			RentaZoApp app;
			if (ClientAppBase.IsInstanceSet())
			{
				app = Instance;
			}
			else
			{
				app = new RentaZoApp();
				ClientAppBase.SetInstance(app);
			}
			// The config table is set up before loadGlobalSettings, which runs right after it.
			app.InitGlobalConfig();
			app.loadGlobalSettings();
			// The languages whose auto-correction uses smart quotes: AutoCorrectController needs the list before any
			// translation environment gets its auto-correction, and no other caller sets it.
			TranslationEnvironment.AutoCorrect.AutoCorrectController.InitializeSupportedLangList(
				System.Array.ConvertAll(RentaZo.Languages.Language.Languages, language => language.LangCode));
			// The converters' factory and import-export helper that the SDK's callers read ("once at startup"); no other caller sets them.
			DocConverterFramework.DocConverterFrameworkSDKInitializer.Initialize();
			// The heavy resources' lifecycle manager, for the types whose handlers load and keep their resources through it
			// (the TM and termbase lists, editors and jobs, corpora, Muses); no other caller in the program sets it up.
			RentaZo.Common.ResFx.Heavy.HrLifecycleManager.InitInstance(HeavyResourceTypes.TM, HeavyResourceTypes.TB, HeavyResourceTypes.Corpus, HeavyResourceTypes.Muse);
		}

		#endregion

		#region public methods - modify data - menu handlers

		public ToolStripStatusLabel StatusStripItemJobsSummary
		{
			get { return statusStripItemJobsSummary; }
		}

		public bool ServerProjectManagementActiveAndContainsAnyDocument
		{
			get
			{
				// False when no online project is open for management.
				ServerProjectDocument openedProject = ManageOnlineProjectManager.Instance.OpenedOnlineProject;
				if (openedProject == null)
				{
					return false;
				}
				return openedProject.HasAnyDocument;
			}
		}

		/// <summary>
		/// The argument forms are tried in order: open-segment switches, jump list, memory-leak
		/// test, URL, then existing files and folders. Any exception is swallowed and the method
		/// returns false, which makes StartupOrArgs show the dashboard.
		/// </summary>
		public bool ProcessCmdLineArgs(string[] args)
		{
			try
			{
				if (args == null || args.Length == 0)
				{
					return false;
				}

				if (isOpenSegmentRequested(args))
				{
					return openSegmentFromCmdLineArgs(args);
				}
				if (isComingFromJumpList(args))
				{
					return handleJumpListArgs(args);
				}
				// "-lt" with one settings path starts the leak test; the checks after it still run
				// on the same arguments.
				if (args.Length == 2 && args[0] == "-lt")
				{
					executeMemoryLeakTest(args[1]);
				}

				// Only the first argument is tried as a URL.
				MemoQURLParser URLParser = new MemoQURLParser(args[0]);
				if (URLParser.CanBeInterpretedAsAnURL())
				{
					return handleUri(URLParser);
				}

				// Every argument must name an existing file or folder: with "a.mprx b.txt", a
				// missing b.txt makes this false and nothing is opened here.
				if (areAllArgsExistingFiles(args))
				{
					return FileOpenHandler.OpenFiles(args);
				}
			}
			catch
			{
			}

			return false;
		}

		private bool isOpenSegmentRequested(string[] args)
		{
			// Needs exactly six arguments with each of the three switches in short or long form,
			// as in "/p P /d D /s S".
			if (args.Count() == 6
				&& (args.Contains("/p") || args.Contains("/project"))
				&& (args.Contains("/d") || args.Contains("/document"))
				&& (args.Contains("/s") || args.Contains("/segment")))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true even when a GUID could not be parsed, so the dashboard is not shown for a
		/// malformed request.
		/// </summary>
		private bool openSegmentFromCmdLineArgs(string[] args)
		{
			Guid projectGuid = Guid.Empty;
			Guid documentGuid = Guid.Empty;
			Guid segmentGuid = Guid.Empty;
			getSegmentGuidsFromCommandLineArgs(args, out projectGuid, out documentGuid, out segmentGuid);
			showSegment(projectGuid, documentGuid, segmentGuid);

			return true;
		}

		private void getSegmentGuidsFromCommandLineArgs(string[] args, out Guid projectGuid, out Guid documentGuid, out Guid segmentGuid)
		{
			projectGuid = Guid.Empty;
			documentGuid = Guid.Empty;
			segmentGuid = Guid.Empty;

			// Stops before the last argument, so a switch is always read with the value that
			// follows it; Guid.TryParse leaves Guid.Empty when a value does not parse.
			for (int i = 0; i < args.Count() - 1; i++)
			{
				if (args[i] == "/p" || args[i] == "/project")
				{
					Guid.TryParse(args[i + 1], out projectGuid);
				}
				else if (args[i] == "/d" || args[i] == "/document")
				{
					Guid.TryParse(args[i + 1], out documentGuid);
				}
				else if (args[i] == "/s" || args[i] == "/segment")
				{
					Guid.TryParse(args[i + 1], out segmentGuid);
				}
			}
		}
		private void showSegment(Guid projectGuid, Guid documentGuid, Guid segmentGuid)
		{
			//If the requested project is not the current one, open it.
			if (projectGuid != Guid.Empty)
			{

				// A different or missing project is opened first; openProjectByGuid shows a
				// warning when the registry does not know the GUID.
				if (CurrentProject == null || CurrentProject.ProjectGuid != projectGuid)
				{
					Instance.openProjectByGuid(projectGuid);
				}
			}

			//If the project is open and a document was given, jump within that document.
			if (CurrentProject != null && CurrentProject.ProjectGuid == projectGuid && documentGuid != Guid.Empty)
			{
				CurrentProject.DocumentControl.OpenDocumentOrViewByGuid(documentGuid);

				//if the translationdocument is opened, then go to segment in the document.
				TranslationDocument doc = WindowManager.ActiveDocument as TranslationDocument;
				if (doc != null)
				{
					if (segmentGuid != Guid.Empty)
					{
						doc.ShowSegmentByGuid(segmentGuid);
					}
				}
			}
		}

		private bool isComingFromJumpList(string[] args)
		{
			// Exactly two arguments, the first being "/jl".
			return args.Count() == 2 && args[0] == "/jl";
		}
		private bool handleJumpListArgs(string[] args)
		{
			// Each keyword action returns false, so StartupOrArgs still shows the dashboard behind
			// it.
			if (args[1] == "resource")
			{
				this.OnShowResourceCenter();
				return false;
			}
			if (args[1] == "SA")
			{
				this.OnServerAdministrator();
				return false;
			}
			if (args[1] == "tracker")
			{
				TaskTrackerView.ShowTaskTrackerWindow(Guid.Empty);
				return false;
			}
			if (args[1] == "mainwindow")
			{
				// The main form is shown through the main window's dispatcher, so this works from
				// a thread other than the UI thread.
				RentaZo.ApplicationFramework.MainWindowManager.Instance.TryExecuteAsyncInMainWindow(
					() => {
						RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm.Show();
				    }, 
					synchronousWaitSupported: true, logExistingModalForms: false
				);
				return false;
			}
			if (args[1] == "exit")
			{
				MainWindowManager.Instance.CloseRentaZo();
				return false;
			}

			string fileName = args[1];
			// Any other value is a recent-project entry: a remote one is opened as a server
			// project from the recent list's stored information.
			if (RecentProjectManager.IsRemoteProject(fileName))
			{
				string serverAddr;
				string projectName;
				Guid serverProjectGuid;
				RecentProjectManager.Instance.GetRecentServerProjectInfos(fileName, out serverAddr, out projectName, out serverProjectGuid);
				this.OnOpenServerProject(
					serverAddress: projectName,
					projectId: serverProjectGuid
				);
				return false;
			}

			if (CurrentProject == null)
			{
				ShowDashboard();
			}

			// A local project file is opened only when it is not already the current project; the
			// method returns true even when the file is missing.
			if (File.Exists(fileName))
			{
				if (CurrentProject == null
					|| (CurrentProject != null && CurrentProject.GetProjectFilePath() != fileName))
				{
					this.OpenProject(fileName);
				}
			}

			return true;
		}

		private bool handleUri(MemoQURLParser uriParser)
		{
			return uriParser.ExecuteCommand();
		}

		private void executeMemoryLeakTest(string settingsFilePath)
		{
			// The splash is stopped so the leak detector's windows are visible; the detector opens
			// projects through openProjectByPath.
			Splash.StopSplash(true);
			MemoryLeakDetector.Start(settingsFilePath, openProjectByPath);
		}

		private bool areAllArgsExistingFiles(string[] args)
		{
			return args.All(x => File.Exists(x) || Directory.Exists(x));
		}
		#region others remaining to be organized

		public void ShowPreviewForAllDocs(bool showPreview)
		{
			// Only translation documents have a view pane; other documents are left alone, and the
			// command states are refreshed afterwards.
			foreach (Document doc in WindowManager.Documents)
			{
				if (doc is TranslationDocument)
				{
					(doc.DocumentControl as RentaZo.Translation.TranslationControl).SetViewPaneVisibility(showPreview);
				}
			}
			this.CommandManager.UpdateCommandUIStates();
			AppLevelCommandHandler.UpdateCommandUI();
		}
		public void EnablePreview(bool enablePreview)
		{
			// The setting is stored, the preview command hidden or shown, and every open
			// translation document updated to match.
			MQLayoutSettings.Instance.HtmlPreviewEnabled = enablePreview;
			this.CommandManager.GetCommand(AppCommands.ShowPreviewOnViewPane).IsHidden = !enablePreview;
			ShowPreviewForAllDocs(enablePreview);
		}

		/// <summary>
		/// Handles a TM or termbase not-registered exception, thrown directly or wrapped one level
		/// deep: the matching pinned remote resource is unregistered and taken out of the current
		/// project.
		/// </summary>
		public void ExceptionHandler_ExceptionOccured(Exception e)
		{
			if (e is TMNotRegisteredOnServerException || e.InnerException is TMNotRegisteredOnServerException)
			{
				TMNotRegisteredOnServerException tmne = e as TMNotRegisteredOnServerException;
				if (tmne == null)
				{
					tmne = e.InnerException as TMNotRegisteredOnServerException;
				}
				TMGlobalInfo redundantTM = null;
				// Looks up the pinned remote TM with the exception's GUID; nothing changes when
				// none matches.
				foreach (TMGlobalInfo tmr in TMFunctions.Registry.GetPinnedRemoteInfos())
				{
					if (tmr.Guid == tmne.Guid)
					{
						redundantTM = tmr;
						break;
					}
				}
				if (redundantTM != null)
				{
					TMFunctions.Registry.UnregisterResource(redundantTM.Guid, true);
					if (CurrentProject != null)
					{
						// The TM is removed for each language it was added for: added for two
						// target languages, it is removed twice.
						TMProjectInfo[] projectInfoList = ProjectTMManager.Instance.GetProjectInfos().GetAll(redundantTM.Guid, redundantTM.Type);

						foreach (TMProjectInfo info in projectInfoList)
						{
							ProjectTMManager.Instance.RemoveFromProject(redundantTM, info.LanguageCode);
						}
					}
				}
			}

			if (e is TBNotRegisteredOnServerException || e.InnerException is TBNotRegisteredOnServerException)
			{
				TBNotRegisteredOnServerException tbne = e as TBNotRegisteredOnServerException;
				if (tbne == null)
				{
					tbne = e.InnerException as TBNotRegisteredOnServerException;
				}
				TBGlobalInfo redundantTB = null;
				foreach (TBGlobalInfo tbr in TBFunctions.Registry.GetPinnedRemoteInfos())
				{
					if (tbr.Guid == tbne.Guid)
					{
						redundantTB = tbr;
						break;
					}
				}
				if (redundantTB != null)
				{
					TBFunctions.Registry.UnregisterResource(redundantTB.Guid, true);
					// A termbase is removed once, with no language, and only when the project has
					// it added.
					if (CurrentProject != null && ProjectTBManager.Instance.GetAllAddedTBGuids().Contains(redundantTB.Guid))
					{
						ProjectTBManager.Instance.RemoveFromProject(redundantTB, null);
					}
				}
			}
		}

		protected override DocTypeManager CreateDocTypeManager()
		{
			return new RentaZoDocTypeManager();
		}


		#region ApplicationShutdown event
		public event ApplicationShutdownDelegate ApplicationShutdown;
		#endregion

		IProject IApplication.CurrentProject
		{
			get { return CurrentProject; }
		}

		IRentaZoProject IRentaZoApp.CurrentProject
		{
			get { return CurrentProject; }
		}

		IHeavyResourceUsageProvider IRentaZoApp.HeavyResourceUsageProvider
		{
			get { return RentaZo.Project.LogicAndData.AppModel.LocalResourceUsedInProjectCache.Instance; }
		}
		#endregion


		#region Selecting server
		#region ApplicationFramework.AppModel members
		private string selectedServerUrl;
		RentaZo.ApplicationFramework.ServerSelectorRibbonLogic _serverSelectorRibbon;
		/// <summary>
		/// Setting the ribbon logic subscribes to its ServerSelected event, so a server picked on
		/// the ribbon runs UpdateSelectedServer.
		/// </summary>
		public RentaZo.ApplicationFramework.ServerSelectorRibbonLogic ServerSelectorRibbon
		{
			get { return _serverSelectorRibbon; }
			set
			{
				_serverSelectorRibbon = value;
				_serverSelectorRibbon.ServerSelected += _serverSelectorRibbon_ServerSelected;
			}
		}
		private bool _serverSelectorRibbon_ServerSelected(string serverAddress)
		{
			UpdateSelectedServer();
			return true;
		}
		RentaZo.Controls.ServerConnectControl _serverConnectAppMenu;
		public RentaZo.Controls.ServerConnectControl ServerConnectAppMenu
		{
			get
			{
				return _serverConnectAppMenu;
			}
			set
			{
				// Only a new, non-null control is subscribed; both app menus share one handler
				// that refreshes the main window's command UI.
				if ( _serverConnectAppMenu != value && value != null ) {
					value.ServerSelected += serverConnectAppMenu_SelectedServerChanged;
				}
				_serverConnectAppMenu = value;
			}
		}
		RentaZo.Controls.ServerConnectControl _serverConnectAppMenuFromTemplate;
		public RentaZo.Controls.ServerConnectControl ServerConnectAppMenuFromTemplate
		{
			get
			{
				return _serverConnectAppMenuFromTemplate;
			}
			set
			{
				if (_serverConnectAppMenuFromTemplate != value && value != null)
				{
					value.ServerSelected += serverConnectAppMenu_SelectedServerChanged;
				}
				_serverConnectAppMenuFromTemplate = value;
			}
		}
		private bool serverConnectAppMenu_SelectedServerChanged(string address)
		{
			MainWindowManager.Instance.MainWindowLevelCommandHandler.UpdateCommandUI();
			return true;
		}
		#endregion
		public string SelectedServerOnMainWindow
		{
			get
			{
				// An open dashboard's server wins; without one, the ribbon selector's address is
				// used.
				foreach (Document doc in MainWindowManager.Instance.Documents)
				{
					if (doc is DashboardDocument)
					{
						return dashboardServerURL(doc as DashboardDocument);
					}
				}
				return this.ServerSelectorRibbon.ServerAddress;
			}
		}

		/// <summary>
		/// The dashboard hosts WPF: a method of its own, so that the getter compiles where WPF is not (Mono's JIT loads
		/// the types a method names when it compiles it) and the WPF type is loaded only when a dashboard is open.
		/// </summary>
		private static string dashboardServerURL(DashboardDocument doc)
		{
			return (doc.DocumentControl as DashboardControl).ServerURL;
		}

		public void UpdateSelectedServer()
		{
			string selectedServerUrl = this.SelectedServerOnMainWindow;
			// OnSelectServer runs only on the main form's thread, so windows on their own threads
			// do not change the application's server; the ribbon address is updated on every call.
			if (ThreadParentFormHelper.CurrentThreadsParentForm == RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm)
			{
				OnSelectServer(selectedServerUrl);
			}
			this.ServerSelectorRibbon.ServerAddress = selectedServerUrl;
		}

		/// <summary>
		/// Stores the address, passes it to the current project's control, raises
		/// SelectedServerChanged and refreshes the command UI on the main window's thread. The
		/// parameter is cast to string, so any other type throws.
		/// </summary>
		public bool OnSelectServer(object param)
		{
			this.selectedServerUrl = (string)param;

			if (this.CurrentProject != null)
			{
				this.CurrentProject.DocumentControl.OnSelectServer((string)param);
			}
			if (this.SelectedServerChanged != null)
			{
				this.SelectedServerChanged((string)param);
			}
			mainWindow.SyncInvoke(() => this.AppLevelCommandHandler.UpdateCommandUI());

			return true;
		}

		#region IApplication

		public event SelectedServerChangedDelegate SelectedServerChanged;
		#endregion
		#endregion


		#region TEXCandidateSelector
		TEXCandidateStatusSelectorRibbonLogic texCandidateStatusSelectorRibbonLogic;

		public TEXCandidateStatusSelectorRibbonLogic TEXCandidateStatusSelectorRibbon
		{
			get
			{
				return texCandidateStatusSelectorRibbonLogic;
			}
			set
			{
				// Setting the ribbon logic subscribes to its status changes, which set the
				// stepper's shared selected status.
				texCandidateStatusSelectorRibbonLogic = value;
				texCandidateStatusSelectorRibbonLogic.TEXCandidateStatusChanged += new TEXCandidateStatusSelectorRibbonLogic.TEXCandiateStatusChangedHandler(texCandidateStatusSelectorRibbonLogic_TEXCandidateStatusChanged);
			}
		}

		void texCandidateStatusSelectorRibbonLogic_TEXCandidateStatusChanged(CandidateStatus newStatus)
		{
			TEXCandidateStepper.SelectedStatus = newStatus;
		}

		#endregion
		#region DACS
		/// <summary>
		/// An existing dashboard is simply shown again; otherwise one is created for the current
		/// edition and its result callback wired to OnDashboardAction.
		/// </summary>
		public void ShowDashboard()
		{
			if (Instance.WindowManager.DashboardDocument == null)
			{
				DashboardDocument dd;
				Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
				// No edition, or one at or below Cloud_Multi, gets the TPro dashboard; a stronger
				// edition gets the PM dashboard.
				bool showTProDashboard = (edition == null || edition.EditionType <= EditionTypes.Cloud_Multi); //non-admins see version 1
				if (ClientDevConfig.Instance.ShowDashboardTestFunctions)
				{
					// With the dashboard test functions on, the user's preference overrides the
					// edition choice.
					showTProDashboard = UserApplicationData.Instance.DashboardPreferences.ShowTProDashboard;
				}

				if (showTProDashboard)
				{
					dd = new TProDashboardDocument();
				}
				else
				{
					dd = new PMDashboardDocument(ReservedLoginRegistry.Instance);
				}
				dd.DashbordResultCallback = OnDashboardAction;
				// The dashboard's control hosts WPF: where WPF is not installed (Mono) its type can't load; warned as an
				// unavailable dashboard, so the command that returns to it (a refused or cancelled new project) still ends.
				try { Instance.WindowManager.OnShowDocument(dd); }
				catch (TypeLoadException ex) { Log.WriteWarning("Dashboard unavailable (no WPF)", ex); }
			}
			else
			{
				Instance.WindowManager.OnShowDocument(MainWindowManager.Instance.DashboardDocument);
			}
		}

		public void SwapDashboard()
		{
			// Swapping works only with the dashboard test functions on; the dashboard is closed
			// and rebuilt, so a changed preference takes effect.
			if (!ClientDevConfig.Instance.ShowDashboardTestFunctions)
				return;

			Document dashboardDocument = this.WindowManager.DashboardDocument;
			if (dashboardDocument != null)
			{
				this.WindowManager.OnCloseDocument(dashboardDocument, false);
				ShowDashboard();
			}
		}

		public bool CloseCurrentlyOpenProjectAndShowDashboard()
		{
			// True with no project open; false when the project refuses to close, in which case
			// the dashboard is not shown.
			if (CurrentProject == null)
				return true;
			if (!TryCloseCurrentlyOpenProject())
				return false;
			ShowDashboard();
			return true;
		}

		public void onRestoreFinsihed(ProjectAdminInfoBlock paib)
		{
			ProjectRegisty.AddProject(paib);
		}

		public bool OnShowResourceCenter(string selectedCategory = null)
		{
			// Editions below Professional get nothing; the method returns true in both cases.
			if (!ActivationChecker.EditionIsStrongEnough(edtn => edtn != null && edtn.EditionType >= EditionTypes.Professional))
			{
				return true;
			}

			ResourceCenterForm.CreateAndShowOnOwnThread(ReservedLoginRegistry.Instance, selectedCategory);
			return true;
		}

		public bool OnServerAdministrator()
		{
			// When server administration needs activation, the form is not opened; the command
			// still reports true.
			if (ActivationChecker.NeedsActivation((int)Block.Block059_ServerAdministration))
			{
				return true;
			}

			ServerAdministratorForm.CreateAndShowOnOwnThread(RentaZo.Project.GlobalSettings.DefaultResourcesControl.Create, ReservedLoginRegistry.Instance, false, "", false, "");
			return true;
		}
		#endregion

		private void resourceListController_InfoListChanged(object sender, EventArgs e)
		{
			// Signals that the resource list has loaded, then refreshes the recent lists.
			resourceListLoaded.Set();
			UpdateRecentFilesCommandUI();
		}

		SortableBindingList<ResourceInfoGui> resourceList = new SortableBindingList<ResourceInfoGui>();
		private ManualResetEvent resourceListLoaded = new ManualResetEvent(false);

		#region update recent lists on ribbon
		/// <summary>
		/// Recent projects are refreshed for every edition; recent templates only for Professional
		/// or stronger.
		/// </summary>
		public void UpdateRecentFilesCommandUI()
		{
			RecentProjectManager.Instance.RefreshCommandUI();

			Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
			if (edition == null || edition.EditionType < EditionTypes.Professional)
			{
				return;
			}

			UserApplicationData uap = UserApplicationData.Instance;
			TemplateRecentList templates = uap.RecentTemplates;
			if (templates != null)
			{
				// The server's template list is read once per call and used for every slot below.
				List<ResourceInfo> remoteTemplate = ClientResourceManager.Instance.ListRemoteResources("ProjectTemplate");
				for (int i = 0; i < RecentTemplateAppMenuList.Length; i++)
				{
					if (RecentTemplateAppMenuList[i] == null)
						continue;

					// Slots past the list's end are blanked: with four slots and two templates,
					// slots 2 and 3 are cleared.
					if (i >= templates.Count)
					{
						RecentTemplateAppMenuList[i].Set(Guid.Empty, string.Empty, string.Empty);
					}
					else
					{
						bool canBeUsed = true;
						// Local templates are always usable; a server template only while the
						// server still lists its GUID.
						if (templates.Items[i].ServerAddress != null)
						{
							canBeUsed = remoteTemplate.Any(r => r.Guid == templates.Items[i].Guid);
						}

						RecentTemplateAppMenuList[i].Set(templates.Items[i].Guid, templates.Items[i].Name, templates.Items[i].ServerAddress, templates.Items[i].Description, canBeUsed);

						// A pinned template is hidden from the recent list, since it already shows
						// among the pinned ones.
						RecentTemplateAppMenuList[i].Visible = !UserApplicationData.Instance.PinnedTemplates.Any( pt => pt.Guid == templates.Items[i].Guid );
					}
				}
			}
		}
		#endregion

		public void UpdateActiveDocUI()
		{
			if (WindowManager.ActiveDocument != null)
			{
				// Only a translation control is refreshed; other active documents are left alone.
				TranslationControl transCtrl = WindowManager.ActiveDocument.DocumentControl as TranslationControl;
				if (transCtrl != null)
				{
					transCtrl.UpdateView();
				}
			}
		}

		/// <summary>
		/// Call this member, when changes occured in the current
		/// project, which eventhough does not change the state
		/// of the ProjectDocument. 
		/// </summary>
		public void UpdateProjectDocUI()
		{
			// Runs only while some document is active, and then refreshes every project control,
			// not only the active one.
			if (WindowManager.ActiveDocument != null)
			{
				DocumentControl dc = null;
				for (int i = 0; i < WindowManager.Documents.Count; i++)
				{
					dc = WindowManager.Documents[i].DocumentControl;
					if (dc is ProjectControl)
					{
						(dc as ProjectControl).UpdateCommandUIPublic();
					}
				}
			}
		}

		#region methods - project

		public bool ForgetLogin(string urlOfServer, object serverReferenceControl)
		{
			// The owner must be a Control, since the helper shows its dialogs relative to it.
			if (!(serverReferenceControl is Control))
			{
				throw new ArgumentException("ownerControl should be a Control.");
			}
			return ManageLoginsHelper.ForgetLogin(urlOfServer, (Control)serverReferenceControl);
		}


		#region ServerAdministrator
		public void SelectServerAdministrator(string serverAddress)
		{
			// Opens server administration with the given server preselected, unless that needs
			// activation.
			if (ActivationChecker.NeedsActivation((int)Block.Block059_ServerAdministration))
			{
				return;
			}

			ServerAdministratorForm.CreateAndShowOnOwnThread(RentaZo.Project.GlobalSettings.DefaultResourcesControl.Create, ReservedLoginRegistry.Instance, true, serverAddress, false, "");
		}

		public void SelectServerAdministratorAndSelectPage(string serverAddress, string pageName)
		{
			// Like SelectServerAdministrator, and also selects the named page.
			if (ActivationChecker.NeedsActivation((int)Block.Block059_ServerAdministration))
			{
				return;
			}

			ServerAdministratorForm.CreateAndShowOnOwnThread(RentaZo.Project.GlobalSettings.DefaultResourcesControl.Create, ReservedLoginRegistry.Instance, true, serverAddress, true, pageName);
		}

		#endregion

		/// <summary>
		/// Closing the project tab closes the whole project; any other document is closed only if
		/// the close manager allows it.
		/// </summary>
		private void OnTabClose(int tabIX)
		{
			Document doc = WindowManager.GetDocumentByIndex(tabIX);

			safeCloseDocument( doc );
		}

		/// <summary>
		/// The project tab closes the whole project; a translation document closes only when the
		/// close manager allows it, and MarkDocumentAsClosed is called for it after the attempt.
		/// </summary>
		private void safeCloseDocument( Document doc ) {
			if ( doc == currentProject ) {
				OnCloseProject();
				return;
			}

			TranslationDocument translationDoc = doc as TranslationDocument;
			bool canCloseDocument = true;
			if ( translationDoc != null ) {
				canCloseDocument = DocumentCloseManager.Instance.CanCloseDocument( translationDoc.DocumentGuid );
			}
			if ( canCloseDocument ) {
				closeDocument( doc );
			}
			if ( translationDoc != null ) {
				DocumentCloseManager.Instance.MarkDocumentAsClosed( translationDoc.DocumentGuid );
			}
		}

		private void OnActiveDocChanging(object sender, EventArgs e)
		{
			// Before another document becomes active, the one being left is saved into the project
			// folder if it has unsaved changes; the project document is excluded, and nothing is
			// saved without a project.
			if (WindowManager.ActiveDocument != null && CurrentProject != null)
			{
				Document doc = WindowManager.ActiveDocument;
				if (!(doc is ProjectDocument))
				{
					if (doc.UpdatedSinceLastSave)
					{
						WindowManager.OnSaveDocument(doc, CurrentProject.ProjectDirectory);
					}
				}
			}
		}

		/// <summary>
		/// Selects the ribbon page that the new active document names; the page named "rpMyRibbon"
		/// is hidden unless a translation control is active. When no page has the name, the
		/// selection stays as it was.
		/// </summary>
		private void OnActiveDocChanged(object sender, EventArgs e)
		{
			if (WindowManager.ActiveDocument != null)
			{
				RibbonControl rc = AppModel.Instance.RibbonControl;
				RibbonPage activePage = null;
				string activePageName = WindowManager.ActiveDocument.DocumentControl.SelectedRibbonPageName;
				foreach (RibbonPage page in rc.TotalPageCategory.Pages)
				{
					if (page.Name.Equals(activePageName))
						activePage = page;
					if (page.Name.Equals("rpMyRibbon") && !(WindowManager.ActiveDocument.DocumentControl is RentaZo.Translation.TranslationControl))
						page.Visible = false;
				}
				if (activePage != null)
				{
					activePage.Visible = true;
					rc.SelectedPage = activePage;
				}
			}
		}

		/// <summary>
		/// A dashboard of the wrong kind for the new edition is closed and rebuilt on the main
		/// form's thread: a TPro dashboard open after an upgrade past Cloud_Multi becomes a PM
		/// dashboard.
		/// </summary>
		private void onLicensesUpdated(object sender, EventArgs e)
		{
			if (WindowManager.DashboardDocument != null)
			{
				Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
				bool showTProDashboard = (edition == null || edition.EditionType <= EditionTypes.Cloud_Multi); //non-admins see version 1

				if (((WindowManager.DashboardDocument is TProDashboardDocument) && !showTProDashboard)||
				    ((WindowManager.DashboardDocument is PMDashboardDocument) && showTProDashboard)) 
				{
					ThreadParentFormHelper.ApplicationMainForm.SyncInvoke(reopenDashboard);
				}
			}
		}
		
		private void reopenDashboard()
		{
			WindowManager.OnCloseDocument(WindowManager.DashboardDocument, false);
			ShowDashboard();
		}

		/// <summary>
		/// Returns the open editor for the same termbase GUID if there is one; read-only termbases
		/// get a warning and null. A failed Init also returns null.
		/// </summary>
		public RentaZo.Termbase.GUI.DirectEdit.TBDirectEditDocument OpenTBDirectEditDocument(Termbase.Common.TBGlobalInfo tbinfo)
		{
			if (tbinfo == null) { return null; }
			if (tbinfo.ReadOnly)
			{
				MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Project.CannotEditReadonlyTB"), RentaZo.Common.AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return null;
			}
			TBDirectEditDocument doc;

			//check if documens are already opened
			foreach (Document item in WindowManager.Documents)
			{
				if (item.GetType() ==
					typeof(TBDirectEditDocument))
				{
					if ((doc = (TBDirectEditDocument)item).Guid == tbinfo.Guid)
					{
						return doc;
					}
				}
			}
			// An empty directory is replaced by the termbase name in the caller's own object, so
			// the path becomes "Name\DirectEdit.tb".
			if (tbinfo.Directory == String.Empty)
			{
				tbinfo.Directory = tbinfo.Name;
			}
		

			doc = (TBDirectEditDocument)WindowManager.OnOpenDocument(tbinfo.Directory + "\\DirectEdit.tb");

			if (doc.Init(tbinfo))
			{
				return doc;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The editor is opened and set up on the main window's thread.
		/// </summary>
		public void ShowTBDirectEditDocument(RentaZo.Termbase.GUI.DirectEdit.DirectEditOpenParam deParam)
		{
			MainWindowManager.Instance.TryExecuteAsyncInMainWindow(
				() => showTBDirectEditDocumentCore( deParam ),
				synchronousWaitSupported: true, logExistingModalForms: true
			);
		}
		private void showTBDirectEditDocumentCore( RentaZo.Termbase.GUI.DirectEdit.DirectEditOpenParam deParam)
		{
			Termbase.Common.TBGlobalInfo tbinfo = deParam.GlobalInfo;
			Termbase.GUI.DirectEdit.TBDirectEditDocument doc = OpenTBDirectEditDocument(tbinfo);

			if (doc== null)
				return;

			// The caller's form is closed only when the editor opened.
			if (deParam.FormToCloseIfNotCancelled != null)
			{				
				deParam.FormToCloseIfNotCancelled.Close();
			}
			
			Instance.WindowManager.OnShowDocument(doc);
			RentaZo.Termbase.GUI.DirectEdit.TBDirectEditControl docControl = (Termbase.GUI.DirectEdit.TBDirectEditControl)doc.DocumentControl;
			docControl.SupportedLanguages = LanguageData.Languages;
			// The editor's language pair follows the project's current pair where the termbase has
			// those languages; without a project or target language it is left unset.
			if (CurrentProject != null && !CurrentProject.NoCurrentTargetLangSelected)
			{
				Language projectsSourceInTB;
				if (tbinfo.Languages.Contains(CurrentProject.CurrentLanguagePair.Source.LangCode))
				{
					projectsSourceInTB = CurrentProject.CurrentLanguagePair.Source;
				}
				else
				{
					// When the termbase lacks the project source, a related language is tried,
					// then the termbase's first language.
					projectsSourceInTB = SetLanguageForTBDirectEdit(tbinfo.Languages, CurrentProject.CurrentLanguagePair.Source);
					if(projectsSourceInTB==null)
					{
						projectsSourceInTB = new Language(tbinfo.Languages[0]);
					}	
				}

				Language projectsTargetInTB;
				if (tbinfo.Languages.Contains(CurrentProject.CurrentLanguagePair.Target.LangCode))
				{
					projectsTargetInTB = CurrentProject.CurrentLanguagePair.Target;
				}
				else
				{
					projectsTargetInTB = SetLanguageForTBDirectEdit(tbinfo.Languages, CurrentProject.CurrentLanguagePair.Target);
					if (projectsTargetInTB == null)
					{
						// The target falls back to the termbase's second language, or to its first
						// when it has only one.
						projectsTargetInTB = new Language(tbinfo.Languages[tbinfo.Languages.Count > 1 ? 1 : 0]);
					}
				}
				LanguagePair langPair = new LanguagePair(projectsSourceInTB, projectsTargetInTB);
				docControl.LanguagePair = langPair;
			}
		}

		/// <summary>
		/// For a project code that differs from its major language, the exact major language wins,
		/// then the first termbase code starting with it: for "ger-AT" and a termbase of ["ger-DE",
		/// "ger"], "ger" is chosen. For a major-language project, the first termbase code starting
		/// with it is used: "ger" finds "ger-CH". Returns null when nothing matches.
		/// </summary>
		private Language SetLanguageForTBDirectEdit(StringCollection tbLanguages, Language projectLanguage)
		{
			if (projectLanguage.LangCode != projectLanguage.MajorLang)
			{
				foreach (string tbLang in tbLanguages)
				{
					if (tbLang == projectLanguage.MajorLang)
					{
						Language language = new Language(tbLang);
						return language;
					}
				}

				foreach (string tbLang in tbLanguages)
				{
					if (tbLang.
						StartsWith(projectLanguage.
						MajorLang))
					{
						Language language = new Language(tbLang);
						return language;
					}
				}

			}
			else
			{
				foreach (string tbLang in tbLanguages)
				{
					if (tbLang.StartsWith(projectLanguage.LangCode))
					{
						Language language = new Language(tbLang);
						return language;
					}
				}
			}
			return null;
		}

		#region TM
		/// <summary>
		/// Returns an open editor for the same TM GUID; otherwise it asks for the query settings
		/// first and opens nothing when they are cancelled. Read-only TMs get a warning and null,
		/// and a failed Init also returns null.
		/// </summary>
		public TMDirectEditDocument OpenTMDirectEditDocument(TMGlobalInfo tminfo, Roles roleFromTranslationControl)
		{
			if (tminfo == null)
				return null;

			if (tminfo.ReadOnly)
			{
				MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Project.CannotEditReadonlyTM"), RentaZo.Common.AppDefines.AppName,
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return null;
			}
			TMDirectEditDocument doc;
			TMEntryMetadata defaultProperties;
			GeneralMetaValues aliasValues;
			//if already open, return it

			foreach (Document item in WindowManager.Documents)
			{
				if (item.GetType() == typeof(TMDirectEditDocument))
				{
					if ((doc = (TMDirectEditDocument)item).Guid == tminfo.Guid)
					{
						return doc;
					}
				}
			}
			
			// Without a project there are no default metadata or alias values, and the dialog gets
			// nulls.
			defaultProperties = currentProject != null ? currentProject.TMMetaDefaultProps : null;
			aliasValues = currentProject != null ? new GeneralMetaValues(currentProject.ProjectInfo.CoreInfo.ProjectID, currentProject.ProjectInfo.CoreInfo.ClientID, currentProject.ProjectInfo.CoreInfo.Subject, currentProject.ProjectInfo.CoreInfo.Domain) : null;
			using (TMQuerySettingsDialog settForm = new TMQuerySettingsDialog(defaultProperties, aliasValues, new TMMetaScheme[] { TMFunctions.GetMetaScheme(tminfo) }))
			{

				// The dialog starts from the stored filter and sort settings of this TM.
				TMQueryFilterSettings lqfs = TMAllQueryFilterSettings.Instance.GetSettings(tminfo.Guid);

				settForm.QueryFilter = new QueryFilter(lqfs, null, null);
				settForm.SortDimension = lqfs.SortDimension; settForm.SortOrder = lqfs.SortOrder; settForm.ShowCustomFilterLink = true;

				if (settForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
				{
					return null;
				}

				doc = (TMDirectEditDocument)WindowManager.OnOpenDocument(tminfo.Directory + "\\DirectEdit.tm");

				#region save querysettings if user changed anything
				// Changed settings are stored and the last active row reset to 0, so the editor
				// opens at the top of the new result.
				if (settForm.HasChanged)
				{
					TMAllQueryFilterSettings.Instance.SetSettings(new TMQueryFilterSettings(tminfo.Guid, settForm.QueryFilter,
									settForm.SortDimension, settForm.SortOrder));

					#region LastActiveRow stuff

					// Adds a 0 entry, or resets a non-zero one; the settings are saved only when
					// something changed.
					if (!LookupSettings.Instance.TMLastActiveRows.ContainsKey(tminfo.Guid))
					{
						LookupSettings.Instance.TMLastActiveRows.Add(tminfo.Guid, 0);
						LookupSettings.Instance.Save();
					}
					else if (LookupSettings.Instance.TMLastActiveRows[tminfo.Guid]!=0)
					{
						LookupSettings.Instance.TMLastActiveRows[tminfo.Guid] = 0;
						LookupSettings.Instance.Save();
					}
					#endregion
				}
				#endregion

				doc.Name = tminfo.Name;

				// handle QueryFilter with Custom Filter
				if (settForm.QueryFilter.CustomFilter != null)
				{
					List<TMFilter> tmfl = new List<TMFilter> { settForm.QueryFilter.CustomFilter };
					if (!TMFunctions.AreFiltersApplicable(tminfo, tmfl))
					{
						string Title = RentaZoResourceManager.Instance.GetString("Project.TMSettings.TMFilter.InvalidField.Caption");
						string Msg = RentaZoResourceManager.Instance.GetString("Project.TMSettings.TMFilter.InvalidField.Text");

						MessageBoxEx.ShowFromUIThread(string.Format(Msg, tminfo.Name), Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}

				Roles r = Roles.Nothing;

				// The caller's role wins; otherwise three project confirm statuses map to
				// Translator, Editor and Reviewer, and any other leaves Nothing.
				if (roleFromTranslationControl != Roles.Nothing)
				{
					r = roleFromTranslationControl;
				}
				else if (CurrentProject != null)
				{
					switch (CurrentProject.StatusForConfirm)
					{
						case 3000:
							r = Roles.Translator;
							break;
						case 3200:
							r = Roles.Editor;
							break;
						case 5000:
							r = Roles.Reviewer;
							break;
						default:
							break;
					}
				}

				if (doc.Init(tminfo, settForm.QueryFilter, settForm.SortDimension, settForm.SortOrder, settForm.RoleFilterMask, r, defaultProperties, aliasValues))
				{
					return doc;
				}
			}
			return null;
		}
		/// <summary>
		/// The settings dialog runs on the calling thread; showing the editor and moving to the
		/// entry run on the main window's thread.
		/// </summary>
		public void ShowTMDirectEditDocument(RentaZo.TranslationMemory.DirectEditOpenParam deParam)
		{
			TMGlobalInfo info = deParam.GlobalInfo;
			TMDirectEditDocument doc = OpenTMDirectEditDocument(info, deParam.RoleFromTranslationControl);

			if (doc == null)
				return;

			if (deParam.FormToCloseIfNotCancelled != null)
			{
				deParam.FormToCloseIfNotCancelled.Close();
			}

			MainWindowManager.Instance.TryExecuteAsyncInMainWindow( () => {
				Instance.WindowManager.OnShowDocument( doc );
				TMDirectEditControlEx docControl = (TMDirectEditControlEx)doc.DocumentControl;
				// Only a positive entry key moves the editor to a row.
				if ( deParam.KeyOfCurrentEntry > 0 ) {
					docControl.MoveToRow( deParam.KeyOfCurrentEntry );
				}
			}, synchronousWaitSupported: true, logExistingModalForms: false );
		}
		#endregion
		/// <summary>
		/// False when the corpus is not in the project's list, the document is not in the corpus or
		/// its type is none of the three; otherwise true, even when opening returned null.
		/// </summary>
		public bool ShowCorpusEditDocument(Guid corpusGuid, Guid documentGuid, int rowIndex)
		{
			CorpusInfo corpusInfo = ProjectCorpusManager.Instance.ProjectCorpusList.GetCorpus(corpusGuid);
			if (corpusInfo == null)
			{
				return false;
			}

			CorpusProxy corpus = CorpusFunctions.GetCorpus(corpusInfo);
			RefDocInfo refDocInfo = null;
			RefDocInfo[] refDocInfoList = corpus.ListDocuments().ToArray();

			foreach (RefDocInfo item in refDocInfoList)
			{
				if (item.ID == documentGuid)
				{
					refDocInfo = item;
					// The document info gets its corpus, which the opened editor reads.
					refDocInfo.MyCorpusInfo = corpusInfo;
					break;
				}
			}

			if (refDocInfo == null)
			{
				return false;
			}

			if (refDocInfo.DocType == RefDocType.Alignment)
			{
				AlignmentDocument doc;
				// An editor already open for the same document ID is shown and moved to the row
				// instead of a second one being opened.
				foreach (Document item in MainWindowManager.Instance.Documents)
				{
					if (item.GetType() == typeof(RentaZo.ReferenceDocuments.GUI.AlignmentDocument))
					{
						if ((doc = (RentaZo.ReferenceDocuments.GUI.AlignmentDocument)item).DocInfo.ID == refDocInfo.ID)
						{
							MainWindowManager.Instance.OnShowDocument(item);
							doc.GotoRow(rowIndex);
							return true;
						}
					}
				}

				// Alignment documents are opened with this fixed file name in their parameter; the
				// other two kinds have none.
				string fileName = "dummy.refalignment";
				CorpusDocumentOpenParam cdoParam
						= new CorpusDocumentOpenParam(fileName, refDocInfo,
																					corpus.GetDocumentStorageService(refDocInfo),
																					true, rowIndex);
				doc = (RentaZo.ReferenceDocuments.GUI.AlignmentDocument)MainWindowManager.Instance.OnOpenDocument(cdoParam);

				if (doc != null)
				{
					MainWindowManager.Instance.OnShowDocument(doc);
					doc.GotoRow(rowIndex);
				}
				return true;

			}
			else if (refDocInfo.DocType == RefDocType.Bilingual)
			{
				BiLingDocument doc;
				foreach (Document item in MainWindowManager.Instance.Documents)
				{
					if (item.GetType() == typeof(RentaZo.ReferenceDocuments.GUI.BiLingDocument))
					{
						if ((doc = (RentaZo.ReferenceDocuments.GUI.BiLingDocument)item).DocInfo.ID == refDocInfo.ID)
						{
							MainWindowManager.Instance.OnShowDocument(item);
							doc.GotoRow(rowIndex);
							return true;
						}
					}
				}


				CorpusDocumentOpenParam cdoParam
						= new CorpusDocumentOpenParam(refDocInfo,
																					corpus.GetDocumentStorageService(refDocInfo),
																					true, rowIndex);
				doc = (RentaZo.ReferenceDocuments.GUI.BiLingDocument)MainWindowManager.Instance.OnOpenDocument(cdoParam);

				if (doc != null)
				{
					MainWindowManager.Instance.OnShowDocument(doc);
					doc.GotoRow(rowIndex);

				}
				return true;
			}
			else if (refDocInfo.DocType == RefDocType.Monolingual)
			{
				MonoLingDocument doc;
				foreach (Document item in MainWindowManager.Instance.Documents)
				{
					if (item.GetType() == typeof(RentaZo.ReferenceDocuments.GUI.MonoLingDocument))
					{
						if ((doc = (RentaZo.ReferenceDocuments.GUI.MonoLingDocument)item).DocInfo.ID == refDocInfo.ID)
						{
							MainWindowManager.Instance.OnShowDocument(item);
							doc.GotoRow(rowIndex);
							return true;
						}
					}
				}


				CorpusDocumentOpenParam cdoParam
						= new CorpusDocumentOpenParam(refDocInfo,
																					corpus.GetDocumentStorageService(refDocInfo),
																					true, rowIndex);
				doc = (RentaZo.ReferenceDocuments.GUI.MonoLingDocument)MainWindowManager.Instance.OnOpenDocument(cdoParam);

				if (doc != null)
				{
					MainWindowManager.Instance.OnShowDocument(doc);
					doc.GotoRow(rowIndex);
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// False without a project, for an unknown document GUID or when the project does not show
		/// the document; otherwise jumps to the row.
		/// </summary>
		public bool ShowTranslationDocument(Guid documentGuid, int rowIndex)
		{
			if (CurrentProject == null)
			{
				return false;
			}

			ProjectTranslationDocumentInfo docInfo = CurrentProject.TranslationInfos[documentGuid];
			if (docInfo == null)
				return false;

			if (CurrentProject.ShowTranslationDocument(docInfo))
			{
				((TranslationControl)docInfo.Document.DocumentControl).JumpToRow(rowIndex);
				return true;
			}
			return false;
		}

		#region comm
		/// <summary>
		/// The existing communication document is reused when one exists. The type is resolved by
		/// name, so RentaZo.Project must be loadable.
		/// </summary>
		public bool OnCommunication(bool activate = true)
		{
			// When communication needs activation, nothing opens and the command still reports
			// true.
			if (ActivationChecker.NeedsActivation((int)Block.Block098_BasicAppCommandCommunication))
			{
				return true;
			}
			Document cDoc = null;
			if (curentCommunication != null)
			{
				cDoc = curentCommunication.Document;
			}
			else
			{
				// The communication document is created by name, so the type must load from that
				// assembly.
				cDoc = WindowManager.OnNewDocument(Type.GetType("RentaZo.Project.CommunicationDocument, RentaZo.Project"), "Communication");
			}
			WindowManager.OnShowDocument(cDoc, activate);

			return true;
		}

		#endregion comm

		#region Import package
		public bool OnImportPackage(string serverAddress)
		{
			// Passes a null path to OpenPackage.
			return FileOpenHandler.OpenPackage(null, serverAddress);
		}

		public bool OnImportPackage(string path, string serverAddress)
		{
			return FileOpenHandler.OpenPackage(path, serverAddress);
		}

		/// <summary>
		/// The local import of a marketplace project (in no part; written from ManageProjectsControl's call): the LT import
		/// wizard, then the imported project opened as a local package import's is.
		/// </summary>
		public bool OnImportLTProject(LTImportFormOpenContext context)
		{
			string finalProjectPath;
			// An empty GUID means the wizard imported nothing, and that is passed on as a failed
			// import.
			Guid projectGuid = LTLocalImportController.BeginWizard(context, out finalProjectPath);
			return FileOpenHandler.finishLocalPackageImport(projectGuid != Guid.Empty, finalProjectPath);
		}

		public bool OnImportPackageIntoExistingProject(string serverUrl)
		{
			if (ActivationChecker.NeedsActivation((int)Block.Block090_BasicAppCommandProject))
			{
				return false;
			}

			// Servers are checked for compatibility first; the local "my computer" address skips
			// that check and uses the local importer.
			if (!Defines.IsMyComputerUrl(serverUrl) && !CheckClientServerPMCompatibility(serverUrl, PMCompatibilityVersionChecker.Operation.PackageImportInto))
			{
				return false;
			}

			if (!Defines.IsMyComputerUrl(serverUrl))
			{
				return ServerPackageImportController.Import(ThreadParentFormHelper.ApplicationMainForm, serverUrl, null);
			}

			return LocalPackageImportController.Import(ThreadParentFormHelper.ApplicationMainForm, null);
		}
		#endregion Import package
		#endregion
		#endregion public methods - modify data - menu handlers

		#region helper (private) methods

		/// <summary>
		/// Publishes the application and its shared singletons to the service managers;
		/// InitializeApp calls it after the activation check.
		/// </summary>
		private void registerApplicationServices()
		{
			GlobalServiceManager.Instance.BaseServices.SetApplication(this);
			GlobalServiceManager.Instance.BaseServices.SetResourceManager(RentaZoResourceManager.Instance);
			GlobalServiceManager.Instance.BaseServices.SetGlobalConfiguration(GlobalConfiguration.Instance);
			GlobalServiceManager.Instance.BaseServices.SetServerAdministration(ServerAdministration.Instance);
			GlobalServiceManager.Instance.BaseServices.SetServerAuthCodeProvider(ServerAuthCodeProvider.Instance);
			// The parts written against the older framework's service manager (RentaZo.Framework: the filter settings
			// forms, the translation editor) ask it for the application too.
			RentaZo.Framework.GlobalServiceManager.Instance.BaseServices.SetApplication(this);
		}

		private void disposeAddinModules()
		{
			ModuleManager.Instance.UnregisterAndCleanupModules();
		}

		private void saveCurrentProject()
		{
			// Needs a current project; the project is saved into its own folder.
			WindowManager.OnSaveDocument(CurrentProject, CurrentProject.ProjectDirectory);
		}


		protected override CommandManager createCommandManager(RibbonCommandForm mainWindow)
		{
			return new RenraTormandManager( mainWindow );
		}

		protected override RentaZo.ApplicationFramework.DefaultCommandHandler createDefaultCommandHandler()
		{
			return new RentaZoDefaultCommandHandler( (RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger)MSDependencyContainer.Instance.ServiceProvider.GetService( typeof(RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger) ) );
		}

		#endregion helper methods
		/// <summary>
		/// True with no project open; false when the user answers No or the project's
		/// OnBeforeClosing refuses. Otherwise all documents are saved, then the project's documents
		/// and the project are closed.
		/// </summary>
		public bool TryCloseCurrentlyOpenProject(bool askForConfirmation = false)
		{
			if (CurrentProject == null)
			{
				return true;
			}
			if (askForConfirmation)
			{
				string Title = RentaZoResourceManager.Instance.GetString("Project.OpenProject.Caption");
				string Msg = RentaZoResourceManager.Instance.GetString("Project.OpenProject.Text");

				if (MessageBoxEx.ShowFromUIThread(Msg, Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				{
					return false;
				}
			}

			if (!CurrentProject.OnBeforeClosing())
			{
				return false;
			}

			OnSaveAll();

			closeProjectRelatedDocsAndProject();

			return true;
		}

		/// <summary>
		/// The dashboard is closed only when it sits in a tab; a refused project close stops here
		/// with false.
		/// </summary>
		public bool CloseOpenedProjectServerProjectDashboard()
		{
			if (!TryCloseCurrentlyOpenProject())
			{
				return false;
			}
			if (MainWindowManager.Instance.DashboardDocument != null
				&& mainTabCtrl.GetTabIndex(MainWindowManager.Instance.DashboardDocument.DocumentControl) != -1)
			{
				MainWindowManager.Instance.OnCloseDocument(MainWindowManager.Instance.DashboardDocument, false);
			}
			return true;
		}

		/// <summary>
		/// A server license in its grace period is warned about first; editions below Server_Single
		/// then return without opening anything.
		/// </summary>
		public void OnOpenServerProject( string serverAddress, Guid projectId, List<Guid> selectDocumentIds = null, Guid? reportId = null ) {
			checkServerLicenseValidity( serverAddress );
			Edition edition = ActivationHandler.GetStrongestEdition( new Product( Product.ProductTypes.prRentaZo ) );
			if ( edition == null || edition.EditionType < EditionTypes.Server_Single ) {
				return;
			}
			openServerProject( serverAddress, projectId, selectDocumentIds, reportId );
		}

		private void checkServerLicenseValidity( string serverAddress ) {
			// Only servers that support automatic license updates are asked about their license;
			// the warning does not stop the opening.
			if ( !ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.AutoUpdateServerLicence, serverAddress ) ) {
				return;
			}
			var licenseInfo = RemotingObjectFactory.GetServerMainConfigManager( serverAddress ).GetLicenseValidity();
			if ( licenseInfo.GracePeriodIsActive ) {
				MessageBox.Show( RentaZoResourceManager.Instance.GetString( "ServerLicence.LicenseExpired" ), RentaZoResourceManager.Instance.GetString( "ServerLicence.LicenseExpired.Caption" ), MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
		}


		#region Open checked out project for project management

		/// <summary>
		/// Makes localCopyId the authoritative copy of the server project, then opens the server
		/// project. When another copy is authoritative, the user is asked: No keeps things as they
		/// are and opens nothing; any other answer switches and opens.
		/// </summary>
		public void OnOpenCheckedOutProjectForManagement(Guid localCopyId, string serverAddress, Guid serverProjectId)
		{
			if (!CheckClientServerPMCompatibility(serverAddress,
				PMCompatibilityVersionChecker.Operation.AutomatisationAgent))
			{
				return;
			}

			bool create = true;
			bool update = true;

			for (int i = 0; i < ProjectRegisty.projectList.Count; i++)
			{
				ProjectAdminInfoBlock cProjectInfo = ProjectRegisty.projectList[i];
				if (cProjectInfo.LocalCopyInfo != null)
				{
					if (cProjectInfo.AuthoritativeLocalCopy)
					{
						if (cProjectInfo.LocalCopyInfo.ServerProjectGuid.Equals(serverProjectId))
						{
							// The given copy is already authoritative, so the flags stay as they
							// are and only the opening is left.
							if (cProjectInfo.CoreInfo.ID.Equals(localCopyId))
							{
								update = false;
								break;
							}
							else
							{
								string text = RentaZoResourceManager.Instance.GetString("OpenDifferentAuthoritativeLocalCopy.Message");
								string caption = RentaZoResourceManager.Instance.GetString("OpenDifferentAuthoritativeLocalCopy.Caption");

								if (MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.No)
								{
									break;
								}
								else
								{
									create = false;
									update = false;
									break;
								}
							}
						}
					}
				}
			}

			if (update)
			{
				for (int i = 0; i < ProjectRegisty.projectList.Count; i++)
				{
					ProjectAdminInfoBlock cProjectInfo = ProjectRegisty.projectList[i];
					if (cProjectInfo.LocalCopyInfo != null)
					{
						if (cProjectInfo.LocalCopyInfo.ServerProjectGuid.Equals(serverProjectId))
						{
							// Every local copy of this server project is updated: the given copy
							// becomes authoritative and all the others lose the flag.
							cProjectInfo.AuthoritativeLocalCopy = cProjectInfo.CoreInfo.ID.Equals(localCopyId);
						}
					}
				}
			}

			if (create)
			{
				OnOpenServerProject( serverAddress, serverProjectId );
			}
		}

		#endregion

		#region communication
		/// <summary>
		/// Throws when the project has no server connection, has communication off or the server
		/// returns a zero auth code; opens the communication document only when none is open.
		/// </summary>
		public void OpenCommunicationControl(bool activate=true)
		{
			if (currentProject.ProjectInfo.ServerProjectConnectInfo == null ||
				currentProject.ProjectInfo.ServerProjectConnectInfo.EnableCommunication == false
				|| AuthCodeHandler.GetServerAuthCode(4000, currentProject.ProjectInfo.ServerProjectConnectInfo.ServerName) == 0)
			{
				throw new ApplicationException("The current project does not support communication or there is no licence");
			}
			if (CurentCommunication == null)
			{
				this.OnCommunication(activate);
			}
		}
		#endregion

		#region server project templates-ish-stuff

		/// <summary>
		/// A missing recent list shows an error; an unknown GUID returns silently; a template that
		/// no longer exists shows an error and is removed from the list.
		/// </summary>
		public void CreateProjectFromRecentTemplate(Guid guid, bool createLocalProject = false) {
			if ( UserApplicationData.Instance.RecentTemplates == null || UserApplicationData.Instance.RecentTemplates.Items == null ) {
				string Title = RentaZoResourceManager.Instance.GetString( "MainWindow.Menu.NoSuchTemplate.Caption" );
				string Msg = RentaZoResourceManager.Instance.GetString( "MainWindow.Menu.NoSuchTemplate.Text" );
				MessageBox.Show( mainWindow, Msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}
			RecentTemplate recentTemplateItem = UserApplicationData.Instance.RecentTemplates.Items.SingleOrDefault( i => i.Guid == guid );
			if ( recentTemplateItem == null ) {
				return;
			}
			if ( !checkIfTemplateExists( recentTemplateItem.ServerAddress, recentTemplateItem.Guid ) ) {
				string Title = RentaZoResourceManager.Instance.GetString( "MainWindow.Menu.NoSuchTemplate.Caption" );
				string Msg = RentaZoResourceManager.Instance.GetString( "MainWindow.Menu.NoSuchTemplate.Text" );
				MessageBox.Show( mainWindow, Msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Error );
				RemoveRecentTemplate( guid );
				return;
			}
			var context = new ProjectCreateFormContext() { TemplateGuid = recentTemplateItem.Guid };
			// Local templates, or createLocalProject, start the local wizard; server templates go
			// through the online project wizard.
			if ( recentTemplateItem.ServerAddress == null 
				|| createLocalProject) {
				NewProjectWithResult( fromTemplate: true, context: context );
			} else {
				createOnlineProjectFromTemplate( recentTemplateItem.ServerAddress, context );
			}
		}

		public void RemoveRecentTemplate(Guid guid)
		{
			if (UserApplicationData.Instance.RecentTemplates == null || UserApplicationData.Instance.RecentTemplates.Items == null)
			{
				string Title = RentaZoResourceManager.Instance.GetString("MainWindow.Menu.NoSuchTemplate.Caption");
				string Msg = RentaZoResourceManager.Instance.GetString("MainWindow.Menu.NoSuchTemplate.Text");
				MessageBox.Show(mainWindow, Msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if (UserApplicationData.Instance.RecentTemplates.Items.Count <= 0)
				return;


			RecentTemplate recentTemplateItem = null;
			// SingleOrDefault throws when two recent items share the GUID; that case is caught
			// here and nothing is removed.
			try
			{
				recentTemplateItem = UserApplicationData.Instance.RecentTemplates.Items.SingleOrDefault(i => i.Guid == guid);
			}
			catch
			{
				return;
			}
			if( recentTemplateItem==null)
				return;

			UserApplicationData.Instance.RecentTemplates.Items.Remove(recentTemplateItem);

			UpdateRecentFilesCommandUI();
		}

		private bool checkIfTemplateExists(string serverAddress, Guid guid )
		{
			// A null server address means a local template, looked up in the local resource store;
			// otherwise the server is asked.
			if (serverAddress == null)
			{
				return RentaZo.Common.ResFx.ResourceManager.Instance.ResourceExists("ProjectTemplate", guid);
			}
			ResourceInfo info = ClientResourceManager.Instance.GetResourceInfo(serverAddress, "ProjectTemplate", guid, false);
			return info != null;

		}

		/// <summary>
		/// Like CreateProjectFromRecentTemplate, but for pinned templates, and a missing template
		/// is unpinned.
		/// </summary>
		public void CreateProjectFromPinnedTemplate(Guid guid, bool createLocalProject = false)
		{
			string Title = RentaZoResourceManager.Instance.GetString("MainWindow.Menu.NoSuchTemplate.Caption");
			string Msg = RentaZoResourceManager.Instance.GetString("MainWindow.Menu.NoSuchPinnedTemplate.Text");

			if (UserApplicationData.Instance.PinnedTemplates == null || !UserApplicationData.Instance.PinnedTemplates.Any())
			{
				MessageBox.Show(mainWindow, Msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			PinnedTemplate recentTemplateItem = UserApplicationData.Instance.PinnedTemplates.SingleOrDefault(i => i.Guid == guid);
			if (recentTemplateItem == null)
			{
				return;
			}
			if (!checkIfTemplateExists(recentTemplateItem.ServerAddress, recentTemplateItem.Guid))
			{
				MessageBox.Show(mainWindow, Msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
				PinnedTemplateManager.Instance.UnPin( guid );
				return;
			}
			var context = new ProjectCreateFormContext() { TemplateGuid = recentTemplateItem.Guid };
			if (recentTemplateItem.ServerAddress == null 
				|| createLocalProject )
			{
				NewProjectWithResult( fromTemplate: true, context: context );
			}
			else
			{
				createOnlineProjectFromTemplate( recentTemplateItem.ServerAddress, context );
			}
		}

		/// <summary>
		/// Creates a local project through the window manager and makes it current. The dashboard
		/// is shown when creation is refused or returns null; on an exception it is shown and the
		/// exception rethrown.
		/// </summary>
		public bool NewProjectWithResult(bool fromTemplate, string[] filesToImport = null, ProjectCreateFormContext context = null)
		{
			if (ActivationChecker.NeedsActivation((int)Block.Block027_BasicAppCommandNewProject, c => c != 0))
			{
				return false;
			}

			if (!CloseOpenedProjectServerProjectDashboard())
			{
				return false;
			}

			// The first imported file's folder becomes the default document folder.
			if ( filesToImport != null && filesToImport.Length > 0 ) {
				UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName( filesToImport[0] );
			}

			try
			{
				CurrentProject = (ProjectDocument) WindowManager.OnNewDocument(Type.GetType("RentaZo.Project.ProjectDocument, RentaZo.Project"), "New Project",
					new RentaZo.Project.TabDocuments.ProjectDocumentOpenEnvironment() { FilesToImportAutomatically = filesToImport, CreateFromTemplate = fromTemplate, FormContext = context });

				if (CurrentProject != null)
				{
					// Created, inherit settings, save, show, changed: global settings must be in
					// place before the first save writes the project.
					onProjectCreated();
					onInheritGlobalSettings();
					saveCurrentProject();
					WindowManager.OnShowDocument(this.CurrentProject, true);
					onProjectChanged();
					GuiPerformanceHelper.AllowCommandUpdateInRentaZoApp = true;
					AppLevelCommandHandler.UpdateCommandUI();
					DashboardRegistry.Instance.RefreshProjectListsWithSameUrl("local client", null);

					// One create measurement per target language: three targets commit three
					// measurements.
					foreach ( string targetLangCode in this.CurrentProject.TargetLangCodes ) {
						var measurement = RentaZo.Common.Telemetry.Measurements.ProjectCreateMeasurement.Start( 
							this.CurrentProject.ProjectGuid,
							this.CurrentProject.SourceLangCode,
							targetLangCode );
						measurement.Commit();
					}
					return true;
				}
			}
			catch
			{
				ShowDashboard();
				throw;
			}

			ShowDashboard();

			return false;
		}
		/// <summary>
		/// The local client and marketplace addresses cannot host online projects. Returns true
		/// once the dialog has been shown, OK or not.
		/// </summary>
		private bool createOnlineProject(string serverAddress)
		{

			if (serverAddress == "local client" || Defines.IsLanguageTerminalUrl(serverAddress))
			{
				return false;
			}
			if ( !CheckClientServerPMCompatibility( serverAddress, PMCompatibilityVersionChecker.Operation.ProjectCreate ) ) {
				return false;
			}
			if (!checkAuthorizationForProjectCreation(serverAddress))
			{
				return false;
			}
			using (CreateServerProjectForm f = new CreateServerProjectForm(serverAddress))
			{
				if (f.ShowDialog(mainWindow) == DialogResult.OK)
				{
					DashboardRegistry.Instance.RefreshProjectListsWithSameUrl(serverAddress, f.CreatedProjectName);
					// A detach failure is only logged; the created project stays on the server.
					try
					{
						ProjectRegisty.DetachServerProject( f.CreatedProjectGuid );
					}
					catch
					{
						Log.WriteWarning(string.Format("Could not open project ({0}) after creation / import.", f.CreatedProjectGuid));
					}

					if (UserApplicationData.Instance.OpenOnlineProjectAfterCreatingIt)
					{
						try
						{
							// The wait cursor is restored in the finally block even when opening
							// throws.
							mainWindow.Cursor = Cursors.WaitCursor;

							OnOpenServerProject(serverAddress, f.CreatedProjectGuid);
						}
						finally
						{
							mainWindow.Cursor = Cursors.Arrow;
						}
					}
				}
				return true;
			}
		}

		/// <summary>
		/// returns true, if authorization for project creation was successful
		/// </summary>
		/// <param name="serverAddress"></param>
		/// <returns></returns>
		private bool checkAuthorizationForProjectCreation(string serverAddress) {
			// Servers older than RentaZo78 need auth code 1 for online projects. Every server
			// requires the PM or admin role, or a PM user group; otherwise a UserException is
			// thrown.
			if ( !ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.RentaZo78, serverAddress ) ) {// server 6.x (old) checks
				if ( AuthCodeHandler.GetServerAuthCode( 4600, serverAddress ) != 1 ) {
					MessageBox.Show( mainWindow, RentaZoResourceManager.Instance.GetString( "ServerProject.NoOnlineServerProjectLicense.CanNotCreateOnlineProject" ), RentaZo.Common.AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information );
					return false;
				}
			}
			if ( !ClientSessionManager.Instance.ValidateRoleUI( serverAddress, false, Role.ProjectManager, Role.Admin ) &&
					!ClientSessionManager.Instance.IsUserGroupPM( serverAddress ) ) {
				throw new UserException( ExceptionMessageSources.Generic, "Common.ExceptionHandler.NotEnoughRights" );
			}
			return true;
		}


		/// <summary>
		/// The session is validated first, which may ask for a login on another UI thread;
		/// incompatible versions show the checker's message and return false.
		/// </summary>
		public bool CheckClientServerPMCompatibility( string serverAddress, PMCompatibilityVersionChecker.Operation operation ) {
			ClientSessionManager.Instance.ValidateAndGetUserSession( serverAddress, RemotingGuiBehavior.DifferentUIThread, null );

			PMCompatibilityVersionChecker.CheckResult result = PMCompatibilityVersionCheckerInClient.CheckCompatibility( serverAddress, operation );
			if ( !result.VersionsAreCompatible ) {
				string caption = RentaZoResourceManager.Instance.GetString( "PMCrossCompatibilityProblem.Caption" );
				string message = result.ErrorMessage;
				MessageBox.Show( mainWindow, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information );
				return false;
			}
			return true;
		}

		public bool OnNewOnlineProject(string serverAddress)
		{
			return createOnlineProject(serverAddress);
		}


		/// <summary>
		/// Same guards as createOnlineProject. Files that fail to load into the form, or a
		/// cancelled form, return false; once OK is pressed the method returns true, whether or not
		/// the creation job succeeded.
		/// </summary>
		private bool createOnlineProjectFromTemplate( string serverAddress, ProjectCreateFormContext context = null, string[] filesToImport = null, ProjectCreateFormCMSGatewayContext cmsGatewayContext = null )
		{
			if ( serverAddress == "local client" || Defines.IsLanguageTerminalUrl( serverAddress ) ) {
				return false;
			}
			if ( !CheckClientServerPMCompatibility( serverAddress, PMCompatibilityVersionChecker.Operation.ProjectCreate ) ) {
				return false;
			}
			if ( !checkAuthorizationForProjectCreation( serverAddress ) ) {
				return false;
			}
			using ( NewProjectFromTemplateForm f = new NewProjectFromTemplateForm( serverAddress ) ) {
				if ( filesToImport != null ) {
					bool result = f.InitializeFiles( filesToImport.ToList() );
					{
						if ( !result ) {
							return false;
						}
					}
				}
				if ( context != null ) {
					// A default GUID means no template is preselected.
					if ( context.TemplateGuid != default( Guid ) ) {
						f.TemplateGuid = context.TemplateGuid;
					}
				}
				if ( cmsGatewayContext != null ) {
					f.SetCMSGatewayData( cmsGatewayContext );
				}
				if ( f.ShowDialog( mainWindow ) == DialogResult.OK ) {
					string projectName = f.CreateProjectParams.ProjectName;
					string client = f.CreateProjectParams.Client;
					string proj = f.CreateProjectParams.Project;
					string subject = f.CreateProjectParams.Subject;
					string domain = f.CreateProjectParams.Domain;
					string description = f.CreateProjectParams.Description;
					string sourceLanguage = f.CreateProjectParams.SourceLanguage;
					List<string> targetLanguages = f.CreateProjectParams.TargetLanguages;
					ServerProjectContentSourceConnectionInfo contentSourceConnectionInfo = f.DocSourceParams.ContentSourceConnectionInfo;
					string templateResourceName = f.CreateProjectParams.TemplateResource.Name;
					ProjectTemplateData templateData = f.CreateProjectParams.TemplateData;
					TimeZoneInfo localTimeZone = TimeZoneInfo.Local;
					// A template from "my computer" is sent without its GUID; a server template's
					// GUID goes with it.
					Guid? templateGuid = Defines.IsMyComputerUrl( f.CreateProjectParams.TemplateResource.Url ) ? null : (Guid?)f.CreateProjectParams.TemplateResource.Guid;

					CreateServerProjectFromTemplateParams createProjectParams = new CreateServerProjectFromTemplateParams( projectName, client, proj, subject, domain, description, sourceLanguage, targetLanguages, contentSourceConnectionInfo, templateResourceName, templateData, localTimeZone, templateGuid, f.CreateProjectParams.LTServerProjectModificationInfo, cloudMode: false );

					Guid? projectGuid;
					// The new project is opened only when the job succeeds and reports its GUID.
					if ( CreateServerProjectFromTemplateJob.Execute( mainWindow, serverAddress, createProjectParams, f.DocSourceParams, RentaZo.Networking.Common.ServerProject.ProjectCreationType.ProjectTemplate, out projectGuid ) ) {
						DashboardRegistry.Instance.RefreshProjectListsWithSameUrl( serverAddress, f.CreateProjectParams.ProjectName );
						OnOpenServerProject( serverAddress, projectGuid.Value );
					}
				} else {
					return false;
				}

				UpdateRecentFilesCommandUI();

				return true;
			}
		}
		public bool OnNewOnlineProjectFromTemplate(string serverAddress, string[] filesToImport = null)
		{
			return createOnlineProjectFromTemplate(serverAddress, null, filesToImport);
		}
		public bool OnNewCMSGatewayConnectedOnlineProject(string serverAddress, ProjectCreateFormCMSGatewayContext cmsGatewayContext) {
			return createOnlineProjectFromTemplate(serverAddress, null, null, cmsGatewayContext);
		}
		/// <summary>
		/// Closes the dashboard first and shows it again only when creation failed and no project
		/// is open; always returns true.
		/// </summary>
		public bool OnNewProject(string[] filesToImport = null)
		{
			if (WindowManager.DashboardDocument != null)
			{
				WindowManager.OnCloseDocument(WindowManager.DashboardDocument, false);
			}
			
			if (!NewProjectWithResult(false, filesToImport) && CurrentProject == null)
			{
				ShowDashboard();
			}
			else
			{
				DashboardRegistry.Instance.RefreshProjectListsWithSameUrl("local client", null);
			}
			return true;
		}

		/// <summary>
		/// A termbase editor can refuse to close. Without a project the document saves with an
		/// empty path and closes itself; with one, the project saves and closes it. The project
		/// document itself is not closed here.
		/// </summary>
		private void closeDocument(Document doc)
		{
			var tbDirEditDoc = doc as RentaZo.Termbase.GUI.DirectEdit.TBDirectEditDocument;
			if ( tbDirEditDoc != null && !( (RentaZo.Termbase.GUI.DirectEdit.TBDirectEditControl)tbDirEditDoc.DocumentControl ).CanClose() )
				return;

			if (CurrentProject == null)
			{
				doc.OnSaveDocument("");
				doc.OnCloseDocument();
				WindowManager.OnCloseDocument(doc, false);
				return;
			}
			if (doc != CurrentProject)
			{
				CurrentProject.SaveDocument(doc);
				if (doc is TranslationDocument)
				{
					(doc as TranslationDocument).DocumentControl.UpdateStatusBars();
				}
				WindowManager.OnCloseDocument(doc, false);
				CurrentProject.CloseDocument(doc);
			}
		}

		public bool OnCloseDocument()
		{
			Document doc = MainWindowManager.Instance.ActiveDocument;
			safeCloseDocument( doc );
			return true;
		}

		public bool OnCloseProject()
		{
			if (CurrentProject == null)
				return true;

			// Command UI updates are paused during the close and turned back on, then refreshed
			// once, afterwards.
			GuiPerformanceHelper.AllowCommandUpdateInRentaZoApp = false;

			bool bSuccesfulClosing = this.CloseCurrentlyOpenProjectAndShowDashboard();

			GuiPerformanceHelper.AllowCommandUpdateInRentaZoApp = true;
			AppLevelCommandHandler.UpdateCommandUI();
            
			return bSuccesfulClosing;
		}

		public bool OnSaveAll()
		{
			// Every open document is saved into the project folder; without a project nothing is
			// saved, and true is returned either way.
			if (CurrentProject != null)
			{
				foreach (Document doc in this.WindowManager.Documents)
					this.WindowManager.OnSaveDocument(doc, CurrentProject.ProjectDirectory);
			}
			return true;
		}

		public bool OpenProjectWithResult(string projectFileName)
		{

			// Any edition is enough here; the activation block is checked next.
			if (!ActivationChecker.EditionIsStrongEnough(ed => ed != null))
			{
				return false;
			}

			if (ActivationChecker.NeedsActivation((int)Block.Block028_BasicAppCommandOpenProject, c => c != 0))
			{
				return false;
			}

			if (projectFileName == null)
			{
				#region FileDialogOpen
				using (OpenFileDialog theDialog = new OpenFileDialog())
				{
					theDialog.InitialDirectory = UserApplicationData.Instance.ProjectsPath;
					theDialog.Multiselect = false;
					theDialog.CheckFileExists = true;
					theDialog.CheckPathExists = true;
					theDialog.RestoreDirectory = true;
					theDialog.ShowHelp = false;
					theDialog.DereferenceLinks = true;
					string ofdFilter = RentaZoResourceManager.Instance.GetString("Project.RentaZoApp.OnOpenProject.ofdFilter");
					// The dialog offers .mpr and .mprx files, and the chosen name is changed to
					// .mprx: "Site.mpr" becomes "Site.mprx".
					theDialog.Filter = ofdFilter + "(*.mpr, *.mprx)|*.mpr; *.mprx";
					if (theDialog.ShowDialog() == DialogResult.OK)
					{
						projectFileName = theDialog.FileName;
						projectFileName = Path.ChangeExtension(projectFileName, ".mprx");
					}
					else
					{
						projectFileName = null;
					}
				}
				#endregion
			}
			if (projectFileName == null)
			{
				AppLevelCommandHandler.UpdateCommandUI();
				return false;
			}

			// A refused project close stops here, before the new project is opened.
			if ( !CloseOpenedProjectServerProjectDashboard() ) {
				return false;
			}

			if (!openProject(projectFileName))
			{
				ShowDashboard();
				AppLevelCommandHandler.UpdateCommandUI();
				return false;
			}
			// The project tab is shown only when restoring its documents left nothing active.
			if (WindowManager.ActiveDocument == null)
			{
				WindowManager.OnShowDocument(CurrentProject);
			}
			if (CurrentProject == null)
			{
				return false;
			}

			return true;
		}
		/// <summary>
		/// Finds the project in the registry; an unknown GUID shows a warning and returns false.
		/// The current file name is tried first, then the older name built from the project name;
		/// with neither present it returns false without a message.
		/// </summary>
		public bool openProjectByGuid(Guid projectGuid)
		{

			ProjectAdminInfoBlock projectInfo = ProjectRegisty.projectList.SingleOrDefault(p => p.CoreInfo.ID == projectGuid);
			if (projectInfo == null)
			{
				MessageBox.Show(mainWindow, RentaZoResourceManager.Instance.GetString("RentaZoApp.OpenSegment.ProjectNotFound"), RentaZoResourceManager.Instance.GetString("RentaZoApp.OpenSegment.NotFound"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			string projectFilePath = ProjectDocument.GetProjectFilePath(projectInfo.ProjectFolderFullPath);
			if (!System.IO.File.Exists(projectFilePath))
			{
				projectFilePath = ProjectDocument.GetOldProjectFilePath(projectInfo.ProjectFolderFullPath, projectInfo.CoreInfo.Name);
				if (!System.IO.File.Exists(projectFilePath))
				{
					return false;
				}
			}

			if ( !CloseOpenedProjectServerProjectDashboard() ) {
				return false;
			}

			// The result of openProject is not checked; the method returns true once it has tried.
			openProject(projectFilePath);
			if (CurrentProject != null)
			{
				WindowManager.OnShowDocument(this.CurrentProject, true);
			}
			AppLevelCommandHandler.UpdateCommandUI();

			return true;
		}

		/// <summary>
		/// Used by the memory-leak detector to open each project it is given.
		/// </summary>
		private void openProjectByPath(string path)
		{
			if ( !CloseOpenedProjectServerProjectDashboard() ) {
				return;
			}

			openProject(path);
			if ( CurrentProject != null ) {
				WindowManager.OnShowDocument( CurrentProject, true );
			}
			AppLevelCommandHandler.UpdateCommandUI();
		}

		/// <summary>
		/// Closes the current project and the dashboard, then shows the dashboard again when the
		/// open fails.
		/// </summary>
		public void OpenProject(string path) {
			if ( !TryCloseCurrentlyOpenProject() ) {
				return;
			}

			if ( WindowManager.DashboardDocument != null ) {
				WindowManager.OnCloseDocument( WindowManager.DashboardDocument, false );
			}
			UserApplicationData uap = UserApplicationData.Instance;

			if ( !openProject( path ) ) {
				ShowDashboard();
			}
		}

		public bool openProject(string path)
		{
			// A .mpr path is turned into the project file path of its folder, so both extensions
			// open the same project.
			path = System.IO.Path.GetFullPath(path);
			if (Path.GetExtension(path) == ".mpr")
			{
				path = Path.GetDirectoryName(path);
				path = ProjectDocument.GetProjectFilePath(path);
			}

			string ArcProjDir = UserApplicationData.Instance.ArchivedProjectsPath;
			// Archived projects cannot be opened: the path lies under the archive folder, compared
			// case-insensitively, or the folder holding the project folder is a known archived
			// project. For "C:\A\Proj\Proj.mprx" that is "C:\A".
			bool isFromArcProjDir = path.StartsWith(ArcProjDir, StringComparison.InvariantCultureIgnoreCase);

			if (isFromArcProjDir || RentaZo.Project.LogicAndData.ArchiveProjectController.Instance.ArchivedProjects.Any(pi => new DirectoryInfo(System.IO.Path.GetDirectoryName(path)).Parent.FullName == pi.AbsolutePath))
			{
				string Msg = RentaZoResourceManager.Instance.GetString("Project.OpenProject.ArchivedProject.Message");
				string Title = RentaZoResourceManager.Instance.GetString("Project.OpenProject.ArchivedProject.Caption");
				MessageBox.Show(mainWindow, Msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			ProjectDocument doc = null;
			try
			{
				// A cancelled open returns false without an error.
				try { doc = (ProjectDocument)WindowManager.OnOpenDocument(path); }
				catch (OperationCanceledException ) { return false; }
				if (doc == null)
				{
					return false;
				}

				CurrentProject = doc;
				onProjectOpened();
				doc.RestoreOpenedDocuments();
				doc.RestoreActiveDocument();
				// Saving was blocked during the restore; the finally block also clears the flag
				// when a step above throws.
				doc.blockSaving = false;

				if (doc.DocumentControl != null)
				{
					doc.DocumentControl.UpdateCommandUI();
				}

				return true;
			}
			finally
			{
				if (doc != null)
				{
					doc.blockSaving = false;
				}
			}
		}

		/// <summary>
		/// Checks the rights, then either opens the project document and hands it to the online
		/// project manager, or shows the one already attached. A cancelled open is swallowed.
		/// </summary>
		private void openServerProject(string serverAddress, Guid projectId, List<Guid> selectDocumentIds, Guid? reportId)
		{
			if (!checkAuthorizationForOpeningServerProject(serverAddress, projectId)) { return; }

			ServerProjectDocument doc = null;
			try
			{
				if (!ProjectRegisty.AttachedServerProjectIDs.Contains(projectId))
				{
					ServerProjectOpenInfo openInfo = new ServerProjectOpenInfo(projectId, serverAddress, selectDocumentIds);

					doc = (ServerProjectDocument)WindowManager.OnOpenDocument(
									RentaZoDocTypeManager.DocTypeExtensionForServerProject, openInfo);

					if (doc == null)
					{
						return;
					}

					ManageOnlineProjectManager.Instance.OpenOnlineProject(doc, reportId);
				}
				else
				{
					ManageOnlineProjectManager.Instance.ShowOpenedOnlineProject(projectId, reportId);
				}
			}
			catch (OperationCanceledException )
			{
			}
		}

		/// <summary>
		/// Loops until the user has the rights: a weak edition ends with a message; missing rights
		/// ask to change the login, and a declined question or failed login change returns false. A
		/// successful change checks again with the new login.
		/// </summary>
		private bool checkAuthorizationForOpeningServerProject(string serverAddress, Guid projectId)
		{
			ISecurityManager securityManager = new LocalizedSecurityManagerWrapper(RemotingObjectFactory.GetSecurityManager(serverAddress, RemotingGuiBehavior.DifferentUIThread));
			bool hasRights = false;
			bool cancelled = false;
			while (!hasRights && !cancelled)
			{
				Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
				if (edition == null || edition.EditionType <= EditionTypes.Cloud_Multi)
				{
					string errorText = RentaZoResourceManager.Instance.GetString("MainWindow.OpenServerProject.WrongEdition");
					MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, errorText, RentaZo.Common.AppDefines.AppName);
					return false;
				}
				hasRights = hasRightsForOpeningServerProject(projectId, securityManager);
				if (hasRights)
				{
					return true;
				}
				string message = string.Format(RentaZoResourceManager.Instance.GetString("ManageLogins.ConfirmChangeLogin.Message"), serverAddress);
				if (MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, RentaZo.Common.AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					return false;
				}
				if (!ManageLoginsHelper.ChangeLogin(serverAddress))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Editions at or below Cloud_Multi never have the rights. The default security mode needs
		/// the global permission; the other mode also accepts an admin.
		/// </summary>
		private bool hasRightsForOpeningServerProject(Guid projectId, ISecurityManager securityManager)
		{
			Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
			if (edition == null || edition.EditionType <= EditionTypes.Cloud_Multi)
			{
				return false;
			}
			if (RentaZo.Common.AppDefines.ServerProjectAdminSecurityMode == RentaZo.Common.AppDefines.ServerProjectAdminSecurityModeEnum.Default)
			{
				if (!securityManager.HasGlobalPermission(projectId, Permissions.Permission1000))
				{
					return false;
				}
			}
			else if (!securityManager.HasGlobalPermissionOrAdmin(projectId, Permissions.Permission1000))
			{
				return false;
			}

			return true;
		}

		#region Server project

		private bool doImportPoject(ServerProjectImportParams importParams, ServerProjectCheckoutParams importOptions)
		{
			// A package checkout imports a handoff package; otherwise a local copy is checked out.
			if ( importOptions.CheckOutAsPackage ) {
				return doImportServerHandoffPackage( importParams , importOptions, mainWindow);
			} else {
				return doCheckoutServerProject(importParams, importOptions, false, mainWindow );
			}
		}

		/// <summary>
		/// Closes the current project and the dashboard, imports the server project into a new
		/// project document and makes it current. Returns whether a project ended up opened.
		/// </summary>
		private bool doCheckoutServerProject(ServerProjectImportParams importParams, ServerProjectCheckoutParams impOptions, bool setAsAuthoritativeLocalCopy, Form ownerForm) {
			if (!OnCloseProject()) { return false; }

			if (WindowManager.DashboardDocument != null)
			{
				WindowManager.OnCloseDocument(WindowManager.DashboardDocument, false);
			}
			ProjectDocument doc = new ProjectDocument();

			bool importWasSuccessful = doc.ImportServerProject(importParams, impOptions, ownerForm);
			if (importWasSuccessful)
			{
				CurrentProject = doc;
				// A project with no chosen target and exactly one target language gets that
				// language.
				if (CurrentProject.CurrentTargetLang == null && CurrentProject.TargetLangCodes.Count == 1)
				{
					CurrentProject.CurrentTargetLang = new Language(CurrentProject.TargetLangCodes[0]);
				}
				onInheritGlobalSettings();
				saveCurrentProject();
				CurrentProject.ConnectProject(false);

				CurrentProject.OnTranslationStatusChanged();
			}

			bool opened = false;
			// After OnCloseProject cleared the old project, only an imported one can be current
			// here; it is attached to the registry, shown and announced.
			if (CurrentProject != null)
			{
				ProjectAdminInfoBlock pa = CurrentProject.RefreshProjectAdminInfoBlock();
				if(setAsAuthoritativeLocalCopy){
					pa.AuthoritativeLocalCopy = true;
				}
				ProjectRegisty.Attach(pa);
				CurrentProject.projectRegAttachCalled = true;
				WindowManager.OnShowDocument(CurrentProject, true);
				onProjectOpened();
				opened = true;
			}

			bool cannotOpenProject = !opened;
			if (cannotOpenProject)
			{
				ShowDashboard();
			}
			AppLevelCommandHandler.UpdateCommandUI();

			if (CurrentProject != null && CurrentProject.IsLocalCopyProject)
			{
			    Form parentForm = ownerForm ?? Instance.mainWindow;
				// Dialogs still owned by the owner form delay onCheckoutFinished until they close;
				// with none it runs at once.
				if (parentForm.OwnedForms.Length > 0)
				{
					foreach (Form form in parentForm.OwnedForms)
					{
						form.FormClosed += ownedForm_FormClosedAfterProjectCheckout;
					}
				}
				else
				{
					onCheckoutFinished();
				}
			}



			return opened;
		}


		private bool doImportServerHandoffPackage( ServerProjectImportParams importParams, ServerProjectCheckoutParams importOptions, Form ownerForm) {
			if (!OnCloseProject()) { return false; }

			if (WindowManager.DashboardDocument != null)
			{
				WindowManager.OnCloseDocument(WindowManager.DashboardDocument, false);
			}
			ServerHandoffImportController controller 
				= new ServerHandoffImportController( 
						new ServerHandoffPackageImportParams( 
							importParams.ServerAddress, 
							importParams.ServerProjectInfo.Guid, 
							Path.Combine( importOptions.ProjectPath, importOptions.ProjectName ), 
							importOptions.ProjectName ), ownerForm );

			// The controller returns a non-empty string on success; an empty or null result shows
			// the dashboard.
			bool importWasSuccessful = !string.IsNullOrEmpty( controller.Execute( false ) );
			if (! importWasSuccessful )
			{
				ShowDashboard();
			}
			AppLevelCommandHandler.UpdateCommandUI();
			return importWasSuccessful;
		}

		void ownedForm_FormClosedAfterProjectCheckout(object sender, FormClosedEventArgs e)
		{
			Form form = sender as Form;
			// The handler removes itself and runs onCheckoutFinished when the owner reports
			// exactly one owned form as this one closes.
			form.FormClosed -= ownedForm_FormClosedAfterProjectCheckout;
			if (form.Owner!=null && form.Owner.OwnedForms.Length == 1) //one remained
			{
				onCheckoutFinished();
			}
		}

		private void onCheckoutFinished()
		{
			Document doc = (WindowManager.ActiveDocument as ProjectDocument ?? WindowManager.ActiveDocument);

			// Communication opens without taking the focus, when the server project enables it.
			if (CurrentProject.ProjectInfo.ServerProjectConnectInfo.EnableCommunication)
			{
				this.OpenCommunicationControl(false);
			}

			(doc as ProjectDocument)?.CheckSupportedMTLanguages();

			WindowManager.OnActivateDocument(doc);
		}


		/// <summary>
		/// Closes the project's documents and then the project itself, with tab 0 active and the
		/// project in its closing state. Each document closed copies the project's sync-on-close
		/// flag.
		/// </summary>
		private void closeProjectRelatedDocsAndProject()
		{
			MainTabCtrl.ActiveTabIndex = 0;

			CurrentProject.SetClosingState();

			int i = 0;

			Document doc = WindowManager.ActiveDocument;
			if (doc != null && !isProjectRelatedDocumentButNotProject(doc))
			{
				doc = null;
			}
			if (doc != null)
			{
				doc.NeedsSynchOnClose = CurrentProject.NeedsSynchOnClose;
				WindowManager.OnCloseDocument(doc, false);
			}

			// The index advances only past documents that are kept, since each close removes one
			// from the list: with [Project, T1, Dashboard, T2], T1 and T2 close and the loop ends
			// with i at 2.
			while (i < WindowManager.Documents.Count)
			{
				Document currDoc = WindowManager.Documents[i];
				if (isProjectRelatedDocumentButNotProject(currDoc))
				{
					currDoc.NeedsSynchOnClose = CurrentProject.NeedsSynchOnClose;
					this.safeCloseDocument( currDoc );
				}
				else
				{
					++i;
				}
			}

			CurrentProject.MTHandler.Reset();
			WindowManager.OnCloseDocument(CurrentProject, false);

			// Clearing CurrentProject raises ProjectChanged and sets the dashboard caption.
			CurrentProject = null;
			AppLevelCommandHandler.UpdateCommandUI();
		}

		private bool isProjectRelatedDocumentButNotProject(Document doc)
		{
			// A document counts when its type's mapping marks it as part of the project, except
			// the project document itself.
			return DocTypeManager.DocumentTypeMappingTable[doc.GetType()].IsDocPartOfProject && (doc != CurrentProject);
		}

		#endregion Server project

		#region Connect server project


		/// <summary>
		/// Throws when no edition is activated; otherwise it processes the worker, checking for
		/// existing local copies.
		/// </summary>
		public bool ConnectServerProjectWithResult(ConnectServerProjectWorker worker)
		{
			Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
			if (edition == null)
			{
				throw new NotActivatedException();
			}
			return connectServerProjectWithResultOnMainThread(worker, true);
		}

		public bool ConnectServerProjectWithResult(bool readOnlyCheckout = false, bool preSelectProjectFromDashboard =false)
		{
			Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
			if (edition == null)
			{
				throw new NotActivatedException();
			}
			#region Automatic preselect
			// With a server dashboard on the current thread's form and a server project selected,
			// the form opens with that project and the user's name preset; otherwise it opens
			// blank.
			if (preSelectProjectFromDashboard)
			{
				DashboardControl dashboard = DashboardRegistry.Instance.GetDashboard(ThreadParentFormHelper.CurrentThreadsParentForm);
				if (dashboard != null)
				{
					if (!Defines.IsMyComputerUrl(dashboard.ServerURL))
					{
						if (dashboard.ProjectListView.SelectedProjects.Any())
						{
							ProjectItemViewModel selectedProject = dashboard.ProjectListView.SelectedItems.First();
							if (!String.IsNullOrEmpty(selectedProject.ServerAddress))
							{
								string serverName = ClientSessionManager.Instance.GetUserName(selectedProject.ServerAddress);
								ConnectServerProjectFormParams csPparams = new ConnectServerProjectFormParams( selectedProject.ServerAddress, selectedProject.Id, serverName , readOnlyCheckout);
								return checkoutServerProjectWithGUI(csPparams,true);
							}
						}
					}
				}
			}
			#endregion Automatic preselect

			return checkoutServerProjectWithGUI(new ConnectServerProjectFormParams(readOnlyCheckout),true);
		}

		public bool ConnectServerProjectWithResult(ConnectServerProjectFormParams checkoutParams, bool checkExistingLocalCopies = true)
		{
			return checkoutServerProjectWithGUI(checkoutParams, checkExistingLocalCopies);
		}

		private bool checkoutServerProjectWithGUI(ConnectServerProjectFormParams checkoutParams, bool checkExisting)
		{
			// PreSelect runs only when the parameters are configured for it; after OK the form's
			// worker is processed on the main thread.
			using (ConnectServerProjectForm connectServerProjectForm = new ConnectServerProjectForm(checkoutParams, ReservedLoginRegistry.Instance))
			{
				if (checkoutParams.IsPreselectConfigured)
				{
					connectServerProjectForm.PreSelect(checkoutParams);
				}

				connectServerProjectForm.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm);
				if (connectServerProjectForm.DialogResult == System.Windows.Forms.DialogResult.OK)
				{
					return connectServerProjectWithResultOnMainThread(connectServerProjectForm.Worker, checkExisting);
				}
			}
			return false;
		}

		private bool connectServerProjectWithResultOnMainThread(ConnectServerProjectWorker connectServerProjectWorker, bool checkExisting)
		{
			// On the main thread the real result is returned; from another thread the work is
			// queued on the main window and true is returned at once.
			if (!mainWindow.InvokeRequired)
			{
				return connectServerProjectWithResult(connectServerProjectWorker, checkExisting);
			}
			MainWindowManager.Instance.TryExecuteAsyncInMainWindow(
				() => { connectServerProjectWithResult(connectServerProjectWorker,checkExisting); }, 
				synchronousWaitSupported:true, logExistingModalForms:false
			);
			return true;
		}

		/// <summary>
		/// Closes the current project, then either opens the chosen existing copy or checks out a
		/// new one. The CAL license is given back when the import fails, and true is returned past
		/// the activation check.
		/// </summary>
		private bool connectServerProjectWithResult(ConnectServerProjectWorker worker, bool checkForExisting)
		{

			if (ActivationChecker.NeedsActivation())
			{
				return false;
			}

			OnCloseProject();

			if (worker.OpenExistingLocalCopy)
			{
				return OpenProjectWithResult(worker.ExistingLocalCopyProjectFilePath);
			}
			else
			{
				ServerProjectCheckoutParams importOptions = worker.ServerProjectCheckoutParams;
				importOptions.ReadOnlyCheckOut = worker.ReadOnlyCheckOut;
				bool checkOut = true;
				// Only writable checkouts are checked for existing copies; Cancel stops, and
				// OpenExisting has already opened that copy, so no checkout follows.
				if (checkForExisting && !worker.ReadOnlyCheckOut)
				{ 
					ExistingLocalCopyOptions result = CheckExistingLocalCopyProjects(worker);

					if (result == ExistingLocalCopyOptions.Cancel)
					{
						return false;
					}

					checkOut = result == ExistingLocalCopyOptions.CheckoutNew_NoProjectExists ||
										 result == ExistingLocalCopyOptions.CheckoutNew_ProjectExistsButUserWantsCheckout;
				}

				if (checkOut == true)
				{
					bool success = doImportPoject(worker.ServerProjectImportParams, importOptions);
					if (!success)
					{
						ClientCALManager.Instance.ReturnProjectCALLicenseIfHadAny();
					}
				}
			}
			return true;
		}

		

		/// <summary>
		/// Checks out a new authoritative local copy without the connect dialog, unless an existing
		/// copy is chosen or the versions do not match.
		/// </summary>
		public void ConnectServerProject(string serverUrl, Guid serverProjectGuid, bool readOnlyCheckOut=false)
		{
			if (ActivationChecker.NeedsActivation())
			{
				return;
			}

			ExistingLocalCopyOptions result = CheckExistingLocalCopyProjects(serverUrl, serverProjectGuid, ClientSessionManager.Instance.GetUserName(serverUrl), false);

			if (result != ExistingLocalCopyOptions.CheckoutNew_NoProjectExists &&
				result != ExistingLocalCopyOptions.CheckoutNew_ProjectExistsButUserWantsCheckout)
			{
				return;
			}

			//Prepare params
			ServerProjectImportParams importParams = LocalCopyHelper.DownloadProjectImportParams(serverUrl, serverProjectGuid);

			ServerProjectInfo serverProjectInfo = importParams.ServerProjectInfo;

			if (!ConnectServerProjectWorker.VersionsAreOk(null, serverUrl, serverProjectInfo))
			{
				return;
			}

			ServerProjectCheckoutParams importOptions = new ServerProjectCheckoutParams();
			if (!readOnlyCheckOut)
			{
				// Writable copies are named "Project - user" and read-only ones "Project".
				importOptions.ProjectName = String.Format("{0} - {1}", serverProjectInfo.Name, ClientSessionManager.Instance.GetUserName(serverUrl));
			}
			else
			{
				importOptions.ProjectName = String.Format("{0}", serverProjectInfo.Name);
			}
			ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(serverUrl);
			importOptions.UserName = ClientSessionManager.Instance.GetUserName(serverUrl);
			importOptions.Creator = new RentaZo.Project.LogicAndData.LocalCopyCreator(serverInfo);
			importOptions.ReadOnlyCheckOut = readOnlyCheckOut;

			string baseProjectPath = Path.Combine(UserApplicationData.Instance.ProjectsPath, importOptions.ProjectName);

			int sequence = 2;
			// The name gets a counter until its folder is free: with "Docs - u1" taken, "Docs -
			// u1_2", then "_3". The loop only picks the name; the options carry it.
			while (Directory.Exists(baseProjectPath))
			{
				if (!readOnlyCheckOut)
				{
					importOptions.ProjectName = string.Format("{0} - {1}_{2}", serverProjectInfo.Name, ClientSessionManager.Instance.GetUserName(serverUrl), sequence.ToString());
				}
				else
				{
					importOptions.ProjectName = string.Format("{0}_{1}", serverProjectInfo.Name, sequence.ToString());
				}
				baseProjectPath = Path.Combine(UserApplicationData.Instance.ProjectsPath, importOptions.ProjectName);

				sequence++;
			}


			// Runs on the main window's thread with no owner form, so onCheckoutFinished waits on
			// the main window's owned forms.
			MainWindowManager.Instance.TryExecuteAsyncInMainWindow(()=> doCheckoutServerProject(importParams, importOptions, setAsAuthoritativeLocalCopy:true, ownerForm:null), synchronousWaitSupported: true, logExistingModalForms: false );
		}


		/// <summary>
		/// Checks out a writable local copy named after the server project under the projects
		/// folder, with no dialog and no existing-copy check; the result is not returned.
		/// </summary>
		public void AutomaticCheckOutCopy(string serverAddress, Guid projectGuid)
		{
			ServerProjectImportParams importParams = null;
			ServerProjectCheckoutParams importOptions = null;
			importParams = LocalCopyHelper.DownloadProjectImportParams(serverAddress, projectGuid);
			importOptions = new ServerProjectCheckoutParams()
			{
				ProjectName = importParams.ServerProjectInfo.Name,
				ProjectGuid = projectGuid,
				CheckOutAsPackage = false,
				UserName = ClientSessionManager.Instance.GetUserName(serverAddress),
				ReadOnlyCheckOut = false,
				ProjectPath = Path.Combine(UserApplicationData.Instance.ProjectsPath, importParams.ServerProjectInfo.Name)
			};

			doImportPoject(importParams, importOptions);
		}


		public ExistingLocalCopyOptions CheckExistingLocalCopyProjects(ConnectServerProjectWorker worker)
		{
			ServerProjectImportParams importParams = worker.ServerProjectImportParams;
			string userName = ClientSessionManager.Instance.GetUserName(worker.ServerName);

			// Passes the worker's package flag, so package checkouts are matched against handoff
			// package copies.
			return CheckExistingLocalCopyProjects(worker.ServerName, importParams.ServerProjectInfo.Guid, userName, worker.ServerProjectCheckoutParams.CheckOutAsPackage);
		}

		/// <summary>
		/// Finds the user's earlier copies of the server project: for local copies by server name,
		/// project GUID and creator; for packages by project type, server URL, master project GUID
		/// and creator.
		/// </summary>
		public ExistingLocalCopyOptions CheckExistingLocalCopyProjects(string serverUrl, Guid serverProjectGuid, string userName, bool checkOutAsPackage)
		{
			List<ProjectAdminInfoBlock> existingLocalCopyProjectsFound = new List<ProjectAdminInfoBlock>();

			if (!checkOutAsPackage)
			{
				foreach (ProjectAdminInfoBlock cProjectInfo in ProjectRegisty.projectList)
				{
					if (cProjectInfo.LocalCopyInfo != null &&
						cProjectInfo.LocalCopyInfo.ServerName == serverUrl &&
						cProjectInfo.LocalCopyInfo.ServerProjectGuid == serverProjectGuid &&
						cProjectInfo.CoreInfo.CreatedBy == userName)
					{
						existingLocalCopyProjectsFound.Add(cProjectInfo);
					}
				}
			}
			else
			{
				foreach (ProjectAdminInfoBlock cProjectInfo in ProjectRegisty.projectList)
				{
					if (cProjectInfo.CoreInfo.Type == ProjectType.HandoffPackageLocalCopy
						&& cProjectInfo.CoreInfo.ServerURL == serverUrl
						&& cProjectInfo.CoreInfo.MasterProjectGuid == serverProjectGuid
						&& cProjectInfo.CoreInfo.CreatedBy == userName)
					{
						existingLocalCopyProjectsFound.Add(cProjectInfo);
					}
				}
			}

			ProjectAdminInfoBlock selectedProject = null;

			// One copy asks to open it or check out a new one; opening it here returns
			// OpenExisting, or Cancel when the open fails.
			if (existingLocalCopyProjectsFound.Count == 1)
			{
				using (OpenExistingLocalCopyForm openForm = new OpenExistingLocalCopyForm())
				{
					if (openForm.ShowDialog(existingLocalCopyProjectsFound[0]) != DialogResult.OK)
					{
						return ExistingLocalCopyOptions.Cancel;
					}

					if (!openForm.CheckoutNew)
					{
						selectedProject = existingLocalCopyProjectsFound[0];
						string projectFilePath = ProjectDocument.GetProjectFilePath(selectedProject.ProjectFolderFullPath);
						if (!OpenProjectWithResult(projectFilePath))
						{
							return ExistingLocalCopyOptions.Cancel;
						}

						return ExistingLocalCopyOptions.OpenExisting;
					}
				}

				return ExistingLocalCopyOptions.CheckoutNew_ProjectExistsButUserWantsCheckout;
			}

			else if (existingLocalCopyProjectsFound.Count > 1)
			{
				// Several copies let the user choose one to open or check out a new one.
				using (OpenExistingLocalCopyChooseForm chooseForm = new OpenExistingLocalCopyChooseForm())
				{
					if (chooseForm.ShowDialog(existingLocalCopyProjectsFound) != DialogResult.OK)
					{
						return ExistingLocalCopyOptions.Cancel;
					}

					if (!chooseForm.CheckoutNew)
					{
						selectedProject = chooseForm.ProjectToUpdate;
						string projectFilePath = ProjectDocument.GetProjectFilePath(selectedProject.ProjectFolderFullPath);
						if (!OpenProjectWithResult(projectFilePath))
						{
							return ExistingLocalCopyOptions.Cancel;
						}

						return ExistingLocalCopyOptions.OpenExisting;
					}
				}

				return ExistingLocalCopyOptions.CheckoutNew_ProjectExistsButUserWantsCheckout;
			}
			else
			{
				return ExistingLocalCopyOptions.CheckoutNew_NoProjectExists;
			}
		}

		#endregion Connect server project

		public void UpdateCommandUI()
		{
			// Refreshes the status bar and recent lists; the server selector shows only while a
			// project is open, and the jobs label is added the first time it is missing.
			updateStatusBar();
			this.UpdateRecentFilesCommandUI();
			ServerSelectorRibbon.IsVisible = CurrentProject != null;
			if (statusStripItemJobsSummary != null 
				&& !statusStrip.Items.Contains(statusStripItemJobsSummary)) {
				statusStrip.Items.Add(statusStripItemJobsSummary);
			}
		}

		public void SaveProject(ProjectDocument document)
		{
			// Saves the given project into its own folder.
			WindowManager.OnSaveDocument(document, document.ProjectDirectory);
		}


		/// <summary>
		/// Rebuilds the status strip inside one suspended layout: all items are hidden except the
		/// jobs summary and the mailbox, then the project's and the active document's items are
		/// added if missing and shown when they have text or an image.
		/// </summary>
		private void updateStatusBar()
		{
			statusStrip.SuspendLayout();

			foreach( ToolStripItem toolStripItem in statusStrip.Items ) {
				if( toolStripItem != statusStripItemJobsSummary && toolStripItem != statusStripItemMailBox )
					toolStripItem.Visible = false;
			}

			// The mailbox is shown only when there are unread messages and at least one new one.
			if( MailBox.Instance.UnreadMessageCount > 0 && MailBox.Instance.IsAnyNewMessage )
				showMailBoxOnStatusStrip();

			if( CurrentProject != null ) {
				foreach( ToolStripItem cItem in CurrentProject.StatusStripItems ) {
					if( String.IsNullOrEmpty( cItem.Text ) && cItem.Image == null ) {
						cItem.Visible = false;
					}
					else {
						cItem.Visible = true;
					}

					if( !statusStrip.Items.Contains( cItem ) ) {
						statusStrip.Items.Add( cItem );
					}
				}

				if( WindowManager.ActiveDocument is TranslationDocument ) {
					// Tells the project whether a translation document is active, for its status
					// bar update just below.
					CurrentProject.TranslationDocActive = true;
				}
				else {
					CurrentProject.TranslationDocActive = false;
				}

				if( CurrentProject.DocumentControl != null ) {
					CurrentProject.DocumentControl.updateUiStatusbar();
				}
			}
            
			if( WindowManager.ActiveDocument != null && !( WindowManager.ActiveDocument is ProjectDocument ) ) {
				foreach( ToolStripItem cItem in WindowManager.ActiveDocument.StatusStripItems ) {
					if( String.IsNullOrEmpty( cItem.Text ) && cItem.Image == null ) {
						cItem.Visible = false;
					}
					else if( !DashboardStatusBarHandler.Instance.StatusBarItems.Contains( cItem ) ) {
						cItem.Visible = true;
					}

					if( !statusStrip.Items.Contains( cItem ) ) {
						statusStrip.Items.Add( cItem );
					}
				}
			}

			statusStrip.ResumeLayout();
		}

		#endregion

		/// <summary>
		/// Passed by the dashboard to OnDashboardAction: the dashboard to close or show again, the
		/// action, and for OpenRecent the project path in Param.
		/// </summary>
		public class DashboardResult
		{
			public DashboardDocument DashboardDocument;
			public ActionTypes ActionType;
			public string Param;

			public DashboardResult(DashboardDocument doc)
			{
				DashboardDocument = doc;
			}

			/// <summary>
			/// OnDashboardAction handles these four values and throws ArgumentException for any
			/// other.
			/// </summary>
			public enum ActionTypes
			{
				OpenRecent = 0,
				NewProject = 1,
				OpenProject = 2,
				CheckoutServer = 3,
			}
		}
	}
}
