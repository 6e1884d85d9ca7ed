/*
 * Asks for a new project name and accepts it only when OK passes the validation in the FormClosing
 * handler. Keystrokes in the text box are filtered in two steps through FilenameFilter. On OK the
 * name is trimmed and checked for an existing project, either among the local project folders and
 * archived projects or on the server given by ServerUrl. It is then checked for empty text,
 * invalid characters and reserved names. Any failure shows a warning and cancels the close, so the
 * caller reads ProjectName only after a successful OK.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using System.IO;
using RentaZo.Project.LogicAndData;
using RentaZo.Common;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.Dialogs
{
    /// <summary>
    /// A dialog that allows the user to rename a local project.
    /// </summary>
    public class RenameProjectDialog : Form
    {
        /// <summary>
        /// Holds the KeyDown result so the KeyPress that follows can use it. The two handlers must
        /// run in that order for each keystroke.
        /// </summary>
        private bool allowKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameProjectDialog"/> class.
        /// </summary>
        public RenameProjectDialog()
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // Enter and Escape map to buttons whose DialogResult values close the form, so Enter
            // also goes through the OK validation.
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
        }

        /// <summary>
        /// Gets or sets the initial name for the project and the selected name after the dialog
        /// closes.
        /// </summary>
        /// <value>The name of the project.</value>
        public string ProjectName
        {
            // Backed directly by the text box, so the trimming done on close is what the caller
            // reads back.
            get { return this.tbProjectName.Text; }
            set { this.tbProjectName.Text = value; }
        }

        /// <summary>
        /// Selects the duplicate check: true checks local folders and archives; false asks the
        /// server at ServerUrl.
        /// </summary>
        public bool IsLocal { get; set; }

        public string ServerUrl { get; set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Selecting the initial name means the first typed character replaces it.
            this.tbProjectName.SelectAll();
        }

        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            // Only OK is validated. Setting e.Cancel keeps the dialog open so the user can correct
            // the name. The name is trimmed before the duplicate check, so it sees the trimmed
            // text.
            if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                this.ProjectName = this.ProjectName.Trim();
                try
                {
                    // Because the existence check runs first, a name with invalid characters is
                    // still looked up before validateProjectName rejects it.
                    if (!this.validateProjectExistsWithName())
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (!this.validateProjectName())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                catch (PathTooLongException)
                {
                    // A too-long path raised by either check gets its own warning and keeps the
                    // dialog open.
                    string Caption = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.PathTooLong.Caption");
                    string Message = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.PathTooLong.Message");
                    MessageBox.Show(this, Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                }
            }
        }

        private void tbProjectName_KeyDown(object sender, KeyEventArgs e)
        {
            this.allowKey = FilenameFilter.OnKeyDown(e);
        }

        private void tbProjectName_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.allowKey = FilenameFilter.OnKeyPress(this.allowKey, e);
        }

        private bool validateProjectExistsWithName()
        {
            // An empty local name skips this check and is rejected later by validateProjectName.
            if (this.IsLocal)
            {
                // A duplicate means an existing folder under ProjectsPath or an archived project
                // whose name matches ignoring case. For example, typing "Alpha" conflicts with an
                // archived project named "ALPHA".
                if (this.tbProjectName.Text != ""
                    && (Directory.Exists(Path.Combine(UserApplicationData.Instance.ProjectsPath, this.tbProjectName.Text))
                    || (from p in ArchiveProjectController.Instance.ArchivedProjects
                        where string.Equals(p.Name, this.tbProjectName.Text, StringComparison.InvariantCultureIgnoreCase)
                        select p).Any()))
                {
                    string Caption = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.ProjectAlreadyExists.Caption");
                    string Messages = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.ProjectAlreadyExists.Text");
                    MessageBox.Show(this.ParentForm, String.Format(Messages, tbProjectName.Text), Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tbProjectName.Focus();
                    return false;
                }
            }
            else
            {
                // The server is asked without prompting the user, and it receives the trimmed
                // text, including an empty name.
                var serverProjectManager = RemotingObjectFactory.GetServerProjectManager(this.ServerUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.NeverPromptUser);
                if (serverProjectManager.CheckIfProjectExistsWithName(this.tbProjectName.Text))
                {
                    string Caption = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.ProjectAlreadyExists.Caption");
                    string Messages = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.ProjectAlreadyExists.Text");
                    MessageBox.Show(this, String.Format(Messages, tbProjectName.Text), Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            return true;
        }

        private bool validateProjectName()
        {
            // Clears surrounding spaces before the test, so a name of only spaces counts as empty.
            this.ProjectName = this.ProjectName.Trim();

            // Empty names and names that TextTools reports as containing invalid characters or
            // reserved names are rejected.
            if (this.ProjectName == ""
                || TextTools.HasInvalidCharsOrReservedNames(this.ProjectName))
            {
                MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Project.InvalidName"),
                    RentaZoResourceManager.Instance.GetString("Project.InvalidName.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.tbProjectName.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires both key handlers to the name box and the closing handler to the form. The OK and
        /// Cancel DialogResult values set here are what onFormClosing inspects.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbProjectName = new System.Windows.Forms.TextBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // tbProjectName
            //
            this.tbProjectName.Location = new System.Drawing.Point(105, 32);
            this.tbProjectName.Name = "tbProjectName";
            this.tbProjectName.Size = new System.Drawing.Size(265, 20);
            this.tbProjectName.TabIndex = 1;
            this.tbProjectName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbProjectName_KeyDown);
            this.tbProjectName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbProjectName_KeyPress);
            //
            // lblInfo
            //
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(6, 9);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(250, 13);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "Please enter the new name for the selected project.";
            //
            // btnCancel
            //
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(295, 62);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // btnOk
            //
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(215, 62);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            //
            // label1
            //
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(6, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 20);
            this.label1.TabIndex = 4;
            this.label1.Text = "Name";
            //
            // RenameProjectDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(379, 94);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.tbProjectName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameProjectDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rename project";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox tbProjectName;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Label label1;
    }
}
