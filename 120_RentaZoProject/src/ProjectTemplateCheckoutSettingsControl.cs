/*
 * Binds a project template's checkout options to a settings page: checkboxes and a
 * package-resources sub-control take their starting values from a
 * TemplateOnlineProjectCheckoutOptions object and write each user change straight back into it.
 * Initialize must run first, because it stores the options object, enables the server-dependent
 * checkboxes and creates the resource sub-control. Actualize then fills the controls once, and on
 * later calls only toggles the resource panel's visibility. The initializing flag, read by every
 * change handler, keeps that filling step from writing the same values back into the options.
 */
using System;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using System.Reflection;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Project.ServerProject.PackageHub;
using RentaZo.Common;
using RentaZo.Security;
using RentaZo.Controls._Client_;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.Project
{
	public partial class ProjectTemplateCheckoutSettingsControl : UserControl
	{
		/// <summary>
		/// Set by the first Actualize call, so later calls do not refill the controls and overwrite
		/// edits made on screen.
		/// </summary>
		private bool initialized;
		/// <summary>
		/// True only while Actualize copies option values into the controls; each change handler
		/// returns early while it is set.
		/// </summary>
		private bool initializing;
		/// <summary>
		/// Edited in place by the handlers, so every handled change lands in this object at once,
		/// with no separate save step.
		/// </summary>
		private TemplateOnlineProjectCheckoutOptions checkoutOptions;
		/// <summary>
		/// Created in Initialize rather than in the designer code, because its concrete type comes
		/// from the server's version policy.
		/// </summary>
		private PackageResourcesBaseControl packageResourcesControl1;

		public ProjectTemplateCheckoutSettingsControl()
		{
			this.InitializeComponent();
			// Localized texts are applied only at run time, not in the designer.
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		internal void Initialize(string serverUrl, TemplateOnlineProjectCheckoutOptions checkoutOptions)
		{
			this.checkoutOptions = checkoutOptions;
			// Each of these three checkboxes is editable for a local URL, and otherwise only when
			// the server meets the minimum version for that feature; a disabled box still shows
			// the value Actualize loads.
			this.cbAllowCheckout.Enabled = Defines.IsMyComputerUrl(serverUrl) || ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AllowDisableCheckout, serverUrl);
			this.cbAllowSourceEditing.Enabled = Defines.IsMyComputerUrl(serverUrl) || ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.DisableSourceEditing, serverUrl);
			this.cbSegmentLockingAllowed.Enabled = Defines.IsMyComputerUrl(serverUrl) || ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.SegmentLockingCanBeDisabled, serverUrl);
			ServerVersionDependentUIPolicy compatible = ServerVersionDependentUIPolicy.CreateFromServerUrl(serverUrl);
			this.packageResourcesControl1 = LayoutFactory.Create<PackageResourcesBaseControl>(compatible);
			this.packageResourcesControl1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.packageResourcesControl1.Location = new System.Drawing.Point(0, 26);
			this.packageResourcesControl1.Name = "packageResourcesControl1";
			this.packageResourcesControl1.Size = new System.Drawing.Size(544, 138);
			this.packageResourcesControl1.TabIndex = 1;
			// Resource choices are loaded before DataChanged is subscribed, so any DataChanged
			// raised by this load does not reach the handler and does not rewrite the options.
			this.initializePackageResourceControls();
			this.packageResourcesControl1.DataChanged += this.packageResourcesControl1_DataChanged;
			// The location of 26 puts the sub-control just below the 24-pixel gradient header of
			// the resources panel.
			this.pnlResourcesInPackages.Controls.Add((Control)this.packageResourcesControl1);
		}

		public void Actualize(bool allowPackageCreation)
		{
			if (this.initialized)
			{
				this.pnlResourcesInPackages.Visible = allowPackageCreation;
				return;
			}
			// Assigning Checked raises CheckedChanged when the value changes, so the flag must be
			// set before any assignment below.
			this.initializing = true;
			this.cbCreateOfflineTMTBCopies.Checked = this.checkoutOptions.CreateOfflineTMTBCopies;
			// The box shows the inverse of DisableCheckout; cbAllowCheckout_CheckedChanged inverts
			// it back.
			this.cbAllowCheckout.Checked = !this.checkoutOptions.DisableCheckout;
			// Loads the resource choices again; any DataChanged it raises is ignored because
			// initializing is set.
			this.initializePackageResourceControls();
			this.cbCanSplitJoin.Checked = this.checkoutOptions.CanSplitJoin;
			this.cbIncludeSkeleton.Checked = this.checkoutOptions.IncludeSkeletonForFinalExport;
			this.cbIncludePreview.Checked = this.checkoutOptions.IncludePreviewInLocalCopy;
			this.cbEnableBilingualExport.Checked = this.checkoutOptions.EnableBilingualExportInLocalCopy;
			this.cbAllowSourceEditing.Checked = this.checkoutOptions.AllowSourceEditing;
			this.cbSegmentLockingAllowed.Checked = this.checkoutOptions.SegmentLockingAllowed;
			this.pnlResourcesInPackages.Visible = allowPackageCreation;
			// Both flags change only after every control holds its option value.
			this.initialized = true;
			this.initializing = false;
		}

		/// <summary>
		/// Each resource kind is stored as separate booleans but shown as one include type; the
		/// PackageResourceIncludeTypes helpers merge the flags, and LiveDocs passes only two
		/// because it has no project-filtered flag.
		/// </summary>
		private void initializePackageResourceControls()
		{
			this.packageResourcesControl1.TM = PackageResourceIncludeTypes.GetTMIncludeType(this.checkoutOptions.IncludeProjectTM, this.checkoutOptions.IncludeCopyOfTM, this.checkoutOptions.LinkRemoteTM);
			this.packageResourcesControl1.TB = PackageResourceIncludeTypes.GetTBIncludeType(this.checkoutOptions.IncludeProjectTB, this.checkoutOptions.IncludeCopyOfTB, this.checkoutOptions.LinkRemoteTB);
			this.packageResourcesControl1.LiveDocs = PackageResourceIncludeTypes.GetLiveDocsIncludeType(this.checkoutOptions.IncludeCopyOfLiveDocs, this.checkoutOptions.LinkRemoteLiveDocs);
			this.packageResourcesControl1.QTerm = PackageResourceIncludeTypes.GetQTermIncludeType(this.checkoutOptions.IncludeProjectQTerm, this.checkoutOptions.IncludeCopyOfQTerm, this.checkoutOptions.LinkRemoteQTerm);
		}

		private void cbCreateOfflineTMTBCopies_CheckedChanged(object sender, EventArgs e)
		{
			if (this.initializing)
			{
				return;
			}
			this.checkoutOptions.CreateOfflineTMTBCopies = this.cbCreateOfflineTMTBCopies.Checked;
		}

		private void cbAllowCheckout_CheckedChanged(object sender, EventArgs e)
		{
			if (this.initializing)
			{
				return;
			}
			// The options store the negative flag, so the checked state is inverted.
			this.checkoutOptions.DisableCheckout = !this.cbAllowCheckout.Checked;
		}

		private void packageResourcesControl1_DataChanged(object sender, EventArgs e)
		{
			if (this.initializing)
			{
				return;
			}
			// Splits each include type back into flags, each set by comparing with one value, so
			// at most one flag per resource is true. Example: TM as IncludeEntire gives
			// IncludeProjectTM false, IncludeCopyOfTM true and LinkRemoteTM false; a value
			// matching none of the three clears all of them.
			this.checkoutOptions.IncludeProjectTM = (this.packageResourcesControl1.TM == PackageResourceIncludeType.IncludeFilteredForProject);
			this.checkoutOptions.IncludeProjectTB = (this.packageResourcesControl1.TB == PackageResourceIncludeType.IncludeFilteredForProject);
			this.checkoutOptions.IncludeProjectQTerm = (this.packageResourcesControl1.QTerm == PackageResourceIncludeType.IncludeFilteredForProject);
			this.checkoutOptions.IncludeCopyOfTM = (this.packageResourcesControl1.TM == PackageResourceIncludeType.IncludeEntire);
			this.checkoutOptions.IncludeCopyOfTB = (this.packageResourcesControl1.TB == PackageResourceIncludeType.IncludeEntire);
			this.checkoutOptions.IncludeCopyOfLiveDocs = (this.packageResourcesControl1.LiveDocs == PackageResourceIncludeType.IncludeEntire);
			this.checkoutOptions.IncludeCopyOfQTerm = (this.packageResourcesControl1.QTerm == PackageResourceIncludeType.IncludeEntire);
			this.checkoutOptions.LinkRemoteTM = (this.packageResourcesControl1.TM == PackageResourceIncludeType.LinkRemote);
			this.checkoutOptions.LinkRemoteTB = (this.packageResourcesControl1.TB == PackageResourceIncludeType.LinkRemote);
			this.checkoutOptions.LinkRemoteLiveDocs = (this.packageResourcesControl1.LiveDocs == PackageResourceIncludeType.LinkRemote);
			this.checkoutOptions.LinkRemoteQTerm = (this.packageResourcesControl1.QTerm == PackageResourceIncludeType.LinkRemote);
		}

		private void cbCanSplitJoin_CheckedChanged(object sender, EventArgs e)
		{
			if (this.initializing)
			{
				return;
			}
			this.checkoutOptions.CanSplitJoin = this.cbCanSplitJoin.Checked;
		}

		private void cbIncludeSkeleton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.initializing)
			{
				return;
			}
			this.checkoutOptions.IncludeSkeletonForFinalExport = this.cbIncludeSkeleton.Checked;
		}

		private void cbIncludePreview_CheckedChanged(object sender, EventArgs e)
		{
			if (this.initializing)
			{
				return;
			}
			this.checkoutOptions.IncludePreviewInLocalCopy = this.cbIncludePreview.Checked;
		}

		private void cbEnableBilingualExport_CheckedChanged(object sender, EventArgs s)
		{
			if (this.initializing)
			{
				return;
			}
			this.checkoutOptions.EnableBilingualExportInLocalCopy = this.cbEnableBilingualExport.Checked;
		}

		private void cbAllowSourceEditing_CheckedChanged(object sender, EventArgs e)
		{
			if (this.initializing)
			{
				return;
			}
			this.checkoutOptions.AllowSourceEditing = this.cbAllowSourceEditing.Checked;
		}

		/// <summary>
		/// Like the other checkbox handlers, copies the box's state into its option unless
		/// Actualize is filling the controls.
		/// </summary>
		private void cbSegmentLockingAllowed_CheckedChanged(object sender, EventArgs e)
		{
			if (this.initializing)
			{
				return;
			}
			this.checkoutOptions.SegmentLockingAllowed = this.cbSegmentLockingAllowed.Checked;
		}
	}
}
