using System;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework.Legacy
{
	// an EventHandler that uses a RentaZo.ApplicationFramework.Command for
	// enabling, checked, hidden and shortcut key text state
	public class MenuItemCommandAdapter : CommandAdapter
	{
		/// <summary>
		/// Created only through Connect. The adapter is kept alive by the event subscriptions and
		/// detaches when the menu item is disposed.
		/// </summary>
		private MenuItem menuItem;
		
		protected MenuItemCommandAdapter(MenuItem menuItem, Command command) 
			: base(command)
		{
			this.menuItem = menuItem;
			this.menuItem.Click += new System.EventHandler(HandleUIEvent);
			this.menuItem.Disposed += new System.EventHandler(menuItem_Disposed);
		}

		void menuItem_Disposed(object sender, System.EventArgs e)
		{
			this.menuItem.Click -= new EventHandler(HandleUIEvent);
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

		/// <summary>
		/// Text after the first tab is replaced. For example, "Copy\tCtrl+C" with new text
		/// "Ctrl+Ins" becomes "Copy\tCtrl+Ins".
		/// </summary>
		protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
		{
			// set the new text to the menu item
			string txt = menuItem.Text;
			int pos = txt.IndexOf('\t');
			if (pos != -1)
				txt = txt.Substring(0, pos);
			
			// NOTE: MenuItem.ShortcutKey must be Shortcut.None, otherwise we just add an extra shortcut equal to MenuItem.ShortCut
			if (!String.IsNullOrEmpty(shortcutKexText))
				menuItem.Shortcut = Shortcut.None;
			
			// NOTE: MenuItem draws this on the right after '\t' by default
			menuItem.Text = txt + "\t" + shortcutKexText;
		}

		void HandleUIEvent( object sender, EventArgs e )
		{
			command.Execute();
		}

		public static void Connect(MenuItem menuItem, Command command)
		{
			// The result is deliberately discarded, because the event wiring keeps the adapter
			// alive.
			new MenuItemCommandAdapter(menuItem, command);
		}
	}
}
