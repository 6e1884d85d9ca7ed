namespace RentaZo.Project
{
    partial class ProjectTemplateProjectSettingsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected RentaZo.Controls.HorizontalCategorySelector catsSelector;
        protected System.Windows.Forms.Panel panelSettingsContent;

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
            this.catsSelector = new RentaZo.Controls.HorizontalCategorySelector();
            this.panelSettingsContent = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // catsSelector
            // 
            this.catsSelector.BackColor = System.Drawing.Color.FromArgb(223, 228, 240);
            this.catsSelector.DescriptionFontSize = 9.75F;
            this.catsSelector.IconNamePrefix = "Cats";
            this.catsSelector.Location = new System.Drawing.Point(4, 4);
            this.catsSelector.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.catsSelector.MaximumSize = new System.Drawing.Size(10000, 58);
            this.catsSelector.Name = "catsSelector";
            this.catsSelector.Size = new System.Drawing.Size(632, 58);
            this.catsSelector.TabIndex = 3;
            this.catsSelector.TextHintColor = System.Drawing.SystemColors.ControlDarkDark;
            // 
            // panelSettingsContent
            // 
            this.panelSettingsContent.Location = new System.Drawing.Point(8, 78);
            this.panelSettingsContent.Name = "panelSettingsContent";
            this.panelSettingsContent.Size = new System.Drawing.Size(624, 390);
            this.panelSettingsContent.TabIndex = 4;
            // 
            // ProjectTemplateProjectSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelSettingsContent);
            this.Controls.Add(this.catsSelector);
            this.Name = "ProjectTemplateLightResEditorControl";
            this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
