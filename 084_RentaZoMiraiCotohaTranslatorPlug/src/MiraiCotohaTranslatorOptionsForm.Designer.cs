namespace RentaZo.MiraiCotohaTranslatorPlugin
{
    partial class MiraiCotohaTranslatorOptionsForm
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            this.UrlLabel = new System.Windows.Forms.Label();
            this.ApiKeyLabel = new System.Windows.Forms.Label();
            this.LangFromLabel = new System.Windows.Forms.Label();
            this.LangToLabel = new System.Windows.Forms.Label();
            this.ProfileLabel = new System.Windows.Forms.Label();
            this.UrlTextBox = new System.Windows.Forms.TextBox();
            this.ApiKeyTextBox = new System.Windows.Forms.TextBox();
            this.LangFromTextBox = new System.Windows.Forms.TextBox();
            this.LangToTextBox = new System.Windows.Forms.TextBox();
            this.ProfileTextBox = new System.Windows.Forms.TextBox();
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.ConnectionTabPage = new System.Windows.Forms.TabPage();
            this.LoginSuccessPanel = new System.Windows.Forms.Panel();
            this.LoginSuccessLabel = new System.Windows.Forms.Label();
            this.LoginSuccessPictBox = new System.Windows.Forms.PictureBox();
            this.tlpConnection = new System.Windows.Forms.TableLayoutPanel();
            this.PreeditTabPage = new System.Windows.Forms.TabPage();
            this.PreeditTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.PreeditTesterGroupBox = new System.Windows.Forms.GroupBox();
            this.PreeditTesterTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.PreeditTesterOutputTextBox = new System.Windows.Forms.TextBox();
            this.PreeditTesterInputTextBox = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tlpTesterButtonsPre = new System.Windows.Forms.TableLayoutPanel();
            this.PreeditTesterTestButton = new System.Windows.Forms.Button();
            this.PreeditTesterClearButton = new System.Windows.Forms.Button();
            this.PreeditConversionTableGroupBox = new System.Windows.Forms.GroupBox();
            this.tlpConversionTablePre = new System.Windows.Forms.TableLayoutPanel();
            this.PreeditTableDataGridView = new System.Windows.Forms.DataGridView();
            this.PreeditIsEnabledDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PreeditFindWhatDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PreeditReplaceWithDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PreeditMatchWholeWordDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PreeditIgnoreCaseDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PreeditUseRegexDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PreeditDescriptionDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PreeditTableBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tlpConversionTableButtonsPre = new System.Windows.Forms.TableLayoutPanel();
            this.ClearPreeditTableButton = new System.Windows.Forms.Button();
            this.PreeditDeleteButton = new System.Windows.Forms.Button();
            this.PreeditEnableConversionTableCheckBox = new System.Windows.Forms.CheckBox();
            this.PreeditUpArrowButton = new System.Windows.Forms.Button();
            this.PreeditDownArrowButton = new System.Windows.Forms.Button();
            this.ImportPreeditTableButton = new System.Windows.Forms.Button();
            this.ExportPreeditTableButton = new System.Windows.Forms.Button();
            this.PosteditTabPage = new System.Windows.Forms.TabPage();
            this.PosteditTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.PosteditConversionTableGroupBox = new System.Windows.Forms.GroupBox();
            this.tlpConversionTablePost = new System.Windows.Forms.TableLayoutPanel();
            this.PosteditTableDataGridView = new System.Windows.Forms.DataGridView();
            this.PosteditIsEnabledDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PosteditFindWhatDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PosteditReplaceWithDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PosteditMatchWholeWordDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PosteditIgnoreCaseDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PosteditUseRegexDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PosteditDescriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PosteditTableBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tlpConversionTableButtonsPost = new System.Windows.Forms.TableLayoutPanel();
            this.ImportPosteditTableButton = new System.Windows.Forms.Button();
            this.PosteditEnableConversionTableCheckBox = new System.Windows.Forms.CheckBox();
            this.PosteditDeleteButton = new System.Windows.Forms.Button();
            this.ClearPosteditTableButton = new System.Windows.Forms.Button();
            this.ExportPosteditTableButton = new System.Windows.Forms.Button();
            this.PosteditUpArrowButton = new System.Windows.Forms.Button();
            this.PosteditDownArrowButton = new System.Windows.Forms.Button();
            this.PosteditTesterGroupBox = new System.Windows.Forms.GroupBox();
            this.PosteditTesterTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.PosteditTesterInputTextBox = new System.Windows.Forms.TextBox();
            this.PosteditTesterOutputTextBox = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.tlpTesterButtonsPost = new System.Windows.Forms.TableLayoutPanel();
            this.PosteditTesterTestButton = new System.Windows.Forms.Button();
            this.PosteditTesterClearbutton = new System.Windows.Forms.Button();
            this.HelpButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.ProgressBar = new System.Windows.Forms.ProgressBar();
            this.tlpMainButtons = new System.Windows.Forms.TableLayoutPanel();
            this.CheckLoginLinkButton = new System.Windows.Forms.Button();
            this.MainTabControl.SuspendLayout();
            this.ConnectionTabPage.SuspendLayout();
            this.LoginSuccessPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LoginSuccessPictBox)).BeginInit();
            this.tlpConnection.SuspendLayout();
            this.PreeditTabPage.SuspendLayout();
            this.PreeditTableLayoutPanel.SuspendLayout();
            this.PreeditTesterGroupBox.SuspendLayout();
            this.PreeditTesterTableLayoutPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tlpTesterButtonsPre.SuspendLayout();
            this.PreeditConversionTableGroupBox.SuspendLayout();
            this.tlpConversionTablePre.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PreeditTableDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreeditTableBindingSource)).BeginInit();
            this.tlpConversionTableButtonsPre.SuspendLayout();
            this.PosteditTabPage.SuspendLayout();
            this.PosteditTableLayoutPanel.SuspendLayout();
            this.PosteditConversionTableGroupBox.SuspendLayout();
            this.tlpConversionTablePost.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PosteditTableDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PosteditTableBindingSource)).BeginInit();
            this.tlpConversionTableButtonsPost.SuspendLayout();
            this.PosteditTesterGroupBox.SuspendLayout();
            this.PosteditTesterTableLayoutPanel.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.tlpTesterButtonsPost.SuspendLayout();
            this.tlpMainButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // UrlLabel
            // 
            this.UrlLabel.AutoSize = true;
            this.UrlLabel.Location = new System.Drawing.Point(8, 8);
            this.UrlLabel.Margin = new System.Windows.Forms.Padding(8);
            this.UrlLabel.Name = "UrlLabel";
            this.UrlLabel.Size = new System.Drawing.Size(32, 15);
            this.UrlLabel.TabIndex = 0;
            this.UrlLabel.Text = "&URL";
            // 
            // ApiKeyLabel
            // 
            this.ApiKeyLabel.AutoSize = true;
            this.ApiKeyLabel.Location = new System.Drawing.Point(8, 45);
            this.ApiKeyLabel.Margin = new System.Windows.Forms.Padding(8);
            this.ApiKeyLabel.Name = "ApiKeyLabel";
            this.ApiKeyLabel.Size = new System.Drawing.Size(46, 15);
            this.ApiKeyLabel.TabIndex = 2;
            this.ApiKeyLabel.Text = "&API key";
            // 
            // LangFromLabel
            // 
            this.LangFromLabel.AutoSize = true;
            this.LangFromLabel.Location = new System.Drawing.Point(8, 82);
            this.LangFromLabel.Margin = new System.Windows.Forms.Padding(8);
            this.LangFromLabel.Name = "LangFromLabel";
            this.LangFromLabel.Size = new System.Drawing.Size(101, 15);
            this.LangFromLabel.TabIndex = 4;
            this.LangFromLabel.Text = "Source language";
            // 
            // LangToLabel
            // 
            this.LangToLabel.AutoSize = true;
            this.LangToLabel.Location = new System.Drawing.Point(8, 119);
            this.LangToLabel.Margin = new System.Windows.Forms.Padding(8);
            this.LangToLabel.Name = "LangToLabel";
            this.LangToLabel.Size = new System.Drawing.Size(97, 15);
            this.LangToLabel.TabIndex = 6;
            this.LangToLabel.Text = "Target language";
            // 
            // ProfileLabel
            // 
            this.ProfileLabel.AutoSize = true;
            this.ProfileLabel.Location = new System.Drawing.Point(8, 156);
            this.ProfileLabel.Margin = new System.Windows.Forms.Padding(8);
            this.ProfileLabel.Name = "ProfileLabel";
            this.ProfileLabel.Size = new System.Drawing.Size(42, 15);
            this.ProfileLabel.TabIndex = 8;
            this.ProfileLabel.Text = "&Profile";
            // 
            // UrlTextBox
            // 
            this.UrlTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UrlTextBox.Location = new System.Drawing.Point(125, 8);
            this.UrlTextBox.Margin = new System.Windows.Forms.Padding(8);
            this.UrlTextBox.Name = "UrlTextBox";
            this.UrlTextBox.Size = new System.Drawing.Size(538, 21);
            this.UrlTextBox.TabIndex = 0;
            this.UrlTextBox.TextChanged += new System.EventHandler(this.CredentialsTextBox_TextChanged);
            // 
            // ApiKeyTextBox
            // 
            this.ApiKeyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ApiKeyTextBox.Location = new System.Drawing.Point(125, 45);
            this.ApiKeyTextBox.Margin = new System.Windows.Forms.Padding(8);
            this.ApiKeyTextBox.Name = "ApiKeyTextBox";
            this.ApiKeyTextBox.PasswordChar = '*';
            this.ApiKeyTextBox.Size = new System.Drawing.Size(538, 21);
            this.ApiKeyTextBox.TabIndex = 1;
            // 
            // LangFromTextBox
            // 
            this.LangFromTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LangFromTextBox.Location = new System.Drawing.Point(125, 82);
            this.LangFromTextBox.Margin = new System.Windows.Forms.Padding(8);
            this.LangFromTextBox.Name = "LangFromTextBox";
            this.LangFromTextBox.Size = new System.Drawing.Size(538, 21);
            this.LangFromTextBox.TabIndex = 2;
            // 
            // LangToTextBox
            // 
            this.LangToTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LangToTextBox.Location = new System.Drawing.Point(125, 119);
            this.LangToTextBox.Margin = new System.Windows.Forms.Padding(8);
            this.LangToTextBox.Name = "LangToTextBox";
            this.LangToTextBox.Size = new System.Drawing.Size(538, 21);
            this.LangToTextBox.TabIndex = 3;
            // 
            // ProfileTextBox
            // 
            this.ProfileTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProfileTextBox.Location = new System.Drawing.Point(125, 156);
            this.ProfileTextBox.Margin = new System.Windows.Forms.Padding(8);
            this.ProfileTextBox.Name = "ProfileTextBox";
            this.ProfileTextBox.Size = new System.Drawing.Size(538, 21);
            this.ProfileTextBox.TabIndex = 4;
            // 
            // MainTabControl
            // 
            this.MainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainTabControl.Controls.Add(this.ConnectionTabPage);
            this.MainTabControl.Controls.Add(this.PreeditTabPage);
            this.MainTabControl.Controls.Add(this.PosteditTabPage);
            this.MainTabControl.Location = new System.Drawing.Point(12, 12);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(685, 609);
            this.MainTabControl.TabIndex = 0;
            this.MainTabControl.SelectedIndexChanged += new System.EventHandler(this.MainTabControl_SelectedIndexChanged);
            // 
            // ConnectionTabPage
            // 
            this.ConnectionTabPage.Controls.Add(this.LoginSuccessPanel);
            this.ConnectionTabPage.Controls.Add(this.tlpConnection);
            this.ConnectionTabPage.Location = new System.Drawing.Point(4, 24);
            this.ConnectionTabPage.Name = "ConnectionTabPage";
            this.ConnectionTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.ConnectionTabPage.Size = new System.Drawing.Size(677, 581);
            this.ConnectionTabPage.TabIndex = 0;
            this.ConnectionTabPage.Text = "Connection";
            this.ConnectionTabPage.UseVisualStyleBackColor = true;
            // 
            // LoginSuccessPanel
            // 
            this.LoginSuccessPanel.Controls.Add(this.LoginSuccessLabel);
            this.LoginSuccessPanel.Controls.Add(this.LoginSuccessPictBox);
            this.LoginSuccessPanel.Location = new System.Drawing.Point(283, 300);
            this.LoginSuccessPanel.Name = "LoginSuccessPanel";
            this.LoginSuccessPanel.Size = new System.Drawing.Size(112, 68);
            this.LoginSuccessPanel.TabIndex = 10;
            this.LoginSuccessPanel.Visible = false;
            // 
            // LoginSuccessLabel
            // 
            this.LoginSuccessLabel.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.LoginSuccessLabel.ForeColor = System.Drawing.Color.FromArgb(1, 1, 181);
            this.LoginSuccessLabel.Location = new System.Drawing.Point(1, 48);
            this.LoginSuccessLabel.Name = "LoginSuccessLabel";
            this.LoginSuccessLabel.Size = new System.Drawing.Size(109, 18);
            this.LoginSuccessLabel.TabIndex = 0;
            this.LoginSuccessLabel.Text = "Login successful";
            this.LoginSuccessLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // LoginSuccessPictBox
            // 
            this.LoginSuccessPictBox.Location = new System.Drawing.Point(38, 3);
            this.LoginSuccessPictBox.Name = "LoginSuccessPictBox";
            this.LoginSuccessPictBox.Size = new System.Drawing.Size(32, 32);
            this.LoginSuccessPictBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.LoginSuccessPictBox.TabIndex = 1;
            this.LoginSuccessPictBox.TabStop = false;
            // 
            // tlpConnection
            // 
            this.tlpConnection.AutoSize = true;
            this.tlpConnection.ColumnCount = 2;
            this.tlpConnection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConnection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpConnection.Controls.Add(this.UrlLabel, 0, 0);
            this.tlpConnection.Controls.Add(this.ProfileTextBox, 1, 4);
            this.tlpConnection.Controls.Add(this.LangFromTextBox, 1, 2);
            this.tlpConnection.Controls.Add(this.LangToTextBox, 1, 3);
            this.tlpConnection.Controls.Add(this.ApiKeyTextBox, 1, 1);
            this.tlpConnection.Controls.Add(this.UrlTextBox, 1, 0);
            this.tlpConnection.Controls.Add(this.ProfileLabel, 0, 4);
            this.tlpConnection.Controls.Add(this.ApiKeyLabel, 0, 1);
            this.tlpConnection.Controls.Add(this.LangToLabel, 0, 3);
            this.tlpConnection.Controls.Add(this.LangFromLabel, 0, 2);
            this.tlpConnection.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpConnection.Location = new System.Drawing.Point(3, 3);
            this.tlpConnection.Name = "tlpConnection";
            this.tlpConnection.RowCount = 5;
            this.tlpConnection.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConnection.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConnection.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConnection.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConnection.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConnection.Size = new System.Drawing.Size(671, 185);
            this.tlpConnection.TabIndex = 9;
            // 
            // PreeditTabPage
            // 
            this.PreeditTabPage.Controls.Add(this.PreeditTableLayoutPanel);
            this.PreeditTabPage.Location = new System.Drawing.Point(4, 24);
            this.PreeditTabPage.Name = "PreeditTabPage";
            this.PreeditTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.PreeditTabPage.Size = new System.Drawing.Size(677, 581);
            this.PreeditTabPage.TabIndex = 1;
            this.PreeditTabPage.Text = "Pre-edit";
            this.PreeditTabPage.UseVisualStyleBackColor = true;
            // 
            // PreeditTableLayoutPanel
            // 
            this.PreeditTableLayoutPanel.AutoScroll = true;
            this.PreeditTableLayoutPanel.AutoScrollMargin = new System.Drawing.Size(10, 10);
            this.PreeditTableLayoutPanel.AutoScrollMinSize = new System.Drawing.Size(650, 550);
            this.PreeditTableLayoutPanel.ColumnCount = 1;
            this.PreeditTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.PreeditTableLayoutPanel.Controls.Add(this.PreeditTesterGroupBox, 0, 1);
            this.PreeditTableLayoutPanel.Controls.Add(this.PreeditConversionTableGroupBox, 0, 0);
            this.PreeditTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreeditTableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.PreeditTableLayoutPanel.Name = "PreeditTableLayoutPanel";
            this.PreeditTableLayoutPanel.RowCount = 2;
            this.PreeditTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.PreeditTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.PreeditTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.PreeditTableLayoutPanel.Size = new System.Drawing.Size(671, 575);
            this.PreeditTableLayoutPanel.TabIndex = 9;
            // 
            // PreeditTesterGroupBox
            // 
            this.PreeditTesterGroupBox.Controls.Add(this.PreeditTesterTableLayoutPanel);
            this.PreeditTesterGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreeditTesterGroupBox.Location = new System.Drawing.Point(3, 398);
            this.PreeditTesterGroupBox.Name = "PreeditTesterGroupBox";
            this.PreeditTesterGroupBox.Size = new System.Drawing.Size(665, 174);
            this.PreeditTesterGroupBox.TabIndex = 8;
            this.PreeditTesterGroupBox.TabStop = false;
            this.PreeditTesterGroupBox.Text = "Tester";
            // 
            // PreeditTesterTableLayoutPanel
            // 
            this.PreeditTesterTableLayoutPanel.ColumnCount = 2;
            this.PreeditTesterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.PreeditTesterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.PreeditTesterTableLayoutPanel.Controls.Add(this.PreeditTesterOutputTextBox, 1, 1);
            this.PreeditTesterTableLayoutPanel.Controls.Add(this.PreeditTesterInputTextBox, 0, 1);
            this.PreeditTesterTableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.PreeditTesterTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreeditTesterTableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.PreeditTesterTableLayoutPanel.Name = "PreeditTesterTableLayoutPanel";
            this.PreeditTesterTableLayoutPanel.RowCount = 2;
            this.PreeditTesterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PreeditTesterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.PreeditTesterTableLayoutPanel.Size = new System.Drawing.Size(659, 154);
            this.PreeditTesterTableLayoutPanel.TabIndex = 2;
            // 
            // PreeditTesterOutputTextBox
            // 
            this.PreeditTesterOutputTextBox.AcceptsReturn = true;
            this.PreeditTesterOutputTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreeditTesterOutputTextBox.Location = new System.Drawing.Point(332, 46);
            this.PreeditTesterOutputTextBox.Multiline = true;
            this.PreeditTesterOutputTextBox.Name = "PreeditTesterOutputTextBox";
            this.PreeditTesterOutputTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.PreeditTesterOutputTextBox.Size = new System.Drawing.Size(324, 105);
            this.PreeditTesterOutputTextBox.TabIndex = 0;
            // 
            // PreeditTesterInputTextBox
            // 
            this.PreeditTesterInputTextBox.AcceptsReturn = true;
            this.PreeditTesterInputTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreeditTesterInputTextBox.Location = new System.Drawing.Point(3, 46);
            this.PreeditTesterInputTextBox.Multiline = true;
            this.PreeditTesterInputTextBox.Name = "PreeditTesterInputTextBox";
            this.PreeditTesterInputTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.PreeditTesterInputTextBox.Size = new System.Drawing.Size(323, 105);
            this.PreeditTesterInputTextBox.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.tlpTesterButtonsPre);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(323, 37);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // tlpTesterButtonsPre
            // 
            this.tlpTesterButtonsPre.AutoSize = true;
            this.tlpTesterButtonsPre.ColumnCount = 2;
            this.tlpTesterButtonsPre.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTesterButtonsPre.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTesterButtonsPre.Controls.Add(this.PreeditTesterTestButton, 0, 0);
            this.tlpTesterButtonsPre.Controls.Add(this.PreeditTesterClearButton, 1, 0);
            this.tlpTesterButtonsPre.Location = new System.Drawing.Point(3, 3);
            this.tlpTesterButtonsPre.Name = "tlpTesterButtonsPre";
            this.tlpTesterButtonsPre.RowCount = 1;
            this.tlpTesterButtonsPre.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTesterButtonsPre.Size = new System.Drawing.Size(162, 31);
            this.tlpTesterButtonsPre.TabIndex = 2;
            // 
            // PreeditTesterTestButton
            // 
            this.PreeditTesterTestButton.AutoSize = true;
            this.PreeditTesterTestButton.Location = new System.Drawing.Point(3, 3);
            this.PreeditTesterTestButton.Name = "PreeditTesterTestButton";
            this.PreeditTesterTestButton.Size = new System.Drawing.Size(75, 25);
            this.PreeditTesterTestButton.TabIndex = 1;
            this.PreeditTesterTestButton.Text = "Test";
            this.PreeditTesterTestButton.UseVisualStyleBackColor = true;
            this.PreeditTesterTestButton.Click += new System.EventHandler(this.PreeditTesterTestButton_Click);
            // 
            // PreeditTesterClearButton
            // 
            this.PreeditTesterClearButton.AutoSize = true;
            this.PreeditTesterClearButton.Location = new System.Drawing.Point(84, 3);
            this.PreeditTesterClearButton.Name = "PreeditTesterClearButton";
            this.PreeditTesterClearButton.Size = new System.Drawing.Size(75, 25);
            this.PreeditTesterClearButton.TabIndex = 1;
            this.PreeditTesterClearButton.Text = "Clear";
            this.PreeditTesterClearButton.UseVisualStyleBackColor = true;
            this.PreeditTesterClearButton.Click += new System.EventHandler(this.PreeditTesterClearButton_Click);
            // 
            // PreeditConversionTableGroupBox
            // 
            this.PreeditConversionTableGroupBox.Controls.Add(this.tlpConversionTablePre);
            this.PreeditConversionTableGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreeditConversionTableGroupBox.Location = new System.Drawing.Point(3, 3);
            this.PreeditConversionTableGroupBox.Name = "PreeditConversionTableGroupBox";
            this.PreeditConversionTableGroupBox.Size = new System.Drawing.Size(665, 389);
            this.PreeditConversionTableGroupBox.TabIndex = 7;
            this.PreeditConversionTableGroupBox.TabStop = false;
            this.PreeditConversionTableGroupBox.Text = "Conversion table";
            // 
            // tlpConversionTablePre
            // 
            this.tlpConversionTablePre.AutoSize = true;
            this.tlpConversionTablePre.ColumnCount = 1;
            this.tlpConversionTablePre.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpConversionTablePre.Controls.Add(this.PreeditTableDataGridView, 0, 1);
            this.tlpConversionTablePre.Controls.Add(this.tlpConversionTableButtonsPre, 0, 0);
            this.tlpConversionTablePre.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpConversionTablePre.Location = new System.Drawing.Point(3, 17);
            this.tlpConversionTablePre.Name = "tlpConversionTablePre";
            this.tlpConversionTablePre.RowCount = 2;
            this.tlpConversionTablePre.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConversionTablePre.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpConversionTablePre.Size = new System.Drawing.Size(659, 369);
            this.tlpConversionTablePre.TabIndex = 8;
            // 
            // PreeditTableDataGridView
            // 
            this.PreeditTableDataGridView.AllowUserToAddRows = false;
            this.PreeditTableDataGridView.AutoGenerateColumns = false;
            this.PreeditTableDataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.PreeditTableDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.PreeditTableDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.PreeditTableDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.PreeditTableDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PreeditIsEnabledDataGridViewCheckBoxColumn,
            this.PreeditFindWhatDataGridViewTextBoxColumn,
            this.PreeditReplaceWithDataGridViewTextBoxColumn,
            this.PreeditMatchWholeWordDataGridViewCheckBoxColumn,
            this.PreeditIgnoreCaseDataGridViewCheckBoxColumn,
            this.PreeditUseRegexDataGridViewCheckBoxColumn,
            this.PreeditDescriptionDataGridViewCheckBoxColumn});
            this.PreeditTableDataGridView.DataSource = this.PreeditTableBindingSource;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.PreeditTableDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.PreeditTableDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreeditTableDataGridView.EnableHeadersVisualStyles = false;
            this.PreeditTableDataGridView.GridColor = System.Drawing.Color.LightGray;
            this.PreeditTableDataGridView.Location = new System.Drawing.Point(3, 66);
            this.PreeditTableDataGridView.Name = "PreeditTableDataGridView";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.PreeditTableDataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.PreeditTableDataGridView.RowTemplate.Height = 25;
            this.PreeditTableDataGridView.Size = new System.Drawing.Size(653, 300);
            this.PreeditTableDataGridView.TabIndex = 3;
            this.PreeditTableDataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.PreeditTableDataGridView_CellPainting);
            this.PreeditTableDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellValueChanged);
            this.PreeditTableDataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.DataGridView_CurrentCellDirtyStateChanged);
            this.PreeditTableDataGridView.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.PreeditTableDataGridView_PreviewKeyDown);
            // 
            // PreeditIsEnabledDataGridViewCheckBoxColumn
            // 
            this.PreeditIsEnabledDataGridViewCheckBoxColumn.DataPropertyName = "IsEnabled";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle4.NullValue = false;
            this.PreeditIsEnabledDataGridViewCheckBoxColumn.DefaultCellStyle = dataGridViewCellStyle4;
            this.PreeditIsEnabledDataGridViewCheckBoxColumn.HeaderText = "Enabled";
            this.PreeditIsEnabledDataGridViewCheckBoxColumn.Name = "PreeditIsEnabledDataGridViewCheckBoxColumn";
            this.PreeditIsEnabledDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.PreeditIsEnabledDataGridViewCheckBoxColumn.Width = 59;
            // 
            // PreeditFindWhatDataGridViewTextBoxColumn
            // 
            this.PreeditFindWhatDataGridViewTextBoxColumn.DataPropertyName = "FindWhat";
            dataGridViewCellStyle5.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.PreeditFindWhatDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle5;
            this.PreeditFindWhatDataGridViewTextBoxColumn.HeaderText = "Find what";
            this.PreeditFindWhatDataGridViewTextBoxColumn.Name = "PreeditFindWhatDataGridViewTextBoxColumn";
            this.PreeditFindWhatDataGridViewTextBoxColumn.Width = 120;
            // 
            // PreeditReplaceWithDataGridViewTextBoxColumn
            // 
            this.PreeditReplaceWithDataGridViewTextBoxColumn.DataPropertyName = "ReplaceWith";
            dataGridViewCellStyle6.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.PreeditReplaceWithDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle6;
            this.PreeditReplaceWithDataGridViewTextBoxColumn.HeaderText = "Replace with";
            this.PreeditReplaceWithDataGridViewTextBoxColumn.Name = "PreeditReplaceWithDataGridViewTextBoxColumn";
            this.PreeditReplaceWithDataGridViewTextBoxColumn.Width = 120;
            // 
            // PreeditMatchWholeWordDataGridViewCheckBoxColumn
            // 
            this.PreeditMatchWholeWordDataGridViewCheckBoxColumn.DataPropertyName = "MatchWholeWord";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle7.NullValue = false;
            this.PreeditMatchWholeWordDataGridViewCheckBoxColumn.DefaultCellStyle = dataGridViewCellStyle7;
            this.PreeditMatchWholeWordDataGridViewCheckBoxColumn.HeaderText = "Match whole word";
            this.PreeditMatchWholeWordDataGridViewCheckBoxColumn.Name = "PreeditMatchWholeWordDataGridViewCheckBoxColumn";
            this.PreeditMatchWholeWordDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.PreeditMatchWholeWordDataGridViewCheckBoxColumn.Width = 117;
            // 
            // PreeditIgnoreCaseDataGridViewCheckBoxColumn
            // 
            this.PreeditIgnoreCaseDataGridViewCheckBoxColumn.DataPropertyName = "IgnoreCase";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle8.NullValue = false;
            this.PreeditIgnoreCaseDataGridViewCheckBoxColumn.DefaultCellStyle = dataGridViewCellStyle8;
            this.PreeditIgnoreCaseDataGridViewCheckBoxColumn.HeaderText = "Ignore case";
            this.PreeditIgnoreCaseDataGridViewCheckBoxColumn.Name = "PreeditIgnoreCaseDataGridViewCheckBoxColumn";
            this.PreeditIgnoreCaseDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.PreeditIgnoreCaseDataGridViewCheckBoxColumn.Width = 79;
            // 
            // PreeditUseRegexDataGridViewCheckBoxColumn
            // 
            this.PreeditUseRegexDataGridViewCheckBoxColumn.DataPropertyName = "UseRegex";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle9.NullValue = false;
            this.PreeditUseRegexDataGridViewCheckBoxColumn.DefaultCellStyle = dataGridViewCellStyle9;
            this.PreeditUseRegexDataGridViewCheckBoxColumn.HeaderText = "Use regex";
            this.PreeditUseRegexDataGridViewCheckBoxColumn.Name = "PreeditUseRegexDataGridViewCheckBoxColumn";
            this.PreeditUseRegexDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.PreeditUseRegexDataGridViewCheckBoxColumn.Width = 74;
            // 
            // PreeditDescriptionDataGridViewCheckBoxColumn
            // 
            this.PreeditDescriptionDataGridViewCheckBoxColumn.DataPropertyName = "Description";
            dataGridViewCellStyle10.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.PreeditDescriptionDataGridViewCheckBoxColumn.DefaultCellStyle = dataGridViewCellStyle10;
            this.PreeditDescriptionDataGridViewCheckBoxColumn.HeaderText = "Description";
            this.PreeditDescriptionDataGridViewCheckBoxColumn.Name = "PreeditDescriptionDataGridViewCheckBoxColumn";
            this.PreeditDescriptionDataGridViewCheckBoxColumn.Width = 120;
            // 
            // PreeditTableBindingSource
            // 
            this.PreeditTableBindingSource.DataSource = typeof(TableEntry);
            this.PreeditTableBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.PreeditTableBindingSource_AddingNew);
            // 
            // tlpConversionTableButtonsPre
            // 
            this.tlpConversionTableButtonsPre.AutoSize = true;
            this.tlpConversionTableButtonsPre.ColumnCount = 6;
            this.tlpConversionTableButtonsPre.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpConversionTableButtonsPre.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConversionTableButtonsPre.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConversionTableButtonsPre.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConversionTableButtonsPre.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConversionTableButtonsPre.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConversionTableButtonsPre.Controls.Add(this.ClearPreeditTableButton, 0, 1);
            this.tlpConversionTableButtonsPre.Controls.Add(this.PreeditDeleteButton, 1, 1);
            this.tlpConversionTableButtonsPre.Controls.Add(this.PreeditEnableConversionTableCheckBox, 0, 0);
            this.tlpConversionTableButtonsPre.Controls.Add(this.PreeditUpArrowButton, 2, 1);
            this.tlpConversionTableButtonsPre.Controls.Add(this.PreeditDownArrowButton, 3, 1);
            this.tlpConversionTableButtonsPre.Controls.Add(this.ImportPreeditTableButton, 5, 1);
            this.tlpConversionTableButtonsPre.Controls.Add(this.ExportPreeditTableButton, 4, 1);
            this.tlpConversionTableButtonsPre.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tlpConversionTableButtonsPre.Location = new System.Drawing.Point(3, 3);
            this.tlpConversionTableButtonsPre.Name = "tlpConversionTableButtonsPre";
            this.tlpConversionTableButtonsPre.RowCount = 2;
            this.tlpConversionTableButtonsPre.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConversionTableButtonsPre.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConversionTableButtonsPre.Size = new System.Drawing.Size(653, 57);
            this.tlpConversionTableButtonsPre.TabIndex = 7;
            // 
            // ClearPreeditTableButton
            // 
            this.ClearPreeditTableButton.AutoSize = true;
            this.ClearPreeditTableButton.Location = new System.Drawing.Point(3, 28);
            this.ClearPreeditTableButton.Name = "ClearPreeditTableButton";
            this.ClearPreeditTableButton.Size = new System.Drawing.Size(75, 26);
            this.ClearPreeditTableButton.TabIndex = 0;
            this.ClearPreeditTableButton.Text = "Clear";
            this.ClearPreeditTableButton.UseVisualStyleBackColor = true;
            this.ClearPreeditTableButton.Click += new System.EventHandler(this.ClearPreeditTableButton_Click);
            // 
            // PreeditDeleteButton
            // 
            this.PreeditDeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PreeditDeleteButton.AutoSize = true;
            this.PreeditDeleteButton.Location = new System.Drawing.Point(313, 28);
            this.PreeditDeleteButton.Name = "PreeditDeleteButton";
            this.PreeditDeleteButton.Size = new System.Drawing.Size(75, 26);
            this.PreeditDeleteButton.TabIndex = 6;
            this.PreeditDeleteButton.Text = "Delete";
            this.PreeditDeleteButton.UseVisualStyleBackColor = true;
            this.PreeditDeleteButton.Click += new System.EventHandler(this.PreeditDeleteButton_Click);
            // 
            // PreeditEnableConversionTableCheckBox
            // 
            this.PreeditEnableConversionTableCheckBox.AutoSize = true;
            this.PreeditEnableConversionTableCheckBox.Location = new System.Drawing.Point(3, 3);
            this.PreeditEnableConversionTableCheckBox.Name = "PreeditEnableConversionTableCheckBox";
            this.PreeditEnableConversionTableCheckBox.Size = new System.Drawing.Size(157, 19);
            this.PreeditEnableConversionTableCheckBox.TabIndex = 4;
            this.PreeditEnableConversionTableCheckBox.Text = "Enable conversion table";
            this.PreeditEnableConversionTableCheckBox.UseVisualStyleBackColor = true;
            // 
            // PreeditUpArrowButton
            // 
            this.PreeditUpArrowButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PreeditUpArrowButton.AutoSize = true;
            this.PreeditUpArrowButton.Location = new System.Drawing.Point(394, 28);
            this.PreeditUpArrowButton.Name = "PreeditUpArrowButton";
            this.PreeditUpArrowButton.Size = new System.Drawing.Size(44, 26);
            this.PreeditUpArrowButton.TabIndex = 5;
            this.PreeditUpArrowButton.Text = "↑";
            this.PreeditUpArrowButton.UseVisualStyleBackColor = true;
            this.PreeditUpArrowButton.Click += new System.EventHandler(this.PreeditUpArrowButton_Click);
            // 
            // PreeditDownArrowButton
            // 
            this.PreeditDownArrowButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PreeditDownArrowButton.AutoSize = true;
            this.PreeditDownArrowButton.Location = new System.Drawing.Point(444, 28);
            this.PreeditDownArrowButton.Name = "PreeditDownArrowButton";
            this.PreeditDownArrowButton.Size = new System.Drawing.Size(44, 26);
            this.PreeditDownArrowButton.TabIndex = 5;
            this.PreeditDownArrowButton.Text = "↓";
            this.PreeditDownArrowButton.UseCompatibleTextRendering = true;
            this.PreeditDownArrowButton.UseVisualStyleBackColor = true;
            this.PreeditDownArrowButton.Click += new System.EventHandler(this.PreeditDownArrowButton_Click);
            // 
            // ImportPreeditTableButton
            // 
            this.ImportPreeditTableButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ImportPreeditTableButton.AutoSize = true;
            this.ImportPreeditTableButton.Location = new System.Drawing.Point(575, 28);
            this.ImportPreeditTableButton.Name = "ImportPreeditTableButton";
            this.ImportPreeditTableButton.Size = new System.Drawing.Size(75, 26);
            this.ImportPreeditTableButton.TabIndex = 2;
            this.ImportPreeditTableButton.Text = "Import";
            this.ImportPreeditTableButton.UseVisualStyleBackColor = true;
            this.ImportPreeditTableButton.Click += new System.EventHandler(this.ImportPreeditTableButton_Click);
            // 
            // ExportPreeditTableButton
            // 
            this.ExportPreeditTableButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportPreeditTableButton.AutoSize = true;
            this.ExportPreeditTableButton.Location = new System.Drawing.Point(494, 28);
            this.ExportPreeditTableButton.Name = "ExportPreeditTableButton";
            this.ExportPreeditTableButton.Size = new System.Drawing.Size(75, 26);
            this.ExportPreeditTableButton.TabIndex = 1;
            this.ExportPreeditTableButton.Text = "Export";
            this.ExportPreeditTableButton.UseCompatibleTextRendering = true;
            this.ExportPreeditTableButton.UseVisualStyleBackColor = true;
            this.ExportPreeditTableButton.Click += new System.EventHandler(this.ExportPreeditTableButton_Click);
            // 
            // PosteditTabPage
            // 
            this.PosteditTabPage.Controls.Add(this.PosteditTableLayoutPanel);
            this.PosteditTabPage.Location = new System.Drawing.Point(4, 24);
            this.PosteditTabPage.Name = "PosteditTabPage";
            this.PosteditTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.PosteditTabPage.Size = new System.Drawing.Size(677, 581);
            this.PosteditTabPage.TabIndex = 2;
            this.PosteditTabPage.Text = "Post-edit";
            this.PosteditTabPage.UseVisualStyleBackColor = true;
            // 
            // PosteditTableLayoutPanel
            // 
            this.PosteditTableLayoutPanel.AutoScroll = true;
            this.PosteditTableLayoutPanel.AutoScrollMargin = new System.Drawing.Size(10, 10);
            this.PosteditTableLayoutPanel.AutoScrollMinSize = new System.Drawing.Size(650, 550);
            this.PosteditTableLayoutPanel.ColumnCount = 1;
            this.PosteditTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.PosteditTableLayoutPanel.Controls.Add(this.PosteditConversionTableGroupBox, 0, 0);
            this.PosteditTableLayoutPanel.Controls.Add(this.PosteditTesterGroupBox, 0, 1);
            this.PosteditTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PosteditTableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.PosteditTableLayoutPanel.Name = "PosteditTableLayoutPanel";
            this.PosteditTableLayoutPanel.RowCount = 2;
            this.PosteditTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.PosteditTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.PosteditTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.PosteditTableLayoutPanel.Size = new System.Drawing.Size(671, 575);
            this.PosteditTableLayoutPanel.TabIndex = 6;
            // 
            // PosteditConversionTableGroupBox
            // 
            this.PosteditConversionTableGroupBox.Controls.Add(this.tlpConversionTablePost);
            this.PosteditConversionTableGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PosteditConversionTableGroupBox.Location = new System.Drawing.Point(3, 3);
            this.PosteditConversionTableGroupBox.Name = "PosteditConversionTableGroupBox";
            this.PosteditConversionTableGroupBox.Size = new System.Drawing.Size(665, 389);
            this.PosteditConversionTableGroupBox.TabIndex = 5;
            this.PosteditConversionTableGroupBox.TabStop = false;
            this.PosteditConversionTableGroupBox.Text = "Conversion table";
            // 
            // tlpConversionTablePost
            // 
            this.tlpConversionTablePost.ColumnCount = 1;
            this.tlpConversionTablePost.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpConversionTablePost.Controls.Add(this.PosteditTableDataGridView, 0, 1);
            this.tlpConversionTablePost.Controls.Add(this.tlpConversionTableButtonsPost, 0, 0);
            this.tlpConversionTablePost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpConversionTablePost.Location = new System.Drawing.Point(3, 17);
            this.tlpConversionTablePost.Name = "tlpConversionTablePost";
            this.tlpConversionTablePost.RowCount = 2;
            this.tlpConversionTablePost.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConversionTablePost.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpConversionTablePost.Size = new System.Drawing.Size(659, 369);
            this.tlpConversionTablePost.TabIndex = 6;
            // 
            // PosteditTableDataGridView
            // 
            this.PosteditTableDataGridView.AllowUserToAddRows = false;
            this.PosteditTableDataGridView.AutoGenerateColumns = false;
            this.PosteditTableDataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.PosteditTableDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle11.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle11.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle11.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.PosteditTableDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle11;
            this.PosteditTableDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.PosteditTableDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PosteditIsEnabledDataGridViewCheckBoxColumn,
            this.PosteditFindWhatDataGridViewTextBoxColumn,
            this.PosteditReplaceWithDataGridViewTextBoxColumn,
            this.PosteditMatchWholeWordDataGridViewCheckBoxColumn,
            this.PosteditIgnoreCaseDataGridViewCheckBoxColumn,
            this.PosteditUseRegexDataGridViewCheckBoxColumn,
            this.PosteditDescriptionDataGridViewTextBoxColumn});
            this.PosteditTableDataGridView.DataSource = this.PosteditTableBindingSource;
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle12.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle12.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle12.SelectionBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dataGridViewCellStyle12.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle12.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.PosteditTableDataGridView.DefaultCellStyle = dataGridViewCellStyle12;
            this.PosteditTableDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PosteditTableDataGridView.EnableHeadersVisualStyles = false;
            this.PosteditTableDataGridView.GridColor = System.Drawing.Color.LightGray;
            this.PosteditTableDataGridView.Location = new System.Drawing.Point(3, 66);
            this.PosteditTableDataGridView.Name = "PosteditTableDataGridView";
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle13.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle13.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle13.SelectionBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dataGridViewCellStyle13.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.PosteditTableDataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle13;
            this.PosteditTableDataGridView.RowTemplate.Height = 25;
            this.PosteditTableDataGridView.Size = new System.Drawing.Size(653, 300);
            this.PosteditTableDataGridView.TabIndex = 3;
            this.PosteditTableDataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.PosteditTableDataGridView_CellPainting);
            this.PosteditTableDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellValueChanged);
            this.PosteditTableDataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.DataGridView_CurrentCellDirtyStateChanged);
            this.PosteditTableDataGridView.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.PosteditTableDataGridView_PreviewKeyDown);
            // 
            // PosteditIsEnabledDataGridViewCheckBoxColumn
            // 
            this.PosteditIsEnabledDataGridViewCheckBoxColumn.DataPropertyName = "IsEnabled";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle14.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle14.NullValue = false;
            this.PosteditIsEnabledDataGridViewCheckBoxColumn.DefaultCellStyle = dataGridViewCellStyle14;
            this.PosteditIsEnabledDataGridViewCheckBoxColumn.HeaderText = "Enabled";
            this.PosteditIsEnabledDataGridViewCheckBoxColumn.Name = "PosteditIsEnabledDataGridViewCheckBoxColumn";
            this.PosteditIsEnabledDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.PosteditIsEnabledDataGridViewCheckBoxColumn.Width = 59;
            // 
            // PosteditFindWhatDataGridViewTextBoxColumn
            // 
            this.PosteditFindWhatDataGridViewTextBoxColumn.DataPropertyName = "FindWhat";
            dataGridViewCellStyle15.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.PosteditFindWhatDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle15;
            this.PosteditFindWhatDataGridViewTextBoxColumn.HeaderText = "Find what";
            this.PosteditFindWhatDataGridViewTextBoxColumn.Name = "PosteditFindWhatDataGridViewTextBoxColumn";
            this.PosteditFindWhatDataGridViewTextBoxColumn.Width = 120;
            // 
            // PosteditReplaceWithDataGridViewTextBoxColumn
            // 
            this.PosteditReplaceWithDataGridViewTextBoxColumn.DataPropertyName = "ReplaceWith";
            dataGridViewCellStyle16.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.PosteditReplaceWithDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle16;
            this.PosteditReplaceWithDataGridViewTextBoxColumn.HeaderText = "Replace with";
            this.PosteditReplaceWithDataGridViewTextBoxColumn.Name = "PosteditReplaceWithDataGridViewTextBoxColumn";
            this.PosteditReplaceWithDataGridViewTextBoxColumn.Width = 120;
            // 
            // PosteditMatchWholeWordDataGridViewCheckBoxColumn
            // 
            this.PosteditMatchWholeWordDataGridViewCheckBoxColumn.DataPropertyName = "MatchWholeWord";
            dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle17.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle17.NullValue = false;
            this.PosteditMatchWholeWordDataGridViewCheckBoxColumn.DefaultCellStyle = dataGridViewCellStyle17;
            this.PosteditMatchWholeWordDataGridViewCheckBoxColumn.HeaderText = "Match whole word";
            this.PosteditMatchWholeWordDataGridViewCheckBoxColumn.Name = "PosteditMatchWholeWordDataGridViewCheckBoxColumn";
            this.PosteditMatchWholeWordDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.PosteditMatchWholeWordDataGridViewCheckBoxColumn.Width = 117;
            // 
            // PosteditIgnoreCaseDataGridViewCheckBoxColumn
            // 
            this.PosteditIgnoreCaseDataGridViewCheckBoxColumn.DataPropertyName = "IgnoreCase";
            dataGridViewCellStyle18.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle18.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle18.NullValue = false;
            this.PosteditIgnoreCaseDataGridViewCheckBoxColumn.DefaultCellStyle = dataGridViewCellStyle18;
            this.PosteditIgnoreCaseDataGridViewCheckBoxColumn.HeaderText = "Ignore case";
            this.PosteditIgnoreCaseDataGridViewCheckBoxColumn.Name = "PosteditIgnoreCaseDataGridViewCheckBoxColumn";
            this.PosteditIgnoreCaseDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.PosteditIgnoreCaseDataGridViewCheckBoxColumn.Width = 79;
            // 
            // PosteditUseRegexDataGridViewCheckBoxColumn
            // 
            this.PosteditUseRegexDataGridViewCheckBoxColumn.DataPropertyName = "UseRegex";
            dataGridViewCellStyle19.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle19.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle19.NullValue = false;
            this.PosteditUseRegexDataGridViewCheckBoxColumn.DefaultCellStyle = dataGridViewCellStyle19;
            this.PosteditUseRegexDataGridViewCheckBoxColumn.HeaderText = "Use regex";
            this.PosteditUseRegexDataGridViewCheckBoxColumn.Name = "PosteditUseRegexDataGridViewCheckBoxColumn";
            this.PosteditUseRegexDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.PosteditUseRegexDataGridViewCheckBoxColumn.Width = 74;
            // 
            // PosteditDescriptionDataGridViewTextBoxColumn
            // 
            this.PosteditDescriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
            dataGridViewCellStyle20.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.PosteditDescriptionDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle20;
            this.PosteditDescriptionDataGridViewTextBoxColumn.HeaderText = "Description";
            this.PosteditDescriptionDataGridViewTextBoxColumn.Name = "PosteditDescriptionDataGridViewTextBoxColumn";
            this.PosteditDescriptionDataGridViewTextBoxColumn.Width = 120;
            // 
            // PosteditTableBindingSource
            // 
            this.PosteditTableBindingSource.DataSource = typeof(TableEntry);
            this.PosteditTableBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.PosteditTableBindingSource_AddingNew);
            // 
            // tlpConversionTableButtonsPost
            // 
            this.tlpConversionTableButtonsPost.AutoSize = true;
            this.tlpConversionTableButtonsPost.ColumnCount = 6;
            this.tlpConversionTableButtonsPost.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpConversionTableButtonsPost.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConversionTableButtonsPost.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConversionTableButtonsPost.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConversionTableButtonsPost.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConversionTableButtonsPost.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpConversionTableButtonsPost.Controls.Add(this.ImportPosteditTableButton, 5, 1);
            this.tlpConversionTableButtonsPost.Controls.Add(this.PosteditEnableConversionTableCheckBox, 0, 0);
            this.tlpConversionTableButtonsPost.Controls.Add(this.PosteditDeleteButton, 1, 1);
            this.tlpConversionTableButtonsPost.Controls.Add(this.ClearPosteditTableButton, 0, 1);
            this.tlpConversionTableButtonsPost.Controls.Add(this.ExportPosteditTableButton, 4, 1);
            this.tlpConversionTableButtonsPost.Controls.Add(this.PosteditUpArrowButton, 2, 1);
            this.tlpConversionTableButtonsPost.Controls.Add(this.PosteditDownArrowButton, 3, 1);
            this.tlpConversionTableButtonsPost.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tlpConversionTableButtonsPost.Location = new System.Drawing.Point(3, 3);
            this.tlpConversionTableButtonsPost.Name = "tlpConversionTableButtonsPost";
            this.tlpConversionTableButtonsPost.RowCount = 2;
            this.tlpConversionTableButtonsPost.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConversionTableButtonsPost.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConversionTableButtonsPost.Size = new System.Drawing.Size(653, 57);
            this.tlpConversionTableButtonsPost.TabIndex = 4;
            // 
            // ImportPosteditTableButton
            // 
            this.ImportPosteditTableButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ImportPosteditTableButton.AutoSize = true;
            this.ImportPosteditTableButton.Location = new System.Drawing.Point(575, 28);
            this.ImportPosteditTableButton.Name = "ImportPosteditTableButton";
            this.ImportPosteditTableButton.Size = new System.Drawing.Size(75, 26);
            this.ImportPosteditTableButton.TabIndex = 2;
            this.ImportPosteditTableButton.Text = "Import";
            this.ImportPosteditTableButton.UseVisualStyleBackColor = true;
            this.ImportPosteditTableButton.Click += new System.EventHandler(this.ImportPosteditTableButton_Click);
            // 
            // PosteditEnableConversionTableCheckBox
            // 
            this.PosteditEnableConversionTableCheckBox.AutoSize = true;
            this.PosteditEnableConversionTableCheckBox.Location = new System.Drawing.Point(3, 3);
            this.PosteditEnableConversionTableCheckBox.Name = "PosteditEnableConversionTableCheckBox";
            this.PosteditEnableConversionTableCheckBox.Size = new System.Drawing.Size(157, 19);
            this.PosteditEnableConversionTableCheckBox.TabIndex = 4;
            this.PosteditEnableConversionTableCheckBox.Text = "Enable conversion table";
            this.PosteditEnableConversionTableCheckBox.UseVisualStyleBackColor = true;
            // 
            // PosteditDeleteButton
            // 
            this.PosteditDeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PosteditDeleteButton.AutoSize = true;
            this.PosteditDeleteButton.Location = new System.Drawing.Point(313, 28);
            this.PosteditDeleteButton.Name = "PosteditDeleteButton";
            this.PosteditDeleteButton.Size = new System.Drawing.Size(75, 26);
            this.PosteditDeleteButton.TabIndex = 5;
            this.PosteditDeleteButton.Text = "Delete";
            this.PosteditDeleteButton.UseVisualStyleBackColor = true;
            this.PosteditDeleteButton.Click += new System.EventHandler(this.PosteditDeleteButton_Click);
            // 
            // ClearPosteditTableButton
            // 
            this.ClearPosteditTableButton.AutoSize = true;
            this.ClearPosteditTableButton.Location = new System.Drawing.Point(3, 28);
            this.ClearPosteditTableButton.Name = "ClearPosteditTableButton";
            this.ClearPosteditTableButton.Size = new System.Drawing.Size(75, 26);
            this.ClearPosteditTableButton.TabIndex = 0;
            this.ClearPosteditTableButton.Text = "Clear";
            this.ClearPosteditTableButton.UseVisualStyleBackColor = true;
            this.ClearPosteditTableButton.Click += new System.EventHandler(this.ClearPosteditTableButton_Click);
            // 
            // ExportPosteditTableButton
            // 
            this.ExportPosteditTableButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportPosteditTableButton.AutoSize = true;
            this.ExportPosteditTableButton.Location = new System.Drawing.Point(494, 28);
            this.ExportPosteditTableButton.Name = "ExportPosteditTableButton";
            this.ExportPosteditTableButton.Size = new System.Drawing.Size(75, 26);
            this.ExportPosteditTableButton.TabIndex = 1;
            this.ExportPosteditTableButton.Text = "Export";
            this.ExportPosteditTableButton.UseCompatibleTextRendering = true;
            this.ExportPosteditTableButton.UseVisualStyleBackColor = true;
            this.ExportPosteditTableButton.Click += new System.EventHandler(this.ExportPosteditTableButton_Click);
            // 
            // PosteditUpArrowButton
            // 
            this.PosteditUpArrowButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PosteditUpArrowButton.AutoSize = true;
            this.PosteditUpArrowButton.Location = new System.Drawing.Point(394, 28);
            this.PosteditUpArrowButton.Name = "PosteditUpArrowButton";
            this.PosteditUpArrowButton.Size = new System.Drawing.Size(44, 26);
            this.PosteditUpArrowButton.TabIndex = 5;
            this.PosteditUpArrowButton.Text = "↑";
            this.PosteditUpArrowButton.UseVisualStyleBackColor = true;
            this.PosteditUpArrowButton.Click += new System.EventHandler(this.PosteditUpArrowButton_Click);
            // 
            // PosteditDownArrowButton
            // 
            this.PosteditDownArrowButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PosteditDownArrowButton.AutoSize = true;
            this.PosteditDownArrowButton.Location = new System.Drawing.Point(444, 28);
            this.PosteditDownArrowButton.Name = "PosteditDownArrowButton";
            this.PosteditDownArrowButton.Size = new System.Drawing.Size(44, 26);
            this.PosteditDownArrowButton.TabIndex = 5;
            this.PosteditDownArrowButton.Text = "↓";
            this.PosteditDownArrowButton.UseCompatibleTextRendering = true;
            this.PosteditDownArrowButton.UseVisualStyleBackColor = true;
            this.PosteditDownArrowButton.Click += new System.EventHandler(this.PosteditDownArrowButton_Click);
            // 
            // PosteditTesterGroupBox
            // 
            this.PosteditTesterGroupBox.Controls.Add(this.PosteditTesterTableLayoutPanel);
            this.PosteditTesterGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PosteditTesterGroupBox.Location = new System.Drawing.Point(3, 398);
            this.PosteditTesterGroupBox.Name = "PosteditTesterGroupBox";
            this.PosteditTesterGroupBox.Size = new System.Drawing.Size(665, 174);
            this.PosteditTesterGroupBox.TabIndex = 6;
            this.PosteditTesterGroupBox.TabStop = false;
            this.PosteditTesterGroupBox.Text = "Tester";
            // 
            // PosteditTesterTableLayoutPanel
            // 
            this.PosteditTesterTableLayoutPanel.ColumnCount = 2;
            this.PosteditTesterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.PosteditTesterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.PosteditTesterTableLayoutPanel.Controls.Add(this.PosteditTesterInputTextBox, 0, 1);
            this.PosteditTesterTableLayoutPanel.Controls.Add(this.PosteditTesterOutputTextBox, 1, 1);
            this.PosteditTesterTableLayoutPanel.Controls.Add(this.flowLayoutPanel2, 0, 0);
            this.PosteditTesterTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PosteditTesterTableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.PosteditTesterTableLayoutPanel.Name = "PosteditTesterTableLayoutPanel";
            this.PosteditTesterTableLayoutPanel.RowCount = 2;
            this.PosteditTesterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PosteditTesterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.PosteditTesterTableLayoutPanel.Size = new System.Drawing.Size(659, 154);
            this.PosteditTesterTableLayoutPanel.TabIndex = 6;
            // 
            // PosteditTesterInputTextBox
            // 
            this.PosteditTesterInputTextBox.AcceptsReturn = true;
            this.PosteditTesterInputTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PosteditTesterInputTextBox.Location = new System.Drawing.Point(3, 46);
            this.PosteditTesterInputTextBox.Multiline = true;
            this.PosteditTesterInputTextBox.Name = "PosteditTesterInputTextBox";
            this.PosteditTesterInputTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.PosteditTesterInputTextBox.Size = new System.Drawing.Size(323, 105);
            this.PosteditTesterInputTextBox.TabIndex = 0;
            // 
            // PosteditTesterOutputTextBox
            // 
            this.PosteditTesterOutputTextBox.AcceptsReturn = true;
            this.PosteditTesterOutputTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PosteditTesterOutputTextBox.Location = new System.Drawing.Point(332, 46);
            this.PosteditTesterOutputTextBox.Multiline = true;
            this.PosteditTesterOutputTextBox.Name = "PosteditTesterOutputTextBox";
            this.PosteditTesterOutputTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.PosteditTesterOutputTextBox.Size = new System.Drawing.Size(324, 105);
            this.PosteditTesterOutputTextBox.TabIndex = 1;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.Controls.Add(this.tlpTesterButtonsPost);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(323, 37);
            this.flowLayoutPanel2.TabIndex = 2;
            // 
            // tlpTesterButtonsPost
            // 
            this.tlpTesterButtonsPost.AutoSize = true;
            this.tlpTesterButtonsPost.ColumnCount = 2;
            this.tlpTesterButtonsPost.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTesterButtonsPost.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTesterButtonsPost.Controls.Add(this.PosteditTesterTestButton, 0, 0);
            this.tlpTesterButtonsPost.Controls.Add(this.PosteditTesterClearbutton, 1, 0);
            this.tlpTesterButtonsPost.Location = new System.Drawing.Point(3, 3);
            this.tlpTesterButtonsPost.Name = "tlpTesterButtonsPost";
            this.tlpTesterButtonsPost.RowCount = 1;
            this.tlpTesterButtonsPost.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTesterButtonsPost.Size = new System.Drawing.Size(162, 31);
            this.tlpTesterButtonsPost.TabIndex = 2;
            // 
            // PosteditTesterTestButton
            // 
            this.PosteditTesterTestButton.AutoSize = true;
            this.PosteditTesterTestButton.Location = new System.Drawing.Point(3, 3);
            this.PosteditTesterTestButton.Name = "PosteditTesterTestButton";
            this.PosteditTesterTestButton.Size = new System.Drawing.Size(75, 25);
            this.PosteditTesterTestButton.TabIndex = 0;
            this.PosteditTesterTestButton.Text = "Test";
            this.PosteditTesterTestButton.UseVisualStyleBackColor = true;
            this.PosteditTesterTestButton.Click += new System.EventHandler(this.PosteditTesterTestButton_Click);
            // 
            // PosteditTesterClearbutton
            // 
            this.PosteditTesterClearbutton.AutoSize = true;
            this.PosteditTesterClearbutton.Location = new System.Drawing.Point(84, 3);
            this.PosteditTesterClearbutton.Name = "PosteditTesterClearbutton";
            this.PosteditTesterClearbutton.Size = new System.Drawing.Size(75, 25);
            this.PosteditTesterClearbutton.TabIndex = 1;
            this.PosteditTesterClearbutton.Text = "Clear";
            this.PosteditTesterClearbutton.UseVisualStyleBackColor = true;
            this.PosteditTesterClearbutton.Click += new System.EventHandler(this.PosteditTesterClearbutton_Click);
            // 
            // HelpButton
            // 
            this.HelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.HelpButton.AutoSize = true;
            this.HelpButton.Location = new System.Drawing.Point(620, 6);
            this.HelpButton.Margin = new System.Windows.Forms.Padding(3, 6, 14, 6);
            this.HelpButton.Name = "HelpButton";
            this.HelpButton.Size = new System.Drawing.Size(75, 25);
            this.HelpButton.TabIndex = 22;
            this.HelpButton.Text = "&Help";
            this.HelpButton.UseVisualStyleBackColor = true;
            this.HelpButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.AutoSize = true;
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Location = new System.Drawing.Point(539, 6);
            this.CloseButton.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 25);
            this.CloseButton.TabIndex = 20;
            this.CloseButton.Text = "&Cancel";
            this.CloseButton.UseVisualStyleBackColor = true;
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.AutoSize = true;
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Enabled = false;
            this.OKButton.Location = new System.Drawing.Point(458, 6);
            this.OKButton.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 25);
            this.OKButton.TabIndex = 19;
            this.OKButton.Text = "&OK";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // ProgressBar
            // 
            this.ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ProgressBar.Location = new System.Drawing.Point(14, 8);
            this.ProgressBar.Margin = new System.Windows.Forms.Padding(14, 6, 6, 6);
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.Size = new System.Drawing.Size(288, 23);
            this.ProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.ProgressBar.TabIndex = 21;
            this.ProgressBar.Visible = false;
            // 
            // tlpMainButtons
            // 
            this.tlpMainButtons.AutoSize = true;
            this.tlpMainButtons.ColumnCount = 5;
            this.tlpMainButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMainButtons.Controls.Add(this.CheckLoginLinkButton, 1, 0);
            this.tlpMainButtons.Controls.Add(this.ProgressBar, 0, 0);
            this.tlpMainButtons.Controls.Add(this.HelpButton, 4, 0);
            this.tlpMainButtons.Controls.Add(this.OKButton, 2, 0);
            this.tlpMainButtons.Controls.Add(this.CloseButton, 3, 0);
            this.tlpMainButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tlpMainButtons.Location = new System.Drawing.Point(0, 649);
            this.tlpMainButtons.Margin = new System.Windows.Forms.Padding(10);
            this.tlpMainButtons.Name = "tlpMainButtons";
            this.tlpMainButtons.RowCount = 1;
            this.tlpMainButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMainButtons.Size = new System.Drawing.Size(709, 37);
            this.tlpMainButtons.TabIndex = 1;
            // 
            // CheckLoginLinkButton
            // 
            this.CheckLoginLinkButton.Location = new System.Drawing.Point(367, 6);
            this.CheckLoginLinkButton.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.CheckLoginLinkButton.Name = "CheckLoginLinkButton";
            this.CheckLoginLinkButton.Size = new System.Drawing.Size(85, 25);
            this.CheckLoginLinkButton.TabIndex = 2;
            this.CheckLoginLinkButton.Text = "Check login";
            this.CheckLoginLinkButton.UseVisualStyleBackColor = true;
            this.CheckLoginLinkButton.Click += new System.EventHandler(this.CheckLoginLinkButton_Click);
            // 
            // MiraiCotohaTranslatorOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 686);
            this.Controls.Add(this.tlpMainButtons);
            this.Controls.Add(this.MainTabControl);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MinimumSize = new System.Drawing.Size(725, 725);
            this.Name = "MiraiCotohaTranslatorOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Mirai Translator";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MiraiTranslateOptionsForm_FormClosing);
            this.MainTabControl.ResumeLayout(false);
            this.ConnectionTabPage.ResumeLayout(false);
            this.ConnectionTabPage.PerformLayout();
            this.LoginSuccessPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LoginSuccessPictBox)).EndInit();
            this.tlpConnection.ResumeLayout(false);
            this.tlpConnection.PerformLayout();
            this.PreeditTabPage.ResumeLayout(false);
            this.PreeditTableLayoutPanel.ResumeLayout(false);
            this.PreeditTesterGroupBox.ResumeLayout(false);
            this.PreeditTesterTableLayoutPanel.ResumeLayout(false);
            this.PreeditTesterTableLayoutPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tlpTesterButtonsPre.ResumeLayout(false);
            this.tlpTesterButtonsPre.PerformLayout();
            this.PreeditConversionTableGroupBox.ResumeLayout(false);
            this.PreeditConversionTableGroupBox.PerformLayout();
            this.tlpConversionTablePre.ResumeLayout(false);
            this.tlpConversionTablePre.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PreeditTableDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreeditTableBindingSource)).EndInit();
            this.tlpConversionTableButtonsPre.ResumeLayout(false);
            this.tlpConversionTableButtonsPre.PerformLayout();
            this.PosteditTabPage.ResumeLayout(false);
            this.PosteditTableLayoutPanel.ResumeLayout(false);
            this.PosteditConversionTableGroupBox.ResumeLayout(false);
            this.tlpConversionTablePost.ResumeLayout(false);
            this.tlpConversionTablePost.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PosteditTableDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PosteditTableBindingSource)).EndInit();
            this.tlpConversionTableButtonsPost.ResumeLayout(false);
            this.tlpConversionTableButtonsPost.PerformLayout();
            this.PosteditTesterGroupBox.ResumeLayout(false);
            this.PosteditTesterTableLayoutPanel.ResumeLayout(false);
            this.PosteditTesterTableLayoutPanel.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.tlpTesterButtonsPost.ResumeLayout(false);
            this.tlpTesterButtonsPost.PerformLayout();
            this.tlpMainButtons.ResumeLayout(false);
            this.tlpMainButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label UrlLabel;
        private System.Windows.Forms.Label ApiKeyLabel;
        private System.Windows.Forms.Label LangFromLabel;
        private System.Windows.Forms.Label LangToLabel;
        private System.Windows.Forms.Label ProfileLabel;
        private System.Windows.Forms.TextBox UrlTextBox;
        private System.Windows.Forms.TextBox ApiKeyTextBox;
        private System.Windows.Forms.TextBox LangFromTextBox;
        private System.Windows.Forms.TextBox LangToTextBox;
        private System.Windows.Forms.TextBox ProfileTextBox;
        private System.Windows.Forms.TabControl MainTabControl;
        private System.Windows.Forms.TabPage ConnectionTabPage;
        private System.Windows.Forms.TabPage PreeditTabPage;
        private System.Windows.Forms.TabPage PosteditTabPage;
        private System.Windows.Forms.Button ImportPreeditTableButton;
        private System.Windows.Forms.DataGridView PreeditTableDataGridView;
        private System.Windows.Forms.BindingSource PreeditTableBindingSource;
        private System.Windows.Forms.BindingSource PosteditTableBindingSource;
        private System.Windows.Forms.Button ExportPreeditTableButton;
        private System.Windows.Forms.Button ClearPreeditTableButton;
        private System.Windows.Forms.GroupBox PreeditConversionTableGroupBox;
        private System.Windows.Forms.GroupBox PreeditTesterGroupBox;
        private System.Windows.Forms.CheckBox PreeditEnableConversionTableCheckBox;
        private System.Windows.Forms.TableLayoutPanel PreeditTableLayoutPanel;
        private System.Windows.Forms.TextBox PreeditTesterInputTextBox;
        private System.Windows.Forms.Button PreeditTesterTestButton;
        private System.Windows.Forms.TextBox PreeditTesterOutputTextBox;
        private System.Windows.Forms.TableLayoutPanel PreeditTesterTableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button PreeditTesterClearButton;
        private System.Windows.Forms.TableLayoutPanel PosteditTableLayoutPanel;
        private System.Windows.Forms.GroupBox PosteditConversionTableGroupBox;
        private System.Windows.Forms.CheckBox PosteditEnableConversionTableCheckBox;
        private System.Windows.Forms.DataGridView PosteditTableDataGridView;
        private System.Windows.Forms.Button ClearPosteditTableButton;
        private System.Windows.Forms.Button ExportPosteditTableButton;
        private System.Windows.Forms.Button ImportPosteditTableButton;
        private System.Windows.Forms.GroupBox PosteditTesterGroupBox;
        private System.Windows.Forms.TableLayoutPanel PosteditTesterTableLayoutPanel;
        private System.Windows.Forms.TextBox PosteditTesterInputTextBox;
        private System.Windows.Forms.TextBox PosteditTesterOutputTextBox;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button PosteditTesterTestButton;
        private System.Windows.Forms.Button PosteditTesterClearbutton;
        private System.Windows.Forms.Button PreeditDeleteButton;
        private System.Windows.Forms.Button PreeditDownArrowButton;
        private System.Windows.Forms.Button PreeditUpArrowButton;
        private System.Windows.Forms.Button PosteditDeleteButton;
        private System.Windows.Forms.Button PosteditUpArrowButton;
        private System.Windows.Forms.Button PosteditDownArrowButton;
        private System.Windows.Forms.DataGridViewCheckBoxColumn PreeditIsEnabledDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PreeditDescriptionDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn PosteditIsEnabledDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PosteditFindWhatDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PosteditReplaceWithDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn PosteditMatchWholeWordDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn PosteditIgnoreCaseDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn PosteditUseRegexDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PosteditDescriptionDataGridViewTextBoxColumn;
        private System.Windows.Forms.Button HelpButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.ProgressBar ProgressBar;
        private System.Windows.Forms.TableLayoutPanel tlpMainButtons;
        private System.Windows.Forms.TableLayoutPanel tlpTesterButtonsPre;
        private System.Windows.Forms.TableLayoutPanel tlpConversionTablePre;
        private System.Windows.Forms.TableLayoutPanel tlpConversionTableButtonsPre;
        private System.Windows.Forms.TableLayoutPanel tlpConnection;
        private System.Windows.Forms.TableLayoutPanel tlpConversionTablePost;
        private System.Windows.Forms.TableLayoutPanel tlpConversionTableButtonsPost;
        private System.Windows.Forms.TableLayoutPanel tlpTesterButtonsPost;
        private System.Windows.Forms.Button CheckLoginLinkButton;
        private System.Windows.Forms.Panel LoginSuccessPanel;
        private System.Windows.Forms.Label LoginSuccessLabel;
        private System.Windows.Forms.PictureBox LoginSuccessPictBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn PreeditFindWhatDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PreeditReplaceWithDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn PreeditMatchWholeWordDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn PreeditIgnoreCaseDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn PreeditUseRegexDataGridViewCheckBoxColumn;
    }
}
