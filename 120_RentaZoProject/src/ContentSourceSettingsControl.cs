/*
 * Shows a project's content-source connection and edits its sync, pre-translation, x-translation
 * and report options, writing each change straight into
 * projectDocument.ProjectInfo.SourceConnectionInfo. The ProjectDocument setter must run before
 * UpdateControls or any handler, since they all dereference it. UpdateControls loads stored values
 * under the disableChangedEvent flag, then runs setLookupEnabledStates once. Each checkbox and
 * radio handler writes one option, and the lookup-related ones first rerun setLookupEnabledStates.
 * That pass keeps split/join, machine translation and fragment assembling mutually exclusive and
 * keeps Any match out while split/join is checked.
 */
using System;
using System.Windows.Forms;
using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Common.Activation;
using RentaZo.Project.Dialogs;
using RentaZo.Common.ResFx;
using DesignHelper = Bridarix.Utils.DesignHelper;
using PreTranslateAcceptance = RentaZo.Networking.Common.ServerProject.PreTranslateAcceptance;

namespace RentaZo.Project
{
	public class ContentSourceSettingsControl : ResourceCenterPageBase
	{
		private ProjectDocument projectDocument;
		private bool mtDisabled;
		/// <summary>
		/// While true, setLookupEnabledStates returns at once and the unambiguous-match handler
		/// skips its write; only UpdateControls sets it.
		/// </summary>
		bool disableChangedEvent;

		private System.ComponentModel.IContainer components;
		private CollapsiblePanel cpGeneral;
		private System.Windows.Forms.GroupBox gbAutoJoinSplit;
		private Utils.Gui.CommonControls.LinkLabelEx llAutoJoinSplitOptions;
		private System.Windows.Forms.CheckBox cbAutoSplitJoin;
		private System.Windows.Forms.GroupBox groupBoxMode;
		private System.Windows.Forms.CheckBox cbUseMT;
		private System.Windows.Forms.CheckBox cbOnlyUnambiguousMatches;
		private System.Windows.Forms.RadioButton rbExactMatchWithContext;
		private System.Windows.Forms.CheckBox cbFragmentSearch;
		private System.Windows.Forms.RadioButton rbAnyMatch;
		private System.Windows.Forms.RadioButton rbGoodMatch;
		private System.Windows.Forms.RadioButton rbExactMatch;
		private System.Windows.Forms.Label lblUrl;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblContentProviderUrl;
		private System.Windows.Forms.Label lblConnectionDescription;
		private System.Windows.Forms.Label lblConnectionName;
		private CollapsiblePanel cpReporting;
		private Dialogs.Reports.ContentSourceReportSettingsControl contentSourceReportSettingsControl;
		private CollapsiblePanelContainer collapsiblePanelContainer;
		private System.Windows.Forms.CheckBox cbAutoPreTranslation;
		private System.Windows.Forms.CheckBox cbContextIdBasedXTrans;
		private CollapsiblePanel cpPreTransXTrans;
		private System.Windows.Forms.CheckBox cbReimportChangedDocs;
		private System.Windows.Forms.CheckBox cbRemoveDeletedFiles;

		public ContentSourceSettingsControl()
		{
			// This call is required by the Windows Form Designer.
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// The designer path returns here, so the runtime-only setup below never runs at design
			// time.
			if (DesignHelper.IsDesigning())
				return;


			this.BackColor = System.Drawing.Color.Transparent;

			// The designer leaves Exact match with context checked, so without the feature the
			// selection moves to Exact match and the radio is disabled so it cannot be chosen
			// again.
			if (ActivationHandler.GetAuthCode(RentaZo.Common.Activation.ActivationCode.ExactMatchWithContext) != FeatureAuthorization.Enabled)
			{
				if (this.rbExactMatchWithContext.Checked)
					this.rbExactMatch.Checked = true;
				
				this.rbExactMatchWithContext.Enabled = false;
			}

			// Derives the starting enabled states from the designer defaults; with Exact match
			// with context checked and no box ticked, the unambiguous, fragment and
			// machine-translation boxes start enabled unless mtDisabled is set.
			setLookupEnabledStates();
		}

		/// <summary>
		/// Write-only; nothing here reads the document until UpdateControls or a handler runs.
		/// </summary>
		public ProjectDocument ProjectDocument
		{
			set { projectDocument = value; }
		}

