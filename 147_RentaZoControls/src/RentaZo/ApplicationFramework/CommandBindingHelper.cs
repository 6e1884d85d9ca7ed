/*
 * Builds the commands of one view in one of two modes fixed by the constructor: ribbon mode stores
 * a CommandBinding per ID in a CommandBindingTable, and link-panel mode adds links to a
 * LinkCommandControl. In both modes it can also fill a shared context menu, keeping each item by
 * ID so later enable, visible, caption and icon calls reach it. AddCommand picks the path from
 * whether link info is given, and each path throws when it does not match the mode. The optional
 * resource type adds a postfix to image lookups in link-panel mode and is passed to the window
 * command manager for ribbon context items.
 */
using DevExpress.XtraBars.Ribbon;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.ApplicationFramework.Images;
using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;
using RentaZo.Controls.Telemetry;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework
{
  public class CommandBindingHelper : ICommandBindingHelper
  {
    private readonly CommandBindingTable? commandBindingTable;
    private readonly LinkCommandControl? linkCommandControl;
    private readonly ContextMenuStripEx contextMenu;
    private readonly Dictionary<string, ToolStripMenuItem> contextMenuItems;
    /// <summary>
    /// Set once by the public constructors; hasCommandBinding is true only in CommandBinding mode,
    /// so every ribbon-only call is a no-op in LinkPanel mode.
    /// </summary>
    private readonly CommandBindingHelper.CommandBindingUIMode uiMode;
    private readonly HeavyResourceTypes? resourceType;
    /// <summary>
    /// Stays null when there is no resource type or the type is outside the four mapped here, and
    /// is then passed to ImageProvider as null.
    /// </summary>
    private string? resourceTypePostFix;
    /// <summary>
    /// Holds every ID added by either path, with duplicates collapsed; exposed through CommandIds.
    /// </summary>
    private readonly HashSet<string> commands;

    /// <summary>
    /// Shared by both public constructors, which run it first and then set the mode and their
    /// single UI target.
    /// </summary>
    private CommandBindingHelper(HeavyResourceTypes? resourceType)
    {
      this.resourceType = resourceType;
      if (resourceType.HasValue)
      {
        switch (resourceType.Value)
        {
                    case HeavyResourceTypes.TranslationMemory:
                        this.resourceTypePostFix = "TM";
                        break;
                    case HeavyResourceTypes.Termbase:
                        this.resourceTypePostFix = "TB";
                        break;
                    case HeavyResourceTypes.RegExpDictionary:
                        this.resourceTypePostFix = "RD";
                        break;
                    case HeavyResourceTypes.Muse:
                        this.resourceTypePostFix = "Muse";
                        break;
        }
      }
      this.contextMenu = new ContextMenuStripEx();
      this.contextMenuItems = new Dictionary<string, ToolStripMenuItem>();
      this.commands = new HashSet<string>();
    }

    public CommandBindingHelper(CommandBindingTable commandBindingTable, HeavyResourceTypes? resourceType = null)
      : this(resourceType)
    {
      if (commandBindingTable == null)
        throw new ArgumentNullException(nameof (commandBindingTable));
      this.commandBindingTable = commandBindingTable;
      this.uiMode = CommandBindingHelper.CommandBindingUIMode.CommandBinding;
    }

    public CommandBindingHelper(LinkCommandControl linkCommandControl, HeavyResourceTypes? resourceType = null)
      : this(resourceType)
    {
      if (linkCommandControl == null)
        throw new ArgumentNullException(nameof(linkCommandControl));
      this.linkCommandControl = linkCommandControl;
      this.uiMode = CommandBindingHelper.CommandBindingUIMode.LinkPanel;
    }

    public ContextMenuStrip ContextMenu => (ContextMenuStrip) this.contextMenu;

    public IEnumerable<string> CommandIds => (IEnumerable<string>) this.commands;

    /// <summary>
    /// Example: passing link info to a ribbon-mode helper makes addLinkPanelCommand throw
    /// ApplicationException, and passing none to a link-panel helper makes addRibbonOnlyCommand
    /// throw.
    /// </summary>
    public void AddCommand(string id, Func<bool> handler, LinkCommandDescriptor? linkInfo, bool addToContextMenu = true)
    {
      if (linkInfo != null)
        this.addLinkPanelCommand(id, handler, linkInfo, addToContextMenu);
      else
        this.addRibbonOnlyCommand(id, handler, addToContextMenu);
    }

    public void SetEnabled(string id, bool enabled)
    {
      if (this.commandBindingTable == null && this.linkCommandControl == null)
        throw new ApplicationException("CommandBindingTable and linkCommandControl cannot be both null");
      // Ribbon mode sets state through the binding, which looks the Command up by ID; in ribbon
      // mode an ID with no binding is ignored.
      if (this.hasCommandBinding(id))
      {
        this.commandBindingTable[id].IsEnabled = enabled;
      }
      else
      {
        if (this.uiMode != CommandBindingHelper.CommandBindingUIMode.LinkPanel)
          return;
        // In link-panel mode the link and the context menu item are set one after the other, and
        // the menu item only if one was added for this ID.
        this.linkCommandControl.SafeSetEnabled(id, enabled);
        if (!this.contextMenuItems.ContainsKey(id))
          return;
        this.contextMenuItems[id].Enabled = enabled;
      }
    }

    public void SetVisible(string id, bool visible)
    {
      if (this.commandBindingTable == null && this.linkCommandControl == null)
        throw new ApplicationException("CommandBindingTable and linkCommandControl cannot be both null");
      if (this.hasCommandBinding(id))
      {
        // The binding exposes hidden rather than visible, so the value is inverted here.
        this.commandBindingTable[id].IsHidden = !visible;
      }
      else
      {
        if (this.uiMode != CommandBindingHelper.CommandBindingUIMode.LinkPanel)
          return;
        this.linkCommandControl.SafeSetVisible(id, visible);
        if (!this.contextMenuItems.ContainsKey(id))
          return;
        this.contextMenuItems[id].Visible = visible;
      }
    }

    public void AddContextMenuSeparator()
    {
      if (this.contextMenu == null)
        return;
      this.contextMenu.Items.Add((ToolStripItem) new ToolStripSeparator());
    }

    /// <summary>
    /// Link panel captions change only when link text is given; otherwise the ribbon binding, if
    /// any, is updated. The link takes the link text and the context menu item the menu text.
    /// </summary>
    public void SetCaption(string id, string menuText, string linkText = "")
    {
      if (!string.IsNullOrEmpty(linkText) && this.uiMode == CommandBindingHelper.CommandBindingUIMode.LinkPanel)
      {
        this.linkCommandControl.Commands[id].SetCaptions(linkText, (string) null);
        if (!this.contextMenuItems.ContainsKey(id))
          return;
        this.contextMenuItems[id].Text = menuText;
      }
      else
      {
        // In link-panel mode hasCommandBinding is false, so a call with empty link text changes
        // neither the link nor the menu item.
        if (!this.hasCommandBinding(id))
          return;
        this.commandBindingTable[id].SetCaption(menuText);
      }
    }

    public void SetRibbonTooltip(string commandId, string tooltip, string tooltipTitle)
    {
      // Tooltips exist only for ribbon bindings; in link-panel mode this does nothing.
      if (!this.hasCommandBinding(commandId))
        return;
      this.commandBindingTable[commandId].SetTooltip(tooltip, tooltipTitle);
    }

    public void SetCommandIcons(string commandId, System.Drawing.Image large, System.Drawing.Image small)
    {
      if (this.hasCommandBinding(commandId))
        this.commandBindingTable[commandId].SetIcons(large, small);
      // The link-panel context menu item takes only the small image, while ribbon bindings get
      // both sizes.
      if (this.uiMode != CommandBindingHelper.CommandBindingUIMode.LinkPanel || !this.contextMenuItems.ContainsKey(commandId))
        return;
      this.contextMenuItems[commandId].Image = small;
    }

    private void addLinkPanelCommand(
      string id,
      Func<bool> handler,
      LinkCommandDescriptor linkInfo,
      bool addToContextMenu)
    {
      if (this.uiMode != CommandBindingHelper.CommandBindingUIMode.LinkPanel)
        throw new ApplicationException("This method can only used with LinkCommandControl");
      if (linkInfo == null)
        throw new ArgumentNullException(nameof (linkInfo));
      // A command must appear somewhere: with no link text and no context menu item it throws
      // before anything is added.
      if (linkInfo.LinkText == null && !addToContextMenu)
        throw new ArgumentException("The command must be added to the context menu or as a link");
      if (addToContextMenu)
        this.addLinkPanelContextMenuItem(id, linkInfo.ContextMenuText, handler);
      // The same handler is passed to the link and to the menu item's click.
      if (linkInfo.LinkText != null)
        this.linkCommandControl.Commands.AddCommand(id, linkInfo.LinkText, (ImageList) null, linkInfo.ColumnPosition, false, handler);
      this.commands.Add(id);
    }

    private void addRibbonOnlyCommand(string id, Func<bool> handler, bool addToContextMenu = true)
    {
      if (this.uiMode != CommandBindingHelper.CommandBindingUIMode.CommandBinding)
        throw new ApplicationException("This method can only used with commands bound to Ribbon");
      // Assigning through the indexer replaces any binding already stored for the ID instead of
      // throwing as Add would; the Func<bool> is adapted to the CommandHandler delegate, and
      // dispatchAlways is false.
      this.commandBindingTable[id] = new CommandBinding(id, new CommandBinding.CommandHandler(handler.Invoke), false);
      this.commands.Add(id);
      if (!addToContextMenu)
        return;
      this.addContextMenuItem(id);
    }

    private bool hasCommandBinding(string commandId) => this.uiMode == CommandBindingHelper.CommandBindingUIMode.CommandBinding && this.commandBindingTable != null && this.commandBindingTable.Contains(commandId);

    private void addContextMenuItem(string id)
    {
      ToolStripMenuItem stripMenuItem = new ToolStripMenuItem();
      this.contextMenu.Items.Add((ToolStripItem) stripMenuItem);
      // A repeated ID overwrites the dictionary entry, but the earlier item stays in the menu, so
      // later state calls reach only the newest item.
      this.contextMenuItems[id] = stripMenuItem;
      if (this.commandBindingTable == null)
        return;
      // The item gets no text or image here; it is handed with the resource type to the current
      // window's command manager.
      CommandManager.Instance.CurrentWindowCommandManager.AddCommand(id, (ToolStripMenuItem) stripMenuItem, this.resourceType);
    }

    private void addLinkPanelContextMenuItem(
      string id,
      string menuText,
      Func<bool> handler)
    {
      ToolStripMenuItem stripMenuItem = new ToolStripMenuItem();
      this.contextMenu.Items.Add((ToolStripItem) stripMenuItem);
      this.contextMenuItems[id] = stripMenuItem;
      stripMenuItem.Text = menuText;
      // The postfix chooses a resource-specific image for the same ID, following the mapping in
      // the private constructor.
      stripMenuItem.Image = ImageProvider.GetImage(id, true, this.resourceTypePostFix);
      // Only "ResourceEdit" also records a TMEditorOpenEvent with source "ContextMenu" before its
      // handler runs; the logger is resolved on each click and skipped if none is registered.
      if (id == "ResourceEdit")
      {
        stripMenuItem.Click += (EventHandler) ((a, b) =>
        {
          if (handler == null)
            return;
          IRentazoTelemetryLogger? service = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
          if (service != null)
          {
            TMEditorOpenEvent telemetryEvent = new()
            {
              Source = "ContextMenu"
            };
            service.TrackEvent(telemetryEvent);
          }
          // The handler's bool result is discarded for menu clicks.
          handler();
        });
      }
      else
      {
        stripMenuItem.Click += (EventHandler) ((a, b) =>
        {
          if (handler == null)
            return;
          handler();
        });
      }
    }

    private enum CommandBindingUIMode
    {
      CommandBinding,
      LinkPanel,
    }
  }
}
