/*
 * A modal dialog for choosing users and global groups from the server. The constructor gets the
 * remote security manager at SAController.ServerAddress, wraps it in
 * LocalizedSecurityManagerWrapper and loads the full list into the selection control, so building
 * the form needs a reachable server. OK closes through its DialogResult without any check, and
 * callers then read SelectedUserAndGroupBases.
 */
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Networking.Client.Security;
using RentaZo.Networking.Common.Security;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common.Remoting;
using RentaZo.Common.Localizer;
using System.Reflection;

namespace RentaZo.Networking.Client.ServerProject
{
	public class UserAndGroupSelectionForm : Form
	{
		private ISecurityManager userManager;

		private IContainer components;
		private Button buttonCancel;
		private Button buttonOK;
		private BindingSource userAndGroupBaseInfoBindingSource;
		private UserAndGroupSelectionControl userAndGroupSelectionControl;
		private Button btnHelp;

		public UserAndGroupSelectionForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			userManager = new LocalizedSecurityManagerWrapper((ISecurityManager)RemotingClientHelper.Instance
				.GetObject(typeof(ISecurityManager), SAController.ServerAddress, "SecurityManager"));
			userAndGroupSelectionControl.BasicDataSource = userManager.ListUserAndGlobalGroupBases();

		}

		/// <summary>
		/// Passes the control's current selection straight through; meant to be read after the
		/// dialog returns OK.
		/// </summary>
		public UserAndGroupBaseInfoCollection SelectedUserAndGroupBases
		{
			get
			{
				return userAndGroupSelectionControl.SelectedUserAndGroupBases;
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			RentaZo.Controls.HelpHelper.ShowHelp(AppDefines.HelpFileName, "en_1800_serveradministratorform_setpermissions.html");
		}

		private void UserAndGroupSelectionForm_KeyDown(object sender, KeyEventArgs e)
		{
			// Fires while a child control has focus because KeyPreview is set.
			if (e.KeyData == Keys.F1)
			{
				btnHelp_Click(null, null);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.userAndGroupBaseInfoBindingSource = new BindingSource(this.components);
			this.userAndGroupSelectionControl = new UserAndGroupSelectionControl();
			this.btnHelp = new Button();
			((ISupportInitialize)(this.userAndGroupBaseInfoBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.ImeMode = ImeMode.On;
			this.buttonCancel.Location = new Point(300, 272);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(76, 24);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "&Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.ImeMode = ImeMode.On;
			this.buttonOK.Location = new Point(220, 272);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(76, 24);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "&OK";
			// 
			// userAndGroupBaseInfoBindingSource
			// 
			this.userAndGroupBaseInfoBindingSource.DataSource = typeof(UserAndGroupBaseInfo);
			// 
			// userAndGroupSelectionControl
			// 
			this.userAndGroupSelectionControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.userAndGroupSelectionControl.Location = new Point(8, 8);
			this.userAndGroupSelectionControl.Name = "userAndGroupSelectionControl";
			this.userAndGroupSelectionControl.Size = new Size(448, 260);
			this.userAndGroupSelectionControl.TabIndex = 0;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnHelp.Location = new Point(380, 272);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new Size(76, 24);
			this.btnHelp.TabIndex = 3;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			// 
			// UserAndGroupSelectionForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(463, 305);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.userAndGroupSelectionControl);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserAndGroupSelectionForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Select users and groups";
			this.KeyDown += new KeyEventHandler(this.UserAndGroupSelectionForm_KeyDown);
			((ISupportInitialize)(this.userAndGroupBaseInfoBindingSource)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
