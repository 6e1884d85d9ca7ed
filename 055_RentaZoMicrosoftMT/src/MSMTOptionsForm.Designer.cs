namespace RentaZo.MicrosoftMT
{

	partial class MSMTOptionsForm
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
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.gbMarketplaceDetails = new System.Windows.Forms.GroupBox();
			this.lnkCheckLogin = new System.Windows.Forms.LinkLabel();
			this.lnkRegisterApplication = new System.Windows.Forms.LinkLabel();
			this.lblInstruction = new System.Windows.Forms.Label();
			this.lnkSubscribeToMT = new System.Windows.Forms.LinkLabel();
			this.txtClientSecret = new System.Windows.Forms.TextBox();
			this.lblClientSecret = new System.Windows.Forms.Label();
			this.txtClientID = new System.Windows.Forms.TextBox();
			this.lblClientId = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.Button();
			this.lblCategoryId = new System.Windows.Forms.Label();
			this.txtCategoryID = new System.Windows.Forms.TextBox();
			this.gbMarketplaceDetails.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(316, 202);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(84, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(228, 202);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(84, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// gbMarketplaceDetails
			// 
			this.gbMarketplaceDetails.Controls.Add(this.txtCategoryID);
			this.gbMarketplaceDetails.Controls.Add(this.lblCategoryId);
			this.gbMarketplaceDetails.Controls.Add(this.lnkCheckLogin);
			this.gbMarketplaceDetails.Controls.Add(this.lnkRegisterApplication);
			this.gbMarketplaceDetails.Controls.Add(this.lblInstruction);
			this.gbMarketplaceDetails.Controls.Add(this.lnkSubscribeToMT);
			this.gbMarketplaceDetails.Controls.Add(this.txtClientSecret);
			this.gbMarketplaceDetails.Controls.Add(this.lblClientSecret);
			this.gbMarketplaceDetails.Controls.Add(this.txtClientID);
			this.gbMarketplaceDetails.Controls.Add(this.lblClientId);
			this.gbMarketplaceDetails.Location = new System.Drawing.Point(8, 3);
			this.gbMarketplaceDetails.Name = "gbMarketplaceDetails";
			this.gbMarketplaceDetails.Size = new System.Drawing.Size(480, 189);
			this.gbMarketplaceDetails.TabIndex = 0;
			this.gbMarketplaceDetails.TabStop = false;
			this.gbMarketplaceDetails.Text = "Azure Marketplace details";
			// 
			// lnkCheckLogin
			// 
			this.lnkCheckLogin.AutoSize = true;
			this.lnkCheckLogin.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkCheckLogin.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkCheckLogin.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkCheckLogin.Location = new System.Drawing.Point(369, 92);
			this.lnkCheckLogin.Name = "lnkCheckLogin";
			this.lnkCheckLogin.Size = new System.Drawing.Size(103, 13);
			this.lnkCheckLogin.TabIndex = 6;
			this.lnkCheckLogin.TabStop = true;
			this.lnkCheckLogin.Text = "Check login data";
			this.lnkCheckLogin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCheckLogin_LinkClicked);
			// 
			// lnkRegisterApplication
			// 
			this.lnkRegisterApplication.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lnkRegisterApplication.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkRegisterApplication.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkRegisterApplication.Location = new System.Drawing.Point(8, 164);
			this.lnkRegisterApplication.Name = "lnkRegisterApplication";
			this.lnkRegisterApplication.Size = new System.Drawing.Size(364, 20);
			this.lnkRegisterApplication.TabIndex = 9;
			this.lnkRegisterApplication.TabStop = true;
			this.lnkRegisterApplication.Text = "• &Register application";
			this.lnkRegisterApplication.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegisterApplication_LinkClicked);
			// 
			// lblInstruction
			// 
			this.lblInstruction.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblInstruction.Location = new System.Drawing.Point(8, 124);
			this.lblInstruction.Name = "lblInstruction";
			this.lblInstruction.Size = new System.Drawing.Size(364, 20);
			this.lblInstruction.TabIndex = 7;
			this.lblInstruction.Text = "Not sure what to enter here?";
			// 
			// lnkSubscribeToMT
			// 
			this.lnkSubscribeToMT.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lnkSubscribeToMT.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkSubscribeToMT.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkSubscribeToMT.Location = new System.Drawing.Point(8, 144);
			this.lnkSubscribeToMT.Name = "lnkSubscribeToMT";
			this.lnkSubscribeToMT.Size = new System.Drawing.Size(364, 20);
			this.lnkSubscribeToMT.TabIndex = 8;
			this.lnkSubscribeToMT.TabStop = true;
			this.lnkSubscribeToMT.Text = "• S&ubscribe to Microsoft Translator";
			this.lnkSubscribeToMT.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSubscribeToMT_LinkClicked);
			// 
			// txtClientSecret
			// 
			this.txtClientSecret.Location = new System.Drawing.Point(148, 44);
			this.txtClientSecret.Name = "txtClientSecret";
			this.txtClientSecret.Size = new System.Drawing.Size(324, 20);
			this.txtClientSecret.TabIndex = 3;
			this.txtClientSecret.TextChanged += new System.EventHandler(this.txtClientSecret_TextChanged);
			// 
			// lblClientSecret
			// 
			this.lblClientSecret.Location = new System.Drawing.Point(8, 48);
			this.lblClientSecret.Name = "lblClientSecret";
			this.lblClientSecret.Size = new System.Drawing.Size(136, 20);
			this.lblClientSecret.TabIndex = 2;
			this.lblClientSecret.Text = "Client &secret";
			// 
			// txtClientID
			// 
			this.txtClientID.Location = new System.Drawing.Point(148, 20);
			this.txtClientID.Name = "txtClientID";
			this.txtClientID.Size = new System.Drawing.Size(324, 20);
			this.txtClientID.TabIndex = 1;
			this.txtClientID.TextChanged += new System.EventHandler(this.txtClientID_TextChanged);
			// 
			// lblClientId
			// 
			this.lblClientId.Location = new System.Drawing.Point(8, 24);
			this.lblClientId.Name = "lblClientId";
			this.lblClientId.Size = new System.Drawing.Size(136, 20);
			this.lblClientId.TabIndex = 0;
			this.lblClientId.Text = "Client I&D";
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnHelp.Location = new System.Drawing.Point(404, 202);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(84, 23);
			this.btnHelp.TabIndex = 3;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// lblCategoryId
			// 
			this.lblCategoryId.Location = new System.Drawing.Point(8, 72);
			this.lblCategoryId.Name = "lblCategoryId";
			this.lblCategoryId.Size = new System.Drawing.Size(136, 20);
			this.lblCategoryId.TabIndex = 4;
			this.lblCategoryId.Text = "Category ID (optional)";
			// 
			// txtCategoryID
			// 
			this.txtCategoryID.Location = new System.Drawing.Point(148, 68);
			this.txtCategoryID.Name = "txtCategoryID";
			this.txtCategoryID.Size = new System.Drawing.Size(324, 20);
			this.txtCategoryID.TabIndex = 5;
			// 
			// MSMTOptionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(496, 235);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.gbMarketplaceDetails);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MSMTOptionsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Microsoft MT plugin settings";
			this.gbMarketplaceDetails.ResumeLayout(false);
			this.gbMarketplaceDetails.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.GroupBox gbMarketplaceDetails;
		private System.Windows.Forms.TextBox txtClientSecret;
		private System.Windows.Forms.Label lblClientSecret;
		private System.Windows.Forms.TextBox txtClientID;
		private System.Windows.Forms.Label lblClientId;
		private System.Windows.Forms.LinkLabel lnkRegisterApplication;
		private System.Windows.Forms.Label lblInstruction;
		private System.Windows.Forms.LinkLabel lnkSubscribeToMT;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.LinkLabel lnkCheckLogin;
		private System.Windows.Forms.Label lblCategoryId;
		private System.Windows.Forms.TextBox txtCategoryID;
	}
}
