// The program's start that Main (MainWindow.Program.cs) calls but no first-commit file holds: mainCore, the
// command-line help, console output and the main window's construction.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Framework.Modules;
using RentaZo.Common.GUI;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.DisableUI;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Controls.PreviewFramework.ExternalPreview;
using RentaZo.Project.ProjectTemplate;
using RentaZo.Project.RibbonLayout;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo
{
    public partial class MainWindow
    {
        /// <summary>Set once Main hooks the splash's assembly-load handler; mainCore unhooks it when the window is up.</summary>
        private static bool assemblyLoadEventSubscribed;

        /// <summary>
        /// The messages a second instance broadcasts to the running one (see sendCommandLineArgsToRunningApp):
        /// registered by name, so every instance gets the same ids; asked for only when sent.
        /// </summary>
        private static int WM_MY_MSG => RegisterWindowMessage("RentaZo.WM_MY_MSG");
        private static int WM_MY_PARAM_MSG => RegisterWindowMessage("RentaZo.WM_MY_PARAM_MSG");

        /// <summary>
        /// Builds the controls that the application object and the handlers of this window use, and hooks the
        /// handlers that Dispose unhooks.
        /// </summary>
        public MainWindow()
        {
            components = new Container();
            mainTabCtrl = new MainTabControl { Dock = DockStyle.Fill };
            statusStrip = new StatusStrip();
            ribbonControl1 = new MainWindowRibbonControl();
            rlbTemplates = new RecentListBox();
            rlbPinnedTemplates = new RecentListBox();
            lblRecentTemplates = new Label();
            hlPinnedTemplates = new HorizontalLine();
            dummyTb = new TextBox { Visible = false };
            // The application menu's recent projects (its gallery of five) and the ribbon's five recent-project buttons,
            // which initializeRecentProjects hands to the recent project manager.
            gcRecentProjects = new GalleryControl();
            var recentGroup = new GalleryItemGroup();
            for (int i = 0; i < 5; i++)
                recentGroup.Items.Add(new GalleryItem());
            gcRecentProjects.Gallery.Groups.Add(recentGroup);
            // The application menu's buttons, which the command manager binds by their rm_<command id> names and captions
            // from the string table.
            rm_SaveAll = new BackstageViewButtonItem();
            rm_ShowJobsForm = new BackstageViewButtonItem();
            rm_Logs = new BackstageViewButtonItem();
            rm_Communication = new BackstageViewButtonItem();
            rm_RestoreConnectionToServer = new BackstageViewButtonItem();
            rm_CloseProject = new BackstageViewButtonItem();
            rm_ResetGui = new BackstageViewButtonItem();
            rm_Exit = new BackstageViewButtonItem();
            // The application menu's server selectors of its new-project and new-from-template pages: the window-level
            // handler reads them (new online project) whenever the window's commands are updated.
            serverSelectorAppMenu = new ServerConnectControl();
            serverSelectorAppMenuTemplate = new ServerConnectControl();
            RentaZoApp.Instance.ServerConnectAppMenu = serverSelectorAppMenu;
            RentaZoApp.Instance.ServerConnectAppMenuFromTemplate = serverSelectorAppMenuTemplate;
            // The application menu that the ribbon's application button shows: the buttons above, between separators its
            // Resources and Options pages (their galleries bound to the resource console and the options by their tags).
            applicationMenu = new BackstageViewControl { Ribbon = ribbonControl1 };
            backstageViewItemSeparator1 = new BackstageViewItemSeparator();
            backstageViewItemSeparator3 = new BackstageViewItemSeparator();
            gcResources = new GalleryControl { Dock = DockStyle.Fill };
            gcRentaZoOptions = new GalleryControl { Dock = DockStyle.Fill };
            foreach (var (gallery, command) in new[] { (gcResources, AppCommands.ShowResourceCenter), (gcRentaZoOptions, AppCommands.Options) })
            {
                var group = new GalleryItemGroup();
                group.Items.Add(new GalleryItem { Tag = command });
                gallery.Gallery.Groups.Add(group);
            }
            bvcResources = new BackstageViewClientControl();
            bvcResources.Controls.Add(gcResources);
            bvcOptions = new BackstageViewClientControl();
            bvcOptions.Controls.Add(gcRentaZoOptions);
            bvtResources = new BackstageViewTabItem { Caption = RentaZoResourceManager.Instance.GetString("MainWindow.ApplicationMenu.Resources"), ContentControl = bvcResources };
            bvtOptions = new BackstageViewTabItem { Caption = RentaZoResourceManager.Instance.GetString("MainWindow.ApplicationMenu.Options"), ContentControl = bvcOptions };
            applicationMenu.Items.AddRange(new BackstageViewItemBase[] { rm_SaveAll, rm_CloseProject, backstageViewItemSeparator1, bvtResources, bvtOptions,
                backstageViewItemSeparator3, rm_ShowJobsForm, rm_Logs, rm_Communication, rm_RestoreConnectionToServer, rm_ResetGui, rm_Exit });
            ribbonControl1.ApplicationButtonDropDownControl = applicationMenu;
            foreach (Component item in new Component[] { rm_SaveAll, rm_ShowJobsForm, rm_Logs, rm_Communication, rm_RestoreConnectionToServer,
                rm_CloseProject, rm_ResetGui, rm_Exit, serverSelectorAppMenu, serverSelectorAppMenuTemplate, backstageViewItemSeparator1,
                backstageViewItemSeparator3, bvtResources, bvtOptions })
                components.Add(item);
            Controls.AddRange(new Control[] { mainTabCtrl, statusStrip, ribbonControl1, dummyTb, applicationMenu });
            // The form's ribbon (key tips, the ribbon registry), as ManageProjectsForm sets its own.
            Ribbon = ribbonControl1;
            initCommandTable();
            Text = RentaZo.Common.AppDefines.AppName;
            SetProgramIcon();

            rlbTemplates.OnCommand1 += rlbTemplates_OnPinItem;
            rlbTemplates.OnCommand2 += rlbTemplates_OnWholeItemClicked;
            rlbTemplates.OnCommand3 += rlbTemplates_OnOpenLocalItem;
            rlbTemplates.OnCommand4 += rlbTemplates_OnOpenOnlineItem;
            rlbTemplates.OnEmptied += rlbTemplates_OnEmptiedFilled;
            rlbTemplates.OnFilled += rlbTemplates_OnEmptiedFilled;
            rlbPinnedTemplates.OnCommand1 += rlbPinnedTemplates_OnUnpinItem;
            rlbPinnedTemplates.OnCommand2 += rlbPinnedTemplates_OnWholeItemClicked;
            rlbPinnedTemplates.OnCommand3 += rlbPinnedTemplates_OnOpenLocalItem;
            rlbPinnedTemplates.OnCommand4 += rlbPinnedTemplates_OnOpenOnlineItem;
            rlbPinnedTemplates.OnEmptied += rlbTemplates_OnEmptiedFilled;
            rlbPinnedTemplates.OnFilled += rlbTemplates_OnEmptiedFilled;
            Activated += MainWindow_Activated;
            Load += MainWindow_Load;
        }

        /// <summary>
        /// The window's own commands (new project, close project, import package, logins, Escape...) go into the window's
        /// command table through the window-level handler.
        /// </summary>
        protected override void initCommandTable()
        {
            mainWindowLevelCommandHandler = new RentaZo.Project.MainWindowLevelCommandHandler(commandBindingTable);
            // The application menu's Logs and Reset user interface.
            commandBindingTable[AppCommands.Logs] = new CommandBinding(AppCommands.Logs, onLogs);
            commandBindingTable["ResetGui"] = new CommandBinding("ResetGui", onResetGui);
        }

        /// <summary>The program's log files (the client's Log folder of the user's data), listed to save.</summary>
        private bool onLogs()
        {
            string logDirectory = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName, "Log");
            return RentaZo.Controls.WPF.WpfWindowHelper.ShowDialogInMainWindow(new RentaZo.Logs.LogsWindow(logDirectory));
        }

        /// <summary>The user interface back to its defaults: the active document's dock layout (its Reset current layout).</summary>
        private bool onResetGui()
        {
            return WindowCommandManager.DispatchCommand(AppCommands.ResetCurrentLayout, null, false);
        }

        /// <summary>The window's own commands (new online project, close project) follow the window's command updates.</summary>
        protected override void handleUpdateCommandUI()
        {
            mainWindowLevelCommandHandler.UpdateCommandUI();
        }

        /// <summary>
        /// The window's ribbon, started as ManageProjectsForm starts its own, once RentaZoApp.InitializeApp has made the
        /// application's command manager (the buttons take their shortcut texts from it) and taken the ribbon (its layout is
        /// the original one that customization keeps). The ribbon's five Recent buttons are the ones the recent projects fill.
        /// </summary>
        private void buildRibbon()
        {
            ribbonControl1.BuildRibbon(this);
            var recent = ribbonControl1.RecentMenuList;
            r_Recent1 = recent[0];
            r_Recent2 = recent[1];
            r_Recent3 = recent[2];
            r_Recent4 = recent[3];
            r_Recent5 = recent[4];
            rgPinnedTemplates = ribbonControl1.PinnedTemplatesGallery;
            // The undo and redo buttons' drop-down lists, which follow the active document (no other caller).
            r_Undo = ribbonControl1.UndoButton;
            r_Redo = ribbonControl1.RedoButton;
            UndoRedoManager.Instance.SetToolbarControls(r_Undo, r_Redo);
            // The application's server selector (the dashboard's server takes precedence over it) works on the ribbon's.
            rb_ServerSelector = ribbonControl1.ServerSelector;
            cmbSelectedServer = (DevExpress.XtraEditors.Repository.RepositoryItemComboBox)rb_ServerSelector.Edit;
            RentaZoApp.Instance.ServerSelectorRibbon = new RentaZo.ApplicationFramework.ServerSelectorRibbonLogic(rb_ServerSelector, ribbonControl1,
                RentaZo.Controls.ServerSelector.ServerSelectorConfig.Default());
        }

        private void rlbPinnedTemplates_OnWholeItemClicked(RecentListBoxItem item)
        {
            if (item.IsCommandEnabled(4))
                rlbPinnedTemplates_OnOpenOnlineItem(item);
            else
                rlbPinnedTemplates_OnOpenLocalItem(item);
        }

        /// <summary>Window bounds as GetWindowRect fills them (the native four-int RECT).</summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public struct Rect
        {
            public int Left, Top, Right, Bottom;
        }

        /// <summary>The preview asks for a document of the open project: shows it when the project has it.</summary>
        public bool SetDocumentActive(Guid documentGuid)
        {
            var project = RentaZoApp.Instance.CurrentProject;
            var docInfo = project?.TranslationInfos[documentGuid];
            return docInfo != null && project.ShowTranslationDocument(docInfo);
        }

        /// <summary>
        /// The controls that take the window's commands (written from its callers, RibbonCommandForm.UpdateCommandUI and
        /// WindowCommandManager): the active document's control and the shown non-tabbed one, as the window manager lists them.
        /// </summary>
        public override IEnumerable<CommandControl> GetActiveChildren()
        {
            return MainWindowManager.Instance.GetListOfVisibleCommandControls();
        }

        /// <summary>The program's own icon (the inverted scheme draws over the window, the icon stays).</summary>
        private void SetProgramIcon()
        {
            Icon = Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
        }

        /// <summary>
        /// Creates the application object on the main window and runs the message loop until the window closes.
        /// The command-line arguments are processed once the window is shown (RentaZoApp.StartupOrArgs).
        /// </summary>
        static void mainCore(string[] args, IRentazoTelemetryLogger bi)
        {
            // Message boxes from any thread (MessageBoxEx) go through this proxy; no other file sets it.
            Bridarix.Utils.UIThreadInvokeServiceProxy.Instance = new UIThreadInvokeServiceWrapper();
            System.Windows.Forms.Application.ThreadException += Application_ThreadException;
            // The module manager needs its plug-in approval and environment before the application object starts it (EnsureCreatedAsync).
            ModuleManager.Initialize(new UnsignedPluginApprove(), new ModuleEnvironmentClient());
            // The language names' resources, which the language lists below sort by (220's RentaZoResourceManager made them;
            // 105's, the copy built, does not).
            new RentaZo.Languages.LangResMgr(DesignHelper.IsDesigning());
            // No other caller in the program: the global config items (dock layouts) and the resource types, before InitializeApp.
            RentaZoApp.InitGlobalSettings();
            // The development switches that the common parts read through the base services (telemetry's test mode, the
            // news feed address...): no other caller in the program gives them.
            RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.SetClientDevConfig(RentaZo.Project.Services.ClientDevConfig.Instance);
            RentaZoApp.InitResFx();
            // The segment searcher of the TM editor's and the documents' find (no other caller).
            RentaZo.CoreStructures.TheSegmentSearcherFactory.SetFactory(new RentaZo.CoreStructures.SegmentSearcherFactory());
            // The client's WCF policy and protocol store (no other caller in the program; 185's client makes the same call):
            // InitializeAfterMainFormShownAsync starts its init awaiter, channels wait on it.
            RentaZo.Security.Client.WCF.WcfClientHelper.InitForRentaZo(false, RentaZo.Common.Async.DelayedTaskAwaiter.Ready(),
                UserApplicationData.Instance.WcfUseReliableSessionAsDefault, UserApplicationData.Instance.WcfChannelInactivityTimeout, PathHelper.UserDataDir);
            using (var mainWindow = new MainWindow())
            {
                // Replaces the splash as the main form (ThreadParentFormHelper.StartSplash) for dialogs and StopSplash.
                ThreadParentFormHelper.RegisterApplicationMainForm(mainWindow);
                // The preview tools' manager and the preview dispatcher, which every tab change tells the active document (no
                // other caller); the main window is the dispatcher's window manager. Before the first tab.
                PreviewToolManager.Init(PreviewToolSettings.Instance);
                PreviewDispatcher.Init(mainWindow, PreviewToolManager.Instance, PreviewToolSettings.Instance);
                RentaZoApp.InitializeApp(mainWindow, mainWindow.mainTabCtrl, mainWindow.statusStrip, mainWindow.ribbonControl1, null);
                mainWindow.buildRibbon();
                // The pinned templates (no other caller), before the templates are listed; the ribbon's gallery shows them.
                PinnedTemplateManager.Initialize();
                PinnedTemplateManager.Instance.RegisterGallery(mainWindow, mainWindow.rgPinnedTemplates);
                // Customize ribbon (the ribbon's context menu, the CustomizeRibbon command): no other part sets it.
                UIThreadInvokeService.ShowRibbonCustomizationFormDelegate = () =>
                {
                    using (var form = new RibbonCustomizationForm(mainWindow.ribbonControl1))
                        form.ShowDialog(mainWindow);
                };
                // The recent projects (no other caller): a project becomes the current one through them, once the
                // application's commands (which they enable) are there.
                mainWindow.initializeRecentProjects();
                // The ribbon's pages and buttons follow the commands that have handlers, as after every document change.
                CommandManager.Instance.UpdateCommandUIStates();
                // The taskbar's jump list with the recent projects (no other caller). It is WPF's: where WPF is not installed
                // (Mono) it can't load; warned as an unavailable jump list.
                try { RentaZo.Project.LogicAndData.JumplistManager.Initialize(); }
                catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is TypeLoadException) { Bridarix.Utils.Log.WriteWarning("Jump list unavailable (no WPF)", ex); }
                System.Windows.Forms.Application.AddMessageFilter(mainWindow);
                DisableUIMessageFilter.RegisterCurrentThread();
                // WPF's input method: where WPF is not installed (Mono) the method can't load; warned as an unavailable IME.
                try { RegisterIMEStateChanged(mainWindow); }
                catch (System.IO.FileNotFoundException ex) { Bridarix.Utils.Log.WriteWarning("IME unavailable (no WPF)", ex); }
                UIColorSchemeManager.SetMainWindowPredicate(m => HandleUIColorSchemeChangedMessage(mainWindow, m));
                mainWindow.Shown += delegate
                {
                    if (assemblyLoadEventSubscribed)
                        AppDomain.CurrentDomain.AssemblyLoad -= CurrentDomain_AssemblyLoad;
                    assemblyLoadEventSubscribed = false;
                    Splash.StopSplash();
                    mainWindow.isAppInitialized = true;
                    // The grids skip their layout while the application starts (Grid.DuringInit, set by no other caller).
                    Grid.DuringInit = false;
                    RentaZoApp.InitializeAfterMainFormShownAsync();
                    RentaZoApp.StartupOrArgs();
                    System.Threading.Tasks.Task.Run(() => auCheckBg());
                };
                System.Windows.Forms.Application.Run(mainWindow);
                RentaZoApp.Instance.UnInitializeApp();
            }
        }

        /// <summary>The switches the program takes (see RentaZoApp.ProcessCmdLineArgs), each with its text.</summary>
        static void writeCmdLineHelp()
        {
            var res = RentaZoResourceManager.Instance;
            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine(res.GetString("RentaZoApp.CmdLineHelp.Usage"));
            sb.AppendLine("  rentazo.exe <file> [<file> ...]   " + res.GetString("RentaZoApp.CmdLineHelp.OpenFiles"));
            sb.AppendLine("  rentazo.exe <URL>   " + res.GetString("RentaZoApp.CmdLineHelp.OpenURL"));
            sb.AppendLine("  rentazo.exe /p <project guid> /d <document guid> /s <segment guid>   " + res.GetString("RentaZoApp.CmdLineHelp.OpenSegment"));
            sb.AppendLine("  rentazo.exe /?   " + res.GetString("RentaZoApp.CmdLineHelp.Help"));
            writeToConsole(sb.ToString());
        }

        /// <summary>
        /// A Windows program has no console of its own: the text goes to the console of the process that
        /// started it (where there is no kernel32, straight to the standard output).
        /// </summary>
        static void writeToConsole(string text)
        {
            bool attached = false;
            try { attached = AttachConsole(-1); } catch (Exception) { }
            Console.Write(text);
            if (attached) FreeConsole();
        }
    }
}
