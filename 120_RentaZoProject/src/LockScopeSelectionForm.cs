/*
 * Dialog for choosing whether to lock or unlock segments and which segments qualify. With the
 * parameterless constructor the caller reads Settings after the dialog closes, and that object
 * includes the scope from the scope control. The other constructor hides the scope group, loads a
 * LockSegmentsSettings object into the controls and writes the controls back into that same object
 * in OnClosing, but only on OK. Checking any condition box selects the "only rows that are"
 * option. evalOK keeps OK disabled while that option has no box checked.
 * SetUpTheFormButtonsDependingOnLocalOrOnlineMode adapts the layout and scope choices for online
 * projects.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RentaZo.CommonControls;
using RentaZo.Common;
using RentaZo.Project.LogicAndData;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    public class LockScopeSelectionForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Non-null only when the settings constructor was used; OnClosing and the help button use
        /// that to tell the two modes apart.
        /// </summary>
        TranslationEnvironment.ProjectTemplate.LockSegmentsSettings automatedActionSettings;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public LockScopeSelectionForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // In the designer, localization is skipped and only the designer texts are shown.
            if (Bridarix.Utils.DesignHelper.IsDesigning())
                return;

            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        public LockScopeSelectionForm(LockSegmentsSettings automatedActionSettings, bool disableRepetitions)
            : this()
        {
            Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString("LockScopeSelectionForm.AutomatedActions.Title");

            // With the designer layout this is 133 - 12 = 121 pixels; hiding the scope group and
            // moving everything below it, and the form, up by that much closes the gap.
            int movementHeight = gbAction.Top - gbScopeSelection.Top;

            gbScopeSelection.Visible = false;
            gbAction.Top -= movementHeight;
            gbSegmentsToLock.Top -= movementHeight;
            Height -= movementHeight;
            
            this.automatedActionSettings = automatedActionSettings;

            if (automatedActionSettings.LockSegments)
                rbLock.Checked = true;
            else
                rbUnlock.Checked = true;

            check_allconfirmed.Checked = automatedActionSettings.LockUnlockConfirmed;
            check_allproofread.Checked = automatedActionSettings.LockUnlockProofread;
            check_allrev1conf.Checked = automatedActionSettings.LockUnlockRev1Confirmed;
            check_allpretranslated.Checked = automatedActionSettings.LockUnlockPreTranslated;
            check_reps.Checked = automatedActionSettings.LockUnlockRepetitions;
            check_nonreps.Checked = automatedActionSettings.LockUnlockNonRepetitions;
            numMinSegmentLength.Value = automatedActionSettings.DifferentLanguageMinSegmentLength;

            // Only one radio button can be set, so the different-language flag wins over the
            // conditional flag, and "all rows" is the fallback.
            if (automatedActionSettings.LockUnlockDifferentLanguage)
                rbDifferentLanguage.Checked = true;
            else if (automatedActionSettings.ConditionalLock)
                rbCondition.Checked = true;
            else
                rbAllRows.Checked = true;

            // Runs after the values are loaded so that it clears any repetition flags that were
            // just loaded.
            if (disableRepetitions)
                DisableRepetitions();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Cancel or any other close result leaves the settings object untouched.
            if (automatedActionSettings != null && this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // All check states are written even when the conditional option is not selected,
                // unlike the Settings property.
                automatedActionSettings.LockSegments = rbLock.Checked;
                automatedActionSettings.ConditionalLock = rbCondition.Checked;
                automatedActionSettings.LockUnlockConfirmed = check_allconfirmed.Checked;
                automatedActionSettings.LockUnlockProofread = check_allproofread.Checked;
                automatedActionSettings.LockUnlockRev1Confirmed = check_allrev1conf.Checked;
                automatedActionSettings.LockUnlockPreTranslated = check_allpretranslated.Checked;
                automatedActionSettings.LockUnlockRepetitions = check_reps.Checked;
                automatedActionSettings.LockUnlockNonRepetitions = check_nonreps.Checked;
                automatedActionSettings.LockUnlockDifferentLanguage = rbDifferentLanguage.Checked;
                automatedActionSettings.DifferentLanguageMinSegmentLength = (int) numMinSegmentLength.Value;
            }
        }

        /// <summary>
        /// OK is allowed for the "all rows" and different-language options; for the conditional
        /// option at least one of the six boxes must be checked.
        /// </summary>
        private void evalOK()
        {
            if (!rbCondition.Checked)
            {
                btnOk.Enabled = true;
                return;
            }

            bool anyChecked = check_allconfirmed.Checked || check_allpretranslated.Checked
                || check_allproofread.Checked || check_allrev1conf.Checked
                || check_nonreps.Checked || check_reps.Checked;

            btnOk.Enabled = anyChecked;
        }

        private void rbCondition_CheckedChanged(object sender, EventArgs e)
        {
            evalOK();
        }

        private void check_allconfirmed_CheckedChanged(object sender, EventArgs e)
        {
            // Checking a box switches to the conditional option, which raises rbCondition's own
            // handler if it changed; unchecking never switches back and only rechecks OK.
            if (check_allconfirmed.Checked)
            {
                rbCondition.Checked = true;
            }

            evalOK();
        }

        private void check_allproofread_CheckedChanged(object sender, EventArgs e)
        {
            if (check_allproofread.Checked)
            {
                rbCondition.Checked = true;
            }

            evalOK();
        }

        private void check_allrev1conf_CheckedChanged(object sender, EventArgs e)
        {

            if (check_allrev1conf.Checked)
            {
                rbCondition.Checked = true;
            }

            evalOK();
        }

        private void check_allpretranslated_CheckedChanged(object sender, EventArgs e)
        {
            if (check_allpretranslated.Checked)
            {
                rbCondition.Checked = true;
            }

            evalOK();
        }

        private void check_reps_CheckedChanged(object sender, EventArgs e)
        {
            if (check_reps.Checked)
            {
                rbCondition.Checked = true;
            }

            evalOK();
        }

        private void check_nonreps_CheckedChanged(object sender, EventArgs e)
        {
            if (check_nonreps.Checked)
            {
                rbCondition.Checked = true;
            }

            evalOK();
        }

        /// <summary>
        /// Builds a new object on each read. Condition flags are copied only for the conditional
        /// option and otherwise keep the LockUnlockSettings defaults.
        /// </summary>
        public LockUnlockSettings Settings
        {
            get
            {
                LockUnlockSettings res = new LockUnlockSettings();

                // Read even in settings mode, where the scope group is hidden.
                res.Scope = scopeSelectionControl.Scope;

                res.LockSegments = rbLock.Checked;
                res.ConditionalLock = rbCondition.Checked;

                if (rbCondition.Checked)
                {
                    res.LockUnlockConfirmed = check_allconfirmed.Checked;
                    res.LockUnlockProofread = check_allproofread.Checked;
                    res.LockUnlockReviewer1Confirmed = check_allrev1conf.Checked;
                    res.LockUnlockPreTranslated = check_allpretranslated.Checked;
                    res.LockUnlockRepetitions = check_reps.Checked;
                    res.LockUnlockNonRepetitions = check_nonreps.Checked;
                }

                res.LockUnlockDifferentLanguage = rbDifferentLanguage.Checked;
                res.DifferentLanguageMinSegmentLength = (int)numMinSegmentLength.Value;

                return res;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // The help topic depends on which constructor was used.
            if (automatedActionSettings != null)
            {
                RentaZo.Controls.HelpHelper.ShowHelp("Automated-segment-locking-sett.html");
            }
            else
            {
                RentaZo.Controls.HelpHelper.ShowHelp("Lock-segments.html");
            }
        }

        private void LockScopeSelectionForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so F1 reaches the form even when a child control has focus.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

        internal void DisableRepetitions()
        {
            // Hidden boxes are also unchecked so they add nothing to Settings, the saved settings
            // or the check in evalOK.
            check_nonreps.Visible = check_reps.Visible = false;
            check_reps.Checked = check_nonreps.Checked = false;
        }

        /// <summary>
        /// A local copy project only loses the repetition options, and a plain local project is
        /// left as designed. Any non-local project also loses them, gets a server scope selector
        /// chosen by whether a document is selected, and has its groups restacked.
        /// </summary>
        internal void SetUpTheFormButtonsDependingOnLocalOrOnlineMode(bool isLocalMode = true, bool isLocalCopyProject = false, bool isAtLeastOneSelectedDocument = false)
        {
            if (isLocalMode && isLocalCopyProject)
            {
                this.DisableRepetitions();
                return;
            }

            if (isLocalMode)
                return;

            this.DisableRepetitions();

            if (isAtLeastOneSelectedDocument)
                scopeSelectionControl.SetScopeSelector(ScopeSelectorForServerProject.Instance);
            else
                scopeSelectionControl.SetScopeSelector(ScopeSelectorNoSelectedDocsForServerProject.Instance);

            scopeSelectionControl.ChangeControlToOnlineMode();

            // The group is sized to the control plus 25 pixels (90 + 25 = 115 in the designer
            // layout), and each group below is placed 5 pixels under the one above; the form
            // height is not changed here.
            gbScopeSelection.Height = scopeSelectionControl.Height + 25;
            gbAction.Top = gbScopeSelection.Bottom + 5;
            gbSegmentsToLock.Top = gbAction.Bottom + 5;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Button btnOk;

        private System.Windows.Forms.Button btnCancel;

        private System.Windows.Forms.GroupBox gbSegmentsToLock;
        public System.Windows.Forms.CheckBox check_nonreps;
        public System.Windows.Forms.CheckBox check_reps;
        /// <summary>
        /// Its designer text says Reviewer 2 confirmed; its state maps to the Proofread flags in
        /// both settings types.
        /// </summary>
        public System.Windows.Forms.CheckBox check_allproofread;
        public System.Windows.Forms.CheckBox check_allconfirmed;
        public System.Windows.Forms.CheckBox check_allpretranslated;
        public System.Windows.Forms.RadioButton rbAllRows;
        public System.Windows.Forms.RadioButton rbCondition;

        private ScopeSelectionControl scopeSelectionControl;

        private GroupBox gbScopeSelection;

        private GroupBox gbAction;

        public RadioButton rbUnlock;

        public RadioButton rbLock;

        private Button btnHelp;

        /// <summary>
        /// Minimum is 1 and the designer default is 3; assigning a loaded value outside the
        /// control's range throws.
        /// </summary>
        private NumericUpDown numMinSegmentLength;
        private Label lblMinSegmentLength;
        private Label lblDiffenrentLangExplain;

        public RadioButton rbDifferentLanguage;
        public System.Windows.Forms.CheckBox check_allrev1conf;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LockScopeSelectionForm));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbSegmentsToLock = new System.Windows.Forms.GroupBox();
            this.check_allrev1conf = new System.Windows.Forms.CheckBox();
            this.numMinSegmentLength = new System.Windows.Forms.NumericUpDown();
            this.lblMinSegmentLength = new System.Windows.Forms.Label();
            this.lblDiffenrentLangExplain = new System.Windows.Forms.Label();
            this.rbDifferentLanguage = new System.Windows.Forms.RadioButton();
            this.rbAllRows = new System.Windows.Forms.RadioButton();
            this.rbCondition = new System.Windows.Forms.RadioButton();
            this.check_nonreps = new System.Windows.Forms.CheckBox();
            this.check_reps = new System.Windows.Forms.CheckBox();
            this.check_allproofread = new System.Windows.Forms.CheckBox();
            this.check_allconfirmed = new System.Windows.Forms.CheckBox();
            this.check_allpretranslated = new System.Windows.Forms.CheckBox();
            this.gbScopeSelection = new System.Windows.Forms.GroupBox();
            this.scopeSelectionControl = new RentaZo.Project.ScopeSelectionControl();
            this.gbAction = new System.Windows.Forms.GroupBox();
            this.rbUnlock = new System.Windows.Forms.RadioButton();
            this.rbLock = new System.Windows.Forms.RadioButton();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbSegmentsToLock.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMinSegmentLength)).BeginInit();
            this.gbScopeSelection.SuspendLayout();
            this.gbAction.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(260, 443);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(88, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(352, 443);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbSegmentsToLock
            // 
            this.gbSegmentsToLock.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSegmentsToLock.Controls.Add(this.check_allrev1conf);
            this.gbSegmentsToLock.Controls.Add(this.numMinSegmentLength);
            this.gbSegmentsToLock.Controls.Add(this.lblMinSegmentLength);
            this.gbSegmentsToLock.Controls.Add(this.lblDiffenrentLangExplain);
            this.gbSegmentsToLock.Controls.Add(this.rbDifferentLanguage);
            this.gbSegmentsToLock.Controls.Add(this.rbAllRows);
            this.gbSegmentsToLock.Controls.Add(this.rbCondition);
            this.gbSegmentsToLock.Controls.Add(this.check_nonreps);
            this.gbSegmentsToLock.Controls.Add(this.check_reps);
            this.gbSegmentsToLock.Controls.Add(this.check_allproofread);
            this.gbSegmentsToLock.Controls.Add(this.check_allconfirmed);
            this.gbSegmentsToLock.Controls.Add(this.check_allpretranslated);
            this.gbSegmentsToLock.Location = new System.Drawing.Point(8, 189);
            this.gbSegmentsToLock.Name = "gbSegmentsToLock";
            this.gbSegmentsToLock.Size = new System.Drawing.Size(524, 247);
            this.gbSegmentsToLock.TabIndex = 2;
            this.gbSegmentsToLock.TabStop = false;
            this.gbSegmentsToLock.Text = "Segments to lock";
            // 
            // check_allrev1conf
            // 
            this.check_allrev1conf.Location = new System.Drawing.Point(42, 92);
            this.check_allrev1conf.Name = "check_allrev1conf";
            this.check_allrev1conf.Size = new System.Drawing.Size(230, 20);
            this.check_allrev1conf.TabIndex = 3;
            this.check_allrev1conf.Text = "Reviewer &1 confirmed";
            this.check_allrev1conf.UseVisualStyleBackColor = true;
            this.check_allrev1conf.CheckedChanged += new System.EventHandler(this.check_allrev1conf_CheckedChanged);
            // 
            // numMinSegmentLength
            // 
            this.numMinSegmentLength.Location = new System.Drawing.Point(278, 222);
            this.numMinSegmentLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numMinSegmentLength.Name = "numMinSegmentLength";
            this.numMinSegmentLength.Size = new System.Drawing.Size(62, 20);
            this.numMinSegmentLength.TabIndex = 11;
            this.numMinSegmentLength.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // lblMinSegmentLength
            // 
            this.lblMinSegmentLength.Location = new System.Drawing.Point(39, 224);
            this.lblMinSegmentLength.Name = "lblMinSegmentLength";
            this.lblMinSegmentLength.Size = new System.Drawing.Size(230, 19);
            this.lblMinSegmentLength.TabIndex = 10;
            this.lblMinSegmentLength.Text = "Minimum segment length (words)";
            // 
            // lblDiffenrentLangExplain
            // 
            this.lblDiffenrentLangExplain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDiffenrentLangExplain.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDiffenrentLangExplain.Location = new System.Drawing.Point(39, 167);
            this.lblDiffenrentLangExplain.Name = "lblDiffenrentLangExplain";
            this.lblDiffenrentLangExplain.Size = new System.Drawing.Size(471, 53);
            this.lblDiffenrentLangExplain.TabIndex = 9;
            this.lblDiffenrentLangExplain.Text = resources.GetString("lblDiffenrentLangExplain.Text");
            // 
            // rbDifferentLanguage
            // 
            this.rbDifferentLanguage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbDifferentLanguage.Location = new System.Drawing.Point(12, 144);
            this.rbDifferentLanguage.Name = "rbDifferentLanguage";
            this.rbDifferentLanguage.Size = new System.Drawing.Size(496, 20);
            this.rbDifferentLanguage.TabIndex = 8;
            this.rbDifferentLanguage.Text = "Rows in a different language";
            this.rbDifferentLanguage.UseVisualStyleBackColor = true;
            // 
            // rbAllRows
            // 
            this.rbAllRows.Checked = true;
            this.rbAllRows.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbAllRows.Location = new System.Drawing.Point(12, 18);
            this.rbAllRows.Name = "rbAllRows";
            this.rbAllRows.Size = new System.Drawing.Size(496, 20);
            this.rbAllRows.TabIndex = 0;
            this.rbAllRows.TabStop = true;
            this.rbAllRows.Text = "&All rows";
            this.rbAllRows.UseVisualStyleBackColor = true;
            // 
            // rbCondition
            // 
            this.rbCondition.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbCondition.Location = new System.Drawing.Point(12, 42);
            this.rbCondition.Name = "rbCondition";
            this.rbCondition.Size = new System.Drawing.Size(496, 20);
            this.rbCondition.TabIndex = 1;
            this.rbCondition.Text = "Only ro&ws that are...";
            this.rbCondition.UseVisualStyleBackColor = true;
            this.rbCondition.CheckedChanged += new System.EventHandler(this.rbCondition_CheckedChanged);
            // 
            // check_nonreps
            // 
            this.check_nonreps.Location = new System.Drawing.Point(278, 92);
            this.check_nonreps.Name = "check_nonreps";
            this.check_nonreps.Size = new System.Drawing.Size(230, 20);
            this.check_nonreps.TabIndex = 6;
            this.check_nonreps.Text = "&Non-repetitions";
            this.check_nonreps.UseVisualStyleBackColor = true;
            this.check_nonreps.CheckedChanged += new System.EventHandler(this.check_nonreps_CheckedChanged);
            // 
            // check_reps
            // 
            this.check_reps.Location = new System.Drawing.Point(278, 66);
            this.check_reps.Name = "check_reps";
            this.check_reps.Size = new System.Drawing.Size(230, 20);
            this.check_reps.TabIndex = 5;
            this.check_reps.Text = "R&epetitions";
            this.check_reps.UseVisualStyleBackColor = true;
            this.check_reps.CheckedChanged += new System.EventHandler(this.check_reps_CheckedChanged);
            // 
            // check_allproofread
            // 
            this.check_allproofread.Location = new System.Drawing.Point(42, 118);
            this.check_allproofread.Name = "check_allproofread";
            this.check_allproofread.Size = new System.Drawing.Size(230, 20);
            this.check_allproofread.TabIndex = 4;
            this.check_allproofread.Text = "Reviewer &2 confirmed";
            this.check_allproofread.UseVisualStyleBackColor = true;
            this.check_allproofread.CheckedChanged += new System.EventHandler(this.check_allproofread_CheckedChanged);
            // 
            // check_allconfirmed
            // 
            this.check_allconfirmed.Location = new System.Drawing.Point(42, 66);
            this.check_allconfirmed.Name = "check_allconfirmed";
            this.check_allconfirmed.Size = new System.Drawing.Size(230, 20);
            this.check_allconfirmed.TabIndex = 2;
            this.check_allconfirmed.Text = "Translator confirme&d";
            this.check_allconfirmed.UseVisualStyleBackColor = true;
            this.check_allconfirmed.CheckedChanged += new System.EventHandler(this.check_allconfirmed_CheckedChanged);
            // 
            // check_allpretranslated
            // 
            this.check_allpretranslated.Location = new System.Drawing.Point(278, 118);
            this.check_allpretranslated.Name = "check_allpretranslated";
            this.check_allpretranslated.Size = new System.Drawing.Size(230, 20);
            this.check_allpretranslated.TabIndex = 7;
            this.check_allpretranslated.Text = "&Pre-translated";
            this.check_allpretranslated.UseVisualStyleBackColor = true;
            this.check_allpretranslated.CheckedChanged += new System.EventHandler(this.check_allpretranslated_CheckedChanged);
            // 
            // gbScopeSelection
            // 
            this.gbScopeSelection.Controls.Add(this.scopeSelectionControl);
            this.gbScopeSelection.Location = new System.Drawing.Point(8, 12);
            this.gbScopeSelection.Name = "gbScopeSelection";
            this.gbScopeSelection.Size = new System.Drawing.Size(524, 115);
            this.gbScopeSelection.TabIndex = 0;
            this.gbScopeSelection.TabStop = false;
            this.gbScopeSelection.Text = "Scope";
            // 
            // scopeSelectionControl
            // 
            this.scopeSelectionControl.ActiveDocumentIsAvailable = true;
            this.scopeSelectionControl.FromCursorIsAvailable = true;
            this.scopeSelectionControl.Location = new System.Drawing.Point(10, 19);
            this.scopeSelectionControl.Name = "scopeSelectionControl";
            this.scopeSelectionControl.OpennedDocsIsAvailable = true;
            this.scopeSelectionControl.ProjectIsAvailable = true;
            this.scopeSelectionControl.SelectedDocsIsAvailable = true;
            this.scopeSelectionControl.SelectionIsAvailable = true;
            this.scopeSelectionControl.Size = new System.Drawing.Size(508, 90);
            this.scopeSelectionControl.TabIndex = 0;
            this.scopeSelectionControl.TwoColumnsMode = true;
            // 
            // gbAction
            // 
            this.gbAction.Controls.Add(this.rbUnlock);
            this.gbAction.Controls.Add(this.rbLock);
            this.gbAction.Location = new System.Drawing.Point(8, 133);
            this.gbAction.Name = "gbAction";
            this.gbAction.Size = new System.Drawing.Size(524, 50);
            this.gbAction.TabIndex = 1;
            this.gbAction.TabStop = false;
            this.gbAction.Text = "Action";
            // 
            // rbUnlock
            // 
            this.rbUnlock.Location = new System.Drawing.Point(264, 19);
            this.rbUnlock.Name = "rbUnlock";
            this.rbUnlock.Size = new System.Drawing.Size(246, 20);
            this.rbUnlock.TabIndex = 1;
            this.rbUnlock.Text = "&Unlock";
            this.rbUnlock.UseVisualStyleBackColor = true;
            // 
            // rbLock
            // 
            this.rbLock.Checked = true;
            this.rbLock.Location = new System.Drawing.Point(10, 19);
            this.rbLock.Name = "rbLock";
            this.rbLock.Size = new System.Drawing.Size(246, 20);
            this.rbLock.TabIndex = 0;
            this.rbLock.TabStop = true;
            this.rbLock.Text = "&Lock";
            this.rbLock.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(444, 443);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // LockScopeSelectionForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(540, 475);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.gbAction);
            this.Controls.Add(this.gbScopeSelection);
            this.Controls.Add(this.gbSegmentsToLock);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LockScopeSelectionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Lock segments";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LockScopeSelectionForm_KeyDown);
            this.gbSegmentsToLock.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numMinSegmentLength)).EndInit();
            this.gbScopeSelection.ResumeLayout(false);
            this.gbAction.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
