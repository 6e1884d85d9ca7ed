/*
 * Builds the display data for one shortcut entry from a command, symbol or tag shortcut item. That
 * data is a readable name, an optional tooltip, the context the entry belongs to and whether plain
 * Return may be assigned. ToShortcutViewModel then turns the entry into the view model that
 * matches the kind of item it wraps.
 */
using System;
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.LightResources.KeyboardShortcuts;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
    public class ShortcutEditorResourceInfo
    {
        public ShortcutEditorResourceInfo(CommandShortcutItem commandItem, ShortcutContext context)
        {
            this.ShortcutItem = commandItem;
            string commandId = commandItem.CommandId;

            // A lookup result equal to the requested key is treated as a missing string, both here
            // and for the tooltip.
            string resourceKey = string.Format("Commands.{0}.ShortcutName", commandId);
            string commandName = RentaZoResourceManager.Instance.GetTrickyString(resourceKey, null);
            // fall back to the command's own name if there is no dedicated shortcut name
            if (commandName == resourceKey)
                commandName = RentaZoResourceManager.Instance.GetTrickyString(string.Format("Commands.{0}", commandId), null);
            // Ampersands and line breaks are removed, so "&Copy" is shown as "Copy" and a two-line
            // name becomes one line joined by a space.
            commandName = commandName.Replace("&", "");
            commandName = commandName.Replace(Environment.NewLine, " ");

            resourceKey = string.Format("Commands.{0}.Tooltip", commandId);
            string tooltip = RentaZoResourceManager.Instance.GetTrickyString(resourceKey, null);
            // CommandTooltip stays null when no tooltip string exists.
            if (tooltip != resourceKey)
                this.CommandTooltip = tooltip;

            this.CommandName = commandName;
            this.Context = context;
            // Only the command whose id is "Confirm" gets true here.
            this.IsReturnEnabled = commandId == "Confirm";
        }

        public ShortcutEditorResourceInfo(SymbolShortcutItem symbolItem, string description)
        {
            this.ShortcutItem = symbolItem;
            int codePoint = symbolItem.SymbolId;
            // Code points above 0xFFFF are shown as a surrogate pair, since they do not fit in a
            // single char.
            this.CommandName = string.Format(RentaZoResourceManager.Instance.GetTrickyString("Commands.InsertSpecialChar.CodePoint", null), codePoint > 0xFFFF ? (object)char.ConvertFromUtf32(codePoint) : Convert.ToChar(codePoint), description);
            this.Context = ShortcutContext.FrequentSymbols;
        }

        public ShortcutEditorResourceInfo(TagShortcutItem tag)
        {
            this.ShortcutItem = tag;
            this.CommandName = string.Format(RentaZoResourceManager.Instance.GetTrickyString("Commands.InsertTag.FriendlyName", null), tag.InlineTag.Name);
            this.Context = ShortcutContext.InlineTags;
        }

        public ShortcutItem ShortcutItem { get; private set; }
        public string CommandName { get; private set; }
        public string CommandTooltip { get; private set; }
        public bool IsReturnEnabled { get; private set; }
        public ShortcutContext Context { get; private set; }

        public ShortcutKey ShortcutKey
        {
            get
            {
                return ShortcutItem.ShortcutKey;
            }
        }

        public ShortcutViewModel ToShortcutViewModel(ResouceSelectedStateChangedEventHandler selectedStateChanged, ShortcutResourceChangedEventHandler resourceChanged, ShortcutChangedEventHandler shortcutChanged)
        {
            // Checks run in the order tag, symbol, command; any other item type throws.
            if (ShortcutItem is TagShortcutItem)
                return new TagShortcutViewModel(this, selectedStateChanged, resourceChanged, shortcutChanged);
            if (ShortcutItem is SymbolShortcutItem)
                return new SymbolShortcutViewModel(this, selectedStateChanged, resourceChanged, shortcutChanged);
            if (ShortcutItem is CommandShortcutItem)
                return new CommandShortcutViewModel(this, selectedStateChanged, resourceChanged, shortcutChanged);

            throw new ApplicationException("ShortcutItem should be a tag, a symbol or a command");
        }
    }
}