		public void UpdateControls()
		{
			// Checking boxes below fires their handlers, which still write to the options (except
			// the unambiguous-match box), but the
			// enabled-state pass is suppressed until every value is loaded. It then runs once at
			// the end.
			disableChangedEvent = true;

			this.lblName.Text = projectDocument.Name;
			this.lblDescription.Text = projectDocument.Description;
			this.lblUrl.Text = projectDocument.ProjectInfo.SourceConnectionInfo.ProviderAddress;
			// Each assignment that changes a box fires its handler, which writes the same value
			// back into SourceConnectionInfo.
			this.cbReimportChangedDocs.Checked = projectDocument.ProjectInfo.SourceConnectionInfo.ReimportChangedDocs;
			this.cbRemoveDeletedFiles.Checked = projectDocument.ProjectInfo.SourceConnectionInfo.RemoveDeletedFiles;
			this.cbContextIdBasedXTrans.Checked = projectDocument.ProjectInfo.SourceConnectionInfo.XTransOptions.WorkWithContextIds;
			this.cbAutoPreTranslation.Checked = projectDocument.ProjectInfo.SourceConnectionInfo.AutoPreTranslation;
			//enabling of pretrans options
			this.groupBoxMode.Enabled = projectDocument.ProjectInfo.SourceConnectionInfo.AutoPreTranslation;
			//lookup mode
			if ( projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.Acceptance == PreTranslateAcceptance.ExactMatch ) {
				this.rbExactMatch.Checked = true;
			} else if ( projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.Acceptance == PreTranslateAcceptance.GoodMatch ) {
				this.rbGoodMatch.Checked = true;
			} else if ( projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.Acceptance == PreTranslateAcceptance.AnyMatch) {
				this.rbAnyMatch.Checked = true;
			} else if ( projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext) {
				// A stored context mode without the feature is shown as Exact match; when that
				// changes the selection, the radio handler writes ExactMatch into Acceptance, so
				// the stored value is replaced. An Acceptance matching none of the four branches
				// leaves the radios as they were.
				if (ActivationHandler.GetAuthCode(ActivationCode.ExactMatchWithContext) != FeatureAuthorization.Enabled)
					this.rbExactMatch.Checked = true;
				else
					this.rbExactMatchWithContext.Checked = true;
			}

			// These handlers store Checked && Enabled, and Enabled still holds the previous pass's
			// result here; a true value loaded into a box that pass had disabled is stored as
			// false.
			cbUseMT.Checked = projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.UseMachineTranslation;
			cbAutoSplitJoin.Checked = projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.AutoSplitJoin;
			cbOnlyUnambiguousMatches.Checked = projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.OnlyUnambiguousMatches;
			cbFragmentSearch.Checked = projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.FragmentSearch;

			this.contentSourceReportSettingsControl.SetOptions(projectDocument.ProjectInfo.SourceConnectionInfo.ReportOptions, false);

			disableChangedEvent = false;

			// Now that every value is loaded, this pass may clear fragment or machine translation
			// or move Any match to Good match, and the resulting handler calls write those
			// corrections into the options.
			setLookupEnabledStates();

			// With a parent template, the pre-translation and reporting panels are taken out of
			// the container, leaving only the general panel visible.
			if (projectDocument.TemplateManager.ParentTemplate != null)
			{
				collapsiblePanelContainer.Panels.Remove(cpPreTransXTrans);
				collapsiblePanelContainer.Panels.Remove(cpReporting);
			}
		}

		/// <summary>
		/// Fragment is decided before machine translation on purpose. If both are stored true with
		/// split/join off, fragment is disabled and cleared because MT is checked; MT then stays
		/// enabled because fragment is now false, so MT wins. Clearing a box fires its handler,
		/// which reenters this method.
		/// </summary>
		private void setLookupEnabledStates()
		{
			if (disableChangedEvent)
				return;

			// Only disabled, not unchecked, for non-exact modes; the handler's write also checks
			// Acceptance, so the stored flag still ends up false.
			cbOnlyUnambiguousMatches.Enabled = rbExactMatch.Checked || rbExactMatchWithContext.Checked;

			cbFragmentSearch.Enabled = !isAutoSplitJoinCheckedAndEnabled() && !cbUseMT.Checked;
			if (!cbFragmentSearch.Enabled)
			{
				cbFragmentSearch.Checked = false;
			}

			cbUseMT.Enabled = !isAutoSplitJoinCheckedAndEnabled() && !cbFragmentSearch.Checked && !mtDisabled;
			if (!cbUseMT.Enabled)
			{
				cbUseMT.Checked = false;
			}

			// Uses the raw Checked value rather than isAutoSplitJoinCheckedAndEnabled; switching
			// to Good match fires the radio handlers, which update Acceptance.
			rbAnyMatch.Enabled = !cbAutoSplitJoin.Checked;
			if (!rbAnyMatch.Enabled && rbAnyMatch.Checked)
			{
				rbGoodMatch.Checked = true;
			}
		}

