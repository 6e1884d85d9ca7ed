using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls._AppFx_.Command;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls;
using ParentForm=RentaZo.Controls.ParentForm;

namespace RentaZo.ApplicationFramework
{
    public abstract class CommandManager
    {
        #region Delegates
        public delegate void OnUpdateCommandUI();
        #endregion

        #region Members
        /// <summary>
        /// key: command id, value: command object
        /// </summary>
        private CommandTable applicationLevelCommandTable;
        private Form mainWindow;
        private CommandShortcutManager commandShortcutManager;
        #endregion

        #region abstract methods

        protected internal abstract CommandShortcutList createDefaultShortcutList();
        protected internal abstract KeyboardShortcutDataEx createDefaultContextShortcutList();
        #endregion

        #region virtual methods

        /// <summary>
        /// Null by default. Callers must treat null as having no reserved shortcuts.
        /// </summary>
        protected internal virtual ReservedShortcutList createNonMenuReservedShortcuts() { return null; }
        #endregion

        #region statics

        private static CommandManager commandManager;
        #endregion

        #region private members
        private Dictionary<IParentForm, WindowCommandManager> windowCommandManagers = new Dictionary<IParentForm, WindowCommandManager>();
        #endregion
        protected CommandManager(RibbonCommandForm mainWindow)
        {
            // Only one instance may exist. A second construction throws.
            if (commandManager != null)
            {
                throw new InvalidOperationException("CommandManager already created.");
            }

            // add application level commands
            applicationLevelCommandTable = new CommandTable();
            // The instance is published before the main window is registered, so code run from the
            // steps below already sees CommandManager.Instance.
            commandManager = this;
            commandManager.mainWindow = mainWindow;

            // The app-level handler's ids are read once here. Bindings added to it later do not
            // become global commands.
            foreach (string key in AppModel.Instance.AppLevelCommandHandler.CommandBindingTable.Keys)
            {
                addGlobalCommand(key);
            }

            MainWindowManager.Instance.UpdateCommandUIStates += windowManager_UpdateCommandUIStates;
            // Without a main window, no shortcut manager is created and no window is registered.
            // The CommandShortcutManager property is usable only when a main window was given.
            if (mainWindow != null)
            {
                // init short cut manager
                commandShortcutManager = new CommandShortcutManager();

                // register default command window
                RegisterCommandWindow(mainWindow, mainWindow.WindowCommandManager);

                // add commands to default command window
                mainWindow.WindowCommandManager.AddCommandsFromParentForm();

                // init short cut manager commands,it has to be done after commands are created
                commandShortcutManager.initAfterCommandsCreated();

                UpdateCommandUIStates();
            }
        }

        public void UpdateCommandUIStates()
        {
            if (CurrentWindowCommandManager == null)
                return;

            CurrentWindowCommandManager.UpdateCommandUIStates();
        }
        /// <summary>
        /// Adds new commands to the application-level command table. 
        /// </summary>
        private void addGlobalCommand(string commandId)
        {
            // istmeretlen vagy mar ismert parancs
            if (applicationLevelCommandTable.Contains(commandId))
            {
                // For a duplicate id, the first command is kept.
                return;
            }

            // Every global command routes back through the app-level handler's dispatcher.
            Command.Action action = dispatchGlobalCommand;
            applicationLevelCommandTable.Add(commandId, new Command(commandId, action, string.Empty, string.Empty));
        }

        /// <summary>
        /// Dispatches a command
        /// </summary>
        /// <param name="id"></param>
        /// <param name="param"></param>
        private bool dispatchGlobalCommand(string id, object param)
        {
            ICommandHandler appLevelCommand = AppModel.Instance.AppLevelCommandHandler;
            bool handled;
            // The handled flag is discarded; only the dispatcher's result is returned.
            return appLevelCommand.CommandDispatcher.DispatchCommand(id, param, false, out handled);
        }

        public Command GetCommand(string key)
        {
            if (commandManager == null)
            {
                return null;
            }

            // A global command shadows a window command with the same id.
            if (applicationLevelCommandTable.Contains(key))
            {
                return applicationLevelCommandTable[key];
            }
            else
            {
                return getCommandFromCurrentWindow(key); 
            }
        }

        /// <summary>
        /// Gets a global command 
        /// </summary>
        /// <param name="commandId"></param>
        /// <returns></returns>
        public Command GetGlobalCommand(string commandId)
        {
            if (commandManager == null || !applicationLevelCommandTable.Contains(commandId))
            {
                return null;
            }

            return applicationLevelCommandTable[commandId];
        }

