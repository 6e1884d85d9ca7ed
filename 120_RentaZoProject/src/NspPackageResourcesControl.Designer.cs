namespace RentaZo.Project
{
    partial class NspPackageResourcesControl
    {
        private System.ComponentModel.IContainer components = null;
        private RentaZo.Controls.Grids.DataGridViewEx dgvResources;
        private System.Windows.Forms.BindingSource packageResourceDisplayedRecordBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn resourceNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn resourceTypeNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn languageDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn importResourceDataGridViewCheckBoxColumn;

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
            this.components = new System.ComponentModel.Container();
            this.dgvResources = new RentaZo.Controls.Grids.DataGridViewEx();
            this.packageResourceDisplayedRecordBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.resourceNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.resourceTypeNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.languageDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.importResourceDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvResources)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.packageResourceDisplayedRecordBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvResources
            // 
            this.dgvResources.AllowUserToAddRows = false;
            this.dgvResources.AllowUserToDeleteRows = false;
            this.dgvResources.AllowUserToResizeRows = false;
            this.dgvResources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvResources.AutoGenerateColumns = false;
            this.dgvResources.BackgroundColor = System.Drawing.Color.White;
            this.dgvResources.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvResources.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvResources.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.resourceNameDataGridViewTextBoxColumn,
            this.resourceTypeNameDataGridViewTextBoxColumn,
            this.languageDataGridViewTextBoxColumn,
            this.importResourceDataGridViewCheckBoxColumn});
            this.dgvResources.DataSource = this.packageResourceDisplayedRecordBindingSource;
            this.dgvResources.GridColor = System.Drawing.Color.Lavender;
            this.dgvResources.Location = new System.Drawing.Point(4, 4);
            this.dgvResources.MultiSelect = false;
            this.dgvResources.Name = "dgvResources";
            this.dgvResources.RowHeadersVisible = false;
            this.dgvResources.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvResources.Size = new System.Drawing.Size(668, 284);
            this.dgvResources.TabIndex = 7;
            // 
            // packageResourceDisplayedRecordBindingSource
            // 
            this.packageResourceDisplayedRecordBindingSource.DataSource = typeof(PackageResourceDisplayedRecord);
            // 
            // resourceNameDataGridViewTextBoxColumn
            // 
            this.resourceNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.resourceNameDataGridViewTextBoxColumn.DataPropertyName = "ResourceName";
            this.resourceNameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.resourceNameDataGridViewTextBoxColumn.Name = "resourceNameDataGridViewTextBoxColumn";
            // 
            // resourceTypeNameDataGridViewTextBoxColumn
            // 
            this.resourceTypeNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.resourceTypeNameDataGridViewTextBoxColumn.DataPropertyName = "ResourceTypeName";
            this.resourceTypeNameDataGridViewTextBoxColumn.HeaderText = "Resource type";
            this.resourceTypeNameDataGridViewTextBoxColumn.Name = "resourceTypeNameDataGridViewTextBoxColumn";
            this.resourceTypeNameDataGridViewTextBoxColumn.Width = 101;
            // 
            // languageDataGridViewTextBoxColumn
            // 
            this.languageDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.languageDataGridViewTextBoxColumn.DataPropertyName = "Language";
            this.languageDataGridViewTextBoxColumn.HeaderText = "Language";
            this.languageDataGridViewTextBoxColumn.Name = "languageDataGridViewTextBoxColumn";
            this.languageDataGridViewTextBoxColumn.Width = 80;
            // 
            // importResourceDataGridViewCheckBoxColumn
            // 
            this.importResourceDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.importResourceDataGridViewCheckBoxColumn.DataPropertyName = "ImportResource";
            this.importResourceDataGridViewCheckBoxColumn.HeaderText = "Import";
            this.importResourceDataGridViewCheckBoxColumn.Name = "importResourceDataGridViewCheckBoxColumn";
            this.importResourceDataGridViewCheckBoxColumn.Width = 42;
            // 
            // NspPackageResourcesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvResources);
            this.Name = "NspPackageResourcesControl";
            this.Size = new System.Drawing.Size(676, 296);
            ((System.ComponentModel.ISupportInitialize)(this.dgvResources)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.packageResourceDisplayedRecordBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
