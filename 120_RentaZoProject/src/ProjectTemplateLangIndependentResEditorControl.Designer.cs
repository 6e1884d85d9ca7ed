namespace RentaZo.Project
{
	partial class ProjectTemplateLangIndependentResEditorControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTMSettings = new System.Windows.Forms.Label();
            this.lblLiveDocsSettings = new System.Windows.Forms.Label();
            this.cbTMSettings = new System.Windows.Forms.ComboBox();
            this.cbLiveDocsSettings = new System.Windows.Forms.ComboBox();
            this.lblLQASettings = new System.Windows.Forms.Label();
            this.cbLQASettings = new System.Windows.Forms.ComboBox();
            this.cbFontSubstituionSettings = new System.Windows.Forms.ComboBox();
            this.lblFontSubstitutionSettings = new System.Windows.Forms.Label();
            this.cbFolderExportPathRules = new System.Windows.Forms.ComboBox();
            this.lblFolderExportPathRules = new System.Windows.Forms.Label();
            this.cbFileExportPathRules = new System.Windows.Forms.ComboBox();
            this.lblFileExportPathRules = new System.Windows.Forms.Label();
            this.lblNonTransLists = new System.Windows.Forms.Label();
            this.ehNonTranslatableLists = new System.Windows.Forms.Integration.ElementHost();
            this.lblFilterConfigurations = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.dgvFilterConfigurations = new RentaZo.Controls.DataGridViewEx();
            this.FilterConfigColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ImportEmbeddedImages = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ImportEmbeddedObjects = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.MoveUpColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.MoveDownColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.RemoveColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.PathOrFileNameRuleColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFilterConfigurations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTMSettings
            // 
            this.lblTMSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTMSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblTMSettings.Location = new System.Drawing.Point(0, 0);
            this.lblTMSettings.Margin = new System.Windows.Forms.Padding(0);
            this.lblTMSettings.Name = "lblTMSettings";
            this.lblTMSettings.Size = new System.Drawing.Size(260, 24);
            this.lblTMSettings.TabIndex = 0;
            this.lblTMSettings.Text = "TM settings";
            this.lblTMSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLiveDocsSettings
            // 
            this.lblLiveDocsSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLiveDocsSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblLiveDocsSettings.Location = new System.Drawing.Point(290, 0);
            this.lblLiveDocsSettings.Margin = new System.Windows.Forms.Padding(0);
            this.lblLiveDocsSettings.Name = "lblLiveDocsSettings";
            this.lblLiveDocsSettings.Size = new System.Drawing.Size(260, 24);
            this.lblLiveDocsSettings.TabIndex = 1;
            this.lblLiveDocsSettings.Text = "LiveDocs settings";
            this.lblLiveDocsSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbTMSettings
            // 
            this.cbTMSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbTMSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTMSettings.FormattingEnabled = true;
            this.cbTMSettings.Location = new System.Drawing.Point(3, 27);
            this.cbTMSettings.Name = "cbTMSettings";
            this.cbTMSettings.Size = new System.Drawing.Size(254, 21);
            this.cbTMSettings.TabIndex = 2;
            this.cbTMSettings.SelectedIndexChanged += new System.EventHandler(this.cbResourceList_SelectedIndexChanged);
            // 
            // cbLiveDocsSettings
            // 
            this.cbLiveDocsSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbLiveDocsSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLiveDocsSettings.FormattingEnabled = true;
            this.cbLiveDocsSettings.Location = new System.Drawing.Point(293, 27);
            this.cbLiveDocsSettings.Name = "cbLiveDocsSettings";
            this.cbLiveDocsSettings.Size = new System.Drawing.Size(254, 21);
            this.cbLiveDocsSettings.TabIndex = 3;
            this.cbLiveDocsSettings.SelectedIndexChanged += new System.EventHandler(this.cbResourceList_SelectedIndexChanged);
            // 
            // lblLQASettings
            // 
            this.lblLQASettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLQASettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblLQASettings.Location = new System.Drawing.Point(0, 51);
            this.lblLQASettings.Margin = new System.Windows.Forms.Padding(0);
            this.lblLQASettings.Name = "lblLQASettings";
            this.lblLQASettings.Size = new System.Drawing.Size(260, 24);
            this.lblLQASettings.TabIndex = 4;
            this.lblLQASettings.Text = "LQA settings";
            this.lblLQASettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbLQASettings
            // 
            this.cbLQASettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbLQASettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLQASettings.FormattingEnabled = true;
            this.cbLQASettings.Location = new System.Drawing.Point(3, 78);
            this.cbLQASettings.Name = "cbLQASettings";
            this.cbLQASettings.Size = new System.Drawing.Size(254, 21);
            this.cbLQASettings.TabIndex = 5;
            this.cbLQASettings.SelectedIndexChanged += new System.EventHandler(this.cbResourceList_SelectedIndexChanged);
            // 
            // cbFontSubstituionSettings
            // 
            this.cbFontSubstituionSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbFontSubstituionSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFontSubstituionSettings.FormattingEnabled = true;
            this.cbFontSubstituionSettings.Location = new System.Drawing.Point(293, 78);
            this.cbFontSubstituionSettings.Name = "cbFontSubstituionSettings";
            this.cbFontSubstituionSettings.Size = new System.Drawing.Size(254, 21);
            this.cbFontSubstituionSettings.TabIndex = 7;
            this.cbFontSubstituionSettings.SelectedIndexChanged += new System.EventHandler(this.cbResourceList_SelectedIndexChanged);
            // 
            // lblFontSubstitutionSettings
            // 
            this.lblFontSubstitutionSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFontSubstitutionSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblFontSubstitutionSettings.Location = new System.Drawing.Point(290, 51);
            this.lblFontSubstitutionSettings.Margin = new System.Windows.Forms.Padding(0);
            this.lblFontSubstitutionSettings.Name = "lblFontSubstitutionSettings";
            this.lblFontSubstitutionSettings.Size = new System.Drawing.Size(260, 24);
            this.lblFontSubstitutionSettings.TabIndex = 6;
            this.lblFontSubstitutionSettings.Text = "Font substitution settings";
            this.lblFontSubstitutionSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbFolderExportPathRules
            // 
            this.cbFolderExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbFolderExportPathRules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFolderExportPathRules.FormattingEnabled = true;
            this.cbFolderExportPathRules.Location = new System.Drawing.Point(293, 129);
            this.cbFolderExportPathRules.Name = "cbFolderExportPathRules";
            this.cbFolderExportPathRules.Size = new System.Drawing.Size(254, 21);
            this.cbFolderExportPathRules.TabIndex = 11;
            this.cbFolderExportPathRules.SelectedIndexChanged += new System.EventHandler(this.cbResourceList_SelectedIndexChanged);
            // 
            // lblFolderExportPathRules
            // 
            this.lblFolderExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFolderExportPathRules.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblFolderExportPathRules.Location = new System.Drawing.Point(290, 102);
            this.lblFolderExportPathRules.Margin = new System.Windows.Forms.Padding(0);
            this.lblFolderExportPathRules.Name = "lblFolderExportPathRules";
            this.lblFolderExportPathRules.Size = new System.Drawing.Size(260, 24);
            this.lblFolderExportPathRules.TabIndex = 10;
            this.lblFolderExportPathRules.Text = "Folder export path rules";
            this.lblFolderExportPathRules.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbFileExportPathRules
            // 
            this.cbFileExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbFileExportPathRules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFileExportPathRules.FormattingEnabled = true;
            this.cbFileExportPathRules.Location = new System.Drawing.Point(3, 129);
            this.cbFileExportPathRules.Name = "cbFileExportPathRules";
            this.cbFileExportPathRules.Size = new System.Drawing.Size(254, 21);
            this.cbFileExportPathRules.TabIndex = 9;
            this.cbFileExportPathRules.SelectedIndexChanged += new System.EventHandler(this.cbResourceList_SelectedIndexChanged);
            // 
            // lblFileExportPathRules
            // 
            this.lblFileExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFileExportPathRules.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblFileExportPathRules.Location = new System.Drawing.Point(0, 102);
            this.lblFileExportPathRules.Margin = new System.Windows.Forms.Padding(0);
            this.lblFileExportPathRules.Name = "lblFileExportPathRules";
            this.lblFileExportPathRules.Size = new System.Drawing.Size(260, 24);
            this.lblFileExportPathRules.TabIndex = 8;
            this.lblFileExportPathRules.Text = "File export path rules";
            this.lblFileExportPathRules.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNonTransLists
            // 
            this.tableLayoutPanel.SetColumnSpan(this.lblNonTransLists, 3);
            this.lblNonTransLists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNonTransLists.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblNonTransLists.Location = new System.Drawing.Point(0, 153);
            this.lblNonTransLists.Margin = new System.Windows.Forms.Padding(0);
            this.lblNonTransLists.Name = "lblNonTransLists";
            this.lblNonTransLists.Size = new System.Drawing.Size(550, 24);
            this.lblNonTransLists.TabIndex = 12;
            this.lblNonTransLists.Text = "Non-translatable lists";
            this.lblNonTransLists.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ehNonTranslatableLists
            // 
            this.tableLayoutPanel.SetColumnSpan(this.ehNonTranslatableLists, 3);
            this.ehNonTranslatableLists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehNonTranslatableLists.Location = new System.Drawing.Point(3, 180);
            this.ehNonTranslatableLists.Name = "ehNonTranslatableLists";
            this.ehNonTranslatableLists.Size = new System.Drawing.Size(544, 53);
            this.ehNonTranslatableLists.TabIndex = 13;
            this.ehNonTranslatableLists.Text = "ehNonTranslatableLists";
            this.ehNonTranslatableLists.Child = null;
            // 
            // lblFilterConfigurations
            // 
            this.tableLayoutPanel.SetColumnSpan(this.lblFilterConfigurations, 3);
            this.lblFilterConfigurations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFilterConfigurations.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblFilterConfigurations.Location = new System.Drawing.Point(0, 236);
            this.lblFilterConfigurations.Margin = new System.Windows.Forms.Padding(0);
            this.lblFilterConfigurations.Name = "lblFilterConfigurations";
            this.lblFilterConfigurations.Size = new System.Drawing.Size(550, 24);
            this.lblFilterConfigurations.TabIndex = 14;
            this.lblFilterConfigurations.Text = "Filter configurations";
            this.lblFilterConfigurations.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.lblNonTransLists, 0, 6);
            this.tableLayoutPanel.Controls.Add(this.cbTMSettings, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.cbLiveDocsSettings, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.cbFileExportPathRules, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.cbFolderExportPathRules, 2, 5);
            this.tableLayoutPanel.Controls.Add(this.ehNonTranslatableLists, 0, 7);
            this.tableLayoutPanel.Controls.Add(this.cbLQASettings, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.lblFolderExportPathRules, 2, 4);
            this.tableLayoutPanel.Controls.Add(this.lblFilterConfigurations, 0, 8);
            this.tableLayoutPanel.Controls.Add(this.dgvFilterConfigurations, 0, 9);
            this.tableLayoutPanel.Controls.Add(this.lblFileExportPathRules, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.lblTMSettings, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.lblLiveDocsSettings, 2, 0);
            this.tableLayoutPanel.Controls.Add(this.lblLQASettings, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.lblFontSubstitutionSettings, 2, 2);
            this.tableLayoutPanel.Controls.Add(this.cbFontSubstituionSettings, 2, 3);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 10;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(550, 320);
            this.tableLayoutPanel.TabIndex = 15;
            // 
            // dgvFilterConfigurations
            // 
            this.dgvFilterConfigurations.AllowUserToResizeRows = false;
            this.dgvFilterConfigurations.AutoGenerateColumns = false;
            this.dgvFilterConfigurations.BackgroundColor = System.Drawing.Color.White;
            this.dgvFilterConfigurations.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFilterConfigurations.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PathOrFileNameRuleColumn,
            this.FilterConfigColumn,
            this.ImportEmbeddedImages,
            this.ImportEmbeddedObjects,
            this.MoveUpColumn,
            this.MoveDownColumn,
            this.RemoveColumn});
            this.tableLayoutPanel.SetColumnSpan(this.dgvFilterConfigurations, 3);
            this.dgvFilterConfigurations.DataSource = this.bindingSource;
            this.dgvFilterConfigurations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFilterConfigurations.Location = new System.Drawing.Point(3, 263);
            this.dgvFilterConfigurations.Name = "dgvFilterConfigurations";
            this.dgvFilterConfigurations.RowHeadersVisible = false;
            this.dgvFilterConfigurations.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFilterConfigurations.Size = new System.Drawing.Size(544, 54);
            this.dgvFilterConfigurations.TabIndex = 15;
            this.dgvFilterConfigurations.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFilterConfigurations_CellEnter);
            this.dgvFilterConfigurations.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgvFilterConfigurations_DataBindingComplete);
            this.dgvFilterConfigurations.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgvFilterConfigurations_RowsAdded);
            // 
            // FilterConfigColumn
            // 
            this.FilterConfigColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.FilterConfigColumn.DataPropertyName = "FilterConfigId";
            this.FilterConfigColumn.DropDownWidth = 300;
            this.FilterConfigColumn.FillWeight = 40F;
            this.FilterConfigColumn.HeaderText = "Filter configuration";
            this.FilterConfigColumn.Name = "FilterConfigColumn";
            this.FilterConfigColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ImportEmbeddedImages
            // 
            this.ImportEmbeddedImages.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ImportEmbeddedImages.DataPropertyName = "ImportEmbeddedImages";
            this.ImportEmbeddedImages.HeaderText = "EI";
            this.ImportEmbeddedImages.Name = "ImportEmbeddedImages";
            this.ImportEmbeddedImages.ToolTipText = "Import embedded images";
            this.ImportEmbeddedImages.Width = 23;
            // 
            // ImportEmbeddedObjects
            // 
            this.ImportEmbeddedObjects.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ImportEmbeddedObjects.DataPropertyName = "ImportEmbeddedObjects";
            this.ImportEmbeddedObjects.HeaderText = "EO";
            this.ImportEmbeddedObjects.Name = "ImportEmbeddedObjects";
            this.ImportEmbeddedObjects.ToolTipText = "Import embedded objects";
            this.ImportEmbeddedObjects.Width = 28;
            // 
            // MoveUpColumn
            // 
            this.MoveUpColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.MoveUpColumn.HeaderText = "";
            this.MoveUpColumn.Name = "MoveUpColumn";
            this.MoveUpColumn.ToolTipText = "Move up";
            this.MoveUpColumn.Width = 21;
            // 
            // MoveDownColumn
            // 
            this.MoveDownColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.MoveDownColumn.HeaderText = "";
            this.MoveDownColumn.Name = "MoveDownColumn";
            this.MoveDownColumn.ToolTipText = "Move down";
            this.MoveDownColumn.Width = 21;
            // 
            // RemoveColumn
            // 
            this.RemoveColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.RemoveColumn.HeaderText = "";
            this.RemoveColumn.Name = "RemoveColumn";
            this.RemoveColumn.ToolTipText = "Remove";
            this.RemoveColumn.Width = 21;
            // 
            // dataGridViewComboBoxColumn1
            // 
            this.dataGridViewComboBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewComboBoxColumn1.DataPropertyName = "FilterConfigId";
            this.dataGridViewComboBoxColumn1.FillWeight = 30F;
            this.dataGridViewComboBoxColumn1.HeaderText = "Filter configuration";
            this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
            this.dataGridViewComboBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // PathOrFileNameRuleColumn
            // 
            this.PathOrFileNameRuleColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.PathOrFileNameRuleColumn.DataPropertyName = "PathOrFileNameRule";
            this.PathOrFileNameRuleColumn.FillWeight = 60F;
            this.PathOrFileNameRuleColumn.HeaderText = "Path or file name rule";
            this.PathOrFileNameRuleColumn.Name = "PathOrFileNameRuleColumn";
            // 
            // bindingSource
            // 
            this.bindingSource.DataSource = typeof(RentaZo.Project.ProjectTemplate.ResourceEditor.Models.TemplateFilterConfigResourceInfoGui);
            // 
            // ProjectTemplateLangIndependentResEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ProjectTemplateLangIndependentResEditorControl";
            this.Size = new System.Drawing.Size(550, 320);
            this.tableLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFilterConfigurations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblTMSettings;
        private System.Windows.Forms.Label lblLiveDocsSettings;
        private System.Windows.Forms.ComboBox cbTMSettings;
        private System.Windows.Forms.ComboBox cbLiveDocsSettings;
        private System.Windows.Forms.Label lblLQASettings;
        private System.Windows.Forms.ComboBox cbLQASettings;
        private System.Windows.Forms.ComboBox cbFontSubstituionSettings;
        private System.Windows.Forms.Label lblFontSubstitutionSettings;
        private System.Windows.Forms.ComboBox cbFolderExportPathRules;
        private System.Windows.Forms.Label lblFolderExportPathRules;
        private System.Windows.Forms.ComboBox cbFileExportPathRules;
        private System.Windows.Forms.Label lblFileExportPathRules;
        private System.Windows.Forms.Label lblNonTransLists;
        private System.Windows.Forms.Integration.ElementHost ehNonTranslatableLists;
        private System.Windows.Forms.Label lblFilterConfigurations;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.BindingSource bindingSource;
        private RentaZo.Controls.DataGridViewEx dgvFilterConfigurations;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn PathOrFileNameRuleColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn FilterConfigColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ImportEmbeddedImages;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ImportEmbeddedObjects;
        private System.Windows.Forms.DataGridViewImageColumn MoveUpColumn;
        private System.Windows.Forms.DataGridViewImageColumn MoveDownColumn;
        private System.Windows.Forms.DataGridViewImageColumn RemoveColumn;
	}
}
