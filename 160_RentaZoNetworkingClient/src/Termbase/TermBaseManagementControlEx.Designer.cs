namespace RentaZo.Networking.Client.Termbase
{
    partial class TermBaseManagementControlEx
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblDelete = new System.Windows.Forms.LinkLabel();
            this.lblCreateAddNew = new System.Windows.Forms.LinkLabel();
            this.lblImport = new System.Windows.Forms.LinkLabel();
            this.lblExport = new System.Windows.Forms.LinkLabel();
            this.cbFilterProject = new System.Windows.Forms.ComboBox();
            this.projectsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.llSetPermissions = new System.Windows.Forms.LinkLabel();
            this.lblFilterProject = new System.Windows.Forms.Label();
            this.cbFilterClient = new System.Windows.Forms.ComboBox();
            this.clientsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.gbFilter = new System.Windows.Forms.GroupBox();
            this.lblFilterClient = new System.Windows.Forms.Label();
            this.cbFilterLang2 = new System.Windows.Forms.ComboBox();
            this.lang2BindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.lblFilterTarget = new System.Windows.Forms.Label();
            this.cbFilterLang1 = new System.Windows.Forms.ComboBox();
            this.lang1BindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.lblFilterLang1 = new System.Windows.Forms.Label();
            this.lblOfflineAccess = new System.Windows.Forms.LinkLabel();
            this.dgvTBs = new RentaZo.Controls.DataGridViewEx();
            this.colPublished = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSource = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTarget = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tBInfoGUIBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.lblProperties = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.projectsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientsBindingSource)).BeginInit();
            this.gbFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lang2BindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lang1BindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTBs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tBInfoGUIBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDelete
            // 
            this.lblDelete.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblDelete.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblDelete.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDelete.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblDelete.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblDelete.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
            this.lblDelete.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblDelete.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblDelete.Location = new System.Drawing.Point(324, 292);
            this.lblDelete.Name = "lblDelete";
            this.lblDelete.Size = new System.Drawing.Size(300, 20);
            this.lblDelete.TabIndex = 20;
            this.lblDelete.TabStop = true;
            this.lblDelete.Text = "• Delete";
            this.lblDelete.UseCompatibleTextRendering = true;
            this.lblDelete.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblDelete.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblDelete_LinkClicked);
            // 
            // lblCreateAddNew
            // 
            this.lblCreateAddNew.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblCreateAddNew.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblCreateAddNew.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblCreateAddNew.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblCreateAddNew.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblCreateAddNew.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
            this.lblCreateAddNew.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblCreateAddNew.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblCreateAddNew.Location = new System.Drawing.Point(324, 272);
            this.lblCreateAddNew.Name = "lblCreateAddNew";
            this.lblCreateAddNew.Size = new System.Drawing.Size(300, 20);
            this.lblCreateAddNew.TabIndex = 19;
            this.lblCreateAddNew.TabStop = true;
            this.lblCreateAddNew.Text = "• Create/publish new";
            this.lblCreateAddNew.UseCompatibleTextRendering = true;
            this.lblCreateAddNew.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblCreateAddNew.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCreateAddNew_LinkClicked);
            // 
            // lblImport
            // 
            this.lblImport.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblImport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblImport.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblImport.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblImport.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblImport.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
            this.lblImport.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblImport.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblImport.Location = new System.Drawing.Point(4, 332);
            this.lblImport.Name = "lblImport";
            this.lblImport.Size = new System.Drawing.Size(300, 20);
            this.lblImport.TabIndex = 18;
            this.lblImport.TabStop = true;
            this.lblImport.Text = "• Import";
            this.lblImport.UseCompatibleTextRendering = true;
            this.lblImport.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblImport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblImport_LinkClicked);
            // 
            // lblExport
            // 
            this.lblExport.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblExport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblExport.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblExport.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblExport.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblExport.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
            this.lblExport.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblExport.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblExport.Location = new System.Drawing.Point(4, 312);
            this.lblExport.Name = "lblExport";
            this.lblExport.Size = new System.Drawing.Size(300, 20);
            this.lblExport.TabIndex = 17;
            this.lblExport.TabStop = true;
            this.lblExport.Text = "• Export";
            this.lblExport.UseCompatibleTextRendering = true;
            this.lblExport.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblExport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblExport_LinkClicked);
            // 
            // cbFilterProject
            // 
            this.cbFilterProject.DataSource = this.projectsBindingSource;
            this.cbFilterProject.DisplayMember = "Name";
            this.cbFilterProject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterProject.FormattingEnabled = true;
            this.cbFilterProject.Location = new System.Drawing.Point(464, 40);
            this.cbFilterProject.Name = "cbFilterProject";
            this.cbFilterProject.Size = new System.Drawing.Size(140, 21);
            this.cbFilterProject.TabIndex = 7;
            this.cbFilterProject.ValueMember = "Value";
            this.cbFilterProject.SelectedIndexChanged += new System.EventHandler(this.cbFilterClient_SelectedIndexChanged);
            // 
            // projectsBindingSource
            // 
            this.projectsBindingSource.DataSource = typeof(NameValueItem);
            // 
            // llSetPermissions
            // 
            this.llSetPermissions.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llSetPermissions.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.llSetPermissions.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.llSetPermissions.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llSetPermissions.ImeMode = System.Windows.Forms.ImeMode.On;
            this.llSetPermissions.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
            this.llSetPermissions.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llSetPermissions.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llSetPermissions.Location = new System.Drawing.Point(4, 272);
            this.llSetPermissions.Name = "llSetPermissions";
            this.llSetPermissions.Size = new System.Drawing.Size(300, 20);
            this.llSetPermissions.TabIndex = 16;
            this.llSetPermissions.TabStop = true;
            this.llSetPermissions.Text = "• Set permissions";
            this.llSetPermissions.UseCompatibleTextRendering = true;
            this.llSetPermissions.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llSetPermissions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llSetPermissions_LinkClicked);
            // 
            // lblFilterProject
            // 
            this.lblFilterProject.Location = new System.Drawing.Point(344, 44);
            this.lblFilterProject.Name = "lblFilterProject";
            this.lblFilterProject.Size = new System.Drawing.Size(113, 20);
            this.lblFilterProject.TabIndex = 6;
            this.lblFilterProject.Text = "&Project";
            // 
            // cbFilterClient
            // 
            this.cbFilterClient.DataSource = this.clientsBindingSource;
            this.cbFilterClient.DisplayMember = "Name";
            this.cbFilterClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterClient.FormattingEnabled = true;
            this.cbFilterClient.Location = new System.Drawing.Point(156, 40);
            this.cbFilterClient.Name = "cbFilterClient";
            this.cbFilterClient.Size = new System.Drawing.Size(140, 21);
            this.cbFilterClient.TabIndex = 5;
            this.cbFilterClient.ValueMember = "Value";
            this.cbFilterClient.SelectedIndexChanged += new System.EventHandler(this.cbFilterClient_SelectedIndexChanged);
            // 
            // clientsBindingSource
            // 
            this.clientsBindingSource.DataSource = typeof(NameValueItem);
            // 
            // gbFilter
            // 
            this.gbFilter.Controls.Add(this.cbFilterProject);
            this.gbFilter.Controls.Add(this.lblFilterProject);
            this.gbFilter.Controls.Add(this.cbFilterClient);
            this.gbFilter.Controls.Add(this.lblFilterClient);
            this.gbFilter.Controls.Add(this.cbFilterLang2);
            this.gbFilter.Controls.Add(this.lblFilterTarget);
            this.gbFilter.Controls.Add(this.cbFilterLang1);
            this.gbFilter.Controls.Add(this.lblFilterLang1);
            this.gbFilter.Location = new System.Drawing.Point(0, 0);
            this.gbFilter.Name = "gbFilter";
            this.gbFilter.Size = new System.Drawing.Size(620, 68);
            this.gbFilter.TabIndex = 15;
            this.gbFilter.TabStop = false;
            this.gbFilter.Text = "Filter";
            // 
            // lblFilterClient
            // 
            this.lblFilterClient.Location = new System.Drawing.Point(4, 44);
            this.lblFilterClient.Name = "lblFilterClient";
            this.lblFilterClient.Size = new System.Drawing.Size(152, 20);
            this.lblFilterClient.TabIndex = 4;
            this.lblFilterClient.Text = "C&lient";
            // 
            // cbFilterLang2
            // 
            this.cbFilterLang2.DataSource = this.lang2BindingSource;
            this.cbFilterLang2.DisplayMember = "Name";
            this.cbFilterLang2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterLang2.FormattingEnabled = true;
            this.cbFilterLang2.Location = new System.Drawing.Point(464, 12);
            this.cbFilterLang2.Name = "cbFilterLang2";
            this.cbFilterLang2.Size = new System.Drawing.Size(140, 21);
            this.cbFilterLang2.TabIndex = 3;
            this.cbFilterLang2.ValueMember = "Value";
            this.cbFilterLang2.SelectedIndexChanged += new System.EventHandler(this.cbFilterClient_SelectedIndexChanged);
            // 
            // lang2BindingSource
            // 
            this.lang2BindingSource.DataSource = typeof(NameValueItem);
            // 
            // lblFilterTarget
            // 
            this.lblFilterTarget.Location = new System.Drawing.Point(344, 16);
            this.lblFilterTarget.Name = "lblFilterTarget";
            this.lblFilterTarget.Size = new System.Drawing.Size(113, 20);
            this.lblFilterTarget.TabIndex = 2;
            this.lblFilterTarget.Text = "Language &2";
            // 
            // cbFilterLang1
            // 
            this.cbFilterLang1.DataSource = this.lang1BindingSource;
            this.cbFilterLang1.DisplayMember = "Name";
            this.cbFilterLang1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterLang1.FormattingEnabled = true;
            this.cbFilterLang1.Location = new System.Drawing.Point(156, 12);
            this.cbFilterLang1.Name = "cbFilterLang1";
            this.cbFilterLang1.Size = new System.Drawing.Size(140, 21);
            this.cbFilterLang1.TabIndex = 1;
            this.cbFilterLang1.ValueMember = "Value";
            this.cbFilterLang1.SelectedIndexChanged += new System.EventHandler(this.cbFilterClient_SelectedIndexChanged);
            // 
            // lang1BindingSource
            // 
            this.lang1BindingSource.DataSource = typeof(NameValueItem);
            // 
            // lblFilterLang1
            // 
            this.lblFilterLang1.Location = new System.Drawing.Point(4, 16);
            this.lblFilterLang1.Name = "lblFilterLang1";
            this.lblFilterLang1.Size = new System.Drawing.Size(152, 20);
            this.lblFilterLang1.TabIndex = 0;
            this.lblFilterLang1.Text = "Language &1";
            // 
            // lblOfflineAccess
            // 
            this.lblOfflineAccess.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblOfflineAccess.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblOfflineAccess.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblOfflineAccess.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblOfflineAccess.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblOfflineAccess.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
            this.lblOfflineAccess.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblOfflineAccess.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblOfflineAccess.Location = new System.Drawing.Point(4, 292);
            this.lblOfflineAccess.Name = "lblOfflineAccess";
            this.lblOfflineAccess.Size = new System.Drawing.Size(300, 20);
            this.lblOfflineAccess.TabIndex = 21;
            this.lblOfflineAccess.TabStop = true;
            this.lblOfflineAccess.Text = "• Offline access";
            this.lblOfflineAccess.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblOfflineAccess.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblOfflineAccess_LinkClicked);
            // 
            // dgvTBs
            // 
            this.dgvTBs.AllowUserToAddRows = false;
            this.dgvTBs.AllowUserToDeleteRows = false;
            this.dgvTBs.AllowUserToResizeColumns = false;
            this.dgvTBs.AllowUserToResizeRows = false;
            this.dgvTBs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgvTBs.AutoGenerateColumns = false;
            this.dgvTBs.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.dgvTBs.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvTBs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPublished,
            this.colName,
            this.colSource,
            this.colTarget});
            this.dgvTBs.DataSource = this.tBInfoGUIBindingSource;
            this.dgvTBs.GridColor = System.Drawing.Color.Lavender;
            this.dgvTBs.Location = new System.Drawing.Point(0, 76);
            this.dgvTBs.MultiSelect = false;
            this.dgvTBs.Name = "dgvTBs";
            this.dgvTBs.RowHeadersVisible = false;
            this.dgvTBs.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvTBs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvTBs.ShowCellToolTips = false;
            this.dgvTBs.Size = new System.Drawing.Size(620, 190);
            this.dgvTBs.TabIndex = 22;
            this.dgvTBs.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvTBs_CellValueChanged);
            this.dgvTBs.CurrentCellChanged += new System.EventHandler(this.dgvTBs_CurrentCellChanged);
            this.dgvTBs.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dgvTBs_CellToolTipTextNeeded);
            this.dgvTBs.SelectionChanged += new System.EventHandler(this.dgvTBs_SelectionChanged);
            this.dgvTBs.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvTBs_CellContentClick);
            // 
            // colPublished
            // 
            this.colPublished.DataPropertyName = "Published";
            this.colPublished.FalseValue = "false";
            this.colPublished.HeaderText = "";
            this.colPublished.Name = "colPublished";
            this.colPublished.TrueValue = "true";
            this.colPublished.Width = 20;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName.DataPropertyName = "Name";
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colSource
            // 
            this.colSource.DataPropertyName = "Language1";
            this.colSource.HeaderText = "Language1";
            this.colSource.Name = "colSource";
            this.colSource.ReadOnly = true;
            // 
            // colTarget
            // 
            this.colTarget.DataPropertyName = "Language2";
            this.colTarget.HeaderText = "Language2";
            this.colTarget.Name = "colTarget";
            this.colTarget.ReadOnly = true;
            // 
            // lblProperties
            // 
            this.lblProperties.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblProperties.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblProperties.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblProperties.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblProperties.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblProperties.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
            this.lblProperties.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblProperties.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblProperties.Location = new System.Drawing.Point(324, 312);
            this.lblProperties.Name = "lblProperties";
            this.lblProperties.Size = new System.Drawing.Size(300, 20);
            this.lblProperties.TabIndex = 23;
            this.lblProperties.TabStop = true;
            this.lblProperties.Text = "• Properties";
            this.lblProperties.UseCompatibleTextRendering = true;
            this.lblProperties.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblProperties.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblProperties_LinkClicked);
            // 
            // TermBaseManagementControlEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblProperties);
            this.Controls.Add(this.dgvTBs);
            this.Controls.Add(this.lblDelete);
            this.Controls.Add(this.lblCreateAddNew);
            this.Controls.Add(this.lblImport);
            this.Controls.Add(this.lblExport);
            this.Controls.Add(this.llSetPermissions);
            this.Controls.Add(this.gbFilter);
            this.Controls.Add(this.lblOfflineAccess);
            this.Name = "TermBaseManagementControlEx";
            this.Size = new System.Drawing.Size(620, 352);
            ((System.ComponentModel.ISupportInitialize)(this.projectsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientsBindingSource)).EndInit();
            this.gbFilter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lang2BindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lang1BindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTBs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tBInfoGUIBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.LinkLabel lblDelete;
        private System.Windows.Forms.LinkLabel lblCreateAddNew;
        private System.Windows.Forms.LinkLabel lblImport;
        private System.Windows.Forms.LinkLabel lblExport;
        private System.Windows.Forms.ComboBox cbFilterProject;
        private System.Windows.Forms.LinkLabel llSetPermissions;
        private System.Windows.Forms.Label lblFilterProject;
        private System.Windows.Forms.ComboBox cbFilterClient;
        private System.Windows.Forms.GroupBox gbFilter;
        private System.Windows.Forms.Label lblFilterClient;
        private System.Windows.Forms.ComboBox cbFilterLang2;
        private System.Windows.Forms.Label lblFilterTarget;
        private System.Windows.Forms.ComboBox cbFilterLang1;
        private System.Windows.Forms.Label lblFilterLang1;
        private System.Windows.Forms.LinkLabel lblOfflineAccess;
        private RentaZo.Controls.DataGridViewEx dgvTBs;
        private System.Windows.Forms.BindingSource tBInfoGUIBindingSource;
        private System.Windows.Forms.BindingSource projectsBindingSource;
        private System.Windows.Forms.BindingSource clientsBindingSource;
        private System.Windows.Forms.BindingSource lang2BindingSource;
        private System.Windows.Forms.BindingSource lang1BindingSource;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colPublished;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTarget;
        private System.Windows.Forms.LinkLabel lblProperties;
    }
}
