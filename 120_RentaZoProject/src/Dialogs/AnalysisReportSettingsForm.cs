/*
 * Edits analysis report settings in one of two modes: interactive statistics preferences, or the
 * settings of an automated action, optionally with machine translation lookup options. Each public
 * constructor loads its values into the embedded settings control through updateControls. The MT
 * variant also fills the lookup group box. Nothing is written back while the dialog is open. When
 * it closes with OK, the FormClosing handler copies the control's data into whichever settings
 * object the form was built with. Callers can also read ReportSettings and Note, which are rebuilt
 * from the control on each access.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.POVReports;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions;
using RentaZo.Utils.Gui;
using RentaZo.Project.Dialogs.Reports;

namespace RentaZo.Project.Dialogs
{
    /// <summary>
    /// A form to specify statistics options.
    /// </summary>
    public class AnalysisReportSettingsForm : Form
    {
        /// <summary>
        /// Set only by the preferences constructor. A non-null value selects the preferences branch
        /// in the FormClosing handler; null selects the automated-action branch.
        /// </summary>
        private StatisticsOptions statisticsPref;
        private CreateAnalysisReportSettings automatedActionSettings;
        /// <summary>
        /// Non-null only when the automated settings are the MT subtype. It decides whether the
        /// lookup group is shown and whether the MT options are written back on OK.
        /// </summary>
        CreateAnalysisReportWithMtSettings mtSettings;
        /// <summary>
        /// Gates the StatisticsPreferences.Save call when the preferences dialog closes with OK.
        /// </summary>
        private bool enableSaving = true;

        private AnalysisReportSettingsForm()
        {
            // Texts are localized after InitializeComponent because the controls they apply to are
            // created there.
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        public AnalysisReportSettingsForm(StatisticsOptions statisticsPref)
            : this()
        {
            this.statisticsPref = statisticsPref;
            // Preferences mode shows TM and corpora use and homogeneity as true, locked rows as
            // false, and an empty note. On OK only the repetition, cross-file, word count mode and
            // weighted count values are copied back into statisticsPref. The tag weights and
            // whitespace setting are still available through ReportSettings.
            this.updateControls(statisticsPref.TagCharWeight, statisticsPref.TagWordWeight, true, true, false, statisticsPref.IncludeWhitespaceCharCounts, statisticsPref.ShowWeightedCounts, statisticsPref.WordCountMode, string.Empty, statisticsPref.RepetitionPreferenceOver100, statisticsPref.DisableCrossFileRepetition);
        }

        public AnalysisReportSettingsForm(CreateAnalysisReportSettings automatedActionSettings)
            : this()
        {
            // Assigned after the shared constructor has localized the form, so it replaces the
            // localized default title.
            this.Text = RentaZoResourceManager.Instance.GetString("AnalysisReportSettingsForm.AutomatedActions.Title");

            this.automatedActionSettings = automatedActionSettings;
            // The as cast leaves mtSettings null for plain settings, which hides and skips all MT
            // handling.
            this.mtSettings = automatedActionSettings as CreateAnalysisReportWithMtSettings;
            
            this.updateControls(automatedActionSettings.TagCharWeight, automatedActionSettings.TagWordWeight, automatedActionSettings.UseProjectTMsAndCorpora, automatedActionSettings.CalculateHomogenity, automatedActionSettings.IncludeLockedRows, automatedActionSettings.IncludeSpacesInCharCounts, automatedActionSettings.ShowWeightedCounts, automatedActionSettings.WordCountMode, automatedActionSettings.Comment, automatedActionSettings.RepetitionPreferenceOver100, automatedActionSettings.DisableCrossFileRepetition);

            this.initializeMtOptions();
        }

        private void updateControls(double tagCharWeight, double tagWordWeight, bool useProjectTMsAndCorpora, bool calculateHomogenity, bool includeLockedRows, bool includeSpacesInCharCounts, bool showWeightedCounts, short wordCountMode, string note, bool repetitionPreferenceOver100, bool disableCrossFileRepetition)
        {
            // All values go to the control as one data object in a single UpdateData call.
            var data = new AnalysisReportSettingsControlData()
            {
                TagCharWeight = tagCharWeight,
                TagWordWeight = tagWordWeight,
                UseProjectTMsAndCorpora = useProjectTMsAndCorpora,
                CalculateHomogenity = calculateHomogenity,
                IncludeLockedRows = includeLockedRows,
                IncludeSpacesInCharCounts = includeSpacesInCharCounts,
                ShowWeightedCounts = showWeightedCounts,
                WordCountMode = wordCountMode,
                Comment = note,
                RepetitionPreferenceOver100 = repetitionPreferenceOver100,
                DisableCrossFileRepetition = disableCrossFileRepetition
            };

            this.analysisReportSettingsControl.UpdateData(data);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public AnalysisReportSettings ReportSettings
        {
            get
            {
                // Built from the control's current data on every get, whatever the dialog result,
                // so the returned object is always a new instance.
                var data = this.analysisReportSettingsControl.Data;
                return new AnalysisReportSettings(data.TagCharWeight, data.TagWordWeight,
                   data.IncludeSpacesInCharCounts, data.WordCountMode, data.UseProjectTMsAndCorpora,
                   data.CalculateHomogenity, data.IncludeLockedRows, data.RepetitionPreferenceOver100,
                   data.DisableCrossFileRepetition, data.ShowWeightedCounts);
            }
        }

        public string Note
        {
            get
            {
                return this.analysisReportSettingsControl.Note;
            }
        }

        public void DisableRepetitionPrefCrossFileRep()
        {
            this.analysisReportSettingsControl.DisableRepetitionPrefCrossFileRep();
        }

        private void AnalysisReportSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any result other than OK leaves both settings objects untouched.
            if (this.DialogResult != DialogResult.OK)
            {
                return;
            }

            var data = this.analysisReportSettingsControl.Data;

            if (this.statisticsPref != null)
            {
                this.statisticsPref.RepetitionPreferenceOver100 = data.RepetitionPreferenceOver100;
                this.statisticsPref.DisableCrossFileRepetition = data.DisableCrossFileRepetition;
                this.statisticsPref.WordCountMode = data.WordCountMode;
                this.statisticsPref.ShowWeightedCounts = data.ShowWeightedCounts;

                if (this.enableSaving)
                {
                    StatisticsPreferences.Save(this.statisticsPref);
                }
            }
            else
            {
                // Writes into the object the caller passed in, so the caller sees the changes
                // through its own reference.
                data.CopyDataTo(this.automatedActionSettings);

                if (this.mtSettings != null)
                {
                    // Checked in the order exact, exact with context, good. If none of these is
                    // checked, including when initializeMtOptions checked no radio, the result
                    // falls through to AnyMatch.
                    this.mtSettings.Acceptance =
                        this.rbMtExact.Checked ? PreTranslateAcceptance.ExactMatch : (
                        this.rbMtExactContext.Checked ? PreTranslateAcceptance.ExactMatchWithContext : (
                        this.rbMtGood.Checked ? PreTranslateAcceptance.GoodMatch : PreTranslateAcceptance.AnyMatch));
                    this.mtSettings.OnlyUnambiguousMatches = this.chxOnlyUnambiguousMtMatches.Checked;
                    this.mtSettings.UseWorkingTM = this.chxWorkingTm.Checked;
                    this.mtSettings.UseMasterTM = this.chxMasterTm.Checked;
                    this.mtSettings.UseReferenceTMs = this.chxReferenceTms.Checked;
                    this.mtSettings.UseLiveDocsCorpora = this.chxLiveDocsCorpora.Checked;
                }
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // The help topic follows the mode: automated settings exist only when the
            // automated-action constructor was used.
            if (this.automatedActionSettings != null)
            {
                HelpHelper.ShowHelp("Automated-analysis-report-settings.html");
            }
            else
            {
                HelpHelper.ShowHelp("Create-analysis-report.html");
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is set in the designer, so the form sees F1 before the focused control
            // does.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(this, EventArgs.Empty);
            }
        }

        private void initializeMtOptions()
        {
            // The group starts hidden in the designer and becomes visible only for MT settings.
            this.gbMtLookup.Visible = this.mtSettings != null;
            if (this.mtSettings == null)
            {
                return;
            }

            // An Acceptance value other than these four leaves every radio unchecked. Closing with
            // OK then stores AnyMatch.
            switch (this.mtSettings.Acceptance)
            {
                case PreTranslateAcceptance.ExactMatch:
                    this.rbMtExact.Checked = true;
                    break;
                case PreTranslateAcceptance.ExactMatchWithContext:
                    this.rbMtExactContext.Checked = true;
                    break;
                case PreTranslateAcceptance.GoodMatch:
                    this.rbMtGood.Checked = true;
                    break;
                case PreTranslateAcceptance.AnyMatch:
                    this.rbMtAny.Checked = true;
                    break;
            }

            this.chxOnlyUnambiguousMtMatches.Checked = this.mtSettings.OnlyUnambiguousMatches;

            this.chxWorkingTm.Checked = this.mtSettings.UseWorkingTM;
            this.chxMasterTm.Checked = this.mtSettings.UseMasterTM; 
            this.chxReferenceTms.Checked = this.mtSettings.UseReferenceTMs;
            this.chxLiveDocsCorpora.Checked = this.mtSettings.UseLiveDocsCorpora;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The layout table has three rows: the MT group in row 0, the settings control in row 1,
        /// and the buttons in row 2. Both the group and the control span all four columns. OK and
        /// Cancel carry DialogResult values that close the form and drive the FormClosing check.
        /// Help has no DialogResult, so clicking it does not close the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.analysisReportSettingsControl = new RentaZo.Project.Dialogs.Reports.AnalysisReportSettingsControl();
            this.gbMtLookup = new System.Windows.Forms.GroupBox();
            this.rbMtAny = new System.Windows.Forms.RadioButton();
            this.rbMtGood = new System.Windows.Forms.RadioButton();
            this.rbMtExactContext = new System.Windows.Forms.RadioButton();
            this.rbMtExact = new System.Windows.Forms.RadioButton();
            this.chxOnlyUnambiguousMtMatches = new System.Windows.Forms.CheckBox();
            this.lblMtCorpora = new System.Windows.Forms.Label();
            this.chxWorkingTm = new System.Windows.Forms.CheckBox();
            this.chxMasterTm = new System.Windows.Forms.CheckBox();
            this.chxReferenceTms = new System.Windows.Forms.CheckBox();
            this.chxLiveDocsCorpora = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            this.gbMtLookup.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(344, 388);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(88, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(438, 388);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 4;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.analysisReportSettingsControl, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 2);
            this.tableLayoutPanel.Controls.Add(this.btnOk, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.btnHelp, 3, 2);
            this.tableLayoutPanel.Controls.Add(this.gbMtLookup, 0, 0);
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(623, 514);
            this.tableLayoutPanel.TabIndex = 5;
            // 
            // analysisReportSettingsControl
            // 
            this.tableLayoutPanel.SetColumnSpan(this.analysisReportSettingsControl, 4);
            this.analysisReportSettingsControl.Location = new System.Drawing.Point(0, 0);
            this.analysisReportSettingsControl.Margin = new System.Windows.Forms.Padding(0);
            this.analysisReportSettingsControl.Name = "analysisReportSettingsControl";
            this.analysisReportSettingsControl.Size = new System.Drawing.Size(623, 260);
            this.analysisReportSettingsControl.TabIndex = 1;
            // 
            // gbMtLookup
            // 
            this.tableLayoutPanel.SetColumnSpan(this.gbMtLookup, 4);
            this.gbMtLookup.Controls.Add(this.rbMtAny);
            this.gbMtLookup.Controls.Add(this.rbMtGood);
            this.gbMtLookup.Controls.Add(this.rbMtExactContext);
            this.gbMtLookup.Controls.Add(this.rbMtExact);
            this.gbMtLookup.Controls.Add(this.chxOnlyUnambiguousMtMatches);
            this.gbMtLookup.Controls.Add(this.lblMtCorpora);
            this.gbMtLookup.Controls.Add(this.chxWorkingTm);
            this.gbMtLookup.Controls.Add(this.chxMasterTm);
            this.gbMtLookup.Controls.Add(this.chxReferenceTms);
            this.gbMtLookup.Controls.Add(this.chxLiveDocsCorpora);
            this.gbMtLookup.Location = new System.Drawing.Point(0, 260);
            this.gbMtLookup.Margin = new System.Windows.Forms.Padding(6);
            this.gbMtLookup.Name = "gbMtLookup";
            this.gbMtLookup.Size = new System.Drawing.Size(610, 235);
            this.gbMtLookup.TabIndex = 4;
            this.gbMtLookup.TabStop = false;
            this.gbMtLookup.Text = "Lookup";
            this.gbMtLookup.Visible = false;
            // 
            // rbMtAny
            // 
            this.rbMtAny.AutoSize = true;
            this.rbMtAny.Location = new System.Drawing.Point(20, 80);
            this.rbMtAny.Name = "rbMtAny";
            this.rbMtAny.Size = new System.Drawing.Size(75, 17);
            this.rbMtAny.TabIndex = 3;
            this.rbMtAny.Text = "Any TM or corpus match";
            this.rbMtAny.UseVisualStyleBackColor = true;
            // 
            // rbMtGood
            // 
            this.rbMtGood.AutoSize = true;
            this.rbMtGood.Location = new System.Drawing.Point(20, 60);
            this.rbMtGood.Name = "rbMtGood";
            this.rbMtGood.Size = new System.Drawing.Size(83, 17);
            this.rbMtGood.TabIndex = 2;
            this.rbMtGood.Text = "Good TM or corpus match";
            this.rbMtGood.UseVisualStyleBackColor = true;
            // 
            // rbMtExactContext
            // 
            this.rbMtExactContext.AutoSize = true;
            this.rbMtExactContext.Location = new System.Drawing.Point(20, 20);
            this.rbMtExactContext.Name = "rbMtExactContext";
            this.rbMtExactContext.Size = new System.Drawing.Size(144, 17);
            this.rbMtExactContext.TabIndex = 0;
            this.rbMtExactContext.Text = "Exact TM or corpus match with context";
            this.rbMtExactContext.UseVisualStyleBackColor = true;
            // 
            // rbMtExact
            // 
            this.rbMtExact.AutoSize = true;
            this.rbMtExact.Location = new System.Drawing.Point(20, 40);
            this.rbMtExact.Name = "rbMtExact";
            this.rbMtExact.Size = new System.Drawing.Size(84, 17);
            this.rbMtExact.TabIndex = 1;
            this.rbMtExact.Text = "Exact TM or corpus match";
            this.rbMtExact.UseVisualStyleBackColor = true;
            // 
            // chxOnlyUnambiguousMtMatches
            // 
            this.chxOnlyUnambiguousMtMatches.AutoSize = true;
            this.chxOnlyUnambiguousMtMatches.Location = new System.Drawing.Point(20, 100);
            this.chxOnlyUnambiguousMtMatches.Name = "chxOnlyUnambiguousMtMatches";
            this.chxOnlyUnambiguousMtMatches.Size = new System.Drawing.Size(156, 17);
            this.chxOnlyUnambiguousMtMatches.TabIndex = 4;
            this.chxOnlyUnambiguousMtMatches.Text = "Only unambiguous TM or corpus matches";
            this.chxOnlyUnambiguousMtMatches.UseVisualStyleBackColor = true;
            // 
            // lblMtCorpora
            // 
            this.lblMtCorpora.AutoSize = true;
            this.lblMtCorpora.Location = new System.Drawing.Point(20, 130);
            this.lblMtCorpora.Name = "lblMtCorpora";
            this.lblMtCorpora.Size = new System.Drawing.Size(160, 13);
            this.lblMtCorpora.TabIndex = 6;
            this.lblMtCorpora.Text = "Select TMs and LiveDocs corpora:";
            // 
            // chxWorkingTm
            // 
            this.chxWorkingTm.AutoSize = true;
            this.chxWorkingTm.Location = new System.Drawing.Point(35, 150);
            this.chxWorkingTm.Name = "chxWorkingTm";
            this.chxWorkingTm.Size = new System.Drawing.Size(83, 17);
            this.chxWorkingTm.TabIndex = 7;
            this.chxWorkingTm.Text = "Working TM";
            this.chxWorkingTm.UseVisualStyleBackColor = true;
            // 
            // chxMasterTm
            // 
            this.chxMasterTm.AutoSize = true;
            this.chxMasterTm.Location = new System.Drawing.Point(35, 170);
            this.chxMasterTm.Name = "chxMasterTm";
            this.chxMasterTm.Size = new System.Drawing.Size(73, 17);
            this.chxMasterTm.TabIndex = 8;
            this.chxMasterTm.Text = "Master TM";
            this.chxMasterTm.UseVisualStyleBackColor = true;
            // 
            // chxReferenceTms
            // 
            this.chxReferenceTms.AutoSize = true;
            this.chxReferenceTms.Location = new System.Drawing.Point(35, 190);
            this.chxReferenceTms.Name = "chxReferenceTms";
            this.chxReferenceTms.Size = new System.Drawing.Size(102, 17);
            this.chxReferenceTms.TabIndex = 9;
            this.chxReferenceTms.Text = "Reference TMs";
            this.chxReferenceTms.UseVisualStyleBackColor = true;
            // 
            // chxLiveDocsCorpora
            // 
            this.chxLiveDocsCorpora.AutoSize = true;
            this.chxLiveDocsCorpora.Location = new System.Drawing.Point(35, 210);
            this.chxLiveDocsCorpora.Name = "chxLiveDocsCorpora";
            this.chxLiveDocsCorpora.Size = new System.Drawing.Size(114, 17);
            this.chxLiveDocsCorpora.TabIndex = 10;
            this.chxLiveDocsCorpora.Text = "LiveDocs corpora";
            this.chxLiveDocsCorpora.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(532, 388);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 0;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // AnalysisReportSettingsForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(624, 535);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnalysisReportSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Create analysis report";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AnalysisReportSettingsForm_FormClosing);
            this.tableLayoutPanel.ResumeLayout(false);
            this.gbMtLookup.ResumeLayout(false);
            this.gbMtLookup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private RentaZo.Project.Dialogs.Reports.AnalysisReportSettingsControl analysisReportSettingsControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.GroupBox gbMtLookup;
        private System.Windows.Forms.RadioButton rbMtExact;
        private System.Windows.Forms.RadioButton rbMtExactContext;
        private System.Windows.Forms.RadioButton rbMtGood;
        private System.Windows.Forms.RadioButton rbMtAny;
        private System.Windows.Forms.CheckBox chxOnlyUnambiguousMtMatches;
        private System.Windows.Forms.Label lblMtCorpora;
        private System.Windows.Forms.CheckBox chxWorkingTm;
        private System.Windows.Forms.CheckBox chxMasterTm;
        private System.Windows.Forms.CheckBox chxReferenceTms;
        private System.Windows.Forms.CheckBox chxLiveDocsCorpora;
        private System.Windows.Forms.Button btnHelp;
    }
}
