using System;
using System.Windows.Forms;
using RentaZo.CP.Client.Controls;

namespace RentaZo.CP.Client
{
	/// <summary>
	/// The client's main screen: the service's connections and its event log, each on a tab.
	/// Written from the program's screens; no part holds it.
	/// </summary>
	public class MainForm : Form
	{
		private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

		public MainForm()
		{
			Text = AppDefines.AppName;
			ClientSize = new System.Drawing.Size(760, 520);
			StartPosition = FormStartPosition.CenterScreen;

			Controls.Add(tabs);
		}

		/// <summary>
		/// The screens load their lists with the loading cursor on the first open form
		/// (LoadingController), so they come in once this form is open.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			tabs.TabPages.Add(page("Connections", new ConnectionsControl()));
			tabs.TabPages.Add(page("Event log", new EventLogControl()));
		}

		private static TabPage page(string text, Control control)
		{
			control.Dock = DockStyle.Fill;
			var page = new TabPage(text);
			page.Controls.Add(control);
			return page;
		}
	}
}
