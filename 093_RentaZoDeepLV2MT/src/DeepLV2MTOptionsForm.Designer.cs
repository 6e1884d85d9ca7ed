namespace RentaZo.DeepLV2MT
{
    partial class DeepLV2MTOptionsForm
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeepLV2MTOptionsForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.auth_key_lab = new System.Windows.Forms.Label();
            this.auth_key_tb = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.tag_han_cb = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tlpButtons = new System.Windows.Forms.TableLayoutPanel();
            this.authBox = new System.Windows.Forms.GroupBox();
            this.loginBtn = new System.Windows.Forms.Button();
            this.FormatTagsBox = new System.Windows.Forms.GroupBox();
            this.FormalityPanel = new System.Windows.Forms.Panel();
            this.formalityLbl = new System.Windows.Forms.Label();
            this.defaultRb = new System.Windows.Forms.RadioButton();
            this.infoIcon = new System.Windows.Forms.PictureBox();
            this.formalRb = new System.Windows.Forms.RadioButton();
            this.informalRb = new System.Windows.Forms.RadioButton();
            this.formalityLinkLbl = new RentaZo.Addins.Common.UI.LinkLabelEx();
            this.FormattingPanel = new System.Windows.Forms.Panel();
            this.requestFormatLbl = new System.Windows.Forms.Label();
            this.htmlRxb = new System.Windows.Forms.RadioButton();
            this.xmlRxb = new System.Windows.Forms.RadioButton();
            this.glossaryBox = new System.Windows.Forms.GroupBox();
            this.importBtn = new System.Windows.Forms.Button();
            this.glossaryGridView = new System.Windows.Forms.DataGridView();
            this.useDataGridViewCheckBoxColumn = new RentaZo.DeepLV2MT.Settings.DataGridViewDisableCheckBoxColumn();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sourceDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.targetDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.idDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.deleteDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.displayGlossaryDataBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.glossaryInfoLbl = new System.Windows.Forms.Label();
            this.gbModelType = new System.Windows.Forms.GroupBox();
            this.cbModelType = new System.Windows.Forms.ComboBox();
            this.tlpButtons.SuspendLayout();
            this.authBox.SuspendLayout();
            this.FormatTagsBox.SuspendLayout();
            this.FormalityPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoIcon)).BeginInit();
            this.FormattingPanel.SuspendLayout();
            this.glossaryBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.glossaryGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.displayGlossaryDataBindingSource)).BeginInit();
            this.gbModelType.SuspendLayout();
            this.SuspendLayout();
            // 
            // auth_key_lab
            // 
            this.auth_key_lab.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.auth_key_lab.Location = new System.Drawing.Point(3, 16);
            this.auth_key_lab.Name = "auth_key_lab";
            this.auth_key_lab.Size = new System.Drawing.Size(173, 15);
            this.auth_key_lab.TabIndex = 3;
            this.auth_key_lab.Text = "Authentication key:";
            this.auth_key_lab.UseWaitCursor = true;
            // 
            // auth_key_tb
            // 
            this.auth_key_tb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.auth_key_tb.Location = new System.Drawing.Point(6, 34);
            this.auth_key_tb.Name = "auth_key_tb";
            this.auth_key_tb.PasswordChar = '*';
            this.auth_key_tb.Size = new System.Drawing.Size(444, 22);
            this.auth_key_tb.TabIndex = 1;
            this.auth_key_tb.TextChanged += new System.EventHandler(this.auth_key_tb_TextChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(313, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.ok_btn_Click);
            // 
            // tag_han_cb
            // 
            this.tag_han_cb.AutoSize = true;
            this.tag_han_cb.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tag_han_cb.Location = new System.Drawing.Point(6, 4);
            this.tag_han_cb.Name = "tag_han_cb";
            this.tag_han_cb.Size = new System.Drawing.Size(235, 17);
            this.tag_han_cb.TabIndex = 3;
            this.tag_han_cb.Text = "Translate with formatting and inline tags";
            this.tag_han_cb.UseVisualStyleBackColor = true;
            this.tag_han_cb.CheckedChanged += new System.EventHandler(this.tag_han_cb_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(394, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.cancel_btn_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(475, 5);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 11;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // tlpButtons
            // 
            this.tlpButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpButtons.ColumnCount = 4;
            this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtons.Controls.Add(this.btnOK, 1, 0);
            this.tlpButtons.Controls.Add(this.btnCancel, 2, 0);
            this.tlpButtons.Controls.Add(this.btnHelp, 3, 0);
            this.tlpButtons.Location = new System.Drawing.Point(10, 632);
            this.tlpButtons.Name = "tlpButtons";
            this.tlpButtons.RowCount = 1;
            this.tlpButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpButtons.Size = new System.Drawing.Size(553, 31);
            this.tlpButtons.TabIndex = 11;
            // 
            // authBox
            // 
            this.authBox.Controls.Add(this.loginBtn);
            this.authBox.Controls.Add(this.auth_key_lab);
            this.authBox.Controls.Add(this.auth_key_tb);
            this.authBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.authBox.Location = new System.Drawing.Point(10, 15);
            this.authBox.Name = "authBox";
            this.authBox.Size = new System.Drawing.Size(553, 63);
            this.authBox.TabIndex = 12;
            this.authBox.TabStop = false;
            this.authBox.Text = "Authentication";
            // 
            // loginBtn
            // 
            this.loginBtn.Location = new System.Drawing.Point(456, 34);
            this.loginBtn.Name = "loginBtn";
            this.loginBtn.Size = new System.Drawing.Size(94, 23);
            this.loginBtn.TabIndex = 2;
            this.loginBtn.Text = "&Log in";
            this.loginBtn.UseVisualStyleBackColor = true;
            this.loginBtn.Click += new System.EventHandler(this.loginBtn_Click);
            // 
            // FormatTagsBox
            // 
            this.FormatTagsBox.Controls.Add(this.FormalityPanel);
            this.FormatTagsBox.Controls.Add(this.FormattingPanel);
            this.FormatTagsBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormatTagsBox.Location = new System.Drawing.Point(10, 139);
            this.FormatTagsBox.Name = "FormatTagsBox";
            this.FormatTagsBox.Size = new System.Drawing.Size(553, 161);
            this.FormatTagsBox.TabIndex = 14;
            this.FormatTagsBox.TabStop = false;
            this.FormatTagsBox.Text = "Formatting and formality";
            // 
            // FormalityPanel
            // 
            this.FormalityPanel.Controls.Add(this.formalityLbl);
            this.FormalityPanel.Controls.Add(this.defaultRb);
            this.FormalityPanel.Controls.Add(this.infoIcon);
            this.FormalityPanel.Controls.Add(this.formalRb);
            this.FormalityPanel.Controls.Add(this.informalRb);
            this.FormalityPanel.Controls.Add(this.formalityLinkLbl);
            this.FormalityPanel.Location = new System.Drawing.Point(3, 90);
            this.FormalityPanel.Name = "FormalityPanel";
            this.FormalityPanel.Size = new System.Drawing.Size(543, 68);
            this.FormalityPanel.TabIndex = 17;
            // 
            // formalityLbl
            // 
            this.formalityLbl.Location = new System.Drawing.Point(3, 4);
            this.formalityLbl.Name = "formalityLbl";
            this.formalityLbl.Size = new System.Drawing.Size(236, 16);
            this.formalityLbl.TabIndex = 9;
            this.formalityLbl.Text = "Formality:";
            // 
            // defaultRb
            // 
            this.defaultRb.Location = new System.Drawing.Point(196, 24);
            this.defaultRb.Name = "defaultRb";
            this.defaultRb.Size = new System.Drawing.Size(110, 16);
            this.defaultRb.TabIndex = 4;
            this.defaultRb.TabStop = true;
            this.defaultRb.Text = "default";
            this.defaultRb.UseVisualStyleBackColor = true;
            this.defaultRb.CheckedChanged += new System.EventHandler(this.defaultRb_CheckedChanged);
            // 
            // infoIcon
            // 
            this.infoIcon.InitialImage = ((System.Drawing.Image)(resources.GetObject("infoIcon.InitialImage")));
            this.infoIcon.Location = new System.Drawing.Point(4, 49);
            this.infoIcon.Name = "infoIcon";
            this.infoIcon.Size = new System.Drawing.Size(12, 13);
            this.infoIcon.TabIndex = 13;
            this.infoIcon.TabStop = false;
            // 
            // formalRb
            // 
            this.formalRb.Location = new System.Drawing.Point(28, 24);
            this.formalRb.Name = "formalRb";
            this.formalRb.Size = new System.Drawing.Size(80, 16);
            this.formalRb.TabIndex = 5;
            this.formalRb.TabStop = true;
            this.formalRb.Text = "formal";
            this.formalRb.UseVisualStyleBackColor = true;
            this.formalRb.CheckedChanged += new System.EventHandler(this.formalRb_CheckedChanged);
            // 
            // informalRb
            // 
            this.informalRb.Location = new System.Drawing.Point(112, 24);
            this.informalRb.Name = "informalRb";
            this.informalRb.Size = new System.Drawing.Size(80, 17);
            this.informalRb.TabIndex = 6;
            this.informalRb.TabStop = true;
            this.informalRb.Text = "informal";
            this.informalRb.UseVisualStyleBackColor = true;
            this.informalRb.CheckedChanged += new System.EventHandler(this.informalRb_CheckedChanged);
            // 
            // formalityLinkLbl
            // 
            this.formalityLinkLbl.LinkArea = new System.Windows.Forms.LinkArea(12, 62);
            this.formalityLinkLbl.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.formalityLinkLbl.ForeColor = System.Drawing.Color.Black;
            this.formalityLinkLbl.Location = new System.Drawing.Point(18, 48);
            this.formalityLinkLbl.Name = "formalityLinkLbl";
            this.formalityLinkLbl.Size = new System.Drawing.Size(520, 16);
            this.formalityLinkLbl.TabIndex = 7;
            this.formalityLinkLbl.TabStop = true;
            this.formalityLinkLbl.Text = "Check which {link-start}languages support formality.{link-end}";
            this.formalityLinkLbl.UseCompatibleTextRendering = true;
            this.formalityLinkLbl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.formalityLinkLbl_LinkClicked_1);
            // 
            // FormattingPanel
            // 
            this.FormattingPanel.Controls.Add(this.tag_han_cb);
            this.FormattingPanel.Controls.Add(this.requestFormatLbl);
            this.FormattingPanel.Controls.Add(this.htmlRxb);
            this.FormattingPanel.Controls.Add(this.xmlRxb);
            this.FormattingPanel.Location = new System.Drawing.Point(3, 16);
            this.FormattingPanel.Name = "FormattingPanel";
            this.FormattingPanel.Size = new System.Drawing.Size(544, 68);
            this.FormattingPanel.TabIndex = 16;
            // 
            // requestFormatLbl
            // 
            this.requestFormatLbl.Location = new System.Drawing.Point(3, 26);
            this.requestFormatLbl.Name = "requestFormatLbl";
            this.requestFormatLbl.Size = new System.Drawing.Size(158, 13);
            this.requestFormatLbl.TabIndex = 16;
            this.requestFormatLbl.Text = "Request format:";
            this.requestFormatLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // htmlRxb
            // 
            this.htmlRxb.Location = new System.Drawing.Point(28, 48);
            this.htmlRxb.Name = "htmlRxb";
            this.htmlRxb.Size = new System.Drawing.Size(80, 16);
            this.htmlRxb.TabIndex = 14;
            this.htmlRxb.TabStop = true;
            this.htmlRxb.Text = "HTML";
            this.htmlRxb.UseVisualStyleBackColor = true;
            // 
            // xmlRxb
            // 
            this.xmlRxb.Location = new System.Drawing.Point(112, 48);
            this.xmlRxb.Name = "xmlRxb";
            this.xmlRxb.Size = new System.Drawing.Size(80, 16);
            this.xmlRxb.TabIndex = 15;
            this.xmlRxb.TabStop = true;
            this.xmlRxb.Text = "XML";
            this.xmlRxb.UseVisualStyleBackColor = true;
            this.xmlRxb.CheckedChanged += new System.EventHandler(this.xmlRxb_CheckedChanged);
            // 
            // glossaryBox
            // 
            this.glossaryBox.Controls.Add(this.importBtn);
            this.glossaryBox.Controls.Add(this.glossaryGridView);
            this.glossaryBox.Controls.Add(this.glossaryInfoLbl);
            this.glossaryBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glossaryBox.Location = new System.Drawing.Point(10, 307);
            this.glossaryBox.Name = "glossaryBox";
            this.glossaryBox.Size = new System.Drawing.Size(553, 323);
            this.glossaryBox.TabIndex = 15;
            this.glossaryBox.TabStop = false;
            this.glossaryBox.Text = "Glossaries";
            // 
            // importBtn
            // 
            this.importBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.importBtn.Enabled = false;
            this.importBtn.Location = new System.Drawing.Point(439, 294);
            this.importBtn.Name = "importBtn";
            this.importBtn.Size = new System.Drawing.Size(100, 23);
            this.importBtn.TabIndex = 8;
            this.importBtn.Text = "I&mport...";
            this.importBtn.UseVisualStyleBackColor = true;
            this.importBtn.Click += new System.EventHandler(this.importBtn_Click);
            // 
            // glossaryGridView
            // 
            this.glossaryGridView.AllowUserToAddRows = false;
            this.glossaryGridView.AllowUserToDeleteRows = false;
            this.glossaryGridView.AllowUserToOrderColumns = true;
            this.glossaryGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.glossaryGridView.AutoGenerateColumns = false;
            this.glossaryGridView.BackgroundColor = System.Drawing.Color.White;
            this.glossaryGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.glossaryGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.glossaryGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.glossaryGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.useDataGridViewCheckBoxColumn,
            this.nameDataGridViewTextBoxColumn,
            this.sourceDataGridViewTextBoxColumn,
            this.targetDataGridViewTextBoxColumn,
            this.idDataGridViewTextBoxColumn,
            this.deleteDataGridViewImageColumn});
            this.glossaryGridView.DataSource = this.displayGlossaryDataBindingSource;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.glossaryGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.glossaryGridView.GridColor = System.Drawing.SystemColors.ControlLight;
            this.glossaryGridView.Location = new System.Drawing.Point(2, 50);
            this.glossaryGridView.Name = "glossaryGridView";
            this.glossaryGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.glossaryGridView.RowHeadersVisible = false;
            this.glossaryGridView.RowHeadersWidth = 32;
            this.glossaryGridView.Size = new System.Drawing.Size(534, 235);
            this.glossaryGridView.TabIndex = 1;
            this.glossaryGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.glossaryGridView.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellMouseLeave);
            this.glossaryGridView.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseMove);
            this.glossaryGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
            // 
            // useDataGridViewCheckBoxColumn
            // 
            this.useDataGridViewCheckBoxColumn.FalseValue = "false";
            this.useDataGridViewCheckBoxColumn.HeaderText = "";
            this.useDataGridViewCheckBoxColumn.MinimumWidth = 30;
            this.useDataGridViewCheckBoxColumn.Name = "useDataGridViewCheckBoxColumn";
            this.useDataGridViewCheckBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.useDataGridViewCheckBoxColumn.TrueValue = "true";
            this.useDataGridViewCheckBoxColumn.Width = 30;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.MinimumWidth = 180;
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            this.nameDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // sourceDataGridViewTextBoxColumn
            // 
            this.sourceDataGridViewTextBoxColumn.DataPropertyName = "Source";
            this.sourceDataGridViewTextBoxColumn.HeaderText = "Source language";
            this.sourceDataGridViewTextBoxColumn.MinimumWidth = 130;
            this.sourceDataGridViewTextBoxColumn.Name = "sourceDataGridViewTextBoxColumn";
            this.sourceDataGridViewTextBoxColumn.ReadOnly = true;
            this.sourceDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.sourceDataGridViewTextBoxColumn.Width = 130;
            // 
            // targetDataGridViewTextBoxColumn
            // 
            this.targetDataGridViewTextBoxColumn.DataPropertyName = "Target";
            this.targetDataGridViewTextBoxColumn.HeaderText = "Target language";
            this.targetDataGridViewTextBoxColumn.MinimumWidth = 130;
            this.targetDataGridViewTextBoxColumn.Name = "targetDataGridViewTextBoxColumn";
            this.targetDataGridViewTextBoxColumn.ReadOnly = true;
            this.targetDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.targetDataGridViewTextBoxColumn.Width = 130;
            // 
            // idDataGridViewTextBoxColumn
            // 
            this.idDataGridViewTextBoxColumn.DataPropertyName = "Id";
            this.idDataGridViewTextBoxColumn.HeaderText = "Id";
            this.idDataGridViewTextBoxColumn.MinimumWidth = 10;
            this.idDataGridViewTextBoxColumn.Name = "idDataGridViewTextBoxColumn";
            this.idDataGridViewTextBoxColumn.ReadOnly = true;
            this.idDataGridViewTextBoxColumn.Visible = false;
            this.idDataGridViewTextBoxColumn.Width = 200;
            // 
            // deleteDataGridViewImageColumn
            // 
            this.deleteDataGridViewImageColumn.DataPropertyName = "Delete";
            this.deleteDataGridViewImageColumn.HeaderText = "";
            this.deleteDataGridViewImageColumn.MinimumWidth = 32;
            this.deleteDataGridViewImageColumn.Name = "deleteDataGridViewImageColumn";
            this.deleteDataGridViewImageColumn.ReadOnly = true;
            this.deleteDataGridViewImageColumn.Width = 32;
            // 
            // displayGlossaryDataBindingSource
            // 
            this.displayGlossaryDataBindingSource.DataSource = typeof(RentaZo.DeepLV2MT.Settings.DisplayGlossaryData);
            // 
            // glossaryInfoLbl
            // 
            this.glossaryInfoLbl.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.glossaryInfoLbl.Location = new System.Drawing.Point(3, 20);
            this.glossaryInfoLbl.Name = "glossaryInfoLbl";
            this.glossaryInfoLbl.Size = new System.Drawing.Size(538, 47);
            this.glossaryInfoLbl.TabIndex = 0;
            this.glossaryInfoLbl.Text = resources.GetString("glossaryInfoLbl.Text");
            // 
            // gbModelType
            // 
            this.gbModelType.Controls.Add(this.cbModelType);
            this.gbModelType.Location = new System.Drawing.Point(12, 88);
            this.gbModelType.Margin = new System.Windows.Forms.Padding(2);
            this.gbModelType.Name = "gbModelType";
            this.gbModelType.Padding = new System.Windows.Forms.Padding(2);
            this.gbModelType.Size = new System.Drawing.Size(551, 49);
            this.gbModelType.TabIndex = 13;
            this.gbModelType.TabStop = false;
            this.gbModelType.Text = "Model";
            // 
            // cbModelType
            // 
            this.cbModelType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbModelType.FormattingEnabled = true;
            this.cbModelType.Location = new System.Drawing.Point(9, 23);
            this.cbModelType.Margin = new System.Windows.Forms.Padding(2);
            this.cbModelType.Name = "cbModelType";
            this.cbModelType.Size = new System.Drawing.Size(539, 21);
            this.cbModelType.TabIndex = 0;
            // 
            // DeepLV2MTOptionsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(571, 670);
            this.Controls.Add(this.gbModelType);
            this.Controls.Add(this.glossaryBox);
            this.Controls.Add(this.FormatTagsBox);
            this.Controls.Add(this.authBox);
            this.Controls.Add(this.tlpButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeepLV2MTOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "DeepL MT plugin settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DeepLMTOptionsForm_FormClosing);
            this.Shown += new System.EventHandler(this.DeepLMTOptionsForm_Shown);
            this.tlpButtons.ResumeLayout(false);
            this.authBox.ResumeLayout(false);
            this.authBox.PerformLayout();
            this.FormatTagsBox.ResumeLayout(false);
            this.FormalityPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.infoIcon)).EndInit();
            this.FormattingPanel.ResumeLayout(false);
            this.FormattingPanel.PerformLayout();
            this.glossaryBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.glossaryGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.displayGlossaryDataBindingSource)).EndInit();
            this.gbModelType.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label auth_key_lab;
        private System.Windows.Forms.TextBox auth_key_tb;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.CheckBox tag_han_cb;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TableLayoutPanel tlpButtons;
        private System.Windows.Forms.GroupBox authBox;
        private System.Windows.Forms.GroupBox FormatTagsBox;
        private System.Windows.Forms.GroupBox glossaryBox;
        private System.Windows.Forms.DataGridView glossaryGridView;
        private System.Windows.Forms.Label glossaryInfoLbl;
        private System.Windows.Forms.BindingSource displayGlossaryDataBindingSource;
        private System.Windows.Forms.Button loginBtn;
        private System.Windows.Forms.Button importBtn;
        private System.Windows.Forms.RadioButton informalRb;
        private System.Windows.Forms.RadioButton defaultRb;
        private System.Windows.Forms.RadioButton formalRb;
        private System.Windows.Forms.Label formalityLbl;
        private System.Windows.Forms.PictureBox infoIcon;
        private RentaZo.DeepLV2MT.Settings.DataGridViewDisableCheckBoxColumn useDataGridViewCheckBoxColumn;
        private RentaZo.Addins.Common.UI.LinkLabelEx formalityLinkLbl;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn sourceDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn targetDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn idDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewImageColumn deleteDataGridViewImageColumn;
        private System.Windows.Forms.Panel FormattingPanel;
        private System.Windows.Forms.RadioButton htmlRxb;
        private System.Windows.Forms.RadioButton xmlRxb;
        private System.Windows.Forms.Panel FormalityPanel;
        private System.Windows.Forms.Label requestFormatLbl;
        private System.Windows.Forms.GroupBox gbModelType;
        private System.Windows.Forms.ComboBox cbModelType;
    }
}
