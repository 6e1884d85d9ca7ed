using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.UI;

namespace RentaZo.WordfastCommon
{
    public partial class WordfastOptionsForm
    {
        private IContainer components;

        private Label lblUsername;

        private TextBox tbUserName;

        private Label lblPassword;

        private TextBox tbPassword;

        private LinkLabelEx lnkCheckLogin;

        private ProgressBar progressBar;

        private Button btnOK;

        private Button btnCancel;

        private TextBox tbServerURL;

        private Label lblServer;

        private TextBox tbRestPort;

        private Label label2;

        private ComboBox cbProtocol;

        private TextBox tbServerPort;

        private Label lblWordfastServerPort;

        private System.ComponentModel.BackgroundWorker backgroundWorker;

        private Label lblProfile;

        private ComboBox cbProfile;

        private LinkLabelEx linkNewProfile;

        private LinkLabelEx linkRemoveProfile;

        private GroupBox groupBoxProfile;

        private ComboBox cbConcordanceMode;
        private Label lblConcordaneMode;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblUsername = new System.Windows.Forms.Label();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.lnkCheckLogin = new RentaZo.Addins.Common.UI.LinkLabelEx();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tbServerURL = new System.Windows.Forms.TextBox();
            this.lblServer = new System.Windows.Forms.Label();
            this.tbRestPort = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbProtocol = new System.Windows.Forms.ComboBox();
            this.tbServerPort = new System.Windows.Forms.TextBox();
            this.lblWordfastServerPort = new System.Windows.Forms.Label();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.lblProfile = new System.Windows.Forms.Label();
            this.cbProfile = new System.Windows.Forms.ComboBox();
            this.linkNewProfile = new RentaZo.Addins.Common.UI.LinkLabelEx();
            this.linkRemoveProfile = new RentaZo.Addins.Common.UI.LinkLabelEx();
            this.groupBoxProfile = new System.Windows.Forms.GroupBox();
            this.lblConcordaneMode = new System.Windows.Forms.Label();
            this.cbConcordanceMode = new System.Windows.Forms.ComboBox();
            this.groupBoxProfile.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblUsername
            // 
            this.lblUsername.Location = new System.Drawing.Point(8, 96);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(140, 16);
            this.lblUsername.TabIndex = 100;
            this.lblUsername.Text = "User name";
            // 
            // tbUserName
            // 
            this.tbUserName.Location = new System.Drawing.Point(152, 92);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new System.Drawing.Size(216, 20);
            this.tbUserName.TabIndex = 5;
            this.tbUserName.TextChanged += new System.EventHandler(this.loginInfoChanged);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(8, 124);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(140, 16);
            this.lblPassword.TabIndex = 100;
            this.lblPassword.Text = "Password";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(152, 120);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(216, 20);
            this.tbPassword.TabIndex = 6;
            this.tbPassword.TextChanged += new System.EventHandler(this.loginInfoChanged);
            // 
            // lnkCheckLogin
            // 
            this.lnkCheckLogin.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lnkCheckLogin.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkCheckLogin.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkCheckLogin.Location = new System.Drawing.Point(8, 152);
            this.lnkCheckLogin.Name = "lnkCheckLogin";
            this.lnkCheckLogin.Size = new System.Drawing.Size(360, 20);
            this.lnkCheckLogin.TabIndex = 7;
            this.lnkCheckLogin.TabStop = true;
            this.lnkCheckLogin.Text = "Check login";
            this.lnkCheckLogin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCheckLogin_LinkClicked);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 266);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(208, 12);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 100;
            this.progressBar.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(228, 260);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(308, 260);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tbServerURL
            // 
            this.tbServerURL.Location = new System.Drawing.Point(124, 24);
            this.tbServerURL.Name = "tbServerURL";
            this.tbServerURL.Size = new System.Drawing.Size(192, 20);
            this.tbServerURL.TabIndex = 2;
            this.tbServerURL.Text = "wordfast.company.com";
            this.tbServerURL.TextChanged += new System.EventHandler(this.loginInfoChanged);
            // 
            // lblServer
            // 
            this.lblServer.Location = new System.Drawing.Point(4, 28);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new System.Drawing.Size(51, 16);
            this.lblServer.TabIndex = 100;
            this.lblServer.Text = "Server";
            // 
            // tbRestPort
            // 
            this.tbRestPort.Location = new System.Drawing.Point(328, 24);
            this.tbRestPort.Name = "tbRestPort";
            this.tbRestPort.Size = new System.Drawing.Size(41, 20);
            this.tbRestPort.TabIndex = 3;
            this.tbRestPort.Text = "81";
            this.tbRestPort.TextChanged += new System.EventHandler(this.loginInfoChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(316, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 17);
            this.label2.TabIndex = 100;
            this.label2.Text = ":";
            // 
            // cbProtocol
            // 
            this.cbProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProtocol.FormattingEnabled = true;
            this.cbProtocol.Items.AddRange(new object[] {
            "http://",
            "https://"});
            this.cbProtocol.Location = new System.Drawing.Point(60, 23);
            this.cbProtocol.Name = "cbProtocol";
            this.cbProtocol.Size = new System.Drawing.Size(60, 21);
            this.cbProtocol.TabIndex = 1;
            this.cbProtocol.SelectedIndexChanged += new System.EventHandler(this.cbProtocol_SelectedIndexChanged);
            // 
            // tbServerPort
            // 
            this.tbServerPort.Location = new System.Drawing.Point(328, 53);
            this.tbServerPort.Name = "tbServerPort";
            this.tbServerPort.Size = new System.Drawing.Size(41, 20);
            this.tbServerPort.TabIndex = 4;
            this.tbServerPort.Text = "47110";
            this.tbServerPort.TextChanged += new System.EventHandler(this.loginInfoChanged);
            // 
            // lblWordfastServerPort
            // 
            this.lblWordfastServerPort.Location = new System.Drawing.Point(4, 56);
            this.lblWordfastServerPort.Name = "lblWordfastServerPort";
            this.lblWordfastServerPort.Size = new System.Drawing.Size(152, 16);
            this.lblWordfastServerPort.TabIndex = 100;
            this.lblWordfastServerPort.Text = "Wordfast server\'s port";
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // lblProfile
            // 
            this.lblProfile.Location = new System.Drawing.Point(8, 12);
            this.lblProfile.Name = "lblProfile";
            this.lblProfile.Size = new System.Drawing.Size(68, 16);
            this.lblProfile.TabIndex = 101;
            this.lblProfile.Text = "Profile";
            // 
            // cbProfile
            // 
            this.cbProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProfile.FormattingEnabled = true;
            this.cbProfile.Location = new System.Drawing.Point(84, 8);
            this.cbProfile.Name = "cbProfile";
            this.cbProfile.Size = new System.Drawing.Size(148, 21);
            this.cbProfile.Sorted = true;
            this.cbProfile.TabIndex = 102;
            this.cbProfile.SelectedIndexChanged += new System.EventHandler(this.cbProfile_SelectedIndexChanged);
            // 
            // linkNewProfile
            // 
            this.linkNewProfile.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkNewProfile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.linkNewProfile.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkNewProfile.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.linkNewProfile.Location = new System.Drawing.Point(240, 12);
            this.linkNewProfile.Name = "linkNewProfile";
            this.linkNewProfile.Size = new System.Drawing.Size(68, 16);
            this.linkNewProfile.TabIndex = 103;
            this.linkNewProfile.TabStop = true;
            this.linkNewProfile.Text = "New";
            this.linkNewProfile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkNewProfile_LinkClicked);
            // 
            // linkRemoveProfile
            // 
            this.linkRemoveProfile.Enabled = false;
            this.linkRemoveProfile.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.linkRemoveProfile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.linkRemoveProfile.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkRemoveProfile.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.linkRemoveProfile.Location = new System.Drawing.Point(316, 12);
            this.linkRemoveProfile.Name = "linkRemoveProfile";
            this.linkRemoveProfile.Size = new System.Drawing.Size(68, 16);
            this.linkRemoveProfile.TabIndex = 104;
            this.linkRemoveProfile.TabStop = true;
            this.linkRemoveProfile.Text = "Remove";
            this.linkRemoveProfile.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkRemoveProfile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRemoveProfile_LinkClicked);
            // 
            // groupBoxProfile
            // 
            this.groupBoxProfile.Controls.Add(this.cbConcordanceMode);
            this.groupBoxProfile.Controls.Add(this.lblConcordaneMode);
            this.groupBoxProfile.Controls.Add(this.lblServer);
            this.groupBoxProfile.Controls.Add(this.lblUsername);
            this.groupBoxProfile.Controls.Add(this.tbUserName);
            this.groupBoxProfile.Controls.Add(this.tbRestPort);
            this.groupBoxProfile.Controls.Add(this.tbServerPort);
            this.groupBoxProfile.Controls.Add(this.lblPassword);
            this.groupBoxProfile.Controls.Add(this.label2);
            this.groupBoxProfile.Controls.Add(this.cbProtocol);
            this.groupBoxProfile.Controls.Add(this.tbPassword);
            this.groupBoxProfile.Controls.Add(this.lnkCheckLogin);
            this.groupBoxProfile.Controls.Add(this.lblWordfastServerPort);
            this.groupBoxProfile.Controls.Add(this.tbServerURL);
            this.groupBoxProfile.Enabled = false;
            this.groupBoxProfile.Location = new System.Drawing.Point(8, 40);
            this.groupBoxProfile.Name = "groupBoxProfile";
            this.groupBoxProfile.Size = new System.Drawing.Size(376, 212);
            this.groupBoxProfile.TabIndex = 105;
            this.groupBoxProfile.TabStop = false;
            this.groupBoxProfile.Text = "Profile info";
            // 
            // lblConcordaneMode
            // 
            this.lblConcordaneMode.Location = new System.Drawing.Point(8, 184);
            this.lblConcordaneMode.Name = "lblConcordaneMode";
            this.lblConcordaneMode.Size = new System.Drawing.Size(248, 16);
            this.lblConcordaneMode.TabIndex = 101;
            this.lblConcordaneMode.Text = "Concordance mode";
            // 
            // cbConcordanceMode
            // 
            this.cbConcordanceMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConcordanceMode.FormattingEnabled = true;
            this.cbConcordanceMode.Items.AddRange(new object[] {
            "AND",
            "OR"});
            this.cbConcordanceMode.Location = new System.Drawing.Point(268, 180);
            this.cbConcordanceMode.Name = "cbConcordanceMode";
            this.cbConcordanceMode.Size = new System.Drawing.Size(100, 21);
            this.cbConcordanceMode.TabIndex = 102;
            this.cbConcordanceMode.SelectedIndexChanged += new System.EventHandler(this.cbConcordanceMode_SelectedIndexChanged);
            // 
            // WordfastOptionsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(391, 290);
            this.Controls.Add(this.linkRemoveProfile);
            this.Controls.Add(this.linkNewProfile);
            this.Controls.Add(this.cbProfile);
            this.Controls.Add(this.lblProfile);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.groupBoxProfile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WordfastOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Wordfast TM plugin settings";
            this.groupBoxProfile.ResumeLayout(false);
            this.groupBoxProfile.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
