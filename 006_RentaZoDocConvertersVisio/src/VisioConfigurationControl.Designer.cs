using System;
namespace RentaZo.DocConverters.Visio {
	partial class VisioConfigurationControl {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.gbLayerImport = new System.Windows.Forms.GroupBox();
			this.cbImpNonPrint = new System.Windows.Forms.CheckBox();
			this.cbImpHidden = new System.Windows.Forms.CheckBox();
			this.cbImpLocked = new System.Windows.Forms.CheckBox();
			this.gbBreakHandling = new System.Windows.Forms.GroupBox();
			this.gbLineBreak = new System.Windows.Forms.GroupBox();
			this.rbConvertLB = new System.Windows.Forms.RadioButton();
			this.rbConvertBreakLB = new System.Windows.Forms.RadioButton();
			this.rbIgnoreLB = new System.Windows.Forms.RadioButton();
			this.gbParagraphBreak = new System.Windows.Forms.GroupBox();
			this.rbConvert = new System.Windows.Forms.RadioButton();
			this.rbConvertBreak = new System.Windows.Forms.RadioButton();
			this.rbBreak = new System.Windows.Forms.RadioButton();
			this.gbScreenTipOptions = new System.Windows.Forms.GroupBox();
			this.cmbScreenTipCommentLevel = new System.Windows.Forms.ComboBox();
			this.lblScreenTipLevel = new System.Windows.Forms.Label();
			this.rbImportScreenTipAsRenraTorments = new System.Windows.Forms.RadioButton();
			this.rbImportScreenTipAsText = new System.Windows.Forms.RadioButton();
			this.rbDoNotImportScreenTip = new System.Windows.Forms.RadioButton();
			this.gbComments = new System.Windows.Forms.GroupBox();
			this.cmbCommentLevel = new System.Windows.Forms.ComboBox();
			this.lblCommentLevel = new System.Windows.Forms.Label();
			this.rbDoNotImport = new System.Windows.Forms.RadioButton();
			this.rbAsTranslatableContent = new System.Windows.Forms.RadioButton();
			this.rbAsRenraTorment = new System.Windows.Forms.RadioButton();
			this.gbLayerImport.SuspendLayout();
			this.gbBreakHandling.SuspendLayout();
			this.gbLineBreak.SuspendLayout();
			this.gbParagraphBreak.SuspendLayout();
			this.gbScreenTipOptions.SuspendLayout();
			this.gbComments.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbLayerImport
			// 
			this.gbLayerImport.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbLayerImport.Controls.Add(this.cbImpNonPrint);
			this.gbLayerImport.Controls.Add(this.cbImpHidden);
			this.gbLayerImport.Controls.Add(this.cbImpLocked);
			this.gbLayerImport.Location = new System.Drawing.Point(4, 4);
			this.gbLayerImport.Name = "gbLayerImport";
			this.gbLayerImport.Size = new System.Drawing.Size(491, 83);
			this.gbLayerImport.TabIndex = 0;
			this.gbLayerImport.TabStop = false;
			this.gbLayerImport.Text = "Layers";
			// 
			// cbImpNonPrint
			// 
			this.cbImpNonPrint.Location = new System.Drawing.Point(8, 60);
			this.cbImpNonPrint.Name = "cbImpNonPrint";
			this.cbImpNonPrint.Size = new System.Drawing.Size(477, 20);
			this.cbImpNonPrint.TabIndex = 3;
			this.cbImpNonPrint.Text = "Import non-printable layers";
			this.cbImpNonPrint.UseVisualStyleBackColor = true;
			this.cbImpNonPrint.CheckedChanged += new System.EventHandler(this.cbImpNonPrint_CheckedChanged);
			// 
			// cbImpHidden
			// 
			this.cbImpHidden.Location = new System.Drawing.Point(8, 40);
			this.cbImpHidden.Name = "cbImpHidden";
			this.cbImpHidden.Size = new System.Drawing.Size(477, 20);
			this.cbImpHidden.TabIndex = 2;
			this.cbImpHidden.Text = "Import invisible layers";
			this.cbImpHidden.UseVisualStyleBackColor = true;
			this.cbImpHidden.CheckedChanged += new System.EventHandler(this.cbImpHidden_CheckedChanged);
			// 
			// cbImpLocked
			// 
			this.cbImpLocked.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbImpLocked.Location = new System.Drawing.Point(8, 20);
			this.cbImpLocked.Name = "cbImpLocked";
			this.cbImpLocked.Size = new System.Drawing.Size(477, 20);
			this.cbImpLocked.TabIndex = 1;
			this.cbImpLocked.Text = "Import locked layers";
			this.cbImpLocked.UseVisualStyleBackColor = true;
			this.cbImpLocked.CheckedChanged += new System.EventHandler(this.cbImpLocked_CheckedChanged);
			// 
			// gbBreakHandling
			// 
			this.gbBreakHandling.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbBreakHandling.Controls.Add(this.gbLineBreak);
			this.gbBreakHandling.Controls.Add(this.gbParagraphBreak);
			this.gbBreakHandling.Location = new System.Drawing.Point(4, 93);
			this.gbBreakHandling.Name = "gbBreakHandling";
			this.gbBreakHandling.Size = new System.Drawing.Size(491, 197);
			this.gbBreakHandling.TabIndex = 1;
			this.gbBreakHandling.TabStop = false;
			this.gbBreakHandling.Text = "Break handling";
			// 
			// gbLineBreak
			// 
			this.gbLineBreak.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbLineBreak.Controls.Add(this.rbConvertLB);
			this.gbLineBreak.Controls.Add(this.rbConvertBreakLB);
			this.gbLineBreak.Controls.Add(this.rbIgnoreLB);
			this.gbLineBreak.Location = new System.Drawing.Point(8, 109);
			this.gbLineBreak.Name = "gbLineBreak";
			this.gbLineBreak.Size = new System.Drawing.Size(477, 84);
			this.gbLineBreak.TabIndex = 1;
			this.gbLineBreak.TabStop = false;
			this.gbLineBreak.Text = "Line breaks (Shift+Enter)";
			// 
			// rbConvertLB
			// 
			this.rbConvertLB.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbConvertLB.Location = new System.Drawing.Point(6, 60);
			this.rbConvertLB.Name = "rbConvertLB";
			this.rbConvertLB.Size = new System.Drawing.Size(465, 20);
			this.rbConvertLB.TabIndex = 2;
			this.rbConvertLB.TabStop = true;
			this.rbConvertLB.Text = "Convert to inline tag";
			this.rbConvertLB.UseVisualStyleBackColor = true;
			this.rbConvertLB.CheckedChanged += new System.EventHandler(this.rbConvertLB_CheckedChanged);
			// 
			// rbConvertBreakLB
			// 
			this.rbConvertBreakLB.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbConvertBreakLB.Location = new System.Drawing.Point(6, 40);
			this.rbConvertBreakLB.Name = "rbConvertBreakLB";
			this.rbConvertBreakLB.Size = new System.Drawing.Size(465, 20);
			this.rbConvertBreakLB.TabIndex = 1;
			this.rbConvertBreakLB.TabStop = true;
			this.rbConvertBreakLB.Text = "Convert to inline tag and break segment at newline";
			this.rbConvertBreakLB.UseVisualStyleBackColor = true;
			this.rbConvertBreakLB.CheckedChanged += new System.EventHandler(this.rbConvertBreakLB_CheckedChanged);
			// 
			// rbIgnoreLB
			// 
			this.rbIgnoreLB.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbIgnoreLB.Location = new System.Drawing.Point(6, 20);
			this.rbIgnoreLB.Name = "rbIgnoreLB";
			this.rbIgnoreLB.Size = new System.Drawing.Size(465, 20);
			this.rbIgnoreLB.TabIndex = 0;
			this.rbIgnoreLB.TabStop = true;
			this.rbIgnoreLB.Text = "Ignore";
			this.rbIgnoreLB.UseVisualStyleBackColor = true;
			this.rbIgnoreLB.CheckedChanged += new System.EventHandler(this.rbIgnoreLB_CheckedChanged);
			// 
			// gbParagraphBreak
			// 
			this.gbParagraphBreak.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbParagraphBreak.Controls.Add(this.rbConvert);
			this.gbParagraphBreak.Controls.Add(this.rbConvertBreak);
			this.gbParagraphBreak.Controls.Add(this.rbBreak);
			this.gbParagraphBreak.Location = new System.Drawing.Point(8, 19);
			this.gbParagraphBreak.Name = "gbParagraphBreak";
			this.gbParagraphBreak.Size = new System.Drawing.Size(477, 84);
			this.gbParagraphBreak.TabIndex = 0;
			this.gbParagraphBreak.TabStop = false;
			this.gbParagraphBreak.Text = "Paragraphs (Enter)";
			// 
			// rbConvert
			// 
			this.rbConvert.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbConvert.Location = new System.Drawing.Point(6, 60);
			this.rbConvert.Name = "rbConvert";
			this.rbConvert.Size = new System.Drawing.Size(465, 20);
			this.rbConvert.TabIndex = 2;
			this.rbConvert.TabStop = true;
			this.rbConvert.Text = "Convert to inline tag";
			this.rbConvert.UseVisualStyleBackColor = true;
			this.rbConvert.CheckedChanged += new System.EventHandler(this.rbConvert_CheckedChanged);
			// 
			// rbConvertBreak
			// 
			this.rbConvertBreak.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbConvertBreak.Location = new System.Drawing.Point(6, 40);
			this.rbConvertBreak.Name = "rbConvertBreak";
			this.rbConvertBreak.Size = new System.Drawing.Size(465, 20);
			this.rbConvertBreak.TabIndex = 1;
			this.rbConvertBreak.TabStop = true;
			this.rbConvertBreak.Text = "Convert to inline tag and break segment at newline";
			this.rbConvertBreak.UseVisualStyleBackColor = true;
			this.rbConvertBreak.CheckedChanged += new System.EventHandler(this.rbConvertBreak_CheckedChanged);
			// 
			// rbBreak
			// 
			this.rbBreak.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbBreak.Location = new System.Drawing.Point(6, 20);
			this.rbBreak.Name = "rbBreak";
			this.rbBreak.Size = new System.Drawing.Size(465, 20);
			this.rbBreak.TabIndex = 0;
			this.rbBreak.TabStop = true;
			this.rbBreak.Text = "Break segment at newline";
			this.rbBreak.UseVisualStyleBackColor = true;
			this.rbBreak.CheckedChanged += new System.EventHandler(this.rbBreak_CheckedChanged);
			// 
			// gbScreenTipOptions
			// 
			this.gbScreenTipOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbScreenTipOptions.Controls.Add(this.cmbScreenTipCommentLevel);
			this.gbScreenTipOptions.Controls.Add(this.lblScreenTipLevel);
			this.gbScreenTipOptions.Controls.Add(this.rbImportScreenTipAsRenraTorments);
			this.gbScreenTipOptions.Controls.Add(this.rbImportScreenTipAsText);
			this.gbScreenTipOptions.Controls.Add(this.rbDoNotImportScreenTip);
			this.gbScreenTipOptions.Location = new System.Drawing.Point(4, 296);
			this.gbScreenTipOptions.Name = "gbScreenTipOptions";
			this.gbScreenTipOptions.Size = new System.Drawing.Size(488, 86);
			this.gbScreenTipOptions.TabIndex = 2;
			this.gbScreenTipOptions.TabStop = false;
			this.gbScreenTipOptions.Text = "ScreenTips";
			// 
			// cmbScreenTipCommentLevel
			// 
			this.cmbScreenTipCommentLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbScreenTipCommentLevel.FormattingEnabled = true;
			this.cmbScreenTipCommentLevel.Location = new System.Drawing.Point(341, 57);
			this.cmbScreenTipCommentLevel.Name = "cmbScreenTipCommentLevel";
			this.cmbScreenTipCommentLevel.Size = new System.Drawing.Size(141, 21);
			this.cmbScreenTipCommentLevel.TabIndex = 4;
			this.cmbScreenTipCommentLevel.SelectedIndexChanged += new System.EventHandler(this.cmbScreenTipCommentLevel_SelectedIndexChanged);
			// 
			// lblScreenTipLevel
			// 
			this.lblScreenTipLevel.Location = new System.Drawing.Point(250, 60);
			this.lblScreenTipLevel.Name = "lblScreenTipLevel";
			this.lblScreenTipLevel.Size = new System.Drawing.Size(85, 20);
			this.lblScreenTipLevel.TabIndex = 3;
			this.lblScreenTipLevel.Text = "Category";
			// 
			// rbImportScreenTipAsRenraTorments
			// 
			this.rbImportScreenTipAsRenraTorments.Location = new System.Drawing.Point(8, 56);
			this.rbImportScreenTipAsRenraTorments.Name = "rbImportScreenTipAsRenraTorments";
			this.rbImportScreenTipAsRenraTorments.Size = new System.Drawing.Size(232, 20);
			this.rbImportScreenTipAsRenraTorments.TabIndex = 2;
			this.rbImportScreenTipAsRenraTorments.TabStop = true;
			this.rbImportScreenTipAsRenraTorments.Text = "Import as rentaZo comments";
			this.rbImportScreenTipAsRenraTorments.UseVisualStyleBackColor = true;
			this.rbImportScreenTipAsRenraTorments.CheckedChanged += new System.EventHandler(this.rbImportScreenTipAsRenraTorments_CheckedChanged);
			// 
			// rbImportScreenTipAsText
			// 
			this.rbImportScreenTipAsText.Location = new System.Drawing.Point(8, 36);
			this.rbImportScreenTipAsText.Name = "rbImportScreenTipAsText";
			this.rbImportScreenTipAsText.Size = new System.Drawing.Size(232, 20);
			this.rbImportScreenTipAsText.TabIndex = 1;
			this.rbImportScreenTipAsText.TabStop = true;
			this.rbImportScreenTipAsText.Text = "Import as translatable content";
			this.rbImportScreenTipAsText.UseVisualStyleBackColor = true;
			this.rbImportScreenTipAsText.CheckedChanged += new System.EventHandler(this.rbImportScreenTipAsText_CheckedChanged);
			// 
			// rbDoNotImportScreenTip
			// 
			this.rbDoNotImportScreenTip.Location = new System.Drawing.Point(8, 16);
			this.rbDoNotImportScreenTip.Name = "rbDoNotImportScreenTip";
			this.rbDoNotImportScreenTip.Size = new System.Drawing.Size(232, 20);
			this.rbDoNotImportScreenTip.TabIndex = 0;
			this.rbDoNotImportScreenTip.TabStop = true;
			this.rbDoNotImportScreenTip.Text = "Do not import";
			this.rbDoNotImportScreenTip.UseVisualStyleBackColor = true;
			this.rbDoNotImportScreenTip.CheckedChanged += new System.EventHandler(this.rbDoNotImportScreenTip_CheckedChanged);
			// 
			// gbComments
			// 
			this.gbComments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbComments.Controls.Add(this.cmbCommentLevel);
			this.gbComments.Controls.Add(this.lblCommentLevel);
			this.gbComments.Controls.Add(this.rbDoNotImport);
			this.gbComments.Controls.Add(this.rbAsTranslatableContent);
			this.gbComments.Controls.Add(this.rbAsRenraTorment);
			this.gbComments.Location = new System.Drawing.Point(4, 388);
			this.gbComments.Name = "gbComments";
			this.gbComments.Size = new System.Drawing.Size(491, 109);
			this.gbComments.TabIndex = 2;
			this.gbComments.TabStop = false;
			this.gbComments.Text = "Comments";
			// 
			// cmbCommentLevel
			// 
			this.cmbCommentLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCommentLevel.FormattingEnabled = true;
			this.cmbCommentLevel.Location = new System.Drawing.Point(344, 74);
			this.cmbCommentLevel.Name = "cmbCommentLevel";
			this.cmbCommentLevel.Size = new System.Drawing.Size(141, 21);
			this.cmbCommentLevel.TabIndex = 4;
			this.cmbCommentLevel.SelectedIndexChanged += new System.EventHandler(this.cmbCommentLevel_SelectedIndexChanged);
			// 
			// lblCommentLevel
			// 
			this.lblCommentLevel.Location = new System.Drawing.Point(250, 77);
			this.lblCommentLevel.Name = "lblCommentLevel";
			this.lblCommentLevel.Size = new System.Drawing.Size(88, 20);
			this.lblCommentLevel.TabIndex = 3;
			this.lblCommentLevel.Text = "Categor&y";
			// 
			// rbDoNotImport
			// 
			this.rbDoNotImport.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbDoNotImport.Location = new System.Drawing.Point(8, 19);
			this.rbDoNotImport.Name = "rbDoNotImport";
			this.rbDoNotImport.Size = new System.Drawing.Size(479, 24);
			this.rbDoNotImport.TabIndex = 0;
			this.rbDoNotImport.TabStop = true;
			this.rbDoNotImport.Text = "Do not import";
			this.rbDoNotImport.UseVisualStyleBackColor = true;
			this.rbDoNotImport.CheckedChanged += new System.EventHandler(this.rbDoNotImport_CheckedChanged);
			// 
			// rbAsTranslatableContent
			// 
			this.rbAsTranslatableContent.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbAsTranslatableContent.Location = new System.Drawing.Point(8, 44);
			this.rbAsTranslatableContent.Name = "rbAsTranslatableContent";
			this.rbAsTranslatableContent.Size = new System.Drawing.Size(479, 24);
			this.rbAsTranslatableContent.TabIndex = 1;
			this.rbAsTranslatableContent.TabStop = true;
			this.rbAsTranslatableContent.Text = "Import as translatable content";
			this.rbAsTranslatableContent.UseVisualStyleBackColor = true;
			this.rbAsTranslatableContent.CheckedChanged += new System.EventHandler(this.rbAsTranslatableContent_CheckedChanged);
			// 
			// rbAsRenraTorment
			// 
			this.rbAsRenraTorment.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbAsRenraTorment.Location = new System.Drawing.Point(8, 70);
			this.rbAsRenraTorment.Name = "rbAsRenraTorment";
			this.rbAsRenraTorment.Size = new System.Drawing.Size(479, 24);
			this.rbAsRenraTorment.TabIndex = 2;
			this.rbAsRenraTorment.TabStop = true;
			this.rbAsRenraTorment.Text = "Import as rentaZo comments";
			this.rbAsRenraTorment.UseVisualStyleBackColor = true;
			this.rbAsRenraTorment.CheckedChanged += new System.EventHandler(this.rbAsRenraTorment_CheckedChanged);
			// 
			// VisioConfigurationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbScreenTipOptions);
			this.Controls.Add(this.gbComments);
			this.Controls.Add(this.gbBreakHandling);
			this.Controls.Add(this.gbLayerImport);
			this.Name = "VisioConfigurationControl";
			this.Size = new System.Drawing.Size(498, 607);
			this.gbLayerImport.ResumeLayout(false);
			this.gbBreakHandling.ResumeLayout(false);
			this.gbLineBreak.ResumeLayout(false);
			this.gbParagraphBreak.ResumeLayout(false);
			this.gbScreenTipOptions.ResumeLayout(false);
			this.gbComments.ResumeLayout(false);
			this.ResumeLayout(false);
		}
#endregion

