using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	/// <summary>
	/// The button row of a simple dialog: the content fills the form, the accept and cancel buttons (named and
	/// labelled after their dialog results: btnOK "OK", btnNo "No", ...) sit at the bottom right and become the
	/// form's accept and cancel buttons.
	/// </summary>
	public static class DialogButtons
	{
		public static Button Add(Form form, Control content, DialogResult accept = DialogResult.OK, DialogResult cancel = DialogResult.Cancel)
		{
			Button btnAccept = button(accept), btnCancel = button(cancel);
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
			btnCancel.Location = new Point(buttons.Width - btnCancel.Width - 8, 6);
			btnAccept.Location = new Point(btnCancel.Left - btnAccept.Width - 6, 6);
			buttons.Controls.Add(btnAccept);
			buttons.Controls.Add(btnCancel);
			content.Dock = DockStyle.Fill;
			form.Controls.Add(content);
			form.Controls.Add(buttons);
			form.AcceptButton = btnAccept;
			form.CancelButton = btnCancel;
			return btnAccept;
		}

		private static Button button(DialogResult result)
		{
			return new Button { Name = "btn" + result, Text = result.ToString(), DialogResult = result, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
		}
	}
}
