namespace RentaZo.Networking.Client.CMSGateway
{
	partial class CGConnectionsConfigPage
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent ()
		{
			this.components = new System.ComponentModel.Container ();
			this.dgvConnections = new RentaZo.Controls.Grids.DataGridViewEx ();
			this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn ();
			this.ClientName = new System.Windows.Forms.DataGridViewTextBoxColumn ();
			this.ClientId = new System.Windows.Forms.DataGridViewTextBoxColumn ();
			this.RootUrl = new System.Windows.Forms.DataGridViewTextBoxColumn ();
			this.cmsGatewayConnectionViewModelBindingSource = new System.Windows.Forms.BindingSource (this.components);
			this.btnAddConnection = new System.Windows.Forms.Button ();
			this.btnDeleteConnection = new System.Windows.Forms.Button ();
			this.imageList = new System.Windows.Forms.ImageList (this.components);
			this.cmsGatewayConnectionManagerViewModelBindingSource = new System.Windows.Forms.BindingSource (this.components);
			this.cmsGatewayClientViewModelBindingSource = new System.Windows.Forms.BindingSource (this.components);
			this.tcManagement = new System.Windows.Forms.TabControl ();
			this.tpConnectionManagement = new System.Windows.Forms.TabPage ();
			this.projectsPanel = new System.Windows.Forms.Panel ();
			this.gbConnectionDetails = new System.Windows.Forms.GroupBox ();
			this.pbCopy = new System.Windows.Forms.Button ();
			this.cbCallbackSecret = new System.Windows.Forms.CheckBox ();
			this.pbCallbackSecretWand = new System.Windows.Forms.Button ();
			this.tbCallbackSecret = new System.Windows.Forms.TextBox ();
			this.lbCallbackSecret = new System.Windows.Forms.Label ();
			this.cbConnectionManager = new System.Windows.Forms.ComboBox ();
			this.lbConnectionManager = new System.Windows.Forms.Label ();
			this.cgMultiLanguageSelector = new CGMultiLanguageSelector ();
			this.cbClient = new System.Windows.Forms.ComboBox ();
			this.pbAddClient = new System.Windows.Forms.Button ();
			this.pbEditClient = new System.Windows.Forms.Button ();
			this.pbCollectionKeyWand = new System.Windows.Forms.Button ();
			this.pbOpenUrl = new System.Windows.Forms.Button ();
			this.btnCancelEdit = new System.Windows.Forms.Button ();
			this.btnSaveEdit = new System.Windows.Forms.Button ();
			this.llCopyConfig = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx ();
			this.btnEditConnection = new System.Windows.Forms.Button ();
			this.tbConnectionKey = new System.Windows.Forms.TextBox ();
			this.tbRootUrl = new System.Windows.Forms.TextBox ();
			this.tbClientEmail = new System.Windows.Forms.TextBox ();
			this.tbConnectionName = new System.Windows.Forms.TextBox ();
			this.lbWP = new System.Windows.Forms.Label ();
			this.lbConnectionKey = new System.Windows.Forms.Label ();
			this.lbRootUrl = new System.Windows.Forms.Label ();
			this.lbCMSType = new System.Windows.Forms.Label ();
			this.lbClientEmail = new System.Windows.Forms.Label ();
			this.lbClientName = new System.Windows.Forms.Label ();
			this.lbConnectionName = new System.Windows.Forms.Label ();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn ();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn ();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn ();
			this.toolTip = new System.Windows.Forms.ToolTip (this.components);
			this.lblInfo = new System.Windows.Forms.Label ();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel ();
			((System.ComponentModel.ISupportInitialize)(this.dgvConnections)).BeginInit ();
			((System.ComponentModel.ISupportInitialize)(this.cmsGatewayConnectionViewModelBindingSource)).BeginInit ();
			((System.ComponentModel.ISupportInitialize)(this.cmsGatewayConnectionManagerViewModelBindingSource)).BeginInit ();
			((System.ComponentModel.ISupportInitialize)(this.cmsGatewayClientViewModelBindingSource)).BeginInit ();
			this.tcManagement.SuspendLayout ();
			this.tpConnectionManagement.SuspendLayout ();
			this.projectsPanel.SuspendLayout ();
			this.gbConnectionDetails.SuspendLayout ();
			this.tableLayoutPanel.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// dgvConnections
			// 
			this.dgvConnections.AllowHomeEndInFullRowSelect = false;
			this.dgvConnections.AllowUserToAddRows = false;
			this.dgvConnections.AllowUserToDeleteRows = false;
			this.dgvConnections.AllowUserToResizeColumns = false;
			this.dgvConnections.AllowUserToResizeRows = false;
			this.dgvConnections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dgvConnections.AutoGenerateColumns = false;
			this.dgvConnections.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvConnections.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this.dgvConnections.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvConnections.Columns.AddRange (new System.Windows.Forms.DataGridViewColumn[] {
			this.nameDataGridViewTextBoxColumn,
			this.ClientName,
			this.ClientId,
			this.RootUrl});
			this.dgvConnections.DataSource = this.cmsGatewayConnectionViewModelBindingSource;
			this.dgvConnections.GridColor = System.Drawing.Color.Lavender;
			this.dgvConnections.Location = new System.Drawing.Point (3, 0);
			this.dgvConnections.Margin = new System.Windows.Forms.Padding (4);
			this.dgvConnections.MultiSelect = false;
			this.dgvConnections.Name = "dgvConnections";
			this.dgvConnections.RowHeadersVisible = false;
			this.dgvConnections.RowHeadersWidth = 4;
			this.dgvConnections.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dgvConnections.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvConnections.Size = new System.Drawing.Size (684, 70);
			this.dgvConnections.StandardTab = true;
			this.dgvConnections.TabIndex = 0;
			this.dgvConnections.SelectionChanged += new System.EventHandler (this.dgvConnections_SelectionChanged);
			// 
			// nameDataGridViewTextBoxColumn
			// 
			this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
			this.nameDataGridViewTextBoxColumn.HeaderText = "Connection name";
			this.nameDataGridViewTextBoxColumn.MinimumWidth = 6;
			this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
			this.nameDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// ClientName
			// 
			this.ClientName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ClientName.DataPropertyName = "ClientName";
			this.ClientName.HeaderText = "Client name";
			this.ClientName.MinimumWidth = 6;
			this.ClientName.Name = "ClientName";
			this.ClientName.ReadOnly = true;
			// 
			// ClientId
			// 
			this.ClientId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ClientId.DataPropertyName = "ClientClientId";
			this.ClientId.HeaderText = "Client ID";
			this.ClientId.MinimumWidth = 6;
			this.ClientId.Name = "ClientId";
			this.ClientId.ReadOnly = true;
			// 
			// RootUrl
			// 
			this.RootUrl.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.RootUrl.DataPropertyName = "RootUrl";
			this.RootUrl.HeaderText = "Root URL";
			this.RootUrl.MinimumWidth = 6;
			this.RootUrl.Name = "RootUrl";
			this.RootUrl.ReadOnly = true;
			// 
			// cmsGatewayConnectionViewModelBindingSource
			// 
			this.cmsGatewayConnectionViewModelBindingSource.DataSource = typeof (CGConnectionViewModel);
			// 
			// btnAddConnection
			// 
			this.btnAddConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddConnection.Location = new System.Drawing.Point (701, 4);
			this.btnAddConnection.Margin = new System.Windows.Forms.Padding (4);
			this.btnAddConnection.Name = "btnAddConnection";
			this.btnAddConnection.Size = new System.Drawing.Size (100, 28);
			this.btnAddConnection.TabIndex = 1;
			this.btnAddConnection.Text = "&Add";
			this.btnAddConnection.UseVisualStyleBackColor = true;
			this.btnAddConnection.Click += new System.EventHandler (this.btnAddConnection_Click);
			// 
			// btnDeleteConnection
			// 
			this.btnDeleteConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteConnection.Location = new System.Drawing.Point (701, 39);
			this.btnDeleteConnection.Margin = new System.Windows.Forms.Padding (4);
			this.btnDeleteConnection.Name = "btnDeleteConnection";
			this.btnDeleteConnection.Size = new System.Drawing.Size (100, 28);
			this.btnDeleteConnection.TabIndex = 2;
			this.btnDeleteConnection.Text = "&Delete";
			this.btnDeleteConnection.UseVisualStyleBackColor = true;
			this.btnDeleteConnection.Click += new System.EventHandler (this.btnDeleteConnection_Click);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size (19, 19);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// cmsGatewayConnectionManagerViewModelBindingSource
			// 
			this.cmsGatewayConnectionManagerViewModelBindingSource.AllowNew = false;
			this.cmsGatewayConnectionManagerViewModelBindingSource.DataSource = typeof (CGConnectionManagerViewModel);
			// 
			// cmsGatewayClientViewModelBindingSource
			// 
			this.cmsGatewayClientViewModelBindingSource.AllowNew = false;
			this.cmsGatewayClientViewModelBindingSource.DataSource = typeof (CGClientViewModel);
			// 
			// tcManagement
			// 
			this.tcManagement.Controls.Add (this.tpConnectionManagement);
			this.tcManagement.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcManagement.Location = new System.Drawing.Point (4, 31);
			this.tcManagement.Margin = new System.Windows.Forms.Padding (4);
			this.tcManagement.Name = "tcManagement";
			this.tcManagement.SelectedIndex = 0;
			this.tcManagement.Size = new System.Drawing.Size (856, 534);
			this.tcManagement.TabIndex = 38;
			// 
			// tpConnectionManagement
			// 
			this.tpConnectionManagement.Controls.Add (this.projectsPanel);
			this.tpConnectionManagement.Controls.Add (this.gbConnectionDetails);
			this.tpConnectionManagement.Location = new System.Drawing.Point (4, 25);
			this.tpConnectionManagement.Margin = new System.Windows.Forms.Padding (4);
			this.tpConnectionManagement.Name = "tpConnectionManagement";
			this.tpConnectionManagement.Padding = new System.Windows.Forms.Padding (4);
			this.tpConnectionManagement.Size = new System.Drawing.Size (848, 505);
			this.tpConnectionManagement.TabIndex = 0;
			this.tpConnectionManagement.Text = "Connection management";
			this.tpConnectionManagement.UseVisualStyleBackColor = true;
			// 
			// projectsPanel
			// 
			this.projectsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.projectsPanel.Controls.Add (this.dgvConnections);
			this.projectsPanel.Controls.Add (this.btnDeleteConnection);
			this.projectsPanel.Controls.Add (this.btnAddConnection);
			this.projectsPanel.Location = new System.Drawing.Point (19, 7);
			this.projectsPanel.Margin = new System.Windows.Forms.Padding (4);
			this.projectsPanel.Name = "projectsPanel";
			this.projectsPanel.Size = new System.Drawing.Size (805, 70);
			this.projectsPanel.TabIndex = 0;
			this.projectsPanel.TabStop = true;
			// 
			// gbConnectionDetails
			// 
			this.gbConnectionDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbConnectionDetails.Controls.Add (this.pbCopy);
			this.gbConnectionDetails.Controls.Add (this.cbCallbackSecret);
			this.gbConnectionDetails.Controls.Add (this.pbCallbackSecretWand);
			this.gbConnectionDetails.Controls.Add (this.tbCallbackSecret);
			this.gbConnectionDetails.Controls.Add (this.lbCallbackSecret);
			this.gbConnectionDetails.Controls.Add (this.cbConnectionManager);
			this.gbConnectionDetails.Controls.Add (this.lbConnectionManager);
			this.gbConnectionDetails.Controls.Add (this.cgMultiLanguageSelector);
			this.gbConnectionDetails.Controls.Add (this.cbClient);
			this.gbConnectionDetails.Controls.Add (this.pbAddClient);
			this.gbConnectionDetails.Controls.Add (this.pbEditClient);
			this.gbConnectionDetails.Controls.Add (this.pbCollectionKeyWand);
			this.gbConnectionDetails.Controls.Add (this.pbOpenUrl);
			this.gbConnectionDetails.Controls.Add (this.btnCancelEdit);
			this.gbConnectionDetails.Controls.Add (this.btnSaveEdit);
			this.gbConnectionDetails.Controls.Add (this.llCopyConfig);
			this.gbConnectionDetails.Controls.Add (this.btnEditConnection);
			this.gbConnectionDetails.Controls.Add (this.tbConnectionKey);
			this.gbConnectionDetails.Controls.Add (this.tbRootUrl);
			this.gbConnectionDetails.Controls.Add (this.tbClientEmail);
			this.gbConnectionDetails.Controls.Add (this.tbConnectionName);
			this.gbConnectionDetails.Controls.Add (this.lbWP);
			this.gbConnectionDetails.Controls.Add (this.lbConnectionKey);
			this.gbConnectionDetails.Controls.Add (this.lbRootUrl);
			this.gbConnectionDetails.Controls.Add (this.lbCMSType);
			this.gbConnectionDetails.Controls.Add (this.lbClientEmail);
			this.gbConnectionDetails.Controls.Add (this.lbClientName);
			this.gbConnectionDetails.Controls.Add (this.lbConnectionName);
			this.gbConnectionDetails.Location = new System.Drawing.Point (20, 82);
			this.gbConnectionDetails.Margin = new System.Windows.Forms.Padding (4);
			this.gbConnectionDetails.Name = "gbConnectionDetails";
			this.gbConnectionDetails.Padding = new System.Windows.Forms.Padding (4);
			this.gbConnectionDetails.Size = new System.Drawing.Size (805, 406);
			this.gbConnectionDetails.TabIndex = 1;
			this.gbConnectionDetails.TabStop = false;
			// 
			// pbCopy
			// 
			this.pbCopy.FlatAppearance.BorderSize = 0;
			this.pbCopy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbCopy.ImageList = this.imageList;
			this.pbCopy.Location = new System.Drawing.Point (369, 328);
			this.pbCopy.Margin = new System.Windows.Forms.Padding (4);
			this.pbCopy.Name = "pbCopy";
			this.pbCopy.Size = new System.Drawing.Size (27, 25);
			this.pbCopy.TabIndex = 50;
			this.pbCopy.Click += new System.EventHandler (this.pbCopy_Click);
			// 
			// cbCallbackSecret
			// 
			this.cbCallbackSecret.AutoSize = true;
			this.cbCallbackSecret.Location = new System.Drawing.Point (24, 297);
			this.cbCallbackSecret.Name = "cbCallbackSecret";
			this.cbCallbackSecret.Size = new System.Drawing.Size (170, 20);
			this.cbCallbackSecret.TabIndex = 49;
			this.cbCallbackSecret.Text = "Sign callback message";
			this.cbCallbackSecret.UseVisualStyleBackColor = true;
			this.cbCallbackSecret.CheckedChanged += new System.EventHandler (this.cbCallbackSecret_CheckedChanged);
			// 
			// pbCallbackSecretWand
			// 
			this.pbCallbackSecretWand.FlatAppearance.BorderSize = 0;
			this.pbCallbackSecretWand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbCallbackSecretWand.ImageList = this.imageList;
			this.pbCallbackSecretWand.Location = new System.Drawing.Point (334, 328);
			this.pbCallbackSecretWand.Margin = new System.Windows.Forms.Padding (4);
			this.pbCallbackSecretWand.Name = "pbCallbackSecretWand";
			this.pbCallbackSecretWand.Size = new System.Drawing.Size (27, 25);
			this.pbCallbackSecretWand.TabIndex = 47;
			this.pbCallbackSecretWand.Click += new System.EventHandler (this.pbCallbackSecretWand_Click);
			// 
			// tbCallbackSecret
			// 
			this.tbCallbackSecret.Location = new System.Drawing.Point (197, 332);
			this.tbCallbackSecret.Margin = new System.Windows.Forms.Padding (4);
			this.tbCallbackSecret.Name = "tbCallbackSecret";
			this.tbCallbackSecret.Size = new System.Drawing.Size (129, 22);
			this.tbCallbackSecret.TabIndex = 46;
			// 
			// lbCallbackSecret
			// 
			this.lbCallbackSecret.AutoSize = true;
			this.lbCallbackSecret.Location = new System.Drawing.Point (21, 335);
			this.lbCallbackSecret.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this.lbCallbackSecret.Name = "lbCallbackSecret";
			this.lbCallbackSecret.Size = new System.Drawing.Size (161, 16);
			this.lbCallbackSecret.TabIndex = 45;
			this.lbCallbackSecret.Text = "Callback signature secret:";
			// 
			// cbConnectionManager
			// 
			this.cbConnectionManager.DataSource = this.cmsGatewayConnectionManagerViewModelBindingSource;
			this.cbConnectionManager.DisplayMember = "FullNameEmail";
			this.cbConnectionManager.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbConnectionManager.FormattingEnabled = true;
			this.cbConnectionManager.Location = new System.Drawing.Point (197, 256);
			this.cbConnectionManager.Margin = new System.Windows.Forms.Padding (4);
			this.cbConnectionManager.Name = "cbConnectionManager";
			this.cbConnectionManager.Size = new System.Drawing.Size (199, 24);
			this.cbConnectionManager.TabIndex = 12;
			// 
			// lbConnectionManager
			// 
			this.lbConnectionManager.AutoSize = true;
			this.lbConnectionManager.Location = new System.Drawing.Point (20, 259);
			this.lbConnectionManager.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this.lbConnectionManager.Name = "lbConnectionManager";
			this.lbConnectionManager.Size = new System.Drawing.Size (134, 16);
			this.lbConnectionManager.TabIndex = 44;
			this.lbConnectionManager.Text = "Connection manager:";
			// 
			// cgMultiLanguageSelector
			// 
			this.cgMultiLanguageSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cgMultiLanguageSelector.Location = new System.Drawing.Point (431, 27);
			this.cgMultiLanguageSelector.Margin = new System.Windows.Forms.Padding (0);
			this.cgMultiLanguageSelector.Name = "cgMultiLanguageSelector";
			this.cgMultiLanguageSelector.ReadOnly = true;
			this.cgMultiLanguageSelector.Size = new System.Drawing.Size (351, 247);
			this.cgMultiLanguageSelector.TabIndex = 14;
			// 
			// cbClient
			// 
			this.cbClient.DataSource = this.cmsGatewayClientViewModelBindingSource;
			this.cbClient.DisplayMember = "NameId";
			this.cbClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbClient.FormattingEnabled = true;
			this.cbClient.Location = new System.Drawing.Point (197, 65);
			this.cbClient.Margin = new System.Windows.Forms.Padding (4);
			this.cbClient.Name = "cbClient";
			this.cbClient.Size = new System.Drawing.Size (129, 24);
			this.cbClient.TabIndex = 4;
			this.cbClient.SelectedIndexChanged += new System.EventHandler (this.cbClient_SelectedIndexChanged);
			// 
			// pbAddClient
			// 
			this.pbAddClient.FlatAppearance.BorderSize = 0;
			this.pbAddClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbAddClient.ImageList = this.imageList;
			this.pbAddClient.Location = new System.Drawing.Point (371, 66);
			this.pbAddClient.Margin = new System.Windows.Forms.Padding (4);
			this.pbAddClient.Name = "pbAddClient";
			this.pbAddClient.Size = new System.Drawing.Size (27, 25);
			this.pbAddClient.TabIndex = 6;
			this.pbAddClient.Click += new System.EventHandler (this.pbAddClient_Click);
			// 
			// pbEditClient
			// 
			this.pbEditClient.FlatAppearance.BorderSize = 0;
			this.pbEditClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbEditClient.ImageList = this.imageList;
			this.pbEditClient.Location = new System.Drawing.Point (336, 66);
			this.pbEditClient.Margin = new System.Windows.Forms.Padding (4);
			this.pbEditClient.Name = "pbEditClient";
			this.pbEditClient.Size = new System.Drawing.Size (27, 25);
			this.pbEditClient.TabIndex = 5;
			this.pbEditClient.Click += new System.EventHandler (this.pbEditClient_Click);
			// 
			// pbCollectionKeyWand
			// 
			this.pbCollectionKeyWand.FlatAppearance.BorderSize = 0;
			this.pbCollectionKeyWand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbCollectionKeyWand.ImageList = this.imageList;
			this.pbCollectionKeyWand.Location = new System.Drawing.Point (369, 217);
			this.pbCollectionKeyWand.Margin = new System.Windows.Forms.Padding (4);
			this.pbCollectionKeyWand.Name = "pbCollectionKeyWand";
			this.pbCollectionKeyWand.Size = new System.Drawing.Size (27, 25);
			this.pbCollectionKeyWand.TabIndex = 11;
			this.pbCollectionKeyWand.Click += new System.EventHandler (this.pbCollectionKeyWand_Click);
			// 
			// pbOpenUrl
			// 
			this.pbOpenUrl.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pbOpenUrl.FlatAppearance.BorderSize = 0;
			this.pbOpenUrl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbOpenUrl.ImageList = this.imageList;
			this.pbOpenUrl.Location = new System.Drawing.Point (369, 177);
			this.pbOpenUrl.Margin = new System.Windows.Forms.Padding (4);
			this.pbOpenUrl.Name = "pbOpenUrl";
			this.pbOpenUrl.Size = new System.Drawing.Size (27, 25);
			this.pbOpenUrl.TabIndex = 9;
			this.pbOpenUrl.Click += new System.EventHandler (this.pbOpenUrl_Click);
			// 
			// btnCancelEdit
			// 
			this.btnCancelEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancelEdit.Location = new System.Drawing.Point (679, 362);
			this.btnCancelEdit.Margin = new System.Windows.Forms.Padding (4);
			this.btnCancelEdit.Name = "btnCancelEdit";
			this.btnCancelEdit.Size = new System.Drawing.Size (100, 28);
			this.btnCancelEdit.TabIndex = 17;
			this.btnCancelEdit.Text = "&Cancel";
			this.btnCancelEdit.UseVisualStyleBackColor = true;
			this.btnCancelEdit.Click += new System.EventHandler (this.btnCancelEdit_Click);
			// 
			// btnSaveEdit
			// 
			this.btnSaveEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSaveEdit.Location = new System.Drawing.Point (571, 362);
			this.btnSaveEdit.Margin = new System.Windows.Forms.Padding (4);
			this.btnSaveEdit.Name = "btnSaveEdit";
			this.btnSaveEdit.Size = new System.Drawing.Size (100, 28);
			this.btnSaveEdit.TabIndex = 16;
			this.btnSaveEdit.Text = "&Save";
			this.btnSaveEdit.UseVisualStyleBackColor = true;
			this.btnSaveEdit.Click += new System.EventHandler (this.btnSaveEdit_Click);
			// 
			// llCopyConfig
			// 
			this.llCopyConfig.ActiveLinkColor = System.Drawing.Color.FromArgb (((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.llCopyConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.llCopyConfig.AutoSize = true;
			this.llCopyConfig.Font = new System.Drawing.Font ("Verdana", 8.25F);
			this.llCopyConfig.ForeColor = System.Drawing.Color.FromArgb (((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.llCopyConfig.LinkArea = new System.Windows.Forms.LinkArea (0, 56);
			this.llCopyConfig.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llCopyConfig.LinkColor = System.Drawing.Color.FromArgb (((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.llCopyConfig.Location = new System.Drawing.Point (24, 368);
			this.llCopyConfig.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this.llCopyConfig.Name = "llCopyConfig";
			this.llCopyConfig.Size = new System.Drawing.Size (388, 22);
			this.llCopyConfig.TabIndex = 13;
			this.llCopyConfig.TabStop = true;
			this.llCopyConfig.Text = "Copy client configuration &information to the Clipboard";
			this.llCopyConfig.UseCompatibleTextRendering = true;
			this.llCopyConfig.VisitedLinkColor = System.Drawing.Color.FromArgb (((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.llCopyConfig.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (this.llCopyConfig_LinkClicked);
			// 
			// btnEditConnection
			// 
			this.btnEditConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEditConnection.Location = new System.Drawing.Point (679, 362);
			this.btnEditConnection.Margin = new System.Windows.Forms.Padding (4);
			this.btnEditConnection.Name = "btnEditConnection";
			this.btnEditConnection.Size = new System.Drawing.Size (100, 28);
			this.btnEditConnection.TabIndex = 15;
			this.btnEditConnection.Text = "&Edit";
			this.btnEditConnection.UseVisualStyleBackColor = true;
			this.btnEditConnection.Click += new System.EventHandler (this.btnEditConnection_Click);
			// 
			// tbConnectionKey
			// 
			this.tbConnectionKey.Location = new System.Drawing.Point (197, 218);
			this.tbConnectionKey.Margin = new System.Windows.Forms.Padding (4);
			this.tbConnectionKey.Name = "tbConnectionKey";
			this.tbConnectionKey.Size = new System.Drawing.Size (164, 22);
			this.tbConnectionKey.TabIndex = 10;
			// 
			// tbRootUrl
			// 
			this.tbRootUrl.Location = new System.Drawing.Point (197, 180);
			this.tbRootUrl.Margin = new System.Windows.Forms.Padding (4);
			this.tbRootUrl.Name = "tbRootUrl";
			this.tbRootUrl.Size = new System.Drawing.Size (164, 22);
			this.tbRootUrl.TabIndex = 8;
			this.tbRootUrl.Leave += new System.EventHandler (this.tbRootUrl_Leave);
			// 
			// tbClientEmail
			// 
			this.tbClientEmail.Location = new System.Drawing.Point (197, 103);
			this.tbClientEmail.Margin = new System.Windows.Forms.Padding (4);
			this.tbClientEmail.Name = "tbClientEmail";
			this.tbClientEmail.ReadOnly = true;
			this.tbClientEmail.Size = new System.Drawing.Size (199, 22);
			this.tbClientEmail.TabIndex = 7;
			// 
			// tbConnectionName
			// 
			this.tbConnectionName.Location = new System.Drawing.Point (197, 27);
			this.tbConnectionName.Margin = new System.Windows.Forms.Padding (4);
			this.tbConnectionName.Name = "tbConnectionName";
			this.tbConnectionName.Size = new System.Drawing.Size (199, 22);
			this.tbConnectionName.TabIndex = 3;
			// 
			// lbWP
			// 
			this.lbWP.AutoSize = true;
			this.lbWP.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lbWP.Location = new System.Drawing.Point (197, 146);
			this.lbWP.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this.lbWP.Name = "lbWP";
			this.lbWP.Size = new System.Drawing.Size (158, 17);
			this.lbWP.TabIndex = 6;
			this.lbWP.Text = "Reserved for future use";
			// 
			// lbConnectionKey
			// 
			this.lbConnectionKey.AutoSize = true;
			this.lbConnectionKey.Location = new System.Drawing.Point (20, 221);
			this.lbConnectionKey.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this.lbConnectionKey.Name = "lbConnectionKey";
			this.lbConnectionKey.Size = new System.Drawing.Size (102, 16);
			this.lbConnectionKey.TabIndex = 5;
			this.lbConnectionKey.Text = "Connection key:";
			// 
			// lbRootUrl
			// 
			this.lbRootUrl.AutoSize = true;
			this.lbRootUrl.Location = new System.Drawing.Point (20, 183);
			this.lbRootUrl.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this.lbRootUrl.Name = "lbRootUrl";
			this.lbRootUrl.Size = new System.Drawing.Size (69, 16);
			this.lbRootUrl.TabIndex = 4;
			this.lbRootUrl.Text = "Root URL:";
			// 
			// lbCMSType
			// 
			this.lbCMSType.AutoSize = true;
			this.lbCMSType.Location = new System.Drawing.Point (20, 145);
			this.lbCMSType.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this.lbCMSType.Name = "lbCMSType";
			this.lbCMSType.Size = new System.Drawing.Size (74, 16);
			this.lbCMSType.TabIndex = 3;
			this.lbCMSType.Text = "CMS Type:";
			// 
			// lbClientEmail
			// 
			this.lbClientEmail.AutoSize = true;
			this.lbClientEmail.Location = new System.Drawing.Point (20, 107);
			this.lbClientEmail.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this.lbClientEmail.Name = "lbClientEmail";
			this.lbClientEmail.Size = new System.Drawing.Size (79, 16);
			this.lbClientEmail.TabIndex = 2;
			this.lbClientEmail.Text = "Client email:";
			// 
			// lbClientName
			// 
			this.lbClientName.AutoSize = true;
			this.lbClientName.Location = new System.Drawing.Point (20, 69);
			this.lbClientName.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this.lbClientName.Name = "lbClientName";
			this.lbClientName.Size = new System.Drawing.Size (104, 16);
			this.lbClientName.TabIndex = 1;
			this.lbClientName.Text = "Client name (ID):";
			// 
			// lbConnectionName
			// 
			this.lbConnectionName.AutoSize = true;
			this.lbConnectionName.Location = new System.Drawing.Point (20, 31);
			this.lbConnectionName.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this.lbConnectionName.Name = "lbConnectionName";
			this.lbConnectionName.Size = new System.Drawing.Size (114, 16);
			this.lbConnectionName.TabIndex = 0;
			this.lbConnectionName.Text = "Connection name:";
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
			this.dataGridViewTextBoxColumn1.HeaderText = "Connection name";
			this.dataGridViewTextBoxColumn1.MinimumWidth = 6;
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.Width = 125;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn2.DataPropertyName = "ClientId";
			this.dataGridViewTextBoxColumn2.HeaderText = "Client";
			this.dataGridViewTextBoxColumn2.MinimumWidth = 6;
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn3
			// 
			this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn3.DataPropertyName = "RootUrl";
			this.dataGridViewTextBoxColumn3.HeaderText = "Root URL";
			this.dataGridViewTextBoxColumn3.MinimumWidth = 6;
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.ReadOnly = true;
			// 
			// lblInfo
			// 
			this.lblInfo.AutoSize = true;
			this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblInfo.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblInfo.ForeColor = System.Drawing.Color.Red;
			this.lblInfo.Location = new System.Drawing.Point (0, 0);
			this.lblInfo.Margin = new System.Windows.Forms.Padding (0, 0, 0, 10);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size (864, 17);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "-";
			this.lblInfo.Visible = false;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add (new System.Windows.Forms.ColumnStyle (System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add (this.lblInfo, 0, 0);
			this.tableLayoutPanel.Controls.Add (this.tcManagement, 0, 1);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point (0, 0);
			this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding (4);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 2;
			this.tableLayoutPanel.RowStyles.Add (new System.Windows.Forms.RowStyle ());
			this.tableLayoutPanel.RowStyles.Add (new System.Windows.Forms.RowStyle (System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size (864, 569);
			this.tableLayoutPanel.TabIndex = 40;
			// 
			// CGConnectionsConfigPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add (this.tableLayoutPanel);
			this.Margin = new System.Windows.Forms.Padding (5);
			this.Name = "CGConnectionsConfigPage";
			this.Size = new System.Drawing.Size (864, 569);
			((System.ComponentModel.ISupportInitialize)(this.dgvConnections)).EndInit ();
			((System.ComponentModel.ISupportInitialize)(this.cmsGatewayConnectionViewModelBindingSource)).EndInit ();
			((System.ComponentModel.ISupportInitialize)(this.cmsGatewayConnectionManagerViewModelBindingSource)).EndInit ();
			((System.ComponentModel.ISupportInitialize)(this.cmsGatewayClientViewModelBindingSource)).EndInit ();
			this.tcManagement.ResumeLayout (false);
			this.tpConnectionManagement.ResumeLayout (false);
			this.projectsPanel.ResumeLayout (false);
			this.gbConnectionDetails.ResumeLayout (false);
			this.gbConnectionDetails.PerformLayout ();
			this.tableLayoutPanel.ResumeLayout (false);
			this.tableLayoutPanel.PerformLayout ();
			this.ResumeLayout (false);
		}

		#endregion

		private System.Windows.Forms.BindingSource cmsGatewayConnectionViewModelBindingSource;
		private RentaZo.Controls.Grids.DataGridViewEx dgvConnections;
		private System.Windows.Forms.Button btnAddConnection;
		private System.Windows.Forms.Button btnDeleteConnection;
		private System.Windows.Forms.TabControl tcManagement;
		private System.Windows.Forms.TabPage tpConnectionManagement;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private System.Windows.Forms.BindingSource cmsGatewayClientViewModelBindingSource;
		private System.Windows.Forms.Panel projectsPanel;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn ClientName;
		private System.Windows.Forms.DataGridViewTextBoxColumn ClientId;
		private System.Windows.Forms.DataGridViewTextBoxColumn RootUrl;
		private System.Windows.Forms.BindingSource cmsGatewayConnectionManagerViewModelBindingSource;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.GroupBox gbConnectionDetails;
		private System.Windows.Forms.CheckBox cbCallbackSecret;
		private System.Windows.Forms.Button pbCallbackSecretWand;
		private System.Windows.Forms.TextBox tbCallbackSecret;
		private System.Windows.Forms.Label lbCallbackSecret;
		private System.Windows.Forms.ComboBox cbConnectionManager;
		private System.Windows.Forms.Label lbConnectionManager;
		private CGMultiLanguageSelector cgMultiLanguageSelector;
		private System.Windows.Forms.ComboBox cbClient;
		private System.Windows.Forms.Button pbAddClient;
		private System.Windows.Forms.Button pbEditClient;
		private System.Windows.Forms.Button pbCollectionKeyWand;
		private System.Windows.Forms.Button pbOpenUrl;
		private System.Windows.Forms.Button btnCancelEdit;
		private System.Windows.Forms.Button btnSaveEdit;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llCopyConfig;
		private System.Windows.Forms.Button btnEditConnection;
		private System.Windows.Forms.TextBox tbConnectionKey;
		private System.Windows.Forms.TextBox tbRootUrl;
		private System.Windows.Forms.TextBox tbClientEmail;
		private System.Windows.Forms.TextBox tbConnectionName;
		private System.Windows.Forms.Label lbWP;
		private System.Windows.Forms.Label lbConnectionKey;
		private System.Windows.Forms.Label lbRootUrl;
		private System.Windows.Forms.Label lbCMSType;
		private System.Windows.Forms.Label lbClientEmail;
		private System.Windows.Forms.Label lbClientName;
		private System.Windows.Forms.Label lbConnectionName;
		private System.Windows.Forms.Button pbCopy;
	}
}
