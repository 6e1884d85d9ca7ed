using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.LanguageTerminal
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, LanguageTerminalConfigurationControl.) Asks for the
	/// Language Terminal account (user name and password) the server is linked with; OK is enabled once both are given.
	/// </summary>
	public class ConnectToLanguageTerminalForm : Form
	{
		private readonly TextBox txtUserName = new TextBox { Name = "txtUserName", Width = 220 };
		private readonly TextBox txtPassword = new TextBox { Name = "txtPassword", Width = 220, UseSystemPasswordChar = true };
		private readonly Button btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Enabled = false };

		public ConnectToLanguageTerminalForm()
		{
			TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, Padding = new Padding(9) };
			table.Controls.Add(new Label { Name = "lblUserName", Text = "&User name", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			table.Controls.Add(txtUserName, 1, 0);
			table.Controls.Add(new Label { Name = "lblPassword", Text = "&Password", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
			table.Controls.Add(txtPassword, 1, 1);
			Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnOK);
			Controls.Add(table);
			Controls.Add(buttons);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			txtUserName.TextChanged += (s, e) => updateOK();
			txtPassword.TextChanged += (s, e) => updateOK();
			Name = "ConnectToLanguageTerminalForm";
			Text = "Connect to Language Terminal";
			ClientSize = new Size(360, 130);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public string UserName => txtUserName.Text.Trim();

		public string Password => txtPassword.Text;

		private void updateOK()
		{
			btnOK.Enabled = UserName.Length > 0 && Password.Length > 0;
		}
	}
}