		/// <summary>
		/// The pass runs first even when the flag is set, but it returns at once then.
		/// </summary>
		private void cbOnlyUnambiguousMatches_CheckedChanged(object sender, EventArgs e)
		{
			setLookupEnabledStates();

			// The loaded value is kept as stored while UpdateControls runs.
			if (disableChangedEvent)
				return;

			// True only when ticked and the stored mode is an exact one; ticked with GoodMatch
			// stored gives false.
			projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.OnlyUnambiguousMatches =
				cbOnlyUnambiguousMatches.Checked &&
				(
					projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.Acceptance == PreTranslateAcceptance.ExactMatch ||
					projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext
				);
		}

		private void cbUseMT_CheckedChanged(object sender, EventArgs e)
		{
			setLookupEnabledStates();

			// Stored false whenever the pass has just disabled the box, even before its Checked
			// value is cleared.
			projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.UseMachineTranslation =
				cbUseMT.Checked && cbUseMT.Enabled;
		}

		private void cbFragmentSearch_CheckedChanged(object sender, EventArgs e)
		{
			setLookupEnabledStates();

			projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.FragmentSearch =
				cbFragmentSearch.Checked && cbFragmentSearch.Enabled;
		}

		/// <summary>
		/// Split/join counts as active only when the box is both ticked and enabled.
		/// </summary>
		private bool isAutoSplitJoinCheckedAndEnabled()
		{
			return cbAutoSplitJoin.Enabled && cbAutoSplitJoin.Checked;
		}

		private void cbAutoSplitJoin_CheckedChanged(object sender, EventArgs e)
		{
			setLookupEnabledStates();

			// The settings link is usable only while split/join is active.
			llAutoJoinSplitOptions.Enabled = isAutoSplitJoinCheckedAndEnabled();

			projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.AutoSplitJoin =
				isAutoSplitJoinCheckedAndEnabled();
		}

		private void llAutoJoinSplitOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The three split/join values go into a settings object the dialog edits; they are
			// read back only on OK, so Cancel leaves the options untouched.
			AutoJoinSplitSettingsForm.SplitJoinSettings settings = new AutoJoinSplitSettingsForm.SplitJoinSettings()
				{
					MinSegmentLength = projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.MinSegmentLength,
					MaxNumberOfSegmentsToJoin = projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.MaxNumberOfSegmentsToJoin,
					MinMatchImprovement = projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.MinMatchImprovement
				};

			using (AutoJoinSplitSettingsForm formOptions = new AutoJoinSplitSettingsForm(settings))
			{
				if (formOptions.ShowDialog() == DialogResult.OK)
				{
					projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.MinSegmentLength = settings.MinSegmentLength;
					projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.MaxNumberOfSegmentsToJoin = settings.MaxNumberOfSegmentsToJoin;
					projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.MinMatchImprovement = settings.MinMatchImprovement;
				}
			}
		}
		/// <summary>
		/// Only the two exact radios rerun the pass, because the unambiguous box's enabled state
		/// depends on them.
		/// </summary>
		private void rbExactMatchWithContext_CheckedChanged(object sender, EventArgs e)
		{
			setLookupEnabledStates();
			setAcceptance();
		}
		private void rbExactMatch_CheckedChanged(object sender, EventArgs e)
		{
			setLookupEnabledStates();
			setAcceptance();
		}
		private void rbGoodMatch_CheckedChanged(object sender, EventArgs e)
		{
			setAcceptance();
		}
		private void rbAnyMatch_CheckedChanged(object sender, EventArgs e)
		{
			setAcceptance();
		}
		/// <summary>
		/// The ifs are independent; a radio change fires both the unchecking and the checking
		/// handler, and each call reads the current state, so both give the same result. With no
		/// radio checked, Acceptance is left unchanged.
		/// </summary>
		private void setAcceptance()
		{
			if (this.rbExactMatch.Checked)
				projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.Acceptance = PreTranslateAcceptance.ExactMatch;
			if (this.rbGoodMatch.Checked)
				projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.Acceptance = PreTranslateAcceptance.GoodMatch;
			if (this.rbAnyMatch.Checked)
				projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.Acceptance = PreTranslateAcceptance.AnyMatch;
			if (this.rbExactMatchWithContext.Checked)
				projectDocument.ProjectInfo.SourceConnectionInfo.PreTransOptions.Acceptance = PreTranslateAcceptance.ExactMatchWithContext;
		}

