/*
 * Binds a command id to a ShortcutKey as a ShortcutItem subtype, with a constructor for an unbound
 * command that starts at Keys.None and a Clone that builds a new item from the same id and key.
 */
using System;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    /// <summary>
    /// Represents a keyboard shortcut bound to a command.
    /// </summary>
    [Serializable]
    public class CommandShortcutItem : ShortcutItem
    {
        /// <summary>
        /// Default constructor for XML serialization
        /// </summary>
        public CommandShortcutItem()
        {
        }

        public CommandShortcutItem(string commandId)
        {
            this.CommandId = commandId;
            this.ShortcutKey = new ShortcutKey(Keys.None);
        }

        /// <summary>
        /// Passes key to the base constructor and also assigns ShortcutKey here.
        /// </summary>
        public CommandShortcutItem(string commandId, ShortcutKey key)
            : base(key)
        {
            this.CommandId = commandId;
            this.ShortcutKey = key;
        }

        public string CommandId { get; set; }

        public override ShortcutItem Clone()
        {
            return new CommandShortcutItem(this.CommandId, this.ShortcutKey);
        }
    }
}
