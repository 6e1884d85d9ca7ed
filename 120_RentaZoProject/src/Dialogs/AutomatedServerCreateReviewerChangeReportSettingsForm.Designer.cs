namespace RentaZo.Project.Dialogs
{
    using System.Windows.Forms;

    public partial class AutomatedServerCreateReviewerChangeReportSettingsForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        private Button btnOK;
        private Button btnCancel;
        private Button btnHelp;
        private CheckBox chbExportReportToFile;
        private RentaZo.Controls.TwoColumnPlaceholderControl phcExportPathRule;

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
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.chbExportReportToFile = new System.Windows.Forms.CheckBox();
            this.phcExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
            this.SuspendLayout();

            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(221, 332);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;

            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(321, 332);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;

            this.btnHelp.Location = new System.Drawing.Point(421, 332);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 16;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;

            this.chbExportReportToFile.AutoSize = true;
            this.chbExportReportToFile.Location = new System.Drawing.Point(12, 12);
            this.chbExportReportToFile.Name = "chbExportReportToFile";
            this.chbExportReportToFile.Size = new System.Drawing.Size(114, 17);
            this.chbExportReportToFile.TabIndex = 21;
            this.chbExportReportToFile.Text = "Export report to file";
            this.chbExportReportToFile.UseVisualStyleBackColor = true;
            this.chbExportReportToFile.CheckedChanged += new System.EventHandler(this.chbExportReportToFile_CheckedChanged);

            this.phcExportPathRule.AllowDirectorySeparatorCharacter = true;
            this.phcExportPathRule.Enabled = false;
            this.phcExportPathRule.Location = new System.Drawing.Point(12, 29 + 12);
            this.phcExportPathRule.Name = "phcExportPathRule";
            this.phcExportPathRule.Size = new System.Drawing.Size(520 - 20, 692 - 412);
            this.phcExportPathRule.TabIndex = 22;

            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(520, 412 - 47);
            this.Controls.Add(this.chbExportReportToFile);
            this.Controls.Add(this.phcExportPathRule);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutomatedServerCreateReviewerChangeReportSettingsForm";
            this.ShowIcon = false;
            this.Text = "Export reviewer change report on server - settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutomatedServerExportReviewerChangeReportSettingsForm_FormClosing);

            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
