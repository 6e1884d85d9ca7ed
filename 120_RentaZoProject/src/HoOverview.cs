using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData.HandoffDelivery;

namespace RentaZo.Project
{
	/// <summary>
	/// Written from its callers (HandoffWizardForm), no part holds it.
	/// Last page of the handoff wizard: shows the package summary through HoOverviewPage in an HtmlPanel.
	/// </summary>
	public class HoOverview : UserControl
	{
		private HtmlPanel pnlOverview;

		public HoOverview()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Renders the summary of the packages about to be created.
		/// </summary>
		public void Display(HandoffPackageSummary packageSummary)
		{
			this.pnlOverview.HtmlPage = new HoOverviewPage(this.ParentForm, packageSummary);
		}

		private void InitializeComponent()
		{
			this.pnlOverview = new HtmlPanel();
			this.SuspendLayout();
			this.pnlOverview.Dock = DockStyle.Fill;
			this.pnlOverview.Location = new System.Drawing.Point(0, 0);
			this.pnlOverview.Name = "pnlOverview";
			this.pnlOverview.Size = new System.Drawing.Size(620, 300);
			this.pnlOverview.TabIndex = 0;
			this.Controls.Add(this.pnlOverview);
			this.Name = "HoOverview";
			this.Size = new System.Drawing.Size(620, 300);
			this.ResumeLayout(false);
		}
	}
}
