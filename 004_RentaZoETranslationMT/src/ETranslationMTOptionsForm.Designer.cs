using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.ETranslationMT
{
    partial class ETranslationMTOptionsForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        ///  true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


		#region Windows Form Designer generated code
        private Label ussernameLbl;
        private Label passwordLbl;
        private TextBox passwordTbx;
        private TextBox usernameTbx;
        private Label domainLbl;
        private ComboBox domainCbx;
        private Button cancelBtn;
        private Button okBtn;
        private Button helpBtn;
        private Button logInBtn;
        private Label disclaimerLbl;
        private Label warningLbl;
        private PictureBox infoIcon;
        private PictureBox spinnerBox;



        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ETranslationMTOptionsForm));
            this.ussernameLbl = new System.Windows.Forms.Label();
            this.passwordLbl = new System.Windows.Forms.Label();
            this.passwordTbx = new System.Windows.Forms.TextBox();
            this.usernameTbx = new System.Windows.Forms.TextBox();
            this.domainLbl = new System.Windows.Forms.Label();
            this.domainCbx = new System.Windows.Forms.ComboBox();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.okBtn = new System.Windows.Forms.Button();
            this.helpBtn = new System.Windows.Forms.Button();
            this.logInBtn = new System.Windows.Forms.Button();
            this.disclaimerLbl = new System.Windows.Forms.Label();
            this.warningLbl = new System.Windows.Forms.Label();
            this.infoIcon = new System.Windows.Forms.PictureBox();
            this.spinnerBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.infoIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinnerBox)).BeginInit();
            this.SuspendLayout();
            // 
            // ussernameLbl
            // 
            this.ussernameLbl.Location = new System.Drawing.Point(12, 15);
            this.ussernameLbl.Name = "ussernameLbl";
            this.ussernameLbl.Size = new System.Drawing.Size(137, 23);
            this.ussernameLbl.TabIndex = 0;
            this.ussernameLbl.Text = "Username:";
            // 
            // passwordLbl
            // 
            this.passwordLbl.Location = new System.Drawing.Point(12, 48);
            this.passwordLbl.Name = "passwordLbl";
            this.passwordLbl.Size = new System.Drawing.Size(136, 23);
            this.passwordLbl.TabIndex = 1;
            this.passwordLbl.Text = "Password:";
            // 
            // passwordTbx
            // 
            this.passwordTbx.Location = new System.Drawing.Point(123, 45);
            this.passwordTbx.Name = "passwordTbx";
            this.passwordTbx.Size = new System.Drawing.Size(265, 20);
            this.passwordTbx.TabIndex = 2;
            this.passwordTbx.TextChanged += new System.EventHandler(this.passwordTbx_TextChanged);
            // 
            // usernameTbx
            // 
            this.usernameTbx.Location = new System.Drawing.Point(123, 12);
            this.usernameTbx.Name = "usernameTbx";
            this.usernameTbx.Size = new System.Drawing.Size(265, 20);
            this.usernameTbx.TabIndex = 1;
            this.usernameTbx.TextChanged += new System.EventHandler(this.usernameTbx_TextChanged);
            // 
            // domainLbl
            // 
            this.domainLbl.Location = new System.Drawing.Point(12, 146);
            this.domainLbl.Name = "domainLbl";
            this.domainLbl.Size = new System.Drawing.Size(134, 23);
            this.domainLbl.TabIndex = 4;
            this.domainLbl.Text = "Domain:";
            // 
            // domainCbx
            // 
            this.domainCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.domainCbx.FormattingEnabled = true;
            this.domainCbx.Location = new System.Drawing.Point(124, 143);
            this.domainCbx.Name = "domainCbx";
            this.domainCbx.Size = new System.Drawing.Size(264, 21);
            this.domainCbx.TabIndex = 4;
            this.domainCbx.SelectedIndexChanged += new System.EventHandler(this.domainCbx_SelectedIndexChanged);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(231, 192);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 6;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(150, 192);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 5;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // helpBtn
            // 
            this.helpBtn.Location = new System.Drawing.Point(312, 192);
            this.helpBtn.Name = "helpBtn";
            this.helpBtn.Size = new System.Drawing.Size(76, 23);
            this.helpBtn.TabIndex = 7;
            this.helpBtn.Text = "Help";
            this.helpBtn.UseVisualStyleBackColor = true;
            this.helpBtn.Click += new System.EventHandler(this.helpBtn_Click);
            // 
            // logInBtn
            // 
            this.logInBtn.Location = new System.Drawing.Point(313, 74);
            this.logInBtn.Name = "logInBtn";
            this.logInBtn.Size = new System.Drawing.Size(76, 23);
            this.logInBtn.TabIndex = 3;
            this.logInBtn.Text = "Log in";
            this.logInBtn.UseVisualStyleBackColor = true;
            this.logInBtn.Click += new System.EventHandler(this.logInBtn_Click);
            // 
            // disclaimerLbl
            // 
            this.disclaimerLbl.Location = new System.Drawing.Point(34, 100);
            this.disclaimerLbl.Name = "disclaimerLbl";
            this.disclaimerLbl.Size = new System.Drawing.Size(354, 36);
            this.disclaimerLbl.TabIndex = 17;
            this.disclaimerLbl.Text = "Note: After starting rentaZo, you may need to wait for a minute to use the eTransla" +
    "tion plugin.";
            // 
            // warningLbl
            // 
            this.warningLbl.Location = new System.Drawing.Point(124, 171);
            this.warningLbl.Name = "warningLbl";
            this.warningLbl.Size = new System.Drawing.Size(264, 18);
            this.warningLbl.TabIndex = 18;
            this.warningLbl.Text = "Log in to change domain";
            // 
            // infoIcon
            // 
            this.infoIcon.Image = ((System.Drawing.Image)(resources.GetObject("infoIcon.Image")));
            this.infoIcon.Location = new System.Drawing.Point(12, 98);
            this.infoIcon.Name = "infoIcon";
            this.infoIcon.Size = new System.Drawing.Size(14, 14);
            this.infoIcon.TabIndex = 19;
            this.infoIcon.TabStop = false;
            // 
            // spinnerBox
            // 
            this.spinnerBox.Image = ((System.Drawing.Image)(resources.GetObject("spinnerBox.Image")));
            this.spinnerBox.Location = new System.Drawing.Point(283, 74);
            this.spinnerBox.Name = "spinnerBox";
            this.spinnerBox.Size = new System.Drawing.Size(23, 23);
            this.spinnerBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.spinnerBox.TabIndex = 20;
            this.spinnerBox.TabStop = false;
            this.spinnerBox.Visible = false;
            // 
            // ETranslationMTOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(398, 222);
            this.Controls.Add(this.spinnerBox);
            this.Controls.Add(this.infoIcon);
            this.Controls.Add(this.warningLbl);
            this.Controls.Add(this.disclaimerLbl);
            this.Controls.Add(this.logInBtn);
            this.Controls.Add(this.helpBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.domainCbx);
            this.Controls.Add(this.domainLbl);
            this.Controls.Add(this.usernameTbx);
            this.Controls.Add(this.passwordTbx);
            this.Controls.Add(this.passwordLbl);
            this.Controls.Add(this.ussernameLbl);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ETranslationMTOptionsForm";
            this.ShowIcon = false;
            this.Text = "eTranslation plugin setting";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ETranslationMTOptionsForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.infoIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinnerBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion
    }
}
