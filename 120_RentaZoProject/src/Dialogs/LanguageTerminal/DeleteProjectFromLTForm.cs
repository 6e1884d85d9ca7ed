/*
 * Shows a fixed-size dialog whose three buttons each close it with a distinct DialogResult: No
 * keeps the disconnected project on Language Terminal, Yes deletes it, and Cancel (also Escape)
 * aborts the disconnect, so callers branch on ShowDialog's return value.
 */
using RentaZo.Utils.Gui;
using Bridarix.Utils.GUI;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    public class DeleteProjectFromLTForm : Form
    {
        private IContainer components;
        private Label lblDisconnectProjectFromLT;
        private Button btnKeepLTProject;
        private Button btnDeleteLTProject;
        private Button btnCancel;

        public DeleteProjectFromLTForm()
        {
            this.InitializeComponent();
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblDisconnectProjectFromLT = new Label();
            this.btnKeepLTProject = new Button();
            this.btnDeleteLTProject = new Button();
            this.btnCancel = new Button();
            base.SuspendLayout();
            this.lblDisconnectProjectFromLT.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.lblDisconnectProjectFromLT.AutoSize = true;
            this.lblDisconnectProjectFromLT.Location = new Point(12, 12);
            this.lblDisconnectProjectFromLT.MaximumSize = new Size(440, 0);
            this.lblDisconnectProjectFromLT.Name = "lblDisconnectProjectFromLT";
            this.lblDisconnectProjectFromLT.Size = new Size(436, 26);
            this.lblDisconnectProjectFromLT.TabIndex = 0;
            this.lblDisconnectProjectFromLT.Text = "Do you want to keep the disconnected project on Language Terminal? (You will be able to modify it, but it will no longer be synchronized with rentaZo.)";
            this.btnKeepLTProject.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.btnKeepLTProject.DialogResult = DialogResult.No;
            this.btnKeepLTProject.Location = new Point(12, 69);
            this.btnKeepLTProject.Name = "btnKeepLTProject";
            this.btnKeepLTProject.Size = new Size(140, 40);
            this.btnKeepLTProject.TabIndex = 1;
            this.btnKeepLTProject.Text = "Keep the project on Language Terminal";
            this.btnKeepLTProject.UseVisualStyleBackColor = true;
            this.btnDeleteLTProject.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.btnDeleteLTProject.DialogResult = DialogResult.Yes;
            this.btnDeleteLTProject.Location = new Point(158, 69);
            this.btnDeleteLTProject.Name = "btnDeleteLTProject";
            this.btnDeleteLTProject.Size = new Size(140, 40);
            this.btnDeleteLTProject.TabIndex = 2;
            this.btnDeleteLTProject.Text = "Delete the project on Language Terminal";
            this.btnDeleteLTProject.UseVisualStyleBackColor = true;
            this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(304, 69);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(140, 40);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel disconnect";
            this.btnCancel.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(454, 121);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnDeleteLTProject);
            base.Controls.Add(this.btnKeepLTProject);
            base.Controls.Add(this.lblDisconnectProjectFromLT);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Name = "DeleteProjectFromLTForm";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Disconnect project from Language Terminal";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
