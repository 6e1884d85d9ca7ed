namespace RentaZo.Translation
{
    partial class AutoLookupInsertForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            btnHelp = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            btnOK = new System.Windows.Forms.Button();
            cbAutoScan = new System.Windows.Forms.CheckBox();
            cbAutoInsert = new System.Windows.Forms.CheckBox();
            cbInsertFragAss = new System.Windows.Forms.CheckBox();
            label1 = new System.Windows.Forms.Label();
            numTMLimit = new System.Windows.Forms.NumericUpDown();
            numFragassLimit = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            cbCopySource = new System.Windows.Forms.CheckBox();
            groupAIOptions = new System.Windows.Forms.GroupBox();
            lab_CoverageSettingOverriden = new System.Windows.Forms.Label();
            cbTMPluginLookup = new System.Windows.Forms.CheckBox();
            cbInsertMT = new System.Windows.Forms.CheckBox();
            label6 = new System.Windows.Forms.Label();
            horizontalLine3 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            groupBox2 = new System.Windows.Forms.GroupBox();
            linkGoToNextSettings = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            cbAutoInsertUntilGotonext = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize) numTMLimit).BeginInit();
            ((System.ComponentModel.ISupportInitialize) numFragassLimit).BeginInit();
            groupAIOptions.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // btnHelp
            // 
            btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnHelp.Location = new System.Drawing.Point(423, 425);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(84, 24);
            btnHelp.TabIndex = 4;
            btnHelp.Text = "&Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += this.btnHelp_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(335, 425);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(84, 24);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += this.btnCancel_Click;
            // 
            // btnOK
            // 
            btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnOK.Location = new System.Drawing.Point(247, 425);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(84, 24);
            btnOK.TabIndex = 2;
            btnOK.Text = "&OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += this.btnOK_Click;
            btnOK.MouseEnter += this.btnOK_MouseEnter;
            // 
            // cbAutoScan
            // 
            cbAutoScan.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            cbAutoScan.Location = new System.Drawing.Point(12, 20);
            cbAutoScan.Name = "cbAutoScan";
            cbAutoScan.Size = new System.Drawing.Size(480, 20);
            cbAutoScan.TabIndex = 0;
            cbAutoScan.Text = "&Automatically scan segments";
            cbAutoScan.UseVisualStyleBackColor = true;
            cbAutoScan.CheckedChanged += this.cbAutoScan_CheckedChanged;
            // 
            // cbAutoInsert
            // 
            cbAutoInsert.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbAutoInsert.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            cbAutoInsert.Location = new System.Drawing.Point(12, 44);
            cbAutoInsert.Name = "cbAutoInsert";
            cbAutoInsert.Size = new System.Drawing.Size(480, 20);
            cbAutoInsert.TabIndex = 1;
            cbAutoInsert.Text = "A&utomatically insert best result after confirming segments";
            cbAutoInsert.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbAutoInsert.UseVisualStyleBackColor = true;
            cbAutoInsert.CheckedChanged += this.cbAutoInsert_CheckedChanged;
            // 
            // cbInsertFragAss
            // 
            cbInsertFragAss.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbInsertFragAss.Location = new System.Drawing.Point(12, 171);
            cbInsertFragAss.Name = "cbInsertFragAss";
            cbInsertFragAss.Size = new System.Drawing.Size(480, 20);
            cbInsertFragAss.TabIndex = 9;
            cbInsertFragAss.Text = "Insert assembled hit if no suitable TM hit is present";
            cbInsertFragAss.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbInsertFragAss.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(28, 44);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(404, 20);
            label1.TabIndex = 1;
            label1.Text = "&Minimum match rate";
            // 
            // numTMLimit
            // 
            numTMLimit.Location = new System.Drawing.Point(432, 44);
            numTMLimit.Maximum = new decimal(new int[] {
            101,
            0,
            0,
            0});
            numTMLimit.Minimum = new decimal(new int[] {
            40,
            0,
            0,
            0});
            numTMLimit.Name = "numTMLimit";
            numTMLimit.Size = new System.Drawing.Size(60, 20);
            numTMLimit.TabIndex = 2;
            numTMLimit.Value = new decimal(new int[] {
            40,
            0,
            0,
            0});
            // 
            // numFragassLimit
            // 
            numFragassLimit.Location = new System.Drawing.Point(432, 195);
            numFragassLimit.Name = "numFragassLimit";
            numFragassLimit.Size = new System.Drawing.Size(60, 20);
            numFragassLimit.TabIndex = 11;
            numFragassLimit.ValueChanged += this.numFragassLimit_ValueChanged;
            numFragassLimit.Leave += this.numFragassLimit_Leave;
            // 
            // label2
            // 
            label2.Location = new System.Drawing.Point(28, 195);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(404, 20);
            label2.TabIndex = 10;
            label2.Text = "Mi&nimum coverage (% of characters)";
            // 
            // label3
            // 
            label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            label3.Location = new System.Drawing.Point(8, 24);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(484, 20);
            label3.TabIndex = 0;
            label3.Text = "1. Insert best TM or corpus hit";
            // 
            // label4
            // 
            label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            label4.Location = new System.Drawing.Point(8, 151);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(484, 20);
            label4.TabIndex = 8;
            label4.Text = "3. Insert fragment assembled hit";
            // 
            // label5
            // 
            label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            label5.Location = new System.Drawing.Point(8, 248);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(484, 20);
            label5.TabIndex = 13;
            label5.Text = "4. Copy source to target";
            // 
            // cbCopySource
            // 
            cbCopySource.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbCopySource.Location = new System.Drawing.Point(12, 268);
            cbCopySource.Name = "cbCopySource";
            cbCopySource.Size = new System.Drawing.Size(480, 20);
            cbCopySource.TabIndex = 14;
            cbCopySource.Text = "Copy &source if no other match found";
            cbCopySource.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbCopySource.UseVisualStyleBackColor = true;
            // 
            // groupAIOptions
            // 
            groupAIOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupAIOptions.Controls.Add(lab_CoverageSettingOverriden);
            groupAIOptions.Controls.Add(cbTMPluginLookup);
            groupAIOptions.Controls.Add(cbInsertMT);
            groupAIOptions.Controls.Add(label6);
            groupAIOptions.Controls.Add(horizontalLine3);
            groupAIOptions.Controls.Add(horizontalLine2);
            groupAIOptions.Controls.Add(horizontalLine1);
            groupAIOptions.Controls.Add(label1);
            groupAIOptions.Controls.Add(cbCopySource);
            groupAIOptions.Controls.Add(cbInsertFragAss);
            groupAIOptions.Controls.Add(label5);
            groupAIOptions.Controls.Add(numTMLimit);
            groupAIOptions.Controls.Add(label4);
            groupAIOptions.Controls.Add(label2);
            groupAIOptions.Controls.Add(label3);
            groupAIOptions.Controls.Add(numFragassLimit);
            groupAIOptions.Location = new System.Drawing.Point(8, 126);
            groupAIOptions.Name = "groupAIOptions";
            groupAIOptions.Size = new System.Drawing.Size(500, 293);
            groupAIOptions.TabIndex = 1;
            groupAIOptions.TabStop = false;
            groupAIOptions.Text = "AutoInsert options";
            // 
            // lab_CoverageSettingOverriden
            // 
            lab_CoverageSettingOverriden.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 238);
            lab_CoverageSettingOverriden.Location = new System.Drawing.Point(28, 218);
            lab_CoverageSettingOverriden.Name = "lab_CoverageSettingOverriden";
            lab_CoverageSettingOverriden.Size = new System.Drawing.Size(464, 20);
            lab_CoverageSettingOverriden.TabIndex = 15;
            lab_CoverageSettingOverriden.Text = "Options / Advanced lookup settings defines a higher threshold that overrides this value.";
            // 
            // cbTMPluginLookup
            // 
            cbTMPluginLookup.Location = new System.Drawing.Point(30, 64);
            cbTMPluginLookup.Name = "cbTMPluginLookup";
            cbTMPluginLookup.Size = new System.Drawing.Size(460, 20);
            cbTMPluginLookup.TabIndex = 3;
            cbTMPluginLookup.Text = "Include TM plugins in search";
            cbTMPluginLookup.UseVisualStyleBackColor = true;
            // 
            // cbInsertMT
            // 
            cbInsertMT.Location = new System.Drawing.Point(12, 115);
            cbInsertMT.Name = "cbInsertMT";
            cbInsertMT.Size = new System.Drawing.Size(480, 24);
            cbInsertMT.TabIndex = 6;
            cbInsertMT.Text = "Insert MT hit if no suitable TM hit is present";
            cbInsertMT.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            label6.Location = new System.Drawing.Point(8, 96);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(484, 20);
            label6.TabIndex = 5;
            label6.Text = "2. Insert machine translated hit";
            // 
            // horizontalLine3
            // 
            horizontalLine3.Location = new System.Drawing.Point(6, 85);
            horizontalLine3.Name = "horizontalLine3";
            horizontalLine3.Size = new System.Drawing.Size(484, 8);
            horizontalLine3.TabIndex = 4;
            // 
            // horizontalLine2
            // 
            horizontalLine2.Location = new System.Drawing.Point(8, 240);
            horizontalLine2.Name = "horizontalLine2";
            horizontalLine2.Size = new System.Drawing.Size(484, 8);
            horizontalLine2.TabIndex = 12;
            // 
            // horizontalLine1
            // 
            horizontalLine1.Location = new System.Drawing.Point(8, 143);
            horizontalLine1.Name = "horizontalLine1";
            horizontalLine1.Size = new System.Drawing.Size(484, 8);
            horizontalLine1.TabIndex = 7;
            // 
            // groupBox2
            // 
            groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBox2.Controls.Add(linkGoToNextSettings);
            groupBox2.Controls.Add(cbAutoInsertUntilGotonext);
            groupBox2.Controls.Add(cbAutoScan);
            groupBox2.Controls.Add(cbAutoInsert);
            groupBox2.Location = new System.Drawing.Point(8, 8);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(500, 114);
            groupBox2.TabIndex = 0;
            groupBox2.TabStop = false;
            groupBox2.Text = "Automatic lookup and insertion";
            // 
            // linkGoToNextSettings
            // 
            linkGoToNextSettings.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            linkGoToNextSettings.Font = new System.Drawing.Font("Verdana", 8.25F);
            linkGoToNextSettings.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            linkGoToNextSettings.LinkArea = new System.Windows.Forms.LinkArea(0, 22);
            linkGoToNextSettings.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            linkGoToNextSettings.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            linkGoToNextSettings.Location = new System.Drawing.Point(28, 91);
            linkGoToNextSettings.Name = "linkGoToNextSettings";
            linkGoToNextSettings.Size = new System.Drawing.Size(464, 19);
            linkGoToNextSettings.TabIndex = 3;
            linkGoToNextSettings.TabStop = true;
            linkGoToNextSettings.Text = "\"Go to next\" settings...";
            linkGoToNextSettings.UseCompatibleTextRendering = true;
            linkGoToNextSettings.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            linkGoToNextSettings.LinkClicked += this.linkGoToNextSettings_LinkClicked;
            // 
            // cbAutoInsertUntilGotonext
            // 
            cbAutoInsertUntilGotonext.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbAutoInsertUntilGotonext.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            cbAutoInsertUntilGotonext.Location = new System.Drawing.Point(12, 68);
            cbAutoInsertUntilGotonext.Name = "cbAutoInsertUntilGotonext";
            cbAutoInsertUntilGotonext.Size = new System.Drawing.Size(480, 20);
            cbAutoInsertUntilGotonext.TabIndex = 2;
            cbAutoInsertUntilGotonext.Text = "Keep processing segments until one meets \"Go to next\" conditions";
            cbAutoInsertUntilGotonext.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbAutoInsertUntilGotonext.UseVisualStyleBackColor = true;
            // 
            // AutoLookupInsertForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(514, 457);
            Controls.Add(groupBox2);
            Controls.Add(groupAIOptions);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Controls.Add(btnHelp);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AutoLookupInsertForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Automatic lookup and insertion";
            KeyDown += this.AutoLookupInsertForm_KeyDown;
            ((System.ComponentModel.ISupportInitialize) numTMLimit).EndInit();
            ((System.ComponentModel.ISupportInitialize) numFragassLimit).EndInit();
            groupAIOptions.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.CheckBox cbAutoScan;
        private System.Windows.Forms.CheckBox cbAutoInsert;
        private System.Windows.Forms.CheckBox cbInsertFragAss;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numTMLimit;
        private System.Windows.Forms.NumericUpDown numFragassLimit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox cbCopySource;
        private System.Windows.Forms.GroupBox groupAIOptions;
        private Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
        private Utils.Gui.CommonControls.HorizontalLine horizontalLine2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbInsertMT;
        private System.Windows.Forms.Label label6;
        private Utils.Gui.CommonControls.HorizontalLine horizontalLine3;
        private System.Windows.Forms.CheckBox cbAutoInsertUntilGotonext;
        private Utils.Gui.CommonControls.LinkLabelEx linkGoToNextSettings;
        private System.Windows.Forms.CheckBox cbTMPluginLookup;
        private System.Windows.Forms.Label lab_CoverageSettingOverriden;
    }
}
