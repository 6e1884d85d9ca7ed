namespace RentaZo.Termbase {
	partial class TBExportSettingsForm {
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.btnExport = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpFile = new System.Windows.Forms.GroupBox();
			this.tlpFile = new System.Windows.Forms.TableLayoutPanel();
			this.rbFormatXLSX = new System.Windows.Forms.RadioButton();
			this.rbFormatCSV = new System.Windows.Forms.RadioButton();
			this.rbFormatMT = new System.Windows.Forms.RadioButton();
			this.tlpFileSelector = new System.Windows.Forms.TableLayoutPanel();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.btnFile = new System.Windows.Forms.Button();
			this.chkIncludeImages = new System.Windows.Forms.CheckBox();
			this.lblIncludeImages = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.Button();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.exportSettingsPanel = new System.Windows.Forms.Panel();
			this.csvExportSettingsControl = new RentaZo.Termbase.GUI.Export.CSVExportSettingsControl();
			this.xlsxExportSettingsControl = new RentaZo.Termbase.GUI.Export.XLSXExportSettingsControl();
			this.grpFile.SuspendLayout();
			this.tlpFile.SuspendLayout();
			this.tlpFileSelector.SuspendLayout();
			this.tableLayoutPanel.SuspendLayout();
			this.exportSettingsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnExport
			// 
			this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExport.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnExport.Location = new System.Drawing.Point(318, 491);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(92, 23);
			this.btnExport.TabIndex = 3;
			this.btnExport.Text = "E&xport";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(416, 491);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(92, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// grpFile
			// 
			this.grpFile.AutoSize = true;
			this.grpFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel.SetColumnSpan(this.grpFile, 4);
			this.grpFile.Controls.Add(this.tlpFile);
			this.grpFile.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpFile.Location = new System.Drawing.Point(3, 3);
			this.grpFile.Name = "grpFile";
			this.grpFile.Size = new System.Drawing.Size(603, 129);
			this.grpFile.TabIndex = 0;
			this.grpFile.TabStop = false;
			this.grpFile.Text = "File";
			// 
			// tlpFile
			// 
			this.tlpFile.AutoSize = true;
			this.tlpFile.ColumnCount = 3;
			this.tlpFile.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
			this.tlpFile.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
			this.tlpFile.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
			this.tlpFile.Controls.Add(this.rbFormatXLSX, 1, 1);
			this.tlpFile.Controls.Add(this.rbFormatCSV, 0, 1);
			this.tlpFile.Controls.Add(this.rbFormatMT, 2, 1);
			this.tlpFile.Controls.Add(this.tlpFileSelector, 0, 0);
			this.tlpFile.Controls.Add(this.chkIncludeImages, 0, 2);
			this.tlpFile.Controls.Add(this.lblIncludeImages, 0, 3);
			this.tlpFile.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpFile.Location = new System.Drawing.Point(3, 16);
			this.tlpFile.Name = "tlpFile";
			this.tlpFile.RowCount = 3;
			this.tlpFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpFile.Size = new System.Drawing.Size(597, 110);
			this.tlpFile.TabIndex = 4;
			// 
			// rbFormatXLSX
			// 
			this.rbFormatXLSX.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rbFormatXLSX.Location = new System.Drawing.Point(201, 29);
			this.rbFormatXLSX.Name = "rbFormatXLSX";
			this.rbFormatXLSX.Size = new System.Drawing.Size(193, 24);
			this.rbFormatXLSX.TabIndex = 3;
			this.rbFormatXLSX.Text = "Export as X&LSX";
			this.rbFormatXLSX.UseVisualStyleBackColor = true;
			this.rbFormatXLSX.CheckedChanged += new System.EventHandler(this.rbFormatXLSX_CheckedChanged);
			// 
			// rbFormatCSV
			// 
			this.rbFormatCSV.Checked = true;
			this.rbFormatCSV.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rbFormatCSV.Location = new System.Drawing.Point(3, 29);
			this.rbFormatCSV.Name = "rbFormatCSV";
			this.rbFormatCSV.Size = new System.Drawing.Size(192, 24);
			this.rbFormatCSV.TabIndex = 2;
			this.rbFormatCSV.TabStop = true;
			this.rbFormatCSV.Text = "Export as CS&V";
			this.rbFormatCSV.UseVisualStyleBackColor = true;
			this.rbFormatCSV.CheckedChanged += new System.EventHandler(this.rbFormatCSV_CheckedChanged);
			// 
			// rbFormatMT
			// 
			this.rbFormatMT.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rbFormatMT.Location = new System.Drawing.Point(400, 29);
			this.rbFormatMT.Name = "rbFormatMT";
			this.rbFormatMT.Size = new System.Drawing.Size(194, 24);
			this.rbFormatMT.TabIndex = 4;
			this.rbFormatMT.Text = "Export as &MultiTerm XML";
			this.rbFormatMT.UseVisualStyleBackColor = true;
			this.rbFormatMT.CheckedChanged += new System.EventHandler(this.rbFormatMT_CheckedChanged);
			// 
			// tlpFileSelector
			// 
			this.tlpFileSelector.AutoSize = true;
			this.tlpFileSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpFileSelector.ColumnCount = 2;
			this.tlpFile.SetColumnSpan(this.tlpFileSelector, 3);
			this.tlpFileSelector.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpFileSelector.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpFileSelector.Controls.Add(this.txtFile, 0, 0);
			this.tlpFileSelector.Controls.Add(this.btnFile, 1, 0);
			this.tlpFileSelector.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpFileSelector.Location = new System.Drawing.Point(0, 0);
			this.tlpFileSelector.Margin = new System.Windows.Forms.Padding(0);
			this.tlpFileSelector.Name = "tlpFileSelector";
			this.tlpFileSelector.RowCount = 1;
			this.tlpFileSelector.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpFileSelector.Size = new System.Drawing.Size(597, 26);
			this.tlpFileSelector.TabIndex = 4;
			// 
			// txtFile
			// 
			this.txtFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtFile.Location = new System.Drawing.Point(3, 3);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(557, 20);
			this.txtFile.TabIndex = 0;
			// 
			// btnFile
			// 
			this.btnFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFile.Location = new System.Drawing.Point(566, 3);
			this.btnFile.Name = "btnFile";
			this.btnFile.Size = new System.Drawing.Size(28, 20);
			this.btnFile.TabIndex = 1;
			this.btnFile.Text = "...";
			this.btnFile.UseVisualStyleBackColor = true;
			this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// chkIncludeImages
			// 
			this.tlpFile.SetColumnSpan(this.chkIncludeImages, 3);
			this.chkIncludeImages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chkIncludeImages.Location = new System.Drawing.Point(3, 59);
			this.chkIncludeImages.Name = "chkIncludeImages";
			this.chkIncludeImages.Size = new System.Drawing.Size(591, 24);
			this.chkIncludeImages.TabIndex = 5;
			this.chkIncludeImages.Text = "Include images";
			this.chkIncludeImages.UseVisualStyleBackColor = true;
			this.chkIncludeImages.CheckedChanged += new System.EventHandler(this.chkIncludeImages_CheckedChanged);
			// 
			// lblIncludeImages
			// 
			this.tlpFile.SetColumnSpan(this.lblIncludeImages, 3);
			this.lblIncludeImages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblIncludeImages.Location = new System.Drawing.Point(3, 86);
			this.lblIncludeImages.Name = "lblIncludeImages";
			this.lblIncludeImages.Size = new System.Drawing.Size(591, 24);
			this.lblIncludeImages.TabIndex = 6;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(514, 491);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(92, 23);
			this.btnHelp.TabIndex = 5;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn1.DataPropertyName = "Title";
			this.dataGridViewTextBoxColumn1.HeaderText = "Field name";
			this.dataGridViewTextBoxColumn1.MinimumWidth = 200;
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn2.DataPropertyName = "ColumnHeader";
			this.dataGridViewTextBoxColumn2.HeaderText = "Header";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 4;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.btnHelp, 3, 2);
			this.tableLayoutPanel.Controls.Add(this.grpFile, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 2);
			this.tableLayoutPanel.Controls.Add(this.btnExport, 1, 2);
			this.tableLayoutPanel.Controls.Add(this.exportSettingsPanel, 0, 1);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 3;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.Size = new System.Drawing.Size(609, 517);
			this.tableLayoutPanel.TabIndex = 6;
			// 
			// exportSettingsPanel
			// 
			this.tableLayoutPanel.SetColumnSpan(this.exportSettingsPanel, 4);
			this.exportSettingsPanel.Controls.Add(this.csvExportSettingsControl);
			this.exportSettingsPanel.Controls.Add(this.xlsxExportSettingsControl);
			this.exportSettingsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.exportSettingsPanel.Location = new System.Drawing.Point(3, 138);
			this.exportSettingsPanel.Name = "exportSettingsPanel";
			this.exportSettingsPanel.Size = new System.Drawing.Size(603, 347);
			this.exportSettingsPanel.TabIndex = 6;
			// 
			// csvExportSettingsControl
			// 
			this.csvExportSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.csvExportSettingsControl.IncludeImages = false;
			this.csvExportSettingsControl.Location = new System.Drawing.Point(0, 0);
			this.csvExportSettingsControl.Name = "csvExportSettingsControl";
			this.csvExportSettingsControl.Size = new System.Drawing.Size(603, 347);
			this.csvExportSettingsControl.TabIndex = 7;
			// 
			// xlsxExportSettingsControl
			// 
			this.xlsxExportSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.xlsxExportSettingsControl.Location = new System.Drawing.Point(0, 0);
			this.xlsxExportSettingsControl.Name = "xlsxExportSettingsControl";
			this.xlsxExportSettingsControl.Size = new System.Drawing.Size(603, 347);
			this.xlsxExportSettingsControl.TabIndex = 8;
			this.xlsxExportSettingsControl.Visible = false;
			// 
			// TBExportSettingsForm
			// 
			this.AcceptButton = this.btnExport;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(609, 517);
			this.Controls.Add(this.tableLayoutPanel);
			this.DoubleBuffered = true;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TBExportSettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Term base export settings";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TBExportSettingsForm_KeyDown);
			this.grpFile.ResumeLayout(false);
			this.grpFile.PerformLayout();
			this.tlpFile.ResumeLayout(false);
			this.tlpFile.PerformLayout();
			this.tlpFileSelector.ResumeLayout(false);
			this.tlpFileSelector.PerformLayout();
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.exportSettingsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Button btnExport;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox grpFile;
		private System.Windows.Forms.Button btnFile;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.RadioButton rbFormatCSV;
		private System.Windows.Forms.RadioButton rbFormatMT;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel tlpFile;
		private System.Windows.Forms.TableLayoutPanel tlpFileSelector;
		private System.Windows.Forms.RadioButton rbFormatXLSX;
		private System.Windows.Forms.Panel exportSettingsPanel;
		private RentaZo.Termbase.GUI.Export.CSVExportSettingsControl csvExportSettingsControl;
		private RentaZo.Termbase.GUI.Export.XLSXExportSettingsControl xlsxExportSettingsControl;
		private System.Windows.Forms.CheckBox chkIncludeImages;
		private System.Windows.Forms.Label lblIncludeImages;
	}
}
