using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project
{
    /// <summary>
    /// Written from its caller (no part holds it): DeliverToLTJob.DeliverToLT asks with it which files go into the
    /// delivery package for the connected online project (bilingual files, exported translations, source documents)
    /// and reads the three choices after OK.
    /// </summary>
    internal class DeliverToLTDialog : Form
    {
        private readonly CheckBox chkBilingual = new CheckBox { AutoSize = true, Checked = true };
        private readonly CheckBox chkExportedTranslation = new CheckBox { AutoSize = true, Checked = true };
        private readonly CheckBox chkSourceDocument = new CheckBox { AutoSize = true };

        public DeliverToLTDialog(LTConnectedProjectInfo connectedProject)
        {
            Text = string.Format(RentaZoResourceManager.Instance.GetString("DeliverToLTDialog.Text"), connectedProject?.ProjectName);
            Width = 380;
            Height = 200;
            StartPosition = FormStartPosition.CenterParent;
            chkBilingual.Text = RentaZoResourceManager.Instance.GetString("DeliverToLTDialog.Bilingual");
            chkExportedTranslation.Text = RentaZoResourceManager.Instance.GetString("DeliverToLTDialog.ExportedTranslation");
            chkSourceDocument.Text = RentaZoResourceManager.Instance.GetString("DeliverToLTDialog.SourceDocument");
            FlowLayoutPanel choices = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            choices.Controls.Add(chkBilingual);
            choices.Controls.Add(chkExportedTranslation);
            choices.Controls.Add(chkSourceDocument);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button btnCancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.OK"), DialogResult = DialogResult.OK };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(choices);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public bool BilingualSelected { get { return chkBilingual.Checked; } }

        public bool ExportedTranslationSelected { get { return chkExportedTranslation.Checked; } }

        public bool SourceDocumentSelected { get { return chkSourceDocument.Checked; } }
    }
}
