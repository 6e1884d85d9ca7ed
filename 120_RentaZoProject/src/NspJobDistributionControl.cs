using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Controls;
using RentaZo.Controls.Wizard;
using RentaZo.Project.ServerProject.PackageHub;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
	/// <summary>
	/// Job distribution page of the server project wizards (CreateServerProjectForm,
	/// ImportFromHandoffPackageForm): how the project's documents reach the translators. With
	/// packages, the page asks what the packages take of the resources; without them, how the
	/// documents are checked out. The online editing options (source editing, segment locking,
	/// communication) hold for both. Every property reads its control at call time.
	/// </summary>
	public class NspJobDistributionControl : WizardPageControl
	{
		private IContainer components;
		private GroupBox gbPackages;
		private PackageResourcesControl packageResourcesControl;
		private GroupBox gbCheckout;
		private CheckBox cbCheckoutIsDisabled;
		private NspDesktopDocumentsCheckoutOptionsControl checkoutOptionsControl;
		private CheckBox cbEnableBilingualExport;
		private GroupBox gbEditing;
		private CheckBox cbAllowSourceEditing;
		private CheckBox cbSegmentLockingAllowed;
		private CheckBox cbEnableCommunication;

		public NspJobDistributionControl()
		{
			this.InitializeComponent();
			// In the designer, skip localization.
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Sets the page up for the workflow chosen on the previous page; called each time the page
		/// is shown, so it overrides earlier choices. With packages, the package options are shown
		/// and checkout is off (translators get packages); without them, the checkout options are
		/// shown with desktop-document defaults. Communication can be chosen only when the server
		/// allows it (as NspConnectivityControl asks it).
		/// </summary>
		public void SetDefaults(bool allowPackageCreation, string serverUrl)
		{
			this.gbPackages.Visible = allowPackageCreation;
			this.gbCheckout.Visible = !allowPackageCreation;

			this.cbCheckoutIsDisabled.Checked = allowPackageCreation;
			this.checkoutOptionsControl.SetDefaultsForProjectType(true, false, false);
			this.checkoutOptionsControl.Enabled = !this.cbCheckoutIsDisabled.Checked;
			this.cbEnableBilingualExport.Checked = true;

			bool communicationAllowed = AuthCodeHandler.GetServerAuthCode(4000, serverUrl) != 0;
			this.cbEnableCommunication.Enabled = communicationAllowed;
			this.cbEnableCommunication.Checked = communicationAllowed;
		}

		/// <summary>
		/// What the packages take of the project's TMs, term bases, LiveDocs corpora and QTerm bases.
		/// </summary>
		public PackageResourceIncludeTypes PackageResourceIncludeTypes
		{
			get { return this.packageResourcesControl.IncludeTypes; }
		}

		public bool CheckoutIsDisabled
		{
			get { return this.cbCheckoutIsDisabled.Checked; }
		}

		public bool CanSplitJoin
		{
			get { return this.checkoutOptionsControl.CanSplitJoin; }
		}

		public bool CreateOfflineTMTBAtCheckout
		{
			get { return this.checkoutOptionsControl.CreateOfflineTMTBCopies; }
		}

		public bool IncludePreview
		{
			get { return this.checkoutOptionsControl.IncludePreview; }
		}

		public bool IncludeSkeleton
		{
			get { return this.checkoutOptionsControl.IncludeSkeleton; }
		}

		public bool EnableBilingualExportInLocalCopy
		{
			get { return this.cbEnableBilingualExport.Checked; }
		}

		public bool EnableCommunication
		{
			get { return this.cbEnableCommunication.Checked; }
		}

		public bool SourceEditingIsAllowed
		{
			get { return this.cbAllowSourceEditing.Checked; }
		}

		public bool SegmentLockingAllowed
		{
			get { return this.cbSegmentLockingAllowed.Checked; }
		}

		public override string DescriptionLine1
		{
			get { return RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.COI1"); }
		}

		public override string DescriptionLine2
		{
			get { return RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.COI2"); }
		}

		public override string Title
		{
			get { return RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.CheckoutOptions"); }
		}

		public override bool IsVisible
		{
			get { return base.Visible; }
			set { base.Visible = value; }
		}

		public override void CleanupPage()
		{
		}

		public override void FocusPage()
		{
			base.Focus();
		}

		public override void InitializePage()
		{
		}

		/// <summary>
		/// Every combination of options is accepted.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}

		private void cbCheckoutIsDisabled_CheckedChanged(object sender, EventArgs e)
		{
			// Checkout options mean nothing while checkout is off.
			this.checkoutOptionsControl.Enabled = !this.cbCheckoutIsDisabled.Checked;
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
			this.gbPackages = new GroupBox();
			this.packageResourcesControl = new PackageResourcesControl();
			this.gbCheckout = new GroupBox();
			this.cbCheckoutIsDisabled = new CheckBox();
			this.checkoutOptionsControl = new NspDesktopDocumentsCheckoutOptionsControl();
			this.cbEnableBilingualExport = new CheckBox();
			this.gbEditing = new GroupBox();
			this.cbAllowSourceEditing = new CheckBox();
			this.cbSegmentLockingAllowed = new CheckBox();
			this.cbEnableCommunication = new CheckBox();
			this.gbPackages.SuspendLayout();
			this.gbCheckout.SuspendLayout();
			this.gbEditing.SuspendLayout();
			this.SuspendLayout();
			//
			// gbPackages
			//
			this.gbPackages.Controls.Add(this.packageResourcesControl);
			this.gbPackages.Location = new Point(8, 8);
			this.gbPackages.Name = "gbPackages";
			this.gbPackages.Size = new Size(656, 160);
			this.gbPackages.TabIndex = 0;
			this.gbPackages.TabStop = false;
			this.gbPackages.Text = "Package contents";
			this.packageResourcesControl.Dock = DockStyle.Fill;
			this.packageResourcesControl.Name = "packageResourcesControl";
			this.packageResourcesControl.TabIndex = 0;
			//
			// gbCheckout
			//
			this.gbCheckout.Controls.Add(this.cbCheckoutIsDisabled);
			this.gbCheckout.Controls.Add(this.checkoutOptionsControl);
			this.gbCheckout.Controls.Add(this.cbEnableBilingualExport);
			this.gbCheckout.Location = new Point(8, 8);
			this.gbCheckout.Name = "gbCheckout";
			this.gbCheckout.Size = new Size(656, 160);
			this.gbCheckout.TabIndex = 1;
			this.gbCheckout.TabStop = false;
			this.gbCheckout.Text = "Checkout";
			this.cbCheckoutIsDisabled.Location = new Point(8, 18);
			this.cbCheckoutIsDisabled.Name = "cbCheckoutIsDisabled";
			this.cbCheckoutIsDisabled.Size = new Size(640, 20);
			this.cbCheckoutIsDisabled.TabIndex = 0;
			this.cbCheckoutIsDisabled.Text = "&Disable checkout (online work only)";
			this.cbCheckoutIsDisabled.UseVisualStyleBackColor = true;
			this.cbCheckoutIsDisabled.CheckedChanged += new EventHandler(this.cbCheckoutIsDisabled_CheckedChanged);
			this.checkoutOptionsControl.Location = new Point(16, 40);
			this.checkoutOptionsControl.Name = "checkoutOptionsControl";
			this.checkoutOptionsControl.Size = new Size(632, 92);
			this.checkoutOptionsControl.TabIndex = 1;
			this.cbEnableBilingualExport.Location = new Point(8, 134);
			this.cbEnableBilingualExport.Name = "cbEnableBilingualExport";
			this.cbEnableBilingualExport.Size = new Size(640, 20);
			this.cbEnableBilingualExport.TabIndex = 2;
			this.cbEnableBilingualExport.Text = "Enable &bilingual export in checked-out copies";
			this.cbEnableBilingualExport.UseVisualStyleBackColor = true;
			//
			// gbEditing
			//
			this.gbEditing.Controls.Add(this.cbAllowSourceEditing);
			this.gbEditing.Controls.Add(this.cbSegmentLockingAllowed);
			this.gbEditing.Controls.Add(this.cbEnableCommunication);
			this.gbEditing.Location = new Point(8, 176);
			this.gbEditing.Name = "gbEditing";
			this.gbEditing.Size = new Size(656, 96);
			this.gbEditing.TabIndex = 2;
			this.gbEditing.TabStop = false;
			this.gbEditing.Text = "Editing";
			this.cbAllowSourceEditing.Location = new Point(8, 18);
			this.cbAllowSourceEditing.Name = "cbAllowSourceEditing";
			this.cbAllowSourceEditing.Size = new Size(640, 20);
			this.cbAllowSourceEditing.TabIndex = 0;
			this.cbAllowSourceEditing.Text = "Users can edit the &source text";
			this.cbAllowSourceEditing.UseVisualStyleBackColor = true;
			this.cbSegmentLockingAllowed.Checked = true;
			this.cbSegmentLockingAllowed.CheckState = CheckState.Checked;
			this.cbSegmentLockingAllowed.Location = new Point(8, 42);
			this.cbSegmentLockingAllowed.Name = "cbSegmentLockingAllowed";
			this.cbSegmentLockingAllowed.Size = new Size(640, 20);
			this.cbSegmentLockingAllowed.TabIndex = 1;
			this.cbSegmentLockingAllowed.Text = "Users can &lock segments";
			this.cbSegmentLockingAllowed.UseVisualStyleBackColor = true;
			this.cbEnableCommunication.Location = new Point(8, 66);
			this.cbEnableCommunication.Name = "cbEnableCommunication";
			this.cbEnableCommunication.Size = new Size(640, 20);
			this.cbEnableCommunication.TabIndex = 2;
			this.cbEnableCommunication.Text = "Enable &communication";
			this.cbEnableCommunication.UseVisualStyleBackColor = true;
			//
			// NspJobDistributionControl
			//
			this.Controls.Add(this.gbPackages);
			this.Controls.Add(this.gbCheckout);
			this.Controls.Add(this.gbEditing);
			this.Name = "NspJobDistributionControl";
			this.Size = new Size(672, 296);
			this.gbPackages.ResumeLayout(false);
			this.gbCheckout.ResumeLayout(false);
			this.gbEditing.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
