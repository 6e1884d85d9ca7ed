namespace RentaZo.DocConverters.PDFPlainText.Legacy {
	partial class PDFPlainTextConfiguratorConfig {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tbDocx;
		private System.Windows.Forms.TabPage tbGeneral;
		protected System.Windows.Forms.GroupBox gbSelectPdfImportType;
		private System.Windows.Forms.RadioButton rbImportThroughTransPDF;
		protected System.Windows.Forms.RadioButton rbImportAsDocx;
		protected System.Windows.Forms.RadioButton rbImportAsPlainText;
		protected System.Windows.Forms.GroupBox gbConversionType;
		protected System.Windows.Forms.RadioButton rbKeepFormatting;
		protected System.Windows.Forms.RadioButton rbTextFlowConversion;
		protected System.Windows.Forms.GroupBox gbConversionOptions;
		private System.Windows.Forms.TextBox tbProximity;
		private System.Windows.Forms.CheckBox cbBulletSigns;
		private System.Windows.Forms.CheckBox cbSetProximity;
		private System.Windows.Forms.Label lblNoFurtherOptions;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tbGeneral = new System.Windows.Forms.TabPage();
            this.lblNoFurtherOptions = new System.Windows.Forms.Label();
            this.gbConversionOptions = new System.Windows.Forms.GroupBox();
            this.tbProximity = new System.Windows.Forms.TextBox();
            this.cbBulletSigns = new System.Windows.Forms.CheckBox();
            this.cbSetProximity = new System.Windows.Forms.CheckBox();
            this.gbConversionType = new System.Windows.Forms.GroupBox();
            this.rbKeepFormatting = new System.Windows.Forms.RadioButton();
            this.rbTextFlowConversion = new System.Windows.Forms.RadioButton();
            this.gbSelectPdfImportType = new System.Windows.Forms.GroupBox();
            this.rbImportThroughTransPDF = new System.Windows.Forms.RadioButton();
            this.rbImportAsDocx = new System.Windows.Forms.RadioButton();
            this.rbImportAsPlainText = new System.Windows.Forms.RadioButton();
            this.tbDocx = new System.Windows.Forms.TabPage();
            this.tabControl1.SuspendLayout();
            this.tbGeneral.SuspendLayout();
            this.gbConversionOptions.SuspendLayout();
            this.gbConversionType.SuspendLayout();
            this.gbSelectPdfImportType.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tbGeneral);
            this.tabControl1.Controls.Add(this.tbDocx);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(504, 548);
            this.tabControl1.TabIndex = 0;
            // 
            // tbGeneral
            // 
            this.tbGeneral.Controls.Add(this.lblNoFurtherOptions);
            this.tbGeneral.Controls.Add(this.gbConversionOptions);
            this.tbGeneral.Controls.Add(this.gbConversionType);
            this.tbGeneral.Controls.Add(this.gbSelectPdfImportType);
            this.tbGeneral.Location = new System.Drawing.Point(4, 22);
            this.tbGeneral.Name = "tbGeneral";
            this.tbGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tbGeneral.Size = new System.Drawing.Size(496, 522);
            this.tbGeneral.TabIndex = 0;
            this.tbGeneral.Text = "General";
            this.tbGeneral.UseVisualStyleBackColor = true;
            // 
            // lblNoFurtherOptions
            // 
            this.lblNoFurtherOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoFurtherOptions.Location = new System.Drawing.Point(2, 267);
            this.lblNoFurtherOptions.Name = "lblNoFurtherOptions";
            this.lblNoFurtherOptions.Size = new System.Drawing.Size(494, 40);
            this.lblNoFurtherOptions.TabIndex = 3;
            this.lblNoFurtherOptions.Text = "Plain text conversion has no further options.";
            this.lblNoFurtherOptions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gbConversionOptions
            // 
            this.gbConversionOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConversionOptions.Controls.Add(this.tbProximity);
            this.gbConversionOptions.Controls.Add(this.cbBulletSigns);
            this.gbConversionOptions.Controls.Add(this.cbSetProximity);
            this.gbConversionOptions.Location = new System.Drawing.Point(2, 176);
            this.gbConversionOptions.Name = "gbConversionOptions";
            this.gbConversionOptions.Size = new System.Drawing.Size(493, 88);
            this.gbConversionOptions.TabIndex = 2;
            this.gbConversionOptions.TabStop = false;
            this.gbConversionOptions.Text = "Conversion options";
            // 
            // tbProximity
            // 
            this.tbProximity.Location = new System.Drawing.Point(32, 40);
            this.tbProximity.Name = "tbProximity";
            this.tbProximity.Size = new System.Drawing.Size(68, 20);
            this.tbProximity.TabIndex = 1;
            this.tbProximity.TextChanged += new System.EventHandler(this.tbProximity_TextChanged);
            this.tbProximity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbProximity_KeyPress);
            // 
            // cbBulletSigns
            // 
            this.cbBulletSigns.Location = new System.Drawing.Point(8, 64);
            this.cbBulletSigns.Name = "cbBulletSigns";
            this.cbBulletSigns.Size = new System.Drawing.Size(472, 20);
            this.cbBulletSigns.TabIndex = 2;
            this.cbBulletSigns.Text = "Recognize &bullet point symbols";
            this.cbBulletSigns.UseVisualStyleBackColor = true;
            this.cbBulletSigns.CheckedChanged += new System.EventHandler(this.cbBulletSigns_CheckedChanged);
            // 
            // cbSetProximity
            // 
            this.cbSetProximity.Location = new System.Drawing.Point(8, 20);
            this.cbSetProximity.Name = "cbSetProximity";
            this.cbSetProximity.Size = new System.Drawing.Size(472, 24);
            this.cbSetProximity.TabIndex = 0;
            this.cbSetProximity.Text = "Specify relative horizontal pr&oximity (between 0 and 1)";
            this.cbSetProximity.UseVisualStyleBackColor = true;
            this.cbSetProximity.CheckedChanged += new System.EventHandler(this.cbSetProximity_CheckedChanged);
            // 
            // gbConversionType
            // 
            this.gbConversionType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConversionType.Controls.Add(this.rbKeepFormatting);
            this.gbConversionType.Controls.Add(this.rbTextFlowConversion);
            this.gbConversionType.Location = new System.Drawing.Point(2, 106);
            this.gbConversionType.Name = "gbConversionType";
            this.gbConversionType.Size = new System.Drawing.Size(493, 68);
            this.gbConversionType.TabIndex = 1;
            this.gbConversionType.TabStop = false;
            this.gbConversionType.Text = "Conversion mode";
            // 
            // rbKeepFormatting
            // 
            this.rbKeepFormatting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbKeepFormatting.Location = new System.Drawing.Point(8, 40);
            this.rbKeepFormatting.Name = "rbKeepFormatting";
            this.rbKeepFormatting.Size = new System.Drawing.Size(477, 24);
            this.rbKeepFormatting.TabIndex = 1;
            this.rbKeepFormatting.TabStop = true;
            this.rbKeepFormatting.Text = "&Attempt to keep formatting (some text may be lost)";
            this.rbKeepFormatting.UseVisualStyleBackColor = true;
            // 
            // rbTextFlowConversion
            // 
            this.rbTextFlowConversion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbTextFlowConversion.Location = new System.Drawing.Point(8, 16);
            this.rbTextFlowConversion.Name = "rbTextFlowConversion";
            this.rbTextFlowConversion.Size = new System.Drawing.Size(477, 24);
            this.rbTextFlowConversion.TabIndex = 0;
            this.rbTextFlowConversion.TabStop = true;
            this.rbTextFlowConversion.Text = "Text &flow conversion (might slightly change formatting)";
            this.rbTextFlowConversion.UseVisualStyleBackColor = true;
            this.rbTextFlowConversion.CheckedChanged += new System.EventHandler(this.rbTextFlowConversion_CheckedChanged);
            // 
            // gbSelectPdfImportType
            // 
            this.gbSelectPdfImportType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSelectPdfImportType.Controls.Add(this.rbImportThroughTransPDF);
            this.gbSelectPdfImportType.Controls.Add(this.rbImportAsDocx);
            this.gbSelectPdfImportType.Controls.Add(this.rbImportAsPlainText);
            this.gbSelectPdfImportType.Location = new System.Drawing.Point(2, 3);
            this.gbSelectPdfImportType.Name = "gbSelectPdfImportType";
            this.gbSelectPdfImportType.Size = new System.Drawing.Size(493, 97);
            this.gbSelectPdfImportType.TabIndex = 0;
            this.gbSelectPdfImportType.TabStop = false;
            this.gbSelectPdfImportType.Text = "PDF conversion";
            // 
            // rbImportThroughTransPDF
            // 
            this.rbImportThroughTransPDF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbImportThroughTransPDF.Location = new System.Drawing.Point(8, 19);
            this.rbImportThroughTransPDF.Name = "rbImportThroughTransPDF";
            this.rbImportThroughTransPDF.Size = new System.Drawing.Size(461, 24);
            this.rbImportThroughTransPDF.TabIndex = 0;
            this.rbImportThroughTransPDF.TabStop = true;
            this.rbImportThroughTransPDF.Text = "Import through &TransPDF";
            this.rbImportThroughTransPDF.UseVisualStyleBackColor = true;
            this.rbImportThroughTransPDF.CheckedChanged += new System.EventHandler(this.rbImportThroughTransPDF_CheckedChanged);
            // 
            // rbImportAsDocx
            // 
            this.rbImportAsDocx.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbImportAsDocx.Location = new System.Drawing.Point(8, 67);
            this.rbImportAsDocx.Name = "rbImportAsDocx";
            this.rbImportAsDocx.Size = new System.Drawing.Size(461, 24);
            this.rbImportAsDocx.TabIndex = 2;
            this.rbImportAsDocx.TabStop = true;
            this.rbImportAsDocx.Text = "Import by converting to DOC&X";
            this.rbImportAsDocx.UseVisualStyleBackColor = true;
            this.rbImportAsDocx.CheckedChanged += new System.EventHandler(this.rbImportAsDocx_CheckedChanged);
            // 
            // rbImportAsPlainText
            // 
            this.rbImportAsPlainText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbImportAsPlainText.Location = new System.Drawing.Point(8, 43);
            this.rbImportAsPlainText.Name = "rbImportAsPlainText";
            this.rbImportAsPlainText.Size = new System.Drawing.Size(461, 24);
            this.rbImportAsPlainText.TabIndex = 1;
            this.rbImportAsPlainText.TabStop = true;
            this.rbImportAsPlainText.Text = "Import by converting to &Plain Text";
            this.rbImportAsPlainText.UseVisualStyleBackColor = true;
            this.rbImportAsPlainText.CheckedChanged += new System.EventHandler(this.rbImportAsPlainText_CheckedChanged);
            // 
            // tbDocx
            // 
            this.tbDocx.Location = new System.Drawing.Point(4, 22);
            this.tbDocx.Name = "tbDocx";
            this.tbDocx.Padding = new System.Windows.Forms.Padding(3);
            this.tbDocx.Size = new System.Drawing.Size(496, 522);
            this.tbDocx.TabIndex = 1;
            this.tbDocx.Text = "DOCX options";
            this.tbDocx.UseVisualStyleBackColor = true;
            // 
            // PDFPlainTextConfiguratorConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.MinimumSize = new System.Drawing.Size(504, 548);
            this.Name = "PDFPlainTextConfiguratorConfig";
            this.Size = new System.Drawing.Size(504, 548);
            this.tabControl1.ResumeLayout(false);
            this.tbGeneral.ResumeLayout(false);
            this.gbConversionOptions.ResumeLayout(false);
            this.gbConversionOptions.PerformLayout();
            this.gbConversionType.ResumeLayout(false);
            this.gbSelectPdfImportType.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
