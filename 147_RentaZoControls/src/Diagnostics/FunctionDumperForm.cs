using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.Diagnostics
{
	/// <summary>
	/// Shows the health checker's function dump (held by no part; written from its caller, FunctionDumper.ShowFuncList):
	/// the text read-only, with a button that closes the window.
	/// </summary>
	public class FunctionDumperForm : Form
	{
		private readonly TextBox txtDump = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };

		public FunctionDumperForm()
		{
			ClientSize = new Size(640, 420);
			StartPosition = FormStartPosition.CenterParent;
			Button btnClose = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
			CancelButton = btnClose;
			Controls.Add(txtDump);
			Controls.Add(btnClose);
		}

		public void SetText(string text)
		{
			// The dump separates its lines with "\n"; the text box breaks lines only at "\r\n".
			txtDump.Text = text.Replace("\r\n", "\n").Replace("\n", "\r\n");
		}
	}
}
