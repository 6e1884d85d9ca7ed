/*
 * Declares how a control registers commands by string id, each with a handler, optional link info
 * and an optional context-menu entry. The same id is later used to enable, show, relabel, decorate
 * or tooltip the command.
 */
using RentaZo.Controls._AppFx_.Command;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
  public interface ICommandBindingHelper
  {
    ContextMenuStrip ContextMenu { get; }
    IEnumerable<string> CommandIds { get; }

    void AddCommand(string id, Func<bool> handler, LinkCommandDescriptor linkInfo = null, bool addToContextMenu = true);
    void SetEnabled(string id, bool enabled);
    void SetVisible(string id, bool visible);
    void AddContextMenuSeparator();
    void SetCaption(string id, string contextMenuText, string linkText = "");
    void SetCommandIcons(string commandId, Image large, Image small);
    void SetRibbonTooltip(string id, string tooltip, string tooltipTitle = "");
  }
}
