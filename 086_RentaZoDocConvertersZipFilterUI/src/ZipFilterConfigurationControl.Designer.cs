namespace RentaZo.DocConverters.ZipFilter.UI
{
    partial class ZipFilterConfigurationControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox cbImportUnmatchedEntries;
        private System.Windows.Forms.Button btnAddSearchPattern;
        private System.Windows.Forms.Button btnRemoveSearchPattern;
        private System.Windows.Forms.TextBox tbNewSearchPattern;
        private System.Windows.Forms.DataGridView dgvSearchPatterns;
        private System.Windows.Forms.ListBox listBoxZipFiles;
        private System.Windows.Forms.Button btnAddZipFiles;
        private System.Windows.Forms.Button btnRemoveZipFiles;
        private RentaZo.Utils.Gui.CommonControls.ReadOnlyTriStateTreeView tvArchiveFiles;
        private System.Windows.Forms.ToolTip toolTipTVArchiveFiles;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.GroupBox gbPreview;
        private System.Windows.Forms.GroupBox gbSampleFiles;
        private System.Windows.Forms.GroupBox gbFilterSettings;
        private System.Windows.Forms.DataGridViewTextBoxColumn SearchPatterns;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ImportMatchedEntries;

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
            this.components = new System.ComponentModel.Container();
            this.cbImportUnmatchedEntries = new System.Windows.Forms.CheckBox();
            this.btnAddSearchPattern = new System.Windows.Forms.Button();
            this.btnRemoveSearchPattern = new System.Windows.Forms.Button();
            this.tbNewSearchPattern = new System.Windows.Forms.TextBox();
            this.dgvSearchPatterns = new System.Windows.Forms.DataGridView();
            this.SearchPatterns = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ImportMatchedEntries = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.listBoxZipFiles = new System.Windows.Forms.ListBox();
            this.btnAddZipFiles = new System.Windows.Forms.Button();
            this.btnRemoveZipFiles = new System.Windows.Forms.Button();
            this.tvArchiveFiles = new RentaZo.Utils.Gui.CommonControls.ReadOnlyTriStateTreeView();
            this.toolTipTVArchiveFiles = new System.Windows.Forms.ToolTip(this.components);
            this.lblWarning = new System.Windows.Forms.Label();
            this.gbPreview = new System.Windows.Forms.GroupBox();
            this.gbSampleFiles = new System.Windows.Forms.GroupBox();
            this.gbFilterSettings = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSearchPatterns)).BeginInit();
            this.gbPreview.SuspendLayout();
            this.gbSampleFiles.SuspendLayout();
            this.gbFilterSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbImportUnmatchedEntries
            // 
            this.cbImportUnmatchedEntries.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportUnmatchedEntries.Location = new System.Drawing.Point(5, 386);
            this.cbImportUnmatchedEntries.Margin = new System.Windows.Forms.Padding(2);
            this.cbImportUnmatchedEntries.Name = "cbImportUnmatchedEntries";
            this.cbImportUnmatchedEntries.Size = new System.Drawing.Size(190, 19);
            this.cbImportUnmatchedEntries.TabIndex = 0;
            this.cbImportUnmatchedEntries.Text = "Import files not defined by patterns";
            this.cbImportUnmatchedEntries.UseVisualStyleBackColor = true;
            this.cbImportUnmatchedEntries.CheckedChanged += new System.EventHandler(this.cbImportUnmatchedEntries_CheckedChanged);
            // 
            // btnAddSearchPattern
            // 
            this.btnAddSearchPattern.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddSearchPattern.Enabled = false;
            this.btnAddSearchPattern.Location = new System.Drawing.Point(5, 360);
            this.btnAddSearchPattern.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddSearchPattern.Name = "btnAddSearchPattern";
            this.btnAddSearchPattern.Size = new System.Drawing.Size(90, 22);
            this.btnAddSearchPattern.TabIndex = 1;
            this.btnAddSearchPattern.Text = "Add";
            this.btnAddSearchPattern.UseVisualStyleBackColor = true;
            this.btnAddSearchPattern.Click += new System.EventHandler(this.btnAddSearchPattern_Click);
            // 
            // btnRemoveSearchPattern
            // 
            this.btnRemoveSearchPattern.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveSearchPattern.Enabled = false;
            this.btnRemoveSearchPattern.Location = new System.Drawing.Point(105, 360);
            this.btnRemoveSearchPattern.Margin = new System.Windows.Forms.Padding(2);
            this.btnRemoveSearchPattern.Name = "btnRemoveSearchPattern";
            this.btnRemoveSearchPattern.Size = new System.Drawing.Size(90, 22);
            this.btnRemoveSearchPattern.TabIndex = 2;
            this.btnRemoveSearchPattern.Text = "Remove";
            this.btnRemoveSearchPattern.UseVisualStyleBackColor = true;
            this.btnRemoveSearchPattern.Click += new System.EventHandler(this.btnRemoveSearchPattern_Click);
            // 
            // tbNewSearchPattern
            // 
            this.tbNewSearchPattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbNewSearchPattern.Location = new System.Drawing.Point(5, 336);
            this.tbNewSearchPattern.Margin = new System.Windows.Forms.Padding(2);
            this.tbNewSearchPattern.Name = "tbNewSearchPattern";
            this.tbNewSearchPattern.Size = new System.Drawing.Size(190, 20);
            this.tbNewSearchPattern.TabIndex = 6;
            this.tbNewSearchPattern.TextChanged += new System.EventHandler(this.tbNewSearchPattern_TextChanged);
            // 
            // dgvSearchPatterns
            // 
            this.dgvSearchPatterns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvSearchPatterns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSearchPatterns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SearchPatterns,
            this.ImportMatchedEntries});
            this.dgvSearchPatterns.Location = new System.Drawing.Point(5, 18);
            this.dgvSearchPatterns.Margin = new System.Windows.Forms.Padding(2);
            this.dgvSearchPatterns.Name = "dgvSearchPatterns";
            this.dgvSearchPatterns.RowHeadersVisible = false;
            this.dgvSearchPatterns.RowTemplate.Height = 24;
            this.dgvSearchPatterns.Size = new System.Drawing.Size(190, 314);
            this.dgvSearchPatterns.TabIndex = 10;
            this.dgvSearchPatterns.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSearchPatterns_CellContentClick);
            this.dgvSearchPatterns.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSearchPatterns_CellValueChanged);
            this.dgvSearchPatterns.SelectionChanged += new System.EventHandler(this.dgvSearchPatterns_SelectionChanged);
            this.dgvSearchPatterns.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvSearchPatterns_KeyDown);
            // 
            // SearchPatterns
            // 
            this.SearchPatterns.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SearchPatterns.DataPropertyName = "PatternSample";
            this.SearchPatterns.HeaderText = "Pattern (*.*)";
            this.SearchPatterns.MinimumWidth = 100;
            this.SearchPatterns.Name = "SearchPatterns";
            this.SearchPatterns.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ImportMatchedEntries
            // 
            this.ImportMatchedEntries.DataPropertyName = "ImportMatchedEntries";
            this.ImportMatchedEntries.HeaderText = "Import";
            this.ImportMatchedEntries.MinimumWidth = 46;
            this.ImportMatchedEntries.Name = "ImportMatchedEntries";
            this.ImportMatchedEntries.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ImportMatchedEntries.Width = 46;
            // 
            // listBoxZipFiles
            // 
            this.listBoxZipFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxZipFiles.FormattingEnabled = true;
            this.listBoxZipFiles.IntegralHeight = false;
            this.listBoxZipFiles.Location = new System.Drawing.Point(5, 18);
            this.listBoxZipFiles.Margin = new System.Windows.Forms.Padding(2);
            this.listBoxZipFiles.Name = "listBoxZipFiles";
            this.listBoxZipFiles.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxZipFiles.Size = new System.Drawing.Size(399, 116);
            this.listBoxZipFiles.TabIndex = 11;
            this.listBoxZipFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxSampleFiles_KeyDown);
            // 
            // btnAddZipFiles
            // 
            this.btnAddZipFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddZipFiles.Location = new System.Drawing.Point(408, 86);
            this.btnAddZipFiles.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddZipFiles.Name = "btnAddZipFiles";
            this.btnAddZipFiles.Size = new System.Drawing.Size(88, 22);
            this.btnAddZipFiles.TabIndex = 12;
            this.btnAddZipFiles.Text = "Add";
            this.btnAddZipFiles.UseVisualStyleBackColor = true;
            this.btnAddZipFiles.Click += new System.EventHandler(this.btnAddZipFiles_Click);
            // 
            // btnRemoveZipFiles
            // 
            this.btnRemoveZipFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveZipFiles.Location = new System.Drawing.Point(408, 112);
            this.btnRemoveZipFiles.Margin = new System.Windows.Forms.Padding(2);
            this.btnRemoveZipFiles.Name = "btnRemoveZipFiles";
            this.btnRemoveZipFiles.Size = new System.Drawing.Size(88, 22);
            this.btnRemoveZipFiles.TabIndex = 13;
            this.btnRemoveZipFiles.Text = "Remove";
            this.btnRemoveZipFiles.UseVisualStyleBackColor = true;
            this.btnRemoveZipFiles.Click += new System.EventHandler(this.btnRemoveSampleFiles_Click);
            // 
            // tvArchiveFiles
            // 
            this.tvArchiveFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvArchiveFiles.Location = new System.Drawing.Point(5, 18);
            this.tvArchiveFiles.Margin = new System.Windows.Forms.Padding(2);
            this.tvArchiveFiles.Name = "tvArchiveFiles";
            this.tvArchiveFiles.ShowNodeToolTips = true;
            this.tvArchiveFiles.Size = new System.Drawing.Size(283, 365);
            this.tvArchiveFiles.TabIndex = 14;
            // 
            // lblWarning
            // 
            this.lblWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWarning.ForeColor = System.Drawing.Color.Red;
            this.lblWarning.Location = new System.Drawing.Point(5, 387);
            this.lblWarning.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(283, 20);
            this.lblWarning.TabIndex = 15;
            this.lblWarning.Text = "Inconsistency in filter patterns.";
            // 
            // gbPreview
            // 
            this.gbPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbPreview.Controls.Add(this.lblWarning);
            this.gbPreview.Controls.Add(this.tvArchiveFiles);
            this.gbPreview.Location = new System.Drawing.Point(208, 3);
            this.gbPreview.Name = "gbPreview";
            this.gbPreview.Size = new System.Drawing.Size(293, 410);
            this.gbPreview.TabIndex = 16;
            this.gbPreview.TabStop = false;
            this.gbPreview.Text = "Preview of imported files";
            // 
            // gbSampleFiles
            // 
            this.gbSampleFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSampleFiles.Controls.Add(this.btnAddZipFiles);
            this.gbSampleFiles.Controls.Add(this.btnRemoveZipFiles);
            this.gbSampleFiles.Controls.Add(this.listBoxZipFiles);
            this.gbSampleFiles.Location = new System.Drawing.Point(0, 418);
            this.gbSampleFiles.Name = "gbSampleFiles";
            this.gbSampleFiles.Size = new System.Drawing.Size(501, 139);
            this.gbSampleFiles.TabIndex = 17;
            this.gbSampleFiles.TabStop = false;
            this.gbSampleFiles.Text = "Sample files";
            // 
            // gbFilterSettings
            // 
            this.gbFilterSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbFilterSettings.Controls.Add(this.btnRemoveSearchPattern);
            this.gbFilterSettings.Controls.Add(this.tbNewSearchPattern);
            this.gbFilterSettings.Controls.Add(this.btnAddSearchPattern);
            this.gbFilterSettings.Controls.Add(this.dgvSearchPatterns);
            this.gbFilterSettings.Controls.Add(this.cbImportUnmatchedEntries);
            this.gbFilterSettings.Location = new System.Drawing.Point(0, 4);
            this.gbFilterSettings.Name = "gbFilterSettings";
            this.gbFilterSettings.Size = new System.Drawing.Size(202, 410);
            this.gbFilterSettings.TabIndex = 18;
            this.gbFilterSettings.TabStop = false;
            this.gbFilterSettings.Text = "Filter settings";
            // 
            // ZipFilterConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbPreview);
            this.Controls.Add(this.gbSampleFiles);
            this.Controls.Add(this.gbFilterSettings);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(495, 525);
            this.Name = "ZipFilterConfigurationControl";
            this.Size = new System.Drawing.Size(504, 560);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSearchPatterns)).EndInit();
            this.gbPreview.ResumeLayout(false);
            this.gbSampleFiles.ResumeLayout(false);
            this.gbFilterSettings.ResumeLayout(false);
            this.gbFilterSettings.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
