/*
 * Asks the user what to do about an archived project that cannot be found. Each link or the Cancel
 * button stores a command in Result, and choosing a folder also stores it in Path, before closing
 * the form. The caller reads Result, Path and DoForAll once the dialog has closed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.Dialogs.ArchiveProject
{
    public partial class ProjectNotFoundForm : Form
    {
        public enum ProjectNotFoundCommand
        {
            NewFolder,
            Skip,
            Remove,
            Cancel
        }

        /// <summary>
        /// Set only when a folder is picked in the folder dialog; otherwise it keeps its default of
        /// null.
        /// </summary>
        public string Path { get; private set; }
        public bool DoForAll { get; private set; }
        public ProjectNotFoundCommand Result { get; private set; }

        public ProjectNotFoundForm()
        {
            InitializeComponent();

            // Cancel is the default so that closing the window from the title bar, which runs no
            // handler here, still reports Cancel.
            Result = ProjectNotFoundCommand.Cancel;
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public ProjectNotFoundForm(string projectName)
            : this()
        {
            // The project name is passed to string.Format with the localized message text, so that
            // resource text decides where the name appears.
            this.lblMessage.Text = string.Format(RentaZoResourceManager.Instance.GetString("ProjectNotFoundForm.Message"), projectName);
        }

        private void lnkChoose_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (Utils.Gui.CommonControls.OpenFolderDialog dlg = new Utils.Gui.CommonControls.OpenFolderDialog())
            {
                dlg.InitialFolder = UserApplicationData.Instance.ArchivedProjectsPath;
                // If the folder dialog is dismissed, this form stays open and Result and Path stay
                // unchanged.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    Path = dlg.SelectedPath;
                    Result = ProjectNotFoundCommand.NewFolder;
                    Close();
                }
            }
        }

        private void lnkSkip_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Result = ProjectNotFoundCommand.Skip;
            Close();
        }

        private void lnkRemove_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Result = ProjectNotFoundCommand.Remove;
            Close();
        }

        private void cbDoForAll_CheckedChanged(object sender, EventArgs e)
        {
            // While this is checked, the folder link is disabled, so only Skip, Remove or Cancel
            // can be chosen; unchecking enables the link again.
            DoForAll = cbDoForAll.Checked;
            this.lnkChoose.Enabled = !cbDoForAll.Checked;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Result = ProjectNotFoundCommand.Cancel;
            Close();
        }
    }
}
