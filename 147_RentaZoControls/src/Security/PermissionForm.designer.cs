namespace RentaZo.Controls.Security
{
	partial class PermissionForm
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
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.llRemove = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.llAdd = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.objectPermissionDetailsDataGridView = new RentaZo.Controls.Grids.DataGridViewEx();
            this.typeColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbOffline = new System.Windows.Forms.GroupBox();
            this.rbOnline = new System.Windows.Forms.RadioButton();
            this.rbAllowOffline = new System.Windows.Forms.RadioButton();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpPermissions = new System.Windows.Forms.TabPage();
            this.tpAffectedResources = new System.Windows.Forms.TabPage();
            this.lvAffectedResources = new System.Windows.Forms.ListView();
            this.gbOffline.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpPermissions.SuspendLayout();
            this.tpAffectedResources.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(458, 360);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(76, 24);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "&Cancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonOK.Location = new System.Drawing.Point(376, 360);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(76, 24);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "&OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // llRemove
            // 
            this.llRemove.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.llRemove.Location = new System.Drawing.Point(220, 308);
            this.llRemove.Name = "llRemove";
            this.llRemove.Size = new System.Drawing.Size(208, 20);
            this.llRemove.TabIndex = 3;
            this.llRemove.TabStop = true;
            this.llRemove.Text = "• Remove";
            this.llRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // llAdd
            // 
            this.llAdd.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.llAdd.Location = new System.Drawing.Point(4, 308);
            this.llAdd.Name = "llAdd";
            this.llAdd.Size = new System.Drawing.Size(208, 20);
            this.llAdd.TabIndex = 2;
            this.llAdd.TabStop = true;
            this.llAdd.Text = "• Add";
            this.llAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // objectPermissionDetailsDataGridView
            // 
            this.objectPermissionDetailsDataGridView.AllowUserToAddRows = false;
            this.objectPermissionDetailsDataGridView.AllowUserToDeleteRows = false;
            this.objectPermissionDetailsDataGridView.AllowUserToResizeRows = false;
            this.objectPermissionDetailsDataGridView.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.objectPermissionDetailsDataGridView.AutoGenerateColumns = false;
            this.objectPermissionDetailsDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.objectPermissionDetailsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.objectPermissionDetailsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.typeColumn,
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn6});
            this.objectPermissionDetailsDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.objectPermissionDetailsDataGridView.GridColor = System.Drawing.Color.Lavender;
            this.objectPermissionDetailsDataGridView.Location = new System.Drawing.Point(4, 64);
            this.objectPermissionDetailsDataGridView.Name = "objectPermissionDetailsDataGridView";
            this.objectPermissionDetailsDataGridView.RowHeadersVisible = false;
            this.objectPermissionDetailsDataGridView.RowHeadersWidth = 20;
            this.objectPermissionDetailsDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.objectPermissionDetailsDataGridView.Size = new System.Drawing.Size(596, 236);
            this.objectPermissionDetailsDataGridView.StandardTab = true;
            this.objectPermissionDetailsDataGridView.TabIndex = 1;
            this.objectPermissionDetailsDataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.objectPermissionDetailsDataGridView_CellFormatting);
            this.objectPermissionDetailsDataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.objectPermissionDetailsDataGridView_CellValidating);
            this.objectPermissionDetailsDataGridView.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.objectPermissionDetailsDataGridView_RowPostPaint);
            // 
            // typeColumn
            // 
            this.typeColumn.DataPropertyName = "UserOrGroup";
            this.typeColumn.HeaderText = "";
            this.typeColumn.Name = "typeColumn";
            this.typeColumn.ReadOnly = true;
            this.typeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.typeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.typeColumn.Width = 18;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn4.HeaderText = "Name";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Width = 110;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn5.DataPropertyName = "Description";
            this.dataGridViewTextBoxColumn5.HeaderText = "Description";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "PermissionId";
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Azure;
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewTextBoxColumn3.DisplayMember = "PermissionString";
            this.dataGridViewTextBoxColumn3.HeaderText = "Permission";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewTextBoxColumn3.ValueMember = "PermissionId";
            this.dataGridViewTextBoxColumn3.Width = 130;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.DataPropertyName = "ExpirationDate";
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Azure;
            this.dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewTextBoxColumn6.HeaderText = "Expiration";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.Width = 110;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnHelp.Location = new System.Drawing.Point(540, 360);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(76, 24);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // gbOffline
            // 
            this.gbOffline.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.gbOffline.Controls.Add(this.rbOnline);
            this.gbOffline.Controls.Add(this.rbAllowOffline);
            this.gbOffline.Location = new System.Drawing.Point(4, 4);
            this.gbOffline.Name = "gbOffline";
            this.gbOffline.Size = new System.Drawing.Size(596, 60);
            this.gbOffline.TabIndex = 0;
            this.gbOffline.TabStop = false;
            this.gbOffline.Text = "Offline access";
            // 
            // rbOnline
            // 
            this.rbOnline.Location = new System.Drawing.Point(8, 36);
            this.rbOnline.Name = "rbOnline";
            this.rbOnline.Size = new System.Drawing.Size(564, 20);
            this.rbOnline.TabIndex = 1;
            this.rbOnline.TabStop = true;
            this.rbOnline.Text = "O&nly online access";
            this.rbOnline.UseVisualStyleBackColor = true;
            this.rbOnline.CheckedChanged += new System.EventHandler(this.rbOnline_CheckedChanged);
            // 
            // rbAllowOffline
            // 
            this.rbAllowOffline.Location = new System.Drawing.Point(8, 16);
            this.rbAllowOffline.Name = "rbAllowOffline";
            this.rbAllowOffline.Size = new System.Drawing.Size(564, 20);
            this.rbAllowOffline.TabIndex = 0;
            this.rbAllowOffline.TabStop = true;
            this.rbAllowOffline.Text = "&Allow users to check out offline copies";
            this.rbAllowOffline.UseVisualStyleBackColor = true;
            this.rbAllowOffline.CheckedChanged += new System.EventHandler(this.rbAllowOffline_CheckedChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.tabControl1.Controls.Add(this.tpPermissions);
            this.tabControl1.Controls.Add(this.tpAffectedResources);
            this.tabControl1.Location = new System.Drawing.Point(4, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(616, 356);
            this.tabControl1.TabIndex = 8;
            // 
            // tpPermissions
            // 
            this.tpPermissions.Controls.Add(this.gbOffline);
            this.tpPermissions.Controls.Add(this.llAdd);
            this.tpPermissions.Controls.Add(this.objectPermissionDetailsDataGridView);
            this.tpPermissions.Controls.Add(this.llRemove);
            this.tpPermissions.Location = new System.Drawing.Point(4, 22);
            this.tpPermissions.Name = "tpPermissions";
            this.tpPermissions.Padding = new System.Windows.Forms.Padding(3);
            this.tpPermissions.Size = new System.Drawing.Size(608, 330);
            this.tpPermissions.TabIndex = 0;
            this.tpPermissions.Text = "Permissions";
            this.tpPermissions.UseVisualStyleBackColor = true;
            // 
            // tpAffectedResources
            // 
            this.tpAffectedResources.Controls.Add(this.lvAffectedResources);
            this.tpAffectedResources.Location = new System.Drawing.Point(4, 22);
            this.tpAffectedResources.Name = "tpAffectedResources";
            this.tpAffectedResources.Padding = new System.Windows.Forms.Padding(3);
            this.tpAffectedResources.Size = new System.Drawing.Size(608, 330);
            this.tpAffectedResources.TabIndex = 1;
            this.tpAffectedResources.Text = "Affected resources";
            this.tpAffectedResources.UseVisualStyleBackColor = true;
            // 
            // lvAffectedResources
            // 
            this.lvAffectedResources.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.lvAffectedResources.Location = new System.Drawing.Point(4, 4);
            this.lvAffectedResources.Name = "lvAffectedResources";
            this.lvAffectedResources.Size = new System.Drawing.Size(600, 324);
            this.lvAffectedResources.TabIndex = 0;
            this.lvAffectedResources.UseCompatibleStateImageBehavior = false;
            this.lvAffectedResources.View = System.Windows.Forms.View.List;
            // 
            // PermissionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(620, 390);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 359);
            this.Name = "PermissionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Permissions";
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PermissionForm_KeyDown);
            this.gbOffline.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tpPermissions.ResumeLayout(false);
            this.tpAffectedResources.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
        private RentaZo.Controls.Grids.DataGridViewEx objectPermissionDetailsDataGridView;
        private System.Windows.Forms.DataGridViewImageColumn typeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llRemove;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llAdd;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.GroupBox gbOffline;
        private System.Windows.Forms.RadioButton rbOnline;
        private System.Windows.Forms.RadioButton rbAllowOffline;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpPermissions;
        private System.Windows.Forms.TabPage tpAffectedResources;
        private System.Windows.Forms.ListView lvAffectedResources;
	}
}
