namespace RentaZo.Networking.Client.AsiaOnlineMT
{
    partial class AsiaOnlineConfigPage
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.btnSave = new System.Windows.Forms.Button();
            this.gbProcessingOptions = new System.Windows.Forms.GroupBox();
            this.lblThreadNumber = new System.Windows.Forms.Label();
            this.lblJpbPurgeTime = new System.Windows.Forms.Label();
            this.nudAOThreadNumber = new System.Windows.Forms.NumericUpDown();
            this.nudJobPurgeTime = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.nudWaitHours = new System.Windows.Forms.NumericUpDown();
            this.lblWaitTimeHrs = new System.Windows.Forms.Label();
            this.gbAOOptions = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbServicePort = new System.Windows.Forms.TextBox();
            this.lblServiceUrl = new System.Windows.Forms.Label();
            this.lblExRefreshLangsDomains = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblUserName = new System.Windows.Forms.Label();
            this.nudProjectNumber = new System.Windows.Forms.NumericUpDown();
            this.linklblTestConnection = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblProjectNumber = new System.Windows.Forms.Label();
            this.tbServiceUrl = new System.Windows.Forms.TextBox();
            this.nudAccountNumber = new System.Windows.Forms.NumericUpDown();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.lblAccountNumber = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.tpWorkUnitOverview = new System.Windows.Forms.TabPage();
            this.aoWorkUnitsControl = new RentaZo.Networking.Client.AsiaOnlineMT.AOWorkUnitsControl();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage1.SuspendLayout();
            this.gbProcessingOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudAOThreadNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudJobPurgeTime)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudWaitHours)).BeginInit();
            this.gbAOOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudProjectNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAccountNumber)).BeginInit();
            this.tpWorkUnitOverview.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.btnSave);
            this.tabPage1.Controls.Add(this.gbProcessingOptions);
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Controls.Add(this.gbAOOptions);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(594, 343);
            this.tabPage1.TabIndex = 3;
            this.tabPage1.Text = "Configuration";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Enabled = false;
            this.btnSave.Location = new System.Drawing.Point(508, 315);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(80, 23);
            this.btnSave.TabIndex = 15;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // gbProcessingOptions
            // 
            this.gbProcessingOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gbProcessingOptions.Controls.Add(this.lblThreadNumber);
            this.gbProcessingOptions.Controls.Add(this.lblJpbPurgeTime);
            this.gbProcessingOptions.Controls.Add(this.nudAOThreadNumber);
            this.gbProcessingOptions.Controls.Add(this.nudJobPurgeTime);
            this.gbProcessingOptions.Location = new System.Drawing.Point(8, 232);
            this.gbProcessingOptions.Name = "gbProcessingOptions";
            this.gbProcessingOptions.Size = new System.Drawing.Size(580, 72);
            this.gbProcessingOptions.TabIndex = 20;
            this.gbProcessingOptions.TabStop = false;
            this.gbProcessingOptions.Text = "Work unit processing options";
            // 
            // lblThreadNumber
            // 
            this.lblThreadNumber.Location = new System.Drawing.Point(8, 24);
            this.lblThreadNumber.Name = "lblThreadNumber";
            this.lblThreadNumber.Size = new System.Drawing.Size(232, 20);
            this.lblThreadNumber.TabIndex = 10;
            this.lblThreadNumber.Text = "&Number of Language Studio threads";
            // 
            // lblJpbPurgeTime
            // 
            this.lblJpbPurgeTime.Location = new System.Drawing.Point(8, 48);
            this.lblJpbPurgeTime.Name = "lblJpbPurgeTime";
            this.lblJpbPurgeTime.Size = new System.Drawing.Size(232, 20);
            this.lblJpbPurgeTime.TabIndex = 12;
            this.lblJpbPurgeTime.Text = "&Jobs cleared after (days)";
            // 
            // nudAOThreadNumber
            // 
            this.nudAOThreadNumber.Location = new System.Drawing.Point(244, 20);
            this.nudAOThreadNumber.Name = "nudAOThreadNumber";
            this.nudAOThreadNumber.Size = new System.Drawing.Size(49, 20);
            this.nudAOThreadNumber.TabIndex = 11;
            this.nudAOThreadNumber.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nudAOThreadNumber.ValueChanged += new System.EventHandler(this.nudAOThreadNumber_ValueChanged);
            // 
            // nudJobPurgeTime
            // 
            this.nudJobPurgeTime.Location = new System.Drawing.Point(244, 44);
            this.nudJobPurgeTime.Name = "nudJobPurgeTime";
            this.nudJobPurgeTime.Size = new System.Drawing.Size(49, 20);
            this.nudJobPurgeTime.TabIndex = 13;
            this.nudJobPurgeTime.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.nudJobPurgeTime.ValueChanged += new System.EventHandler(this.nudJobPurgeTime_ValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.nudWaitHours);
            this.groupBox1.Controls.Add(this.lblWaitTimeHrs);
            this.groupBox1.Location = new System.Drawing.Point(8, 180);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(580, 45);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Omniscien Technologies Language Studio preferences";
            // 
            // nudWaitHours
            // 
            this.nudWaitHours.Location = new System.Drawing.Point(388, 16);
            this.nudWaitHours.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudWaitHours.Name = "nudWaitHours";
            this.nudWaitHours.Size = new System.Drawing.Size(49, 20);
            this.nudWaitHours.TabIndex = 16;
            this.nudWaitHours.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.nudWaitHours.ValueChanged += new System.EventHandler(this.nudWaitHours_ValueChanged);
            // 
            // lblWaitTimeHrs
            // 
            this.lblWaitTimeHrs.Location = new System.Drawing.Point(6, 18);
            this.lblWaitTimeHrs.Name = "lblWaitTimeHrs";
            this.lblWaitTimeHrs.Size = new System.Drawing.Size(382, 18);
            this.lblWaitTimeHrs.TabIndex = 15;
            this.lblWaitTimeHrs.Text = "Stop &waiting for submitted jobs after (hours)";
            // 
            // gbAOOptions
            // 
            this.gbAOOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gbAOOptions.Controls.Add(this.label1);
            this.gbAOOptions.Controls.Add(this.tbServicePort);
            this.gbAOOptions.Controls.Add(this.lblServiceUrl);
            this.gbAOOptions.Controls.Add(this.lblExRefreshLangsDomains);
            this.gbAOOptions.Controls.Add(this.lblUserName);
            this.gbAOOptions.Controls.Add(this.nudProjectNumber);
            this.gbAOOptions.Controls.Add(this.linklblTestConnection);
            this.gbAOOptions.Controls.Add(this.lblPassword);
            this.gbAOOptions.Controls.Add(this.lblProjectNumber);
            this.gbAOOptions.Controls.Add(this.tbServiceUrl);
            this.gbAOOptions.Controls.Add(this.nudAccountNumber);
            this.gbAOOptions.Controls.Add(this.tbUserName);
            this.gbAOOptions.Controls.Add(this.lblAccountNumber);
            this.gbAOOptions.Controls.Add(this.tbPassword);
            this.gbAOOptions.Location = new System.Drawing.Point(8, 8);
            this.gbAOOptions.Name = "gbAOOptions";
            this.gbAOOptions.Size = new System.Drawing.Size(580, 168);
            this.gbAOOptions.TabIndex = 17;
            this.gbAOOptions.TabStop = false;
            this.gbAOOptions.Text = "Omniscien Technologies Language Studio account details";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(226, 20);
            this.label1.TabIndex = 2;
            this.label1.Text = "S&ervice port";
            // 
            // tbServicePort
            // 
            this.tbServicePort.Location = new System.Drawing.Point(236, 44);
            this.tbServicePort.Name = "tbServicePort";
            this.tbServicePort.Size = new System.Drawing.Size(76, 20);
            this.tbServicePort.TabIndex = 3;
            this.tbServicePort.TextChanged += new System.EventHandler(this.tbServicePort_TextChanged);
            // 
            // lblServiceUrl
            // 
            this.lblServiceUrl.Location = new System.Drawing.Point(8, 24);
            this.lblServiceUrl.Name = "lblServiceUrl";
            this.lblServiceUrl.Size = new System.Drawing.Size(226, 20);
            this.lblServiceUrl.TabIndex = 0;
            this.lblServiceUrl.Text = "Service UR&L";
            // 
            // lblExRefreshLangsDomains
            // 
            this.lblExRefreshLangsDomains.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExRefreshLangsDomains.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblExRefreshLangsDomains.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lblExRefreshLangsDomains.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblExRefreshLangsDomains.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lblExRefreshLangsDomains.Location = new System.Drawing.Point(304, 140);
            this.lblExRefreshLangsDomains.Name = "lblExRefreshLangsDomains";
            this.lblExRefreshLangsDomains.Size = new System.Drawing.Size(272, 20);
            this.lblExRefreshLangsDomains.TabIndex = 18;
            this.lblExRefreshLangsDomains.TabStop = true;
            this.lblExRefreshLangsDomains.Text = "Re&fresh languages and domains";
            this.lblExRefreshLangsDomains.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblExRefreshLangsDomains.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblExRefreshLangsDomains_LinkClicked);
            // 
            // lblUserName
            // 
            this.lblUserName.Location = new System.Drawing.Point(8, 72);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(226, 20);
            this.lblUserName.TabIndex = 4;
            this.lblUserName.Text = "&User name";
            // 
            // nudProjectNumber
            // 
            this.nudProjectNumber.Location = new System.Drawing.Point(236, 140);
            this.nudProjectNumber.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.nudProjectNumber.Name = "nudProjectNumber";
            this.nudProjectNumber.Size = new System.Drawing.Size(60, 20);
            this.nudProjectNumber.TabIndex = 11;
            this.nudProjectNumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudProjectNumber.ValueChanged += new System.EventHandler(this.nudProjectNumber_ValueChanged);
            // 
            // linklblTestConnection
            // 
            this.linklblTestConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linklblTestConnection.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.linklblTestConnection.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.linklblTestConnection.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linklblTestConnection.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.linklblTestConnection.Location = new System.Drawing.Point(304, 116);
            this.linklblTestConnection.Name = "linklblTestConnection";
            this.linklblTestConnection.Size = new System.Drawing.Size(270, 20);
            this.linklblTestConnection.TabIndex = 12;
            this.linklblTestConnection.TabStop = true;
            this.linklblTestConnection.Text = "&Test connection";
            this.linklblTestConnection.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.linklblTestConnection.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linklblTestConnection_LinkClicked);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(8, 96);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(226, 20);
            this.lblPassword.TabIndex = 6;
            this.lblPassword.Text = "&Password";
            // 
            // lblProjectNumber
            // 
            this.lblProjectNumber.Location = new System.Drawing.Point(8, 144);
            this.lblProjectNumber.Name = "lblProjectNumber";
            this.lblProjectNumber.Size = new System.Drawing.Size(226, 20);
            this.lblProjectNumber.TabIndex = 10;
            this.lblProjectNumber.Text = "Default p&roject number";
            // 
            // tbServiceUrl
            // 
            this.tbServiceUrl.Location = new System.Drawing.Point(236, 20);
            this.tbServiceUrl.Name = "tbServiceUrl";
            this.tbServiceUrl.Size = new System.Drawing.Size(306, 20);
            this.tbServiceUrl.TabIndex = 1;
            this.tbServiceUrl.TextChanged += new System.EventHandler(this.tbServiceUrl_TextChanged);
            // 
            // nudAccountNumber
            // 
            this.nudAccountNumber.Location = new System.Drawing.Point(236, 116);
            this.nudAccountNumber.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.nudAccountNumber.Name = "nudAccountNumber";
            this.nudAccountNumber.Size = new System.Drawing.Size(60, 20);
            this.nudAccountNumber.TabIndex = 9;
            this.nudAccountNumber.ValueChanged += new System.EventHandler(this.nudAccountNumber_ValueChanged);
            // 
            // tbUserName
            // 
            this.tbUserName.Location = new System.Drawing.Point(236, 68);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new System.Drawing.Size(201, 20);
            this.tbUserName.TabIndex = 5;
            this.tbUserName.TextChanged += new System.EventHandler(this.tbUserName_TextChanged);
            // 
            // lblAccountNumber
            // 
            this.lblAccountNumber.Location = new System.Drawing.Point(8, 120);
            this.lblAccountNumber.Name = "lblAccountNumber";
            this.lblAccountNumber.Size = new System.Drawing.Size(226, 20);
            this.lblAccountNumber.TabIndex = 8;
            this.lblAccountNumber.Text = "&Account number";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(236, 92);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(201, 20);
            this.tbPassword.TabIndex = 7;
            this.tbPassword.TextChanged += new System.EventHandler(this.tbPassword_TextChanged);
            this.tbPassword.Enter += new System.EventHandler(this.tbPassword_Enter_1);
            // 
            // tpWorkUnitOverview
            // 
            this.tpWorkUnitOverview.Controls.Add(this.aoWorkUnitsControl);
            this.tpWorkUnitOverview.Location = new System.Drawing.Point(4, 22);
            this.tpWorkUnitOverview.Name = "tpWorkUnitOverview";
            this.tpWorkUnitOverview.Padding = new System.Windows.Forms.Padding(3);
            this.tpWorkUnitOverview.Size = new System.Drawing.Size(594, 343);
            this.tpWorkUnitOverview.TabIndex = 1;
            this.tpWorkUnitOverview.Text = "Work unit overview";
            this.tpWorkUnitOverview.UseVisualStyleBackColor = true;
            // 
            // aoWorkUnitsControl
            // 
            this.aoWorkUnitsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.aoWorkUnitsControl.Location = new System.Drawing.Point(3, 3);
            this.aoWorkUnitsControl.MinimumSize = new System.Drawing.Size(590, 310);
            this.aoWorkUnitsControl.Name = "aoWorkUnitsControl";
            this.aoWorkUnitsControl.Size = new System.Drawing.Size(590, 337);
            this.aoWorkUnitsControl.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tpWorkUnitOverview);
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(602, 369);
            this.tabControl.TabIndex = 2;
            // 
            // AsiaOnlineConfigPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Name = "AsiaOnlineConfigPage";
            this.Size = new System.Drawing.Size(602, 372);
            this.tabPage1.ResumeLayout(false);
            this.gbProcessingOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudAOThreadNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudJobPurgeTime)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudWaitHours)).EndInit();
            this.gbAOOptions.ResumeLayout(false);
            this.gbAOOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudProjectNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAccountNumber)).EndInit();
            this.tpWorkUnitOverview.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.GroupBox gbProcessingOptions;
        private System.Windows.Forms.Label lblThreadNumber;
        private System.Windows.Forms.Label lblJpbPurgeTime;
        private System.Windows.Forms.NumericUpDown nudAOThreadNumber;
        private System.Windows.Forms.NumericUpDown nudJobPurgeTime;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown nudWaitHours;
        private System.Windows.Forms.Label lblWaitTimeHrs;
        private System.Windows.Forms.GroupBox gbAOOptions;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbServicePort;
        private System.Windows.Forms.Label lblServiceUrl;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lblExRefreshLangsDomains;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.NumericUpDown nudProjectNumber;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx linklblTestConnection;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblProjectNumber;
        private System.Windows.Forms.TextBox tbServiceUrl;
        private System.Windows.Forms.NumericUpDown nudAccountNumber;
        private System.Windows.Forms.TextBox tbUserName;
        private System.Windows.Forms.Label lblAccountNumber;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.TabPage tpWorkUnitOverview;
        private AOWorkUnitsControl aoWorkUnitsControl;
        private System.Windows.Forms.TabControl tabControl;
    }
}
