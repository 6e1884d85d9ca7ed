namespace RentaZo.Networking.Client.ServerConfig
{
    partial class WsIfConfigurationContentControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gbFaultHandling = new System.Windows.Forms.GroupBox();
            this.cbAdvancedFaultHandling = new System.Windows.Forms.CheckBox();
            this.gbBaseAddress = new System.Windows.Forms.GroupBox();
            this.lblBaseAddress = new System.Windows.Forms.Label();
            this.lblProtocol = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.gbIpFilter = new System.Windows.Forms.GroupBox();
            this.tLPIpAddress = new System.Windows.Forms.TableLayoutPanel();
            this.tbIpPart1 = new System.Windows.Forms.TextBox();
            this.btnRemove = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.tbIpPart2 = new System.Windows.Forms.TextBox();
            this.tbIpPart4 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.tbIpPart3 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.rbLimitConn = new System.Windows.Forms.RadioButton();
            this.rbEnableAllConn = new System.Windows.Forms.RadioButton();
            this.lbIpAddress = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.gbApiKey = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbEnableApiKey = new System.Windows.Forms.CheckBox();
            this.lnkPasteApiKey = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkGenerateApiKey = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.tbApiKey = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblWsApi = new System.Windows.Forms.Label();
            this.lblWsApiStatus = new System.Windows.Forms.Label();
            this.gbFaultHandling.SuspendLayout();
            this.gbBaseAddress.SuspendLayout();
            this.gbIpFilter.SuspendLayout();
            this.tLPIpAddress.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.gbApiKey.SuspendLayout();
            this.panel1.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbFaultHandling
            // 
            this.gbFaultHandling.Controls.Add( this.cbAdvancedFaultHandling );
            this.gbFaultHandling.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbFaultHandling.Location = new System.Drawing.Point( 3, 344 );
            this.gbFaultHandling.Name = "gbFaultHandling";
            this.gbFaultHandling.Size = new System.Drawing.Size( 520, 48 );
            this.gbFaultHandling.TabIndex = 4;
            this.gbFaultHandling.TabStop = false;
            this.gbFaultHandling.Text = "Fault handling";
            // 
            // cbAdvancedFaultHandling
            // 
            this.cbAdvancedFaultHandling.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.cbAdvancedFaultHandling.Location = new System.Drawing.Point( 12, 20 );
            this.cbAdvancedFaultHandling.Name = "cbAdvancedFaultHandling";
            this.cbAdvancedFaultHandling.Size = new System.Drawing.Size( 508, 20 );
            this.cbAdvancedFaultHandling.TabIndex = 0;
            this.cbAdvancedFaultHandling.Text = "&Use advanced fault handing (introduced in 5.0.53)";
            this.cbAdvancedFaultHandling.UseVisualStyleBackColor = true;
            this.cbAdvancedFaultHandling.CheckedChanged += new System.EventHandler( this.cbAdvancedFaultHandling_CheckedChanged );
            // 
            // gbBaseAddress
            // 
            this.gbBaseAddress.Controls.Add( this.lblBaseAddress );
            this.gbBaseAddress.Controls.Add( this.lblProtocol );
            this.gbBaseAddress.Controls.Add( this.label1 );
            this.gbBaseAddress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbBaseAddress.Location = new System.Drawing.Point( 3, 25 );
            this.gbBaseAddress.Name = "gbBaseAddress";
            this.gbBaseAddress.Size = new System.Drawing.Size( 520, 78 );
            this.gbBaseAddress.TabIndex = 1;
            this.gbBaseAddress.TabStop = false;
            this.gbBaseAddress.Text = "Base address";
            // 
            // lblBaseAddress
            // 
            this.lblBaseAddress.AutoSize = true;
            this.lblBaseAddress.Location = new System.Drawing.Point( 168, 20 );
            this.lblBaseAddress.Name = "lblBaseAddress";
            this.lblBaseAddress.Size = new System.Drawing.Size( 0, 13 );
            this.lblBaseAddress.TabIndex = 4;
            // 
            // lblProtocol
            // 
            this.lblProtocol.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lblProtocol.Location = new System.Drawing.Point( 12, 42 );
            this.lblProtocol.Name = "lblProtocol";
            this.lblProtocol.Size = new System.Drawing.Size( 505, 31 );
            this.lblProtocol.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point( 12, 20 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 154, 20 );
            this.label1.TabIndex = 0;
            this.label1.Text = "&Base address";
            // 
            // gbIpFilter
            // 
            this.gbIpFilter.Controls.Add( this.tLPIpAddress );
            this.gbIpFilter.Controls.Add( this.rbLimitConn );
            this.gbIpFilter.Controls.Add( this.rbEnableAllConn );
            this.gbIpFilter.Controls.Add( this.lbIpAddress );
            this.gbIpFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbIpFilter.Location = new System.Drawing.Point( 3, 109 );
            this.gbIpFilter.Name = "gbIpFilter";
            this.gbIpFilter.Size = new System.Drawing.Size( 520, 156 );
            this.gbIpFilter.TabIndex = 2;
            this.gbIpFilter.TabStop = false;
            this.gbIpFilter.Text = "IP address filtering";
            // 
            // tLPIpAddress
            // 
            this.tLPIpAddress.ColumnCount = 10;
            this.tLPIpAddress.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 12.5F ) );
            this.tLPIpAddress.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 10F ) );
            this.tLPIpAddress.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 12.5F ) );
            this.tLPIpAddress.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 10F ) );
            this.tLPIpAddress.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 12.5F ) );
            this.tLPIpAddress.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 10F ) );
            this.tLPIpAddress.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 12.5F ) );
            this.tLPIpAddress.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 5F ) );
            this.tLPIpAddress.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 25F ) );
            this.tLPIpAddress.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 25F ) );
            this.tLPIpAddress.Controls.Add( this.tbIpPart1, 0, 0 );
            this.tLPIpAddress.Controls.Add( this.btnRemove, 9, 0 );
            this.tLPIpAddress.Controls.Add( this.label3, 1, 0 );
            this.tLPIpAddress.Controls.Add( this.tbIpPart2, 2, 0 );
            this.tLPIpAddress.Controls.Add( this.tbIpPart4, 6, 0 );
            this.tLPIpAddress.Controls.Add( this.label2, 3, 0 );
            this.tLPIpAddress.Controls.Add( this.btnAdd, 8, 0 );
            this.tLPIpAddress.Controls.Add( this.tbIpPart3, 4, 0 );
            this.tLPIpAddress.Controls.Add( this.label4, 5, 0 );
            this.tLPIpAddress.Location = new System.Drawing.Point( 28, 128 );
            this.tLPIpAddress.Margin = new System.Windows.Forms.Padding( 0 );
            this.tLPIpAddress.Name = "tLPIpAddress";
            this.tLPIpAddress.RowCount = 1;
            this.tLPIpAddress.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tLPIpAddress.Size = new System.Drawing.Size( 356, 23 );
            this.tLPIpAddress.TabIndex = 12;
            // 
            // tbIpPart1
            // 
            this.tbIpPart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbIpPart1.Location = new System.Drawing.Point( 0, 0 );
            this.tbIpPart1.Margin = new System.Windows.Forms.Padding( 0 );
            this.tbIpPart1.MaxLength = 3;
            this.tbIpPart1.Name = "tbIpPart1";
            this.tbIpPart1.Size = new System.Drawing.Size( 40, 20 );
            this.tbIpPart1.TabIndex = 3;
            this.tbIpPart1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbIpPart1.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.tbIp_KeyPress );
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point( 275, 0 );
            this.btnRemove.Margin = new System.Windows.Forms.Padding( 0, 0, 0, 1 );
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size( 81, 22 );
            this.btnRemove.TabIndex = 11;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler( this.btnRemove_Click );
            // 
            // label3
            // 
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 238 ) ) );
            this.label3.Location = new System.Drawing.Point( 40, 0 );
            this.label3.Margin = new System.Windows.Forms.Padding( 0 );
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size( 10, 23 );
            this.label3.TabIndex = 4;
            this.label3.Text = ".";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tbIpPart2
            // 
            this.tbIpPart2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbIpPart2.Location = new System.Drawing.Point( 50, 0 );
            this.tbIpPart2.Margin = new System.Windows.Forms.Padding( 0 );
            this.tbIpPart2.MaxLength = 3;
            this.tbIpPart2.Name = "tbIpPart2";
            this.tbIpPart2.Size = new System.Drawing.Size( 40, 20 );
            this.tbIpPart2.TabIndex = 5;
            this.tbIpPart2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbIpPart2.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.tbIp_KeyPress );
            // 
            // tbIpPart4
            // 
            this.tbIpPart4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbIpPart4.Location = new System.Drawing.Point( 150, 0 );
            this.tbIpPart4.Margin = new System.Windows.Forms.Padding( 0 );
            this.tbIpPart4.MaxLength = 3;
            this.tbIpPart4.Name = "tbIpPart4";
            this.tbIpPart4.Size = new System.Drawing.Size( 40, 20 );
            this.tbIpPart4.TabIndex = 9;
            this.tbIpPart4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbIpPart4.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.tbIp_KeyPress );
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 238 ) ) );
            this.label2.Location = new System.Drawing.Point( 90, 0 );
            this.label2.Margin = new System.Windows.Forms.Padding( 0 );
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size( 10, 23 );
            this.label2.TabIndex = 6;
            this.label2.Text = ".";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point( 195, 0 );
            this.btnAdd.Margin = new System.Windows.Forms.Padding( 0, 0, 0, 1 );
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size( 80, 22 );
            this.btnAdd.TabIndex = 10;
            this.btnAdd.Text = "A&dd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler( this.btnAdd_Click );
            // 
            // tbIpPart3
            // 
            this.tbIpPart3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbIpPart3.Location = new System.Drawing.Point( 100, 0 );
            this.tbIpPart3.Margin = new System.Windows.Forms.Padding( 0 );
            this.tbIpPart3.MaxLength = 3;
            this.tbIpPart3.Name = "tbIpPart3";
            this.tbIpPart3.Size = new System.Drawing.Size( 40, 20 );
            this.tbIpPart3.TabIndex = 7;
            this.tbIpPart3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbIpPart3.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.tbIp_KeyPress );
            // 
            // label4
            // 
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 238 ) ) );
            this.label4.Location = new System.Drawing.Point( 140, 0 );
            this.label4.Margin = new System.Windows.Forms.Padding( 0 );
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size( 10, 23 );
            this.label4.TabIndex = 8;
            this.label4.Text = ".";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // rbLimitConn
            // 
            this.rbLimitConn.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.rbLimitConn.Location = new System.Drawing.Point( 12, 44 );
            this.rbLimitConn.Name = "rbLimitConn";
            this.rbLimitConn.Size = new System.Drawing.Size( 504, 17 );
            this.rbLimitConn.TabIndex = 1;
            this.rbLimitConn.Text = "&Limit connections to a list of IP addresses";
            this.rbLimitConn.UseVisualStyleBackColor = true;
            this.rbLimitConn.CheckedChanged += new System.EventHandler( this.rbLimitConn_CheckedChanged );
            // 
            // rbEnableAllConn
            // 
            this.rbEnableAllConn.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.rbEnableAllConn.Checked = true;
            this.rbEnableAllConn.Location = new System.Drawing.Point( 12, 20 );
            this.rbEnableAllConn.Name = "rbEnableAllConn";
            this.rbEnableAllConn.Size = new System.Drawing.Size( 504, 17 );
            this.rbEnableAllConn.TabIndex = 0;
            this.rbEnableAllConn.TabStop = true;
            this.rbEnableAllConn.Text = "Allow all co&nnections";
            this.rbEnableAllConn.UseVisualStyleBackColor = true;
            this.rbEnableAllConn.CheckedChanged += new System.EventHandler( this.rbEnableAllConn_CheckedChanged );
            // 
            // lbIpAddress
            // 
            this.lbIpAddress.FormattingEnabled = true;
            this.lbIpAddress.Location = new System.Drawing.Point( 28, 64 );
            this.lbIpAddress.Name = "lbIpAddress";
            this.lbIpAddress.Size = new System.Drawing.Size( 356, 56 );
            this.lbIpAddress.TabIndex = 2;
            this.lbIpAddress.MouseHover += new System.EventHandler( this.lbIpAddress_MouseHover );
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel.Controls.Add( this.gbApiKey, 0, 3 );
            this.tableLayoutPanel.Controls.Add( this.gbFaultHandling, 0, 4 );
            this.tableLayoutPanel.Controls.Add( this.gbBaseAddress, 0, 1 );
            this.tableLayoutPanel.Controls.Add( this.gbIpFilter, 0, 2 );
            this.tableLayoutPanel.Controls.Add( this.flowLayoutPanel1, 0, 0 );
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point( 0, 0 );
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel.Size = new System.Drawing.Size( 526, 395 );
            this.tableLayoutPanel.TabIndex = 4;
            // 
            // gbApiKey
            // 
            this.gbApiKey.Controls.Add( this.panel1 );
            this.gbApiKey.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbApiKey.Location = new System.Drawing.Point( 3, 271 );
            this.gbApiKey.Name = "gbApiKey";
            this.gbApiKey.Size = new System.Drawing.Size( 520, 67 );
            this.gbApiKey.TabIndex = 3;
            this.gbApiKey.TabStop = false;
            this.gbApiKey.Text = "API key";
            // 
            // panel1
            // 
            this.panel1.Controls.Add( this.cbEnableApiKey );
            this.panel1.Controls.Add( this.lnkPasteApiKey );
            this.panel1.Controls.Add( this.lnkGenerateApiKey );
            this.panel1.Controls.Add( this.tbApiKey );
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point( 3, 16 );
            this.panel1.Margin = new System.Windows.Forms.Padding( 2 );
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size( 514, 48 );
            this.panel1.TabIndex = 4;
            // 
            // cbEnableApiKey
            // 
            this.cbEnableApiKey.Location = new System.Drawing.Point( 9, 3 );
            this.cbEnableApiKey.Margin = new System.Windows.Forms.Padding( 0 );
            this.cbEnableApiKey.Name = "cbEnableApiKey";
            this.cbEnableApiKey.Size = new System.Drawing.Size( 200, 20 );
            this.cbEnableApiKey.TabIndex = 0;
            this.cbEnableApiKey.Text = "E&nable API key";
            this.cbEnableApiKey.UseVisualStyleBackColor = true;
            this.cbEnableApiKey.CheckedChanged += new System.EventHandler( this.cbEnableApiKey_CheckedChanged );
            // 
            // lnkPasteApiKey
            // 
            this.lnkPasteApiKey.ActiveLinkColor = System.Drawing.Color.FromArgb( 0, 0, 192 );
            this.lnkPasteApiKey.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lnkPasteApiKey.Font = new System.Drawing.Font( "Verdana", 8.25F );
            this.lnkPasteApiKey.ForeColor = System.Drawing.Color.FromArgb( 0, 0, 192 );
            this.lnkPasteApiKey.LinkArea = new System.Windows.Forms.LinkArea( 0, 29 );
            this.lnkPasteApiKey.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkPasteApiKey.LinkColor = System.Drawing.Color.FromArgb( 0, 0, 192 );
            this.lnkPasteApiKey.Location = new System.Drawing.Point( 213, 3 );
            this.lnkPasteApiKey.Margin = new System.Windows.Forms.Padding( 0 );
            this.lnkPasteApiKey.Name = "lnkPasteApiKey";
            this.lnkPasteApiKey.Size = new System.Drawing.Size( 296, 20 );
            this.lnkPasteApiKey.TabIndex = 2;
            this.lnkPasteApiKey.TabStop = true;
            this.lnkPasteApiKey.Text = "Paste API key from clipboard";
            this.lnkPasteApiKey.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkPasteApiKey.UseCompatibleTextRendering = true;
            this.lnkPasteApiKey.VisitedLinkColor = System.Drawing.Color.FromArgb( 0, 0, 192 );
            this.lnkPasteApiKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.lnkPasteApiKey_LinkClicked );
            // 
            // lnkGenerateApiKey
            // 
            this.lnkGenerateApiKey.ActiveLinkColor = System.Drawing.Color.FromArgb( 0, 0, 192 );
            this.lnkGenerateApiKey.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lnkGenerateApiKey.Font = new System.Drawing.Font( "Verdana", 8.25F );
            this.lnkGenerateApiKey.ForeColor = System.Drawing.Color.FromArgb( 0, 0, 192 );
            this.lnkGenerateApiKey.LinkArea = new System.Windows.Forms.LinkArea( 0, 21 );
            this.lnkGenerateApiKey.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkGenerateApiKey.LinkColor = System.Drawing.Color.FromArgb( 0, 0, 192 );
            this.lnkGenerateApiKey.Location = new System.Drawing.Point( 327, 26 );
            this.lnkGenerateApiKey.Margin = new System.Windows.Forms.Padding( 0 );
            this.lnkGenerateApiKey.Name = "lnkGenerateApiKey";
            this.lnkGenerateApiKey.Size = new System.Drawing.Size( 183, 20 );
            this.lnkGenerateApiKey.TabIndex = 3;
            this.lnkGenerateApiKey.TabStop = true;
            this.lnkGenerateApiKey.Text = "Generate new API key";
            this.lnkGenerateApiKey.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkGenerateApiKey.UseCompatibleTextRendering = true;
            this.lnkGenerateApiKey.VisitedLinkColor = System.Drawing.Color.FromArgb( 0, 0, 192 );
            this.lnkGenerateApiKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.lnkGenerateNewApiKey_LinkClicked );
            // 
            // tbApiKey
            // 
            this.tbApiKey.Location = new System.Drawing.Point( 9, 26 );
            this.tbApiKey.Margin = new System.Windows.Forms.Padding( 0 );
            this.tbApiKey.Name = "tbApiKey";
            this.tbApiKey.ReadOnly = true;
            this.tbApiKey.Size = new System.Drawing.Size( 297, 20 );
            this.tbApiKey.TabIndex = 1;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add( this.lblWsApi );
            this.flowLayoutPanel1.Controls.Add( this.lblWsApiStatus );
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point( 3, 3 );
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size( 520, 16 );
            this.flowLayoutPanel1.TabIndex = 5;
            // 
            // lblWsApi
            // 
            this.lblWsApi.AutoSize = true;
            this.lblWsApi.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 238 ) ) );
            this.lblWsApi.Location = new System.Drawing.Point( 3, 3 );
            this.lblWsApi.Margin = new System.Windows.Forms.Padding( 3, 3, 3, 0 );
            this.lblWsApi.Name = "lblWsApi";
            this.lblWsApi.Size = new System.Drawing.Size( 79, 13 );
            this.lblWsApi.TabIndex = 6;
            this.lblWsApi.Text = "WS API status:";
            // 
            // lblWsApiStatus
            // 
            this.lblWsApiStatus.AutoSize = true;
            this.lblWsApiStatus.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 238 ) ) );
            this.lblWsApiStatus.Location = new System.Drawing.Point( 88, 3 );
            this.lblWsApiStatus.Margin = new System.Windows.Forms.Padding( 3, 3, 3, 0 );
            this.lblWsApiStatus.Name = "lblWsApiStatus";
            this.lblWsApiStatus.Size = new System.Drawing.Size( 0, 13 );
            this.lblWsApiStatus.TabIndex = 8;
            // 
            // WsIfConfigurationContentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.tableLayoutPanel );
            this.Name = "WsIfConfigurationContentControl";
            this.Size = new System.Drawing.Size( 526, 395 );
            this.gbFaultHandling.ResumeLayout( false );
            this.gbBaseAddress.ResumeLayout( false );
            this.gbBaseAddress.PerformLayout();
            this.gbIpFilter.ResumeLayout( false );
            this.tLPIpAddress.ResumeLayout( false );
            this.tLPIpAddress.PerformLayout();
            this.tableLayoutPanel.ResumeLayout( false );
            this.tableLayoutPanel.PerformLayout();
            this.gbApiKey.ResumeLayout( false );
            this.panel1.ResumeLayout( false );
            this.panel1.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).EndInit();
            this.flowLayoutPanel1.ResumeLayout( false );
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout( false );
        }

        private System.Windows.Forms.GroupBox gbFaultHandling;
        private System.Windows.Forms.CheckBox cbAdvancedFaultHandling;
        private System.Windows.Forms.GroupBox gbBaseAddress;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox gbIpFilter;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbIpPart4;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.RadioButton rbLimitConn;
        private System.Windows.Forms.TextBox tbIpPart3;
        private System.Windows.Forms.RadioButton rbEnableAllConn;
        private System.Windows.Forms.ListBox lbIpAddress;
        private System.Windows.Forms.TextBox tbIpPart2;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.TextBox tbIpPart1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblProtocol;
        private System.Windows.Forms.Label lblBaseAddress;
        private System.Windows.Forms.TableLayoutPanel tLPIpAddress;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.GroupBox gbApiKey;
        private System.Windows.Forms.CheckBox cbEnableApiKey;
        private System.Windows.Forms.TextBox tbApiKey;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkGenerateApiKey;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkPasteApiKey;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label lblWsApi;
        private System.Windows.Forms.Label lblWsApiStatus;
    }
}
