namespace RentaZo.Project
{
	partial class AssignUserControl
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
			this.dtpDeadline = new System.Windows.Forms.DateTimePicker();
			this.lblDeadline = new System.Windows.Forms.Label();
			this.cbAssingThisRole = new System.Windows.Forms.CheckBox();
			this.cbUsers = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// dtpDeadline
			// 
			this.dtpDeadline.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpDeadline.Location = new System.Drawing.Point( 272, 24 );
			this.dtpDeadline.MinDate = new System.DateTime( 2008, 1, 1 );
			this.dtpDeadline.Name = "dtpDeadline";
			this.dtpDeadline.Size = new System.Drawing.Size( 176, 20 );
			this.dtpDeadline.TabIndex = 9;
			// 
			// lblDeadline
			// 
			this.lblDeadline.Location = new System.Drawing.Point( 16, 28 );
			this.lblDeadline.Name = "lblDeadline";
			this.lblDeadline.Size = new System.Drawing.Size( 188, 20 );
			this.lblDeadline.TabIndex = 8;
			this.lblDeadline.Text = "Deadline";
			this.lblDeadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbAssingThisRole
			// 
			this.cbAssingThisRole.Checked = true;
			this.cbAssingThisRole.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbAssingThisRole.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.cbAssingThisRole.Location = new System.Drawing.Point( 0, 0 );
			this.cbAssingThisRole.Name = "cbAssingThisRole";
			this.cbAssingThisRole.Size = new System.Drawing.Size( 272, 24 );
			this.cbAssingThisRole.TabIndex = 7;
			this.cbAssingThisRole.Text = "Change assigned user";
			this.cbAssingThisRole.UseVisualStyleBackColor = true;
			this.cbAssingThisRole.CheckedChanged += new System.EventHandler( this.cbAssingThisRole_CheckedChanged );
			// 
			// cbUsers
			// 
			this.cbUsers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbUsers.FormattingEnabled = true;
			this.cbUsers.Location = new System.Drawing.Point( 272, 0 );
			this.cbUsers.Name = "cbUsers";
			this.cbUsers.Size = new System.Drawing.Size( 176, 21 );
			this.cbUsers.TabIndex = 11;
			this.cbUsers.SelectedIndexChanged += new System.EventHandler( this.cbUsers_SelectedIndexChanged );
			// 
			// AssignUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.cbUsers );
			this.Controls.Add( this.dtpDeadline );
			this.Controls.Add( this.lblDeadline );
			this.Controls.Add( this.cbAssingThisRole );
			this.Name = "AssignUserControl";
			this.Size = new System.Drawing.Size( 492, 52 );
			this.ResumeLayout( false );

		}

		#endregion

		private System.Windows.Forms.DateTimePicker dtpDeadline;
		private System.Windows.Forms.Label lblDeadline;
		private System.Windows.Forms.CheckBox cbAssingThisRole;
		private System.Windows.Forms.ComboBox cbUsers;
	}
}
