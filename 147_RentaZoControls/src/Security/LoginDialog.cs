using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Security.Client;

namespace RentaZo.Controls.Security
{
	/// <summary>
	/// The login window (held by no part; written from its caller, UIHandlerForClientSessionManager): the login
	/// control with OK and Cancel; Enter in the control accepts.
	/// </summary>
	public class LoginDialog : Form
	{
		private readonly LoginControl loginControl = new LoginControl { Dock = DockStyle.Fill };

		public LoginDialog()
		{
			Text = "Log in";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(464, 260);
			loginControl.ReturnPressed += (s, e) => { DialogResult = DialogResult.OK; };
			DialogButtons.Add(this, loginControl);
		}

		public void Initialize(LoginDialogParams dialogParams)
		{
			loginControl.Initialize(dialogParams);
		}

		public LoginDialogSettings GetLoginOptions()
		{
			return loginControl.GetLoginOptions();
		}
	}
}
