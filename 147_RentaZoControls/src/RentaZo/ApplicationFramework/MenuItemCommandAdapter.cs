using System;
using DevExpress.XtraBars.Ribbon;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.ApplicationFramework
{
	public class MenuItemCommandAdapter : CommandAdapter
	{
		/// <summary>
		/// Classic Windows Forms menu item; its Disposed event ends the link to the command.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItem;

		protected MenuItemCommandAdapter(System.Windows.Forms.MenuItem menuItem, Command command)
			: base(command)
		{
			this.menuItem = menuItem;
			menuItem.Click += HandleUIEvent;
			menuItem.Disposed += menuItem_Disposed;
		}

		private void menuItem_Disposed(object sender, EventArgs e)
		{
			// The click handler is removed before Unsubscribe sets command to null, so a later
			// click cannot reach a null command.
			menuItem.Click -= HandleUIEvent;
			Unsubscribe();
		}

		protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
		{
			menuItem.Enabled = e.IsEnabled;
		}

		protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
		{
			menuItem.Visible = !e.IsHidden;
		}

		protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e)
		{
			menuItem.Checked = e.IsChecked;
		}

		protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
		{
			// We try to prepend the shortcut keys to the original caption of the menu item
			// so we can put the shortcut keys to the end of it again if the Command recomputes
			// its shortcut keys text.

			// Cut off string

			string caption = menuItem.Text;
			// Text after the first tab is the shortcut from an earlier call; cutting it there
			// keeps repeated updates from stacking shortcuts.
			int tabPos = caption.IndexOf('\t');

			if (tabPos != -1)
				caption = caption.Substring(0, tabPos);

			// This and the comment above is needed for the translation editor's export function,
			// which works with TriColorMenuItems rather than the command adapters.
			// The export uses the Shortcut property instead of the shortcut keys text the command provides.
			if (!string.IsNullOrEmpty(shortcutKexText))
				menuItem.Shortcut = Shortcut.None;

			// An empty shortcut text still leaves a trailing tab after the caption.
			menuItem.Text = caption + "\t" + shortcutKexText;
		}

		private void HandleUIEvent(object sender, EventArgs e)
		{
			command.Execute();
		}

		/// <summary>
		/// Connects the given menuitem to the given command by setting up the event handlers.
		/// </summary>
		/// <param name="menuItem">Menu item to connect</param>
		/// <param name="command">Command to directly interact with</param>
		public static void Connect(System.Windows.Forms.MenuItem menuItem, Command command)
		{
			// The adapter is kept alive by its subscriptions to the command and the menu item, not
			// by this local.
			MenuItemCommandAdapter adapter = new MenuItemCommandAdapter(menuItem, command);
		}

		protected override void asyncInvokeOnUIElement(Action action)
		{
			ContextMenu parentMenu = menuItem.GetContextMenu();

			// A menu item with no context menu, or one not yet shown over a control, has no
			// control to marshal to, so the action runs directly.
			if (parentMenu == null || parentMenu.SourceControl == null)
				action();
			else
				InvokeHelper.AsyncInvoke(parentMenu.SourceControl, action);
		}
	}
}
