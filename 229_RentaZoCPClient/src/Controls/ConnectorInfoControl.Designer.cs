namespace RentaZo.CP.Client.Controls
{
	partial class ConnectorInfoControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.lbCopyright = new System.Windows.Forms.Label();
			this.lbNotActivated = new System.Windows.Forms.Label();
			this.btnOptions = new System.Windows.Forms.Button();
			this.pbPluginIcon = new System.Windows.Forms.PictureBox();
			this.cbEnabled = new System.Windows.Forms.CheckBox();
			this.lbName = new System.Windows.Forms.Label();
			( (System.ComponentModel.ISupportInitialize)( this.pbPluginIcon ) ).BeginInit();
			this.SuspendLayout();
			// 
			// lbCopyright
			// 
			this.lbCopyright.Location = new System.Drawing.Point( 74, 27 );
			this.lbCopyright.Name = "lbCopyright";
			this.lbCopyright.Size = new System.Drawing.Size( 261, 23 );
			this.lbCopyright.TabIndex = 11;
			// 
			// lbNotActivated
			// 
			this.lbNotActivated.ForeColor = System.Drawing.Color.Red;
			this.lbNotActivated.Location = new System.Drawing.Point( 263, 58 );
			this.lbNotActivated.Name = "lbNotActivated";
			this.lbNotActivated.Size = new System.Drawing.Size( 72, 18 );
			this.lbNotActivated.TabIndex = 10;
			this.lbNotActivated.Text = "Not activated";
			// 
			// btnOptions
			// 
			this.btnOptions.BackColor = System.Drawing.SystemColors.Control;
			this.btnOptions.Location = new System.Drawing.Point( 76, 53 );
			this.btnOptions.Name = "btnOptions";
			this.btnOptions.Size = new System.Drawing.Size( 89, 23 );
			this.btnOptions.TabIndex = 9;
			this.btnOptions.Text = "Options";
			this.btnOptions.UseVisualStyleBackColor = false;
			this.btnOptions.Click += new System.EventHandler( this.btnOptions_Click );
			// 
			// pbPluginIcon
			// 
			this.pbPluginIcon.Location = new System.Drawing.Point( 3, 3 );
			this.pbPluginIcon.Name = "pbPluginIcon";
			this.pbPluginIcon.Size = new System.Drawing.Size( 64, 64 );
			this.pbPluginIcon.TabIndex = 8;
			this.pbPluginIcon.TabStop = false;
			// 
			// cbEnabled
			// 
			this.cbEnabled.Location = new System.Drawing.Point( 171, 57 );
			this.cbEnabled.Name = "cbEnabled";
			this.cbEnabled.Size = new System.Drawing.Size( 220, 17 );
			this.cbEnabled.TabIndex = 7;
			this.cbEnabled.Text = "Enable plugin";
			this.cbEnabled.UseVisualStyleBackColor = true;
			this.cbEnabled.Visible = false;
			// 
			// lbName
			// 
			this.lbName.Location = new System.Drawing.Point( 73, 3 );
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size( 262, 20 );
			this.lbName.TabIndex = 6;
			// 
			// ConnectorInfoControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 253 ) ) ) ), ( (int)( ( (byte)( 248 ) ) ) ), ( (int)( ( (byte)( 227 ) ) ) ) );
			this.Controls.Add( this.lbCopyright );
			this.Controls.Add( this.lbNotActivated );
			this.Controls.Add( this.btnOptions );
			this.Controls.Add( this.pbPluginIcon );
			this.Controls.Add( this.cbEnabled );
			this.Controls.Add( this.lbName );
			this.Name = "ConnectorInfoControl";
			this.Size = new System.Drawing.Size( 345, 80 );
			( (System.ComponentModel.ISupportInitialize)( this.pbPluginIcon ) ).EndInit();
			this.ResumeLayout( false );
		}

		#endregion

		private System.Windows.Forms.Label lbCopyright;
		private System.Windows.Forms.Label lbNotActivated;
		private System.Windows.Forms.Button btnOptions;
		private System.Windows.Forms.PictureBox pbPluginIcon;
		private System.Windows.Forms.CheckBox cbEnabled;
		private System.Windows.Forms.Label lbName;
	}
}
