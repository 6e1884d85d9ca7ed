namespace Bridarix.Utils.GUI.Proxy
{
    partial class ProxySettingsControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.rbNoProxy = new System.Windows.Forms.RadioButton();
            this.gbAuthSettings = new System.Windows.Forms.GroupBox();
            this.tlpAuthSettings = new System.Windows.Forms.TableLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.cbRequiresAuth = new System.Windows.Forms.CheckBox();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.rbIntegreatedAuth = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.rbBasicAuth = new System.Windows.Forms.RadioButton();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.bDetect = new System.Windows.Forms.Button();
            this.pCustomProxy = new System.Windows.Forms.Panel();
            this.tlpCustomProxySettings = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.nPort = new System.Windows.Forms.NumericUpDown();
            this.tbAddress = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.bTest = new System.Windows.Forms.Button();
            this.rbSystemSettings = new System.Windows.Forms.RadioButton();
            this.rbCustomSettings = new System.Windows.Forms.RadioButton();
            this.groupBox.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.gbAuthSettings.SuspendLayout();
            this.tlpAuthSettings.SuspendLayout();
            this.pCustomProxy.SuspendLayout();
            this.tlpCustomProxySettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nPort)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.tableLayoutPanel);
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox.Location = new System.Drawing.Point(0, 0);
            this.groupBox.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox.Name = "groupBox";
            this.groupBox.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox.Size = new System.Drawing.Size(712, 382);
            this.groupBox.TabIndex = 0;
            this.groupBox.TabStop = false;
            this.groupBox.Text = "Proxy settings";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.rbNoProxy, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.gbAuthSettings, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.bDetect, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.pCustomProxy, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.bTest, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.rbSystemSettings, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.rbCustomSettings, 0, 2);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(4, 17);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(704, 361);
            this.tableLayoutPanel.TabIndex = 10;
            // 
            // rbNoProxy
            // 
            this.rbNoProxy.Checked = true;
            this.rbNoProxy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbNoProxy.Location = new System.Drawing.Point(4, 4);
            this.rbNoProxy.Margin = new System.Windows.Forms.Padding(4);
            this.rbNoProxy.Name = "rbNoProxy";
            this.rbNoProxy.Size = new System.Drawing.Size(563, 25);
            this.rbNoProxy.TabIndex = 0;
            this.rbNoProxy.TabStop = true;
            this.rbNoProxy.Text = "No proxy";
            this.rbNoProxy.UseVisualStyleBackColor = true;
            this.rbNoProxy.CheckedChanged += new System.EventHandler(this.rbNoProxy_CheckedChanged);
            // 
            // gbAuthSettings
            // 
            this.gbAuthSettings.AutoSize = true;
            this.gbAuthSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.SetColumnSpan(this.gbAuthSettings, 2);
            this.gbAuthSettings.Controls.Add(this.tlpAuthSettings);
            this.gbAuthSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbAuthSettings.Enabled = false;
            this.gbAuthSettings.Location = new System.Drawing.Point(4, 172);
            this.gbAuthSettings.Margin = new System.Windows.Forms.Padding(4);
            this.gbAuthSettings.Name = "gbAuthSettings";
            this.gbAuthSettings.Padding = new System.Windows.Forms.Padding(4);
            this.gbAuthSettings.Size = new System.Drawing.Size(696, 177);
            this.gbAuthSettings.TabIndex = 7;
            this.gbAuthSettings.TabStop = false;
            this.gbAuthSettings.Text = "Authentication settings";
            // 
            // tlpAuthSettings
            // 
            this.tlpAuthSettings.AutoSize = true;
            this.tlpAuthSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpAuthSettings.ColumnCount = 2;
            this.tlpAuthSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 242F));
            this.tlpAuthSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpAuthSettings.Controls.Add(this.label4, 0, 4);
            this.tlpAuthSettings.Controls.Add(this.cbRequiresAuth, 0, 0);
            this.tlpAuthSettings.Controls.Add(this.tbPassword, 1, 4);
            this.tlpAuthSettings.Controls.Add(this.rbIntegreatedAuth, 0, 1);
            this.tlpAuthSettings.Controls.Add(this.label3, 0, 3);
            this.tlpAuthSettings.Controls.Add(this.rbBasicAuth, 0, 2);
            this.tlpAuthSettings.Controls.Add(this.tbUserName, 1, 3);
            this.tlpAuthSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpAuthSettings.Location = new System.Drawing.Point(4, 17);
            this.tlpAuthSettings.Name = "tlpAuthSettings";
            this.tlpAuthSettings.RowCount = 5;
            this.tlpAuthSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAuthSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAuthSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAuthSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAuthSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAuthSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpAuthSettings.Size = new System.Drawing.Size(688, 156);
            this.tlpAuthSettings.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Location = new System.Drawing.Point(100, 127);
            this.label4.Margin = new System.Windows.Forms.Padding(100, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(138, 29);
            this.label4.TabIndex = 5;
            this.label4.Text = "Password";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbRequiresAuth
            // 
            this.tlpAuthSettings.SetColumnSpan(this.cbRequiresAuth, 2);
            this.cbRequiresAuth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbRequiresAuth.Location = new System.Drawing.Point(4, 4);
            this.cbRequiresAuth.Margin = new System.Windows.Forms.Padding(4);
            this.cbRequiresAuth.Name = "cbRequiresAuth";
            this.cbRequiresAuth.Size = new System.Drawing.Size(680, 25);
            this.cbRequiresAuth.TabIndex = 4;
            this.cbRequiresAuth.Text = "Proxy server requires authentication";
            this.cbRequiresAuth.UseVisualStyleBackColor = true;
            this.cbRequiresAuth.CheckedChanged += new System.EventHandler(this.cbRequiresAuth_CheckedChanged);
            // 
            // tbPassword
            // 
            this.tbPassword.Dock = System.Windows.Forms.DockStyle.Left;
            this.tbPassword.Enabled = false;
            this.tbPassword.Location = new System.Drawing.Point(246, 131);
            this.tbPassword.Margin = new System.Windows.Forms.Padding(4);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(220, 20);
            this.tbPassword.TabIndex = 4;
            // 
            // rbIntegreatedAuth
            // 
            this.rbIntegreatedAuth.Checked = true;
            this.tlpAuthSettings.SetColumnSpan(this.rbIntegreatedAuth, 2);
            this.rbIntegreatedAuth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbIntegreatedAuth.Location = new System.Drawing.Point(50, 37);
            this.rbIntegreatedAuth.Margin = new System.Windows.Forms.Padding(50, 4, 4, 4);
            this.rbIntegreatedAuth.Name = "rbIntegreatedAuth";
            this.rbIntegreatedAuth.Size = new System.Drawing.Size(634, 25);
            this.rbIntegreatedAuth.TabIndex = 0;
            this.rbIntegreatedAuth.TabStop = true;
            this.rbIntegreatedAuth.Text = "Use integrated authentication";
            this.rbIntegreatedAuth.UseVisualStyleBackColor = true;
            this.rbIntegreatedAuth.CheckedChanged += new System.EventHandler(this.rbIntegreatedAuth_CheckedChanged);
            // 
            // label3
            // 
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(100, 99);
            this.label3.Margin = new System.Windows.Forms.Padding(100, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(138, 28);
            this.label3.TabIndex = 3;
            this.label3.Text = "User name";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbBasicAuth
            // 
            this.tlpAuthSettings.SetColumnSpan(this.rbBasicAuth, 2);
            this.rbBasicAuth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbBasicAuth.Location = new System.Drawing.Point(50, 70);
            this.rbBasicAuth.Margin = new System.Windows.Forms.Padding(50, 4, 4, 4);
            this.rbBasicAuth.Name = "rbBasicAuth";
            this.rbBasicAuth.Size = new System.Drawing.Size(634, 25);
            this.rbBasicAuth.TabIndex = 1;
            this.rbBasicAuth.Text = "Use basic authentication";
            this.rbBasicAuth.UseVisualStyleBackColor = true;
            this.rbBasicAuth.CheckedChanged += new System.EventHandler(this.rbBasicAuth_CheckedChanged);
            // 
            // tbUserName
            // 
            this.tbUserName.Dock = System.Windows.Forms.DockStyle.Left;
            this.tbUserName.Enabled = false;
            this.tbUserName.Location = new System.Drawing.Point(246, 103);
            this.tbUserName.Margin = new System.Windows.Forms.Padding(4);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new System.Drawing.Size(220, 20);
            this.tbUserName.TabIndex = 2;
            // 
            // bDetect
            // 
            this.bDetect.AutoSize = true;
            this.bDetect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bDetect.Location = new System.Drawing.Point(575, 37);
            this.bDetect.Margin = new System.Windows.Forms.Padding(4);
            this.bDetect.Name = "bDetect";
            this.bDetect.Size = new System.Drawing.Size(125, 25);
            this.bDetect.TabIndex = 8;
            this.bDetect.Text = "Detect";
            this.bDetect.UseVisualStyleBackColor = true;
            this.bDetect.Click += new System.EventHandler(this.bDetect_Click);
            // 
            // pCustomProxy
            // 
            this.tableLayoutPanel.SetColumnSpan(this.pCustomProxy, 2);
            this.pCustomProxy.Controls.Add(this.tlpCustomProxySettings);
            this.pCustomProxy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pCustomProxy.Enabled = false;
            this.pCustomProxy.Location = new System.Drawing.Point(0, 99);
            this.pCustomProxy.Margin = new System.Windows.Forms.Padding(0);
            this.pCustomProxy.Name = "pCustomProxy";
            this.pCustomProxy.Size = new System.Drawing.Size(704, 69);
            this.pCustomProxy.TabIndex = 3;
            // 
            // tlpCustomProxySettings
            // 
            this.tlpCustomProxySettings.ColumnCount = 2;
            this.tlpCustomProxySettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 250F));
            this.tlpCustomProxySettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpCustomProxySettings.Controls.Add(this.label1, 0, 0);
            this.tlpCustomProxySettings.Controls.Add(this.nPort, 1, 1);
            this.tlpCustomProxySettings.Controls.Add(this.tbAddress, 1, 0);
            this.tlpCustomProxySettings.Controls.Add(this.label2, 0, 1);
            this.tlpCustomProxySettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpCustomProxySettings.Location = new System.Drawing.Point(0, 0);
            this.tlpCustomProxySettings.Name = "tlpCustomProxySettings";
            this.tlpCustomProxySettings.RowCount = 3;
            this.tlpCustomProxySettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpCustomProxySettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpCustomProxySettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpCustomProxySettings.Size = new System.Drawing.Size(704, 69);
            this.tlpCustomProxySettings.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(50, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(50, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(196, 28);
            this.label1.TabIndex = 0;
            this.label1.Text = "Host address";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nPort
            // 
            this.nPort.Dock = System.Windows.Forms.DockStyle.Left;
            this.nPort.Location = new System.Drawing.Point(254, 32);
            this.nPort.Margin = new System.Windows.Forms.Padding(4);
            this.nPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nPort.Name = "nPort";
            this.nPort.Size = new System.Drawing.Size(91, 20);
            this.nPort.TabIndex = 3;
            this.nPort.Value = new decimal(new int[] {
            80,
            0,
            0,
            0});
            this.nPort.ValueChanged += new System.EventHandler(this.nPort_ValueChanged);
            // 
            // tbAddress
            // 
            this.tbAddress.Dock = System.Windows.Forms.DockStyle.Left;
            this.tbAddress.Location = new System.Drawing.Point(254, 4);
            this.tbAddress.Margin = new System.Windows.Forms.Padding(4);
            this.tbAddress.Name = "tbAddress";
            this.tbAddress.Size = new System.Drawing.Size(357, 20);
            this.tbAddress.TabIndex = 1;
            this.tbAddress.TextChanged += new System.EventHandler(this.tbAddress_TextChanged);
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(50, 28);
            this.label2.Margin = new System.Windows.Forms.Padding(50, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(196, 28);
            this.label2.TabIndex = 2;
            this.label2.Text = "Port";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bTest
            // 
            this.bTest.AutoSize = true;
            this.bTest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bTest.Location = new System.Drawing.Point(575, 4);
            this.bTest.Margin = new System.Windows.Forms.Padding(4);
            this.bTest.Name = "bTest";
            this.bTest.Size = new System.Drawing.Size(125, 25);
            this.bTest.TabIndex = 9;
            this.bTest.Text = "Test";
            this.bTest.UseVisualStyleBackColor = true;
            this.bTest.Click += new System.EventHandler(this.bTest_Click);
            // 
            // rbSystemSettings
            // 
            this.rbSystemSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbSystemSettings.Location = new System.Drawing.Point(4, 37);
            this.rbSystemSettings.Margin = new System.Windows.Forms.Padding(4);
            this.rbSystemSettings.Name = "rbSystemSettings";
            this.rbSystemSettings.Size = new System.Drawing.Size(563, 25);
            this.rbSystemSettings.TabIndex = 1;
            this.rbSystemSettings.Text = "Use system settings";
            this.rbSystemSettings.UseVisualStyleBackColor = true;
            this.rbSystemSettings.CheckedChanged += new System.EventHandler(this.rbSystemSettings_CheckedChanged);
            // 
            // rbCustomSettings
            // 
            this.rbCustomSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbCustomSettings.Location = new System.Drawing.Point(4, 70);
            this.rbCustomSettings.Margin = new System.Windows.Forms.Padding(4);
            this.rbCustomSettings.Name = "rbCustomSettings";
            this.rbCustomSettings.Size = new System.Drawing.Size(563, 25);
            this.rbCustomSettings.TabIndex = 2;
            this.rbCustomSettings.Text = "Custom proxy settings";
            this.rbCustomSettings.UseVisualStyleBackColor = true;
            this.rbCustomSettings.CheckedChanged += new System.EventHandler(this.rbCustomSettings_CheckedChanged);
            // 
            // ProxySettingsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.groupBox);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ProxySettingsControl";
            this.Size = new System.Drawing.Size(712, 382);
            this.Load += new System.EventHandler(this.ProxySettingsControl_Load);
            this.groupBox.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.gbAuthSettings.ResumeLayout(false);
            this.gbAuthSettings.PerformLayout();
            this.tlpAuthSettings.ResumeLayout(false);
            this.tlpAuthSettings.PerformLayout();
            this.pCustomProxy.ResumeLayout(false);
            this.tlpCustomProxySettings.ResumeLayout(false);
            this.tlpCustomProxySettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nPort)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.RadioButton rbCustomSettings;
        private System.Windows.Forms.RadioButton rbSystemSettings;
        private System.Windows.Forms.RadioButton rbNoProxy;
        private System.Windows.Forms.Panel pCustomProxy;
        private System.Windows.Forms.NumericUpDown nPort;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbAddress;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox gbAuthSettings;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbUserName;
        private System.Windows.Forms.RadioButton rbBasicAuth;
        private System.Windows.Forms.RadioButton rbIntegreatedAuth;
        private System.Windows.Forms.CheckBox cbRequiresAuth;
        private System.Windows.Forms.Button bDetect;
        private System.Windows.Forms.Button bTest;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tlpCustomProxySettings;
        private System.Windows.Forms.TableLayoutPanel tlpAuthSettings;
    }
}
