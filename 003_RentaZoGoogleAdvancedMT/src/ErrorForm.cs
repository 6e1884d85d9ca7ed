using System.Windows.Forms;

namespace RentaZo.GoogleAdvancedMT
{
	/// <summary>
	/// Tells the user that a glossary operation failed; closes with OK.
	/// </summary>
	public class ErrorForm : Form
	{
		public ErrorForm(string message = "Could not delete the glossary. Check your settings and try again.")
		{
			Text = "Error";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			var ok = new Button { Text = "&OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
			var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 1, Padding = new Padding(12) };
			layout.Controls.Add(new Label { Text = message, AutoSize = true, MaximumSize = new System.Drawing.Size(400, 0) });
			layout.Controls.Add(ok);
			Controls.Add(layout);
			AcceptButton = ok;
		}
	}
}
