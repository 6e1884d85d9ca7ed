namespace RentaZo.Project.Dialogs
{
	partial class StWizMTInfoControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblMTName;
		private System.Windows.Forms.ImageList imgList;
		private System.Windows.Forms.CheckBox chkEnabled;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pctLogo;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkConfigure;
		private System.Windows.Forms.Label lblNotConfigured;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblMTName = new System.Windows.Forms.Label();
			this.imgList = new System.Windows.Forms.ImageList(this.components);
			this.chkEnabled = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblNotConfigured = new System.Windows.Forms.Label();
			this.pctLogo = new System.Windows.Forms.PictureBox();
			this.lnkConfigure = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pctLogo)).BeginInit();
			this.SuspendLayout();
			// 
			// lblMTName
			// 
			this.lblMTName.Location = new System.Drawing.Point(64, 3);
			this.lblMTName.Name = "lblMTName";
			this.lblMTName.Size = new System.Drawing.Size(220, 32);
			this.lblMTName.TabIndex = 1;
			this.lblMTName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// imgList
			// 
			this.imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imgList.ImageSize = new System.Drawing.Size(32, 32);
			this.imgList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// chkEnabled
			// 
			this.chkEnabled.Location = new System.Drawing.Point(4, 7);
			this.chkEnabled.Name = "chkEnabled";
			this.chkEnabled.Size = new System.Drawing.Size(20, 24);
			this.chkEnabled.TabIndex = 1;
			this.chkEnabled.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.lblNotConfigured);
			this.panel1.Controls.Add(this.pctLogo);
			this.panel1.Controls.Add(this.lnkConfigure);
			this.panel1.Controls.Add(this.chkEnabled);
			this.panel1.Controls.Add(this.lblMTName);
			this.panel1.Location = new System.Drawing.Point(1, 1);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(508, 38);
			this.panel1.TabIndex = 3;
			// 
			// lblNotConfigured
			// 
			this.lblNotConfigured.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblNotConfigured.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblNotConfigured.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.lblNotConfigured.Location = new System.Drawing.Point(392, 3);
			this.lblNotConfigured.Name = "lblNotConfigured";
			this.lblNotConfigured.Size = new System.Drawing.Size(112, 32);
			this.lblNotConfigured.TabIndex = 7;
			this.lblNotConfigured.Text = "Not configured";
			this.lblNotConfigured.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pctLogo
			// 
			this.pctLogo.Location = new System.Drawing.Point(24, 3);
			this.pctLogo.Name = "pctLogo";
			this.pctLogo.Size = new System.Drawing.Size(32, 32);
			this.pctLogo.TabIndex = 6;
			this.pctLogo.TabStop = false;
			// 
			// lnkConfigure
			// 
			this.lnkConfigure.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(92)))), ((int)(((byte)(109)))));
			this.lnkConfigure.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkConfigure.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lnkConfigure.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(168)))), ((int)(((byte)(185)))));
			this.lnkConfigure.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
			this.lnkConfigure.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(168)))), ((int)(((byte)(185)))));
			this.lnkConfigure.Location = new System.Drawing.Point(288, 3);
			this.lnkConfigure.Name = "lnkConfigure";
			this.lnkConfigure.Size = new System.Drawing.Size(104, 32);
			this.lnkConfigure.TabIndex = 2;
			this.lnkConfigure.TabStop = true;
			this.lnkConfigure.Text = "Configure...";
			this.lnkConfigure.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkConfigure.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(92)))), ((int)(((byte)(109)))));
			// 
			// StWizMTInfoControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(245)))));
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.MaximumSize = new System.Drawing.Size(530, 40);
			this.Name = "StWizMTInfoControl";
			this.Size = new System.Drawing.Size(510, 40);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pctLogo)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
