namespace RentaZo.TaasClient
{
    partial class OptionsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblDescr;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tbAccessKey;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llGetAccessKey;
        private System.Windows.Forms.Label lblAccessKey;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llOpenProfile;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llRefreshSupportedLangs;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ListView lvLanguages;
        private System.Windows.Forms.PictureBox pbLoader;
        private System.Windows.Forms.GroupBox groupBox2;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
            this.lblDescr = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbAccessKey = new System.Windows.Forms.TextBox();
            this.llGetAccessKey = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblAccessKey = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.llRefreshSupportedLangs = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.llOpenProfile = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lvLanguages = new System.Windows.Forms.ListView();
            this.pbLoader = new System.Windows.Forms.PictureBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoader)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescr
            // 
            this.lblDescr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescr.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDescr.Location = new System.Drawing.Point(53, 9);
            this.lblDescr.Name = "lblDescr";
            this.lblDescr.Size = new System.Drawing.Size(379, 48);
            this.lblDescr.TabIndex = 0;
            this.lblDescr.Text = "For supported languages, TaaS will become an entry in the list of term bases in your projects.";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.tbAccessKey);
            this.groupBox1.Controls.Add(this.llGetAccessKey);
            this.groupBox1.Controls.Add(this.lblAccessKey);
            this.groupBox1.Location = new System.Drawing.Point(15, 60);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(417, 84);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Your TaaS credentials";
            // 
            // tbAccessKey
            // 
            this.tbAccessKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAccessKey.Location = new System.Drawing.Point(125, 18);
            this.tbAccessKey.Name = "tbAccessKey";
            this.tbAccessKey.Size = new System.Drawing.Size(278, 20);
            this.tbAccessKey.TabIndex = 5;
            // 
            // llGetAccessKey
            // 
            this.llGetAccessKey.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llGetAccessKey.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llGetAccessKey.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llGetAccessKey.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llGetAccessKey.Location = new System.Drawing.Point(6, 46);
            this.llGetAccessKey.Name = "llGetAccessKey";
            this.llGetAccessKey.Size = new System.Drawing.Size(383, 29);
            this.llGetAccessKey.TabIndex = 6;
            this.llGetAccessKey.TabStop = true;
            this.llGetAccessKey.Text = "Click here to retrieve an access key from the TaaS portal";
            this.llGetAccessKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llGetAccessKey_LinkClicked);
            // 
            // lblAccessKey
            // 
            this.lblAccessKey.Location = new System.Drawing.Point(6, 21);
            this.lblAccessKey.Name = "lblAccessKey";
            this.lblAccessKey.Size = new System.Drawing.Size(113, 13);
            this.lblAccessKey.TabIndex = 4;
            this.lblAccessKey.Text = "&Access key";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(150, 382);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(90, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(246, 382);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(342, 382);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(90, 23);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // llRefreshSupportedLangs
            // 
            this.llRefreshSupportedLangs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llRefreshSupportedLangs.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llRefreshSupportedLangs.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llRefreshSupportedLangs.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llRefreshSupportedLangs.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llRefreshSupportedLangs.Location = new System.Drawing.Point(174, 19);
            this.llRefreshSupportedLangs.Name = "llRefreshSupportedLangs";
            this.llRefreshSupportedLangs.Size = new System.Drawing.Size(147, 16);
            this.llRefreshSupportedLangs.TabIndex = 3;
            this.llRefreshSupportedLangs.TabStop = true;
            this.llRefreshSupportedLangs.Text = "Refresh";
            this.llRefreshSupportedLangs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.llRefreshSupportedLangs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llRefreshSupportedLangs_LinkClicked);
            // 
            // llOpenProfile
            // 
            this.llOpenProfile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llOpenProfile.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.llOpenProfile.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llOpenProfile.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llOpenProfile.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llOpenProfile.Location = new System.Drawing.Point(93, 150);
            this.llOpenProfile.Name = "llOpenProfile";
            this.llOpenProfile.Size = new System.Drawing.Size(339, 24);
            this.llOpenProfile.TabIndex = 2;
            this.llOpenProfile.TabStop = true;
            this.llOpenProfile.Text = "Open my TaaS profile in the web browser";
            this.llOpenProfile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.llOpenProfile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llOpenProfile_LinkClicked);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(15, 13);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // lvLanguages
            // 
            this.lvLanguages.Location = new System.Drawing.Point(9, 19);
            this.lvLanguages.Name = "lvLanguages";
            this.lvLanguages.ShowGroups = false;
            this.lvLanguages.Size = new System.Drawing.Size(137, 161);
            this.lvLanguages.TabIndex = 9;
            this.lvLanguages.UseCompatibleStateImageBehavior = false;
            this.lvLanguages.View = System.Windows.Forms.View.Details;
            // 
            // pbLoader
            // 
            this.pbLoader.Location = new System.Drawing.Point(152, 19);
            this.pbLoader.Name = "pbLoader";
            this.pbLoader.Size = new System.Drawing.Size(16, 16);
            this.pbLoader.TabIndex = 10;
            this.pbLoader.TabStop = false;
            this.pbLoader.Visible = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.lvLanguages);
            this.groupBox2.Controls.Add(this.pbLoader);
            this.groupBox2.Controls.Add(this.llRefreshSupportedLangs);
            this.groupBox2.Location = new System.Drawing.Point(15, 180);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(417, 186);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Supported languages";
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(444, 417);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.llOpenProfile);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblDescr);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "TaaS plugin settings";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoader)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.KeyPreview = true;
        }

        #endregion
    }
}
