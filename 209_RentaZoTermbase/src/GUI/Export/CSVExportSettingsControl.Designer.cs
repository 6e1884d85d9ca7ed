namespace RentaZo.Termbase.GUI.Export
{
	partial class CSVExportSettingsControl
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tlpCSVSettings = new System.Windows.Forms.TableLayoutPanel();
			this.lblEncoding = new System.Windows.Forms.Label();
			this.cmbEncoding = new System.Windows.Forms.ComboBox();
			this.lblDelimiter = new System.Windows.Forms.Label();
			this.radDelTab = new System.Windows.Forms.RadioButton();
			this.radDelComma = new System.Windows.Forms.RadioButton();
			this.radDelSemicolon = new System.Windows.Forms.RadioButton();
			this.radDelOther = new System.Windows.Forms.RadioButton();
			this.txtDelOther = new System.Windows.Forms.TextBox();
			this.chkWildcards = new System.Windows.Forms.CheckBox();
			this.chkHeader = new System.Windows.Forms.CheckBox();
			this.gbCSVSettings = new System.Windows.Forms.GroupBox();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.cellBasedExportSettingsControl = new RentaZo.Termbase.GUI.Export.CellBasedExportSettingsControl();
			this.tlpCSVSettings.SuspendLayout();
			this.gbCSVSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpCSVSettings
			// 
			this.tlpCSVSettings.ColumnCount = 7;
			this.tlpCSVSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpCSVSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpCSVSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpCSVSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpCSVSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpCSVSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpCSVSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpCSVSettings.Controls.Add(this.lblEncoding, 0, 0);
			this.tlpCSVSettings.Controls.Add(this.cmbEncoding, 1, 0);
			this.tlpCSVSettings.Controls.Add(this.lblDelimiter, 0, 1);
			this.tlpCSVSettings.Controls.Add(this.radDelTab, 1, 1);
			this.tlpCSVSettings.Controls.Add(this.radDelComma, 2, 1);
			this.tlpCSVSettings.Controls.Add(this.radDelSemicolon, 3, 1);
			this.tlpCSVSettings.Controls.Add(this.radDelOther, 4, 1);
			this.tlpCSVSettings.Controls.Add(this.txtDelOther, 5, 1);
			this.tlpCSVSettings.Controls.Add(this.chkWildcards, 6, 1);
			this.tlpCSVSettings.Controls.Add(this.chkHeader, 6, 0);
			this.tlpCSVSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpCSVSettings.Location = new System.Drawing.Point(3, 16);
			this.tlpCSVSettings.Name = "tlpCSVSettings";
			this.tlpCSVSettings.RowCount = 2;
			this.tlpCSVSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpCSVSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpCSVSettings.Size = new System.Drawing.Size(603, 61);
			this.tlpCSVSettings.TabIndex = 0;
			// 
			// lblEncoding
			// 
			this.lblEncoding.AutoSize = true;
			this.lblEncoding.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblEncoding.Location = new System.Drawing.Point(3, 0);
			this.lblEncoding.Name = "lblEncoding";
			this.lblEncoding.Size = new System.Drawing.Size(52, 30);
			this.lblEncoding.TabIndex = 3;
			this.lblEncoding.Text = "E&ncoding";
			this.lblEncoding.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbEncoding
			// 
			this.tlpCSVSettings.SetColumnSpan(this.cmbEncoding, 5);
			this.cmbEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEncoding.FormattingEnabled = true;
			this.cmbEncoding.Location = new System.Drawing.Point(86, 3);
			this.cmbEncoding.Margin = new System.Windows.Forms.Padding(28, 3, 3, 3);
			this.cmbEncoding.Name = "cmbEncoding";
			this.cmbEncoding.Size = new System.Drawing.Size(188, 21);
			this.cmbEncoding.TabIndex = 4;
			this.cmbEncoding.SelectedIndexChanged += new System.EventHandler(this.cmbEncoding_SelectedIndexChanged);
			// 
			// lblDelimiter
			// 
			this.lblDelimiter.AutoSize = true;
			this.lblDelimiter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblDelimiter.Location = new System.Drawing.Point(3, 30);
			this.lblDelimiter.Name = "lblDelimiter";
			this.lblDelimiter.Size = new System.Drawing.Size(52, 31);
			this.lblDelimiter.TabIndex = 6;
			this.lblDelimiter.Text = "&Delimiter";
			this.lblDelimiter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radDelTab
			// 
			this.radDelTab.AutoSize = true;
			this.radDelTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radDelTab.Location = new System.Drawing.Point(86, 33);
			this.radDelTab.Margin = new System.Windows.Forms.Padding(28, 3, 12, 3);
			this.radDelTab.Name = "radDelTab";
			this.radDelTab.Size = new System.Drawing.Size(44, 25);
			this.radDelTab.TabIndex = 7;
			this.radDelTab.Tag = '\t';
			this.radDelTab.Text = "&Tab";
			this.radDelTab.UseVisualStyleBackColor = true;
			this.radDelTab.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
			// 
			// radDelComma
			// 
			this.radDelComma.AutoSize = true;
			this.radDelComma.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radDelComma.Location = new System.Drawing.Point(145, 33);
			this.radDelComma.Margin = new System.Windows.Forms.Padding(3, 3, 12, 3);
			this.radDelComma.Name = "radDelComma";
			this.radDelComma.Size = new System.Drawing.Size(60, 25);
			this.radDelComma.TabIndex = 8;
			this.radDelComma.Tag = ',';
			this.radDelComma.Text = "Co&mma";
			this.radDelComma.UseVisualStyleBackColor = true;
			this.radDelComma.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
			// 
			// radDelSemicolon
			// 
			this.radDelSemicolon.AutoSize = true;
			this.radDelSemicolon.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radDelSemicolon.Location = new System.Drawing.Point(220, 33);
			this.radDelSemicolon.Margin = new System.Windows.Forms.Padding(3, 3, 12, 3);
			this.radDelSemicolon.Name = "radDelSemicolon";
			this.radDelSemicolon.Size = new System.Drawing.Size(74, 25);
			this.radDelSemicolon.TabIndex = 9;
			this.radDelSemicolon.Tag = ';';
			this.radDelSemicolon.Text = "&Semicolon";
			this.radDelSemicolon.UseVisualStyleBackColor = true;
			this.radDelSemicolon.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
			// 
			// radDelOther
			// 
			this.radDelOther.AutoSize = true;
			this.radDelOther.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radDelOther.Location = new System.Drawing.Point(309, 33);
			this.radDelOther.Margin = new System.Windows.Forms.Padding(3, 3, 12, 3);
			this.radDelOther.Name = "radDelOther";
			this.radDelOther.Size = new System.Drawing.Size(51, 25);
			this.radDelOther.TabIndex = 10;
			this.radDelOther.Text = "&Other";
			this.radDelOther.UseVisualStyleBackColor = true;
			this.radDelOther.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
			// 
			// txtDelOther
			// 
			this.txtDelOther.Location = new System.Drawing.Point(375, 33);
			this.txtDelOther.MaxLength = 1;
			this.txtDelOther.Name = "txtDelOther";
			this.txtDelOther.ReadOnly = true;
			this.txtDelOther.Size = new System.Drawing.Size(21, 20);
			this.txtDelOther.TabIndex = 11;
			this.txtDelOther.TextChanged += new System.EventHandler(this.txtDelOther_TextChanged);
			// 
			// chkWildcards
			// 
			this.chkWildcards.AutoSize = true;
			this.chkWildcards.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkWildcards.Checked = true;
			this.chkWildcards.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkWildcards.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chkWildcards.Location = new System.Drawing.Point(402, 33);
			this.chkWildcards.Name = "chkWildcards";
			this.chkWildcards.Size = new System.Drawing.Size(198, 25);
			this.chkWildcards.TabIndex = 15;
			this.chkWildcards.Text = "Export prefix wildcards";
			this.chkWildcards.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkWildcards.UseVisualStyleBackColor = true;
			this.chkWildcards.CheckedChanged += new System.EventHandler(this.chkWildcards_CheckedChanged);
			// 
			// chkHeader
			// 
			this.chkHeader.AutoSize = true;
			this.chkHeader.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkHeader.Checked = true;
			this.chkHeader.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkHeader.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chkHeader.Location = new System.Drawing.Point(402, 3);
			this.chkHeader.Name = "chkHeader";
			this.chkHeader.Size = new System.Drawing.Size(198, 24);
			this.chkHeader.TabIndex = 5;
			this.chkHeader.Text = "&Write field headers in first row";
			this.chkHeader.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkHeader.UseVisualStyleBackColor = true;
			this.chkHeader.CheckedChanged += new System.EventHandler(this.chkHeader_CheckedChanged);
			// 
			// gbCSVSettings
			// 
			this.gbCSVSettings.Controls.Add(this.tlpCSVSettings);
			this.gbCSVSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbCSVSettings.Location = new System.Drawing.Point(0, 0);
			this.gbCSVSettings.Name = "gbCSVSettings";
			this.gbCSVSettings.Size = new System.Drawing.Size(609, 80);
			this.gbCSVSettings.TabIndex = 0;
			this.gbCSVSettings.TabStop = false;
			this.gbCSVSettings.Text = "CSV settings";
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this.gbCSVSettings);
			this.splitContainer.Panel1MinSize = 80;
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.cellBasedExportSettingsControl);
			this.splitContainer.Panel2MinSize = 120;
			this.splitContainer.Size = new System.Drawing.Size(609, 394);
			this.splitContainer.SplitterDistance = 80;
			this.splitContainer.TabIndex = 2;
			// 
			// cellBasedExportSettingsControl
			// 
			this.cellBasedExportSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cellBasedExportSettingsControl.Location = new System.Drawing.Point(0, 0);
			this.cellBasedExportSettingsControl.Name = "cellBasedExportSettingsControl";
			this.cellBasedExportSettingsControl.Size = new System.Drawing.Size(609, 310);
			this.cellBasedExportSettingsControl.TabIndex = 16;
			// 
			// CSVExportSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer);
			this.Name = "CSVExportSettingsControl";
			this.Size = new System.Drawing.Size(609, 394);
			this.tlpCSVSettings.ResumeLayout(false);
			this.tlpCSVSettings.PerformLayout();
			this.gbCSVSettings.ResumeLayout(false);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tlpCSVSettings;
		private System.Windows.Forms.Label lblEncoding;
		private System.Windows.Forms.ComboBox cmbEncoding;
		private System.Windows.Forms.CheckBox chkHeader;
		private System.Windows.Forms.Label lblDelimiter;
		private System.Windows.Forms.RadioButton radDelTab;
		private System.Windows.Forms.RadioButton radDelComma;
		private System.Windows.Forms.RadioButton radDelSemicolon;
		private System.Windows.Forms.RadioButton radDelOther;
		private System.Windows.Forms.TextBox txtDelOther;
		private System.Windows.Forms.CheckBox chkWildcards;
		private System.Windows.Forms.GroupBox gbCSVSettings;
		private System.Windows.Forms.SplitContainer splitContainer;
		private CellBasedExportSettingsControl cellBasedExportSettingsControl;
	}
}