		private void cbAutoPreTranslation_CheckedChanged(object sender, EventArgs e)
		{
			projectDocument.ProjectInfo.SourceConnectionInfo.AutoPreTranslation = cbAutoPreTranslation.Checked;
			//enabling of pretrans options
			this.groupBoxMode.Enabled = cbAutoPreTranslation.Checked;
		}

		private void cbContextIdBasedXTrans_CheckedChanged(object sender, EventArgs e)
		{
			projectDocument.ProjectInfo.SourceConnectionInfo.XTransOptions.WorkWithContextIds = cbContextIdBasedXTrans.Checked;
		}

		private void cbReimportChangedDocs_CheckedChanged(object sender, EventArgs e)
		{
			projectDocument.ProjectInfo.SourceConnectionInfo.ReimportChangedDocs = cbReimportChangedDocs.Checked;
		}

		private void cbRemoveDeletedFiles_CheckedChanged(object sender, EventArgs e)
		{
			projectDocument.ProjectInfo.SourceConnectionInfo.RemoveDeletedFiles = cbRemoveDeletedFiles.Checked;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer's component container is released here, and only on an explicit
			// dispose.
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cpGeneral = new RentaZo.Controls.CollapsiblePanel();
			this.cbReimportChangedDocs = new System.Windows.Forms.CheckBox();
			this.cbRemoveDeletedFiles = new System.Windows.Forms.CheckBox();
			this.lblUrl = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.lblContentProviderUrl = new System.Windows.Forms.Label();
			this.lblConnectionDescription = new System.Windows.Forms.Label();
			this.lblConnectionName = new System.Windows.Forms.Label();
			this.cbContextIdBasedXTrans = new System.Windows.Forms.CheckBox();
			this.cbAutoPreTranslation = new System.Windows.Forms.CheckBox();
			this.gbAutoJoinSplit = new System.Windows.Forms.GroupBox();
			this.llAutoJoinSplitOptions = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.cbAutoSplitJoin = new System.Windows.Forms.CheckBox();
			this.groupBoxMode = new System.Windows.Forms.GroupBox();
			this.cbUseMT = new System.Windows.Forms.CheckBox();
			this.cbOnlyUnambiguousMatches = new System.Windows.Forms.CheckBox();
			this.rbExactMatchWithContext = new System.Windows.Forms.RadioButton();
			this.cbFragmentSearch = new System.Windows.Forms.CheckBox();
			this.rbAnyMatch = new System.Windows.Forms.RadioButton();
			this.rbGoodMatch = new System.Windows.Forms.RadioButton();
			this.rbExactMatch = new System.Windows.Forms.RadioButton();
			this.cpReporting = new RentaZo.Controls.CollapsiblePanel();
			this.contentSourceReportSettingsControl = new RentaZo.Project.Dialogs.Reports.ContentSourceReportSettingsControl();
			this.collapsiblePanelContainer = new RentaZo.Controls.CollapsiblePanelContainer();
			this.cpPreTransXTrans = new RentaZo.Controls.CollapsiblePanel();
			this.cpGeneral.ContentPanel.SuspendLayout();
			this.cpGeneral.SuspendLayout();
			this.gbAutoJoinSplit.SuspendLayout();
			this.groupBoxMode.SuspendLayout();
			this.cpReporting.ContentPanel.SuspendLayout();
			this.cpReporting.SuspendLayout();
			this.collapsiblePanelContainer.SuspendLayout();
			this.cpPreTransXTrans.ContentPanel.SuspendLayout();
			this.cpPreTransXTrans.SuspendLayout();
			this.SuspendLayout();
			// 
			// cpGeneral
			// 
			// 
			// cpGeneral.ContentPanel
			// 
			this.cpGeneral.ContentPanel.Controls.Add(this.cbReimportChangedDocs);
			this.cpGeneral.ContentPanel.Controls.Add(this.cbRemoveDeletedFiles);
			this.cpGeneral.ContentPanel.Controls.Add(this.lblUrl);
			this.cpGeneral.ContentPanel.Controls.Add(this.lblDescription);
			this.cpGeneral.ContentPanel.Controls.Add(this.lblName);
			this.cpGeneral.ContentPanel.Controls.Add(this.lblContentProviderUrl);
			this.cpGeneral.ContentPanel.Controls.Add(this.lblConnectionDescription);
			this.cpGeneral.ContentPanel.Controls.Add(this.lblConnectionName);
			this.cpGeneral.ContentPanel.Location = new System.Drawing.Point(0, 20);
			this.cpGeneral.ContentPanel.Name = "ContentPanel";
			this.cpGeneral.ContentPanel.Size = new System.Drawing.Size(625, 111);
			this.cpGeneral.ContentPanel.TabIndex = 24;
			this.cpGeneral.Expanded = true;
			this.cpGeneral.Location = new System.Drawing.Point(0, 0);
			this.cpGeneral.Margin = new System.Windows.Forms.Padding(0);
			this.cpGeneral.Name = "cpGeneral";
			this.cpGeneral.PanelTitle = "General";
			this.cpGeneral.Size = new System.Drawing.Size(625, 131);
			this.cpGeneral.TabIndex = 0;
			// 
			// cbReimportChangedDocs
			// 
			this.cbReimportChangedDocs.Location = new System.Drawing.Point(4,68);
			this.cbReimportChangedDocs.Name = "cbReimportChangedDocs";
			this.cbReimportChangedDocs.Size = new System.Drawing.Size(799,20);
			this.cbReimportChangedDocs.TabIndex = 72;
			this.cbReimportChangedDocs.Text = "Reimport changed files";
			this.cbReimportChangedDocs.UseVisualStyleBackColor = true;
			this.cbReimportChangedDocs.CheckedChanged += new System.EventHandler(this.cbReimportChangedDocs_CheckedChanged);
			// 
			// cbRemoveDeletedFiles
			// 
			this.cbRemoveDeletedFiles.Location = new System.Drawing.Point(4,88);
			this.cbRemoveDeletedFiles.Name = "cbRemoveDeletedFiles";
			this.cbRemoveDeletedFiles.Size = new System.Drawing.Size(799,20);
			this.cbRemoveDeletedFiles.TabIndex = 71;
			this.cbRemoveDeletedFiles.Text = "Remove deleted files from project";
			this.cbRemoveDeletedFiles.UseVisualStyleBackColor = true;
			this.cbRemoveDeletedFiles.CheckedChanged += new System.EventHandler(this.cbRemoveDeletedFiles_CheckedChanged);
			// 
			// lblUrl
			// 
			this.lblUrl.Location = new System.Drawing.Point(273, 45);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new System.Drawing.Size(529, 20);
			this.lblUrl.TabIndex = 5;
			this.lblUrl.Text = "Url";
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(273, 25);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(529, 20);
			this.lblDescription.TabIndex = 3;
			this.lblDescription.Text = "Description";
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(273, 5);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(529, 20);
			this.lblName.TabIndex = 1;
			this.lblName.Text = "Name";
			// 
			// lblContentProviderUrl
			// 
			this.lblContentProviderUrl.Location = new System.Drawing.Point(3, 45);
			this.lblContentProviderUrl.Name = "lblContentProviderUrl";
			this.lblContentProviderUrl.Size = new System.Drawing.Size(264, 20);
			this.lblContentProviderUrl.TabIndex = 4;
			this.lblContentProviderUrl.Text = "Url";
			// 
			// lblConnectionDescription
			// 
			this.lblConnectionDescription.Location = new System.Drawing.Point(3, 25);
			this.lblConnectionDescription.Name = "lblConnectionDescription";
			this.lblConnectionDescription.Size = new System.Drawing.Size(264, 20);
			this.lblConnectionDescription.TabIndex = 2;
			this.lblConnectionDescription.Text = "Description";
			// 
			// lblConnectionName
			// 
			this.lblConnectionName.Location = new System.Drawing.Point(3, 5);
			this.lblConnectionName.Name = "lblConnectionName";
			this.lblConnectionName.Size = new System.Drawing.Size(264, 20);
			this.lblConnectionName.TabIndex = 0;
			this.lblConnectionName.Text = "Connection name";
			// 
			// cbContextIdBasedXTrans
			// 
			this.cbContextIdBasedXTrans.Location = new System.Drawing.Point(4, 4);
			this.cbContextIdBasedXTrans.Name = "cbContextIdBasedXTrans";
			this.cbContextIdBasedXTrans.Size = new System.Drawing.Size(799, 20);
			this.cbContextIdBasedXTrans.TabIndex = 8;
			this.cbContextIdBasedXTrans.Text = "X-translate on the basis of context IDs, not text flow";
			this.cbContextIdBasedXTrans.UseVisualStyleBackColor = true;
			this.cbContextIdBasedXTrans.CheckedChanged += new System.EventHandler(this.cbContextIdBasedXTrans_CheckedChanged);
			// 
			// cbAutoPreTranslation
			// 
			this.cbAutoPreTranslation.Location = new System.Drawing.Point(4, 24);
			this.cbAutoPreTranslation.Name = "cbAutoPreTranslation";
			this.cbAutoPreTranslation.Size = new System.Drawing.Size(799, 20);
			this.cbAutoPreTranslation.TabIndex = 6;
			this.cbAutoPreTranslation.Text = "rentaZo automatically pre-translates newly added documents";
			this.cbAutoPreTranslation.UseVisualStyleBackColor = true;
			this.cbAutoPreTranslation.CheckedChanged += new System.EventHandler(this.cbAutoPreTranslation_CheckedChanged);
			// 
			// gbAutoJoinSplit
			// 
			this.gbAutoJoinSplit.Controls.Add(this.llAutoJoinSplitOptions);
			this.gbAutoJoinSplit.Controls.Add(this.cbAutoSplitJoin);
			this.gbAutoJoinSplit.Location = new System.Drawing.Point(4, 216);
			this.gbAutoJoinSplit.Name = "gbAutoJoinSplit";
			this.gbAutoJoinSplit.Size = new System.Drawing.Size(376, 66);
			this.gbAutoJoinSplit.TabIndex = 0;
			this.gbAutoJoinSplit.TabStop = false;
			this.gbAutoJoinSplit.Text = "TM-driven segmentation";
			// 
			// llAutoJoinSplitOptions
			// 
			this.llAutoJoinSplitOptions.Enabled = false;
			this.llAutoJoinSplitOptions.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.llAutoJoinSplitOptions.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llAutoJoinSplitOptions.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llAutoJoinSplitOptions.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llAutoJoinSplitOptions.Location = new System.Drawing.Point(240, 20);
			this.llAutoJoinSplitOptions.Name = "llAutoJoinSplitOptions";
			this.llAutoJoinSplitOptions.Size = new System.Drawing.Size(132, 20);
			this.llAutoJoinSplitOptions.TabIndex = 1;
			this.llAutoJoinSplitOptions.TabStop = true;
			this.llAutoJoinSplitOptions.Text = "Settings...";
			this.llAutoJoinSplitOptions.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.llAutoJoinSplitOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llAutoJoinSplitOptions_LinkClicked);
			// 
			// cbAutoSplitJoin
			// 
			this.cbAutoSplitJoin.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbAutoSplitJoin.Location = new System.Drawing.Point(8, 18);
			this.cbAutoSplitJoin.Name = "cbAutoSplitJoin";
			this.cbAutoSplitJoin.Size = new System.Drawing.Size(232, 46);
			this.cbAutoSplitJoin.TabIndex = 0;
			this.cbAutoSplitJoin.Text = "Automatically join and &split segments for best match";
			this.cbAutoSplitJoin.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbAutoSplitJoin.CheckedChanged += new System.EventHandler(this.cbAutoSplitJoin_CheckedChanged);
			// 
			// groupBoxMode
			// 
			this.groupBoxMode.Controls.Add(this.cbUseMT);
			this.groupBoxMode.Controls.Add(this.cbOnlyUnambiguousMatches);
			this.groupBoxMode.Controls.Add(this.rbExactMatchWithContext);
			this.groupBoxMode.Controls.Add(this.cbFragmentSearch);
			this.groupBoxMode.Controls.Add(this.rbAnyMatch);
			this.groupBoxMode.Controls.Add(this.rbGoodMatch);
			this.groupBoxMode.Controls.Add(this.rbExactMatch);
			this.groupBoxMode.Location = new System.Drawing.Point(4, 44);
			this.groupBoxMode.Name = "groupBoxMode";
			this.groupBoxMode.Size = new System.Drawing.Size(376, 170);
			this.groupBoxMode.TabIndex = 7;
			this.groupBoxMode.TabStop = false;
			this.groupBoxMode.Text = "Lookup";
			// 
			// cbUseMT
			// 
			this.cbUseMT.Location = new System.Drawing.Point(8, 124);
			this.cbUseMT.Name = "cbUseMT";
			this.cbUseMT.Size = new System.Drawing.Size(364, 20);
			this.cbUseMT.TabIndex = 5;
			this.cbUseMT.Text = "Use &machine translation";
			this.cbUseMT.CheckedChanged += new System.EventHandler(this.cbUseMT_CheckedChanged);
			// 
			// cbOnlyUnambiguousMatches
			// 
			this.cbOnlyUnambiguousMatches.Location = new System.Drawing.Point(8, 104);
			this.cbOnlyUnambiguousMatches.Name = "cbOnlyUnambiguousMatches";
			this.cbOnlyUnambiguousMatches.Size = new System.Drawing.Size(364, 20);
			this.cbOnlyUnambiguousMatches.TabIndex = 4;
			this.cbOnlyUnambiguousMatches.Text = "Only &unambiguous matches";
			this.cbOnlyUnambiguousMatches.CheckedChanged += new System.EventHandler(this.cbOnlyUnambiguousMatches_CheckedChanged);
			// 
			// rbExactMatchWithContext
			// 
			this.rbExactMatchWithContext.Checked = true;
			this.rbExactMatchWithContext.Location = new System.Drawing.Point(8, 19);
			this.rbExactMatchWithContext.Name = "rbExactMatchWithContext";
			this.rbExactMatchWithContext.Size = new System.Drawing.Size(364, 20);
			this.rbExactMatchWithContext.TabIndex = 0;
			this.rbExactMatchWithContext.TabStop = true;
			this.rbExactMatchWithContext.Text = "E&xact match with context";
			this.rbExactMatchWithContext.CheckedChanged += new System.EventHandler(this.rbExactMatchWithContext_CheckedChanged);
			// 
			// cbFragmentSearch
			// 
			this.cbFragmentSearch.Location = new System.Drawing.Point(8, 144);
			this.cbFragmentSearch.Name = "cbFragmentSearch";
			this.cbFragmentSearch.Size = new System.Drawing.Size(364, 20);
			this.cbFragmentSearch.TabIndex = 6;
			this.cbFragmentSearch.Text = "Perform &fragment assembling";
			this.cbFragmentSearch.CheckedChanged += new System.EventHandler(this.cbFragmentSearch_CheckedChanged);
			// 
			// rbAnyMatch
			// 
			this.rbAnyMatch.Location = new System.Drawing.Point(8, 80);
			this.rbAnyMatch.Name = "rbAnyMatch";
			this.rbAnyMatch.Size = new System.Drawing.Size(364, 20);
			this.rbAnyMatch.TabIndex = 3;
			this.rbAnyMatch.Text = "&Any match";
			this.rbAnyMatch.CheckedChanged += new System.EventHandler(this.rbAnyMatch_CheckedChanged);
			// 
			// rbGoodMatch
			// 
			this.rbGoodMatch.Location = new System.Drawing.Point(8, 60);
			this.rbGoodMatch.Name = "rbGoodMatch";
			this.rbGoodMatch.Size = new System.Drawing.Size(364, 20);
			this.rbGoodMatch.TabIndex = 2;
			this.rbGoodMatch.Text = "&Good match";
			this.rbGoodMatch.CheckedChanged += new System.EventHandler(this.rbGoodMatch_CheckedChanged);
			// 
			// rbExactMatch
			// 
			this.rbExactMatch.Location = new System.Drawing.Point(8, 40);
			this.rbExactMatch.Name = "rbExactMatch";
			this.rbExactMatch.Size = new System.Drawing.Size(364, 20);
			this.rbExactMatch.TabIndex = 1;
			this.rbExactMatch.Text = "&Exact match";
			this.rbExactMatch.CheckedChanged += new System.EventHandler(this.rbExactMatch_CheckedChanged);
			// 
			// cpReporting
			// 
			// 
			// cpReporting.ContentPanel
			// 
			this.cpReporting.ContentPanel.Controls.Add(this.contentSourceReportSettingsControl);
			this.cpReporting.ContentPanel.Location = new System.Drawing.Point(0, 20);
			this.cpReporting.ContentPanel.Name = "ContentPanel";
			this.cpReporting.ContentPanel.Size = new System.Drawing.Size(625, 171);
			this.cpReporting.ContentPanel.TabIndex = 24;
			this.cpReporting.Expanded = true;
			this.cpReporting.Location = new System.Drawing.Point(0, 438);
			this.cpReporting.Margin = new System.Windows.Forms.Padding(0);
			this.cpReporting.Name = "cpReporting";
			this.cpReporting.PanelTitle = "Reporting";
			this.cpReporting.Size = new System.Drawing.Size(625, 191);
			this.cpReporting.TabIndex = 1;
			// 
			// contentSourceReportSettingsControl
			// 
			this.contentSourceReportSettingsControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.contentSourceReportSettingsControl.Location = new System.Drawing.Point(0, 2);
			this.contentSourceReportSettingsControl.Name = "contentSourceReportSettingsControl";
			this.contentSourceReportSettingsControl.Size = new System.Drawing.Size(1546, 166);
			this.contentSourceReportSettingsControl.TabIndex = 0;
			// 
			// collapsiblePanelContainer
			// 
			this.collapsiblePanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.collapsiblePanelContainer.Location = new System.Drawing.Point(0, 0);
			this.collapsiblePanelContainer.Name = "collapsiblePanelContainer";
			this.collapsiblePanelContainer.Panels.Add(this.cpGeneral);
			this.collapsiblePanelContainer.Panels.Add(this.cpPreTransXTrans);
			this.collapsiblePanelContainer.Panels.Add(this.cpReporting);
			this.collapsiblePanelContainer.Size = new System.Drawing.Size(625, 672);
			this.collapsiblePanelContainer.TabIndex = 70;
			// 
			// cpPreTransXTrans
			// 
			// 
			// cpPreTransXTrans.ContentPanel
			// 
			this.cpPreTransXTrans.ContentPanel.Controls.Add(this.cbAutoPreTranslation);
			this.cpPreTransXTrans.ContentPanel.Controls.Add(this.cbContextIdBasedXTrans);
			this.cpPreTransXTrans.ContentPanel.Controls.Add(this.gbAutoJoinSplit);
			this.cpPreTransXTrans.ContentPanel.Controls.Add(this.groupBoxMode);
			this.cpPreTransXTrans.ContentPanel.Location = new System.Drawing.Point(0, 20);
			this.cpPreTransXTrans.ContentPanel.Name = "ContentPanel";
			this.cpPreTransXTrans.ContentPanel.Size = new System.Drawing.Size(625, 287);
			this.cpPreTransXTrans.ContentPanel.TabIndex = 24;
			this.cpPreTransXTrans.Expanded = true;
			this.cpPreTransXTrans.Location = new System.Drawing.Point(0, 131);
			this.cpPreTransXTrans.Margin = new System.Windows.Forms.Padding(0);
			this.cpPreTransXTrans.Name = "cpPreTransXTrans";
			this.cpPreTransXTrans.PanelTitle = "Pre-translation and X-translation";
			this.cpPreTransXTrans.Size = new System.Drawing.Size(625, 307);
			this.cpPreTransXTrans.TabIndex = 0;
			// 
			// ContentSourceSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.collapsiblePanelContainer);
			this.Name = "ContentSourceSettingsControl";
			this.Size = new System.Drawing.Size(625, 672);
			this.cpGeneral.ContentPanel.ResumeLayout(false);
			this.cpGeneral.ResumeLayout(false);
			this.gbAutoJoinSplit.ResumeLayout(false);
			this.groupBoxMode.ResumeLayout(false);
			this.cpReporting.ContentPanel.ResumeLayout(false);
			this.cpReporting.ResumeLayout(false);
			this.collapsiblePanelContainer.ResumeLayout(false);
			this.cpPreTransXTrans.ContentPanel.ResumeLayout(false);
			this.cpPreTransXTrans.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
