/*
 * A WinForms control for editing analysis report settings: option checkboxes, two radio buttons
 * for word-count mode, two tag-weight text boxes and a free-text report comment. UpdateData loads
 * an AnalysisReportSettingsControlData into the controls, and the Data getter builds a new one
 * from their current state. Tag weights are not read from the text boxes. They come from two
 * cached fields, which UpdateData sets and the Leave handler updates with each accepted entry.
 * Until either has run, both weights are 0.
 */
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.Dialogs.Reports
{
    public class AnalysisReportSettingsControl : UserControl
    {
        #region member variables
        /// <summary>
        /// Last accepted tag weight. Data reports this value, so a text box edit that has not yet
        /// been checked by the Leave handler is not returned.
        /// </summary>
        private double lastValidTagCharWeight;
        private double lastValidTagWordWeight;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private TextBox txtNote;
        private Label label4;
        private GroupBox gbSettings;
        private CheckBox cbCrossFileRepetition;
        private CheckBox cbRepetitionPreferenceOver100;
        private CheckBox cbIncludeSpacesInCharCounts;
        private Label lblWordCount;
        private RadioButton rbTrados;
        private RadioButton rbRentaZo;
        private TextBox txtTagCharWeight;
        private Label label3;
        private Label label1;
        private TextBox txtTagWordWeight;
        private Label label2;
        private CheckBox cbHomogenity;
        private CheckBox cbIncludeLockedRows;
        private CheckBox cbProjectTmsAndCorpora;
        private TableLayoutPanel tlpMain;
        private TableLayoutPanel tlpAnalysisCBs_1;
        private TableLayoutPanel tlpAnalysisCBs_2;
        private TableLayoutPanel tlpAnalysisCBs;
        private TableLayoutPanel tlpAnalysisOptions;
        private HorizontalLine horizontalLine2;
        private TableLayoutPanel tlpTagWeight;
        private CheckBox cbShowWeightedCounts;
        #endregion
        #region constructor
        public AnalysisReportSettingsControl()
        {
            InitializeComponent();

            // Localization is skipped in the designer and runs only after InitializeComponent has
            // created the controls.
            if (DesignHelper.IsDesigning())
                return;
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }
        #endregion
        #region public properties
        //
        // Gets the analysis report settings.
        //
        public AnalysisReportSettingsControlData Data
        {
            get
            {
                // Two fields are mapped rather than copied. DisableCrossFileRepetition is the
                // inverse of its checkbox. WordCountMode is 1 when rbRentaZo is checked and 2
                // otherwise.
                AnalysisReportSettingsControlData retVal = new AnalysisReportSettingsControlData
                {
                    UseProjectTMsAndCorpora = cbProjectTmsAndCorpora.Checked,
                    CalculateHomogenity = cbHomogenity.Checked,
                    IncludeLockedRows = cbIncludeLockedRows.Checked,
                    IncludeSpacesInCharCounts = cbIncludeSpacesInCharCounts.Checked,
                    ShowWeightedCounts = cbShowWeightedCounts.Checked,
                    RepetitionPreferenceOver100 = cbRepetitionPreferenceOver100.Checked,
                    DisableCrossFileRepetition = !cbCrossFileRepetition.Checked,
                    TagCharWeight = lastValidTagCharWeight,
                    TagWordWeight = lastValidTagWordWeight,
                    WordCountMode = rbRentaZo.Checked ? (short)1 : (short)2,
                    Comment = txtNote.Text
                };
                return retVal;
            }
        }

        public string Note => txtNote.Text;
        #endregion
        #region methods
        //
        // Updates the controls to reflect the given data
        //
        public void UpdateData(AnalysisReportSettingsControlData data)
        {
            cbProjectTmsAndCorpora.Checked = data.UseProjectTMsAndCorpora;
            cbHomogenity.Checked = data.CalculateHomogenity;
            cbIncludeLockedRows.Checked = data.IncludeLockedRows;
            cbIncludeSpacesInCharCounts.Checked = data.IncludeSpacesInCharCounts;
            cbShowWeightedCounts.Checked = data.ShowWeightedCounts;
            cbRepetitionPreferenceOver100.Checked = data.RepetitionPreferenceOver100;
            // Inverse of the mapping in Data: a stored true leaves the cross-file box unchecked.
            cbCrossFileRepetition.Checked = !data.DisableCrossFileRepetition;
            // Shown with two decimals, for example 0.5 appears as "0.50". The value typed into the
            // box is not read back; the cached field below is.
            txtTagCharWeight.Text = data.TagCharWeight.ToString("F2");
            txtTagWordWeight.Text = data.TagWordWeight.ToString("F2");
            // Any mode other than 1 selects rbTrados, so a stored 0 or 3 comes back from Data as
            // 2.
            if (data.WordCountMode == 1)
                rbRentaZo.Checked = true;
            else
                rbTrados.Checked = true;
            txtNote.Text = data.Comment;
            // Caching the weights here lets Data return them and gives invalid later edits a value
            // to fall back to.
            lastValidTagCharWeight = data.TagCharWeight;
            lastValidTagWordWeight = data.TagWordWeight;
        }

        /// <summary>
        /// Forces both repetition options on and locks them. A later UpdateData can still change
        /// Checked but never re-enables the boxes.
        /// </summary>
        public void DisableRepetitionPrefCrossFileRep()
        {
            cbCrossFileRepetition.Checked = true;
            cbCrossFileRepetition.Enabled = false;
            cbRepetitionPreferenceOver100.Checked = true;
            cbRepetitionPreferenceOver100.Enabled = false;
        }
        //
        // Event handlers
        //
        private void txtTagWeight_Leave(object sender, System.EventArgs e)
        {
            // Both tag-weight boxes share this handler, and the sender decides which cached field
            // is updated.
            TextBox tagWeightControl = sender as TextBox;

            if (tagWeightControl == null)
                return;

            float validatedWeight;
            // Accepted input is rewritten in the F2 format and cached. If the helper accepts "1.5"
            // as 1.5, the box shows "1.50" and the matching field becomes 1.5.
            if (ReportControlsHelper.IsValidWeightValue(tagWeightControl.Text, out validatedWeight))
            {
                tagWeightControl.Text = validatedWeight.ToString("F2");

                if (tagWeightControl == txtTagCharWeight)
                    lastValidTagCharWeight = validatedWeight;
                else if (tagWeightControl == txtTagWordWeight)
                    lastValidTagWordWeight = validatedWeight;
            }
            else
                resetWeightTextBox(tagWeightControl);
        }
        #endregion
        #region private methods
        /// <summary>
        /// Rejected input is replaced with the cached value. For example, with 0.25 cached and
        /// "abc" typed, the box shows "0.25" again and the cache stays unchanged.
        /// </summary>
        private void resetWeightTextBox(TextBox textBox)
        {
            if (textBox == txtTagCharWeight)
                textBox.Text = lastValidTagCharWeight.ToString("F2");
            else if (textBox == txtTagWordWeight)
                textBox.Text = lastValidTagWordWeight.ToString("F2");
        }
        #endregion

        #region Windows control generated code
        //
        // Clean up any resources being used.
        //
        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is disposed here. Child controls are
            // released by base.Dispose.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
        //
        // Required method for Designer support - do not modify the contents of this method with the code editor.
        //
        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            txtNote = new TextBox();
            label4 = new Label();
            gbSettings = new GroupBox();
            tlpAnalysisOptions = new TableLayoutPanel();
            tlpTagWeight = new TableLayoutPanel();
            label3 = new Label();
            txtTagCharWeight = new TextBox();
            label2 = new Label();
            label1 = new Label();
            txtTagWordWeight = new TextBox();
            horizontalLine2 = new HorizontalLine();
            tlpAnalysisCBs = new TableLayoutPanel();
            tlpAnalysisCBs_1 = new TableLayoutPanel();
            cbShowWeightedCounts = new CheckBox();
            cbProjectTmsAndCorpora = new CheckBox();
            cbIncludeLockedRows = new CheckBox();
            cbHomogenity = new CheckBox();
            cbIncludeSpacesInCharCounts = new CheckBox();
            tlpAnalysisCBs_2 = new TableLayoutPanel();
            rbRentaZo = new RadioButton();
            rbTrados = new RadioButton();
            lblWordCount = new Label();
            cbRepetitionPreferenceOver100 = new CheckBox();
            cbCrossFileRepetition = new CheckBox();
            tlpMain = new TableLayoutPanel();
            groupBox1.SuspendLayout();
            gbSettings.SuspendLayout();
            tlpAnalysisOptions.SuspendLayout();
            tlpTagWeight.SuspendLayout();
            tlpAnalysisCBs.SuspendLayout();
            tlpAnalysisCBs_1.SuspendLayout();
            tlpAnalysisCBs_2.SuspendLayout();
            tlpMain.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(txtNote);
            groupBox1.Controls.Add(label4);
            groupBox1.Location = new System.Drawing.Point(6, 182);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(476, 76);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "Comment for report";
            // 
            // txtNote
            // 
            txtNote.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtNote.Location = new System.Drawing.Point(8, 40);
            txtNote.Multiline = true;
            txtNote.Name = "txtNote";
            txtNote.Size = new System.Drawing.Size(464, 28);
            txtNote.TabIndex = 1;
            // 
            // label4
            // 
            label4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label4.Location = new System.Drawing.Point(8, 22);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(460, 18);
            label4.TabIndex = 0;
            label4.Text = "Optional co&mment for report:";
            // 
            // gbSettings
            // 
            gbSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbSettings.Controls.Add(tlpAnalysisOptions);
            gbSettings.Location = new System.Drawing.Point(6, 6);
            gbSettings.Name = "gbSettings";
            gbSettings.Size = new System.Drawing.Size(476, 170);
            gbSettings.TabIndex = 0;
            gbSettings.TabStop = false;
            gbSettings.Text = "Analysis options";
            // 
            // tlpAnalysisOptions
            // 
            tlpAnalysisOptions.ColumnCount = 1;
            tlpAnalysisOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpAnalysisOptions.Controls.Add(tlpTagWeight, 0, 1);
            tlpAnalysisOptions.Controls.Add(tlpAnalysisCBs, 0, 0);
            tlpAnalysisOptions.Dock = DockStyle.Fill;
            tlpAnalysisOptions.Location = new System.Drawing.Point(3, 16);
            tlpAnalysisOptions.Name = "tlpAnalysisOptions";
            tlpAnalysisOptions.RowCount = 2;
            tlpAnalysisOptions.RowStyles.Add(new RowStyle());
            tlpAnalysisOptions.RowStyles.Add(new RowStyle());
            tlpAnalysisOptions.Size = new System.Drawing.Size(470, 151);
            tlpAnalysisOptions.TabIndex = 16;
            // 
            // tlpTagWeight
            // 
            tlpTagWeight.ColumnCount = 6;
            tlpTagWeight.ColumnStyles.Add(new ColumnStyle());
            tlpTagWeight.ColumnStyles.Add(new ColumnStyle());
            tlpTagWeight.ColumnStyles.Add(new ColumnStyle());
            tlpTagWeight.ColumnStyles.Add(new ColumnStyle());
            tlpTagWeight.ColumnStyles.Add(new ColumnStyle());
            tlpTagWeight.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpTagWeight.Controls.Add(label3, 4, 1);
            tlpTagWeight.Controls.Add(txtTagCharWeight, 3, 1);
            tlpTagWeight.Controls.Add(label2, 2, 1);
            tlpTagWeight.Controls.Add(label1, 0, 1);
            tlpTagWeight.Controls.Add(txtTagWordWeight, 1, 1);
            tlpTagWeight.Controls.Add(horizontalLine2, 0, 0);
            tlpTagWeight.Dock = DockStyle.Fill;
            tlpTagWeight.Location = new System.Drawing.Point(0, 123);
            tlpTagWeight.Margin = new System.Windows.Forms.Padding(0);
            tlpTagWeight.Name = "tlpTagWeight";
            tlpTagWeight.RowCount = 2;
            tlpTagWeight.RowStyles.Add(new RowStyle());
            tlpTagWeight.RowStyles.Add(new RowStyle());
            tlpTagWeight.Size = new System.Drawing.Size(470, 100);
            tlpTagWeight.TabIndex = 0;
            // 
            // label3
            // 
            label3.Location = new System.Drawing.Point(315, 2);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(108, 20);
            label3.TabIndex = 4;
            label3.Text = "character(s)";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTagCharWeight
            // 
            txtTagCharWeight.Location = new System.Drawing.Point(273, 5);
            txtTagCharWeight.Name = "txtTagCharWeight";
            txtTagCharWeight.Size = new System.Drawing.Size(36, 20);
            txtTagCharWeight.TabIndex = 3;
            txtTagCharWeight.Text = "0.00";
            txtTagCharWeight.Leave += txtTagWeight_Leave;
            // 
            // label2
            // 
            label2.Location = new System.Drawing.Point(179, 2);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(88, 20);
            label2.TabIndex = 2;
            label2.Text = "word(s)";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(3, 2);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(128, 20);
            label1.TabIndex = 0;
            label1.Text = "Tag &weight";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTagWordWeight
            // 
            txtTagWordWeight.Location = new System.Drawing.Point(137, 5);
            txtTagWordWeight.Name = "txtTagWordWeight";
            txtTagWordWeight.Size = new System.Drawing.Size(36, 20);
            txtTagWordWeight.TabIndex = 1;
            txtTagWordWeight.Text = "0.00";
            txtTagWordWeight.Leave += txtTagWeight_Leave;
            // 
            // horizontalLine2
            // 
            horizontalLine2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            horizontalLine2.BackColor = System.Drawing.SystemColors.Control;
            tlpTagWeight.SetColumnSpan(horizontalLine2, 6);
            horizontalLine2.Location = new System.Drawing.Point(3, 0);
            horizontalLine2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            horizontalLine2.Name = "horizontalLine2";
            horizontalLine2.Size = new System.Drawing.Size(464, 2);
            horizontalLine2.TabIndex = 7;
            horizontalLine2.TabStop = false;
            // 
            // tlpAnalysisCBs
            // 
            tlpAnalysisCBs.ColumnCount = 2;
            tlpAnalysisCBs.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpAnalysisCBs.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpAnalysisCBs.Controls.Add(tlpAnalysisCBs_1, 0, 0);
            tlpAnalysisCBs.Controls.Add(tlpAnalysisCBs_2, 1, 0);
            tlpAnalysisCBs.Dock = DockStyle.Fill;
            tlpAnalysisCBs.Location = new System.Drawing.Point(0, 0);
            tlpAnalysisCBs.Margin = new System.Windows.Forms.Padding(0);
            tlpAnalysisCBs.Name = "tlpAnalysisCBs";
            tlpAnalysisCBs.RowCount = 1;
            tlpAnalysisCBs.RowStyles.Add(new RowStyle());
            tlpAnalysisCBs.Size = new System.Drawing.Size(470, 123);
            tlpAnalysisCBs.TabIndex = 16;
            // 
            // tlpAnalysisCBs_1
            // 
            tlpAnalysisCBs_1.ColumnCount = 1;
            tlpAnalysisCBs_1.ColumnStyles.Add(new ColumnStyle());
            tlpAnalysisCBs_1.Controls.Add(cbShowWeightedCounts, 0, 4);
            tlpAnalysisCBs_1.Controls.Add(cbProjectTmsAndCorpora, 0, 0);
            tlpAnalysisCBs_1.Controls.Add(cbIncludeLockedRows, 0, 2);
            tlpAnalysisCBs_1.Controls.Add(cbHomogenity, 0, 1);
            tlpAnalysisCBs_1.Controls.Add(cbIncludeSpacesInCharCounts, 0, 3);
            tlpAnalysisCBs_1.Dock = DockStyle.Fill;
            tlpAnalysisCBs_1.Location = new System.Drawing.Point(0, 0);
            tlpAnalysisCBs_1.Margin = new System.Windows.Forms.Padding(0);
            tlpAnalysisCBs_1.Name = "tlpAnalysisCBs_1";
            tlpAnalysisCBs_1.RowCount = 5;
            tlpAnalysisCBs_1.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            tlpAnalysisCBs_1.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            tlpAnalysisCBs_1.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            tlpAnalysisCBs_1.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            tlpAnalysisCBs_1.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            tlpAnalysisCBs_1.Size = new System.Drawing.Size(235, 123);
            tlpAnalysisCBs_1.TabIndex = 0;
            // 
            // cbShowWeightedCounts
            // 
            cbShowWeightedCounts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            cbShowWeightedCounts.Location = new System.Drawing.Point(3, 99);
            cbShowWeightedCounts.Name = "cbShowWeightedCounts";
            cbShowWeightedCounts.Size = new System.Drawing.Size(229, 21);
            cbShowWeightedCounts.TabIndex = 4;
            cbShowWeightedCounts.Text = "Show weighted counts";
            cbShowWeightedCounts.UseVisualStyleBackColor = true;
            // 
            // cbProjectTmsAndCorpora
            // 
            cbProjectTmsAndCorpora.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            cbProjectTmsAndCorpora.Checked = true;
            cbProjectTmsAndCorpora.CheckState = CheckState.Checked;
            cbProjectTmsAndCorpora.Location = new System.Drawing.Point(3, 3);
            cbProjectTmsAndCorpora.Name = "cbProjectTmsAndCorpora";
            cbProjectTmsAndCorpora.Size = new System.Drawing.Size(229, 18);
            cbProjectTmsAndCorpora.TabIndex = 0;
            cbProjectTmsAndCorpora.Text = "&Use project TMs and corpora";
            cbProjectTmsAndCorpora.UseVisualStyleBackColor = true;
            // 
            // cbIncludeLockedRows
            // 
            cbIncludeLockedRows.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            cbIncludeLockedRows.Location = new System.Drawing.Point(3, 51);
            cbIncludeLockedRows.Name = "cbIncludeLockedRows";
            cbIncludeLockedRows.Size = new System.Drawing.Size(229, 18);
            cbIncludeLockedRows.TabIndex = 2;
            cbIncludeLockedRows.Text = "Include loc&ked rows";
            cbIncludeLockedRows.UseVisualStyleBackColor = true;
            // 
            // cbHomogenity
            // 
            cbHomogenity.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            cbHomogenity.Checked = true;
            cbHomogenity.CheckState = CheckState.Checked;
            cbHomogenity.Location = new System.Drawing.Point(3, 27);
            cbHomogenity.Name = "cbHomogenity";
            cbHomogenity.Size = new System.Drawing.Size(229, 18);
            cbHomogenity.TabIndex = 1;
            cbHomogenity.Text = "C&alculate homogeneity";
            cbHomogenity.UseVisualStyleBackColor = true;
            // 
            // cbIncludeSpacesInCharCounts
            // 
            cbIncludeSpacesInCharCounts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            cbIncludeSpacesInCharCounts.Location = new System.Drawing.Point(3, 75);
            cbIncludeSpacesInCharCounts.Name = "cbIncludeSpacesInCharCounts";
            cbIncludeSpacesInCharCounts.Size = new System.Drawing.Size(229, 18);
            cbIncludeSpacesInCharCounts.TabIndex = 3;
            cbIncludeSpacesInCharCounts.Text = "Include spaces in character counts";
            cbIncludeSpacesInCharCounts.UseVisualStyleBackColor = true;
            // 
            // tlpAnalysisCBs_2
            // 
            tlpAnalysisCBs_2.ColumnCount = 1;
            tlpAnalysisCBs_2.ColumnStyles.Add(new ColumnStyle());
            tlpAnalysisCBs_2.Controls.Add(rbRentaZo, 0, 1);
            tlpAnalysisCBs_2.Controls.Add(rbTrados, 0, 2);
            tlpAnalysisCBs_2.Controls.Add(lblWordCount, 0, 0);
            tlpAnalysisCBs_2.Controls.Add(cbRepetitionPreferenceOver100, 0, 3);
            tlpAnalysisCBs_2.Controls.Add(cbCrossFileRepetition, 0, 4);
            tlpAnalysisCBs_2.Dock = DockStyle.Fill;
            tlpAnalysisCBs_2.Location = new System.Drawing.Point(235, 0);
            tlpAnalysisCBs_2.Margin = new System.Windows.Forms.Padding(0);
            tlpAnalysisCBs_2.Name = "tlpAnalysisCBs_2";
            tlpAnalysisCBs_2.RowCount = 5;
            tlpAnalysisCBs_2.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            tlpAnalysisCBs_2.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            tlpAnalysisCBs_2.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            tlpAnalysisCBs_2.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            tlpAnalysisCBs_2.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            tlpAnalysisCBs_2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tlpAnalysisCBs_2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tlpAnalysisCBs_2.Size = new System.Drawing.Size(235, 123);
            tlpAnalysisCBs_2.TabIndex = 1;
            // 
            // rbRentaZo
            // 
            rbRentaZo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            rbRentaZo.Checked = true;
            rbRentaZo.Location = new System.Drawing.Point(3, 27);
            rbRentaZo.Name = "rbRentaZo";
            rbRentaZo.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            rbRentaZo.Size = new System.Drawing.Size(322, 18);
            rbRentaZo.TabIndex = 1;
            rbRentaZo.TabStop = true;
            rbRentaZo.Text = "memo&Q";
            // 
            // rbTrados
            // 
            rbTrados.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            rbTrados.Location = new System.Drawing.Point(3, 51);
            rbTrados.Name = "rbTrados";
            rbTrados.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            rbTrados.Size = new System.Drawing.Size(322, 18);
            rbTrados.TabIndex = 2;
            rbTrados.Text = "TRADOS 2007-li&ke";
            // 
            // lblWordCount
            // 
            lblWordCount.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblWordCount.Location = new System.Drawing.Point(3, 0);
            lblWordCount.Name = "lblWordCount";
            lblWordCount.Size = new System.Drawing.Size(322, 24);
            lblWordCount.TabIndex = 0;
            lblWordCount.Text = "Word counts";
            lblWordCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbRepetitionPreferenceOver100
            // 
            cbRepetitionPreferenceOver100.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            cbRepetitionPreferenceOver100.Checked = true;
            cbRepetitionPreferenceOver100.CheckState = CheckState.Checked;
            cbRepetitionPreferenceOver100.Location = new System.Drawing.Point(3, 75);
            cbRepetitionPreferenceOver100.Name = "cbRepetitionPreferenceOver100";
            cbRepetitionPreferenceOver100.Size = new System.Drawing.Size(322, 18);
            cbRepetitionPreferenceOver100.TabIndex = 3;
            cbRepetitionPreferenceOver100.Text = "Repetitions take precedence over 100%";
            cbRepetitionPreferenceOver100.UseVisualStyleBackColor = true;
            // 
            // cbCrossFileRepetition
            // 
            cbCrossFileRepetition.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            cbCrossFileRepetition.Location = new System.Drawing.Point(3, 99);
            cbCrossFileRepetition.Name = "cbCrossFileRepetition";
            cbCrossFileRepetition.Size = new System.Drawing.Size(322, 21);
            cbCrossFileRepetition.TabIndex = 4;
            cbCrossFileRepetition.Text = "Cross-file repetitions";
            cbCrossFileRepetition.UseVisualStyleBackColor = true;
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.Controls.Add(groupBox1, 0, 1);
            tlpMain.Controls.Add(gbSettings, 0, 0);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Location = new System.Drawing.Point(0, 0);
            tlpMain.Name = "tlpMain";
            tlpMain.Padding = new System.Windows.Forms.Padding(3);
            tlpMain.RowCount = 3;
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.Size = new System.Drawing.Size(488, 310);
            tlpMain.TabIndex = 0;
            // 
            // AnalysisReportSettingsControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tlpMain);
            Name = "AnalysisReportSettingsControl";
            Size = new System.Drawing.Size(488, 310);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            gbSettings.ResumeLayout(false);
            tlpAnalysisOptions.ResumeLayout(false);
            tlpTagWeight.ResumeLayout(false);
            tlpTagWeight.PerformLayout();
            tlpAnalysisCBs.ResumeLayout(false);
            tlpAnalysisCBs_1.ResumeLayout(false);
            tlpAnalysisCBs_2.ResumeLayout(false);
            tlpMain.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
