namespace RentaZo.TAUS
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Bridarix.Utils.GUI.CommonControls;
    using RentaZo.Addins.Common.UI;
    
    public partial class TAUSOptionsForm
    {
        #region Fields

        private IContainer components;
        private LinkLabelEx lnkTestLogin;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private GroupBox gbFormatting;
        private System.Windows.Forms.CheckBox cbAdjustBIU;
        private System.Windows.Forms.CheckBox cbInsertRequiredTags;
        private GroupBox groupBox1;
        private TextBox tbPassword;
        private TextBox tbUserName;
        private Label label2;
        private Label label1;
        private LinkLabelEx lnkRegisterTaus;

        #endregion

        #region Public Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            this.lnkTestLogin = new LinkLabelEx();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbFormatting = new GroupBox();
            this.cbAdjustBIU = new System.Windows.Forms.CheckBox();
            this.cbInsertRequiredTags = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new GroupBox();
            this.lnkRegisterTaus = new LinkLabelEx();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.gbFormatting.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            
            // 
            // lnkTestLogin
            // 
            this.lnkTestLogin.Font = new Font("Verdana", 8.25F);
            this.lnkTestLogin.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkTestLogin.LinkColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkTestLogin.Location = new Point(160, 68);
            this.lnkTestLogin.Name = "lnkTestLogin";
            this.lnkTestLogin.Size = new Size(284, 20);
            this.lnkTestLogin.TabIndex = 4;
            this.lnkTestLogin.TabStop = true;
            this.lnkTestLogin.Text = "&Test login";
            this.lnkTestLogin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTestLogin_LinkClicked);
            
            // 
            // btnOk
            // 
            this.btnOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new Point(280, 202);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(88, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new Point(372, 202);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(88, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            
            // 
            // gbFormatting
            // 
            this.gbFormatting.Controls.Add(this.cbAdjustBIU);
            this.gbFormatting.Controls.Add(this.cbInsertRequiredTags);
            this.gbFormatting.Location = new Point(8, 128);
            this.gbFormatting.Name = "gbFormatting";
            this.gbFormatting.Size = new Size(452, 68);
            this.gbFormatting.TabIndex = 1;
            this.gbFormatting.TabStop = false;
            this.gbFormatting.Text = "Formatting";
            
            // 
            // cbAdjustBIU
            // 
            this.cbAdjustBIU.Checked = true;
            this.cbAdjustBIU.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAdjustBIU.Location = new Point(8, 44);
            this.cbAdjustBIU.Name = "cbAdjustBIU";
            this.cbAdjustBIU.Size = new Size(440, 20);
            this.cbAdjustBIU.TabIndex = 1;
            this.cbAdjustBIU.Text = "Adjust &bold/italic/underline where possible";
            this.cbAdjustBIU.UseVisualStyleBackColor = true;
            
            // 
            // cbInsertRequiredTags
            // 
            this.cbInsertRequiredTags.Location = new Point(8, 20);
            this.cbInsertRequiredTags.Name = "cbInsertRequiredTags";
            this.cbInsertRequiredTags.Size = new Size(440, 20);
            this.cbInsertRequiredTags.TabIndex = 0;
            this.cbInsertRequiredTags.Text = "Insert required &tags at the end of the translation";
            this.cbInsertRequiredTags.UseVisualStyleBackColor = true;
            
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lnkRegisterTaus);
            this.groupBox1.Controls.Add(this.tbPassword);
            this.groupBox1.Controls.Add(this.tbUserName);
            this.groupBox1.Controls.Add(this.lnkTestLogin);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(452, 112);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Authentication";
            
            // 
            // lnkRegisterTaus
            // 
            this.lnkRegisterTaus.Font = new Font("Verdana", 8.25F);
            this.lnkRegisterTaus.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkRegisterTaus.LinkColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkRegisterTaus.Location = new Point(160, 88);
            this.lnkRegisterTaus.Name = "lnkRegisterTaus";
            this.lnkRegisterTaus.Size = new Size(284, 20);
            this.lnkRegisterTaus.TabIndex = 5;
            this.lnkRegisterTaus.TabStop = true;
            this.lnkRegisterTaus.Text = "C&reate TAUS account";
            this.lnkRegisterTaus.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegisterTaus_LinkClicked);
            
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new Point(160, 44);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new Size(284, 20);
            this.tbPassword.TabIndex = 3;
            this.tbPassword.UseSystemPasswordChar = true;
            
            // 
            // tbUserName
            // 
            this.tbUserName.Location = new Point(160, 20);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new Size(284, 20);
            this.tbUserName.TabIndex = 1;
            
            // 
            // label2
            // 
            this.label2.Location = new Point(8, 44);
            this.label2.Name = "label2";
            this.label2.Size = new Size(152, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "&Password";
            
            // 
            // label1
            // 
            this.label1.Location = new Point(8, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(152, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "&User name";
            
            // 
            // TAUSOptionsForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(466, 231);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbFormatting);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TAUSOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "TAUS plugin settings";
            this.gbFormatting.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        
        #endregion
    }
}
