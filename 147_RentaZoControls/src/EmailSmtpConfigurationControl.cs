using System;
using System.Windows.Forms;
using Bridarix.Utils.Email;

namespace RentaZo.Controls
{
	/// <summary>
	/// Edits the SMTP server and sender that notification mails go out through; Changed is raised on
	/// every edit.
	/// </summary>
	public class EmailSmtpConfigurationControl : UserControl
	{
		private readonly TextBox tbSenderName = new TextBox(), tbSenderAddress = new TextBox(), tbServer = new TextBox(),
			tbUserName = new TextBox(), tbPassword = new TextBox { UseSystemPasswordChar = true };
		private readonly NumericUpDown nudPort = new NumericUpDown { Minimum = 1, Maximum = 65535, Value = 25 };
		private readonly CheckBox cbSSL = new CheckBox { Text = "SSL" }, cbAuthentication = new CheckBox { Text = "Authentication" };

		public event EventHandler Changed;

		public EmailSmtpConfigurationControl()
		{
			var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
			addRow(table, "Sender name", tbSenderName);
			addRow(table, "Sender address", tbSenderAddress);
			addRow(table, "SMTP server", tbServer);
			addRow(table, "Port", nudPort);
			addRow(table, "", cbSSL);
			addRow(table, "", cbAuthentication);
			addRow(table, "User name", tbUserName);
			addRow(table, "Password", tbPassword);
			Controls.Add(table);
			cbAuthentication.CheckedChanged += (s, e) => tbUserName.Enabled = tbPassword.Enabled = cbAuthentication.Checked;
			tbUserName.Enabled = tbPassword.Enabled = false;
		}

		private void addRow(TableLayoutPanel table, string label, Control editor)
		{
			table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
			editor.Dock = DockStyle.Fill;
			editor.TextChanged += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
			if (editor is CheckBox check)
				check.CheckedChanged += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
			if (editor is NumericUpDown number)
				number.ValueChanged += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
			table.Controls.Add(editor);
		}

		public EmailSmtpConfiguration Value
		{
			get
			{
				return new EmailSmtpConfiguration
				{
					SenderName = tbSenderName.Text, SenderAddress = tbSenderAddress.Text, ServerURL = tbServer.Text,
					Port = (int)nudPort.Value, SSL = cbSSL.Checked, Authentication = cbAuthentication.Checked,
					UserName = tbUserName.Text, Password = tbPassword.Text
				};
			}
			set
			{
				value = value ?? new EmailSmtpConfiguration();
				tbSenderName.Text = value.SenderName;
				tbSenderAddress.Text = value.SenderAddress;
				tbServer.Text = value.ServerURL;
				nudPort.Value = Math.Max(nudPort.Minimum, Math.Min(nudPort.Maximum, value.Port));
				cbSSL.Checked = value.SSL;
				cbAuthentication.Checked = value.Authentication;
				tbUserName.Text = value.UserName;
				tbPassword.Text = value.Password;
			}
		}

		/// <summary>A server and a sender address are needed, and a user name when the server asks to log in.</summary>
		public bool IsSettingsValid()
		{
			return tbServer.Text.Trim().Length > 0 && tbSenderAddress.Text.Contains("@")
				&& (!cbAuthentication.Checked || tbUserName.Text.Trim().Length > 0);
		}
	}
}
