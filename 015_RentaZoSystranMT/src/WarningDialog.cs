using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.SystranMT
{
    /// <summary>
    /// The plug-in's message box (not in the part), as the profile assignment dialog opens it: an icon from the
    /// plug-in's resources (none embedded: left out), a caption, a title, the message and up to two buttons (an empty
    /// text hides a button). The first button closes with OK, the second with Cancel.
    /// </summary>
    public class WarningDialog : Form
    {
        public WarningDialog(string iconResourceName, string caption, string title, string content, string okText, string cancelText)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(400, 150);
            var icon = Assembly.GetExecutingAssembly().GetManifestResourceStream(iconResourceName);
            if (icon != null)
                Controls.Add(new PictureBox { Image = Image.FromStream(icon), SizeMode = PictureBoxSizeMode.Zoom, Bounds = new Rectangle(12, 12, 48, 48) });
            Controls.Add(new Label { Text = title, Font = new Font(Font, FontStyle.Bold), Bounds = new Rectangle(72, 12, 316, 20) });
            Controls.Add(new Label { Text = content, Bounds = new Rectangle(72, 36, 316, 60) });
            var ok = new Button { Text = okText, DialogResult = DialogResult.OK, Bounds = new Rectangle(232, 110, 75, 25), Visible = !string.IsNullOrEmpty(okText) };
            var cancel = new Button { Text = cancelText, DialogResult = DialogResult.Cancel, Bounds = new Rectangle(313, 110, 75, 25), Visible = !string.IsNullOrEmpty(cancelText) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
