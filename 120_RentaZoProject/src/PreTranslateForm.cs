/*
 * Dialog that edits a PreTranslateOptions object for a pre-translation run. Assigning Options
 * copies its values into the controls, and reading Options writes the controls back into that same
 * object before returning it, so Options must be assigned before it is read. While the dialog is
 * open, CheckedChanged handlers call SetLookupEnabledStates, which keeps auto split/join, machine
 * translation and fragment assembling from being combined. ScopeSelectionControl changes turn the
 * TM-driven segmentation group on or off. For local-copy projects, server rights can also turn off
 * locking and split/join.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.GUI.CommonControls;

using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Project;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.Project.Dialogs;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
	/// <summary>
	/// Summary description for PreTranslateForm.
	/// </summary>
    public class PreTranslateForm : Form
    {
        /// <summary>
        /// Passed to ActivationHandler.GetAuthCode; only a result of 1 lets "exact match with
        /// context" be selected (constructor and InitGUIFromOptions).
        /// </summary>
        private const int SearchInWordContextAuthCode = 109;

        /// <summary>
        /// Set once in the constructor when no batch-capable MT plugin exists or the project
        /// disables MT plugins; SetLookupEnabledStates then keeps cbUseMT disabled and unchecked.
        /// </summary>
        private bool MTDisabled;
        private System.Windows.Forms.GroupBox groupBoxMode;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.RadioButton rbExactMatch;
        private System.Windows.Forms.RadioButton rbGoodMatch;
        private System.Windows.Forms.RadioButton rbAnyMatch;
        private System.Windows.Forms.CheckBox FragmentSearchCheckBox;
        private ScopeSelectionControl scopeSelectionControl;
        private System.Windows.Forms.CheckBox AutoSplitJoincheckBox;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.CheckBox cbOnlyUnambiguousMatches;
        private System.Windows.Forms.RadioButton rbExactMatchWithContext;
        private System.Windows.Forms.CheckBox cbUseMT;
        private System.Windows.Forms.GroupBox gbScope;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tpScopeLookup;
        private System.Windows.Forms.GroupBox gbAutoJoinSplit;
        private System.Windows.Forms.TabPage tpConfirmLock;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llAutoJoinSplitOptions;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llFragAssSettings;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private Bridarix.Utils.GUI.CommonControls.HorizontalLine horizontalLine1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown minSegmentLength;
        private System.Windows.Forms.TabPage tpVersioning;
        private System.Windows.Forms.TextBox txtNoteAfter;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox cbMinorVersionAfter;
        private System.Windows.Forms.TextBox txtNoteBefore;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox cbMinorVersionBefore;
        private System.Windows.Forms.CheckBox cbChangeOnlyUnambiguous;
        private System.Windows.Forms.RadioButton rbChangeExact;
        private System.Windows.Forms.RadioButton rbNoStatusChange;
        private System.Windows.Forms.RadioButton rbChangeContext;
        private System.Windows.Forms.Panel pnlStatusOptions;
        private System.Windows.Forms.RadioButton rbStatusPretrans;
        private System.Windows.Forms.RadioButton rbStatusConfirmed;
        private System.Windows.Forms.RadioButton rbStatusProofread;
        private System.Windows.Forms.CheckBox cbStatusLocked;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Instance shared by both directions of Options, and replaced by the result of
        /// AutoJoinSplitSettingsForm when its link is clicked.
        /// </summary>
        private PreTranslateOptions options;

        public PreTranslateOptions Options
        {
            // Every read runs StoreGUIinOptions first, so the returned object always reflects the
            // current controls.
            get { StoreGUIinOptions(); return options; }
            // Setting control values here raises their CheckedChanged handlers, so the enablement
            // rules run during the copy.
            set { options = value; InitGUIFromOptions(); }
        }

        void InitGUIFromOptions()
        {
            // If Acceptance is ExactMatchWithContext but the activation check fails, exact match
            // is selected instead.
            if (options.Acceptance == PreTranslateAcceptance.ExactMatch)
                rbExactMatch.Checked = true;
            else if (options.Acceptance == PreTranslateAcceptance.GoodMatch)
                rbGoodMatch.Checked = true;
            else if (options.Acceptance == PreTranslateAcceptance.AnyMatch)
                rbAnyMatch.Checked = true;
            else if (options.Acceptance == PreTranslateAcceptance.ExactMatchWithContext)
                if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(SearchInWordContextAuthCode) == 1)
                    rbExactMatchWithContext.Checked = true;
                else
                    rbExactMatch.Checked = true;

            // Order matters: setting AutoSplitJoin afterwards makes SetLookupEnabledStates clear
            // MT. For example, with UseMT and AutoSplitJoin both true, the MT box ends unchecked.
            cbUseMT.Checked = options.UseMT;

            AutoSplitJoincheckBox.Checked = options.AutoSplitJoin;
            cbOnlyUnambiguousMatches.Checked = options.OnlyUnambiguousMatches;

            // Any non-null settings object checks the box, but SetLookupEnabledStates unchecks it
            // again if auto split/join or MT is already checked.
            FragmentSearchCheckBox.Checked = (options.FragmentAssemblySettings != null);

            rbNoStatusChange.Checked = (options.ConfirmLockPretranslated == StateToConfirmAndLock.None);
            rbChangeContext.Checked = (options.ConfirmLockPretranslated == StateToConfirmAndLock.ExactMatchContext);
            rbChangeExact.Checked = (options.ConfirmLockPretranslated == StateToConfirmAndLock.ExactMatch);
            cbChangeOnlyUnambiguous.Checked = options.ConfirmLockUnambiguousMatchesOnly;
            cbStatusLocked.Enabled = !rbNoStatusChange.Checked;
            cbStatusLocked.Checked = options.LockPretranslated;
            // Local-copy projects without admin rights on the server project can never lock rows,
            // whatever the options say.
            if (RentaZoApp.Instance.CurrentProject != null && RentaZoApp.Instance.CurrentProject.IsLocalCopyProject)
            {
                if (!RentaZoApp.Instance.CurrentProject.ProjectInfo.ServerProjectConnectInfo.HasAdminRightOnServerProject)
                {
                    cbStatusLocked.Checked = false;
                    cbStatusLocked.Enabled = false;
                }
            }
            // For FinalTranslationState NoChange, all three status buttons end unchecked.
            rbStatusPretrans.Checked = (options.FinalTranslationState == ExpectedFinalTranslationState.PreTranslated);
            rbStatusConfirmed.Checked = (options.FinalTranslationState == ExpectedFinalTranslationState.Confirmed);
            rbStatusProofread.Checked = (options.FinalTranslationState == ExpectedFinalTranslationState.Proofread);

            cbMinorVersionBefore.Checked = options.CreateSnapShotBeforePretranslate;
            cbMinorVersionAfter.Checked = options.CreateSnapShotAfterPretranslate;

            // Assigning a Checked value equal to the current one raises no CheckedChanged, so the
            // dependent links and note boxes are enabled directly here.
            llAutoJoinSplitOptions.Enabled = AutoSplitJoincheckBox.Checked;
            llFragAssSettings.Enabled = FragmentSearchCheckBox.Checked;
            txtNoteBefore.Enabled = cbMinorVersionBefore.Checked;
            txtNoteAfter.Enabled = cbMinorVersionAfter.Checked;
        }

        /// <summary>
        /// Writes into the existing options object, not a new one.
        /// </summary>
        void StoreGUIinOptions()
        {
            // Acceptance
            if (rbExactMatch.Checked)
                options.Acceptance = PreTranslateAcceptance.ExactMatch; 
            // The four acceptance buttons share groupBoxMode, so at most one of these branches
            // applies.
            if (rbGoodMatch.Checked)
                options.Acceptance = PreTranslateAcceptance.GoodMatch;
            if (rbAnyMatch.Checked)
                options.Acceptance = PreTranslateAcceptance.AnyMatch;
            if (rbExactMatchWithContext.Checked)
                options.Acceptance = PreTranslateAcceptance.ExactMatchWithContext;

            // search
            if (FragmentSearchCheckBox.Checked && FragmentSearchCheckBox.Enabled)
                options.FragmentAssemblySettings = RentaZo.Controls.Application.UserSettings.TheFragmentAssemblySettings.GetSettings();
            else
                options.FragmentAssemblySettings = null;

            // lookup
            options.UseMT = (cbUseMT.Checked && cbUseMT.Enabled);

            // autosplitjoin
            options.AutoSplitJoin = AutoSplitJoincheckBox.Enabled && AutoSplitJoincheckBox.Checked;

            // Depends on Acceptance having been stored just above; the flag is kept only for the
            // two exact-match modes, the same condition that enables the box.
            options.OnlyUnambiguousMatches = cbOnlyUnambiguousMatches.Checked
                && (options.Acceptance == PreTranslateAcceptance.ExactMatch || options.Acceptance == PreTranslateAcceptance.ExactMatchWithContext);

            if (rbNoStatusChange.Checked)
            {
                options.ConfirmLockPretranslated = StateToConfirmAndLock.None;
                options.FinalTranslationState = ExpectedFinalTranslationState.NoChange;
            }
            if (rbChangeContext.Checked)
                options.ConfirmLockPretranslated = StateToConfirmAndLock.ExactMatchContext;
            if (rbChangeExact.Checked)
                options.ConfirmLockPretranslated = StateToConfirmAndLock.ExactMatch;
            // Stored as shown even when the box is disabled.
            options.ConfirmLockUnambiguousMatchesOnly = cbChangeOnlyUnambiguous.Checked;
            options.LockPretranslated = cbStatusLocked.Checked;

            if (rbStatusPretrans.Checked)
                options.FinalTranslationState = ExpectedFinalTranslationState.PreTranslated;
            if (rbStatusConfirmed.Checked)
                options.FinalTranslationState = ExpectedFinalTranslationState.Confirmed;
            if (rbStatusProofread.Checked)
                options.FinalTranslationState = ExpectedFinalTranslationState.Proofread;
            // Re-applied after the status buttons so that a leftover status selection cannot
            // replace NoChange when no confirm/lock is chosen.
            if (rbNoStatusChange.Checked)
                options.FinalTranslationState = ExpectedFinalTranslationState.NoChange;

            options.CreateSnapShotBeforePretranslate = cbMinorVersionBefore.Checked;
            options.NoteToSnapShotBeforePretranslate = txtNoteBefore.Text;

            options.CreateSnapShotAfterPretranslate = cbMinorVersionAfter.Checked;
            options.NoteToSnapShotAfterPretranslate = txtNoteAfter.Text;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PreTranslateForm(bool showVersioningTab)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // At design time the runtime singletons used below are not touched.
            if (DesignHelper.IsDesigning())
                return;

            // Removed before localization, so SetAllTexts only walks the pages that stay.
            if (!showVersioningTab)
                tabControl.Controls.Remove(tpVersioning);

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // If adv options aren't available, uncheck and reset the option
			if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(SearchInWordContextAuthCode) != 1)
            {
                // The designer checks rbExactMatchWithContext by default, so the selection moves
                // to exact match before the button is disabled.
                if (rbExactMatchWithContext.Checked)
                    rbExactMatch.Checked = true;
                rbExactMatchWithContext.Enabled = false;
            }

            // MT stays hidden if no plugin supports batch lookup or the current project disables
            // MT plugins.
            if (!ClientMTRegistry.Instance.GetPlugins(plugin => plugin.BatchLookupSupported).Any()
                || RentaZoApp.Instance.CurrentProject.ProjectInfo.CoreInfo.MTPluginsDisabled)
            {
                MTDisabled = true;
                cbUseMT.Visible = false;
                // Moves the fragment checkbox into the MT slot at (8,124) so no gap is left.
                FragmentSearchCheckBox.Location = cbUseMT.Location;
            }

            // Applies the lookup rules to the designer defaults before any options are assigned.
            SetLookupEnabledStates();
        }

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises Load, so PreTranslateForm_Load has already run when the resize
            // below happens.
            base.OnLoad(e);

            if (DesignHelper.IsDesigning())
                return;

            // Stretches the scope control to the right and bottom of the group box's display area
            // while keeping its top-left offset. For example, a display rectangle with Left 3 and
            // Width 370 and a control Left of 8 gives a width of 365.
            scopeSelectionControl.Size = new System.Drawing.Size
                (
                gbScope.DisplayRectangle.Width - (scopeSelectionControl.Left - gbScope.DisplayRectangle.Left),
                gbScope.DisplayRectangle.Height - (scopeSelectionControl.Top - gbScope.DisplayRectangle.Top)
                );
        }

        /// <summary>
        /// Auto split/join excludes both MT and fragment assembling, and MT and fragment assembling
        /// exclude each other. A box that becomes disabled is also unchecked, which raises its
        /// CheckedChanged and re-enters this method. Each pass only clears checks, so the calls
        /// end.
        /// </summary>
        private void SetLookupEnabledStates()
        {
            // Only-unambiguous makes sense only for the exact-match modes; StoreGUIinOptions drops
            // it otherwise.
            cbOnlyUnambiguousMatches.Enabled = rbExactMatch.Checked || rbExactMatchWithContext.Checked;

            FragmentSearchCheckBox.Enabled = !AutoSplitJoincheckBox.Checked && !cbUseMT.Checked;
            if (!FragmentSearchCheckBox.Enabled)
                FragmentSearchCheckBox.Checked = false;
            
            cbUseMT.Enabled = !AutoSplitJoincheckBox.Checked && !FragmentSearchCheckBox.Checked && !MTDisabled;
            if (!cbUseMT.Enabled)
                cbUseMT.Checked = false;

            // With auto split/join, "any match" is not allowed and the selection falls back to
            // good match.
            rbAnyMatch.Enabled = !AutoSplitJoincheckBox.Checked;
            if (!rbAnyMatch.Enabled && rbAnyMatch.Checked)
                rbGoodMatch.Checked = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components is disposed only on an explicit Dispose, not from the finalizer path.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBoxMode = new System.Windows.Forms.GroupBox();
            this.cbUseMT = new System.Windows.Forms.CheckBox();
            this.cbOnlyUnambiguousMatches = new System.Windows.Forms.CheckBox();
            this.rbExactMatchWithContext = new System.Windows.Forms.RadioButton();
            this.FragmentSearchCheckBox = new System.Windows.Forms.CheckBox();
            this.rbAnyMatch = new System.Windows.Forms.RadioButton();
            this.rbGoodMatch = new System.Windows.Forms.RadioButton();
            this.rbExactMatch = new System.Windows.Forms.RadioButton();
            this.llFragAssSettings = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.AutoSplitJoincheckBox = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbScope = new System.Windows.Forms.GroupBox();
            this.scopeSelectionControl = new RentaZo.Project.ScopeSelectionControl();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpScopeLookup = new System.Windows.Forms.TabPage();
            this.gbAutoJoinSplit = new System.Windows.Forms.GroupBox();
            this.llAutoJoinSplitOptions = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.tpConfirmLock = new System.Windows.Forms.TabPage();
            this.cbStatusLocked = new System.Windows.Forms.CheckBox();
            this.pnlStatusOptions = new System.Windows.Forms.Panel();
            this.rbStatusPretrans = new System.Windows.Forms.RadioButton();
            this.rbStatusConfirmed = new System.Windows.Forms.RadioButton();
            this.rbStatusProofread = new System.Windows.Forms.RadioButton();
            this.cbChangeOnlyUnambiguous = new System.Windows.Forms.CheckBox();
            this.rbChangeExact = new System.Windows.Forms.RadioButton();
            this.rbNoStatusChange = new System.Windows.Forms.RadioButton();
            this.rbChangeContext = new System.Windows.Forms.RadioButton();
            this.horizontalLine1 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.tpVersioning = new System.Windows.Forms.TabPage();
            this.txtNoteAfter = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbMinorVersionAfter = new System.Windows.Forms.CheckBox();
            this.txtNoteBefore = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbMinorVersionBefore = new System.Windows.Forms.CheckBox();
            this.minSegmentLength = new System.Windows.Forms.NumericUpDown();
            this.groupBoxMode.SuspendLayout();
            this.gbScope.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpScopeLookup.SuspendLayout();
            this.gbAutoJoinSplit.SuspendLayout();
            this.tpConfirmLock.SuspendLayout();
            this.pnlStatusOptions.SuspendLayout();
            this.tpVersioning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.minSegmentLength)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxMode
            // 
            this.groupBoxMode.Controls.Add(this.cbUseMT);
            this.groupBoxMode.Controls.Add(this.cbOnlyUnambiguousMatches);
            this.groupBoxMode.Controls.Add(this.rbExactMatchWithContext);
            this.groupBoxMode.Controls.Add(this.FragmentSearchCheckBox);
            this.groupBoxMode.Controls.Add(this.rbAnyMatch);
            this.groupBoxMode.Controls.Add(this.rbGoodMatch);
            this.groupBoxMode.Controls.Add(this.rbExactMatch);
            this.groupBoxMode.Controls.Add(this.llFragAssSettings);
            this.groupBoxMode.Location = new System.Drawing.Point(4, 110);
            this.groupBoxMode.Name = "groupBoxMode";
            this.groupBoxMode.Size = new System.Drawing.Size(376, 170);
            this.groupBoxMode.TabIndex = 1;
            this.groupBoxMode.TabStop = false;
            this.groupBoxMode.Text = "Lookup";
            // 
            // cbUseMT
            // 
            this.cbUseMT.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbUseMT.Location = new System.Drawing.Point(8, 124);
            this.cbUseMT.Name = "cbUseMT";
            this.cbUseMT.Size = new System.Drawing.Size(364, 20);
            this.cbUseMT.TabIndex = 5;
            this.cbUseMT.Text = "Use &machine translation";
            this.cbUseMT.CheckedChanged += new System.EventHandler(this.cbUseMT_CheckedChanged);
            // 
            // cbOnlyUnambiguousMatches
            // 
            this.cbOnlyUnambiguousMatches.ImeMode = System.Windows.Forms.ImeMode.On;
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
            this.rbExactMatchWithContext.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbExactMatchWithContext.Location = new System.Drawing.Point(8, 19);
            this.rbExactMatchWithContext.Name = "rbExactMatchWithContext";
            this.rbExactMatchWithContext.Size = new System.Drawing.Size(364, 20);
            this.rbExactMatchWithContext.TabIndex = 0;
            this.rbExactMatchWithContext.TabStop = true;
            this.rbExactMatchWithContext.Text = "E&xact match with context";
            this.rbExactMatchWithContext.CheckedChanged += new System.EventHandler(this.rbExactMatchWithContext_CheckedChanged);
            // 
            // FragmentSearchCheckBox
            // 
            this.FragmentSearchCheckBox.ImeMode = System.Windows.Forms.ImeMode.On;
            this.FragmentSearchCheckBox.Location = new System.Drawing.Point(8, 144);
            this.FragmentSearchCheckBox.Name = "FragmentSearchCheckBox";
            this.FragmentSearchCheckBox.Size = new System.Drawing.Size(232, 20);
            this.FragmentSearchCheckBox.TabIndex = 6;
            this.FragmentSearchCheckBox.Text = "Perform &fragment assembling";
            this.FragmentSearchCheckBox.CheckedChanged += new System.EventHandler(this.FragmentSearchCheckBox_CheckedChanged);
            // 
            // rbAnyMatch
            // 
            this.rbAnyMatch.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbAnyMatch.Location = new System.Drawing.Point(8, 80);
            this.rbAnyMatch.Name = "rbAnyMatch";
            this.rbAnyMatch.Size = new System.Drawing.Size(364, 20);
            this.rbAnyMatch.TabIndex = 3;
            this.rbAnyMatch.Text = "&Any match";
            // 
            // rbGoodMatch
            // 
            this.rbGoodMatch.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbGoodMatch.Location = new System.Drawing.Point(8, 60);
            this.rbGoodMatch.Name = "rbGoodMatch";
            this.rbGoodMatch.Size = new System.Drawing.Size(364, 20);
            this.rbGoodMatch.TabIndex = 2;
            this.rbGoodMatch.Text = "&Good match";
            // 
            // rbExactMatch
            // 
            this.rbExactMatch.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbExactMatch.Location = new System.Drawing.Point(8, 40);
            this.rbExactMatch.Name = "rbExactMatch";
            this.rbExactMatch.Size = new System.Drawing.Size(364, 20);
            this.rbExactMatch.TabIndex = 1;
            this.rbExactMatch.Text = "&Exact match";
            this.rbExactMatch.CheckedChanged += new System.EventHandler(this.rbExactMatch_CheckedChanged);
            // 
            // llFragAssSettings
            // 
            this.llFragAssSettings.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llFragAssSettings.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llFragAssSettings.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llFragAssSettings.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llFragAssSettings.Location = new System.Drawing.Point(240, 144);
            this.llFragAssSettings.Name = "llFragAssSettings";
            this.llFragAssSettings.Size = new System.Drawing.Size(132, 20);
            this.llFragAssSettings.TabIndex = 7;
            this.llFragAssSettings.TabStop = true;
            this.llFragAssSettings.Text = "Settings...";
            this.llFragAssSettings.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.llFragAssSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llFragAssSettings_LinkClicked);
            // 
            // bOK
            // 
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.ImeMode = System.Windows.Forms.ImeMode.On;
            this.bOK.Location = new System.Drawing.Point(136, 400);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(84, 22);
            this.bOK.TabIndex = 4;
            this.bOK.Text = "&OK";
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.bCancel.Location = new System.Drawing.Point(226, 400);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(84, 22);
            this.bCancel.TabIndex = 5;
            this.bCancel.Text = "&Cancel";
            // 
            // AutoSplitJoincheckBox
            // 
            this.AutoSplitJoincheckBox.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.AutoSplitJoincheckBox.ImeMode = System.Windows.Forms.ImeMode.On;
            this.AutoSplitJoincheckBox.Location = new System.Drawing.Point(8, 18);
            this.AutoSplitJoincheckBox.Name = "AutoSplitJoincheckBox";
            this.AutoSplitJoincheckBox.Size = new System.Drawing.Size(232, 46);
            this.AutoSplitJoincheckBox.TabIndex = 0;
            this.AutoSplitJoincheckBox.Text = "Automatically join and &split segments for best match";
            this.AutoSplitJoincheckBox.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.AutoSplitJoincheckBox.CheckedChanged += new System.EventHandler(this.AutoSplitJoincheckBox_CheckedChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(316, 400);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(84, 22);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // gbScope
            // 
            this.gbScope.Controls.Add(this.scopeSelectionControl);
            this.gbScope.Location = new System.Drawing.Point(4, 4);
            this.gbScope.Name = "gbScope";
            this.gbScope.Size = new System.Drawing.Size(376, 100);
            this.gbScope.TabIndex = 0;
            this.gbScope.TabStop = false;
            this.gbScope.Text = "Scope";
            // 
            // scopeSelectionControl
            // 
            this.scopeSelectionControl.ActiveDocumentIsAvailable = true;
            this.scopeSelectionControl.FromCursorIsAvailable = true;
            this.scopeSelectionControl.Location = new System.Drawing.Point(8, 16);
            this.scopeSelectionControl.Name = "scopeSelectionControl";
            this.scopeSelectionControl.OpennedDocsIsAvailable = true;
            this.scopeSelectionControl.ProjectIsAvailable = true;
            this.scopeSelectionControl.SelectedDocsIsAvailable = true;
            this.scopeSelectionControl.SelectionIsAvailable = true;
            this.scopeSelectionControl.Size = new System.Drawing.Size(364, 80);
            this.scopeSelectionControl.TabIndex = 0;
            this.scopeSelectionControl.TwoColumnsMode = true;
            this.scopeSelectionControl.ScopeChanged += new RentaZo.Project.ScopeChangedDelegate(this.scopeSelectionControl_ScopeChanged);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tpScopeLookup);
            this.tabControl.Controls.Add(this.tpConfirmLock);
            this.tabControl.Controls.Add(this.tpVersioning);
            this.tabControl.Location = new System.Drawing.Point(8, 8);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(392, 384);
            this.tabControl.TabIndex = 0;
            // 
            // tpScopeLookup
            // 
            this.tpScopeLookup.Controls.Add(this.gbAutoJoinSplit);
            this.tpScopeLookup.Controls.Add(this.gbScope);
            this.tpScopeLookup.Controls.Add(this.groupBoxMode);
            this.tpScopeLookup.Location = new System.Drawing.Point(4, 22);
            this.tpScopeLookup.Name = "tpScopeLookup";
            this.tpScopeLookup.Padding = new System.Windows.Forms.Padding(3);
            this.tpScopeLookup.Size = new System.Drawing.Size(384, 358);
            this.tpScopeLookup.TabIndex = 0;
            this.tpScopeLookup.Text = "Scope and lookup";
            this.tpScopeLookup.UseVisualStyleBackColor = true;
            // 
            // gbAutoJoinSplit
            // 
            this.gbAutoJoinSplit.Controls.Add(this.llAutoJoinSplitOptions);
            this.gbAutoJoinSplit.Controls.Add(this.AutoSplitJoincheckBox);
            this.gbAutoJoinSplit.Location = new System.Drawing.Point(4, 284);
            this.gbAutoJoinSplit.Name = "gbAutoJoinSplit";
            this.gbAutoJoinSplit.Size = new System.Drawing.Size(376, 68);
            this.gbAutoJoinSplit.TabIndex = 2;
            this.gbAutoJoinSplit.TabStop = false;
            this.gbAutoJoinSplit.Text = "TM-driven segmentation";
            // 
            // llAutoJoinSplitOptions
            // 
            this.llAutoJoinSplitOptions.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llAutoJoinSplitOptions.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llAutoJoinSplitOptions.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llAutoJoinSplitOptions.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llAutoJoinSplitOptions.Location = new System.Drawing.Point(240, 20);
            this.llAutoJoinSplitOptions.Name = "llAutoJoinSplitOptions";
            this.llAutoJoinSplitOptions.Size = new System.Drawing.Size(132, 20);
            this.llAutoJoinSplitOptions.TabIndex = 1;
            this.llAutoJoinSplitOptions.TabStop = true;
            this.llAutoJoinSplitOptions.Text = "Settings...";
            this.llAutoJoinSplitOptions.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.llAutoJoinSplitOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llAutoJoinSplitOptions_LinkClicked);
            // 
            // tpConfirmLock
            // 
            this.tpConfirmLock.Controls.Add(this.cbStatusLocked);
            this.tpConfirmLock.Controls.Add(this.pnlStatusOptions);
            this.tpConfirmLock.Controls.Add(this.cbChangeOnlyUnambiguous);
            this.tpConfirmLock.Controls.Add(this.rbChangeExact);
            this.tpConfirmLock.Controls.Add(this.rbNoStatusChange);
            this.tpConfirmLock.Controls.Add(this.rbChangeContext);
            this.tpConfirmLock.Controls.Add(this.horizontalLine1);
            this.tpConfirmLock.Controls.Add(this.label6);
            this.tpConfirmLock.Controls.Add(this.label5);
            this.tpConfirmLock.Controls.Add(this.label4);
            this.tpConfirmLock.Location = new System.Drawing.Point(4, 22);
            this.tpConfirmLock.Name = "tpConfirmLock";
            this.tpConfirmLock.Padding = new System.Windows.Forms.Padding(3);
            this.tpConfirmLock.Size = new System.Drawing.Size(384, 358);
            this.tpConfirmLock.TabIndex = 1;
            this.tpConfirmLock.Text = "Confirm/lock";
            this.tpConfirmLock.UseVisualStyleBackColor = true;
            // 
            // cbStatusLocked
            // 
            this.cbStatusLocked.Enabled = false;
            this.cbStatusLocked.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbStatusLocked.Location = new System.Drawing.Point(16, 272);
            this.cbStatusLocked.Name = "cbStatusLocked";
            this.cbStatusLocked.Size = new System.Drawing.Size(364, 20);
            this.cbStatusLocked.TabIndex = 9;
            this.cbStatusLocked.Text = "Make rows &locked";
            // 
            // pnlStatusOptions
            // 
            this.pnlStatusOptions.Controls.Add(this.rbStatusPretrans);
            this.pnlStatusOptions.Controls.Add(this.rbStatusConfirmed);
            this.pnlStatusOptions.Controls.Add(this.rbStatusProofread);
            this.pnlStatusOptions.Location = new System.Drawing.Point(0, 212);
            this.pnlStatusOptions.Name = "pnlStatusOptions";
            this.pnlStatusOptions.Size = new System.Drawing.Size(384, 60);
            this.pnlStatusOptions.TabIndex = 8;
            // 
            // rbStatusPretrans
            // 
            this.rbStatusPretrans.Enabled = false;
            this.rbStatusPretrans.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbStatusPretrans.Location = new System.Drawing.Point(16, 0);
            this.rbStatusPretrans.Name = "rbStatusPretrans";
            this.rbStatusPretrans.Size = new System.Drawing.Size(364, 20);
            this.rbStatusPretrans.TabIndex = 0;
            this.rbStatusPretrans.Text = "New status: pre-&translated";
            // 
            // rbStatusConfirmed
            // 
            this.rbStatusConfirmed.Checked = true;
            this.rbStatusConfirmed.Enabled = false;
            this.rbStatusConfirmed.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbStatusConfirmed.Location = new System.Drawing.Point(16, 20);
            this.rbStatusConfirmed.Name = "rbStatusConfirmed";
            this.rbStatusConfirmed.Size = new System.Drawing.Size(364, 20);
            this.rbStatusConfirmed.TabIndex = 1;
            this.rbStatusConfirmed.TabStop = true;
            this.rbStatusConfirmed.Text = "New status: co&nfirmed";
            // 
            // rbStatusProofread
            // 
            this.rbStatusProofread.Enabled = false;
            this.rbStatusProofread.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbStatusProofread.Location = new System.Drawing.Point(16, 40);
            this.rbStatusProofread.Name = "rbStatusProofread";
            this.rbStatusProofread.Size = new System.Drawing.Size(364, 20);
            this.rbStatusProofread.TabIndex = 2;
            this.rbStatusProofread.Text = "New status: &proofread";
            // 
            // cbChangeOnlyUnambiguous
            // 
            this.cbChangeOnlyUnambiguous.Enabled = false;
            this.cbChangeOnlyUnambiguous.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbChangeOnlyUnambiguous.Location = new System.Drawing.Point(16, 164);
            this.cbChangeOnlyUnambiguous.Name = "cbChangeOnlyUnambiguous";
            this.cbChangeOnlyUnambiguous.Size = new System.Drawing.Size(364, 20);
            this.cbChangeOnlyUnambiguous.TabIndex = 6;
            this.cbChangeOnlyUnambiguous.Text = "Only if match is &unambiguous";
            // 
            // rbChangeExact
            // 
            this.rbChangeExact.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbChangeExact.Location = new System.Drawing.Point(16, 144);
            this.rbChangeExact.Name = "rbChangeExact";
            this.rbChangeExact.Size = new System.Drawing.Size(364, 20);
            this.rbChangeExact.TabIndex = 5;
            this.rbChangeExact.Text = "&Exact match";
            this.rbChangeExact.CheckedChanged += new System.EventHandler(this.OnStatusSelectionChanged);
            // 
            // rbNoStatusChange
            // 
            this.rbNoStatusChange.Checked = true;
            this.rbNoStatusChange.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbNoStatusChange.Location = new System.Drawing.Point(16, 104);
            this.rbNoStatusChange.Name = "rbNoStatusChange";
            this.rbNoStatusChange.Size = new System.Drawing.Size(364, 20);
            this.rbNoStatusChange.TabIndex = 3;
            this.rbNoStatusChange.TabStop = true;
            this.rbNoStatusChange.Text = "&Do not confirm or lock segments";
            this.rbNoStatusChange.CheckedChanged += new System.EventHandler(this.OnStatusSelectionChanged);
            // 
            // rbChangeContext
            // 
            this.rbChangeContext.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbChangeContext.Location = new System.Drawing.Point(16, 124);
            this.rbChangeContext.Name = "rbChangeContext";
            this.rbChangeContext.Size = new System.Drawing.Size(364, 20);
            this.rbChangeContext.TabIndex = 4;
            this.rbChangeContext.Text = "E&xact match with context";
            this.rbChangeContext.CheckedChanged += new System.EventHandler(this.OnStatusSelectionChanged);
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Location = new System.Drawing.Point(4, 64);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(376, 4);
            this.horizontalLine1.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(4, 4);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(376, 60);
            this.label6.TabIndex = 0;
            this.label6.Text = "The options on this page allow you to change the status of pre-translated rows to confirmed or proofread, and/or to lock pre-translated rows.";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(4, 192);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(376, 20);
            this.label5.TabIndex = 7;
            this.label5.Text = "Status change...";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(4, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(376, 28);
            this.label4.TabIndex = 2;
            this.label4.Text = "Rows to confirm/lock based on match rate...";
            // 
            // tpVersioning
            // 
            this.tpVersioning.Controls.Add(this.txtNoteAfter);
            this.tpVersioning.Controls.Add(this.label7);
            this.tpVersioning.Controls.Add(this.cbMinorVersionAfter);
            this.tpVersioning.Controls.Add(this.txtNoteBefore);
            this.tpVersioning.Controls.Add(this.label3);
            this.tpVersioning.Controls.Add(this.cbMinorVersionBefore);
            this.tpVersioning.Location = new System.Drawing.Point(4, 22);
            this.tpVersioning.Name = "tpVersioning";
            this.tpVersioning.Padding = new System.Windows.Forms.Padding(3);
            this.tpVersioning.Size = new System.Drawing.Size(384, 358);
            this.tpVersioning.TabIndex = 3;
            this.tpVersioning.Text = "Versioning";
            this.tpVersioning.UseVisualStyleBackColor = true;
            // 
            // txtNoteAfter
            // 
            this.txtNoteAfter.Enabled = false;
            this.txtNoteAfter.Location = new System.Drawing.Point(124, 100);
            this.txtNoteAfter.Name = "txtNoteAfter";
            this.txtNoteAfter.Size = new System.Drawing.Size(256, 20);
            this.txtNoteAfter.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.Enabled = false;
            this.label7.Location = new System.Drawing.Point(24, 100);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 20);
            this.label7.TabIndex = 4;
            this.label7.Text = "Not&e";
            // 
            // cbMinorVersionAfter
            // 
            this.cbMinorVersionAfter.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMinorVersionAfter.Location = new System.Drawing.Point(8, 68);
            this.cbMinorVersionAfter.Name = "cbMinorVersionAfter";
            this.cbMinorVersionAfter.Size = new System.Drawing.Size(372, 32);
            this.cbMinorVersionAfter.TabIndex = 3;
            this.cbMinorVersionAfter.Text = "Create minor version snapshot &after pre-translation";
            this.cbMinorVersionAfter.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMinorVersionAfter.UseVisualStyleBackColor = true;
            this.cbMinorVersionAfter.CheckedChanged += new System.EventHandler(this.cbMinorVersionAfter_CheckedChanged);
            // 
            // txtNoteBefore
            // 
            this.txtNoteBefore.Enabled = false;
            this.txtNoteBefore.Location = new System.Drawing.Point(124, 40);
            this.txtNoteBefore.Name = "txtNoteBefore";
            this.txtNoteBefore.Size = new System.Drawing.Size(256, 20);
            this.txtNoteBefore.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Enabled = false;
            this.label3.Location = new System.Drawing.Point(24, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 20);
            this.label3.TabIndex = 1;
            this.label3.Text = "&Note";
            // 
            // cbMinorVersionBefore
            // 
            this.cbMinorVersionBefore.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMinorVersionBefore.Location = new System.Drawing.Point(8, 8);
            this.cbMinorVersionBefore.Name = "cbMinorVersionBefore";
            this.cbMinorVersionBefore.Size = new System.Drawing.Size(372, 32);
            this.cbMinorVersionBefore.TabIndex = 0;
            this.cbMinorVersionBefore.Text = "Create minor version snapshot &before pre-translation";
            this.cbMinorVersionBefore.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMinorVersionBefore.UseVisualStyleBackColor = true;
            this.cbMinorVersionBefore.CheckedChanged += new System.EventHandler(this.cbMinorVersionBefore_CheckedChanged);
            // 
            // minSegmentLength
            // 
            this.minSegmentLength.Location = new System.Drawing.Point(304, 12);
            this.minSegmentLength.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.minSegmentLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.minSegmentLength.Name = "minSegmentLength";
            this.minSegmentLength.Size = new System.Drawing.Size(40, 20);
            this.minSegmentLength.TabIndex = 9;
            this.minSegmentLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.minSegmentLength.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // PreTranslateForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(408, 431);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreTranslateForm";
            this.ShowInTaskbar = false;
            this.Text = "Pre-translate";
            this.Load += new System.EventHandler(this.PreTranslateForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PreTranslateForm_KeyDown);
            this.groupBoxMode.ResumeLayout(false);
            this.gbScope.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tpScopeLookup.ResumeLayout(false);
            this.gbAutoJoinSplit.ResumeLayout(false);
            this.tpConfirmLock.ResumeLayout(false);
            this.pnlStatusOptions.ResumeLayout(false);
            this.tpVersioning.ResumeLayout(false);
            this.tpVersioning.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.minSegmentLength)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The selected scope for the "to-be-translated" action.
		/// </summary>
		public Scope Scope
		{
			// Delegates directly to the embedded ScopeSelectionControl.
			get { return scopeSelectionControl.Scope; }
			set { scopeSelectionControl.Scope = value; }
		}

        private void PreTranslateForm_Load(object sender, EventArgs e)
        {
            // Applies the segmentation rule to the scope that was set before the dialog was shown.
            scopeSelectionControl_ScopeChanged(scopeSelectionControl.Scope);

            // A server project that does not allow split/join disables the whole segmentation
            // group for local copies.
            if (RentaZoApp.Instance.CurrentProject != null && RentaZoApp.Instance.CurrentProject.IsLocalCopyProject)
            {
                if (!RentaZoApp.Instance.CurrentProject.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin)
                {
                    gbAutoJoinSplit.Enabled = false;
                }
            }
        }

        private void AutoSplitJoincheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetLookupEnabledStates();
            // The settings link is usable only while auto split/join is checked.
            llAutoJoinSplitOptions.Enabled = AutoSplitJoincheckBox.Checked;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Pre_translation_dialog.html");
        }

        private void PreTranslateForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in the designer, so F1 reaches the form even when a child control
            // has focus.
            if (e.KeyData == Keys.F1 )
                btnHelp_Click(null, null);
        }

        private void rbExactMatch_CheckedChanged(object sender, EventArgs e)
        {
            SetLookupEnabledStates();
        }

        private void rbExactMatchWithContext_CheckedChanged(object sender, EventArgs e)
        {
            SetLookupEnabledStates();
        }

        /// <summary>
        /// Auto split/join is turned off for SelectedDocuments, and for active-document,
        /// from-cursor and selection scopes when the active document is a view or dynamic view. For
        /// example, Selection on a dynamic view disables the group, while Project leaves it
        /// enabled.
        /// </summary>
        private void scopeSelectionControl_ScopeChanged(Scope scope)
        {
            bool disableAutoJoinSplit = false;

            if (scope == Scope.ActiveDocument || scope == Scope.FromCursor || scope == Scope.Selection)
            {
                Document activeDoc = RentaZoApp.Instance.WindowManager.ActiveDocument;
                if (activeDoc is TranslationDocument
                    && (((TranslationDocument)activeDoc).IsDynamicView || ((TranslationDocument)activeDoc).IsView))
                {
                    disableAutoJoinSplit = true;
                }
            }
            if (scope == Scope.SelectedDocuments)
            {
                disableAutoJoinSplit = true;
            }

            gbAutoJoinSplit.Enabled = !disableAutoJoinSplit;
        }

        private void cbOnlyUnambiguousMatches_CheckedChanged(object sender, EventArgs e)
        {
            SetLookupEnabledStates();
        }

        private void cbUseMT_CheckedChanged(object sender, EventArgs e)
        {
            SetLookupEnabledStates();
        }

        private void FragmentSearchCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetLookupEnabledStates();
            llFragAssSettings.Enabled = FragmentSearchCheckBox.Checked;
        }

        private void llAutoJoinSplitOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The sub-dialog's Options replaces the field whatever ShowDialog returns.
            using (var ajsf = new AutoJoinSplitSettingsForm())
            {
                ajsf.Options = options;
                ajsf.ShowDialog();
                options = ajsf.Options;
            }
        }

        private void llFragAssSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Nothing is copied back here; StoreGUIinOptions reads the fragment assembly settings
            // from user settings when Options is read.
            using (var dlg = new FragAssSettingsForm())
            {
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Shared by the three confirm/lock buttons, so it runs both when a button is checked and
        /// when one is unchecked. Choosing "do not confirm or lock" disables every dependent
        /// control.
        /// </summary>
        private void OnStatusSelectionChanged(object sender, EventArgs e)
        {
            cbChangeOnlyUnambiguous.Enabled = !rbNoStatusChange.Checked;
            rbStatusConfirmed.Enabled = !rbNoStatusChange.Checked;
            rbStatusPretrans.Enabled = !rbNoStatusChange.Checked;
            rbStatusProofread.Enabled = !rbNoStatusChange.Checked;
            // Repeats the rule from InitGUIFromOptions: local copies without server admin rights
            // can never enable locking.
            cbStatusLocked.Enabled = !rbNoStatusChange.Checked
                && !(RentaZoApp.Instance.CurrentProject != null && RentaZoApp.Instance.CurrentProject.IsLocalCopyProject
                     && !RentaZoApp.Instance.CurrentProject.ProjectInfo.ServerProjectConnectInfo.HasAdminRightOnServerProject);
        }

        private void cbMinorVersionBefore_CheckedChanged(object sender, EventArgs e)
        {
            // The note is only meaningful when a snapshot is requested, though its text is stored
            // either way.
            txtNoteBefore.Enabled = cbMinorVersionBefore.Checked;
        }

        private void cbMinorVersionAfter_CheckedChanged(object sender, EventArgs e)
        {
            txtNoteAfter.Enabled = cbMinorVersionAfter.Checked;
        }
    }
}
