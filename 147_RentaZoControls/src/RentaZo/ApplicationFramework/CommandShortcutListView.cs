/*
 * Presents command shortcuts as a sortable, editable list of rows that carry display text next to
 * each command id and key. A row built from a CommandShortcut takes its category and name from the
 * command that CommandManager.Instance resolves for the id. The list is filled from a
 * CommandShortcutList, edited, then written back with GetCommandShortcutList, which replaces the
 * target's contents. Lookups by key compare the combined key value and scan the rows in list
 * order.
 */
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common.Data;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using Keys = RentaZo.Common.LightResources.KeyboardShortcuts.Keys;

namespace RentaZo.ApplicationFramework
{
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

        public CommandShortcutListViewItem(CommandShortcut cmdShortCut)
        {
            this.commandId = cmdShortCut.CommandId;
            this.shortcutKey = cmdShortCut.ShortcutKey;
            Command cmd = CommandManager.Instance.GetCommand(commandId);

            // When no command resolves for the id, category and name stay null, so the row has no
            // display text.
            if (cmd != null)
            {
                this.commandCategory = cmd.DisplayCategory;
                this.commandName = cmd.DisplayName;
            }
        }

        public string CommandId
        {
            get { return commandId; }
            set { commandId = value; }
        }


        public string CommandCategory
        {
            get { return commandCategory; }
            set { commandCategory = value; }
        }


        public string CommandName
        {
            get { return commandName; }
            set { commandName = value; }
        }


        public ShortcutKey ShortcutKey
        {
            get { return shortcutKey; }
            set { shortcutKey = value; }
        }

        /// <summary>
        /// Copies the four fields into a new item, so assigning the copy's properties leaves this
        /// item unchanged.
        /// </summary>
        public CommandShortcutListViewItem Clone()
        {
            return new CommandShortcutListViewItem(commandId, commandCategory, commandName, shortcutKey);
        }
    };


    public class CommandShortcutListView : SortableBindingList<CommandShortcutListViewItem>
    {
        public CommandShortcutListView()
        {
        }
        public CommandShortcutListView(CommandShortcutList cmdShortcutList)
        {
            foreach (CommandShortcut item in cmdShortcutList.Items)
            {
                this.Add(new CommandShortcutListViewItem(item));
            }
        }

        /// <summary>
        /// Appends without clearing the rows already present, so calling it twice keeps duplicate
        /// rows.
        /// </summary>
        public void AddCommandShortcuts(CommandShortcutList cmdShortcutList)
        {
            foreach (CommandShortcut item in cmdShortcutList.Items)
            {
                this.Add(new CommandShortcutListViewItem(item));
            }
        }

        /// <summary>
        /// Overwrites the passed list: it is cleared, refilled from these rows in their current
        /// order, then sorted by key, so the view's own sort order does not carry over.
        /// </summary>
        public void GetCommandShortcutList(CommandShortcutList existingCommandShortcutList)
        {
            existingCommandShortcutList.ClearItems();

            foreach (CommandShortcutListViewItem item in this)
            {
                existingCommandShortcutList.Add(new CommandShortcut(item.CommandId, item.ShortcutKey));
            }

            existingCommandShortcutList.SortByKeys();
        }

        /// <summary>
        /// Keys here is the shortcut library's Keys type, per the alias above, and it is compared
        /// with == against CombinedKeys.
        /// </summary>
        public bool ContainsShortutKeys(Keys keys)
        {
            foreach (CommandShortcutListViewItem item in this)
            {
                if (item.ShortcutKey.CombinedKeys == keys)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first row in list order whose combined keys match, so with duplicate keys
        /// later rows are never found; returns null when nothing matches.
        /// </summary>
        public CommandShortcutListViewItem FindByShortcutKey(Keys keys)
        {
            foreach (CommandShortcutListViewItem item in this)
            {
                if (item.ShortcutKey.CombinedKeys == keys)
                {
                    return item;
                }
            }

            return null;
        }
    }

}
