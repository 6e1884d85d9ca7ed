using System.Drawing;
using System.Windows.Forms;

namespace MiraiPlugin.RentaZo.MiraiCotohaTranslatorPlugin
{
    /// <summary>
    /// The plug-in's message box: a caption, the message and an OK button; the kind ("Error", "Information", ...) picks
    /// the icon.
    /// </summary>
    public class CustomMessageBox : Form
    {
        public CustomMessageBox(string kind, string caption, string message)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var icon = new PictureBox { Image = (kind == "Error" ? SystemIcons.Error : SystemIcons.Information).ToBitmap(), Size = new Size(32, 32), Location = new Point(12, 12) };
            var label = new Label { Text = message, AutoSize = true, MaximumSize = new Size(400, 0), Location = new Point(56, 12) };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(56, label.PreferredHeight + 24) };
            Controls.AddRange(new Control[] { icon, label, ok });
            AcceptButton = ok;
        }
    }
}
