namespace RentaZo.Project.Dialogs
{
    partial class BackupDialog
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
            this.grBChooseBackupLocation = new System.Windows.Forms.GroupBox();
            this.txtRemarksForOnlineBackup = new System.Windows.Forms.TextBox();
            this.lblRemarksInfo = new System.Windows.Forms.Label();
            this.cckBStoreBackupOnline = new System.Windows.Forms.CheckBox();
            this.btnBrowseLocalBackupPath = new System.Windows.Forms.Button();
            this.txtBLocalBackupPath = new System.Windows.Forms.TextBox();
            this.lblBackupFileInfo = new System.Windows.Forms.Label();
            this.cckBBackupLocal = new System.Windows.Forms.CheckBox();
            this.lblChooseBackupLocationInfo = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.grBChooseBackupLocation.SuspendLayout();
            this.SuspendLayout();
            // 
            // grBChooseBackupLocation
            // 
            this.grBChooseBackupLocation.AutoSize = true;
            this.grBChooseBackupLocation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grBChooseBackupLocation.Controls.Add(this.txtRemarksForOnlineBackup);
            this.grBChooseBackupLocation.Controls.Add(this.lblRemarksInfo);
            this.grBChooseBackupLocation.Controls.Add(this.cckBStoreBackupOnline);
            this.grBChooseBackupLocation.Controls.Add(this.btnBrowseLocalBackupPath);
            this.grBChooseBackupLocation.Controls.Add(this.txtBLocalBackupPath);
            this.grBChooseBackupLocation.Controls.Add(this.lblBackupFileInfo);
            this.grBChooseBackupLocation.Controls.Add(this.cckBBackupLocal);
            this.grBChooseBackupLocation.Controls.Add(this.lblChooseBackupLocationInfo);
            this.grBChooseBackupLocation.Location = new System.Drawing.Point(8, 8);
            this.grBChooseBackupLocation.Name = "grBChooseBackupLocation";
            this.grBChooseBackupLocation.Size = new System.Drawing.Size(514, 229);
            this.grBChooseBackupLocation.TabIndex = 0;
            this.grBChooseBackupLocation.TabStop = false;
            this.grBChooseBackupLocation.Text = "Choose backup location";
            // 
            // txtRemarksForOnlineBackup
            // 
            this.txtRemarksForOnlineBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRemarksForOnlineBackup.Location = new System.Drawing.Point(28, 164);
            this.txtRemarksForOnlineBackup.Multiline = true;
            this.txtRemarksForOnlineBackup.Name = "txtRemarksForOnlineBackup";
            this.txtRemarksForOnlineBackup.Size = new System.Drawing.Size(478, 61);
            this.txtRemarksForOnlineBackup.TabIndex = 8;
            // 
            // lblRemarksInfo
            // 
            this.lblRemarksInfo.Location = new System.Drawing.Point(28, 144);
            this.lblRemarksInfo.Name = "lblRemarksInfo";
            this.lblRemarksInfo.Size = new System.Drawing.Size(476, 20);
            this.lblRemarksInfo.TabIndex = 7;
            this.lblRemarksInfo.Text = "Remarks to store with the backup online:";
            this.lblRemarksInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cckBStoreBackupOnline
            // 
            this.cckBStoreBackupOnline.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cckBStoreBackupOnline.Location = new System.Drawing.Point(8, 119);
            this.cckBStoreBackupOnline.Name = "cckBStoreBackupOnline";
            this.cckBStoreBackupOnline.Size = new System.Drawing.Size(496, 21);
            this.cckBStoreBackupOnline.TabIndex = 5;
            this.cckBStoreBackupOnline.Text = "Store backup online in Language Terminal";
            this.cckBStoreBackupOnline.UseVisualStyleBackColor = true;
            this.cckBStoreBackupOnline.CheckedChanged += new System.EventHandler(this.cckBStoreBackupOnline_CheckedChanged);
            // 
            // btnBrowseLocalBackupPath
            // 
            this.btnBrowseLocalBackupPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseLocalBackupPath.Location = new System.Drawing.Point(462, 84);
            this.btnBrowseLocalBackupPath.Name = "btnBrowseLocalBackupPath";
            this.btnBrowseLocalBackupPath.Size = new System.Drawing.Size(44, 22);
            this.btnBrowseLocalBackupPath.TabIndex = 4;
            this.btnBrowseLocalBackupPath.Text = "...";
            this.btnBrowseLocalBackupPath.UseVisualStyleBackColor = true;
            this.btnBrowseLocalBackupPath.Click += new System.EventHandler(this.button1btnBrowseLocalBackupPath_Click);
            // 
            // txtBLocalBackupPath
            // 
            this.txtBLocalBackupPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBLocalBackupPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBLocalBackupPath.Location = new System.Drawing.Point(144, 84);
            this.txtBLocalBackupPath.Name = "txtBLocalBackupPath";
            this.txtBLocalBackupPath.Size = new System.Drawing.Size(318, 22);
            this.txtBLocalBackupPath.TabIndex = 3;
            // 
            // lblBackupFileInfo
            // 
            this.lblBackupFileInfo.Location = new System.Drawing.Point(24, 88);
            this.lblBackupFileInfo.Name = "lblBackupFileInfo";
            this.lblBackupFileInfo.Size = new System.Drawing.Size(120, 20);
            this.lblBackupFileInfo.TabIndex = 2;
            this.lblBackupFileInfo.Text = "Backup file";
            // 
            // cckBBackupLocal
            // 
            this.cckBBackupLocal.Checked = true;
            this.cckBBackupLocal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cckBBackupLocal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cckBBackupLocal.Location = new System.Drawing.Point(8, 60);
            this.cckBBackupLocal.Name = "cckBBackupLocal";
            this.cckBBackupLocal.Size = new System.Drawing.Size(500, 20);
            this.cckBBackupLocal.TabIndex = 1;
            this.cckBBackupLocal.Text = "Save backup to a file";
            this.cckBBackupLocal.UseVisualStyleBackColor = true;
            this.cckBBackupLocal.CheckedChanged += new System.EventHandler(this.cckBBackupLocal_CheckedChanged);
            // 
            // lblChooseBackupLocationInfo
            // 
            this.lblChooseBackupLocationInfo.Location = new System.Drawing.Point(8, 16);
            this.lblChooseBackupLocationInfo.Name = "lblChooseBackupLocationInfo";
            this.lblChooseBackupLocationInfo.Size = new System.Drawing.Size(500, 44);
            this.lblChooseBackupLocationInfo.TabIndex = 0;
            this.lblChooseBackupLocationInfo.Text = "Choose where you wish to store your backup. You can save your backup to a file on" +
                " your computer, in your Language Terminal account, or both.";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(258, 259);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(348, 259);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(438, 259);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(84, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // BackupDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(527, 290);
            this.ControlBox = false;
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grBChooseBackupLocation);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Backup selected projects";
            this.grBChooseBackupLocation.ResumeLayout(false);
            this.grBChooseBackupLocation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.GroupBox grBChooseBackupLocation;
        private System.Windows.Forms.Label lblBackupFileInfo;
        private System.Windows.Forms.CheckBox cckBBackupLocal;
        private System.Windows.Forms.Label lblChooseBackupLocationInfo;
        private System.Windows.Forms.TextBox txtRemarksForOnlineBackup;
        private System.Windows.Forms.Label lblRemarksInfo;
        private System.Windows.Forms.CheckBox cckBStoreBackupOnline;
        private System.Windows.Forms.Button btnBrowseLocalBackupPath;
        private System.Windows.Forms.TextBox txtBLocalBackupPath;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
    }        
}
