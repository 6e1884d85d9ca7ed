/*
 * Pairs a command identifier with the shortcut key that triggers it. The parameterless constructor
 * lets a loader fill both properties one at a time, and Clone builds a new instance from the same
 * two values.
 */
namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// Command shortcut id and ShortcutKey pair.
    /// </summary>
    public class CommandShortcut
    {
        public CommandShortcut()
        {}

        public CommandShortcut(string commandId, ShortcutKey shortcutKey)
        {
            this.commandId = commandId;
            this.shortcutKey = shortcutKey;
        }

        private string commandId;
        public string CommandId
        {
            get { return commandId; }
            set { commandId = value; }
        }

        private ShortcutKey shortcutKey;
        public ShortcutKey ShortcutKey
        {
            get { return shortcutKey; }
            set { shortcutKey = value; }
        }

        /// <summary>
        /// Sets key code and modifiers together from one combined Keys value through the shortcut's
        /// CombinedKeys setter, which splits the value into its two parts.
        /// </summary>
        public void SetShortcutKeys(System.Windows.Forms.Keys keys)
        {
            shortcutKey.CombinedKeys = keys;
        }

        public CommandShortcut Clone()
        {
            return new CommandShortcut(commandId, shortcutKey);
        }
    }
}
