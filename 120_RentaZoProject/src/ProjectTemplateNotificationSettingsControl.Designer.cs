namespace RentaZo.Project
{
    partial class ProjectTemplateNotificationSettingsControl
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
            this.ehSettings = new System.Windows.Forms.Integration.ElementHost();
            this.cbKeepPMOnCC = new System.Windows.Forms.CheckBox();
            this.lblNotificationCategories = new System.Windows.Forms.Label();
            this.gpCommunication = new RentaZo.Controls.GradientPanel();
            this.lblCommunication = new System.Windows.Forms.Label();
            this.cbAllowCommunication = new System.Windows.Forms.CheckBox();
            this.gpEMailNotifications = new RentaZo.Controls.GradientPanel();
            this.lblEMailNotifications = new System.Windows.Forms.Label();
            this.gpCommunication.SuspendLayout();
            this.gpEMailNotifications.SuspendLayout();
            this.SuspendLayout();
            // 
            // ehSettings
            // 
            this.ehSettings.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ehSettings.Location = new System.Drawing.Point(0, 128);
            this.ehSettings.Name = "ehSettings";
            this.ehSettings.Size = new System.Drawing.Size(550, 192);
            this.ehSettings.TabIndex = 0;
            this.ehSettings.Text = "ehSettings";
            this.ehSettings.Child = null;
            // 
            // cbKeepPMOnCC
            // 
            this.cbKeepPMOnCC.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbKeepPMOnCC.Location = new System.Drawing.Point(4, 84);
            this.cbKeepPMOnCC.Name = "cbKeepPMOnCC";
            this.cbKeepPMOnCC.Size = new System.Drawing.Size(544, 18);
            this.cbKeepPMOnCC.TabIndex = 1;
            this.cbKeepPMOnCC.Text = "Keep project managers on CC";
            this.cbKeepPMOnCC.UseVisualStyleBackColor = true;
            this.cbKeepPMOnCC.CheckedChanged += new System.EventHandler(this.cbKeepPMOnCC_CheckedChanged);
            // 
            // lblNotificationCategories
            // 
            this.lblNotificationCategories.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNotificationCategories.Location = new System.Drawing.Point(0, 108);
            this.lblNotificationCategories.Name = "lblNotificationCategories";
            this.lblNotificationCategories.Size = new System.Drawing.Size(550, 18);
            this.lblNotificationCategories.TabIndex = 2;
            this.lblNotificationCategories.Text = "Notification categories";
            // 
            // gpCommunication
            //
            this.gpCommunication.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpCommunication.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpCommunication.BackStartColor = System.Drawing.Color.White;
            this.gpCommunication.Controls.Add(this.lblCommunication);
            this.gpCommunication.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.PixelBlending;
            this.gpCommunication.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gpCommunication.Location = new System.Drawing.Point(0, 0);
            this.gpCommunication.Name = "gpCommunication";
            this.gpCommunication.Size = new System.Drawing.Size(550, 24);
            this.gpCommunication.TabIndex = 19;
            // 
            // lblCommunication
            // 
            this.lblCommunication.BackColor = System.Drawing.Color.Transparent;
            this.lblCommunication.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCommunication.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCommunication.Location = new System.Drawing.Point(0, 0);
            this.lblCommunication.Name = "lblCommunication";
            this.lblCommunication.Size = new System.Drawing.Size(550, 24);
            this.lblCommunication.TabIndex = 11;
            this.lblCommunication.Text = "Communication";
            this.lblCommunication.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbAllowCommunication
            // 
            this.cbAllowCommunication.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAllowCommunication.Location = new System.Drawing.Point(4, 28);
            this.cbAllowCommunication.Name = "cbAllowCommunication";
            this.cbAllowCommunication.Size = new System.Drawing.Size(544, 18);
            this.cbAllowCommunication.TabIndex = 18;
            this.cbAllowCommunication.Text = "Project participants can communicate when online";
            this.cbAllowCommunication.UseVisualStyleBackColor = true;
            this.cbAllowCommunication.CheckedChanged += new System.EventHandler(this.cbAllowCommunication_CheckedChanged);
            // 
            // gpEMailNotifications
            //
            this.gpEMailNotifications.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpEMailNotifications.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpEMailNotifications.BackStartColor = System.Drawing.Color.White;
            this.gpEMailNotifications.Controls.Add(this.lblEMailNotifications);
            this.gpEMailNotifications.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.PixelBlending;
            this.gpEMailNotifications.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gpEMailNotifications.Location = new System.Drawing.Point(0, 56);
            this.gpEMailNotifications.Name = "gpEMailNotifications";
            this.gpEMailNotifications.Size = new System.Drawing.Size(550, 24);
            this.gpEMailNotifications.TabIndex = 20;
            // 
            // lblEMailNotifications
            // 
            this.lblEMailNotifications.BackColor = System.Drawing.Color.Transparent;
            this.lblEMailNotifications.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblEMailNotifications.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEMailNotifications.Location = new System.Drawing.Point(0, 0);
            this.lblEMailNotifications.Name = "lblEMailNotifications";
            this.lblEMailNotifications.Size = new System.Drawing.Size(550, 24);
            this.lblEMailNotifications.TabIndex = 11;
            this.lblEMailNotifications.Text = "E-mail notifications";
            this.lblEMailNotifications.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProjectTemplateNotificationSettingsControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gpEMailNotifications);
            this.Controls.Add(this.gpCommunication);
            this.Controls.Add(this.cbAllowCommunication);
            this.Controls.Add(this.lblNotificationCategories);
            this.Controls.Add(this.cbKeepPMOnCC);
            this.Controls.Add(this.ehSettings);
            this.Name = "ProjectTemplateNotificationSettingsControl";
            this.Size = new System.Drawing.Size(550, 320);
            this.gpCommunication.ResumeLayout(false);
            this.gpEMailNotifications.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Integration.ElementHost ehSettings;
        private System.Windows.Forms.CheckBox cbKeepPMOnCC;
        private System.Windows.Forms.Label lblNotificationCategories;
        private RentaZo.Controls.GradientPanel gpCommunication;
        private System.Windows.Forms.Label lblCommunication;
        private System.Windows.Forms.CheckBox cbAllowCommunication;
        private RentaZo.Controls.GradientPanel gpEMailNotifications;
        private System.Windows.Forms.Label lblEMailNotifications;
    }
}
