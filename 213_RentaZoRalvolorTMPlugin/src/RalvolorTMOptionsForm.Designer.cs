using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.RalvolorTMPlugin
{
    public partial class RalvolorTMOptionsForm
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RalvolorTMOptionsForm));
            this.groupBoxAuthentication = new System.Windows.Forms.GroupBox();
            this.tlpAuthentication = new System.Windows.Forms.TableLayoutPanel();
            this.labelUserName = new System.Windows.Forms.Label();
            this.lnkRegister = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.labelAPIKey = new System.Windows.Forms.Label();
            this.lnkTestLogin = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.tbClientID = new System.Windows.Forms.TextBox();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.groupBoxAdvancedSetting = new System.Windows.Forms.GroupBox();
            this.tlpAdvancedSettings = new System.Windows.Forms.TableLayoutPanel();
            this.cbInsertRequiredTags = new System.Windows.Forms.CheckBox();
            this.numericUpDownFuzzy = new System.Windows.Forms.NumericUpDown();
            this.cbAdjustBIU = new System.Windows.Forms.CheckBox();
            this.labelFuzzy = new System.Windows.Forms.Label();
            this.numericUpDownGlsNum = new System.Windows.Forms.NumericUpDown();
            this.labelTMNum = new System.Windows.Forms.Label();
            this.numericUpDownTmNum = new System.Windows.Forms.NumericUpDown();
            this.labelTermNum = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBoxAuthentication.SuspendLayout();
            this.tlpAuthentication.SuspendLayout();
            this.groupBoxAdvancedSetting.SuspendLayout();
            this.tlpAdvancedSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFuzzy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGlsNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTmNum)).BeginInit();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBoxAuthentication
            //
            this.groupBoxAuthentication.AutoSize = true;
            this.groupBoxAuthentication.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMain.SetColumnSpan(this.groupBoxAuthentication, 3);
            this.groupBoxAuthentication.Controls.Add(this.tlpAuthentication);
            this.groupBoxAuthentication.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxAuthentication.Location = new System.Drawing.Point(3, 3);
            this.groupBoxAuthentication.Name = "groupBoxAuthentication";
            this.groupBoxAuthentication.Size = new System.Drawing.Size(497, 92);
            this.groupBoxAuthentication.TabIndex = 0;
            this.groupBoxAuthentication.TabStop = false;
            this.groupBoxAuthentication.Text = "Authentication";
            //
            // tlpAuthentication
            //
            this.tlpAuthentication.AutoSize = true;
            this.tlpAuthentication.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpAuthentication.ColumnCount = 3;
            this.tlpAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuthentication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuthentication.Controls.Add(this.labelUserName, 0, 0);
            this.tlpAuthentication.Controls.Add(this.lnkRegister, 2, 2);
            this.tlpAuthentication.Controls.Add(this.labelAPIKey, 0, 1);
            this.tlpAuthentication.Controls.Add(this.lnkTestLogin, 1, 2);
            this.tlpAuthentication.Controls.Add(this.tbClientID, 1, 1);
            this.tlpAuthentication.Controls.Add(this.tbUserName, 1, 0);
            this.tlpAuthentication.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpAuthentication.Location = new System.Drawing.Point(3, 17);
            this.tlpAuthentication.Name = "tlpAuthentication";
            this.tlpAuthentication.RowCount = 3;
            this.tlpAuthentication.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuthentication.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuthentication.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tlpAuthentication.Size = new System.Drawing.Size(491, 72);
            this.tlpAuthentication.TabIndex = 0;
            //
            // labelUserName
            //
            this.labelUserName.AutoSize = true;
            this.labelUserName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelUserName.Location = new System.Drawing.Point(3, 0);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(59, 27);
            this.labelUserName.TabIndex = 0;
            this.labelUserName.Text = "User name";
            this.labelUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lnkRegister
            //
            this.lnkRegister.AutoSize = true;
            this.lnkRegister.Dock = System.Windows.Forms.DockStyle.Right;
            this.lnkRegister.Location = new System.Drawing.Point(434, 54);
            this.lnkRegister.Name = "lnkRegister";
            this.lnkRegister.Size = new System.Drawing.Size(54, 18);
            this.lnkRegister.TabIndex = 5;
            this.lnkRegister.TabStop = true;
            this.lnkRegister.Text = "Register";
            this.lnkRegister.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkRegister.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegister_LinkClicked);
            //
            // labelAPIKey
            //
            this.labelAPIKey.AutoSize = true;
            this.labelAPIKey.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAPIKey.Location = new System.Drawing.Point(3, 27);
            this.labelAPIKey.Name = "labelAPIKey";
            this.labelAPIKey.Size = new System.Drawing.Size(59, 27);
            this.labelAPIKey.TabIndex = 2;
            this.labelAPIKey.Text = "API key";
            this.labelAPIKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lnkTestLogin
            //
            this.lnkTestLogin.AutoSize = true;
            this.lnkTestLogin.Dock = System.Windows.Forms.DockStyle.Left;
            this.lnkTestLogin.Location = new System.Drawing.Point(68, 54);
            this.lnkTestLogin.Name = "lnkTestLogin";
            this.lnkTestLogin.Size = new System.Drawing.Size(61, 18);
            this.lnkTestLogin.TabIndex = 4;
            this.lnkTestLogin.TabStop = true;
            this.lnkTestLogin.Text = "Test login";
            this.lnkTestLogin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkTestLogin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTestLogin_LinkClicked);
            //
            // tbClientId
            //
            this.tlpAuthentication.SetColumnSpan(this.tbClientID, 2);
            this.tbClientID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbClientID.Location = new System.Drawing.Point(68, 30);
            this.tbClientID.Name = "tbClientID";
            this.tbClientID.Size = new System.Drawing.Size(420, 21);
            this.tbClientID.TabIndex = 3;
            this.tbClientID.Click += new System.EventHandler(this.tbUserNameClientId_TextChanged);
            this.tbClientID.TextChanged += new System.EventHandler(this.tbUserNameClientId_TextChanged);
            //
            // tbUserName
            //
            this.tlpAuthentication.SetColumnSpan(this.tbUserName, 2);
            this.tbUserName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbUserName.Location = new System.Drawing.Point(68, 3);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new System.Drawing.Size(420, 21);
            this.tbUserName.TabIndex = 1;
            this.tbUserName.TextChanged += new System.EventHandler(this.tbUserNameClientId_TextChanged);
            //
            // groupBoxAdvancedSetting
            //
            this.groupBoxAdvancedSetting.AutoSize = true;
            this.groupBoxAdvancedSetting.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMain.SetColumnSpan(this.groupBoxAdvancedSetting, 3);
            this.groupBoxAdvancedSetting.Controls.Add(this.tlpAdvancedSettings);
            this.groupBoxAdvancedSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxAdvancedSetting.Location = new System.Drawing.Point(3, 101);
            this.groupBoxAdvancedSetting.Name = "groupBoxAdvancedSetting";
            this.groupBoxAdvancedSetting.Size = new System.Drawing.Size(497, 118);
            this.groupBoxAdvancedSetting.TabIndex = 1;
            this.groupBoxAdvancedSetting.TabStop = false;
            this.groupBoxAdvancedSetting.Text = "Advanced settings";
            //
            // tlpAdvancedSettings
            //
            this.tlpAdvancedSettings.AutoSize = true;
            this.tlpAdvancedSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpAdvancedSettings.ColumnCount = 4;
            this.tlpAdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpAdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpAdvancedSettings.Controls.Add(this.cbInsertRequiredTags, 0, 0);
            this.tlpAdvancedSettings.Controls.Add(this.numericUpDownFuzzy, 3, 2);
            this.tlpAdvancedSettings.Controls.Add(this.cbAdjustBIU, 0, 1);
            this.tlpAdvancedSettings.Controls.Add(this.labelFuzzy, 2, 2);
            this.tlpAdvancedSettings.Controls.Add(this.numericUpDownGlsNum, 1, 3);
            this.tlpAdvancedSettings.Controls.Add(this.labelTMNum, 0, 2);
            this.tlpAdvancedSettings.Controls.Add(this.numericUpDownTmNum, 1, 2);
            this.tlpAdvancedSettings.Controls.Add(this.labelTermNum, 0, 3);
            this.tlpAdvancedSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpAdvancedSettings.Location = new System.Drawing.Point(3, 17);
            this.tlpAdvancedSettings.Name = "tlpAdvancedSettings";
            this.tlpAdvancedSettings.RowCount = 4;
            this.tlpAdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAdvancedSettings.Size = new System.Drawing.Size(491, 98);
            this.tlpAdvancedSettings.TabIndex = 0;
            //
            // cbInsertRequiredTags
            //
            this.cbInsertRequiredTags.AutoSize = true;
            this.tlpAdvancedSettings.SetColumnSpan(this.cbInsertRequiredTags, 4);
            this.cbInsertRequiredTags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbInsertRequiredTags.Location = new System.Drawing.Point(3, 3);
            this.cbInsertRequiredTags.Name = "cbInsertRequiredTags";
            this.cbInsertRequiredTags.Size = new System.Drawing.Size(485, 16);
            this.cbInsertRequiredTags.TabIndex = 0;
            this.cbInsertRequiredTags.Text = "Insert required tags at the end of the translation";
            this.cbInsertRequiredTags.UseVisualStyleBackColor = true;
            //
            // numericUpDownFuzzy
            //
            this.numericUpDownFuzzy.Location = new System.Drawing.Point(449, 47);
            this.numericUpDownFuzzy.Name = "numericUpDownFuzzy";
            this.numericUpDownFuzzy.Size = new System.Drawing.Size(38, 21);
            this.numericUpDownFuzzy.TabIndex = 5;
            //
            // cbAdjustBIU
            //
            this.cbAdjustBIU.AutoSize = true;
            this.cbAdjustBIU.Checked = true;
            this.cbAdjustBIU.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tlpAdvancedSettings.SetColumnSpan(this.cbAdjustBIU, 4);
            this.cbAdjustBIU.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbAdjustBIU.Location = new System.Drawing.Point(3, 25);
            this.cbAdjustBIU.Name = "cbAdjustBIU";
            this.cbAdjustBIU.Size = new System.Drawing.Size(485, 16);
            this.cbAdjustBIU.TabIndex = 1;
            this.cbAdjustBIU.Text = "Adjust bold/italic/underline where possible";
            this.cbAdjustBIU.UseVisualStyleBackColor = true;
            //
            // labelFuzzy
            //
            this.labelFuzzy.AutoSize = true;
            this.labelFuzzy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelFuzzy.Location = new System.Drawing.Point(248, 44);
            this.labelFuzzy.Name = "labelFuzzy";
            this.labelFuzzy.Size = new System.Drawing.Size(195, 27);
            this.labelFuzzy.TabIndex = 4;
            this.labelFuzzy.Text = "Minimum matching rate (TM)";
            this.labelFuzzy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // numericUpDownGlsNum
            //
            this.numericUpDownGlsNum.Location = new System.Drawing.Point(204, 74);
            this.numericUpDownGlsNum.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDownGlsNum.Name = "numericUpDownGlsNum";
            this.numericUpDownGlsNum.Size = new System.Drawing.Size(38, 21);
            this.numericUpDownGlsNum.TabIndex = 7;
            this.numericUpDownGlsNum.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            //
            // labelTMNum
            //
            this.labelTMNum.AutoSize = true;
            this.labelTMNum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelTMNum.Location = new System.Drawing.Point(3, 44);
            this.labelTMNum.Name = "labelTMNum";
            this.labelTMNum.Size = new System.Drawing.Size(195, 27);
            this.labelTMNum.TabIndex = 2;
            this.labelTMNum.Text = "Maximum hit number (TM)";
            this.labelTMNum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // numericUpDownTmNum
            //
            this.numericUpDownTmNum.Location = new System.Drawing.Point(204, 47);
            this.numericUpDownTmNum.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDownTmNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTmNum.Name = "numericUpDownTmNum";
            this.numericUpDownTmNum.Size = new System.Drawing.Size(38, 21);
            this.numericUpDownTmNum.TabIndex = 3;
            this.numericUpDownTmNum.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            //
            // labelTermNum
            //
            this.labelTermNum.AutoSize = true;
            this.labelTermNum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelTermNum.Location = new System.Drawing.Point(3, 71);
            this.labelTermNum.Name = "labelTermNum";
            this.labelTermNum.Size = new System.Drawing.Size(195, 27);
            this.labelTermNum.TabIndex = 6;
            this.labelTermNum.Text = "Maximum hit number (Term)";
            this.labelTermNum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // progressBar
            //
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar.Location = new System.Drawing.Point(3, 229);
            this.progressBar.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(335, 15);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 2;
            this.progressBar.Visible = false;
            //
            // tlpMain
            //
            this.tlpMain.ColumnCount = 3;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.Controls.Add(this.btnCancel, 2, 2);
            this.tlpMain.Controls.Add(this.groupBoxAuthentication, 0, 0);
            this.tlpMain.Controls.Add(this.progressBar, 0, 2);
            this.tlpMain.Controls.Add(this.groupBoxAdvancedSetting, 0, 1);
            this.tlpMain.Controls.Add(this.btnOK, 1, 2);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 3;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.Size = new System.Drawing.Size(503, 251);
            this.tlpMain.TabIndex = 0;
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.Location = new System.Drawing.Point(425, 225);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // btnOK
            //
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOK.Location = new System.Drawing.Point(344, 225);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // RalvolorTMOptionsForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(503, 251);
            this.Controls.Add(this.tlpMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RalvolorTMOptionsForm";
            this.ShowInTaskbar = false;
            this.Text = "Ralvolor plugin settings";
            this.groupBoxAuthentication.ResumeLayout(false);
            this.groupBoxAuthentication.PerformLayout();
            this.tlpAuthentication.ResumeLayout(false);
            this.tlpAuthentication.PerformLayout();
            this.groupBoxAdvancedSetting.ResumeLayout(false);
            this.groupBoxAdvancedSetting.PerformLayout();
            this.tlpAdvancedSettings.ResumeLayout(false);
            this.tlpAdvancedSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFuzzy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGlsNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTmNum)).EndInit();
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxAuthentication;
        private System.Windows.Forms.TextBox tbClientID;
        private System.Windows.Forms.Label labelAPIKey;
        private System.Windows.Forms.TextBox tbUserName;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.GroupBox groupBoxAdvancedSetting;
        private System.Windows.Forms.CheckBox cbAdjustBIU;
        private System.Windows.Forms.CheckBox cbInsertRequiredTags;
        private System.Windows.Forms.Label labelTMNum;
        private System.Windows.Forms.Label labelFuzzy;
        private System.Windows.Forms.NumericUpDown numericUpDownFuzzy;
        private System.Windows.Forms.NumericUpDown numericUpDownGlsNum;
        private System.Windows.Forms.NumericUpDown numericUpDownTmNum;
        private System.Windows.Forms.Label labelTermNum;
        private System.Windows.Forms.ProgressBar progressBar;
        private LinkLabelEx lnkTestLogin;
        private LinkLabelEx lnkRegister;
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.TableLayoutPanel tlpAuthentication;
        private System.Windows.Forms.TableLayoutPanel tlpAdvancedSettings;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
    }
}
