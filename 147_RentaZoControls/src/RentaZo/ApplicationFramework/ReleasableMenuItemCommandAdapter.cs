/*
 * Ties a Command to a WPF ReleaseableMenuItem. Clicks execute the command, and the command's
 * checked, enabled, hidden and shortcut-text changes are applied to the item through its
 * Dispatcher. When the item raises Releasing, the adapter detaches from both the item and the
 * command.
 */
using System;
using System.Windows;
using RentaZo.Controls.WPF.Dashboard;
using Bridarix.Utils;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Connects a command to a ReleasableMenuItem for WPF display.
	/// </summary>
	public class ReleasableMenuItemCommandAdapter : CommandAdapter
	{
		private ReleaseableMenuItem menuItem;

		protected ReleasableMenuItemCommandAdapter(ReleaseableMenuItem menuItem, Command command)
			: base(command)
		{
			this.menuItem = menuItem;

			menuItem.Click += handleUIEvent;
			menuItem.Releasing += menuItem_Releasing;
		}

		/// <summary>
		/// Connects the given menuitem to the given command by setting up the event handlers.
		/// </summary>
		/// <param name="menuItem">Menu item to connect</param>
		/// <param name="command">Command to directly interact with</param>
		public static void Connect(RentaZo.Controls.WPF.Dashboard.ReleaseableMenuItem menuItem, RentaZo.ApplicationFramework.Command command)
		{
			// The adapter is not stored, because the event subscriptions made in the constructor
			// keep it reachable.
			new ReleasableMenuItemCommandAdapter(menuItem, command);
		}

		protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e)
		{
			menuItem.IsChecked = e.IsChecked;
		}

		protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
		{
			menuItem.IsEnabled = e.IsEnabled;
		}

		protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
		{
			// Collapsed is used instead of Hidden so a hidden item takes no space in the menu.
			menuItem.Visibility = (e.IsHidden) ? Visibility.Collapsed : Visibility.Visible;
		}

		protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKeyText)
		{
			string headerStr = menuItem.Header as string;

			// A header that is not a string, such as a WPF element, is left unchanged.
			if (headerStr == null)
				return;

			int tabPos = headerStr.IndexOf('\t');

			if (tabPos != -1)
				headerStr = headerStr.Substring(0, tabPos);

			// For the header "Open\tCtrl+O" and the new text "Ctrl+Shift+O", the old text after
			// the tab is dropped and the result is "Open\tCtrl+Shift+O". A header without a tab
			// just gains one.
			menuItem.Header = headerStr + "\t" + shortcutKeyText;
		}

		private void handleUIEvent(object sender, RoutedEventArgs e)
		{
			command.Execute();
		}

		private void menuItem_Releasing()
		{
			menuItem.Click -= handleUIEvent;
			menuItem.Releasing -= menuItem_Releasing;

			Unsubscribe();

			menuItem = null;
		}

		protected override void asyncInvokeOnUIElement(Action action)
		{
			InvokeHelper.AsyncInvokeWPF(menuItem.Dispatcher, action);
		}
	}
}
