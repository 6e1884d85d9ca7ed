using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project.ServerProject
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, CreateProjectReportClientJob.) The options of
    /// the server project report: whether it lists each project's import information, and whether major
    /// versions of a document get lines of their own.
    /// </summary>
    public class CreateProjectReportForm : Form
    {
        private readonly CheckBox cbIncludeImportInfo;
        private readonly CheckBox cbSeparateLinesForMajorVersions;

        public CreateProjectReportForm()
        {
            Text = RentaZoResourceManager.Instance.GetString("CreateProjectReportForm.Text");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 120);

            cbIncludeImportInfo = new CheckBox { AutoSize = true, Location = new Point(12, 12),
                Text = RentaZoResourceManager.Instance.GetString("CreateProjectReportForm.IncludeImportInfo") };
            cbSeparateLinesForMajorVersions = new CheckBox { AutoSize = true, Location = new Point(12, 40),
                Text = RentaZoResourceManager.Instance.GetString("CreateProjectReportForm.SeparateLinesForMajorVersions") };
            Button btnOK = new Button { Location = new Point(192, 84), DialogResult = DialogResult.OK,
                Text = RentaZoResourceManager.Instance.GetString("Common.OK") };
            Button btnCancel = new Button { Location = new Point(273, 84), DialogResult = DialogResult.Cancel,
                Text = RentaZoResourceManager.Instance.GetString("Common.Cancel") };

            Controls.AddRange(new Control[] { cbIncludeImportInfo, cbSeparateLinesForMajorVersions, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public bool IncludeImportInfo
        {
            get { return cbIncludeImportInfo.Checked; }
        }

        public bool SeparateLinesForMajorVersions
        {
            get { return cbSeparateLinesForMajorVersions.Checked; }
        }
    }
}
