using System.Windows.Forms;

namespace RentaZo.DeepLV2MT
{
    /// <summary>
    /// The plug-in's warning dialog: asks before a glossary is deleted (OK deletes), or tells of an invalid API key or a
    /// failed glossary import (with its reason).
    /// </summary>
    internal class DeleteWaningForm : Form
    {
        public enum DialogType
        {
            InvalidAuthKey,
            DeleteSelected,
            DeleteUnselected,
            GlossaryImportFailed,
        }

        public DeleteWaningForm(DialogType type, string message = null)
        {
            var texts = LocalizationHelper.Instance;
            bool asks = type == DialogType.DeleteSelected || type == DialogType.DeleteUnselected;
            string title, content;
            switch (type)
            {
                case DialogType.InvalidAuthKey:
                    title = texts.GetResourceString("DeleteWarningFormContent.ApiErrorTitle");
                    content = texts.GetResourceString("DeleteWarningFormContent.ApiErrorContent");
                    break;
                case DialogType.GlossaryImportFailed:
                    title = texts.GetResourceString("DeleteWarningFormContent.ErrorTitle");
                    content = message;
                    break;
                default:
                    title = texts.GetResourceString("DeleteWarningFormContent.DeleteTitle");
                    content = texts.GetResourceString(type == DialogType.DeleteSelected ? "DeleteWarningFormContent.DeleteInUse" : "DeleteWarningFormContent.NormalDelete");
                    break;
            }
            Text = texts.GetResourceString(asks ? "DeleteWarningFormWaning" : "DeleteWarningFormError");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12) };
            panel.Controls.Add(new Label { Text = title, AutoSize = true, Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) });
            panel.Controls.Add(new Label { Text = content ?? string.Empty, AutoSize = true, MaximumSize = new System.Drawing.Size(400, 0) });
            var buttons = new FlowLayoutPanel { AutoSize = true };
            var ok = new Button { Text = texts.GetResourceString("OKButtonText"), DialogResult = DialogResult.OK };
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            if (asks)
            {
                var cancel = new Button { Text = texts.GetResourceString("CancelButtonText"), DialogResult = DialogResult.Cancel };
                buttons.Controls.Add(cancel);
                CancelButton = cancel;
            }
            panel.Controls.Add(buttons);
            Controls.Add(panel);
        }
    }
}
