using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.ActivatorGUI;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Controls;
using RentaZo.Licensing.Common;
using RentaZo.Security;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// Logs in to the configured licence (CAL) server as another user: the licence is asked again with the
	/// new name and password, and only an accepted licence is kept (DialogResult.OK). Written from its caller
	/// (ManageLoginsHelper.changeCALLogin); no part holds it.
	/// </summary>
	public class ChangeLoginForm : Form
	{
		private IContainer components;

		private Label lblServer;

		private Label lblServerVal;

		private Label lblUserName;

		private TextBox txtUserName;

		private Label lblPassword;

		private TextBox txtPassword;

		private Button btnOK;

		private Button btnCancel;

		private readonly string serverUrl;

		/// <param name="serverReferenceControl">The control that holds the server (as ForgetLogin takes it); the login does not need it.</param>
		public ChangeLoginForm(string serverUrl, string userName, Control serverReferenceControl)
		{
			this.serverUrl = serverUrl;
			this.InitializeComponent();
			if (Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}
			this.lblServerVal.Text = serverUrl;
			this.txtUserName.Text = userName ?? string.Empty;
		}

		private void updateButtons(object sender, EventArgs e)
		{
			this.btnOK.Enabled = this.txtUserName.Text.Trim().Length > 0;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string caption = RentaZoResourceManager.Instance.GetString("CALActivation.Result.Caption");
			LicenseRequestClientResult result;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				result = ClientCALManager.Instance.GetCALLicense(this.serverUrl, ActivationHandler.GetLocalDataForCAL(), this.txtUserName.Text.Trim(), this.txtPassword.Text, null);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			// The licence server must grant the licence and the client must accept it; otherwise the old
			// login stays and the dialog stays open.
			Guid? licenseId = result.Success ? ClientCALManager.Instance.ProcessServerResponse(this.serverUrl, result.ActivationData) : null;
			if (licenseId == null || licenseId.Value == Guid.Empty)
			{
				LicenseRequestRejectionReason reason = result.Success ? ClientCALManager.Instance.GetLicenseNotAcceptedByClientReason() : result.RejectionReason;
				MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("LicenseRequestRejectionReason." + reason), caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (result.ServerInfo != null)
			{
				ClientSessionManager.Instance.AddOrUpdateServerInfo(result.ServerInfo);
				ClientSessionManager.Instance.SaveServerInfosToUserProfile();
			}
			ClientCALManager.Instance.SetCALServerInfo(new CALServerInfo(this.serverUrl, ClientCALManager.Instance.StandaloneCALServer), licenseId, null);
			base.DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblServer = new Label();
			this.lblServerVal = new Label();
			this.lblUserName = new Label();
			this.txtUserName = new TextBox();
			this.lblPassword = new Label();
			this.txtPassword = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			base.SuspendLayout();
			this.lblServer.AutoSize = true;
			this.lblServer.Location = new Point(12, 15);
			this.lblServer.Name = "lblServer";
			this.lblServer.Text = "Server:";
			this.lblServerVal.AutoEllipsis = true;
			this.lblServerVal.Location = new Point(100, 15);
			this.lblServerVal.Name = "lblServerVal";
			this.lblServerVal.Size = new Size(252, 15);
			this.lblUserName.AutoSize = true;
			this.lblUserName.Location = new Point(12, 44);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Text = "User name:";
			this.txtUserName.Location = new Point(100, 41);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new Size(252, 20);
			this.txtUserName.TabIndex = 0;
			this.txtUserName.TextChanged += new EventHandler(this.updateButtons);
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new Point(12, 70);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Text = "Password:";
			this.txtPassword.Location = new Point(100, 67);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new Size(252, 20);
			this.txtPassword.TabIndex = 1;
			this.txtPassword.UseSystemPasswordChar = true;
			this.btnOK.Location = new Point(196, 100);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(277, 100);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			base.AcceptButton = this.btnOK;
			base.CancelButton = this.btnCancel;
			base.ClientSize = new Size(364, 135);
			base.Controls.Add(this.lblServer);
			base.Controls.Add(this.lblServerVal);
			base.Controls.Add(this.lblUserName);
			base.Controls.Add(this.txtUserName);
			base.Controls.Add(this.lblPassword);
			base.Controls.Add(this.txtPassword);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.btnCancel);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ChangeLoginForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Change login";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