        /// <summary>
        /// Tests wether a command id "IS" already registered in the applicationLevelCommandTable
        /// </summary>
        public bool IsGlobalCommand(string commandId)
        {
            return commandManager == null ? false : applicationLevelCommandTable.Contains(commandId);
        }

        /// <summary>
        /// Gets a list of a command from all registered window e.g MainWindow command form or TransMemo command form
        /// window command will return first.
        /// </summary>
        /// <param name="commandId"></param>
        /// <returns></returns>
        public List<Command> GetCommandFromAllWindow(string commandId)
        {
            var result = new List<Command>();
            if (commandManager == null)
            {
                return result;
            }

            // The global command comes first, if there is one. Then comes one entry per window
            // that knows the id, in dictionary order.
            if (applicationLevelCommandTable.Contains(commandId))
            {
                result.Add(applicationLevelCommandTable[commandId]);
            }

            foreach (var item in windowCommandManagers)
            {
                var cmd = item.Value.GetCommand(commandId);
                if (cmd != null)
                {
                    result.Add(cmd);
                }
            }

            return result;
        }

        /// <summary>
        /// Registers a command window. Usually called in the constructor of a form
        /// </summary>
        public void RegisterCommandWindow(RibbonCommandForm form, WindowCommandManager manager)
        {
            // Registering the same form again replaces its manager.
            windowCommandManagers[ParentForm.CreateParentForm(form)] = manager;
        }

        /// <summary>
        /// Unregisters a compand windows. Generally called in the Dispose or OnClosed method of a form
        /// </summary>
        public void UnRegisterCommandWindow(RibbonCommandForm form)
        {
            WindowCommandManager manager = null;
            // Each lookup builds a fresh ParentForm key, so this relies on keys for the same form
            // comparing equal. Unknown forms are ignored. The manager is cleaned up before it is
            // removed.
            if (windowCommandManagers.TryGetValue(ParentForm.CreateParentForm(form), out manager))
            {
                manager.CleanUp();
                windowCommandManagers.Remove(ParentForm.CreateParentForm(form));
            }
        }

        private Command getCommandFromCurrentWindow(string key)
        {
            if (CurrentWindowCommandManager == null)
            {
                return null;
            }

            return CurrentWindowCommandManager.GetCommand(key);
        }

        public WindowCommandManager CurrentWindowCommandManager
        {
            get
            {
                // No window command managers registered

                if (windowCommandManagers.Count == 0)
                {
                    return null;
                }

                // Keyed by the calling thread's parent form. It falls back to the main window's
                // manager, then to null.
                if (!windowCommandManagers.ContainsKey(ThreadParentFormHelper.CurrentThreadsParentForm))
                {
                    var pf = ParentForm.CreateParentForm(mainWindow);

                    //Command Control thread not found, Implicit relationship between Mainwindows Parent form and currentthread.
                    //When worker is created on Mainwindow Parent form, for some reason the created thread does not get the parent form kept on the Mainwindow

                    if (windowCommandManagers.ContainsKey(pf))
                        return windowCommandManagers[pf];

                    return null;
                }

                return windowCommandManagers[ThreadParentFormHelper.CurrentThreadsParentForm];
            }

        }


        public static CommandManager Instance
        {
            get { return commandManager; }
        }

        /// <summary>
        /// 222's QA module adds its menu item and command through the application's command manager: handed on to the
        /// window command manager of the calling thread's form.
        /// </summary>
        public ToolStripMenuItem AddMenuItemAndCommand(string menuText, string menuItemTag, bool appendLimiter, string senderModule, string commandId)
        {
            return CurrentWindowCommandManager.AddMenuItemAndCommand(menuText, menuItemTag, appendLimiter, senderModule, commandId);
        }

        /// <summary>
        /// 222's QA module binds a classic menu item to a command id: handed on as AddMenuItemAndCommand does.
        /// </summary>
        public void AddCommand(string commandId, MenuItem menuItem)
        {
            CurrentWindowCommandManager.AddCommand(commandId, menuItem);
        }

        /// <summary>
        /// gets the command shortcut manager
        /// </summary>
        public CommandShortcutManager CommandShortcutManager
        {
            get
            {
                // Resources are refreshed on every read of this property.
                commandShortcutManager.RefreshResource();
                return commandShortcutManager;
            }
        }

        private void windowManager_UpdateCommandUIStates(object sender, EventArgs e)
        {
            UpdateCommandUIStates();
        }
    }
}