		private System.Windows.Forms.GroupBox gbLayerImport;
		private System.Windows.Forms.CheckBox cbImpNonPrint;
		private System.Windows.Forms.CheckBox cbImpHidden;
		private System.Windows.Forms.CheckBox cbImpLocked;
		private System.Windows.Forms.GroupBox gbBreakHandling;
		private System.Windows.Forms.GroupBox gbLineBreak;
		private System.Windows.Forms.RadioButton rbConvertLB;
		private System.Windows.Forms.RadioButton rbConvertBreakLB;
		private System.Windows.Forms.RadioButton rbIgnoreLB;
		private System.Windows.Forms.GroupBox gbParagraphBreak;
		private System.Windows.Forms.RadioButton rbConvert;
		private System.Windows.Forms.RadioButton rbConvertBreak;
		private System.Windows.Forms.RadioButton rbBreak;
		private System.Windows.Forms.GroupBox gbScreenTipOptions;
		private System.Windows.Forms.ComboBox cmbScreenTipCommentLevel;
		private System.Windows.Forms.Label lblScreenTipLevel;
		private System.Windows.Forms.RadioButton rbImportScreenTipAsRenraTorments;
		private System.Windows.Forms.RadioButton rbImportScreenTipAsText;
		private System.Windows.Forms.RadioButton rbDoNotImportScreenTip;
		private System.Windows.Forms.GroupBox gbComments;
		private System.Windows.Forms.RadioButton rbDoNotImport;
		private System.Windows.Forms.RadioButton rbAsTranslatableContent;
		private System.Windows.Forms.RadioButton rbAsRenraTorment;
		private System.Windows.Forms.ComboBox cmbCommentLevel;
		private System.Windows.Forms.Label lblCommentLevel;
	}
}
