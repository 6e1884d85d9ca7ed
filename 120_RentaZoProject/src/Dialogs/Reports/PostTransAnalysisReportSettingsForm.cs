using System;
using System.Globalization;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.CoreStructures;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.Dialogs.Reports
{
    /// <summary>
    /// Options of a post-translation analysis report created by hand from the project's reports page: tag weights,
    /// spaces in character counts, word count mode, repetitions over 100% and a note. Starts from the user's statistics
    /// preferences and writes the word count mode and repetition preference back to them on OK, as the analysis report
    /// settings form does. Written from its caller (POVReportsCtrl); no part holds it.
    /// </summary>
    public class PostTransAnalysisReportSettingsForm : Form
    {
        private readonly StatisticsOptions statisticsPref;

        /// <summary>
        /// Set instead of statisticsPref when the form edits an automated action's settings.
        /// </summary>
        private readonly RentaZo.TranslationEnvironment.ProjectTemplate.RunPostTranslationAnalysisSettings automatedActionSettings;

        private TableLayoutPanel tableLayoutPanel;
        private Label lblTagWordWeight;
        private NumericUpDown nudTagWordWeight;
        private Label lblTagCharWeight;
        private NumericUpDown nudTagCharWeight;
        private CheckBox cbIncludeSpacesInCharCounts;
        private RadioButton rbRentaZoWordCount;
        private RadioButton rbTradosLikeWordCount;
        private CheckBox cbRepetitionPreferenceOver100;
        private Label lblNote;
        private TextBox tbNote;
        private FlowLayoutPanel pnlButtons;
        private Button btnOK;
        private Button btnCancel;

        public PostTransAnalysisReportSettingsForm(StatisticsOptions statisticsPref)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            this.statisticsPref = statisticsPref;

            nudTagWordWeight.Value = clamp(nudTagWordWeight, statisticsPref.TagWordWeight);
            nudTagCharWeight.Value = clamp(nudTagCharWeight, statisticsPref.TagCharWeight);
            cbIncludeSpacesInCharCounts.Checked = statisticsPref.IncludeWhitespaceCharCounts;
            rbTradosLikeWordCount.Checked = statisticsPref.WordCountMode == WordCountModes.Trados;
            rbRentaZoWordCount.Checked = !rbTradosLikeWordCount.Checked;
            cbRepetitionPreferenceOver100.Checked = statisticsPref.RepetitionPreferenceOver100;
        }

        /// <summary>
        /// Edits the settings of an automated post-translation analysis action (120's AutomatedActionConfigurationFactory):
        /// starts from them and writes the values back to them on OK.
        /// </summary>
        public PostTransAnalysisReportSettingsForm(RentaZo.TranslationEnvironment.ProjectTemplate.RunPostTranslationAnalysisSettings automatedActionSettings)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            this.automatedActionSettings = automatedActionSettings;

            nudTagWordWeight.Value = clamp(nudTagWordWeight, automatedActionSettings.TagWordWeight);
            nudTagCharWeight.Value = clamp(nudTagCharWeight, automatedActionSettings.TagCharWeight);
            cbIncludeSpacesInCharCounts.Checked = automatedActionSettings.IncludeSpacesInCharCounts;
            rbTradosLikeWordCount.Checked = automatedActionSettings.WordCountMode == WordCountModes.Trados;
            rbRentaZoWordCount.Checked = !rbTradosLikeWordCount.Checked;
            cbRepetitionPreferenceOver100.Checked = automatedActionSettings.RepetitionPreferenceOver100;
            tbNote.Text = automatedActionSettings.Comment ?? string.Empty;
        }

        /// <summary>
        /// Built from the controls on every get.
        /// </summary>
        public ReportSettings ReportSettings
        {
            get
            {
                return new ReportSettings((double)nudTagCharWeight.Value, (double)nudTagWordWeight.Value,
                    cbIncludeSpacesInCharCounts.Checked, wordCountMode, cbRepetitionPreferenceOver100.Checked, 0, 0);
            }
        }

        public string Note
        {
            get { return tbNote.Text; }
        }

        /// <summary>
        /// For servers that cannot switch the repetition preference: it stays on.
        /// </summary>
        public void DisableRepetitionPrefCrossFileRep()
        {
            cbRepetitionPreferenceOver100.Checked = true;
            cbRepetitionPreferenceOver100.Enabled = false;
        }

        private short wordCountMode
        {
            get { return rbTradosLikeWordCount.Checked ? WordCountModes.Trados : WordCountModes.RentaZo; }
        }

        private static decimal clamp(NumericUpDown nud, double value)
        {
            decimal d = (decimal)value;
            return d < nud.Minimum ? nud.Minimum : (d > nud.Maximum ? nud.Maximum : d);
        }

        private void PostTransAnalysisReportSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                return;
            }
            if (automatedActionSettings != null)
            {
                automatedActionSettings.TagWordWeight = (double)nudTagWordWeight.Value;
                automatedActionSettings.TagCharWeight = (double)nudTagCharWeight.Value;
                automatedActionSettings.IncludeSpacesInCharCounts = cbIncludeSpacesInCharCounts.Checked;
                automatedActionSettings.WordCountMode = wordCountMode;
                automatedActionSettings.RepetitionPreferenceOver100 = cbRepetitionPreferenceOver100.Checked;
                automatedActionSettings.Comment = tbNote.Text;
                return;
            }
            statisticsPref.WordCountMode = wordCountMode;
            if (cbRepetitionPreferenceOver100.Enabled)
            {
                statisticsPref.RepetitionPreferenceOver100 = cbRepetitionPreferenceOver100.Checked;
            }
            StatisticsPreferences.Save(statisticsPref);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.lblTagWordWeight = new Label();
            this.nudTagWordWeight = new NumericUpDown();
            this.lblTagCharWeight = new Label();
            this.nudTagCharWeight = new NumericUpDown();
            this.cbIncludeSpacesInCharCounts = new CheckBox();
            this.rbRentaZoWordCount = new RadioButton();
            this.rbTradosLikeWordCount = new RadioButton();
            this.cbRepetitionPreferenceOver100 = new CheckBox();
            this.lblNote = new Label();
            this.tbNote = new TextBox();
            this.pnlButtons = new FlowLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudTagWordWeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTagCharWeight)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();

            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Padding = new Padding(8);
            this.tableLayoutPanel.Name = "tableLayoutPanel";

            this.lblTagWordWeight.AutoSize = true;
            this.lblTagWordWeight.Anchor = AnchorStyles.Left;
            this.lblTagWordWeight.Name = "lblTagWordWeight";
            this.lblTagWordWeight.Text = "Tag weight (words):";
            this.nudTagWordWeight.DecimalPlaces = 2;
            this.nudTagWordWeight.Increment = 0.1M;
            this.nudTagWordWeight.Maximum = 100M;
            this.nudTagWordWeight.Name = "nudTagWordWeight";
            this.lblTagCharWeight.AutoSize = true;
            this.lblTagCharWeight.Anchor = AnchorStyles.Left;
            this.lblTagCharWeight.Name = "lblTagCharWeight";
            this.lblTagCharWeight.Text = "Tag weight (characters):";
            this.nudTagCharWeight.DecimalPlaces = 2;
            this.nudTagCharWeight.Increment = 0.1M;
            this.nudTagCharWeight.Maximum = 100M;
            this.nudTagCharWeight.Name = "nudTagCharWeight";
            this.cbIncludeSpacesInCharCounts.AutoSize = true;
            this.cbIncludeSpacesInCharCounts.Name = "cbIncludeSpacesInCharCounts";
            this.cbIncludeSpacesInCharCounts.Text = "Include spaces in character counts";
            this.rbRentaZoWordCount.AutoSize = true;
            this.rbRentaZoWordCount.Name = "rbRentaZoWordCount";
            this.rbRentaZoWordCount.Text = "rentaZo word count";
            this.rbTradosLikeWordCount.AutoSize = true;
            this.rbTradosLikeWordCount.Name = "rbTradosLikeWordCount";
            this.rbTradosLikeWordCount.Text = "TRADOS 2007-like word count";
            this.cbRepetitionPreferenceOver100.AutoSize = true;
            this.cbRepetitionPreferenceOver100.Name = "cbRepetitionPreferenceOver100";
            this.cbRepetitionPreferenceOver100.Text = "Prefer repetitions over 100% matches";
            this.lblNote.AutoSize = true;
            this.lblNote.Anchor = AnchorStyles.Left;
            this.lblNote.Name = "lblNote";
            this.lblNote.Text = "Note:";
            this.tbNote.Dock = DockStyle.Fill;
            this.tbNote.Name = "tbNote";

            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.pnlButtons.AutoSize = true;
            this.pnlButtons.Dock = DockStyle.Fill;
            this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOK);

            this.tableLayoutPanel.Controls.Add(this.lblTagWordWeight, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.nudTagWordWeight, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.lblTagCharWeight, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.nudTagCharWeight, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.cbIncludeSpacesInCharCounts, 0, 2);
            this.tableLayoutPanel.SetColumnSpan(this.cbIncludeSpacesInCharCounts, 2);
            this.tableLayoutPanel.Controls.Add(this.rbRentaZoWordCount, 0, 3);
            this.tableLayoutPanel.SetColumnSpan(this.rbRentaZoWordCount, 2);
            this.tableLayoutPanel.Controls.Add(this.rbTradosLikeWordCount, 0, 4);
            this.tableLayoutPanel.SetColumnSpan(this.rbTradosLikeWordCount, 2);
            this.tableLayoutPanel.Controls.Add(this.cbRepetitionPreferenceOver100, 0, 5);
            this.tableLayoutPanel.SetColumnSpan(this.cbRepetitionPreferenceOver100, 2);
            this.tableLayoutPanel.Controls.Add(this.lblNote, 0, 6);
            this.tableLayoutPanel.Controls.Add(this.tbNote, 1, 6);
            this.tableLayoutPanel.Controls.Add(this.pnlButtons, 0, 7);
            this.tableLayoutPanel.SetColumnSpan(this.pnlButtons, 2);
            this.tableLayoutPanel.RowCount = 8;

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(420, 270);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PostTransAnalysisReportSettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Post-translation analysis";
            this.FormClosing += new FormClosingEventHandler(this.PostTransAnalysisReportSettingsForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.nudTagWordWeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTagCharWeight)).EndInit();
            this.pnlButtons.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
