/*
 * Keeps the running application's keyboard shortcut table, which decides which key combination
 * dispatches which command. The constructor collects reserved shortcuts and locates the single
 * KeyboardShortcuts resource. initAfterCommandsCreated then merges the stored user list with the
 * defaults, drops entries for unknown commands or reserved keys, and saves when the merge changed
 * things. HandleKeyDown filters a keystroke and dispatches the matching command through
 * WindowManager. The registry's change event and RefreshResource both rebuild the table from
 * storage, so commandShortcuts is replaced rather than edited on each reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Common.Application;
using Bridarix.Utils;
using RentaZo.Common.Data;
using DevExpress.XtraBars;
using RentaZo.Controls;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.Common.Framework;
using System.Windows.Forms;
using Bridarix.Utils.Application;


namespace RentaZo.ApplicationFramework.Legacy
{
    public partial class CommandShortcutManager
    {
        /// <summary>
        /// Key combinations held by fixed commands. User shortcuts that collide with them are
        /// rejected in addCommandShortcutIfCommandExists.
        /// </summary>
        private ReservedShortcutList reservedShortcuts;
        /// <summary>
        /// The active table. It is null until initAfterCommandsCreated first runs, so
        /// CommandShortcuts, HandleKeyDown and the menu text methods need that call to have
        /// happened first.
        /// </summary>
        private CommandShortcutList commandShortcuts;

        private ProjectResourceRegistry keyboardShortcutResourceRegistry;
        /// <summary>
        /// The KeyboardShortcuts resource whose Url and Guid address every load and save.
        /// </summary>
        private ResourceRef currentKSResource;

        internal CommandShortcutManager()
        {
            // Filled from CommandManager. An empty list is used when it returns null, so later
            // lookups need no null checks.
            reservedShortcuts = createNonMenuReservedShortcuts();
            if (reservedShortcuts == null)
            {
                reservedShortcuts = new ReservedShortcutList();
            }

            // Blocks the constructor until the asynchronous creation finishes, before the registry
            // is loaded.
            ClientResourceManager.EnsureCreatedAsync().Wait();

            keyboardShortcutResourceRegistry = ProjectResourceRegistry.LoadAndOpenApplicationOrDefaultResources("KeyboardShortcuts");
            keyboardShortcutResourceRegistry.ListChanged += new ProjectResourceRegistry.ResourceRegistryChangedHandler(keyboardShortcutResourceRegistry_ListChanged);
            // One resource is expected; having none is treated as fatal.
            currentKSResource = keyboardShortcutResourceRegistry.GetSingleResource();
            if (currentKSResource == null)
            {
                throw new System.ApplicationException("The application default keyboard shourtcuts could not be loaded. This should not happen.");
            }

            // A resource whose URL is not on the local machine is handed to RemoteResourceUpdater
            // for updating.
            if (!Defines.IsMyComputerUrl(currentKSResource.Url))
            {
                RemoteResourceUpdater.UpdateResources(new ResourceRef[] { currentKSResource },
                    "KeyboardShortcuts", true);
            }            
        }

        /// <summary>
        /// Returns a clone, so callers can edit the list without changing the active table.
        /// </summary>
        public CommandShortcutList CommandShortcuts
        {
            get
            {
                return commandShortcuts.Clone();
            }
        }

        public ProjectResourceRegistry KeyboardShortcutResourceRegistry
        {
            get
            {
                return keyboardShortcutResourceRegistry;
            }
        }

        /// <summary>
        /// Returns true only when a shortcut matched and DispatchCommand returned true. The key
        /// data is cast by numeric value into the shortcut library's own Keys enum.
        /// </summary>
        public bool HandleKeyDown(System.Windows.Forms.Keys keyData)
        {
            RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey sk = new RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey((Common.LightResources.KeyboardShortcuts.Keys)keyData);

            //no need to screen everthing out.
            if (sk.Modifiers == Common.LightResources.KeyboardShortcuts.Keys.None ||
                sk.Modifiers == Common.LightResources.KeyboardShortcuts.Keys.Shift) {
                // Unmodified or Shift-only keys are ignored unless they are F1 to F12, Enter or
                // Insert. For example, plain A or Shift+A returns false without any lookup, while
                // F5, Shift+Enter or Ctrl+A go on to the table.
                if ((sk.Key < Common.LightResources.KeyboardShortcuts.Keys.F1 ||
                     sk.Key > Common.LightResources.KeyboardShortcuts.Keys.F12) &&
                     sk.Key != Common.LightResources.KeyboardShortcuts.Keys.Enter &&
                     sk.Key != Common.LightResources.KeyboardShortcuts.Keys.Insert) {
                    return false;
                }
            }

            // The lookup compares key and modifiers together, so Ctrl+S and Ctrl+Shift+S are
            // different entries.
            CommandShortcut cs = findCommandShortcut(sk);
            if (cs != null)
            {
                return WindowManager.Instance.DispatchCommand(cs.CommandId);
            }

            return false;
        }

        public ReservedShortcut FindReservedShortcut(System.Windows.Forms.Keys key)
        {
            // None never matches, so an unassigned shortcut is not treated as reserved.
            if (key == System.Windows.Forms.Keys.None) return null;

            return reservedShortcuts.FindByKey(key);
        }


        /// <summary>
        /// Menu items are tied to commands by name: an item named m_Save shows the shortcut of
        /// command Save. A configured shortcut wins, and the reserved list is consulted only when
        /// none is configured. Items with neither keep their current text.
        /// </summary>
        public void UpdateContextMenuShortcutStrings(ContextMenuStrip cms)
        {
            foreach (ToolStripItem item in cms.Items) {
                ToolStripMenuItem smaller = item as ToolStripMenuItem;
                if (smaller != null && smaller.Name.StartsWith("m_")) {
                    string commandName = smaller.Name.Substring(2);

                    bool found = false;
                    foreach (CommandShortcut cs in commandShortcuts.Items) {
                        if (cs.CommandId == commandName) {
                            // Item found, set it
                            smaller.ShortcutKeyDisplayString = cs.ShortcutKey.ToString();
                            found = true;
                            break;
                        }
                    }

                    if (!found) {
                        ReservedShortcut rs = reservedShortcuts.FirstOrDefault(
                            s => s.CommandId == commandName);
                        if (rs != null) {
                            smaller.ShortcutKeyDisplayString = new RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey((Common.LightResources.KeyboardShortcuts.Keys)rs.Keys).ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the active table from storage. Precedence is the first stored entry per command
        /// id, then defaults for commands the stored list does not mention. Entries for missing
        /// commands are dropped on both sides, and reserved keys are cleared rather than added.
        /// </summary>
        internal void initAfterCommandsCreated()
        {
            CommandShortcutList newCommandShortcutList = loadCommandShortcuts();

            commandShortcuts = new CommandShortcutList();
            // The stored timestamp is kept so RefreshResource can compare it against newer data.
            commandShortcuts.Timestamp = newCommandShortcutList.Timestamp;

            CommandShortcutList defShortcuts = GetDefaultShortcutList();

            newCommandShortcutList.DropNonExistentShortcuts();
            defShortcuts.DropNonExistentShortcuts();

            Dictionary<string, CommandShortcut> commands = new Dictionary<string, CommandShortcut>();
            bool addedNewDefaults = false;
            foreach (CommandShortcut cs in newCommandShortcutList.Items)
            {
                if (!commands.ContainsKey(cs.CommandId))
                {
                    commands[cs.CommandId] = cs;
                    addCommandShortcutIfCommandExists(cs);
                }
                else
                {
                    // A repeated command id in the stored list is skipped and marks the table for
                    // saving, so the deduplicated list is written back.
                    addedNewDefaults = true;
                }
            }
            foreach (CommandShortcut cs in defShortcuts.Items)
            {
                if (!commands.ContainsKey(cs.CommandId))
                {
                    commands[cs.CommandId] = cs;
                    // Defaults fill in commands that the stored list lacks. addedNewDefaults takes
                    // the return value of each of these calls.
                    addedNewDefaults = addCommandShortcutIfCommandExists(cs);
                }
            }

            commandShortcuts.SortByKeys();

            // The ribbon's F10 menu key is enabled only when no command shortcut uses F10, so the
            // two never compete for that key.
            AppModel.Instance.RibbonControl.Manager.UseF10KeyForMenu =
                !(CommandManager.Instance.CommandShortcutManager.CommandShortcuts.Find(Common.LightResources.KeyboardShortcuts.Keys.F10) != null);

            if (addedNewDefaults)
            {
                // save, so the defaults become permanent
                try
                {
                    // A failed save is logged and startup continues with the in-memory table.
                    saveCurrentKeyboardShortcutSettings();
                }
                catch (Exception e)
                {
                    string description = "Failed to save user's local keyboard shortcuts resource at startup; details:\r\n";
                    Log.WriteError(description, e);
                }
            }
        }

        /// <summary>
        /// On a reload that fell back to defaults, the resource reference is refreshed and the
        /// table rebuilt. Application settings are saved for every change event, whatever its kind.
        /// </summary>
        private void keyboardShortcutResourceRegistry_ListChanged(ProjectResourceRegistry sender, string objectId, ResourceRef changedResource, ProjectResourceRegistry.ResourceChangeEvent changeEvent)
        {
            if (changeEvent == ProjectResourceRegistry.ResourceChangeEvent.ReloadedWithDefaultFallback)
            {
                currentKSResource = keyboardShortcutResourceRegistry.GetSingleResource();
                if (currentKSResource == null)
                {
                    throw new System.ApplicationException("The application default keyboard shourtcuts could not be loaded. This should not happen.");
                }

                initAfterCommandsCreated();
            }

            keyboardShortcutResourceRegistry.SaveApplicationSettings();
        }

        /// <summary>
        /// Returns false only when the command id is unknown. A command whose key is reserved still
        /// returns true, but its key is reset to None and it is left out of the table. Enter and
        /// Space skip the reserved check, so they can be assigned even if they appear in the
        /// reserved list.
        /// </summary>
        private bool addCommandShortcutIfCommandExists(CommandShortcut cs)
        {
            Command command = CommandManager.Instance.GetCommand(cs.CommandId);
            if (command == null)
            {
                return false;
            }

            command.UpdateShortcutKeyText(cs.ShortcutKey.ToString());

            ReservedShortcut rs = null;
            if (cs.ShortcutKey.Key != Common.LightResources.KeyboardShortcuts.Keys.Enter && cs.ShortcutKey.Key != RentaZo.Common.LightResources.KeyboardShortcuts.Keys.Space) {
                rs = this.FindReservedShortcut((System.Windows.Forms.Keys)cs.ShortcutKey.CombinedKeys);
            }
            if (rs != null)
            {
                Log.Write("Invalid keyboard shortcut assignment, reserved shortcut: " + cs.ToString());
                cs.SetShortcutKeys( Common.LightResources.KeyboardShortcuts.Keys.None);
            }
            else
            {
                this.commandShortcuts.Add(cs);
            }
            return true;
        }

        #region Shortcut management helper methods
        /// <summary>
        /// Create the reserved shortcuts for the 'Non menu' commands.
        /// </summary>
        private ReservedShortcutList createNonMenuReservedShortcuts()
        {
            return CommandManager.Instance.createNonMenuReservedShortcuts();
        }

        private RentaZo.Common.LightResources.KeyboardShortcuts.CommandShortcut findCommandShortcut(RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey sk)
        {
            CommandShortcut cs = commandShortcuts.Find(sk.CombinedKeys);
            return cs;
        }

        /// <summary>
        /// Pushes each shortcut's text into its command, skipping ids that CommandManager does not
        /// know.
        /// </summary>
        private void updateMenuShortcutText()
        {
            CommandManager cm = CommandManager.Instance;
            Command command;
            foreach (CommandShortcut cs in commandShortcuts.Items )
            {
                command = cm.GetCommand(cs.CommandId);
                if (command != null)
                {
                    command.UpdateShortcutKeyText(cs.ShortcutKey.ToString());
                }
            }
        }
        #endregion

        /// <summary>
        /// Keys.None entries are ignored, matching FindReservedShortcut, which never looks up None.
        /// </summary>
        internal void addReservedShortcut(ReservedShortcut rs)
        {
            if (rs.Keys == System.Windows.Forms.Keys.None) return;

            this.reservedShortcuts.Add(rs);
        }

        /// <summary>
        /// Rebuilds only when the resource manager reports data newer than the timestamp taken at
        /// the last load.
        /// </summary>
        public void RefreshResource()
        {
            if (GlobalServiceManager.Instance.BaseServices.ClientResourceManager.IsNewVersionOfDataAvailable(currentKSResource.Url, currentKSResource.Guid, commandShortcuts.Timestamp))
            {
                initAfterCommandsCreated();
            }
        }

        /// <summary>
        /// Open, read and close are paired. CloseResource runs only when OpenResource succeeded,
        /// and it still runs when GetData throws; the exception then reaches the caller.
        /// </summary>
        private CommandShortcutList loadCommandShortcuts()
        {
            bool wasOpen = false;

            try
            {
                GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(currentKSResource.Url, "KeyboardShortcuts", currentKSResource.Guid);
                wasOpen = true;
                return (CommandShortcutList)GlobalServiceManager.Instance.BaseServices.ClientResourceManager.GetData(currentKSResource.Url, "KeyboardShortcuts", currentKSResource.Guid);
            }
            finally
            {
                if (wasOpen)
                {
                    GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(currentKSResource.Url, currentKSResource.Guid);
                }
            }
        }

        public CommandShortcutList GetDefaultShortcutList()
        {
            return CommandManager.Instance.createDefaultShortcutList();
        }


        /// <summary>
        /// Writes the active table itself, not a clone, with the same open and close pairing as
        /// loadCommandShortcuts.
        /// </summary>
        private void saveCurrentKeyboardShortcutSettings()
        {
            bool wasOpen = false;

            try
            {
                GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(currentKSResource.Url, "KeyboardShortcuts", currentKSResource.Guid);
                wasOpen = true;
                GlobalServiceManager.Instance.BaseServices.ClientResourceManager.SaveData(currentKSResource.Url, "KeyboardShortcuts", currentKSResource.Guid, commandShortcuts);
            }
            finally
            {
                if (wasOpen)
                {
                    GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(currentKSResource.Url, currentKSResource.Guid);
                }
            }
        }
    }
}
