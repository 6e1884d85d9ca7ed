/*
 * Registers the main window's application-level commands in a shared binding table and sends each
 * one to ClientApplication, MainWindowManager or the find/replace singletons. The constructor
 * stores the table, creates a dispatcher tied to this handler and then fills the table.
 * UpdateCommandUI reads entries back by command id, so those entries must already exist. It works
 * out whether the online-project commands are enabled from the strongest activated edition and the
 * server session state. Close Project is enabled only while a project document is open.
 */
namespace RentaZo.Project {
   using System;
   using System.Collections.Generic;
   using RentaZo.ApplicationFramework;
   using RentaZo.Application;
   using RentaZo.Common;
   using RentaZo.Common.Activation;
   using RentaZo.Controls._AppFx_.Command;
   using RentaZo.Controls.Dictation;
   using RentaZo.Controls.Dictation.Ui;
   using RentaZo.Controls.FindReplace.Model;
   using RentaZo.Controls.WPF;
   using RentaZo.Project.LogicAndData;
   using RentaZo.Security;
   
   public class MainWindowLevelCommandHandler : ICommandHandler {
      /// <summary>
      /// The table comes from the caller, and this handler writes its bindings into it, so other
      /// holders of the table see these entries.
      /// </summary>
      private CommandBindingTable commandBindingTable;
      private readonly CommandDispatcher commandDispatcher;
      
      public MainWindowLevelCommandHandler(CommandBindingTable commandBindingTable) {
         this.commandBindingTable = commandBindingTable;
         this.commandDispatcher = new CommandDispatcher(this);
         // This must run in the constructor, because UpdateCommandUI indexes NewOnlineProject,
         // NewOnlineProjectFromTemplate and CloseProject and expects them to be present.
         this.initCommandBindingTable();
      }
      
      public CommandBindingTable CommandBindingTable {
         get {
            return this.commandBindingTable;
         }
      }

      /// <summary>
      /// A new empty array is returned on every call, so this handler reports no active child
      /// command controls.
      /// </summary>
      public IEnumerable<CommandControl> GetActiveChildren() {
         return new CommandControl[0];
      }
      
      public CommandDispatcher CommandDispatcher {
         get {
            return this.commandDispatcher;
         }
      }
      
