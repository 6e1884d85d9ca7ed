using System;
using System.Collections.Generic;

namespace RentaZo.ApplicationFramework.Legacy
{
    /// <summary>
    /// The older window manager: the open documents, the active one and the active command control, and the
    /// commands the window manager itself handles. No part holds it (147's MainWindowManager is the current one,
    /// with MainWindowCommandControl); written from the calls of the older CommandManager (Instance, DispatchCommand
    /// as the commands' action, the UpdateCommandUIStates event, HasCommandHandler, ActiveCommandControl,
    /// Documents, ProjectDocument, ActiveDocument), CommandShortcutManager (DispatchCommand) and
    /// AddTermEnabledControl (ProjectDocument), this namespace.
    /// </summary>
    public class WindowManager
    {
        private static readonly WindowManager instance = new WindowManager();

        private readonly CommandBindingTable commandBindingTable = new CommandBindingTable();

        private readonly List<Document> documents = new List<Document>();

        /// <summary>The single window manager.</summary>
        public static WindowManager Instance
        {
            get { return instance; }
        }

        /// <summary>Raised when the command states have to be brought up to date.</summary>
        public event EventHandler UpdateCommandUIStates;

        /// <summary>The command control that has the focus; null when none.</summary>
        public CommandControl ActiveCommandControl { get; set; }

        /// <summary>The open documents.</summary>
        public List<Document> Documents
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
