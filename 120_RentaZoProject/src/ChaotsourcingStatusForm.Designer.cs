namespace RentaZo.Project
{
    partial class ChaotsourcingStatusForm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.dgvUserStatuses = new RentaZo.Controls.Grids.DataGridViewEx();
            this.userInfosBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.statusDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.userNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descisionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusDataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.userNameDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.docTakenDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUserStatuses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userInfosBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(188, 318);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(88, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(280, 318);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 2;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // dgvUserStatuses
            // 
            this.dgvUserStatuses.AllowUserToAddRows = false;
            this.dgvUserStatuses.AllowUserToDeleteRows = false;
            this.dgvUserStatuses.AllowUserToResizeColumns = false;
            this.dgvUserStatuses.AllowUserToResizeRows = false;
            this.dgvUserStatuses.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvUserStatuses.AutoGenerateColumns = false;
            this.dgvUserStatuses.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvUserStatuses.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvUserStatuses.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvUserStatuses.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.statusDataGridViewImageColumn1,
            this.userNameDataGridViewTextBoxColumn1,
            this.docTakenDataGridViewTextBoxColumn});
            this.dgvUserStatuses.DataSource = this.userInfosBindingSource;
            this.dgvUserStatuses.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvUserStatuses.GridColor = System.Drawing.Color.Lavender;
            this.dgvUserStatuses.Location = new System.Drawing.Point(8, 12);
            this.dgvUserStatuses.MultiSelect = false;
            this.dgvUserStatuses.Name = "dgvUserStatuses";
            this.dgvUserStatuses.ReadOnly = true;
            this.dgvUserStatuses.RowHeadersVisible = false;
            this.dgvUserStatuses.RowHeadersWidth = 20;
            this.dgvUserStatuses.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvUserStatuses.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvUserStatuses.Size = new System.Drawing.Size(360, 294);
            this.dgvUserStatuses.StandardTab = true;
            this.dgvUserStatuses.TabIndex = 0;
            this.dgvUserStatuses.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvUserStatuses_CellFormatting);
            this.dgvUserStatuses.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvUserStatuses_ColumnHeaderMouseClick);
            // 
            // userInfosBindingSource
            // 
            this.userInfosBindingSource.DataSource = typeof(RentaZo.Project.ChaotsourcingUserStatusInfoGui);
            // 
            // statusDataGridViewImageColumn
            // 
            this.statusDataGridViewImageColumn.Name = "statusDataGridViewImageColumn";
            // 
            // userNameDataGridViewTextBoxColumn
            // 
            this.userNameDataGridViewTextBoxColumn.Name = "userNameDataGridViewTextBoxColumn";
            // 
            // descisionDataGridViewTextBoxColumn
            // 
            this.descisionDataGridViewTextBoxColumn.Name = "descisionDataGridViewTextBoxColumn";
            // 
            // statusDataGridViewImageColumn1
            // 
            this.statusDataGridViewImageColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.statusDataGridViewImageColumn1.DataPropertyName = "Status";
            this.statusDataGridViewImageColumn1.HeaderText = "";
            this.statusDataGridViewImageColumn1.Name = "statusDataGridViewImageColumn1";
            this.statusDataGridViewImageColumn1.ReadOnly = true;
            this.statusDataGridViewImageColumn1.Width = 5;
            // 
            // userNameDataGridViewTextBoxColumn1
            // 
            this.userNameDataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.userNameDataGridViewTextBoxColumn1.DataPropertyName = "UserName";
            this.userNameDataGridViewTextBoxColumn1.HeaderText = "User";
            this.userNameDataGridViewTextBoxColumn1.Name = "userNameDataGridViewTextBoxColumn1";
            this.userNameDataGridViewTextBoxColumn1.ReadOnly = true;
            this.userNameDataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // docTakenDataGridViewTextBoxColumn
            // 
            this.docTakenDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.docTakenDataGridViewTextBoxColumn.DataPropertyName = "DocTaken";
            this.docTakenDataGridViewTextBoxColumn.HeaderText = "Document taken";
            this.docTakenDataGridViewTextBoxColumn.Name = "docTakenDataGridViewTextBoxColumn";
            this.docTakenDataGridViewTextBoxColumn.ReadOnly = true;
            this.docTakenDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // ChaotsourcingStatusForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(378, 353);
            this.Controls.Add(this.dgvUserStatuses);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnClose);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChaotsourcingStatusForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Users in GroupSourcing";
            ((System.ComponentModel.ISupportInitialize)(this.dgvUserStatuses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userInfosBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnHelp;
        private RentaZo.Controls.Grids.DataGridViewEx dgvUserStatuses;
        private System.Windows.Forms.BindingSource userInfosBindingSource;
        private System.Windows.Forms.DataGridViewImageColumn statusDataGridViewImageColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn userNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descisionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewImageColumn statusDataGridViewImageColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn userNameDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn docTakenDataGridViewTextBoxColumn;
    }
}