      public void UpdateCommandUI() {
         string serverAddress = ClientApplication.Instance.ServerConnectAppMenu.ServerAddress;
         bool flag = Defines.IsMyComputerUrl(serverAddress);
         RentaZo.Activator.Common.Edition strongestEdition = ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.prRentaZo));
         // A null edition gives false, as does an edition whose type does not rank above Free.
         bool isPMEdition = (object)strongestEdition != null && strongestEdition.EditionType > RentaZo.Activator.Common.Edition.EditionTypes.Free;
         // The plain and template variants are checked against different menus' server addresses,
         // so each can be enabled on its own.
         this.commandBindingTable[AppCommands.NewOnlineProject].IsEnabled = this.isNewOnlineProjectEnabled(isPMEdition, ClientApplication.Instance.ServerConnectAppMenu.ServerAddress, false);
         this.commandBindingTable[AppCommands.NewOnlineProjectFromTemplate].IsEnabled = this.isNewOnlineProjectEnabled(isPMEdition, ClientApplication.Instance.ServerConnectAppMenuFromTemplate.ServerAddress, true);
         this.CommandBindingTable[AppCommands.CloseProject].IsEnabled = ClientApplication.Instance.CurrentProjectDocument != null;
      }
      
      private void initCommandBindingTable() {
         this.addCommand(AppCommands.NewProject, new CommandBinding.CommandHandler(this.OnNewProject));
         this.addCommand(AppCommands.NewProjectFromTemplate, new CommandBinding.CommandHandler(this.OnNewProjectFromTemplate));
         this.addCommand(AppCommands.NewOnlineProject, new CommandBinding.CommandHandler(this.OnNewOnlineProject));
         this.addCommand(AppCommands.NewOnlineProjectFromTemplate, new CommandBinding.CommandHandler(this.OnNewOnlineProjectFromTemplate));
         this.addCommand(AppCommands.ImportPackageIntoNewProject, new CommandBinding.CommandHandler(this.OnImportPackageIntoNewProject));
         this.addCommand(AppCommands.ImportPackageIntoExistingProject, new CommandBinding.CommandHandler(this.OnImportPackageIntoExistingProject));
         // ImportPackage is placed in the table with a null handler, so its id exists but binds no
         // action here.
         this.addCommandWithoutHandler(AppCommands.ImportPackage);
         this.addCommand(AppCommands.ManageLogins, new CommandBinding.CommandHandler(this.OnManageLogins));
         this.addCommand(AppCommands.CloseProject, new CommandBinding.CommandHandler(this.OnCloseProject));
         this.addCommand(AppCommands.EscapePressed, new CommandBinding.CommandHandler(this.OnEscapePressed));
         this.addCommand(AppCommands.HeyRentaZo, new CommandBinding.CommandHandler(this.OnHeyRentaZo));
      }

      /// <summary>
      /// Runs its checks in order, and the first one that fails returns false. The edition must be
      /// paid and the URL must not be the local computer. There must be a valid session. The user
      /// needs the Admin or ProjectManager role, or a PM user group. For example, a group PM
      /// limited to template projects gets false for the plain command and passes on to the
      /// server-info check for the template command.
      /// </summary>
      private bool isNewOnlineProjectEnabled(bool isPMEdition, string serverUrl, bool templateBasedProject) {
         bool flag = Defines.IsMyComputerUrl(serverUrl);
         if (!isPMEdition || flag) {
            return false;
         }
         if (!ClientSessionManager.Instance.HasValidActiveSession(serverUrl)) {
            return false;
         }
         bool flag2 = ClientSessionManager.Instance.IsUserGroupPM(serverUrl);
         if (!ClientSessionManager.Instance.ValidateRoleUI(serverUrl, false, new Role[] { Role.Admin, Role.ProjectManager }) && !flag2) {
            return false;
         }
         if (flag2 && !templateBasedProject && ClientSessionManager.Instance.CanStartOnlyTemplateBasedProjects(serverUrl)) {
            return false;
         }
         ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(serverUrl);
         // Enabled when no server info is found, or when the user's sub-vendor type is None.
         return null == serverInfo || serverInfo.UserSubVendorType == SubVendorType.None;
      }
      
      private bool OnNewProject() {
         return ClientApplication.Instance.OnNewProject(null);
      }

      private bool OnNewProjectFromTemplate() {
         return ClientApplication.Instance.NewProjectWithResult(true, null, null);
      }

      private bool OnNewOnlineProject() {
         return ClientApplication.Instance.OnNewOnlineProject(ClientApplication.Instance.ServerConnectAppMenu.ServerAddress);
      }
      
      private bool OnNewOnlineProjectFromTemplate() {
         return ClientApplication.Instance.OnNewOnlineProjectFromTemplate(ClientApplication.Instance.ServerConnectAppMenuFromTemplate.ServerAddress, null);
      }
      
      private bool OnImportPackageIntoNewProject() {
         // With a dashboard open, the server selected on the main window is the target; otherwise
         // the literal "local client" is passed.
         string importTarget = MainWindowManager.Instance.DashboardDocument != null ? ClientApplication.Instance.SelectedServerOnMainWindow : "local client";
         return ClientApplication.Instance.OnImportPackage(importTarget);
      }

      private bool OnImportPackageIntoExistingProject() {
         string importTarget = MainWindowManager.Instance.DashboardDocument != null ? ClientApplication.Instance.SelectedServerOnMainWindow : "local client";
         return ClientApplication.Instance.OnImportPackageIntoExistingProject(importTarget);
      }

      private bool OnManageLogins() {
         ManageLoginsHelper.ManageLogins();
         return true;
      }
      
      private bool OnCloseProject() {
         // Closing runs asynchronously in the main window, so true is returned at once whatever
         // the close outcome.
         MainWindowManager.Instance.TryExecuteAsyncInMainWindow(() => { ClientApplication.Instance.OnCloseProject(); }, true, false);
         return true;
      }

      private bool OnEscapePressed() {
         FindAndReplaceMode? lastOpenedMode = FindReplaceModel.Instance.LastOpenedMode;
         // Because of the short-circuit, CloseFindWindow is called only when the last opened mode
         // is QuickPane; in every other case Escape is reported as unhandled.
         return (FindAndReplaceMode?)FindAndReplaceMode.QuickPane == lastOpenedMode && FindReplaceController.Instance.CloseFindWindow();
      }

      private bool OnHeyRentaZo() {
         // The service is looked up by name each time the command runs, and the result is whatever
         // TryExecuteSyncInMainWindow reports.
         return MainWindowManager.Instance.TryExecuteSyncInMainWindow(() => {
            var service = DependencyCollector.GetDependency<IHeyRentaZoService>("HeyRentaZoService");
            ConfigurationWindow wind = new ConfigurationWindow(service);
            WpfWindowHelper.ShowDialogInMainWindow(wind);
         }, true);
      }
      
      private void addCommand(string id, CommandBinding.CommandHandler commandHandler, bool dispatchAlways = false) {
         // Assigning by id replaces any earlier binding with the same id, and dispatchAlways
         // defaults to false.
         this.CommandBindingTable[id] = new CommandBinding(id, commandHandler, dispatchAlways);
      }
      
      private void addCommandWithParam(string id, CommandBinding.CommandHandlerWithParam commandHandler) {
         this.CommandBindingTable[id] = new CommandBinding(id, commandHandler);
      }
      
      private void addCommandWithoutHandler(string id) {
         this.addCommand(id, null);
      }
   }
}
