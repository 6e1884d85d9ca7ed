using System;
using System.IO;
using System.Windows.Forms;

namespace RentaZo.Project
{
    /// <summary>Written from its callers (no part holds it): asks for the file the custom code test runs on; OK only with an existing file.</summary>
    public class RunCustomCodeTestFileSelectorForm : Form
    {
        private readonly TextBox tbFilePath;
        private readonly Button btnOK;

        public string TestFilePath
        {
            get { return tbFilePath.Text.Trim(); }
        }

        public RunCustomCodeTestFileSelectorForm()
        {
            Text = "Custom code test";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(480, 90);

            var lblFile = new Label { Text = "Test file:", AutoSize = true, Location = new System.Drawing.Point(12, 15) };
            tbFilePath = new TextBox { Location = new System.Drawing.Point(80, 12), Width = 300 };
            var btnBrowse = new Button { Text = "...", Location = new System.Drawing.Point(390, 10), Width = 78 };
            btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(300, 55), Enabled = false };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(390, 55), Width = 78 };

            tbFilePath.TextChanged += (s, e) => btnOK.Enabled = File.Exists(TestFilePath);
            btnBrowse.Click += onBrowseClick;

            Controls.AddRange(new Control[] { lblFile, tbFilePath, btnBrowse, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void onBrowseClick(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { CheckFileExists = true, Multiselect = false })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    tbFilePath.Text = dialog.FileName;
            }
        }
    }
}
