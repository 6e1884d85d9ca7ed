/*
 * Adapts keyboard shortcut lists into editable, sortable rows and back again. A
 * CommandShortcutListView is filled from a CommandShortcutList, with each CommandShortcut becoming
 * a CommandShortcutListViewItem whose category and display name are looked up in CommandManager.
 * After editing, GetCommandShortcutList writes the rows back into a list the caller supplies.
 * ReservedShortcut and ReservedShortcutList hold key combinations that belong to fixed commands,
 * and are searched by exact key value.
 */
using System.Collections.Generic;

using RentaZo.Common.LightResources.KeyboardShortcuts;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Application;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.Common.Framework;
using RentaZo.Common.LightResources;
using RentaZo.Controls.ResFx;
using Bridarix.Utils.Application;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// One editable row: the command id, the display texts shown to the user and the assigned key.
    /// </summary>
    public class CommandShortcutListViewItem
    {
        private string commandId;
        private string commandCategory;
        private string commandName;
        private ShortcutKey shortcutKey;

        public CommandShortcutListViewItem(string commandId, string commandCategory, string commandName, ShortcutKey shortcutKey)
        {
            this.commandId = commandId;
            this.commandCategory = commandCategory;
            this.commandName = commandName;
            this.shortcutKey = shortcutKey;
        }

        /// <summary>
        /// Id and key are copied from the shortcut. Category and name stay null when CommandManager
        /// knows no command with that id, so such a row still appears, but with blank texts.
        /// </summary>
        public CommandShortcutListViewItem(CommandShortcut cmdShortCut)
        {
            this.commandId = cmdShortCut.CommandId;
            this.shortcutKey = cmdShortCut.ShortcutKey;

            Command c = CommandManager.Instance.GetCommand(commandId);
            if (c != null)
            {
                commandCategory = c.DisplayCategory;
                commandName = c.DisplayName;
            }
        }

        public string CommandId {
            get { return commandId; }
            set { this.commandId = value; }
        }

        public string CommandCategory {
            get { return commandCategory; }
            set { this.commandCategory = value; }
        }

        public string CommandName {
            get { return commandName; }
            set { this.commandName = value; }
        }

        public ShortcutKey ShortcutKey {
            get { return shortcutKey; }
            set { this.shortcutKey = value; }
        }

        /// <summary>
        /// Builds a new row from the same four field values, so reassigning a property on the clone
        /// leaves this row unchanged.
        /// </summary>
        public CommandShortcutListViewItem Clone()
        {
            return new CommandShortcutListViewItem(commandId, commandCategory,
                commandName, shortcutKey);
        }
    }

    public class CommandShortcutListView : SortableBindingList<CommandShortcutListViewItem>
    {
        public CommandShortcutListView() {
        }

        /// <summary>
        /// Adds one row per item, in the order the source list yields them. AddCommandShortcuts
        /// does the same on an existing view.
        /// </summary>
        public CommandShortcutListView(CommandShortcutList cmdShortcutList) {
            foreach (CommandShortcut cs in cmdShortcutList.Items) {
                this.Add(new CommandShortcutListViewItem(cs));
            }
        }

        public void AddCommandShortcuts(CommandShortcutList cmdShortcutList)
        {
            foreach (CommandShortcut cs in cmdShortcutList.Items) {
                this.Add(new CommandShortcutListViewItem(cs));
            }
        }

        /// <summary>
        /// Replaces the whole content of the given list. It is cleared, each row's id and key
        /// become a new CommandShortcut, and the result is sorted by key, so row order in the view
        /// does not matter. Display texts are not written back.
        /// </summary>
        public void GetCommandShortcutList(CommandShortcutList existingCommandShortcutList)
        {
            existingCommandShortcutList.ClearItems();

            foreach (CommandShortcutListViewItem cs in this) {
                existingCommandShortcutList.Add(
                    new CommandShortcut( cs.CommandId, cs.ShortcutKey ));
            }

            existingCommandShortcutList.SortByKeys();
        }

        /// <summary>
        /// Linear scan comparing combined key values (key plus modifiers). The first match wins, so
        /// with duplicate keys FindByShortcutKey returns the earliest row. An empty view yields
        /// false here and null below.
        /// </summary>
        public bool ContainsShortutKeys(System.Windows.Forms.Keys keys) {
            foreach (CommandShortcutListViewItem cs in this) {
                if (cs.ShortcutKey.CombinedKeys == keys) return true;
            }
            return false;
        }

        public CommandShortcutListViewItem FindByShortcutKey(System.Windows.Forms.Keys keys) {
            foreach (CommandShortcutListViewItem cs in this) {
                if (cs.ShortcutKey.CombinedKeys == keys) return cs;
            }
            return null;
        }
    }

    public class ReservedShortcut
    {
        public readonly string CommandId;
        public readonly System.Windows.Forms.Keys Keys;
        public readonly string DisplayCategory;
        public readonly string DisplayName;

        public ReservedShortcut(string commandId, System.Windows.Forms.Keys keys, string displayCategory, string displayName)
        { 
            this.CommandId = commandId;
            this.Keys = keys;
            this.DisplayCategory = displayCategory;
            this.DisplayName = displayName;
        }
    }

    /// <summary>
    /// FindByKey returns the first entry whose Keys value equals the argument exactly, or null if
    /// none does.
    /// </summary>
    public class ReservedShortcutList : List<ReservedShortcut> {
        public ReservedShortcut FindByKey(System.Windows.Forms.Keys keys)
        {
            foreach (ReservedShortcut rs in this)
            {
                if (rs.Keys == keys) return rs;
            }
            return null;
        }
    }
}
