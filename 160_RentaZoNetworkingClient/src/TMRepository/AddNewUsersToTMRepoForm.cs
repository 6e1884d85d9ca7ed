/*
 * Dialog for picking several users, but no groups, from a list that the caller supplies. The
 * caller sets MQUsers, shows the form, and after OK reads GetSelectedUsers. OK and Cancel close
 * the dialog through their DialogResult values.
 */
using System;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.GUI;

using RentaZo.Controls;
using RentaZo.Controls.Security;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Common.Security;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.Networking.Client.TMRepository
{
	public class AddNewUsersToTMRepoForm : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnHelp;
		private RentaZo.Networking.Client.Security.UserAndGroupSelectionControl userAndGroupSelectionControl1;

		public UserAndGroupBaseInfoCollection MQUsers { get; set; }

		public AddNewUsersToTMRepoForm()
		{
			InitializeComponent();
            // These settings come after InitializeComponent because the control only exists once
            // it has run.
            userAndGroupSelectionControl1.MultiSelect = true;
            userAndGroupSelectionControl1.OnlyUsers = true;
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );
		}

		/// <summary>
		/// MQUsers is read only here, so it must be set before the form is shown, and later changes
		/// do not reach the list.
		/// </summary>
		private void AddNewUsersToTMRepoForm_Load( object sender, EventArgs e )
		{
			userAndGroupSelectionControl1.BasicDataSource = MQUsers;
		}

		public UserAndGroupBaseInfoCollection GetSelectedUsers()
		{
			// Returns the control's current selection; pressing OK does not copy it anywhere.
			return userAndGroupSelectionControl1.SelectedUserAndGroupBases;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			btnOK = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			btnHelp = new System.Windows.Forms.Button();
			userAndGroupSelectionControl1 = new RentaZo.Networking.Client.Security.UserAndGroupSelectionControl();
			SuspendLayout();
			// 
			// btnOK
			// 
			btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(240, 272);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(88, 23);
			btnOK.TabIndex = 1;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(332, 272);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(88, 23);
			btnCancel.TabIndex = 2;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnHelp
			// 
			btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			btnHelp.Location = new System.Drawing.Point(424, 272);
			btnHelp.Name = "btnHelp";
			btnHelp.Size = new System.Drawing.Size(88, 23);
			btnHelp.TabIndex = 3;
			btnHelp.Text = "&Help";
			btnHelp.UseVisualStyleBackColor = true;
			// 
			// userAndGroupSelectionControl1
			// 
			userAndGroupSelectionControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			userAndGroupSelectionControl1.Location = new System.Drawing.Point(8, 4);
			userAndGroupSelectionControl1.Name = "userAndGroupSelectionControl1";
			userAndGroupSelectionControl1.Size = new System.Drawing.Size(504, 257);
			userAndGroupSelectionControl1.TabIndex = 0;
			// 
			// AddNewUsersToTMRepoForm
			// 
			AcceptButton = btnOK;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(520, 302);
			Controls.Add(userAndGroupSelectionControl1);
			Controls.Add(btnHelp);
			Controls.Add(btnCancel);
			Controls.Add(btnOK);
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(500, 300);
			Name = "AddNewUsersToTMRepoForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Select users";
			TopMost = true;
			Load += AddNewUsersToTMRepoForm_Load;
			ResumeLayout(false);
		}

		#endregion
	}
}
