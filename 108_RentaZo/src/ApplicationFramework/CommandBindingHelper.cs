/*
 * Collects commands for one of two UI targets, fixed by the public constructor used: a ribbon
 * command binding table or a link command control. Both chain to the private constructor, which
 * maps the optional resource type to an icon postfix and creates the context menu, its id-to-item
 * map and the set of ids. AddCommand takes the link-panel path when a link descriptor is given and
 * the ribbon path otherwise; each path throws if the helper was built for the other target. Later
 * setters act on the table in ribbon mode and on the link control plus menu items in link-panel
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls;
using System.Windows.Forms;
using RentaZo.Controls.WPF.Dashboard;
using RentaZo.Common.ResFx;
using Bridarix.Utils;
using System.Drawing;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// Common ancestor of GUI-independent and GUI-specific classes that collect command bindings.
    /// </summary>
    public class CommandBindingHelper : ICommandBindingHelper
    {
        /// <summary>
        /// Selects binding-table mode; the private constructor runs first, so the context menu
        /// already exists when a null table is rejected.
        /// </summary>
        public CommandBindingHelper(CommandBindingTable commandBindingTable, HeavyResourceTypes? resourceType = null)
            : this(resourceType)
        {
            if (commandBindingTable == null)
                throw new ArgumentNullException("commandBindingTable");

            this.commandBindingTable = commandBindingTable;
            uiMode = CommandBindingUIMode.CommandBinding;
        }

        /// <summary>
        /// Selects link-panel mode; commandBindingTable stays null, so every ribbon branch below is
        /// skipped.
        /// </summary>
        public CommandBindingHelper(LinkCommandControl linkCommandControl, HeavyResourceTypes? resourceType = null)
            : this(resourceType)
        {
            if (linkCommandControl == null)
                throw new ArgumentNullException("linkCommandControl");

            this.linkCommandControl = linkCommandControl;
            uiMode = CommandBindingUIMode.LinkPanel;
        }

        private CommandBindingHelper(HeavyResourceTypes? resourceType)
        {
            this.resourceType = resourceType;

            // Only the four listed types get a postfix; null or any other value leaves
            // resourceTypePostFix null, and that null is passed on to ImageProvider for link-panel
            // menu icons.
            if (resourceType != null)
            {
                switch (resourceType.Value)
                {
                    case HeavyResourceTypes.TranslationMemory:
                        resourceTypePostFix = "TM";
                        break;
                    case HeavyResourceTypes.TermBase:
                        resourceTypePostFix = "TB";
                        break;
                    case HeavyResourceTypes.ReferenceDocument:
                        resourceTypePostFix = "RD";
                        break;                    
                    case HeavyResourceTypes.ProjectTemplate:
                        resourceTypePostFix = "Muse";
                        break;
                }
            }

            contextMenu = new ContextMenuStrip();
            // The shared renderer is applied only when one has been set; otherwise the strip keeps
            // its default renderer.
            if (RentaZoMenuStripRenderer.TheRenderer != null)
                contextMenu.Renderer = RentaZoMenuStripRenderer.TheRenderer;
            contextMenuItems = new Dictionary<string, ToolStripMenuItem>();
            commands = new HashSet<string>();
        }

        public ContextMenuStrip ContextMenu { get { return contextMenu; } }

        public IEnumerable<string> CommandIds { get { return commands; } }

        public void AddCommand(string id, Func<bool> handler, LinkCommandDescriptor linkInfo, bool addToContextMenu = true)
        {
            // A descriptor given to a ribbon helper, or a null one given to a link-panel helper,
            // throws inside the chosen path.
            if (linkInfo != null)
                addLinkPanelCommand(id, handler, linkInfo, addToContextMenu);
            else
                addRibbonOnlyCommand(id, handler, addToContextMenu);
        }

        // Ribbon and link panel common control
        public void SetEnabled(string id, bool enabled)
        {
            if (commandBindingTable == null && linkCommandControl == null)
                throw new ApplicationException("CommandBindingTable and linkCommandControl cannot be both null");

            // In ribbon mode an id not in the table is silently ignored, because neither branch
            // runs.
            if (hasCommandBinding(id))
                commandBindingTable[id].IsEnabled = enabled;
            else if (uiMode == CommandBindingUIMode.LinkPanel)
            {
                // The link and its context-menu item, if one exists for this id, are updated
                // together so they stay in step.
                linkCommandControl.SafeSetEnabled(id, enabled);
                if (contextMenuItems.ContainsKey(id))
                    contextMenuItems[id].Enabled = enabled;
            }
        }

        // Ribbon and link panel common control
        public void SetVisible(string id, bool visible)
        {
            if (commandBindingTable == null && linkCommandControl == null)
                throw new ApplicationException("CommandBindingTable and linkCommandControl cannot be both null");
            
            // The table stores the inverse, a hidden flag, so visible=true becomes IsHidden=false.
            if (hasCommandBinding(id))
                commandBindingTable[id].IsHidden = !visible;
            else if (uiMode == CommandBindingUIMode.LinkPanel)
            {
                linkCommandControl.SafeSetVisible(id, visible);
                if (contextMenuItems.ContainsKey(id))
                    contextMenuItems[id].Visible = visible;
            }
        }

        public void AddContextMenuSeparator()
        {
            if (contextMenu != null)
                contextMenu.Items.Add(new ToolStripSeparator());
        }

        // Ribbon and link panel common control
        public void SetCaption(string id, string menuText, string linkText = "")
        {
            // An empty linkText skips the link-panel branch; in link-panel mode the binding check
            // is then false and nothing changes, so menuText reaches the menu item only with a
            // non-empty linkText.
            if (!string.IsNullOrEmpty(linkText) && uiMode == CommandBindingUIMode.LinkPanel)
            {
                linkCommandControl.Commands[id].SetCaptions(linkText, null);
                if (contextMenuItems.ContainsKey(id))
                    contextMenuItems[id].Text = menuText;
            }
            else if (hasCommandBinding(id))
            {
                commandBindingTable[id].SetCaption(menuText);
            }
        }

        public void SetRibbonTooltip(string commandId, string tooltip, string tooltipTitle)
        {
            // Tooltips exist only for ribbon bindings; in link-panel mode the call has no effect.
            if (hasCommandBinding(commandId))
                commandBindingTable[commandId].SetTooltip(tooltip, tooltipTitle);            
        }

        public void SetCommandIcons(string commandId, Image large, Image small)
        {
            // Ribbon icons are not resizable, no need to Common.GUI.ImageProvider
            if (hasCommandBinding(commandId))
                commandBindingTable[commandId].SetIcons(large, small);

            // In link-panel mode only the small image is used, on the context-menu item; the large
            // one goes only to the binding table.
            if (uiMode == CommandBindingUIMode.LinkPanel && contextMenuItems.ContainsKey(commandId))
                contextMenuItems[commandId].Image = small;
        }

        private void addLinkPanelCommand(string id, Func<bool> handler, LinkCommandDescriptor linkInfo, bool addToContextMenu)
        {
            if (uiMode != CommandBindingUIMode.LinkPanel)
                throw new ApplicationException("This method can only used with LinkCommandControl");

            if (linkInfo == null)
                throw new ArgumentNullException("linkInfo");

            // With LinkText null and addToContextMenu false the command would have no UI at all,
            // so it is refused.
            if (linkInfo.LinkText == null && !addToContextMenu)
                throw new ArgumentException("The command must be added to the context menu or as a link");

            if (addToContextMenu)
                addLinkPanelContextMenuItem(id, linkInfo.ContextMenuText, handler);

            if (linkInfo.LinkText != null)
            {
                // The link gets the same handler as the context-menu item, so both run the same
                // code.
                linkCommandControl.Commands.AddCommand(id, linkInfo.LinkText, null,
                    linkInfo.ColumnPosition, false, handler);
            }

            // The id is recorded only after both UI parts were added; an exception above leaves it
            // out of CommandIds even if the menu item was already created.
            commands.Add(id);
        }

        private void addRibbonOnlyCommand(string id, Func<bool> handler, bool addToContextMenu = true)
        {
            if (uiMode != CommandBindingUIMode.CommandBinding)
                throw new ApplicationException("This method can only used with commands bound to Ribbon");

            commandBindingTable[id] = new CommandBinding(id, handler.Invoke);
            commands.Add(id);

            // Ribbon menu items get no text or image here; they are handed to CommandManager
            // together with the resource type in addContextMenuItem.
            if (addToContextMenu)
                addContextMenuItem(id);
        }

        private bool hasCommandBinding(string commandId)
        {
            // False in link-panel mode whatever the table holds, so callers use it to pick the
            // ribbon branch.
            return uiMode == CommandBindingUIMode.CommandBinding &&
                commandBindingTable != null && commandBindingTable.Contains(commandId);
        }

        private void addContextMenuItem(string id)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            contextMenu.Items.Add(item);
            // One item is tracked per id; adding the same id twice leaves the first item in the
            // strip but no longer reachable by the setters.
            contextMenuItems[id] = item;

            // CommandManager registration happens only in ribbon mode, where the table is
            // non-null.
            if (commandBindingTable != null)
                CommandManager.Instance.AddCommand(id, item, resourceType);
        }

        private void addLinkPanelContextMenuItem(string id, string menuText, Func<bool> handler)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            contextMenu.Items.Add(item);
            contextMenuItems[id] = item;
            item.Text = menuText;

            // The icon is looked up by command id plus the postfix computed in the constructor,
            // which may be null.
            item.Image = ImageProvider.GetCommandImage(id, true, resourceTypePostFix);

            item.Click += (param0, param1) =>
                {
                    // A null handler gives a menu entry whose click does nothing; a handler's bool
                    // result is discarded.
                    if (handler != null)
                        handler();
                };
        }

        private enum CommandBindingUIMode
        {
            CommandBinding,            // Commands can be added to a CommandBindingTable. Icons are fix sized
            LinkPanel                  // Icons can be bigger
        }

        private readonly CommandBindingTable commandBindingTable;       // null if uiMode=LinkPanel
        private readonly LinkCommandControl linkCommandControl;         // null if uiMode=CommandbindingTable
        private readonly ContextMenuStrip contextMenu;                  // allowed to be null if context menu is not used
        /// <summary>
        /// Lets the setters reach the menu item created for a given command id.
        /// </summary>
        private readonly Dictionary<string, ToolStripMenuItem> contextMenuItems;
        private readonly CommandBindingUIMode uiMode;

        /// <summary>
        /// Ids added through either path, returned by CommandIds; adding an id twice keeps one
        /// entry.
        /// </summary>
        private readonly HashSet<string> commands;
        private readonly HeavyResourceTypes? resourceType;
        /// <summary>
        /// Set once in the constructor; null when the resource type is null or not one of the four
        /// mapped values.
        /// </summary>
        private string resourceTypePostFix;
    }
}
