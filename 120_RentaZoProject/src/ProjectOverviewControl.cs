/*
 * Shows a project overview as an HTML page in a panel that fills the whole control. Assigning
 * ProjectDocument builds a POVPage from the parent form and that document and hands it to the
 * panel. Each time the tab is selected, the page is rendered again. Until a document has been
 * assigned, RefreshData does nothing.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using System.ComponentModel;
using System.Windows.Forms;
namespace RentaZo.Project
{
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public class ProjectOverviewControl : ResourceCenterPageBase, ISelectableCategoryTabPage
	{
		private ProjectDocument Document;
		private POVPage povPage;
		private IContainer components;
		private HtmlPanel pnlOverview;
		
		public void BeforeSelected()
		{
		}
		public void AfterSelected()
		{
			this.RefreshData();
		}
		public void OnUnselected()
		{
		}
		public ProjectOverviewControl()
		{
			this.InitializeComponent();
			Bridarix.Utils.DesignHelper.IsDesigning();
		}
		public ProjectDocument ProjectDocument
		{
			set
			{
				this.Document = value;
				// A new POVPage is built on every assignment, and it captures the ParentForm as it
				// is at that moment.
				this.initHtml();
			}
		}
		public void RefreshData()
		{
			if (this.povPage != null)
			{
				this.povPage.Render();
			}
		}
		private void initHtml()
		{
			this.povPage = new POVPage(base.ParentForm, this.Document);
            this.pnlOverview.HtmlPage = this.povPage;
		}		
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.pnlOverview = new RentaZo.Controls.HtmlPanel();
			base.SuspendLayout();
            this.pnlOverview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOverview.Location = new System.Drawing.Point(0, 0);
            this.pnlOverview.Name = "pnlOverview";
            this.pnlOverview.Size = new System.Drawing.Size(687, 419);
            this.pnlOverview.TabIndex = 10;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = AppColors.CustomBackColor;
            base.Controls.Add(this.pnlOverview);
			base.Name = "ProjectOverviewControl";
			base.Size = new System.Drawing.Size(687, 419);
			base.ResumeLayout(false);
		}
	}
}
