using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.Security.Oidc
{
	/// <summary>
	/// Asked after a single sign-on login that the server cannot map to a user (held by no part; written from its
	/// caller, OidcLoginDesktopClient): create a new user, or move an existing user (user name and password) to the
	/// single sign-on login. LoginError shows that the last attempt failed.
	/// </summary>
	public class CreateUpdateUserForm : Form
	{
		private readonly RadioButton rbCreate = new RadioButton { Text = "Create a new user", Checked = true, AutoSize = true };
		private readonly RadioButton rbMigrate = new RadioButton { Text = "Use my existing user", AutoSize = true };
		private readonly TextBox txtUsername = new TextBox();
		private readonly TextBox txtPassword = new TextBox { UseSystemPasswordChar = true };
		private readonly Label lblError = new Label { Text = "The user name or password is wrong.", ForeColor = Color.Red, AutoSize = true, Visible = false };

		public bool CreateUser => rbCreate.Checked;
		public string Username => txtUsername.Text;
		public string Password => txtPassword.Text;
		public bool LoginError { get => lblError.Visible; set => lblError.Visible = value; }

		public CreateUpdateUserForm()
		{
			Text = "Single sign-on";
			ClientSize = new Size(360, 220);
			FlowLayoutPanel page = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
			page.Controls.AddRange(new Control[] { rbCreate, rbMigrate, new Label { Text = "User name" }, txtUsername,
				new Label { Text = "Password" }, txtPassword, lblError });
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
			Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.Add(page);
			Controls.Add(buttons);
		}
	}
}
