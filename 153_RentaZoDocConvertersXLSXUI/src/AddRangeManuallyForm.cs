using System;
using System.Windows.Forms;

namespace RentaZo.DocConverters.XLSX.UI
{
    /// <summary>
    /// Asks for one cell range, e.g. "Sheet1!A1:B5" (no part held the form; written from the settings control).
    /// A range typed without a sheet name gets the sample workbook's first sheet, as in the range rule editor;
    /// OK stays closed to ranges that do not match.
    /// </summary>
    public class AddRangeManuallyForm : Form
    {
        private readonly TextBox txtRange = new TextBox { Dock = DockStyle.Top };
        private readonly WorksheetInformation wsi;

        public AddRangeManuallyForm(string range, WorksheetInformation wsi)
        {
            this.wsi = wsi;
            txtRange.Text = range;
            var btnOk = new Button { Text = "OK", Dock = DockStyle.Bottom };
            var btnCancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            btnOk.Click += btnOk_Click;
            Controls.AddRange(new Control[] { btnOk, btnCancel, txtRange });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(300, 80);
        }

        internal Range DefinedRange { get; private set; }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string range = txtRange.Text.Trim();
            if (!Range.IsPerfectMach(range) && wsi != null)
                range = wsi.FirstSheetName + "!" + range;
            if (!Range.IsPerfectMach(range))
            {
                txtRange.BackColor = ControlPaint.Light(System.Drawing.Color.Red);
                return;
            }
            DefinedRange = new Range(range);
            DialogResult = DialogResult.OK;
        }
    }
}
