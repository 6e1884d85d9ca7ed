/*
 * Asks the user to confirm creating a Language Terminal project for the open project document,
 * then starts the creation asynchronously and reports the result in the read-only message box.
 * Clicking Create shows a marquee progress bar and hides Create. The callback either stores the
 * returned project info and saves the document, or shows a failure message. The shared
 * cancellation source is cancelled by Cancel or Close, which close the dialog with Cancel or OK.
 */
using System;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Controls;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    public class CreateLTProjectForm : Form
    {

        #region Private Members

        private ProjectDocument pdoc;
        private CancellationTokenSource ltCommCancellationTokenSource;

        private System.ComponentModel.IContainer components = null;
        private Button btnCancel;
        private Button btnCreate;
        private TextBox txtMessage;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button btnClose;
        private ProgressBar progressBar;

        #endregion

        #region Constructor

        public CreateLTProjectForm()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Only this constructor sets pdoc and the prompt text; the parameterless one leaves both
        /// unset.
        /// </summary>
        public CreateLTProjectForm(ProjectDocument projectDocument)
            : this()
        {
            pdoc = projectDocument;
            txtMessage.Text = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CreateLTProject");
        }

        #endregion
        #region Events

        private void btnCreate_Click(object sender, EventArgs e)
        {
            ShowProgress();

            // A new source is made on each click, so after a failed attempt the retry gets a fresh
            // token, and Cancel and Close act on the latest one.
            ltCommCancellationTokenSource = new CancellationTokenSource();

            // Returns without waiting; the outcome arrives through UpdateOnProjectCreated, where
            // null means the creation failed.
            LanguageTerminalProjectManager.CreateLTProjectAsync(pdoc, UpdateOnProjectCreated, ltCommCancellationTokenSource.Token, this);
        }

        private void UpdateOnProjectCreated(LTConnectedProjectInfo projectInfo)
        {
            if (projectInfo != null)
            {
                HideProgress(true);
                // The info is stored and the document saved before the success text appears, so
                // the connection is kept in the project file.
                pdoc.ProjectInfo.LTConnectedProjectInfo = projectInfo;
                pdoc.OnSaveDocument(pdoc.ProjectDirectory, false, false, false);
                txtMessage.Text = String.Format(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.LTProjectWasCreated"), projectInfo.ProjectName);
            }
            else
            {
                txtMessage.Text = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.LTProjectFailedToCreate");
                HideProgress(false);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (ltCommCancellationTokenSource != null)
            {
                ltCommCancellationTokenSource.Cancel();
            }

            // Escape also lands here, because btnCancel is the form's CancelButton.
            DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region Helper Methods

        private void ShowProgress()
        {
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.Visible = true;
            btnCreate.Visible = false;
        }

        /// <summary>
        /// On success only Close stays visible since the project exists; on failure Create and
        /// Cancel return so the user can retry.
        /// </summary>
        private void HideProgress(bool success)
        {
            progressBar.Visible = false;
            progressBar.Style = ProgressBarStyle.Blocks;
            if (success)
            {
                btnCancel.Visible = btnCreate.Visible = false;
                btnClose.Visible = true;
            }
            else
            {
                btnCancel.Visible = btnCreate.Visible = true;
                btnClose.Visible = false;
            }
        }


        private void btnClose_Click(object sender, EventArgs e)
        {
            if (ltCommCancellationTokenSource != null)
            {
                ltCommCancellationTokenSource.Cancel();
            }

            // Close becomes visible only after success, so OK here means the project was created.
            DialogResult = DialogResult.OK;
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnCreate = new Button();
            this.txtMessage = new TextBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btnClose = new Button();
            this.progressBar = new ProgressBar();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(107, 4);
            this.btnCancel.Margin = new Padding(2, 4, 2, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(84, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnCreate
            // 
            this.btnCreate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btnCreate.Location = new Point(195, 4);
            this.btnCreate.Margin = new Padding(2, 4, 2, 2);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new Size(84, 23);
            this.btnCreate.TabIndex = 1;
            this.btnCreate.Text = "Create";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new EventHandler(this.btnCreate_Click);
            // 
            // txtMessage
            // 
            this.txtMessage.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.txtMessage.BackColor = SystemColors.Control;
            this.txtMessage.BorderStyle = BorderStyle.None;
            this.txtMessage.Location = new Point(8, 8);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.Size = new Size(266, 92);
            this.txtMessage.TabIndex = 2;
            this.txtMessage.TabStop = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnCreate);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Dock = DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new Point(0, 116);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(281, 34);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(19, 4);
            this.btnClose.Margin = new Padding(2, 4, 2, 2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(84, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Visible = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.progressBar.Location = new Point(4, 104);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(274, 8);
            this.progressBar.TabIndex = 4;
            this.progressBar.Visible = false;
            // 
            // CreateLTProjectForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(281, 150);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.txtMessage);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateLTProjectForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Create project in Language Terminal";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
