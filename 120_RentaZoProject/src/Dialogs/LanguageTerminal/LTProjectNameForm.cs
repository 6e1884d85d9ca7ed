using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, LTTrackingProjectCreator,
    /// LanguageTerminalProjectManager and LTProjectCreateHandler.)
    /// Asks for another project name when the online service already holds a project of the given name.
    /// OK is allowed only for a name that differs from the refused one and can name a folder; with
    /// checkFolder the name may not be that of a folder already beside projectDirectory (the callers
    /// make the project's folder there under the new name).
    /// </summary>
    public class LTProjectNameForm : Form
    {
        private readonly string refusedName;
        private readonly string projectsDirectory;
        private readonly bool checkFolder;
        private readonly TextBox txtName;
        private readonly Button btnOK;

        public LTProjectNameForm(string projectName, string projectDirectory, bool checkFolder)
        {
            this.refusedName = projectName;
            this.projectsDirectory = string.IsNullOrEmpty(projectDirectory) ? null : Path.GetDirectoryName(projectDirectory);
            this.checkFolder = checkFolder;

            Text = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.LTProjectNameForm.Text");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 110);

            Label lblMessage = new Label { Location = new Point(12, 12), Size = new Size(336, 28),
                Text = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.LTProjectNameForm.Message") };
            txtName = new TextBox { Location = new Point(12, 44), Width = 336, Text = projectName };
            txtName.TextChanged += (s, e) => btnOK.Enabled = isAllowed();

            btnOK = new Button { Location = new Point(192, 76), DialogResult = DialogResult.OK, Enabled = false,
                Text = RentaZoResourceManager.Instance.GetString("Common.OK") };
            Button btnCancel = new Button { Location = new Point(273, 76), DialogResult = DialogResult.Cancel,
                Text = RentaZoResourceManager.Instance.GetString("Common.Cancel") };

            Controls.AddRange(new Control[] { lblMessage, txtName, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// The new name, trimmed.
        /// </summary>
        public string ProjectName
        {
            get { return txtName.Text.Trim(); }
        }

        private bool isAllowed()
        {
            string name = ProjectName;
            if (name.Length == 0 || string.Equals(name, refusedName, StringComparison.OrdinalIgnoreCase)
                || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return false;
            return !checkFolder || projectsDirectory == null || !Directory.Exists(Path.Combine(projectsDirectory, name));
        }
    }
}
