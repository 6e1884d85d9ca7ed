/*
 * Shows a message box owned by a 1×1 form set to topmost, so the box is placed above other
 * windows. The helper form is disposed once the box closes, and the button the user chose is
 * returned.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	public static class TopMostMessageBox
	{
		public static DialogResult Show(string message)
		{
			return Show(message, string.Empty, MessageBoxButtons.OK);
		}

		public static DialogResult Show(string message, string title)
		{
			return Show(message, title, MessageBoxButtons.OK);
		}

		public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
		{
            var form = new Form();
			form.Size = new Size(1, 1);
			form.StartPosition = FormStartPosition.Manual;
			Rectangle rect = SystemInformation.VirtualScreen;
            form.Location = new Point(rect.Bottom + 10, rect.Right + 10); 
			form.Show();
			form.Focus();
			form.BringToFront();
			form.TopMost = true;

			DialogResult result = System.Windows.Forms.MessageBox.Show(form, message, title, buttons);

			form.Dispose();
			return result;
		}
	}
}
