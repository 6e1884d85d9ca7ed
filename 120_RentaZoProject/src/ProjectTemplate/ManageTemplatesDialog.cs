using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project.ProjectTemplate
{
    /// <summary>
    /// The project template list of the resource console in a dialog: templates are created,
    /// edited, cloned, shared and pinned there; it opens on the templates of this computer.
    /// </summary>
    internal class ManageTemplatesDialog : Form
    {
        public ManageTemplatesDialog()
        {
            Text = RentaZoResourceManager.Instance.GetString("ManageTemplatesDialog.Text");
            Width = 900;
            Height = 600;
            StartPosition = FormStartPosition.CenterParent;
            ProjectTemplateResourceControl templates = new ProjectTemplateResourceControl { Dock = DockStyle.Fill };
            Button btnClose = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Close"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(templates);
            Controls.Add(btnClose);
            CancelButton = btnClose;
            templates.ServerURL = Defines.MyComputerUrl;
        }
    }
}
