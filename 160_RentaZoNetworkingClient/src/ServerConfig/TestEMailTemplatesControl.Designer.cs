namespace RentaZo.Networking.Client.ServerConfig
{
  partial class TestEMailTemplatesControl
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
      this.lblEMailAddress = new System.Windows.Forms.Label();
      this.tbEMailAddress = new System.Windows.Forms.TextBox();
      this.btnTestCheckedEMails = new System.Windows.Forms.Button();
      this.dgvEMailTemplates = new System.Windows.Forms.DataGridView();
      this.eMailTemplateDisplayInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this.btnSelectAll = new System.Windows.Forms.Button();
      this.btnUnselectAll = new System.Windows.Forms.Button();
      this.gbRecipient = new System.Windows.Forms.GroupBox();
      this.tlpRecipient = new System.Windows.Forms.TableLayoutPanel();
      this.gbNotifications = new System.Windows.Forms.GroupBox();
      this.tlpNotifications = new System.Windows.Forms.TableLayoutPanel();
      this.gbStylesheet = new System.Windows.Forms.GroupBox();
      this.tlpStylesheet = new System.Windows.Forms.TableLayoutPanel();
      this.btnUpload = new System.Windows.Forms.Button();
      this.btnRevert = new System.Windows.Forms.Button();
      this.btnDownload = new System.Windows.Forms.Button();
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.sendNotificationDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.editColumn = new System.Windows.Forms.DataGridViewLinkColumn();
      this.testColumn = new System.Windows.Forms.DataGridViewLinkColumn();
      ((System.ComponentModel.ISupportInitialize)(this.dgvEMailTemplates)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.eMailTemplateDisplayInfoBindingSource)).BeginInit();
      this.gbRecipient.SuspendLayout();
      this.tlpRecipient.SuspendLayout();
      this.gbNotifications.SuspendLayout();
      this.tlpNotifications.SuspendLayout();
      this.gbStylesheet.SuspendLayout();
      this.tlpStylesheet.SuspendLayout();
      this.tableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblEMailAddress
      // 
      this.lblEMailAddress.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblEMailAddress.Location = new System.Drawing.Point(3, 0);
      this.lblEMailAddress.Name = "lblEMailAddress";
      this.lblEMailAddress.Size = new System.Drawing.Size(160, 29);
      this.lblEMailAddress.TabIndex = 0;
      this.lblEMailAddress.Text = "&Recipient";
      this.lblEMailAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // tbEMailAddress
      // 
      this.tbEMailAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbEMailAddress.Location = new System.Drawing.Point(169, 3);
      this.tbEMailAddress.Name = "tbEMailAddress";
      this.tbEMailAddress.Size = new System.Drawing.Size(364, 20);
      this.tbEMailAddress.TabIndex = 1;
      // 
      // btnTestCheckedEMails
      // 
      this.btnTestCheckedEMails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.btnTestCheckedEMails.Location = new System.Drawing.Point(169, 32);
      this.btnTestCheckedEMails.Name = "btnTestCheckedEMails";
      this.btnTestCheckedEMails.Size = new System.Drawing.Size(364, 23);
      this.btnTestCheckedEMails.TabIndex = 2;
      this.btnTestCheckedEMails.Text = "&Test all checked notifications";
      this.btnTestCheckedEMails.UseVisualStyleBackColor = true;
      this.btnTestCheckedEMails.Click += new System.EventHandler(this.btnTestCheckedEMails_Click);
      // 
      // dgvEMailTemplates
      // 
      this.dgvEMailTemplates.AllowUserToAddRows = false;
      this.dgvEMailTemplates.AllowUserToDeleteRows = false;
      this.dgvEMailTemplates.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.dgvEMailTemplates.AutoGenerateColumns = false;
      this.dgvEMailTemplates.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
      this.dgvEMailTemplates.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dgvEMailTemplates.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.dgvEMailTemplates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgvEMailTemplates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.sendNotificationDataGridViewCheckBoxColumn,
            this.editColumn,
            this.testColumn});
      this.tlpNotifications.SetColumnSpan(this.dgvEMailTemplates, 3);
      this.dgvEMailTemplates.DataSource = this.eMailTemplateDisplayInfoBindingSource;
      this.dgvEMailTemplates.Location = new System.Drawing.Point(3, 3);
      this.dgvEMailTemplates.MultiSelect = false;
      this.dgvEMailTemplates.Name = "dgvEMailTemplates";
      this.dgvEMailTemplates.RowHeadersVisible = false;
      this.dgvEMailTemplates.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.dgvEMailTemplates.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgvEMailTemplates.Size = new System.Drawing.Size(530, 210);
      this.dgvEMailTemplates.TabIndex = 3;
      this.dgvEMailTemplates.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvEMailTemplates_CellContentClick);
      this.dgvEMailTemplates.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgvEMailTemplates_DataBindingComplete);
      this.dgvEMailTemplates.SelectionChanged += new System.EventHandler(this.dgvEMailTemplates_SelectionChanged);
      // 
      // eMailTemplateDisplayInfoBindingSource
      // 
      this.eMailTemplateDisplayInfoBindingSource.DataSource = typeof(EMailTemplateDisplayInfo);
      // 
      // btnSelectAll
      // 
      this.btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnSelectAll.Location = new System.Drawing.Point(3, 219);
      this.btnSelectAll.Name = "btnSelectAll";
      this.btnSelectAll.Size = new System.Drawing.Size(165, 23);
      this.btnSelectAll.TabIndex = 4;
      this.btnSelectAll.Text = "&Select all";
      this.btnSelectAll.UseVisualStyleBackColor = true;
      this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
      // 
      // btnUnselectAll
      // 
      this.btnUnselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnUnselectAll.Location = new System.Drawing.Point(174, 219);
      this.btnUnselectAll.Name = "btnUnselectAll";
      this.btnUnselectAll.Size = new System.Drawing.Size(165, 23);
      this.btnUnselectAll.TabIndex = 5;
      this.btnUnselectAll.Text = "&Unselect all";
      this.btnUnselectAll.UseVisualStyleBackColor = true;
      this.btnUnselectAll.Click += new System.EventHandler(this.btnUnselectAll_Click);
      // 
      // gbRecipient
      // 
      this.gbRecipient.AutoSize = true;
      this.gbRecipient.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.gbRecipient.Controls.Add(this.tlpRecipient);
      this.gbRecipient.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbRecipient.Location = new System.Drawing.Point(3, 3);
      this.gbRecipient.Name = "gbRecipient";
      this.gbRecipient.Size = new System.Drawing.Size(542, 77);
      this.gbRecipient.TabIndex = 7;
      this.gbRecipient.TabStop = false;
      this.gbRecipient.Text = "Recipient";
      // 
      // tlpRecipient
      // 
      this.tlpRecipient.AutoSize = true;
      this.tlpRecipient.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpRecipient.ColumnCount = 2;
      this.tlpRecipient.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpRecipient.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpRecipient.Controls.Add(this.lblEMailAddress, 0, 0);
      this.tlpRecipient.Controls.Add(this.btnTestCheckedEMails, 1, 1);
      this.tlpRecipient.Controls.Add(this.tbEMailAddress, 1, 0);
      this.tlpRecipient.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpRecipient.Location = new System.Drawing.Point(3, 16);
      this.tlpRecipient.Name = "tlpRecipient";
      this.tlpRecipient.RowCount = 2;
      this.tlpRecipient.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tlpRecipient.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tlpRecipient.Size = new System.Drawing.Size(536, 58);
      this.tlpRecipient.TabIndex = 3;
      // 
      // gbNotifications
      // 
      this.gbNotifications.Controls.Add(this.tlpNotifications);
      this.gbNotifications.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbNotifications.Location = new System.Drawing.Point(3, 86);
      this.gbNotifications.Name = "gbNotifications";
      this.gbNotifications.Size = new System.Drawing.Size(542, 264);
      this.gbNotifications.TabIndex = 8;
      this.gbNotifications.TabStop = false;
      this.gbNotifications.Text = "Notifications";
      // 
      // tlpNotifications
      // 
      this.tlpNotifications.ColumnCount = 3;
      this.tlpNotifications.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpNotifications.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpNotifications.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpNotifications.Controls.Add(this.dgvEMailTemplates, 0, 0);
      this.tlpNotifications.Controls.Add(this.btnUnselectAll, 1, 1);
      this.tlpNotifications.Controls.Add(this.btnSelectAll, 0, 1);
      this.tlpNotifications.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpNotifications.Location = new System.Drawing.Point(3, 16);
      this.tlpNotifications.Name = "tlpNotifications";
      this.tlpNotifications.RowCount = 2;
      this.tlpNotifications.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpNotifications.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpNotifications.Size = new System.Drawing.Size(536, 245);
      this.tlpNotifications.TabIndex = 6;
      // 
      // gbStylesheet
      // 
      this.gbStylesheet.AutoSize = true;
      this.gbStylesheet.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.gbStylesheet.Controls.Add(this.tlpStylesheet);
      this.gbStylesheet.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbStylesheet.Location = new System.Drawing.Point(3, 356);
      this.gbStylesheet.Name = "gbStylesheet";
      this.gbStylesheet.Size = new System.Drawing.Size(542, 48);
      this.gbStylesheet.TabIndex = 9;
      this.gbStylesheet.TabStop = false;
      this.gbStylesheet.Text = "Stylesheet";
      // 
      // tlpStylesheet
      // 
      this.tlpStylesheet.AutoSize = true;
      this.tlpStylesheet.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpStylesheet.ColumnCount = 4;
      this.tlpStylesheet.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpStylesheet.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpStylesheet.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpStylesheet.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpStylesheet.Controls.Add(this.btnUpload, 0, 0);
      this.tlpStylesheet.Controls.Add(this.btnRevert, 2, 0);
      this.tlpStylesheet.Controls.Add(this.btnDownload, 1, 0);
      this.tlpStylesheet.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpStylesheet.Location = new System.Drawing.Point(3, 16);
      this.tlpStylesheet.Name = "tlpStylesheet";
      this.tlpStylesheet.RowCount = 1;
      this.tlpStylesheet.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpStylesheet.Size = new System.Drawing.Size(536, 29);
      this.tlpStylesheet.TabIndex = 9;
      // 
      // btnUpload
      // 
      this.btnUpload.Location = new System.Drawing.Point(3, 3);
      this.btnUpload.Name = "btnUpload";
      this.btnUpload.Size = new System.Drawing.Size(170, 23);
      this.btnUpload.TabIndex = 6;
      this.btnUpload.Text = "Upload new &CSS";
      this.btnUpload.UseVisualStyleBackColor = true;
      this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
      // 
      // btnRevert
      // 
      this.btnRevert.Location = new System.Drawing.Point(355, 3);
      this.btnRevert.Name = "btnRevert";
      this.btnRevert.Size = new System.Drawing.Size(170, 23);
      this.btnRevert.TabIndex = 8;
      this.btnRevert.Text = "Re&vert to default";
      this.btnRevert.UseVisualStyleBackColor = true;
      this.btnRevert.Click += new System.EventHandler(this.btnRevert_Click);
      // 
      // btnDownload
      // 
      this.btnDownload.Location = new System.Drawing.Point(179, 3);
      this.btnDownload.Name = "btnDownload";
      this.btnDownload.Size = new System.Drawing.Size(170, 23);
      this.btnDownload.TabIndex = 7;
      this.btnDownload.Text = "&Download current CSS";
      this.btnDownload.UseVisualStyleBackColor = true;
      this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
      // 
      // tableLayoutPanel
      // 
      this.tableLayoutPanel.ColumnCount = 1;
      this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel.Controls.Add(this.gbRecipient, 0, 0);
      this.tableLayoutPanel.Controls.Add(this.gbStylesheet, 0, 2);
      this.tableLayoutPanel.Controls.Add(this.gbNotifications, 0, 1);
      this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      this.tableLayoutPanel.RowCount = 3;
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.Size = new System.Drawing.Size(548, 407);
      this.tableLayoutPanel.TabIndex = 6;
      // 
      // dataGridViewTextBoxColumn1
      // 
      this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.dataGridViewTextBoxColumn1.DataPropertyName = "NotificationType";
      this.dataGridViewTextBoxColumn1.HeaderText = "Notification type";
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.ReadOnly = true;
      // 
      // sendNotificationDataGridViewCheckBoxColumn
      // 
      this.sendNotificationDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.sendNotificationDataGridViewCheckBoxColumn.DataPropertyName = "SendNotification";
      this.sendNotificationDataGridViewCheckBoxColumn.FalseValue = "False";
      this.sendNotificationDataGridViewCheckBoxColumn.HeaderText = "Test";
      this.sendNotificationDataGridViewCheckBoxColumn.Name = "sendNotificationDataGridViewCheckBoxColumn";
      this.sendNotificationDataGridViewCheckBoxColumn.TrueValue = "True";
      this.sendNotificationDataGridViewCheckBoxColumn.Width = 34;
      // 
      // editColumn
      // 
      this.editColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.editColumn.HeaderText = "";
      this.editColumn.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
      this.editColumn.Name = "editColumn";
      this.editColumn.ReadOnly = true;
      this.editColumn.Text = "Edit";
      this.editColumn.UseColumnTextForLinkValue = true;
      this.editColumn.Width = 5;
      // 
      // testColumn
      // 
      this.testColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.testColumn.HeaderText = "";
      this.testColumn.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
      this.testColumn.Name = "testColumn";
      this.testColumn.ReadOnly = true;
      this.testColumn.Text = "Test";
      this.testColumn.UseColumnTextForLinkValue = true;
      this.testColumn.Width = 5;
      // 
      // TestEMailTemplatesControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel);
      this.Name = "TestEMailTemplatesControl";
      this.Size = new System.Drawing.Size(548, 407);
      ((System.ComponentModel.ISupportInitialize)(this.dgvEMailTemplates)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.eMailTemplateDisplayInfoBindingSource)).EndInit();
      this.gbRecipient.ResumeLayout(false);
      this.gbRecipient.PerformLayout();
      this.tlpRecipient.ResumeLayout(false);
      this.tlpRecipient.PerformLayout();
      this.gbNotifications.ResumeLayout(false);
      this.tlpNotifications.ResumeLayout(false);
      this.gbStylesheet.ResumeLayout(false);
      this.gbStylesheet.PerformLayout();
      this.tlpStylesheet.ResumeLayout(false);
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.Label lblEMailAddress;
    private System.Windows.Forms.TextBox tbEMailAddress;
    private System.Windows.Forms.Button btnTestCheckedEMails;
    private System.Windows.Forms.DataGridView dgvEMailTemplates;
    private System.Windows.Forms.Button btnSelectAll;
    private System.Windows.Forms.Button btnUnselectAll;
    private System.Windows.Forms.BindingSource eMailTemplateDisplayInfoBindingSource;
    private System.Windows.Forms.GroupBox gbRecipient;
    private System.Windows.Forms.GroupBox gbNotifications;
    private System.Windows.Forms.GroupBox gbStylesheet;
    private System.Windows.Forms.Button btnRevert;
    private System.Windows.Forms.Button btnDownload;
    private System.Windows.Forms.Button btnUpload;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel tlpNotifications;
    private System.Windows.Forms.TableLayoutPanel tlpRecipient;
    private System.Windows.Forms.TableLayoutPanel tlpStylesheet;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private System.Windows.Forms.DataGridViewCheckBoxColumn sendNotificationDataGridViewCheckBoxColumn;
    private System.Windows.Forms.DataGridViewLinkColumn editColumn;
    private System.Windows.Forms.DataGridViewLinkColumn testColumn;
  }
}
