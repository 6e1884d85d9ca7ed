// Written for this build from its one caller (SimpleDelayedProgressForm, which makes it with a
// message, shows, owns and closes it): the first commit names SimpleProgressForm but holds none.
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
    /// <summary>
    /// A small window showing a message above a running (marquee) progress bar, with no buttons.
    /// </summary>
    public class SimpleProgressForm : Form
    {
        public SimpleProgressForm(string message)
        {
            var label = new Label { Text = message, AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            var progressBar = new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Bottom, Height = 18 };
            Controls.Add(label);
            Controls.Add(progressBar);
            Text = message;
            ClientSize = new Size(320, 80);
            Padding = new Padding(8);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
