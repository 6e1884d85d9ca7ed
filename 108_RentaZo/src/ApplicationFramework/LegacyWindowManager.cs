using System;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.ApplicationFramework.Legacy
{
    /// <summary>
    /// The older window manager: the open documents, the active one and the active command control, and the
    /// commands the window manager itself handles. No part holds it (147's MainWindowManager is the current one,
    /// with MainWindowCommandControl); written from the calls of the older CommandManager (Instance, DispatchCommand
    /// as the commands' action, the UpdateCommandUIStates event, HasCommandHandler, ActiveCommandControl,
    /// Documents, ProjectDocument, ActiveDocument), CommandShortcutManager (DispatchCommand), AppModel (Init with the
    /// global command table, Instance) and AddTermEnabledControl (ProjectDocument), this namespace.
    /// </summary>
    public class WindowManager
    {
        private static WindowManager instance;

        private readonly CommandBindingTable commandBindingTable;

        private readonly DocumentCollection documents = new DocumentCollection();

        private WindowManager(CommandBindingTable globalCommandTable)
        {
            commandBindingTable = globalCommandTable ?? new CommandBindingTable();
        }

        /// <summary>
        /// Makes the window manager of the main window (its tabs, its notification bar container); the commands of the
        /// global table are the ones the window manager itself handles.
        /// </summary>
        public static void Init(Form mainWindow, MainTabControl mainTabCtrl, AutoSizedPanel notificationBarContainer, CommandBindingTable globalCommandTable)
        {
            instance = new WindowManager(globalCommandTable);
        }

        /// <summary>The single window manager; null until Init.</summary>
        public static WindowManager Instance
        {
            get { return instance; }
        }

        /// <summary>Raised when the command states have to be brought up to date.</summary>
        public event EventHandler UpdateCommandUIStates;

        /// <summary>The command control that has the focus; null when none.</summary>
        public CommandControl ActiveCommandControl { get; set; }

        /// <summary>The open documents.</summary>
        public DocumentCollection Documents
        {
            get { return documents; }
        }

        /// <summary>The document whose tab is active; null when none.</summary>
        public Document ActiveDocument { get; set; }

        /// <summary>The open project document; null when no project is open.</summary>
        public Document ProjectDocument { get; set; }

        /// <summary>True when the window manager itself has a binding for the command.</summary>
        public bool HasCommandHandler(string id)
        {
            return commandBindingTable.Contains(id);
        }

        /// <summary>
        /// Runs a command: the active command control's binding first, else the window manager's own binding.
        /// False when neither has one or the binding refused it.
        /// </summary>
        public bool DispatchCommand(string id)
        {
            bool hasHandler = false;
            if (ActiveCommandControl != null)
            {
                bool result = ActiveCommandControl.dispatchCommand(id, null, false, out hasHandler);
                if (hasHandler)
                {
                    return result;
                }
            }
            CommandBinding binding = commandBindingTable[id];
            return binding != null && binding.Execute();
        }
    }
}
