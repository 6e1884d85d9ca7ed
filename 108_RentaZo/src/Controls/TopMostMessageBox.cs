/*
 * Shows a message box above other windows by giving it a tiny topmost owner form. The form is
 * placed from the virtual screen bounds and exists only while the box is open.
 */
using System.Windows.Forms;
using System.Drawing;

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
            Form topmostForm = new Form();
            topmostForm.Size = new Size(1, 1);
            topmostForm.StartPosition = FormStartPosition.Manual;

            Rectangle rect = SystemInformation.VirtualScreen;

            // position off screen
            topmostForm.Location = new Point(rect.Bottom + 10, rect.Right + 10);
            topmostForm.Show();

            // force this form to the foreground
            topmostForm.Focus();

            // set it to topmost
            topmostForm.BringToFront();
            topmostForm.TopMost = true;

            // The call blocks until the user closes the box, and the owner form is disposed only
            // afterwards, so the box keeps its topmost owner the whole time.
            DialogResult result = MessageBox.Show(topmostForm, message, title, buttons);

            topmostForm.Dispose();

            return result;
        }
    }
}
