namespace RentaZo.Project.Dialogs.Reports
{
    partial class CreateNewEditDistanceStatisticsForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gbComment = new System.Windows.Forms.GroupBox();
            this.txtNote = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbWordCounts = new System.Windows.Forms.GroupBox();
            this.rbmemoQ = new System.Windows.Forms.RadioButton();
            this.rbTradosLike = new System.Windows.Forms.RadioButton();
            this.gBDistanceMeasurement = new System.Windows.Forms.GroupBox();
            this.rBLevenshtein = new System.Windows.Forms.RadioButton();
            this.rBFuzzy = new System.Windows.Forms.RadioButton();
            this.gBVersions = new System.Windows.Forms.GroupBox();
            this.cbShowResultsForEachFile = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rBLastDeliveryCurrentText = new System.Windows.Forms.RadioButton();
            this.rBTR2 = new System.Windows.Forms.RadioButton();
            this.rBR1R2 = new System.Windows.Forms.RadioButton();
            this.rBTR1 = new System.Windows.Forms.RadioButton();
            this.rBInsertedMatchesVsCurrent = new System.Windows.Forms.RadioButton();
            this.rBCalcDistance = new System.Windows.Forms.RadioButton();
            this.btnHelp = new System.Windows.Forms.Button();
            this.chxExportToFile = new System.Windows.Forms.CheckBox();
            this.gbExportPathRule = new System.Windows.Forms.GroupBox();
            this.tcpExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.buttonLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.gbComment.SuspendLayout();
            this.gbWordCounts.SuspendLayout();
            this.gBDistanceMeasurement.SuspendLayout();
            this.gBVersions.SuspendLayout();
            this.panel1.SuspendLayout();
            this.gbExportPathRule.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.buttonLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbComment
            // 
            this.gbComment.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tableLayoutPanel.SetColumnSpan(this.gbComment, 2);
            this.gbComment.Controls.Add(this.txtNote);
            this.gbComment.Controls.Add(this.label4);
            this.gbComment.Location = new System.Drawing.Point(3, 197);
            this.gbComment.Name = "gbComment";
            this.gbComment.Size = new System.Drawing.Size(492, 98);
            this.gbComment.TabIndex = 13;
            this.gbComment.TabStop = false;
            this.gbComment.Text = "Comment for report";
            // 
            // txtNote
            // 
            this.txtNote.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtNote.Location = new System.Drawing.Point(8, 40);
            this.txtNote.Multiline = true;
            this.txtNote.Name = "txtNote";
            this.txtNote.Size = new System.Drawing.Size(480, 51);
            this.txtNote.TabIndex = 15;
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.label4.Location = new System.Drawing.Point(8, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(480, 18);
            this.label4.TabIndex = 14;
            this.label4.Text = "Optional co&mment for report:";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(3, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 16;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(97, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbWordCounts
            // 
            this.gbWordCounts.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.gbWordCounts.Controls.Add(this.rbmemoQ);
            this.gbWordCounts.Controls.Add(this.rbTradosLike);
            this.gbWordCounts.Location = new System.Drawing.Point(329, 3);
            this.gbWordCounts.Name = "gbWordCounts";
            this.gbWordCounts.Size = new System.Drawing.Size(166, 86);
            this.gbWordCounts.TabIndex = 7;
            this.gbWordCounts.TabStop = false;
            this.gbWordCounts.Text = "Word counts";
            // 
            // rbmemoQ
            // 
            this.rbmemoQ.AutoSize = true;
            this.rbmemoQ.Checked = true;
            this.rbmemoQ.Location = new System.Drawing.Point(6, 23);
            this.rbmemoQ.Name = "rbmemoQ";
            this.rbmemoQ.Size = new System.Drawing.Size(61, 17);
            this.rbmemoQ.TabIndex = 8;
            this.rbmemoQ.TabStop = true;
            this.rbmemoQ.Text = "rentaZo";
            this.rbmemoQ.UseVisualStyleBackColor = true;
            // 
            // rbTradosLike
            // 
            this.rbTradosLike.AutoSize = true;
            this.rbTradosLike.Location = new System.Drawing.Point(6, 46);
            this.rbTradosLike.Name = "rbTradosLike";
            this.rbTradosLike.Size = new System.Drawing.Size(116, 17);
            this.rbTradosLike.TabIndex = 9;
            this.rbTradosLike.TabStop = true;
            this.rbTradosLike.Text = "TRADOS 2007-like";
            this.rbTradosLike.UseVisualStyleBackColor = true;
            // 
            // gBDistanceMeasurement
            // 
            this.gBDistanceMeasurement.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.gBDistanceMeasurement.Controls.Add(this.rBLevenshtein);
            this.gBDistanceMeasurement.Controls.Add(this.rBFuzzy);
            this.gBDistanceMeasurement.Location = new System.Drawing.Point(329, 95);
            this.gBDistanceMeasurement.Name = "gBDistanceMeasurement";
            this.gBDistanceMeasurement.Size = new System.Drawing.Size(166, 78);
            this.gBDistanceMeasurement.TabIndex = 10;
            this.gBDistanceMeasurement.TabStop = false;
            this.gBDistanceMeasurement.Text = "Distance measurement";
            // 
            // rBLevenshtein
            // 
            this.rBLevenshtein.AutoSize = true;
            this.rBLevenshtein.Checked = true;
            this.rBLevenshtein.Location = new System.Drawing.Point(6, 23);
            this.rBLevenshtein.Name = "rBLevenshtein";
            this.rBLevenshtein.Size = new System.Drawing.Size(83, 17);
            this.rBLevenshtein.TabIndex = 11;
            this.rBLevenshtein.TabStop = true;
            this.rBLevenshtein.Text = "Levenshtein";
            this.rBLevenshtein.UseVisualStyleBackColor = true;
            // 
            // rBFuzzy
            // 
            this.rBFuzzy.AutoSize = true;
            this.rBFuzzy.Location = new System.Drawing.Point(6, 46);
            this.rBFuzzy.Name = "rBFuzzy";
            this.rBFuzzy.Size = new System.Drawing.Size(52, 17);
            this.rBFuzzy.TabIndex = 12;
            this.rBFuzzy.TabStop = true;
            this.rBFuzzy.Text = "Fuzzy";
            this.rBFuzzy.UseVisualStyleBackColor = true;
            // 
            // gBVersions
            // 
            this.gBVersions.Controls.Add(this.cbShowResultsForEachFile);
            this.gBVersions.Controls.Add(this.panel1);
            this.gBVersions.Controls.Add(this.rBInsertedMatchesVsCurrent);
            this.gBVersions.Controls.Add(this.rBCalcDistance);
            this.gBVersions.Location = new System.Drawing.Point(3, 3);
            this.gBVersions.Name = "gBVersions";
            this.tableLayoutPanel.SetRowSpan(this.gBVersions, 2);
            this.gBVersions.Size = new System.Drawing.Size(320, 188);
            this.gBVersions.TabIndex = 3;
            this.gBVersions.TabStop = false;
            this.gBVersions.Text = "Versions";
            // 
            // cbShowResultsForEachFile
            // 
            this.cbShowResultsForEachFile.Enabled = true;
            this.cbShowResultsForEachFile.Location = new System.Drawing.Point(6, 164);
            this.cbShowResultsForEachFile.Name = "cbShowResultsForEachFile";
            this.cbShowResultsForEachFile.Size = new System.Drawing.Size(308, 17);
            this.cbShowResultsForEachFile.TabIndex = 3;
            this.cbShowResultsForEachFile.Text = "Show results for &each file";
            this.cbShowResultsForEachFile.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel1.Controls.Add(this.rBLastDeliveryCurrentText);
            this.panel1.Controls.Add(this.rBTR2);
            this.panel1.Controls.Add(this.rBR1R2);
            this.panel1.Controls.Add(this.rBTR1);
            this.panel1.Location = new System.Drawing.Point(6, 61);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(308, 97);
            this.panel1.TabIndex = 2;
            // 
            // rBLastDeliveryCurrentText
            // 
            this.rBLastDeliveryCurrentText.AutoSize = true;
            this.rBLastDeliveryCurrentText.Location = new System.Drawing.Point(15, 77);
            this.rBLastDeliveryCurrentText.Name = "rBLastDeliveryCurrentText";
            this.rBLastDeliveryCurrentText.Size = new System.Drawing.Size(150, 17);
            this.rBLastDeliveryCurrentText.TabIndex = 6;
            this.rBLastDeliveryCurrentText.TabStop = true;
            this.rBLastDeliveryCurrentText.Text = "Last delivery > Current text";
            this.rBLastDeliveryCurrentText.UseVisualStyleBackColor = true;
            this.rBLastDeliveryCurrentText.CheckedChanged += new System.EventHandler(this.rBLastDeliveryCurrentText_CheckedChanged);
            // 
            // rBTR2
            // 
            this.rBTR2.AutoSize = true;
            this.rBTR2.Location = new System.Drawing.Point(15, 31);
            this.rBTR2.Name = "rBTR2";
            this.rBTR2.Size = new System.Drawing.Size(138, 17);
            this.rBTR2.TabIndex = 4;
            this.rBTR2.TabStop = true;
            this.rBTR2.Text = "Translator > Reviewer 2";
            this.rBTR2.UseVisualStyleBackColor = true;
            this.rBTR2.CheckedChanged += new System.EventHandler(this.rBTR2_CheckedChanged);
            // 
            // rBR1R2
            // 
            this.rBR1R2.AutoSize = true;
            this.rBR1R2.Location = new System.Drawing.Point(15, 54);
            this.rBR1R2.Name = "rBR1R2";
            this.rBR1R2.Size = new System.Drawing.Size(145, 17);
            this.rBR1R2.TabIndex = 5;
            this.rBR1R2.TabStop = true;
            this.rBR1R2.Text = "Reviewer 1 > Reviewer 2";
            this.rBR1R2.UseVisualStyleBackColor = true;
            this.rBR1R2.CheckedChanged += new System.EventHandler(this.rBR1R2_CheckedChanged);
            // 
            // rBTR1
            // 
            this.rBTR1.AutoSize = true;
            this.rBTR1.Location = new System.Drawing.Point(15, 8);
            this.rBTR1.Name = "rBTR1";
            this.rBTR1.Size = new System.Drawing.Size(138, 17);
            this.rBTR1.TabIndex = 3;
            this.rBTR1.TabStop = true;
            this.rBTR1.Text = "Translator > Reviewer 1";
            this.rBTR1.UseVisualStyleBackColor = true;
            this.rBTR1.CheckedChanged += new System.EventHandler(this.rBTR1_CheckedChanged);
            // 
            // rBInsertedMatchesVsCurrent
            // 
            this.rBInsertedMatchesVsCurrent.AutoSize = true;
            this.rBInsertedMatchesVsCurrent.Checked = true;
            this.rBInsertedMatchesVsCurrent.Location = new System.Drawing.Point(6, 23);
            this.rBInsertedMatchesVsCurrent.Name = "rBInsertedMatchesVsCurrent";
            this.rBInsertedMatchesVsCurrent.Size = new System.Drawing.Size(215, 17);
            this.rBInsertedMatchesVsCurrent.TabIndex = 0;
            this.rBInsertedMatchesVsCurrent.TabStop = true;
            this.rBInsertedMatchesVsCurrent.Text = "Inserted matches vs. current translations";
            this.rBInsertedMatchesVsCurrent.UseVisualStyleBackColor = true;
            // 
            // rBCalcDistance
            // 
            this.rBCalcDistance.AutoSize = true;
            this.rBCalcDistance.Location = new System.Drawing.Point(6, 46);
            this.rBCalcDistance.Name = "rBCalcDistance";
            this.rBCalcDistance.Size = new System.Drawing.Size(165, 17);
            this.rBCalcDistance.TabIndex = 1;
            this.rBCalcDistance.TabStop = true;
            this.rBCalcDistance.Text = "Calculate distance between...";
            this.rBCalcDistance.UseVisualStyleBackColor = true;
            this.rBCalcDistance.CheckedChanged += new System.EventHandler(this.rBCalcDistance_CheckedChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(191, 3);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 18;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // chxExportToFile
            // 
            this.chxExportToFile.AutoSize = true;
            this.chxExportToFile.Location = new System.Drawing.Point(9, 301);
            this.chxExportToFile.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this.chxExportToFile.Name = "chxExportToFile";
            this.chxExportToFile.Size = new System.Drawing.Size(84, 17);
            this.chxExportToFile.TabIndex = 19;
            this.chxExportToFile.Text = "Export to file";
            this.chxExportToFile.UseVisualStyleBackColor = true;
            this.chxExportToFile.Visible = false;
            this.chxExportToFile.CheckedChanged += new System.EventHandler(this.chxExportToFile_CheckedChanged);
            // 
            // gbExportPathRule
            // 
            this.gbExportPathRule.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tableLayoutPanel.SetColumnSpan(this.gbExportPathRule, 2);
            this.gbExportPathRule.Controls.Add(this.tcpExportPathRule);
            this.gbExportPathRule.Location = new System.Drawing.Point(3, 324);
            this.gbExportPathRule.MinimumSize = new System.Drawing.Size(488, 288);
            this.gbExportPathRule.Name = "gbExportPathRule";
            this.gbExportPathRule.Size = new System.Drawing.Size(492, 289);
            this.gbExportPathRule.TabIndex = 20;
            this.gbExportPathRule.TabStop = false;
            this.gbExportPathRule.Text = "Export path rules";
            this.gbExportPathRule.Visible = false;
            // 
            // tcpExportPathRule
            // 
            this.tcpExportPathRule.AllowDirectorySeparatorCharacter = true;
            this.tcpExportPathRule.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tcpExportPathRule.Location = new System.Drawing.Point(7, 20);
            this.tcpExportPathRule.MinimumSize = new System.Drawing.Size(475, 262);
            this.tcpExportPathRule.Name = "tcpExportPathRule";
            this.tcpExportPathRule.Size = new System.Drawing.Size(479, 263);
            this.tcpExportPathRule.TabIndex = 0;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.gBVersions, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.chxExportToFile, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.gbExportPathRule, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.buttonLayoutPanel, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.gbWordCounts, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.gBDistanceMeasurement, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.gbComment, 0, 2);
            this.tableLayoutPanel.Location = new System.Drawing.Point(2, 3);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(498, 651);
            this.tableLayoutPanel.TabIndex = 3;
            // 
            // buttonLayoutPanel
            // 
            this.buttonLayoutPanel.AutoSize = true;
            this.buttonLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.SetColumnSpan(this.buttonLayoutPanel, 2);
            this.buttonLayoutPanel.Controls.Add(this.btnHelp);
            this.buttonLayoutPanel.Controls.Add(this.btnCancel);
            this.buttonLayoutPanel.Controls.Add(this.btnOK);
            this.buttonLayoutPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.buttonLayoutPanel.Location = new System.Drawing.Point(218, 619);
            this.buttonLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.buttonLayoutPanel.Name = "buttonLayoutPanel";
            this.buttonLayoutPanel.Size = new System.Drawing.Size(280, 29);
            this.buttonLayoutPanel.TabIndex = 21;
            // 
            // CreateNewEditDistanceStatisticsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(502, 656);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateNewEditDistanceStatisticsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Edit distance statistics - settings";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CreateNewEditDistanceStatisticsForm_KeyDown);
            this.gbComment.ResumeLayout(false);
            this.gbComment.PerformLayout();
            this.gbWordCounts.ResumeLayout(false);
            this.gbWordCounts.PerformLayout();
            this.gBDistanceMeasurement.ResumeLayout(false);
            this.gBDistanceMeasurement.PerformLayout();
            this.gBVersions.ResumeLayout(false);
            this.gBVersions.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.gbExportPathRule.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.buttonLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox gbComment;
        private System.Windows.Forms.TextBox txtNote;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox gbWordCounts;
        private System.Windows.Forms.RadioButton rbmemoQ;
        private System.Windows.Forms.RadioButton rbTradosLike;
        private System.Windows.Forms.GroupBox gBDistanceMeasurement;
        private System.Windows.Forms.RadioButton rBLevenshtein;
        private System.Windows.Forms.RadioButton rBFuzzy;
        private System.Windows.Forms.GroupBox gBVersions;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rBLastDeliveryCurrentText;
        private System.Windows.Forms.RadioButton rBTR2;
        private System.Windows.Forms.RadioButton rBR1R2;
        private System.Windows.Forms.RadioButton rBTR1;
        private System.Windows.Forms.RadioButton rBInsertedMatchesVsCurrent;
        private System.Windows.Forms.RadioButton rBCalcDistance;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.CheckBox chxExportToFile;
        private System.Windows.Forms.GroupBox gbExportPathRule;
        private RentaZo.Controls.TwoColumnPlaceholderControl tcpExportPathRule;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel buttonLayoutPanel;
        private System.Windows.Forms.CheckBox cbShowResultsForEachFile;
    }
}
