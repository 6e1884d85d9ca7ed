/*
 * Shows two upgrade messages, each with a link: one for a newer version that needs contact and one
 * for an eligible upgrade that can be downloaded. After layout and localization, the constructor
 * fills both labels from resource format strings and the version names held by the UpgradeManager
 * singleton. Each link handler opens a URL taken from that same manager.
 */
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using RentaZo.Project.LogicAndData;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Common;
using System.Diagnostics;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs
{
	public class CheckUpgradeForm : Form
	{
		private IContainer components;

		private FlowLayoutPanel pnlNewVersion;

		private Label lblNewVersion;

		private LinkLabelEx lnkContact;

		private FlowLayoutPanel pnlEligibleUpgrade;

		private Label lblEligibleUpgrade;

		private LinkLabelEx lnkDownload;

		public CheckUpgradeForm()
		{
			this.InitializeComponent();
			// In the designer the constructor stops here, so the localizer and UpgradeManager are
			// not reached.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // These assignments come after SetAllTexts, so the formatted texts are the ones
            // finally shown.
            this.lblEligibleUpgrade.Text = string.Format(RentaZoResourceManager.Instance.GetString("Project.CheckUpgrade.EligibleUpgrade"), UpgradeManager.Instance.EligibleVersionName);
            this.lblNewVersion.Text = string.Format(RentaZoResourceManager.Instance.GetString("Project.CheckUpgrade.NewVersion"), UpgradeManager.Instance.NewestVersionName);
		}

		private void lnkContact_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            Process.Start(UpgradeManager.GetUpgradeUrl);
		}

		private void lnkDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            int major = UpgradeManager.Instance.EligibleVersion.Major;
            int minor = UpgradeManager.Instance.EligibleVersion.Minor;
            // Only the major and minor parts of the eligible version go into the URL. For example,
            // version 3.2 gives AutodownloadsUrl followed by /3.2.
            Process.Start(string.Format("{0}/{1}.{2}", UpgradeManager.AutodownloadsUrl, major, minor));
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
			this.pnlNewVersion = new FlowLayoutPanel();
			this.lblNewVersion = new Label();
			this.lnkContact = new LinkLabelEx();
			this.pnlEligibleUpgrade = new FlowLayoutPanel();
			this.lblEligibleUpgrade = new Label();
			this.lnkDownload = new LinkLabelEx();
			this.pnlNewVersion.SuspendLayout();
			this.pnlEligibleUpgrade.SuspendLayout();
			base.SuspendLayout();
			this.pnlNewVersion.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.pnlNewVersion.Controls.Add(this.lblNewVersion);
			this.pnlNewVersion.Controls.Add(this.lnkContact);
			this.pnlNewVersion.Location = new System.Drawing.Point(0, 4);
			this.pnlNewVersion.Name = "pnlNewVersion";
			this.pnlNewVersion.Size = new System.Drawing.Size(360, 44);
			this.pnlNewVersion.TabIndex = 0;
			this.lblNewVersion.Location = new System.Drawing.Point(3, 0);
			this.lblNewVersion.Name = "lblNewVersion";
			this.lblNewVersion.Size = new System.Drawing.Size(354, 26);
			this.lblNewVersion.TabIndex = 0;
			this.lblNewVersion.Text = "A new version is available, but you need to contact rentaZo Ltd. to get this upgrade.";
			this.lnkContact.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.lnkContact.AutoSize = true;
			this.lnkContact.Font = new System.Drawing.Font("Verdana", 8.25f);
			this.lnkContact.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.lnkContact.LinkArea = new LinkArea(0, 17);
			this.lnkContact.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkContact.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.lnkContact.Location = new System.Drawing.Point(3, 29);
			this.lnkContact.Margin = new Padding(3, 3, 3, 0);
			this.lnkContact.Name = "lnkContact";
			this.lnkContact.Size = new System.Drawing.Size(109, 15);
			this.lnkContact.TabIndex = 1;
			this.lnkContact.TabStop = true;
			this.lnkContact.Text = "Contact rentaZo...";
			this.lnkContact.UseCompatibleTextRendering = true;
			this.lnkContact.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.lnkContact.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkContact_LinkClicked);
			this.pnlEligibleUpgrade.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.pnlEligibleUpgrade.Controls.Add(this.lblEligibleUpgrade);
			this.pnlEligibleUpgrade.Controls.Add(this.lnkDownload);
			this.pnlEligibleUpgrade.Location = new System.Drawing.Point(0, 56);
			this.pnlEligibleUpgrade.Name = "pnlEligibleUpgrade";
			this.pnlEligibleUpgrade.Size = new System.Drawing.Size(360, 44);
			this.pnlEligibleUpgrade.TabIndex = 2;
			this.lblEligibleUpgrade.Location = new System.Drawing.Point(3, 0);
			this.lblEligibleUpgrade.Name = "lblEligibleUpgrade";
			this.lblEligibleUpgrade.Size = new System.Drawing.Size(354, 13);
			this.lblEligibleUpgrade.TabIndex = 0;
			this.lblEligibleUpgrade.Text = "An upgrade to a newer version is also available for download.";
			this.lnkDownload.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.lnkDownload.AutoSize = true;
			this.lnkDownload.Font = new System.Drawing.Font("Verdana", 8.25f);
			this.lnkDownload.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.lnkDownload.LinkArea = new LinkArea(0, 20);
			this.lnkDownload.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkDownload.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.lnkDownload.Location = new System.Drawing.Point(3, 16);
			this.lnkDownload.Margin = new Padding(3, 3, 3, 0);
			this.lnkDownload.Name = "lnkDownload";
			this.lnkDownload.Size = new System.Drawing.Size(123, 18);
			this.lnkDownload.TabIndex = 1;
			this.lnkDownload.TabStop = true;
			this.lnkDownload.Text = "Download upgrade...";
			this.lnkDownload.UseCompatibleTextRendering = true;
			this.lnkDownload.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.lnkDownload.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkDownload_LinkClicked);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(361, 101);
			base.Controls.Add(this.pnlNewVersion);
			base.Controls.Add(this.pnlEligibleUpgrade);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "CheckUpgradeForm";
			base.ShowIcon = false;
			this.Text = "A new version is available...";
			this.pnlNewVersion.ResumeLayout(false);
			this.pnlNewVersion.PerformLayout();
			this.pnlEligibleUpgrade.ResumeLayout(false);
			this.pnlEligibleUpgrade.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
