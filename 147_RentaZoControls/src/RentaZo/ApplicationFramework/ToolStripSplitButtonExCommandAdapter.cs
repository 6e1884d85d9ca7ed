/*
 * Connects a ToolStripSplitButtonEx to a Command: only the main button click runs the command, and
 * the change handlers update the button's enabled, visible and checked state and append the
 * shortcut to its tooltip. Disposal detaches the click handler and unsubscribes from the command.
 */
using System;
using RentaZo.Controls.CommonControls;
using System.Windows.Forms;

#nullable enable
namespace RentaZo.ApplicationFramework
{
  public class ToolStripSplitButtonExCommandAdapter : CommandAdapter
  {
    private ToolStripSplitButtonEx button;

    protected ToolStripSplitButtonExCommandAdapter(ToolStripSplitButtonEx button, Command command)
      : base(command)
    {
      this.button = button;
      this.button.ButtonClick += new EventHandler(this.HandleUIEvent);
      this.button.Disposed += new EventHandler(button_Disposed);
    }

    private void button_Disposed(object sender, EventArgs e)
    {
      this.button.ButtonClick -= new EventHandler(this.HandleUIEvent);
      this.Unsubscribe();
    }

    protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e) => this.button.Enabled = e.IsEnabled;

    protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e) => this.button.Visible = !e.IsHidden;

    protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e) => this.button.Checked = e.IsChecked;

    /// <summary>
    /// Anything from the first '(' is dropped before the new shortcut is added, so "Paste (Ctrl+X)"
    /// with "Ctrl+V" becomes "Paste (Ctrl+V)", and an empty shortcut gives "Paste ()".
    /// </summary>
    protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
    {
      string toolTipText = this.button.ToolTipText;
      int num = toolTipText.IndexOf('(');
      if (num != -1)
        toolTipText = toolTipText.Substring(0, num);
      this.button.ToolTipText = string.Format("{0} ({1})", (object) toolTipText.TrimEnd(' '), (object) shortcutKexText);
    }

    private void HandleUIEvent(object sender, EventArgs e) => this.command.Execute((object) null);

    /// <summary>
    /// As with the menu item adapter, the new adapter is not returned; the button's event
    /// subscriptions keep it alive.
    /// </summary>
    public static void Connect(ToolStripSplitButtonEx button, Command command) => new ToolStripSplitButtonExCommandAdapter(button, command);

    protected override void asyncInvokeOnUIElement(Action action) => this.asyncInvokeOnToolbarItem(this.button, action);
  }
}
