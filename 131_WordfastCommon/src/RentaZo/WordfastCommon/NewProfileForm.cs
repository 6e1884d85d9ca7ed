using System;
using System.Windows.Forms;

namespace RentaZo.WordfastCommon
{
    /// <summary>
    /// Asks for the name of a new profile (written from its caller, WordfastOptionsForm).
    /// </summary>
    public class NewProfileForm : Form
    {
        private readonly TextBox tbName = new TextBox { Left = 12, Top = 12, Width = 260 };

        public NewProfileForm()
        {
            var btnOK = new Button { Text = LocalizationHelper.Instance.GetResourceString(LocalizationHelper.OkButtonText), DialogResult = DialogResult.OK, Left = 116, Top = 44 };
            var btnCancel = new Button { Text = LocalizationHelper.Instance.GetResourceString(LocalizationHelper.CancelButtonText), DialogResult = DialogResult.Cancel, Left = 197, Top = 44 };
            this.Text = LocalizationHelper.Instance.GetResourceString(LocalizationHelper.ProfileLabelText);
            this.ClientSize = new System.Drawing.Size(284, 79);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = this.MinimizeBox = false;
            this.Controls.AddRange(new Control[] { this.tbName, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.tbName.TextChanged += (s, e) => btnOK.Enabled = this.ProfileName.Length > 0;
            btnOK.Enabled = false;
        }

        public string ProfileName
        {
            get { return this.tbName.Text.Trim(); }
        }
    }
}
