using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.LanguageTerminal
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, LanguageTerminalConfigurationControl.) Shows the
	/// last error of a Language Terminal operation: a caption line and the error text, read-only, closed by OK.
	/// </summary>
	public class LastErrorMessageForm : Form
	{
		public LastErrorMessageForm(string label, string message)
		{
			Label lblCaption = new Label { Name = "lblCaption", Text = label, AutoSize = true, Dock = DockStyle.Top, Padding = new Padding(0, 0, 0, 6) };
			TextBox txtMessage = new TextBox { Name = "txtMessage", Text = message, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
			Button btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Padding = new Padding(9);
			Controls.Add(txtMessage);
			Controls.Add(lblCaption);
			Controls.Add(btnOK);
			AcceptButton = CancelButton = btnOK;
			Name = "LastErrorMessageForm";
			Text = label;
			ClientSize = new Size(420, 220);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}
	}
}
