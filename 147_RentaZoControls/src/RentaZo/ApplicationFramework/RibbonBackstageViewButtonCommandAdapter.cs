/*
 * Ties a Command to a DevExpress backstage view button. The constructor fills the caption and
 * tooltip from a resource string keyed by the command ID. Clicks close the backstage view and then
 * execute the command, and enable, hidden and shortcut-text changes update the button. When the
 * button is disposed, the adapter detaches from both the button and the command.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using Bridarix.Utils;
using RentaZo.CommonControls;
using DevExpress.Utils.Menu;
using RentaZo.Common;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Connects a command to a Ribbin BackstageViewButtonItem
	/// </summary>
	public class RibbonBackstageViewButtonCommandAdapter : CommandAdapter
	{
		private BackstageViewButtonItem button;

		protected RibbonBackstageViewButtonCommandAdapter(BackstageViewButtonItem button, Command command)
			: base(command)
		{
			this.button = button;

			button.ItemClick += new BackstageViewItemEventHandler(HandleUIEvent);
			button.Disposed += new EventHandler(button_Disposed);

			// For a command with ID "Print", the key is "Commands.Print".
			string stringID = string.Format("Commands.{0}", command.ID);
			string caption = RentaZoResourceManager.Instance.GetTrickyString(stringID);
			// Ampersands are stripped before the text is used as both caption and tooltip.
			caption = caption.Replace("&", "");

			button.Caption = caption;
			// The tooltip keeps only the text before the first parenthesis, with trailing spaces
			// trimmed, so "Print (Ctrl+P)" gives "Print".
			int idx = caption.IndexOf('(');
			if (idx != -1)
				caption = caption.Substring(0, idx);

			button.SuperTip = new DevExpress.Utils.SuperToolTip();
			button.SuperTip.Items.Add(caption.TrimEnd(' '));
		}

		private void HandleUIEvent(object sender, DevExpress.XtraBars.Ribbon.BackstageViewItemEventArgs e)
		{
			// The backstage view is closed before the command runs.
			AppModel.Instance.RibbonControl.HideApplicationButtonContentControl();
			command.Execute();
		}

		private void button_Disposed(object sender, EventArgs e)
		{
			button.ItemClick -= new BackstageViewItemEventHandler(HandleUIEvent);
			Unsubscribe();
		}

		protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
		{
			button.Enabled = e.IsEnabled;
		}

		protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
		{
			button.Visible = !e.IsHidden;
		}

		protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
		{
			string caption = button.Caption;
			int idx = caption.IndexOf('(');
			if (idx != -1)
				caption = caption.Substring(0, idx);

			button.SuperTip = new DevExpress.Utils.SuperToolTip();
			// With the caption "Print" and the shortcut "Ctrl+P", the tooltip becomes "Print
			// (Ctrl+P)". The tooltip is rebuilt each time, so repeated updates do not pile up.
			button.SuperTip.Items.Add(string.Format("{0} ({1})", caption.TrimEnd(' '), shortcutKexText));
		}

		/// <summary>
		/// Connects the given button to the given command.
		/// </summary>
		/// <param name="button">Button to connect</param>
		/// <param name="command">Command to directly interact with</param>
		public static void Connect(BackstageViewButtonItem button, Command command)
		{
			RibbonBackstageViewButtonCommandAdapter buttonItem = 
				new RibbonBackstageViewButtonCommandAdapter(button, command);
		}

		protected override void asyncInvokeOnUIElement(Action action)
		{
			// Without a hosting control there is nothing to marshal through, so the action runs on
			// the calling thread.
			if (button.Control == null)
				action();
			else
				InvokeHelper.AsyncInvoke(button.Control, action);
		}
	}
}
