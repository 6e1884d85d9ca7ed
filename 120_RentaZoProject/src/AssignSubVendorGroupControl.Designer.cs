namespace RentaZo.Project
{
	partial class AssignSubVendorGroupControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbSubVendorGroups = new System.Windows.Forms.ComboBox();
			this.dtpDeadline = new System.Windows.Forms.DateTimePicker();
			this.lblSubVendorGroup = new System.Windows.Forms.Label();
			this.lblDeadline = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbSubVendorGroups
			// 
			this.cbSubVendorGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSubVendorGroups.FormattingEnabled = true;
			this.cbSubVendorGroups.Location = new System.Drawing.Point( 192, 20 );
			this.cbSubVendorGroups.Name = "cbSubVendorGroups";
			this.cbSubVendorGroups.Size = new System.Drawing.Size( 148, 21 );
			this.cbSubVendorGroups.TabIndex = 1;
			this.cbSubVendorGroups.SelectedIndexChanged += new System.EventHandler( this.cbSubVendorGroups_SelectedIndexChanged );
			// 
			// dtpDeadline
			// 
			this.dtpDeadline.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpDeadline.Location = new System.Drawing.Point( 192, 44 );
			this.dtpDeadline.MinDate = new System.DateTime( 2008, 1, 1 );
			this.dtpDeadline.Name = "dtpDeadline";
			this.dtpDeadline.Size = new System.Drawing.Size( 148, 20 );
			this.dtpDeadline.TabIndex = 2;
			// 
			// lblSubVendorGroup
			// 
			this.lblSubVendorGroup.Location = new System.Drawing.Point( 8, 20 );
			this.lblSubVendorGroup.Name = "lblSubVendorGroup";
			this.lblSubVendorGroup.Size = new System.Drawing.Size( 180, 20 );
			this.lblSubVendorGroup.TabIndex = 3;
			this.lblSubVendorGroup.Text = "Subvendor group";
			this.lblSubVendorGroup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDeadline
			// 
			this.lblDeadline.Location = new System.Drawing.Point( 8, 44 );
			this.lblDeadline.Name = "lblDeadline";
			this.lblDeadline.Size = new System.Drawing.Size( 180, 20 );
			this.lblDeadline.TabIndex = 4;
			this.lblDeadline.Text = "Deadline";
			this.lblDeadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.groupBox1.Controls.Add( this.lblSubVendorGroup );
			this.groupBox1.Controls.Add( this.lblDeadline );
			this.groupBox1.Controls.Add( this.cbSubVendorGroups );
			this.groupBox1.Controls.Add( this.dtpDeadline );
			this.groupBox1.Location = new System.Drawing.Point( 0, 0 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size( 452, 72 );
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Assign to a subvendor group";
			// 
			// AssignSubVendorGroupControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.groupBox1 );
			this.Name = "AssignSubVendorGroupControl";
			this.Size = new System.Drawing.Size( 452, 77 );
			this.groupBox1.ResumeLayout( false );
			this.ResumeLayout( false );

		}

		#endregion

		private System.Windows.Forms.ComboBox cbSubVendorGroups;
		private System.Windows.Forms.DateTimePicker dtpDeadline;
		private System.Windows.Forms.Label lblSubVendorGroup;
		private System.Windows.Forms.Label lblDeadline;
		private System.Windows.Forms.GroupBox groupBox1;
	}
}
