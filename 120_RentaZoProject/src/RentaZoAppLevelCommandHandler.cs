/*
 * Registers the application-wide commands (exit, save, options, activation, help, recent projects,
 * Zen mode and others) in a binding table keyed by command id, each bound to a private handler.
 * The commands are then dispatched through a dispatcher that wraps this handler. UpdateCommandUI
 * recomputes the enabled, hidden and checked states from the active document, the open project,
 * the strongest licensed client edition and the deployment mode. It ends by synchronously running
 * the client application's own UI update on the main window's thread. Most handlers return true;
 * the rest pass on the result of a ClientApplication call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Windows.Forms;
using Microsoft.Win32;
using Bridarix.Utils;
using Bridarix.Utils.GUI.Proxy;
using Bridarix.Utils.Net.Proxy;
using RentaZo.Activator.Common;
using RentaZo.ActivatorGUI;
using RentaZo.ActivatorGUI.ActivationWizard;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls._AppFx_.Command;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.CommonControls;
using RentaZo.Controls.Diagnostics;
using RentaZo.Controls.Grids;
using RentaZo.Controls.ResFx;
using RentaZo.Licensing.Common;
using RentaZo.MonolingualReview;
using RentaZo.Project.Dialogs;
using RentaZo.Project.ImageLocalization;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ProjectTemplate;
using RentaZo.Project.ServerProject;
using RentaZo.Project.Services;
using RentaZo.Project.TabDocuments.SegmentInfoListing;
using RentaZo.Project.Telemetry;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.TEX;
using RentaZo.Termbase.GUI.DirectEdit;
using RentaZo.Translation;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using ManageProjectsForm=RentaZo.Project.ManageProjects.ManageProjectsForm;
using DirectEditOpenParam = RentaZo.TranslationMemory.DirectEditOpenParam;

namespace RentaZo.Project
{
	/// <summary>
	/// Top-level command handler with no child command controls. It owns its own binding table and
	/// dispatcher, and its handlers act on the ClientApplication and MainWindowManager singletons
	/// rather than on state of their own.
	/// </summary>
	public class RentaZoAppLevelCommandHandler : ICommandHandler
	{
		/// <summary>
		/// Opened with Process.Start by onGuidesAndVideos; webinarsUrl below is opened the same way
		/// by onRecordedWebinars.
		/// </summary>
		private static readonly string			guidesUrl = @"https://www.vendor.example/learn/guides-and-videos/translators";
		private static readonly string			webinarsUrl = @"https://www.vendor.example/learn/webinars/recorded-webinars";

		private readonly CommandDispatcher		commandDispatcher;
		private readonly Form					mainWindow;
		private readonly IRentazoTelemetryLogger	telemetryLogger;
		/// <summary>
		/// Initialised at declaration, so the table already exists when the constructor calls
		/// initCommandTable.
		/// </summary>
		private readonly CommandBindingTable	commandBindingTable = new CommandBindingTable();

		public RentaZoAppLevelCommandHandler(Form mainWindow, IRentazoTelemetryLogger telemetryLogger)
		{
			this.mainWindow = mainWindow;

			// The dispatcher is built before the table is filled; this instance is handed to it as
			// the command handler.
			this.commandDispatcher = new CommandDispatcher(this);

			initCommandTable();

			// Assigned after initCommandTable; that is harmless because registration only stores
			// delegates, and the handlers that use the logger run later.
			this.telemetryLogger = telemetryLogger;
		}

		public CommandBindingTable CommandBindingTable
		{
			get	{ return this.commandBindingTable; }
		}

		/// <summary>
		/// An empty array means dispatch has no child controls to descend into from this handler.
		/// </summary>
		public IEnumerable<CommandControl> GetActiveChildren()
		{
			return new CommandControl[0];
		}

		public CommandDispatcher CommandDispatcher
		{
			get { return commandDispatcher; }
		}

		/// <summary>
		/// Each call stores a binding under its id through the table indexer, so registering an id
		/// twice replaces the earlier binding. CheckoutServerProject and ConnectServerProject share
		/// one handler. The options-with-page command uses a literal id string rather than an
		/// AppCommands constant. ImportProject, OpenRecent and Zen get bindings with a null
		/// handler, so UpdateCommandUI can still address OpenRecent's binding. The last four
		/// entries pass false explicitly, which equals the default.
		/// </summary>
		protected void initCommandTable()
		{
			addCommand(AppCommands.Exit, onExit);
			addCommand(AppCommands.CheckoutServerProject, onCheckoutServerProject);
			addCommand(AppCommands.Close, onClose);
			addCommand(AppCommands.Save, onSave);
			addCommand(AppCommands.SaveAll, onSaveAll);
			addCommand(AppCommands.OpenProject, onOpenProject);
			addCommand(AppCommands.ManageProjects, onManageProjects);
			addCommand(AppCommands.Options, onOptions);
			addCommandWithParam("onOptionsWithPageParam", onOptionsWithPageParam);
			addCommand(AppCommands.ServerAdministrator, onServerAdministrator);
			addCommand(AppCommands.RefreshLicense, onRefreshLicense);
			addCommand(AppCommands.Activation, onActivation);
			addCommand(AppCommands.ServerActivation, onServerActivation);
			addCommand(AppCommands.ChangeSerial, onChangeSerial);
			addCommand(AppCommands.ActivationWizard, onActivationWizard);
			addCommand(AppCommands.StartupWizard, onStartupWizard);
			addCommand(AppCommands.CheckForUpdates, onCheckForUpdates);
			addCommand(AppCommands.ProxySettings, onProxySettings);
			addCommand(AppCommands.HelpPressed, onHelpPressed);
			addCommand(AppCommands.GuidesAndVideos, onGuidesAndVideos);
			addCommand(AppCommands.Recent1, onRecent1);
			addCommand(AppCommands.Recent2, onRecent2);
			addCommand(AppCommands.Recent3, onRecent3);
			addCommand(AppCommands.Recent4, onRecent4);
			addCommand(AppCommands.Recent5, onRecent5);
			addCommandWithoutHandler(AppCommands.ImportProject);
			addCommand(AppCommands.Communication, onCommunication);
			addCommand(AppCommands.ConnectServerProject, onCheckoutServerProject);
			addCommandWithParam(AppCommands.TMDirectEdit, onTMDirectEdit);
			addCommandWithoutHandler(AppCommands.OpenRecent);
			addCommand(AppCommands.DoNotPressThisButton, onDoNotPressThisButton);
			addCommandWithoutHandler(AppCommands.Zen);
			addCommand(AppCommands.GoZen, onGoZen);
			addCommand(AppCommands.MostlySilent, onMostlySilent);
			addCommand(AppCommands.About, onAbout);
			addCommand(AppCommands.ShowResourceCenter, onShowResourceCenter);
			addCommand(AppCommands.ShowJobsForm, onShowJobsForm);
			addCommand(AppCommands.ShowCorpusIndexingForm, onShowCorpusIndexingForm);
			addCommandWithParam(AppCommands.SelectServer, onSelectServer);
			addCommand(AppCommands.GetLatestAllResources, onGetLatestAllResources);
			addCommand(AppCommands.PinTemplate, onPinTemplate);
			addCommand(AppCommands.RecordedWebinars, onRecordedWebinars);
			addCommand(AppCommands.ManagePinnedTemplates, onManagePinnedTemplates, false);
			addCommand(AppCommands.CustomizeSymbolShortcuts, onCustomizeSymbolShortcuts, false);
			addCommand(AppCommands.CustomizeRibbon, onCustomizeRibbon, false);
			addCommand(AppCommands.ToggleInvertedColorScheme, OnToggleInvertedColorScheme, false);

		}

		public void UpdateCommandUI()
		{
			// A global switch can suppress every UI refresh; in that case not even the client
			// application's update at the end runs.
			if (!GuiPerformanceHelper.AllowCommandUpdateInRentaZoApp)
				return;

			Document __activeDocument = MainWindowManager.Instance.ActiveDocument;
			ProjectDocument __projectDocument = ClientApplication.Instance.CurrentProjectDocument;
			// True only when a project is open and the active document is something other than the
			// project home. For example, a translation document with a project loaded enables
			// Save, while the project document itself disables it.
			bool __hasFocusDocument = (__activeDocument != null) && (__projectDocument != null) && !(__activeDocument is ProjectDocument);

			// File
			commandBindingTable[AppCommands.Save].IsEnabled = __hasFocusDocument;

			// Tools
			commandBindingTable[AppCommands.ChangeSerial].IsEnabled = ActivationHandler.IsSerialStored();
			// Compares the strongest client edition by enum order: only editions ordered above
			// Multiterm reveal ServerAdministrator, and a null edition hides it.
			var __strongestServerEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client));
			bool serverCalIsInstalled = __strongestServerEdition != null && __strongestServerEdition.EditionType > Edition.EditionTypes.Multiterm;
			commandBindingTable[AppCommands.ServerAdministrator].IsHidden = !serverCalIsInstalled;

			if (__activeDocument != null)
			{
				// Close is disabled for the project home and the dashboard, and whenever no
				// document is active.
				if ((__activeDocument is ProjectDocument) || (MainWindowManager.Instance.ActiveDocument is DashboardDocument))
					CommandBindingTable[AppCommands.Close].IsEnabled = false;
				else
					CommandBindingTable[AppCommands.Close].IsEnabled = true;
			}
			else
				CommandBindingTable[AppCommands.Close].IsEnabled = false;

			if (__projectDocument == null)
				CommandBindingTable[AppCommands.SaveAll].IsEnabled = false;
			else
				CommandBindingTable[AppCommands.SaveAll].IsEnabled = true;

			// Status bars of the active document's control are refreshed on every UI update.
			if ((__activeDocument != null) && (__activeDocument.DocumentControl != null))
				__activeDocument.DocumentControl.UpdateStatusBars();

			if (commandBindingTable[AppCommands.Find] != null)
			{
				// Find is enabled for project, searchable and term base direct-edit documents; the
				// surrounding null check covers a table that holds no Find binding.
				commandBindingTable[AppCommands.Find].IsEnabled = (__activeDocument is ProjectDocument) ||
					(__activeDocument is ISearchable) || (__activeDocument is TBDirectEditDocument);
			}

			if (commandBindingTable[AppCommands.Find] != null)
			{
				// Replace is enabled for project documents, for term base direct-edit documents,
				// and for replaceable documents only while a monolingual or bilingual document is
				// in edit mode.
				commandBindingTable[AppCommands.Replace].IsEnabled = ((__activeDocument is ProjectDocument) ||
					((__activeDocument is IReplaceable) &&
						((((__activeDocument as MonoLingDocument)?.EditMode == true)) || ((__activeDocument as BiLingDocument)?.EditMode == true))) ||
					(__activeDocument is TBDirectEditDocument));
			}

			// Runs after the ChangeSerial assignment above, so in multi-user mode these licensing
			// and update commands stay disabled whatever the earlier result was.
			if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser)
			{
				commandBindingTable[AppCommands.CheckForUpdates].IsEnabled = false;
				commandBindingTable[AppCommands.Activation].IsEnabled = false;
				commandBindingTable[AppCommands.ActivationWizard].IsEnabled = false;
				commandBindingTable[AppCommands.ChangeSerial].IsEnabled = false;
			}

			// GoZen needs an initialised Zen manager, and its check mark mirrors
			// ZenManager.Enabled. MostlySilent additionally requires Zen to be enabled.
			commandBindingTable[AppCommands.GoZen].IsEnabled = (ZenManager.Instance != null) && (ZenManager.Initialized);
			commandBindingTable[AppCommands.GoZen].IsChecked = ZenManager.Enabled;
			commandBindingTable[AppCommands.MostlySilent].IsEnabled = (ZenManager.Initialized) && (ZenManager.Enabled);
			commandBindingTable[AppCommands.MostlySilent].IsChecked = ZenManager.Silent;

			// Communication requires an open project whose server connection info exists and has
			// communication enabled.
			commandBindingTable[AppCommands.Communication].IsEnabled = ClientApplication.Instance.CurrentProjectDocument != null &&
				ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.ServerProjectConnectInfo != null &&
				ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.ServerProjectConnectInfo.EnableCommunication;

			// OpenRecent is disabled when no client edition is found or the strongest one is
			// ordered below Freelance.
			if (__strongestServerEdition == null || __strongestServerEdition.EditionType < Edition.EditionTypes.Freelance)
				ClientApplication.Instance.AppLevelCommandHandler.CommandBindingTable[AppCommands.OpenRecent].IsEnabled = false;

			// SyncInvoke marshals to the main window's thread and waits, so the client
			// application's own refresh finishes before this method returns.
			InvokeHelper.SyncInvoke(mainWindow, ClientApplication.Instance.UpdateCommandUI);
		}

		/// <summary>
		/// dispatchAlways is stored on the binding; only the last four registrations spell it out,
		/// all as false.
		/// </summary>
		private void addCommand(string id, CommandBinding.CommandHandler commandHandler, bool dispatchAlways = false)
		{
			CommandBindingTable[id] = new CommandBinding(id, commandHandler, dispatchAlways);
		}

		/// <summary>
		/// Parameterised handlers always get dispatchAlways false.
		/// </summary>
		private void addCommandWithParam(string id, CommandBinding.CommandHandlerWithParam commandHandler)
		{
			CommandBindingTable[id] = new CommandBinding(id, commandHandler, false);
		}

		private void addCommandWithoutHandler(string id)
		{
			addCommand(id, null);
		}

		private bool onExit()
		{
			// Closes the application's main form rather than the form this handler was built with.
			ThreadParentFormHelper.ApplicationMainForm.Close();

			return true;
		}

		private bool onCheckoutServerProject()
		{
			return ClientApplication.Instance.ConnectServerProjectWithResult(false, true);
		}

		private bool onClose()
		{
			return ClientApplication.Instance.OnCloseDocument();
		}

		private bool onSave()
		{
			MainWindowManager webClientAppContext = MainWindowManager.Instance;

			// Saves the active document into the current project's directory only when both exist;
			// otherwise nothing happens, but the command still reports true.
			if (webClientAppContext.ActiveDocument != null && ClientApplication.Instance.CurrentProjectDocument != null)
				webClientAppContext.OnSaveDocument(webClientAppContext.ActiveDocument,
					ClientApplication.Instance.CurrentProjectDocument.ProjectDirectory);

			return true;
		}

		private bool onSaveAll()
		{
			return ClientApplication.Instance.OnSaveAll();
		}

		private bool onOpenProject()
		{
			// The project is opened with a null argument. If that does not succeed and no project
			// is open afterwards, the dashboard is shown as a fallback.
			if (!ClientApplication.Instance.OpenProjectWithResult(null) && (ClientApplication.Instance.CurrentProjectDocument == null))
				ClientApplication.Instance.ShowDashboard();

			return true;
		}

		private bool onManageProjects()
		{
			ManageProjectsForm.CreateAndShowOnOwnThread();

			return true;
		}

		private bool onOptions()
		{
			if (MainWindowManager.Instance.ActiveDocument is TranslationDocument)
			{
				// The callback reads the active document again when it is invoked. If the user has
				// switched to a document that is not a translation control, the null-conditional
				// cast makes it do nothing.
				GlobalSettingsForm.CreateAndShowOnOwnThread("", "", "", () =>
				{
					(MainWindowManager.Instance.ActiveDocument?.DocumentControl as TranslationControl)?.DoScanSegment();
				});
			}
			else
			{
				GlobalSettingsForm.CreateAndShowOnOwnThread("", "", "", null);
			}
			return true;
		}

		private bool onOptionsWithPageParam(object param)
		{
			// A null or non-string parameter opens nothing, yet the command still reports true.
			string pageName = param as string;
			if (pageName != null)
				GlobalSettingsForm.CreateAndShowOnOwnThread(pageName, "", "", null);
			return true;
		}

		private bool onServerAdministrator()
		{
			return ClientApplication.Instance.OnServerAdministrator();
		}

		private bool onRefreshLicense()
		{
			// In Undefined deployment mode there is no license server to refresh against, so the
			// handler returns immediately.
			if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.Undefined)
				return true;

			bool refreshResultSuccess;
			LicenseRequestRejectionReason? rejectionReason;

			// Refreshes against the CAL manager's server URL with the current thread's parent form
			// as owner. The results go to the out variables.
			CALActivationForm.RefreshLicense((IWin32Window)ThreadParentFormHelper.CurrentThreadsParentForm,
				new CALActivationForm.RefreshLicenseParams(ClientCALManager.Instance.ServerUrl, true), out rejectionReason, out refreshResultSuccess);

			return true;
		}

		private bool onActivation()
		{
			if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser)
				return true;

			using (var activationForm = new RentaZoActivationForm(false))
			{
				activationForm.ShowDialog();

				// The activation form can request a serial change; it is dispatched only after the
				// dialog closes, through the current window's command manager.
				if (activationForm.ShowChangeSerialAfterClose)
					CommandManager.Instance.CurrentWindowCommandManager.DispatchCommand(AppCommands.ChangeSerial, null);
			}

			return true;
		}

		private bool onServerActivation()
		{
			RegistryKey serverRegKey = null;
			try
			{
				// Opens the server application's registry key read-only; its InstallPath value is
				// combined with the activator executable name below.
				serverRegKey = RegistryHelper.OpenSoftwareBridarix(AppDefines.ServerAppDirName, false);

				using (var activatorProcess = new Process
				{
					StartInfo = new ProcessStartInfo(Path.Combine((string)serverRegKey.GetValue("InstallPath"), "RentaZoServerActivator.exe"))
					{
						UseShellExecute = false
					}
				})
				{
					// Disposing the Process object only releases the handle; the started activator
					// keeps running.
					activatorProcess.Start();
				}
			}
			catch
			{
				MessageBox.Show(mainWindow, RentaZoResourceManager.Instance.GetString("Server.ServerActivation.ErrorText"),
					AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				// Closes the key only if it was opened; an exception before the assignment leaves
				// it null.
				serverRegKey?.Close();
			}

			return true;
		}

		private bool onChangeSerial()
		{
			if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser)
				return true;

			// Site licensing shows the basic-mode wizard instead of the change-serial one. Either
			// way the licence state is refreshed afterwards.
			if (!Activator.Activator.IsSiteLicensing())
			{
				using (var activationForm = ActivationWizardForm.CreateForChangeSerial())
				{
					activationForm.ShowDialog(mainWindow);
				}
			}
			else
			{
				using (var activationForm = ActivationWizardForm.CreateForBasicMode())
				{
					activationForm.ShowDialog(mainWindow);
				}
			}

			MainWindowManager.Instance.OnLicensesUpdated();

			return true;
		}

		private bool onActivationWizard()
		{
			if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser)
				return true;

			using (var wizardForm = ActivationWizardForm.CreateForBasicMode())
			{
				wizardForm.ShowDialog(mainWindow);
				// Called inside the using block, after the modal wizard has closed but before it
				// is disposed.
				MainWindowManager.Instance.OnLicensesUpdated();
			}

			return true;
		}

		private bool onStartupWizard()
		{
			using (var wizardForm = new StartupWizardForm())
			{
				wizardForm.ShowDialog(mainWindow);
			}

			return true;
		}

		private bool onCheckForUpdates()
		{
			if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser)
				return true;

			using (var form = new AutoUpdateForm())
			{
				form.ShowDialog();
			}

			return true;
		}

		private bool onProxySettings()
		{
			// Help requests from the form are routed to HelpHelper.ShowHelp.
			using (var form = new ProxySettingsForm(HelpHelper.ShowHelp))
			{
				form.Owner = mainWindow.FindForm();
				form.ProxySettings = ProxySettingsProvider.GetCurrentSettings();

				// Settings are written back only on OK; cancelling leaves the current proxy
				// settings untouched.
				if (form.ShowDialog() == DialogResult.OK)
					ProxySettingsProvider.SetCurrentSettings(form.ProxySettings);
			}

			return true;
		}

		private bool onHelpPressed()
		{
			var windowManager = MainWindowManager.Instance;

			// The current thread's parent form is checked first, so a form such as Manage Projects
			// wins over the active document behind it.
			IParentForm currentForm = ThreadParentFormHelper.CurrentThreadsParentForm;
			if (currentForm is ParentForm)
			{
				var formHelpPage = GetHelpPage(currentForm.AsForm());

				if (formHelpPage != null)
				{
					HelpHelper.ShowHelp(formHelpPage);
					return true;
				}
			}

			var helpPage = GetHelpPage(windowManager.ActiveDocument);

			if (helpPage != null)
			{
				HelpHelper.ShowHelp(helpPage);
			}
			else
			{
				// With no specific page for the form or document, a generic web help topic is
				// shown.
				HelpHelper.ShowWebHelp(string.Empty, "Workspace");
			}

			return true;
		}

		/// <summary>
		/// Returns null for any form without a mapped page, which makes onHelpPressed fall back to
		/// the active document.
		/// </summary>
		private string GetHelpPage(Form form)
		{
			string helpPage;
			switch (form)
			{
				case ManageOnlineProjectForm _:
					helpPage = "rentaZo-online-project.html";
					break;
				case ManageProjectsForm _:
					helpPage = "Manage-projects.html";
					break;
				default:
					helpPage = null;
					break;
			}
			return helpPage;
		}

		/// <summary>
		/// Type patterns are tested from top to bottom and the first match wins, so a derived
		/// document type must appear before any base type it shares with a later case. A null
		/// document reaches the default case and returns null.
		/// </summary>
		private string GetHelpPage(Document document)
		{
			string helpPage;
			switch (document)
			{
				case ProjectDocument _:
					helpPage = "Project-home.html";
					break;
				case ServerProjectDocument _:
					helpPage = "rentaZo_online_project.html";
					break;
				case TranslationDocument _:
					helpPage = "translation-editor.html";
					break;
				case FindReplaceListingDocument _:
					helpPage = "Find-and-replace-list.html";
					break;
				case ReviewDocConflicsChangesDocument _:
					helpPage = "Review-changes-and-conflicts.html";
					break;
				case TMDirectEditDocument _:
					helpPage = "Edit-translation-memory.html";
					break;
				case TBDirectEditDocument _:
					helpPage = "edit-term-base.html";
					break;
				case TEXDocument _:
					helpPage = "Term-extraction-editor.html";
					break;
				case MonolingReviewDocument _:
					helpPage = "Import-reviewed-document.html";
					break;
				case AlignmentDocument _:
					helpPage = "Alignment-editor.html";
					break;
				case MonoLingDocument _:
					helpPage = "LiveDocs-Monolingual-document-.html";
					break;
				case BiLingDocument _:
					helpPage = "LiveDocs-Bilingual-document-Ac.html";
					break;
				case CommunicationDocument _:
					helpPage = "Communication.html";
					break;
				case ResolveErrorWarningDocument _:
					helpPage = "Resolve-errors-and-warnings-tab.html";
					break;
				case ImageLocalizationDocument _:
					helpPage = "image-transcriptions.html";
					break;
				case DashboardDocument _:
					helpPage = GetDashboardDocumentHelp();
					break;
				default:
					helpPage = null;
					break;
			}
			return helpPage;
		}

		private string GetDashboardDocumentHelp()
		{
			// A PM-edition licence gets the project manager dashboard page; any other edition, or
			// none, gets the translator page.
			Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client));
			bool isPmEdition = edition != null && edition.EditionType == Edition.EditionTypes.PM;
			if (isPmEdition)
			{
				return "dashboard-for-project-managers.html";
			}
			else
			{
				return "dashboard-for-translators.html";
			}
		}

		private bool onGuidesAndVideos()
		{
			Process.Start(guidesUrl);
			return true;
		}

		/// <summary>
		/// i indexes the user's recent-project list. Remote entries are decoded into server
		/// address, project id and revision, then checked for version compatibility; if they are
		/// incompatible, an information box is shown and nothing is opened. Local entries are
		/// opened asynchronously through the main window.
		/// </summary>
		private void onRecent(int i)
		{
			var projectinfo = UserApplicationData.Instance.RecentProjects.Strings[i];
			if (RecentProjectManager.IsRemoteProject(projectinfo))
			{
				// This is an online project
				string pmServer, serverProjectGuid;
				Guid projectRevGuid;
				RecentProjectManager.Instance.GetRecentServerProjectInfos(projectinfo,
					out pmServer, out serverProjectGuid, out projectRevGuid);

				var compatibility = PMCompatibilityVersionCheckerInClient.CheckCompatibility(serverProjectGuid, PMCompatibilityVersionChecker.Operation.OpenProject);
				if (!compatibility.VersionsAreCompatible)
				{
					var caption = RentaZoResourceManager.Instance.GetString("PMCrossCompatibilityProblem.Caption");
					var message = compatibility.ErrorMessage;
					MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				ClientApplication.Instance.OnOpenServerProject(serverProjectGuid, projectRevGuid, null, null);
			}
			else
			{
				MainWindowManager.Instance.TryExecuteAsyncInMainWindow(() => ClientApplication.Instance.OpenProject(projectinfo), true, false);
			}
		}

		/// <summary>
		/// Recent1 to Recent5 map to list indices 0 to 4.
		/// </summary>
		private bool onRecent1()
		{
			onRecent(0);
			return true;
		}

		private bool onRecent2()
		{
			onRecent(1);
			return true;
		}

		private bool onRecent3()
		{
			onRecent(2);
			return true;
		}

		private bool onRecent4()
		{
			onRecent(3);
			return true;
		}

		private bool onRecent5()
		{
			onRecent(4);
			return true;
		}

		private bool onCommunication()
		{
			return ClientApplication.Instance.OnCommunication(true);
		}

		private bool onTMDirectEdit(object param)
		{
			// The parameter is cast directly, so an argument of another type throws
			// InvalidCastException; null passes through to ShowTMDirectEditDocument.
			ClientApplication.Instance.ShowTMDirectEditDocument((DirectEditOpenParam) param);

			return true;
		}

		private bool onDoNotPressThisButton()
		{
			// The telemetry event is tracked before any of the optional dialogs.
			telemetryLogger.TrackEvent(new DoNotPressThisButtonEvent());

			if (ConfigBase<ClientDevConfig>.Instance.IsColoringEnabled)
			{
				using (var dlg = new ColoringForm(true))
				{
					dlg.ShowDialog();
				}
			}

			// When the profiler is available, the native profile viewer replaces the rest of the
			// handler: no sound and no message.
			if (ConfigBase<CustomConfig>.Instance.ProfilerAvailable)
			{
				var profileInfo = RentaZo.TMEngineWrapper.TranslationMemory.GetNativeProfileInfo();
				using (NativeProfileViewerForm profileViewer = new NativeProfileViewerForm(profileInfo))
				{
					profileViewer.ShowDialog(mainWindow);
				}
				return true;
			}

			string funnyMessage = RentaZoResourceManager.Instance.GetString("RentaZoApp.DoNotPressThisButton.Text");
			string caption = AppDefines.AppName;
			var assembly = System.Reflection.Assembly.GetExecutingAssembly();
			// Plays an embedded wave resource from this assembly.
			using (var stream = assembly.GetManifestResourceStream("RentaZo.Project.MiscResources.DoNotPress.wav"))
			using (SoundPlayer player = new SoundPlayer(stream))
			{
				player.Play();
			}

			var contactInfo = string.Empty;
			try
			{
				// Asks the selected server for a greeting. If the call throws, the error is logged
				// and contactInfo stays empty. A null result from the null-conditional call joins
				// the message as an empty string.
				contactInfo = RemotingObjectFactory.GetGreetings(((ServerSelectorLogic)ClientApplication.Instance.ServerSelectorRibbon).ServerAddress)?.Hello();
			}
			catch (Exception ex)
			{
				Log.WriteError(contactInfo, ex);
			}

			MessageBoxEx.ShowFromUIThread(contactInfo + "\n" + funnyMessage, caption, MessageBoxButtons.OK);

			return true;
		}

		private bool onGoZen()
		{
			telemetryLogger.TrackEvent(new GoZenEvent());

			// Toggles Zen mode and immediately refreshes the command UI so the GoZen check mark
			// and MostlySilent's enabled state follow.
			ZenManager.Enabled = !ZenManager.Enabled;

			UpdateCommandUI();

			return true;
		}

		private bool onMostlySilent()
		{
			telemetryLogger.TrackEvent(new GoSilentEvent());

			// Same toggle-and-refresh pattern for silent mode.
			ZenManager.Silent = !ZenManager.Silent;

			UpdateCommandUI();

			return true;
		}

		private bool onAbout()
		{
			using (AboutBox box = new AboutBox())
			{
				box.ShowDialog();
			}

			return true;
		}

		private bool onShowResourceCenter()
		{
			return ClientApplication.Instance.OnShowResourceCenter(null);
		}

		private bool onShowJobsForm()
		{
			// An empty GUID is passed to the task tracker window.
			RentaZo.Controls.Job.TaskTrackerView.ShowTaskTrackerWindow(Guid.Empty);
			return true;
		}

		private bool onShowCorpusIndexingForm()
		{
			using (var form = new CorpusIndexingForm())
			{
				form.ShowDialog();
			}

			return true;
		}

		private bool onSelectServer(object param)
		{
			return ClientApplication.Instance.OnSelectServer(param);
		}

		private bool onGetLatestAllResources()
		{
			// Editions below Multiterm, or no edition, return true without fetching anything.
			if (!ActivationChecker.EditionIsStrongEnough(
					ed => ed != null && ed.EditionType >= Edition.EditionTypes.Multiterm))
				return true;

			// A false result means a get-latest run is already in progress, which the message
			// reports.
			if (!ClientResourceManager.Instance.GetLatestAllAsync())
			{
				var text = RentaZoResourceManager.Instance.GetResFxString("Message.GetLatestAlreadyRunning", null);
				var caption = AppDefines.AppName;
				MessageBox.Show(mainWindow, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			return true;
		}

		private bool onPinTemplate()
		{
			PinnedTemplateManager.Instance.PinTemplate();
			return true;
		}

		private bool onRecordedWebinars()
		{
			Process.Start(webinarsUrl);
			return true;
		}

		private bool onManagePinnedTemplates()
		{
			PinnedTemplateManager.Instance.ManageTemplates();
			return true;
		}

		private bool onCustomizeSymbolShortcuts()
		{
			CommandManager.Instance.CommandShortcutManager.CustomizeSymbolShortcuts();
			return true;
		}

		private bool onCustomizeRibbon()
		{
			// If no ribbon customisation delegate has been registered, the null-conditional call
			// does nothing.
			UIThreadInvokeService.ShowRibbonCustomizationFormDelegate?.Invoke();
			return true;
		}

		private bool OnToggleInvertedColorScheme()
		{
			UIColorSchemeManager.ToggleInvertedColorSchemeOnOff();
			return true;
		}


	}
}
