namespace RentaZo.DocConverters.TMXFilter.UI
{
	partial class TMXConfigControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		/// true if managed resources should be disposed; otherwise, false.
		/// </param>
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tpLanguages = new System.Windows.Forms.TabPage();
            this.gbManualLanguageMapping = new System.Windows.Forms.GroupBox();
            this.dgvLanguageMapping = new System.Windows.Forms.DataGridView();
            this.colNeededLanguage = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colTMXCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRentaZoLanguage = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.btnPopulateLanguages = new System.Windows.Forms.Button();
            this.gbLanguages = new System.Windows.Forms.GroupBox();
            this.rbLanguagesAll = new System.Windows.Forms.RadioButton();
            this.rbLanguagesMainMatch = new System.Windows.Forms.RadioButton();
            this.rbLanguagesExactMatch = new System.Windows.Forms.RadioButton();
            this.tpGeneralOptions = new System.Windows.Forms.TabPage();
            this.gbEmptyLines = new System.Windows.Forms.GroupBox();
            this.cbSkipEmptyLines = new System.Windows.Forms.CheckBox();
            this.cbExportEmptyLines = new System.Windows.Forms.CheckBox();
            this.gbStatus = new System.Windows.Forms.GroupBox();
            this.cmbStatuses = new System.Windows.Forms.ComboBox();
            this.lblSetStatus = new System.Windows.Forms.Label();
            this.gbFilteringOptions = new System.Windows.Forms.GroupBox();
            this.rbImportMatching = new System.Windows.Forms.RadioButton();
            this.rbExcludeMatching = new System.Windows.Forms.RadioButton();
            this.cmbSubjectOp = new System.Windows.Forms.ComboBox();
            this.cbSubject = new System.Windows.Forms.CheckBox();
            this.cbExportExcludedLines = new System.Windows.Forms.CheckBox();
            this.cmbSubject = new RentaZo.Utils.Gui.CommonControls.CheckedComboBox();
            this.btnPopulateFilteringOptions = new System.Windows.Forms.Button();
            this.cmbDomainOp = new System.Windows.Forms.ComboBox();
            this.cbDomain = new System.Windows.Forms.CheckBox();
            this.cmbDomain = new RentaZo.Utils.Gui.CommonControls.CheckedComboBox();
            this.cmbProjectOp = new System.Windows.Forms.ComboBox();
            this.cbProject = new System.Windows.Forms.CheckBox();
            this.cmbProject = new RentaZo.Utils.Gui.CommonControls.CheckedComboBox();
            this.cmbClientOp = new System.Windows.Forms.ComboBox();
            this.cbClient = new System.Windows.Forms.CheckBox();
            this.cmbClient = new RentaZo.Utils.Gui.CommonControls.CheckedComboBox();
            this.cmbChangedByOp = new System.Windows.Forms.ComboBox();
            this.cbChangedBy = new System.Windows.Forms.CheckBox();
            this.cmbDateOperation = new System.Windows.Forms.ComboBox();
            this.cbDate = new System.Windows.Forms.CheckBox();
            this.cmbChangedBy = new RentaZo.Utils.Gui.CommonControls.CheckedComboBox();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tpLanguages.SuspendLayout();
            this.gbManualLanguageMapping.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLanguageMapping)).BeginInit();
            this.gbLanguages.SuspendLayout();
            this.tpGeneralOptions.SuspendLayout();
            this.gbEmptyLines.SuspendLayout();
            this.gbStatus.SuspendLayout();
            this.gbFilteringOptions.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpLanguages
            // 
            this.tpLanguages.Controls.Add(this.gbManualLanguageMapping);
            this.tpLanguages.Controls.Add(this.gbLanguages);
            this.tpLanguages.Location = new System.Drawing.Point(4, 22);
            this.tpLanguages.Name = "tpLanguages";
            this.tpLanguages.Padding = new System.Windows.Forms.Padding(3);
            this.tpLanguages.Size = new System.Drawing.Size(496, 522);
            this.tpLanguages.TabIndex = 1;
            this.tpLanguages.Text = "Languages";
            this.tpLanguages.UseVisualStyleBackColor = true;
            // 
            // gbManualLanguageMapping
            // 
            this.gbManualLanguageMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbManualLanguageMapping.Controls.Add(this.dgvLanguageMapping);
            this.gbManualLanguageMapping.Controls.Add(this.btnPopulateLanguages);
            this.gbManualLanguageMapping.Location = new System.Drawing.Point(4, 100);
            this.gbManualLanguageMapping.Name = "gbManualLanguageMapping";
            this.gbManualLanguageMapping.Size = new System.Drawing.Size(481, 416);
            this.gbManualLanguageMapping.TabIndex = 1;
            this.gbManualLanguageMapping.TabStop = false;
            this.gbManualLanguageMapping.Text = "Manual language mapping";
            // 
            // dgvLanguageMapping
            // 
            this.dgvLanguageMapping.AllowUserToAddRows = false;
            this.dgvLanguageMapping.AllowUserToDeleteRows = false;
            this.dgvLanguageMapping.AllowUserToResizeColumns = false;
            this.dgvLanguageMapping.AllowUserToResizeRows = false;
            this.dgvLanguageMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvLanguageMapping.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvLanguageMapping.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvLanguageMapping.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvLanguageMapping.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvLanguageMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLanguageMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colNeededLanguage,
            this.colTMXCode,
            this.colRentaZoLanguage});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.NullValue = "\"\"";
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvLanguageMapping.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvLanguageMapping.GridColor = System.Drawing.Color.Lavender;
            this.dgvLanguageMapping.Location = new System.Drawing.Point(8, 56);
            this.dgvLanguageMapping.Name = "dgvLanguageMapping";
            this.dgvLanguageMapping.RowHeadersVisible = false;
            this.dgvLanguageMapping.RowTemplate.Height = 20;
            this.dgvLanguageMapping.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvLanguageMapping.Size = new System.Drawing.Size(465, 343);
            this.dgvLanguageMapping.TabIndex = 1;
            this.dgvLanguageMapping.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvLanguageMapping_CellValueChanged);
            // 
            // colNeededLanguage
            // 
            this.colNeededLanguage.HeaderText = "Import";
            this.colNeededLanguage.Name = "colNeededLanguage";
            this.colNeededLanguage.Visible = false;
            // 
            // colTMXCode
            // 
            this.colTMXCode.HeaderText = "TMX language codes";
            this.colTMXCode.Name = "colTMXCode";
            this.colTMXCode.ReadOnly = true;
            // 
            // colRentaZoLanguage
            // 
            this.colRentaZoLanguage.HeaderText = "rentaZo languages";
            this.colRentaZoLanguage.Name = "colRentaZoLanguage";
            // 
            // btnPopulateLanguages
            // 
            this.btnPopulateLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPopulateLanguages.Location = new System.Drawing.Point(8, 20);
            this.btnPopulateLanguages.Name = "btnPopulateLanguages";
            this.btnPopulateLanguages.Size = new System.Drawing.Size(465, 32);
            this.btnPopulateLanguages.TabIndex = 0;
            this.btnPopulateLanguages.Text = "&Populate language codes from TMX";
            this.btnPopulateLanguages.UseVisualStyleBackColor = true;
            this.btnPopulateLanguages.Click += new System.EventHandler(this.btnPopulateLanguages_Click);
            // 
            // gbLanguages
            // 
            this.gbLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLanguages.Controls.Add(this.rbLanguagesAll);
            this.gbLanguages.Controls.Add(this.rbLanguagesMainMatch);
            this.gbLanguages.Controls.Add(this.rbLanguagesExactMatch);
            this.gbLanguages.Location = new System.Drawing.Point(4, 4);
            this.gbLanguages.Name = "gbLanguages";
            this.gbLanguages.Size = new System.Drawing.Size(481, 91);
            this.gbLanguages.TabIndex = 0;
            this.gbLanguages.TabStop = false;
            this.gbLanguages.Text = "Language mapping mode";
            // 
            // rbLanguagesAll
            // 
            this.rbLanguagesAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbLanguagesAll.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbLanguagesAll.Location = new System.Drawing.Point(8, 60);
            this.rbLanguagesAll.Name = "rbLanguagesAll";
            this.rbLanguagesAll.Size = new System.Drawing.Size(469, 20);
            this.rbLanguagesAll.TabIndex = 2;
            this.rbLanguagesAll.TabStop = true;
            this.rbLanguagesAll.Text = "&Any language, project languages are ignored";
            this.rbLanguagesAll.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbLanguagesAll.UseVisualStyleBackColor = true;
            this.rbLanguagesAll.CheckedChanged += new System.EventHandler(this.rbLanguagesAll_CheckedChanged);
            // 
            // rbLanguagesMainMatch
            // 
            this.rbLanguagesMainMatch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbLanguagesMainMatch.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbLanguagesMainMatch.Location = new System.Drawing.Point(8, 40);
            this.rbLanguagesMainMatch.Name = "rbLanguagesMainMatch";
            this.rbLanguagesMainMatch.Size = new System.Drawing.Size(469, 32);
            this.rbLanguagesMainMatch.TabIndex = 1;
            this.rbLanguagesMainMatch.TabStop = true;
            this.rbLanguagesMainMatch.Text = "&Main languages match";
            this.rbLanguagesMainMatch.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbLanguagesMainMatch.UseVisualStyleBackColor = true;
            this.rbLanguagesMainMatch.CheckedChanged += new System.EventHandler(this.rbLanguagesMainMatch_CheckedChanged_1);
            // 
            // rbLanguagesExactMatch
            // 
            this.rbLanguagesExactMatch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbLanguagesExactMatch.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbLanguagesExactMatch.Checked = true;
            this.rbLanguagesExactMatch.Location = new System.Drawing.Point(8, 20);
            this.rbLanguagesExactMatch.Name = "rbLanguagesExactMatch";
            this.rbLanguagesExactMatch.Size = new System.Drawing.Size(469, 26);
            this.rbLanguagesExactMatch.TabIndex = 0;
            this.rbLanguagesExactMatch.TabStop = true;
            this.rbLanguagesExactMatch.Text = "Languages are &exactly the same";
            this.rbLanguagesExactMatch.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbLanguagesExactMatch.UseVisualStyleBackColor = true;
            this.rbLanguagesExactMatch.CheckedChanged += new System.EventHandler(this.rbLanguagesExactMatch_CheckedChanged);
            // 
            // tpGeneralOptions
            // 
            this.tpGeneralOptions.Controls.Add(this.gbEmptyLines);
            this.tpGeneralOptions.Controls.Add(this.gbStatus);
            this.tpGeneralOptions.Controls.Add(this.gbFilteringOptions);
            this.tpGeneralOptions.Location = new System.Drawing.Point(4, 22);
            this.tpGeneralOptions.Name = "tpGeneralOptions";
            this.tpGeneralOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneralOptions.Size = new System.Drawing.Size(496, 522);
            this.tpGeneralOptions.TabIndex = 0;
            this.tpGeneralOptions.Text = "General";
            this.tpGeneralOptions.UseVisualStyleBackColor = true;
            // 
            // gbEmptyLines
            // 
            this.gbEmptyLines.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbEmptyLines.Controls.Add(this.cbSkipEmptyLines);
            this.gbEmptyLines.Controls.Add(this.cbExportEmptyLines);
            this.gbEmptyLines.Location = new System.Drawing.Point(4, 56);
            this.gbEmptyLines.Name = "gbEmptyLines";
            this.gbEmptyLines.Size = new System.Drawing.Size(486, 64);
            this.gbEmptyLines.TabIndex = 1;
            this.gbEmptyLines.TabStop = false;
            this.gbEmptyLines.Text = "Empty lines";
            // 
            // cbSkipEmptyLines
            // 
            this.cbSkipEmptyLines.Location = new System.Drawing.Point(8, 20);
            this.cbSkipEmptyLines.Name = "cbSkipEmptyLines";
            this.cbSkipEmptyLines.Size = new System.Drawing.Size(469, 17);
            this.cbSkipEmptyLines.TabIndex = 0;
            this.cbSkipEmptyLines.Text = "&Skip lines with empty target segment";
            this.cbSkipEmptyLines.UseVisualStyleBackColor = true;
            this.cbSkipEmptyLines.CheckedChanged += new System.EventHandler(this.cbSkipEmptyLines_CheckedChanged);
            // 
            // cbExportEmptyLines
            // 
            this.cbExportEmptyLines.Location = new System.Drawing.Point(8, 36);
            this.cbExportEmptyLines.Name = "cbExportEmptyLines";
            this.cbExportEmptyLines.Size = new System.Drawing.Size(469, 24);
            this.cbExportEmptyLines.TabIndex = 1;
            this.cbExportEmptyLines.Text = "&Empty lines will be included in output file";
            this.cbExportEmptyLines.UseVisualStyleBackColor = true;
            this.cbExportEmptyLines.CheckedChanged += new System.EventHandler(this.cbExportEmptyLines_CheckedChanged);
            // 
            // gbStatus
            // 
            this.gbStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbStatus.Controls.Add(this.cmbStatuses);
            this.gbStatus.Controls.Add(this.lblSetStatus);
            this.gbStatus.Location = new System.Drawing.Point(4, 4);
            this.gbStatus.Name = "gbStatus";
            this.gbStatus.Size = new System.Drawing.Size(486, 48);
            this.gbStatus.TabIndex = 0;
            this.gbStatus.TabStop = false;
            this.gbStatus.Text = "Default status";
            // 
            // cmbStatuses
            // 
            this.cmbStatuses.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbStatuses.FormattingEnabled = true;
            this.cmbStatuses.Location = new System.Drawing.Point(252, 20);
            this.cmbStatuses.Name = "cmbStatuses";
            this.cmbStatuses.Size = new System.Drawing.Size(226, 21);
            this.cmbStatuses.TabIndex = 1;
            this.cmbStatuses.SelectedIndexChanged += new System.EventHandler(this.cmbStatuses_SelectedIndexChanged);
            // 
            // lblSetStatus
            // 
            this.lblSetStatus.Location = new System.Drawing.Point(8, 24);
            this.lblSetStatus.Name = "lblSetStatus";
            this.lblSetStatus.Size = new System.Drawing.Size(246, 14);
            this.lblSetStatus.TabIndex = 0;
            this.lblSetStatus.Text = "Set s&tatus of imported items to";
            // 
            // gbFilteringOptions
            // 
            this.gbFilteringOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbFilteringOptions.Controls.Add(this.rbImportMatching);
            this.gbFilteringOptions.Controls.Add(this.rbExcludeMatching);
            this.gbFilteringOptions.Controls.Add(this.cmbSubjectOp);
            this.gbFilteringOptions.Controls.Add(this.cbSubject);
            this.gbFilteringOptions.Controls.Add(this.cbExportExcludedLines);
            this.gbFilteringOptions.Controls.Add(this.cmbSubject);
            this.gbFilteringOptions.Controls.Add(this.btnPopulateFilteringOptions);
            this.gbFilteringOptions.Controls.Add(this.cmbDomainOp);
            this.gbFilteringOptions.Controls.Add(this.cbDomain);
            this.gbFilteringOptions.Controls.Add(this.cmbDomain);
            this.gbFilteringOptions.Controls.Add(this.cmbProjectOp);
            this.gbFilteringOptions.Controls.Add(this.cbProject);
            this.gbFilteringOptions.Controls.Add(this.cmbProject);
            this.gbFilteringOptions.Controls.Add(this.cmbClientOp);
            this.gbFilteringOptions.Controls.Add(this.cbClient);
            this.gbFilteringOptions.Controls.Add(this.cmbClient);
            this.gbFilteringOptions.Controls.Add(this.cmbChangedByOp);
            this.gbFilteringOptions.Controls.Add(this.cbChangedBy);
            this.gbFilteringOptions.Controls.Add(this.cmbDateOperation);
            this.gbFilteringOptions.Controls.Add(this.cbDate);
            this.gbFilteringOptions.Controls.Add(this.cmbChangedBy);
            this.gbFilteringOptions.Controls.Add(this.dtpDate);
            this.gbFilteringOptions.Location = new System.Drawing.Point(4, 128);
            this.gbFilteringOptions.Name = "gbFilteringOptions";
            this.gbFilteringOptions.Size = new System.Drawing.Size(486, 388);
            this.gbFilteringOptions.TabIndex = 2;
            this.gbFilteringOptions.TabStop = false;
            this.gbFilteringOptions.Text = "Filtering options";
            // 
            // rbImportMatching
            // 
            this.rbImportMatching.Location = new System.Drawing.Point(8, 40);
            this.rbImportMatching.Name = "rbImportMatching";
            this.rbImportMatching.Size = new System.Drawing.Size(475, 18);
            this.rbImportMatching.TabIndex = 1;
            this.rbImportMatching.TabStop = true;
            this.rbImportMatching.Text = "&Import segments that match the filtering options";
            this.rbImportMatching.UseVisualStyleBackColor = true;
            this.rbImportMatching.CheckedChanged += new System.EventHandler(this.rbImportMatching_CheckedChanged);
            // 
            // rbExcludeMatching
            // 
            this.rbExcludeMatching.Location = new System.Drawing.Point(8, 20);
            this.rbExcludeMatching.Name = "rbExcludeMatching";
            this.rbExcludeMatching.Size = new System.Drawing.Size(475, 19);
            this.rbExcludeMatching.TabIndex = 0;
            this.rbExcludeMatching.TabStop = true;
            this.rbExcludeMatching.Text = "S&kip segments that match the filtering options";
            this.rbExcludeMatching.UseVisualStyleBackColor = true;
            this.rbExcludeMatching.CheckedChanged += new System.EventHandler(this.rbExcludeMatching_CheckedChanged);
            // 
            // cmbSubjectOp
            // 
            this.cmbSubjectOp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSubjectOp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSubjectOp.FormattingEnabled = true;
            this.cmbSubjectOp.Location = new System.Drawing.Point(144, 204);
            this.cmbSubjectOp.Name = "cmbSubjectOp";
            this.cmbSubjectOp.Size = new System.Drawing.Size(153, 21);
            this.cmbSubjectOp.TabIndex = 18;
            this.cmbSubjectOp.SelectedIndexChanged += new System.EventHandler(this.cmbSubjectOp_SelectedIndexChanged);
            // 
            // cbSubject
            // 
            this.cbSubject.Location = new System.Drawing.Point(8, 204);
            this.cbSubject.Name = "cbSubject";
            this.cbSubject.Size = new System.Drawing.Size(132, 20);
            this.cbSubject.TabIndex = 17;
            this.cbSubject.Text = "S&ubject";
            this.cbSubject.UseVisualStyleBackColor = true;
            this.cbSubject.CheckedChanged += new System.EventHandler(this.cbSubject_CheckedChanged);
            // 
            // cbExportExcludedLines
            // 
            this.cbExportExcludedLines.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbExportExcludedLines.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbExportExcludedLines.Location = new System.Drawing.Point(8, 272);
            this.cbExportExcludedLines.Name = "cbExportExcludedLines";
            this.cbExportExcludedLines.Size = new System.Drawing.Size(466, 22);
            this.cbExportExcludedLines.TabIndex = 21;
            this.cbExportExcludedLines.Text = "Lines e&xcluded by the filter will show up in the output file";
            this.cbExportExcludedLines.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbExportExcludedLines.UseVisualStyleBackColor = true;
            this.cbExportExcludedLines.CheckedChanged += new System.EventHandler(this.cbExportExcludedLines_CheckedChanged);
            // 
            // cmbSubject
            // 
            this.cmbSubject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSubject.CanUnselectAllItems = true;
            this.cmbSubject.CheckOnClick = true;
            this.cmbSubject.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbSubject.DropDownHeight = 1;
            this.cmbSubject.EmptyText = "";
            this.cmbSubject.FormattingEnabled = true;
            this.cmbSubject.IntegralHeight = false;
            this.cmbSubject.Location = new System.Drawing.Point(300, 204);
            this.cmbSubject.Name = "cmbSubject";
            this.cmbSubject.ShowAllItemIndex = -1;
            this.cmbSubject.Size = new System.Drawing.Size(178, 21);
            this.cmbSubject.TabIndex = 19;
            this.cmbSubject.ValueSeparator = ", ";
            this.cmbSubject.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cmbSubject_ItemCheck);
            // 
            // btnPopulateFilteringOptions
            // 
            this.btnPopulateFilteringOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPopulateFilteringOptions.Location = new System.Drawing.Point(8, 232);
            this.btnPopulateFilteringOptions.Name = "btnPopulateFilteringOptions";
            this.btnPopulateFilteringOptions.Size = new System.Drawing.Size(472, 32);
            this.btnPopulateFilteringOptions.TabIndex = 20;
            this.btnPopulateFilteringOptions.Text = "&Populate fields with values from the TMX file";
            this.btnPopulateFilteringOptions.UseVisualStyleBackColor = true;
            this.btnPopulateFilteringOptions.Click += new System.EventHandler(this.btnPopulateFilteringOptions_Click);
            // 
            // cmbDomainOp
            // 
            this.cmbDomainOp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDomainOp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDomainOp.FormattingEnabled = true;
            this.cmbDomainOp.Location = new System.Drawing.Point(144, 176);
            this.cmbDomainOp.Name = "cmbDomainOp";
            this.cmbDomainOp.Size = new System.Drawing.Size(153, 21);
            this.cmbDomainOp.TabIndex = 15;
            this.cmbDomainOp.SelectedIndexChanged += new System.EventHandler(this.cmbDomainOp_SelectedIndexChanged);
            // 
            // cbDomain
            // 
            this.cbDomain.Location = new System.Drawing.Point(8, 176);
            this.cbDomain.Name = "cbDomain";
            this.cbDomain.Size = new System.Drawing.Size(132, 20);
            this.cbDomain.TabIndex = 14;
            this.cbDomain.Text = "Do&main";
            this.cbDomain.UseVisualStyleBackColor = true;
            this.cbDomain.CheckedChanged += new System.EventHandler(this.cbDomain_CheckedChanged);
            // 
            // cmbDomain
            // 
            this.cmbDomain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDomain.CanUnselectAllItems = true;
            this.cmbDomain.CheckOnClick = true;
            this.cmbDomain.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbDomain.DropDownHeight = 1;
            this.cmbDomain.EmptyText = "";
            this.cmbDomain.FormattingEnabled = true;
            this.cmbDomain.IntegralHeight = false;
            this.cmbDomain.Location = new System.Drawing.Point(300, 176);
            this.cmbDomain.Name = "cmbDomain";
            this.cmbDomain.ShowAllItemIndex = -1;
            this.cmbDomain.Size = new System.Drawing.Size(178, 21);
            this.cmbDomain.TabIndex = 16;
            this.cmbDomain.ValueSeparator = ", ";
            this.cmbDomain.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cmbDomain_ItemCheck);
            // 
            // cmbProjectOp
            // 
            this.cmbProjectOp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbProjectOp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProjectOp.FormattingEnabled = true;
            this.cmbProjectOp.Location = new System.Drawing.Point(144, 148);
            this.cmbProjectOp.Name = "cmbProjectOp";
            this.cmbProjectOp.Size = new System.Drawing.Size(153, 21);
            this.cmbProjectOp.TabIndex = 12;
            this.cmbProjectOp.SelectedIndexChanged += new System.EventHandler(this.cmbProjectOp_SelectedIndexChanged);
            // 
            // cbProject
            // 
            this.cbProject.Location = new System.Drawing.Point(8, 148);
            this.cbProject.Name = "cbProject";
            this.cbProject.Size = new System.Drawing.Size(132, 20);
            this.cbProject.TabIndex = 11;
            this.cbProject.Text = "P&roject";
            this.cbProject.UseVisualStyleBackColor = true;
            this.cbProject.CheckedChanged += new System.EventHandler(this.cbProject_CheckedChanged);
            // 
            // cmbProject
            // 
            this.cmbProject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbProject.CanUnselectAllItems = true;
            this.cmbProject.CheckOnClick = true;
            this.cmbProject.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbProject.DropDownHeight = 1;
            this.cmbProject.EmptyText = "";
            this.cmbProject.FormattingEnabled = true;
            this.cmbProject.IntegralHeight = false;
            this.cmbProject.Location = new System.Drawing.Point(300, 148);
            this.cmbProject.Name = "cmbProject";
            this.cmbProject.ShowAllItemIndex = -1;
            this.cmbProject.Size = new System.Drawing.Size(178, 21);
            this.cmbProject.TabIndex = 13;
            this.cmbProject.ValueSeparator = ", ";
            this.cmbProject.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cmbProject_ItemCheck);
            // 
            // cmbClientOp
            // 
            this.cmbClientOp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbClientOp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbClientOp.FormattingEnabled = true;
            this.cmbClientOp.Location = new System.Drawing.Point(144, 120);
            this.cmbClientOp.Name = "cmbClientOp";
            this.cmbClientOp.Size = new System.Drawing.Size(153, 21);
            this.cmbClientOp.TabIndex = 9;
            this.cmbClientOp.SelectedIndexChanged += new System.EventHandler(this.cmbClientOp_SelectedIndexChanged);
            // 
            // cbClient
            // 
            this.cbClient.Location = new System.Drawing.Point(8, 120);
            this.cbClient.Name = "cbClient";
            this.cbClient.Size = new System.Drawing.Size(132, 20);
            this.cbClient.TabIndex = 8;
            this.cbClient.Text = "C&lient";
            this.cbClient.UseVisualStyleBackColor = true;
            this.cbClient.CheckedChanged += new System.EventHandler(this.cbClient_CheckedChanged);
            // 
            // cmbClient
            // 
            this.cmbClient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbClient.CanUnselectAllItems = true;
            this.cmbClient.CheckOnClick = true;
            this.cmbClient.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbClient.DropDownHeight = 1;
            this.cmbClient.EmptyText = "";
            this.cmbClient.FormattingEnabled = true;
            this.cmbClient.IntegralHeight = false;
            this.cmbClient.Location = new System.Drawing.Point(300, 120);
            this.cmbClient.Name = "cmbClient";
            this.cmbClient.ShowAllItemIndex = -1;
            this.cmbClient.Size = new System.Drawing.Size(178, 21);
            this.cmbClient.TabIndex = 10;
            this.cmbClient.ValueSeparator = ", ";
            this.cmbClient.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cmbClient_ItemCheck);
            // 
            // cmbChangedByOp
            // 
            this.cmbChangedByOp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbChangedByOp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbChangedByOp.FormattingEnabled = true;
            this.cmbChangedByOp.Location = new System.Drawing.Point(144, 92);
            this.cmbChangedByOp.Name = "cmbChangedByOp";
            this.cmbChangedByOp.Size = new System.Drawing.Size(153, 21);
            this.cmbChangedByOp.TabIndex = 6;
            this.cmbChangedByOp.SelectedIndexChanged += new System.EventHandler(this.cmbChangedByOp_SelectedIndexChanged);
            // 
            // cbChangedBy
            // 
            this.cbChangedBy.Location = new System.Drawing.Point(8, 92);
            this.cbChangedBy.Name = "cbChangedBy";
            this.cbChangedBy.Size = new System.Drawing.Size(132, 20);
            this.cbChangedBy.TabIndex = 5;
            this.cbChangedBy.Text = "Ch&anged by";
            this.cbChangedBy.UseVisualStyleBackColor = true;
            this.cbChangedBy.CheckedChanged += new System.EventHandler(this.cbChangedBy_CheckedChanged);
            // 
            // cmbDateOperation
            // 
            this.cmbDateOperation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDateOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDateOperation.FormattingEnabled = true;
            this.cmbDateOperation.Location = new System.Drawing.Point(144, 64);
            this.cmbDateOperation.Name = "cmbDateOperation";
            this.cmbDateOperation.Size = new System.Drawing.Size(153, 21);
            this.cmbDateOperation.TabIndex = 3;
            this.cmbDateOperation.SelectedIndexChanged += new System.EventHandler(this.cmbDateOperation_SelectedIndexChanged);
            // 
            // cbDate
            // 
            this.cbDate.Location = new System.Drawing.Point(8, 64);
            this.cbDate.Name = "cbDate";
            this.cbDate.Size = new System.Drawing.Size(132, 20);
            this.cbDate.TabIndex = 2;
            this.cbDate.Text = "&Date";
            this.cbDate.UseVisualStyleBackColor = true;
            this.cbDate.CheckedChanged += new System.EventHandler(this.cbDate_CheckedChanged);
            // 
            // cmbChangedBy
            // 
            this.cmbChangedBy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbChangedBy.CanUnselectAllItems = true;
            this.cmbChangedBy.CheckOnClick = true;
            this.cmbChangedBy.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbChangedBy.DropDownHeight = 1;
            this.cmbChangedBy.EmptyText = "";
            this.cmbChangedBy.FormattingEnabled = true;
            this.cmbChangedBy.IntegralHeight = false;
            this.cmbChangedBy.Location = new System.Drawing.Point(300, 92);
            this.cmbChangedBy.Name = "cmbChangedBy";
            this.cmbChangedBy.ShowAllItemIndex = -1;
            this.cmbChangedBy.Size = new System.Drawing.Size(178, 21);
            this.cmbChangedBy.TabIndex = 7;
            this.cmbChangedBy.ValueSeparator = ", ";
            this.cmbChangedBy.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cmbChangedBy_ItemCheck);
            // 
            // dtpDate
            // 
            this.dtpDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpDate.CustomFormat = "yyyy.MMM.dd, HH:mm:ss";
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDate.Location = new System.Drawing.Point(300, 64);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(178, 20);
            this.dtpDate.TabIndex = 4;
            this.dtpDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tpGeneralOptions);
            this.tabControl.Controls.Add(this.tpLanguages);
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(504, 548);
            this.tabControl.TabIndex = 9;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "TMX code";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 140;
            // 
            // dataGridViewComboBoxColumn1
            // 
            this.dataGridViewComboBoxColumn1.HeaderText = "rentaZo languages";
            this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
            this.dataGridViewComboBoxColumn1.Width = 329;
            // 
            // TMXConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tabControl);
            this.MinimumSize = new System.Drawing.Size(504, 548);
            this.Name = "TMXConfigControl";
            this.Size = new System.Drawing.Size(504, 548);
            this.tpLanguages.ResumeLayout(false);
            this.gbManualLanguageMapping.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvLanguageMapping)).EndInit();
            this.gbLanguages.ResumeLayout(false);
            this.tpGeneralOptions.ResumeLayout(false);
            this.gbEmptyLines.ResumeLayout(false);
            this.gbStatus.ResumeLayout(false);
            this.gbFilteringOptions.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

		}

        #endregion

        private System.Windows.Forms.TabPage tpLanguages;
        private System.Windows.Forms.GroupBox gbManualLanguageMapping;
        private System.Windows.Forms.Button btnPopulateLanguages;
        private System.Windows.Forms.GroupBox gbLanguages;
        private System.Windows.Forms.RadioButton rbLanguagesAll;
        private System.Windows.Forms.RadioButton rbLanguagesMainMatch;
        private System.Windows.Forms.RadioButton rbLanguagesExactMatch;
        private System.Windows.Forms.TabPage tpGeneralOptions;
        private System.Windows.Forms.CheckBox cbExportExcludedLines;
        private System.Windows.Forms.Button btnPopulateFilteringOptions;
        private System.Windows.Forms.CheckBox cbExportEmptyLines;
        private System.Windows.Forms.GroupBox gbFilteringOptions;
        private System.Windows.Forms.ComboBox cmbSubjectOp;
        private System.Windows.Forms.CheckBox cbSubject;
		private Utils.Gui.CommonControls.CheckedComboBox cmbSubject;
        private System.Windows.Forms.ComboBox cmbDomainOp;
        private System.Windows.Forms.CheckBox cbDomain;
		private Utils.Gui.CommonControls.CheckedComboBox cmbDomain;
        private System.Windows.Forms.ComboBox cmbProjectOp;
        private System.Windows.Forms.CheckBox cbProject;
		private Utils.Gui.CommonControls.CheckedComboBox cmbProject;
        private System.Windows.Forms.ComboBox cmbClientOp;
        private System.Windows.Forms.CheckBox cbClient;
		private Utils.Gui.CommonControls.CheckedComboBox cmbClient;
        private System.Windows.Forms.ComboBox cmbChangedByOp;
        private System.Windows.Forms.CheckBox cbChangedBy;
        private System.Windows.Forms.ComboBox cmbDateOperation;
        private System.Windows.Forms.CheckBox cbDate;
		private Utils.Gui.CommonControls.CheckedComboBox cmbChangedBy;
        private System.Windows.Forms.DateTimePicker dtpDate;
        private System.Windows.Forms.ComboBox cmbStatuses;
        private System.Windows.Forms.CheckBox cbSkipEmptyLines;
        private System.Windows.Forms.Label lblSetStatus;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.GroupBox gbEmptyLines;
        private System.Windows.Forms.GroupBox gbStatus;
        private System.Windows.Forms.RadioButton rbImportMatching;
        private System.Windows.Forms.RadioButton rbExcludeMatching;
        private System.Windows.Forms.DataGridView dgvLanguageMapping;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
		private System.Windows.Forms.DataGridViewCheckBoxColumn colNeededLanguage;
		private System.Windows.Forms.DataGridViewTextBoxColumn colTMXCode;
		private System.Windows.Forms.DataGridViewComboBoxColumn colRentaZoLanguage;
	}
}
