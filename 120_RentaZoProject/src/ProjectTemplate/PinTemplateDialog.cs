using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;

namespace RentaZo.Project.ProjectTemplate
{
    /// <summary>
    /// Lists the project templates on this computer and those pinned from servers; the ones chosen
    /// are pinned to the template galleries (PinnedTemplateManager.Pin).
    /// </summary>
    internal class PinTemplateDialog : Form
    {
        private readonly ListBox lstTemplates = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, DisplayMember = "Name" };

        public PinTemplateDialog()
        {
            Text = RentaZoResourceManager.Instance.GetString("PinTemplateDialog.Text");
            Width = 420;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button btnCancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.OK"), DialogResult = DialogResult.OK };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(lstTemplates);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            IEnumerable<ResourceInfo> templates = ResourceManager.Instance.ListResources("ProjectTemplate", (ResourceFilterInfo)null)
                .Concat(ClientResourceManager.Instance.ListRemoteResources("ProjectTemplate"));
            lstTemplates.Items.AddRange(templates.ToArray());
        }

        protected override void OnClosed(System.EventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                foreach (ResourceInfo info in lstTemplates.SelectedItems)
                    PinnedTemplateManager.Instance.Pin(info.Guid, info.Name, info.RemoteInfo?.Url ?? string.Empty, info.Description);
            }
            base.OnClosed(e);
        }
    }
}
