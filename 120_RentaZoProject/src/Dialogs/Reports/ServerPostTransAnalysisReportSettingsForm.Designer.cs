namespace RentaZo.Project.Dialogs.Reports
{
	partial class ServerPostTransAnalysisReportSettingsForm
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

		private void InitializeComponent()
		{
			this.tcMain = new System.Windows.Forms.TabControl();
			this.tpAnalysisOptions = new System.Windows.Forms.TabPage();
			this.postTransAnalysisReportSettingsControl = new RentaZo.Project.Dialogs.Reports.PostTransAnalysisReportSettingsControl();
			this.tpExport = new System.Windows.Forms.TabPage();
			this.rbCharacters = new System.Windows.Forms.RadioButton();
			this.rbWords = new System.Windows.Forms.RadioButton();
			this.rbSegments = new System.Windows.Forms.RadioButton();
			this.lblProgressBase = new System.Windows.Forms.Label();
			this.gbExportPathRules = new System.Windows.Forms.GroupBox();
			this.rbHtml = new System.Windows.Forms.RadioButton();
			this.rbCsv = new System.Windows.Forms.RadioButton();
			this.tpcExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
			this.chxSeparateFilePerUser = new System.Windows.Forms.CheckBox();
			this.chxExportToFile = new System.Windows.Forms.CheckBox();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.tcMain.SuspendLayout();
			this.tpAnalysisOptions.SuspendLayout();
			this.tpExport.SuspendLayout();
			this.gbExportPathRules.SuspendLayout();
			this.SuspendLayout();
			// 
			// tcMain
			// 
			this.tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tcMain.Controls.Add(this.tpAnalysisOptions);
			this.tcMain.Controls.Add(this.tpExport);
			this.tcMain.Location = new System.Drawing.Point(12, 12);
			this.tcMain.Name = "tcMain";
			this.tcMain.SelectedIndex = 0;
			this.tcMain.Size = new System.Drawing.Size(597, 426);
			this.tcMain.TabIndex = 0;
			// 
			// tpAnalysisOptions
			// 
			this.tpAnalysisOptions.Controls.Add(this.postTransAnalysisReportSettingsControl);
			this.tpAnalysisOptions.Location = new System.Drawing.Point(4, 22);
			this.tpAnalysisOptions.Name = "tpAnalysisOptions";
			this.tpAnalysisOptions.Padding = new System.Windows.Forms.Padding(3);
			this.tpAnalysisOptions.Size = new System.Drawing.Size(589, 400);
			this.tpAnalysisOptions.TabIndex = 0;
			this.tpAnalysisOptions.Text = "Analysis options";
			this.tpAnalysisOptions.UseVisualStyleBackColor = true;
			// 
			// postTransAnalysisReportSettingsControl
			// 
			this.postTransAnalysisReportSettingsControl.Location = new System.Drawing.Point(6, 0);
			this.postTransAnalysisReportSettingsControl.Name = "postTransAnalysisReportSettingsControl";
			this.postTransAnalysisReportSettingsControl.Size = new System.Drawing.Size(577, 257);
			this.postTransAnalysisReportSettingsControl.TabIndex = 0;
			// 
			// tpExport
			// 
			this.tpExport.Controls.Add(this.rbCharacters);
			this.tpExport.Controls.Add(this.rbWords);
			this.tpExport.Controls.Add(this.rbSegments);
			this.tpExport.Controls.Add(this.lblProgressBase);
			this.tpExport.Controls.Add(this.gbExportPathRules);
			this.tpExport.Controls.Add(this.chxSeparateFilePerUser);
			this.tpExport.Controls.Add(this.chxExportToFile);
			this.tpExport.Location = new System.Drawing.Point(4, 22);
			this.tpExport.Name = "tpExport";
			this.tpExport.Padding = new System.Windows.Forms.Padding(3);
			this.tpExport.Size = new System.Drawing.Size(589, 400);
			this.tpExport.TabIndex = 1;
			this.tpExport.Text = "Export analysis to file";
			this.tpExport.UseVisualStyleBackColor = true;
			// 
			// rbCharacters
			// 
			this.rbCharacters.AutoSize = true;
			this.rbCharacters.Location = new System.Drawing.Point(283, 71);
			this.rbCharacters.Name = "rbCharacters";
			this.rbCharacters.Size = new System.Drawing.Size(76, 17);
			this.rbCharacters.TabIndex = 6;
			this.rbCharacters.TabStop = true;
			this.rbCharacters.Text = "Characters";
			this.rbCharacters.UseVisualStyleBackColor = true;
			// 
			// rbWords
			// 
			this.rbWords.AutoSize = true;
			this.rbWords.Location = new System.Drawing.Point(148, 71);
			this.rbWords.Name = "rbWords";
			this.rbWords.Size = new System.Drawing.Size(56, 17);
			this.rbWords.TabIndex = 5;
			this.rbWords.TabStop = true;
			this.rbWords.Text = "Words";
			this.rbWords.UseVisualStyleBackColor = true;
			// 
			// rbSegments
			// 
			this.rbSegments.AutoSize = true;
			this.rbSegments.Location = new System.Drawing.Point(10, 71);
			this.rbSegments.Name = "rbSegments";
			this.rbSegments.Size = new System.Drawing.Size(72, 17);
			this.rbSegments.TabIndex = 4;
			this.rbSegments.TabStop = true;
			this.rbSegments.Text = "Segments";
			this.rbSegments.UseVisualStyleBackColor = true;
			// 
			// lblProgressBase
			// 
			this.lblProgressBase.AutoSize = true;
			this.lblProgressBase.Location = new System.Drawing.Point(7, 54);
			this.lblProgressBase.Name = "lblProgressBase";
			this.lblProgressBase.Size = new System.Drawing.Size(105, 13);
			this.lblProgressBase.TabIndex = 3;
			this.lblProgressBase.Text = "Base calculations on";
			// 
			// gbExportPathRules
			// 
			this.gbExportPathRules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbExportPathRules.Controls.Add(this.rbHtml);
			this.gbExportPathRules.Controls.Add(this.rbCsv);
			this.gbExportPathRules.Controls.Add(this.tpcExportPathRule);
			this.gbExportPathRules.Location = new System.Drawing.Point(7, 94);
			this.gbExportPathRules.MinimumSize = new System.Drawing.Size(576, 300);
			this.gbExportPathRules.Name = "gbExportPathRules";
			this.gbExportPathRules.Size = new System.Drawing.Size(576, 300);
			this.gbExportPathRules.TabIndex = 2;
			this.gbExportPathRules.TabStop = false;
			this.gbExportPathRules.Text = "Export path rules";
			// 
			// rbHtml
			// 
			this.rbHtml.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.rbHtml.AutoSize = true;
			this.rbHtml.Location = new System.Drawing.Point(288, 277);
			this.rbHtml.Name = "rbHtml";
			this.rbHtml.Size = new System.Drawing.Size(102, 17);
			this.rbHtml.TabIndex = 2;
			this.rbHtml.TabStop = true;
			this.rbHtml.Text = "Export as HTML";
			this.rbHtml.UseVisualStyleBackColor = true;
			this.rbHtml.CheckedChanged += new System.EventHandler(this.rbHtml_CheckedChanged);
			// 
			// rbCsv
			// 
			this.rbCsv.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.rbCsv.AutoSize = true;
			this.rbCsv.Location = new System.Drawing.Point(7, 277);
			this.rbCsv.Name = "rbCsv";
			this.rbCsv.Size = new System.Drawing.Size(93, 17);
			this.rbCsv.TabIndex = 1;
			this.rbCsv.TabStop = true;
			this.rbCsv.Text = "Export as CSV";
			this.rbCsv.UseVisualStyleBackColor = true;
			this.rbCsv.CheckedChanged += new System.EventHandler(this.rbCsv_CheckedChanged);
			// 
			// tpcExportPathRule
			// 
			this.tpcExportPathRule.AllowDirectorySeparatorCharacter = true;
			this.tpcExportPathRule.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tpcExportPathRule.Location = new System.Drawing.Point(7, 20);
			this.tpcExportPathRule.Name = "tpcExportPathRule";
			this.tpcExportPathRule.Size = new System.Drawing.Size(566, 251);
			this.tpcExportPathRule.TabIndex = 0;
			// 
			// chxSeparateFilePerUser
			// 
			this.chxSeparateFilePerUser.AutoSize = true;
			this.chxSeparateFilePerUser.Location = new System.Drawing.Point(7, 30);
			this.chxSeparateFilePerUser.Name = "chxSeparateFilePerUser";
			this.chxSeparateFilePerUser.Size = new System.Drawing.Size(191, 17);
			this.chxSeparateFilePerUser.TabIndex = 1;
			this.chxSeparateFilePerUser.Text = "Create a separate file for each user";
			this.chxSeparateFilePerUser.UseVisualStyleBackColor = true;
			this.chxSeparateFilePerUser.CheckedChanged += new System.EventHandler(this.chxSeparateFilePerUser_CheckedChanged);
			// 
			// chxExportToFile
			// 
			this.chxExportToFile.AutoSize = true;
			this.chxExportToFile.Location = new System.Drawing.Point(7, 7);
			this.chxExportToFile.Name = "chxExportToFile";
			this.chxExportToFile.Size = new System.Drawing.Size(114, 17);
			this.chxExportToFile.TabIndex = 0;
			this.chxExportToFile.Text = "Export report to file";
			this.chxExportToFile.UseVisualStyleBackColor = true;
			this.chxExportToFile.CheckedChanged += new System.EventHandler(this.chxExportToFile_CheckedChanged);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(529, 444);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 1;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(448, 444);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(367, 444);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// ServerPostTransAnalysisReportSettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(621, 479);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.tcMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ServerPostTransAnalysisReportSettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Automated post-translation analysis report settings";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ServerPostTransAnalysisReportSettingsForm_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ServerPostTransAnalysisReportSettingsForm_FormClosed);
			this.tcMain.ResumeLayout(false);
			this.tpAnalysisOptions.ResumeLayout(false);
			this.tpExport.ResumeLayout(false);
			this.tpExport.PerformLayout();
			this.gbExportPathRules.ResumeLayout(false);
			this.gbExportPathRules.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.TabControl tcMain;
		private System.Windows.Forms.TabPage tpAnalysisOptions;
		private System.Windows.Forms.TabPage tpExport;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private PostTransAnalysisReportSettingsControl postTransAnalysisReportSettingsControl;
		private System.Windows.Forms.CheckBox chxSeparateFilePerUser;
		private System.Windows.Forms.CheckBox chxExportToFile;
		private System.Windows.Forms.GroupBox gbExportPathRules;
		private RentaZo.Controls.TwoColumnPlaceholderControl tpcExportPathRule;
		private System.Windows.Forms.RadioButton rbHtml;
		private System.Windows.Forms.RadioButton rbCsv;
		private System.Windows.Forms.RadioButton rbWords;
		private System.Windows.Forms.RadioButton rbSegments;
		private System.Windows.Forms.Label lblProgressBase;
		private System.Windows.Forms.RadioButton rbCharacters;
	}
}
