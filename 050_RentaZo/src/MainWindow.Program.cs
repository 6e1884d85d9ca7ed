/*
 * Starts the desktop client, then handles its main window's template lists, recent-projects menu,
 * keyboard shortcuts, inverted color scheme and error reporting. Main sets up WinForms, checks the
 * command line, and initializes the exception handler, logging, configuration, activator,
 * dependency container and UI language, in that order. It then acts on the activator's result, and
 * only on success shows the splash, hooks the global exception events, starts telemetry and runs
 * mainCore; its finally block always shuts down telemetry and the activator. The two template list
 * boxes are kept in step: pinning hides a recent entry and adds a copy to the pinned list, and
 * unpinning removes the copy and shows the recent entry again. State is shared through singletons
 * such as ClientApplication, PinnedTemplateManager, UserApplicationData and MSDependencyContainer.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.ApplicationFramework.Images;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.GUI;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.DisableUI;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Dependencies;
using RentaZo.InvertedColorScheme;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ProjectTemplate;
using AutoUpdateSettings = RentaZo.Common.Application.AutoUpdateSettings;

namespace RentaZo
{
    public partial class MainWindow : RibbonCommandForm, IMessageFilter, IWindowManagerForPreviewDispatcher
    {
        #pragma warning disable 612, 618

        private void rlbTemplates_OnPinItem(RecentListBoxItem item)
        {
            // The item must be a RecentTemplateListBoxItem; the as cast gives null for any other
            // type, and the member reads that follow would then throw.
            var itemAsTemplateItem = item as RecentTemplateListBoxItem;
            // Stores the pin through PinnedTemplateManager before the UI changes, so the persisted
            // list and the pinned list box agree.
            PinnedTemplateManager.Instance.Pin(new RentaZo.Controls.Ribbon.PinnedTemplate(itemAsTemplateItem.Guid, itemAsTemplateItem.Title, 
                itemAsTemplateItem.ServerAddress, itemAsTemplateItem.ResourceDescription));

            // The pinned entry is a new object rather than the recent one moved over, with the
            // server address shown as its Description; the recent entry stays in rlbTemplates so
            // unpinning can show it again.
            rlbPinnedTemplates.AddItems(new RecentListBoxItem[] { new RecentTemplateListBoxItem
            {
                Description = itemAsTemplateItem.ServerAddress,
                Guid = item.Guid,
                Title = item.Title,
                ResourceDescription = itemAsTemplateItem.ResourceDescription,
                IsLocalOrPinnedResource = itemAsTemplateItem.IsLocalOrPinnedResource,
            } });
            // Hidden, not removed, so rlbPinnedTemplates_OnUnpinItem can find it by Guid and make
            // it visible again.
            item.Visible = false;
        }

        private void rlbPinnedTemplates_OnUnpinItem(RecentListBoxItem item)
        {
            // Acts only when the Guid is in the stored pinned templates; for an unknown Guid the
            // click does nothing at all.
            if (UserApplicationData.Instance.PinnedTemplates.Any(pt => pt.Guid == item.Guid)) {
                PinnedTemplateManager.Instance.UnPin(item.Guid);

                rlbPinnedTemplates.RemoveItem(item);
                RecentListBoxItem recentlyUsedTemplateToMakeVisible = null;
                // Scans every recent entry and keeps the last one whose Guid matches, so if
                // duplicates exist only the last is shown again.
                foreach (RecentListBoxItem recentTemplateListBoxItem in rlbTemplates.AllItems) {
                    if (recentTemplateListBoxItem.Guid == item.Guid) {
                        recentlyUsedTemplateToMakeVisible = recentTemplateListBoxItem;
                    }
                }
                // When the template is no longer in the recent list, nothing reappears; the pin is
                // simply gone.
                if (recentlyUsedTemplateToMakeVisible != null) recentlyUsedTemplateToMakeVisible.Visible = true;
            }
        }

        private void rlbPinnedTemplates_OnOpenOnlineItem(RecentListBoxItem item)
        {
            // The false argument picks the online copy; the local handler passes true, and Dispose
            // shows these two handlers wired to OnCommand4 and OnCommand3.
            ClientApplication.Instance.CreateProjectFromPinnedTemplate(item.Guid, false);
        }

        private void rlbPinnedTemplates_OnOpenLocalItem(RecentListBoxItem item)
        {
            ClientApplication.Instance.CreateProjectFromPinnedTemplate(item.Guid, true);
        }

        private void rlbTemplates_OnEmptiedFilled()
        {
            // Shared by the OnEmptied and OnFilled events of both list boxes, so every count
            // change recomputes all four flags. Example: 3 recent and 0 pinned shows rlbTemplates
            // and the label but hides rlbPinnedTemplates and hlPinnedTemplates, which appears only
            // when both lists have items.
            this.rlbTemplates.Visible = this.rlbTemplates.Items.Count > 0;
            this.rlbPinnedTemplates.Visible = this.rlbPinnedTemplates.Items.Count > 0;
            this.lblRecentTemplates.Visible = this.rlbTemplates.Items.Count > 0 || this.rlbPinnedTemplates.Items.Count > 0;
            this.hlPinnedTemplates.Visible = this.rlbPinnedTemplates.Items.Count > 0 && this.rlbTemplates.Items.Count > 0;
        }

        private void rlbTemplates_OnOpenLocalItem(RecentListBoxItem item)
        {
            ClientApplication.Instance.CreateProjectFromRecentTemplate(item.Guid, true);
        }

        private void rlbTemplates_OnOpenOnlineItem(RecentListBoxItem item)
        {
            ClientApplication.Instance.CreateProjectFromRecentTemplate(item.Guid, false);
        }

        private void rlbTemplates_OnWholeItemClicked(RecentListBoxItem item)
        {
            // Command 4 is the one wired to rlbTemplates_OnOpenOnlineItem, so a click on the whole
            // item opens online when that command is enabled and falls back to the local copy
            // otherwise.
            if (item.IsCommandEnabled(4))
            {
                rlbTemplates_OnOpenOnlineItem(item);
            }
            else {
                rlbTemplates_OnOpenLocalItem(item);
            }
        }

        private void saveRecentMenuList()
        {
            // Rebuilds the menu list as a fresh array of 10 on each call; slots past the copied
            // items stay null. Example: 3 recent items fill indices 0 to 2 and leave 3 to 9 null.
            int listLength = 10;
            ClientApplication.RecentTemplateAppMenuList = new RecentTemplateListBoxItem[listLength];
            int index = 0;
            foreach (RecentListBoxItem item in rlbTemplates.AllItems)
            {
                // The index only advances when an item is stored, so the loop stops after 10
                // stored items however many entries AllItems holds.
                if (index >= listLength) break;
                var itemToAdd = item as RecentTemplateListBoxItem;
                if (item != null)
                {
                    ClientApplication.RecentTemplateAppMenuList[index] = itemToAdd;
                    index++;
                }
            }
        }


        protected override void Dispose( bool disposing )
        {
            // The thread is unregistered from DisableUIMessageFilter and the components are
            // disposed only on an explicit Dispose, not from the finalizer path.
            if( disposing )
            {
                DisableUIMessageFilter.UnRegisterCurrentThread();

                if(components != null)
                {
                    components.Dispose();
                }
            }
            // These removals run on both paths and mirror the handler wiring; the Emptied and
            // Filled events of both lists share rlbTemplates_OnEmptiedFilled.
            rlbTemplates.OnCommand1 -= rlbTemplates_OnPinItem;
            rlbTemplates.OnCommand2 -= rlbTemplates_OnWholeItemClicked;
            rlbTemplates.OnCommand3 -= rlbTemplates_OnOpenLocalItem;
            rlbTemplates.OnCommand4 -= rlbTemplates_OnOpenOnlineItem;
            rlbTemplates.OnEmptied -= rlbTemplates_OnEmptiedFilled;
            rlbTemplates.OnFilled -= rlbTemplates_OnEmptiedFilled;
            rlbPinnedTemplates.OnCommand1 -= rlbPinnedTemplates_OnUnpinItem;
            rlbPinnedTemplates.OnCommand2 -= rlbPinnedTemplates_OnWholeItemClicked;
            rlbPinnedTemplates.OnCommand3 -= rlbPinnedTemplates_OnOpenLocalItem;
            rlbPinnedTemplates.OnCommand4 -= rlbPinnedTemplates_OnOpenOnlineItem;
            rlbPinnedTemplates.OnEmptied -= rlbTemplates_OnEmptiedFilled;
            rlbPinnedTemplates.OnFilled -= rlbTemplates_OnEmptiedFilled;
            // Ribbon cleanup happens before base.Dispose tears down the form's controls.
            ribbonControl1.CleanUp();
            base.Dispose(disposing);
        }

        private void initializeRecentProjects()
        {
            // The menu always gets the five fixed ribbon buttons, while the gallery array is
            // filled only from as many items as the first gallery group holds. Example: a group
            // with 3 items leaves items[3] and items[4] null.
            int maxNumberOfRecentProjects = 5;

            var ribbonMenuButtons = new List<BarButtonItem>(maxNumberOfRecentProjects);
            ribbonMenuButtons.Add(r_Recent1);
            ribbonMenuButtons.Add(r_Recent2);
            ribbonMenuButtons.Add(r_Recent3);
            ribbonMenuButtons.Add(r_Recent4);
            ribbonMenuButtons.Add(r_Recent5);

            GalleryItem[] items = new GalleryItem[maxNumberOfRecentProjects];
            // Reads Groups[0] directly, so the gallery must already have at least one group.
            for (int i = 0; i < Math.Min(maxNumberOfRecentProjects, gcRecentProjects.Gallery.Groups[0].Items.Count); i++)
            {
                items[i] = gcRecentProjects.Gallery.Groups[0].Items[i];
            }

            // Initilaize must run before Instance is used for the ribbon menu on the next line.
            RecentProjectManager.Initilaize(items);
            RecentProjectManager.Instance.RegisterRibbonMenu(this, ribbonMenuButtons);
        }

        private static void auCheckBg()
        {
            // The update check runs only in the Normal multi-user deployment mode.
            if (DeploymentMode.MultiUserDeploymentMode != MultiUserDeploymentModes.Normal)
                return;
            try
            {
                // Settings read from the file take precedence; the registry is read only when the
                // file yields null.
                var autoUpdate = AutoUpdateSettings.ReadFromFile();
                if (autoUpdate == null)
                    autoUpdate = AutoUpdateSettings.ReadFromRegistry();
                if (!autoUpdate.AutoUpdateEnabled)
                    return;
                AutoUpdateSettings.CheckForUpdates();
            }
            catch { }
        }

        private static void RegisterIMEStateChanged(MainWindow mainWindow)
        {
            try
            {
                // Subscribes only when a current input method exists; a COMException from the
                // subscription is logged as a warning and startup goes on without IME tracking.
                if (System.Windows.Input.InputMethod.Current != null)
                {
                    System.Windows.Input.InputMethod.Current.StateChanged += mainWindow.IME_StateChanged;
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.WriteWarning("IME unavailable (ITfSource.AdviseSink E_FAIL)", ex);
            }
        }

        private void IME_StateChanged(object sender, System.Windows.Input.InputMethodStateChangedEventArgs e)
        {
            // Hands each IME state change to IMEStateHelper together with dummyTb and the current
            // input method.
            IMEStateHelper.HandleIMEChange(this.dummyTb, System.Windows.Input.InputMethod.Current, e);
        }


        private void ShowInvertedColorSchemeRendererWindow(IntPtr handle)
        {
            // Application.Run starts a separate message loop on the calling thread; the using
            // block disposes the renderer window once that loop ends.
            using (var invertedColorSchemeRendererWindow = new InvertedColorSchemeRendererWindow(handle))
            {
                System.Windows.Forms.Application.Run(invertedColorSchemeRendererWindow);
            }
        }

       
        public void LaunchInvertedMode()
        {
            // Each call creates a new thread and overwrites inversionThread; the lambda reads
            // this.Handle when the thread starts.
            inversionThread = new Thread(() => ShowInvertedColorSchemeRendererWindow(this.Handle));
            // Set before Start, because a thread running a WinForms message loop needs a
            // single-threaded apartment.
            inversionThread.SetApartmentState(ApartmentState.STA);
            inversionThread.Start();
        }

        private static bool HandleUIColorSchemeChangedMessage(MainWindow mainWindow,
            UIColorSchemeChangedMessage message)
        {
            // Invoke runs SetProgramIcon on the window's UI thread and waits for it, even when the
            // new scheme is not Inverted.
            mainWindow.Invoke(new Action(mainWindow.SetProgramIcon));
            var handled = true;
            if (message.NewValue == UIColorScheme.Inverted)
            {
                mainWindow.LaunchInvertedMode();
            }

            // The message is always reported as handled.
            return handled;
        }
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // CatchException sends exceptions on the UI thread to Application.ThreadException
                // instead of ending the process; this setting and the rendering default must be
                // set before any window is created.
                System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
                System.Windows.Forms.Application.EnableVisualStyles();

                if (args.Length > 0)
                {
                    // Help is shown only when it is the first argument, and the process exits
                    // before any other initialization.
                    if (args[0].Equals("/?") || args[0].Equals("/help", StringComparison.OrdinalIgnoreCase))
                    {
                        writeCmdLineHelp();
                        return;
                    }
                }
                // Opening a project, document or segment takes exactly six arguments; any other
                // count with one of these switches prints an error, but startup still goes on.
                if (args.Count() != 6 && (args.Contains("/p") ||
                                          args.Contains("/project") ||
                                          args.Contains("/d") ||
                                          args.Contains("/document") ||
                                          args.Contains("/s") ||
                                          args.Contains("/segment")))
                {
                    var sb = new StringBuilder();
                    sb.AppendLine();
                    sb.AppendLine(RentaZoResourceManager.Instance.GetString("RentaZoApp.CmdLineHelp.OpenSegment.Error"));
                    writeToConsole(sb.ToString());
                }

                // Runs before the splash or any window is created.
                setProcessDPIAwareOnModernSystems();

                // From here on handleUnhandedException goes through this handler rather than the
                // message-box fallback.
                ExceptionHandler.InitializeInstance(new RentaZo.Controls.Application.ExceptionHandler());

                Bridarix.Utils.AppDefines.Initialize(RentaZo.Common.AppDefines.AppName, RentaZo.Common.AppDefines.ClientAppDirName);
                Log.Initialize("rentaZo", "rentaZo");

                // The trace level is applied only after Log.Initialize, so log lines written
                // before this point use the default level.
                var reader = new RentaZo.Controls.Application.GlobalSettings.AppPreferencesReader();
                reader.ParseConfig();
                Log.TraceLevel = reader.LogTraceLevel;



                ConfigBase<CustomConfig>.Init("CustomConfig.xml", true, null);
                ConfigBase<DevActivatorConfig>.Init("DevActivatorConfig.xml", false, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), RentaZo.Common.AppDefines.ClientAppDirName));

                // The result is acted on only after the container and UI language are set up, so
                // the startup message boxes use the user's language.
                ActivatorStartupController.Result result = ActivatorStartupController.Initialize();

                // The container must be built before telemetry, which resolves
                // IRentazoTelemetryLifecycle and IRentazoTelemetryLogger from it.
                initDependencies();
                RentaZoResourceManager.InitForFixedLangMode(UserApplicationData.Instance.CurrentUILanguage);

                switch (result)
                {
                    case ActivatorStartupController.Result.SecondInstanceForUser:
                        // A second instance started with arguments hands them to the running one
                        // and exits; without arguments it shows an error, with its own text under
                        // a terminal server.
                        if (Environment.GetCommandLineArgs().Length > 1)
                        {
                            sendCommandLineArgsToRunningApp();
                        }
                        else
                        {
                            var message = RentaZoResourceManager.Instance.GetString("Application.Startup.SingleInstace.Text");
                            if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.TerminalServer)
                            {
                                message = RentaZoResourceManager.Instance.GetString("Application.Startup.SingleInstaceTS.Text");
                            }
                            MessageBox.Show(message, RentaZoResourceManager.Instance.GetString("Application.Startup.SingleInstace.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return;
                    case ActivatorStartupController.Result.SearchToolIsRunning:
                        MessageBox.Show(RentaZoResourceManager.Instance.GetString("Application.Startup.SearchToolIsRunning.Text"), RentaZoResourceManager.Instance.GetString("Application.Startup.SearchToolIsRunning.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    case ActivatorStartupController.Result.AutoUpdateBlockingRentaZoStart:
                        MessageBox.Show(RentaZoResourceManager.Instance.GetString("Application.Startup.AutoUpdateOrOtherRunning.Text"), RentaZoResourceManager.Instance.GetString("Application.Startup.AutoUpdateOrOtherRunning.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    case ActivatorStartupController.Result.Succesful:
                        // With the activator ready, the exact arguments "/jl exit" end the process
                        // here; the finally block still uninitializes the activator.
                        if (args.Count() == 2 && args[0] == "/jl" && args[1] == "exit")
                        {
                            return;
                        }
                        break;
                    case ActivatorStartupController.Result.BackupRestoreIsInProgress:
                        MessageBox.Show(RentaZoResourceManager.Instance.GetString("Application.Startup.BackupIsInProgress.Text"), RentaZoResourceManager.Instance.GetString("Application.Startup.BackupIsInProgress.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    default:
                        // An unknown result is thrown and caught below, so it is reported as a
                        // startup error.
                        throw new InvalidOperationException("Unexpected startup result: " + result);
                }


                Splash.StartSplash();
                // From the splash on, each loaded assembly's module name is passed to the splash.
                AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
                TaskScheduler.UnobservedTaskException += (object sender, UnobservedTaskExceptionEventArgs uoe) =>
                {
                    // Unobserved task exceptions go to the exception handler and are marked
                    // observed, so they are not raised again when the task is finalized.
                    ExceptionHandler.Instance.ProcessException(uoe.Exception, true);
                    uoe.SetObserved();
                };
                assemblyLoadEventSubscribed = true;
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                // Telemetry must be initialized before its logger is resolved and used;
                // desktopApiConfig may be null, which CollectTelemetryDataOnStart handles.
                InitTelemetryLogging();
                var bi = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
                var desktopApiConfig = MSDependencyContainer.Instance.ServiceProvider.GetService<IApiClientConnectionConfiguration>();
                bi.TrackEvent(CollectTelemetryDataOnStart(desktopApiConfig));
                mainCore(args, bi);
                // The exit event is tracked only when mainCore returns normally; a throw skips it
                // and goes to the catch.
                bi.TrackEvent(new RentaZo.Telemetry.AppExitedEvent());

            }
            catch (Exception ex)
            {
                // A start that stops once the splash is up: its thread would keep the process after the error box, so it goes first.
                Splash.StopSplash(false);
                // True adds a Windows event log entry; with no exception handler set up, this call
                // shows a box and throws again out of Main.
                handleUnhandedException(ex, true);
            }
            finally
            {
                // Runs on every path, the early returns included; shutdown errors are caught and
                // logged there, so the activator is always uninitialized.
                ShutDownTelemetryLogging();
                ActivatorStartupController.UnInitialize();
            }
        }

        private static Telemetry.AppStartedEvent CollectTelemetryDataOnStart(IApiClientConnectionConfiguration desktopApiConfig)
        {
            var userSettings = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance;

            // Each setting is sent as its ToString text; the API client value joins three fields,
            // so enabled on port 8080 without the trusted-certificate rule gives
            // "Enabled:True;Port:8080,OnlyTrustedCert:False", and a null configuration gives an
            // empty string.
            var ale = new Telemetry.AppStartedEvent()
            {
                ExportInfoLevelComments = userSettings.ExportInfoLevelComments.ToString(),
                ExportWarningLevelComments = userSettings.ExportWarningLevelComments.ToString(),
                ExportErrorLevelComments = userSettings.ExportErrorLevelComments.ToString(),
                ImportEmbeddedImages = userSettings.ImportEmbeddedImages.ToString(),
                ImportImageFiles = userSettings.FolderStructureImportImageFiles.ToString(),
                AutoOpenBilingualDocAfterExport = userSettings.AutoOpenBilingualDocAfterExport.ToString(),
                AutoOpenDocAfterExport = userSettings.AutoOpenDocAfterExport.ToString(),
                TrackChangesAtExport = userSettings.TrackChangesAtExport.ToString(),
                DesktopApiClientConfig = desktopApiConfig == null ? string.Empty : 
                    $"Enabled:{desktopApiConfig.UseRentazoApiClient};Port:{desktopApiConfig.RentazoApiClientPort},OnlyTrustedCert:{desktopApiConfig.AcceptOnlyTrustedCertForApiClient}",
            };
            return ale;
        }

        private static void InitTelemetryLogging()
        {
            var service = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLifecycle>();
            var connectionStoragePath = GetTelemetryConnectionStorageFilePath();
            var telemetryContextParams = ComposeTelemetryContextParams();
            // Wait blocks startup until the asynchronous initialization ends, and a failure
            // surfaces as an AggregateException in Main's catch.
            service.Initialize(RentaZo.Controls.Application.UserSettings.TelemetryCollectionSettings.Instance, connectionStoragePath, telemetryContextParams).Wait();
        }

        private static string GetTelemetryConnectionStorageFilePath()
        {
            // The telemetry connection file sits in the common application data folder, shared by
            // all users of the machine.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                RentaZo.Common.AppDefines.ClientAppDirName, "TelemetryConnection.dat");
        }
        private static Dictionary<string, string> ComposeTelemetryContextParams()
        {
            // The serial stays empty when none is stored.
            string serialNumberStr = string.Empty;
            if (ActivationHandler.IsSerialStored())
            {
                var sn = new SerialNumber();
                ActivationHandler.GetSerialInfo(sn);
                serialNumberStr = sn.GetPartsInOne();
            }

            // Version and edition use null-conditional calls, so an unavailable value is stored as
            // a null entry; sessionId is a new Guid on each start, which tells the sessions apart.
            var telemetryContextParams = new Dictionary<string, string>()
            {
                ["serial"] = serialNumberStr,
                ["pcid"] = ActivationHandler.GetPcIdStr(),
                ["version"] = ActivationHandler.GetMainProductVersion()?.ToString(),
                ["edition"] = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.ProCollab))?.ToString(),
                ["platform"] = "RentazoClient",
                ["sessionId"] = Guid.NewGuid().ToString(),
            };
            return telemetryContextParams;
        }

        private static void ShutDownTelemetryLogging()
        {
            try
            {
                // Errors are logged rather than thrown, because this runs in Main's finally and
                // must not stop the activator from uninitializing.
                var service = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLifecycle>();
                service.ShutDown().Wait();
            }
            catch (Exception ex)
            {
                Log.WriteError("Telemetry logging failed to shutdown.", ex);
            }
        }

        private static void setProcessDPIAwareOnModernSystems()
        {
            int os;
            try
            {
                os = System.Environment.OSVersion.Version.Major;
            }
            catch (Exception ex)
            {
                throw new Exception("Environment.OSVersion.Version.Major: " + ex);
            }

            try
            {
                // DPI awareness is set only on the NT platform with major version 6 or higher.
                if (os >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    SetProcessDPIAware();
                }
            }
            catch (Exception ex)
            {
                // A failure in either step is rethrown with the original exception text and the OS
                // version in the message, so Main's catch reports it as a startup error.
                throw new Exception("Exception calling SetProcessDPIAware: " + ex + "\r\nOS version: " + os);
            }
        }

        private static void initDependencies()
        {
            // Images are registered before the container is built; AddDesktop supplies the
            // registrations the telemetry code resolves later.
            BasicImageProvider.Init(new AssemblyImageSource("RentaZo.Controls", "RentaZo.Controls.Resources"));
            MSDependencyContainer.Instance.BuildContainer(new ServiceCollection().AddDesktop());

        }

        static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            // When the manifest module's file name differs from its scope name the splash gets
            // null; otherwise it shows the module name.
            if (args.LoadedAssembly.ManifestModule.Name != args.LoadedAssembly.ManifestModule.ScopeName)
                Splash.SetAssemblyLoadedText(null);
            else
                Splash.SetAssemblyLoadedText(args.LoadedAssembly.ManifestModule.Name);
        }






        private void MainWindow_Activated(object sender, EventArgs e)
        {
            // Refreshes the enabled state of every command each time the window becomes active.
            ClientApplication.Instance.CommandManager.UpdateCommandUIStates();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only Alt without Ctrl together with an arrow or page key is offered to
            // KeyboardController; when it handles the key, base.OnKeyDown is skipped and the key
            // goes no further.
            if (e.Alt && !e.Control)
            {
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Next || e.KeyCode == Keys.Prior)
                {
                    if (KeyboardController.HandleKeyDown(e.KeyData, 0))
                        return;
                }
            }
            base.OnKeyDown(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+Tab steps forward and wraps round. Example: with 3 tabs and tab 2 active, the
            // index goes to 0.
            if (keyData == (Keys.Control | Keys.Tab) /*Ctrl + Tab*/)
            {
                if (mainTabCtrl.TabPageCount > 1)
                {
                    if (mainTabCtrl.ActiveTabIndex < mainTabCtrl.TabPageCount - 1)
                        mainTabCtrl.ActiveTabIndex++;
                    else
                        mainTabCtrl.ActiveTabIndex = 0;
                }
                // Returns true even with a single tab, so the key is always consumed.
                return true;
            }
            else
                if (keyData == (Keys.Control | Keys.Shift | Keys.Tab) /*Ctrl + Shift + Tab*/)
            {
                if (mainTabCtrl.TabPageCount > 1)
                {
                    // Ctrl+Shift+Tab steps back and wraps round. Example: with 3 tabs and tab 0
                    // active, the index goes to 2.
                    if (mainTabCtrl.ActiveTabIndex > 0)
                        mainTabCtrl.ActiveTabIndex--;
                    else
                        mainTabCtrl.ActiveTabIndex = mainTabCtrl.TabPageCount - 1;
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void MainWindow_Load(object sender, EventArgs e)
        {
        }

        static void handleUnhandedException(Exception e, bool isStartupError = false)
        {
            // Which path runs depends on whether ExceptionHandler.InitializeInstance has run yet.
            if (ExceptionHandler.IsInitialized)
            {
                try
                {
                    ExceptionHandler.Instance.ProcessException(e, true);
                }
                finally
                {
                    // The event log entry is written in finally, so a startup error is recorded
                    // even if ProcessException throws.
                    if (isStartupError)
                    {
                        tryLogToWindowsEventLog("Unexpected error at startup *.\r\n\r\n" + e);
                    }
                }
            }
            else
            {
                string errorMessage = "Unexpected error.\r\n\r\n" + e;
                tryLogToWindowsEventLog(errorMessage);

                // Before the handler exists, the error goes to the event log and to a message box
                // owned by the first open form, if any, and is then thrown again as a new
                // exception.
                var owner = System.Windows.Forms.Application.OpenForms.Count > 0 ? System.Windows.Forms.Application.OpenForms[0] : null;
                MessageBox.Show(owner, errorMessage, "rentaZo");
                throw new Exception(errorMessage);
            }
        }

        static void tryLogToWindowsEventLog(string errorMessage)
        {
            try
            {
                // Writes to the Application log under the source of the same name; any failure,
                // such as a missing right to write, is swallowed.
                string src = "Application";
                using (var l = new EventLog(src))
                {
                    l.Source = src;
                    l.WriteEntry(errorMessage, EventLogEntryType.Error, 101 /*my event id*/, (short)1);
                }
            }
            catch (Exception)
            {
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // An exception object that is not an Exception is reported only by its type name.
            var ex = e.ExceptionObject as Exception;
            if (ex != null)
                handleUnhandedException(ex);
            else
                MessageBoxEx.ShowFromUIThread("Internal error of type: " + e.ExceptionObject.GetType().ToString(), RentaZo.Common.AppDefines.AppName);
        }

        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Routes UI-thread exceptions to the same handling as unhandled ones.
            handleUnhandedException(e.Exception);
        }

        static void sendCommandLineArgsToRunningApp()
        {
            // Broadcasts a first message, writes the arguments to a file, and broadcasts a second
            // message only once the file has been closed, so the running instance can read the
            // whole list.
            PostMessage((IntPtr)HWND_BROADCAST, WM_MY_MSG, new IntPtr(0xCDCD).ToInt32(), new IntPtr(0xF00F).ToInt32());
            string[] args = Environment.GetCommandLineArgs();
            var argsWithoutExePath = args.Skip(1).ToArray();

            using (var sw = new StreamWriter(Path.Combine(RentaZo.Common.AppDefines.TempDirForUser, "StartupInfo.tmp")))
            {
                foreach (var arg in argsWithoutExePath)
                {
                    // One argument per line, without the executable path that
                    // Environment.GetCommandLineArgs puts first.
                    sw.WriteLine(arg);
                }
            }

            PostMessage((IntPtr)HWND_BROADCAST, WM_MY_PARAM_MSG, 0, 0);
        }

        public bool PreFilterMessage(ref Message m)
        {
            // Returning true stops the message from being dispatched; only WM_CHAR with character
            // code 3 and a negative lParam, meaning the top bit is set, is swallowed, and every
            // other message passes.
            if (m.Msg == 0x0102 /*WM_CHAR*/
                        && (int)m.WParam == 3
                        && (int)m.LParam < 0)
            {
                return true;
            }
            return false;
        }
    }
}
