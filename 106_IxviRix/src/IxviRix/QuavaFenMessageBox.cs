// The options form's message window for a refused or empty password (caption, heading, text; not in the first commit):
// written from its caller in QuavaFenOptionsForm, a plain dialog with an OK button.
using System.Drawing;
using System.Windows.Forms;

namespace IxviRix
{
    public class QuavaFenMessageBox : Form
    {
        public QuavaFenMessageBox(string caption, string title, string msg)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
            var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 1, Padding = new Padding(12), Dock = DockStyle.Fill };
            layout.Controls.Add(new Label { Text = title, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
            layout.Controls.Add(new Label { Text = msg, AutoSize = true, MaximumSize = new Size(400, 0) });
            layout.Controls.Add(ok);
            Controls.Add(layout);
            AcceptButton = ok;
        }
    }
}
