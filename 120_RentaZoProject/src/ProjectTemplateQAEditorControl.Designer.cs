namespace RentaZo.Project
{
    partial class ProjectTemplateQAEditorControl
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Integration.ElementHost ehResources;
        private System.Windows.Forms.Label lblLanguageWarning;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.ehResources = new System.Windows.Forms.Integration.ElementHost();
            this.lblLanguageWarning = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ehResources
            // 
            this.ehResources.BackColor = System.Drawing.SystemColors.Window;
            this.ehResources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehResources.Location = new System.Drawing.Point(0, 0);
            this.ehResources.Name = "ehResources";
            this.ehResources.Size = new System.Drawing.Size(550, 320);
            this.ehResources.TabIndex = 0;
            this.ehResources.Text = "elementHost1";
            this.ehResources.Child = null;
            // 
            // lblLanguageWarning
            // 
            this.lblLanguageWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLanguageWarning.Location = new System.Drawing.Point(0, 0);
            this.lblLanguageWarning.Name = "lblLanguageWarning";
            this.lblLanguageWarning.Size = new System.Drawing.Size(550, 100);
            this.lblLanguageWarning.TabIndex = 2;
            this.lblLanguageWarning.Text = "You have to specify the project's target languages if you wish to assign QA settings.";
            // 
            // ProjectTemplateQAEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblLanguageWarning);
            this.Controls.Add(this.ehResources);
            this.Name = "ProjectTemplateQAEditorControl";
            this.Size = new System.Drawing.Size(550, 320);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
