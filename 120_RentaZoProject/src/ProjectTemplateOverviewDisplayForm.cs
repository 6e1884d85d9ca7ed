using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project
{
	/// <summary>
	/// Shows a project template's overview: the static HTML that ProjectTemplateData.SaveAsStaticHTML makes
	/// (the template edit form's preview link, the server project overview's template link, the CMS workflow's
	/// template review). No part holds it: written from those callers, which set the HTML and show the form as
	/// a dialog.
	/// </summary>
	public class ProjectTemplateOverviewDisplayForm : Form
	{
		private readonly WebBrowser webBrowser = new WebBrowser { Dock = DockStyle.Fill, AllowWebBrowserDrop = false, IsWebBrowserContextMenuEnabled = false };

		public ProjectTemplateOverviewDisplayForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateOverviewDisplayForm.Title");
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			Size = new Size(800, 600);
			Controls.Add(webBrowser);
		}

		/// <summary>The HTML shown.</summary>
		public void SetContent(string html)
		{
			webBrowser.DocumentText = html;
		}
	}
}
