namespace RentaZo.Project
{
    partial class ProjectTemplateOnlineProjectSettingsEditorControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelSettingsContent = new System.Windows.Forms.Panel();
            this.catsSelector = new RentaZo.Controls.HorizontalCategorySelector();
            this.SuspendLayout();
            // 
            // panelSettingsContent
            // 
            this.panelSettingsContent.Location = new System.Drawing.Point(8, 78);
            this.panelSettingsContent.Name = "panelSettingsContent";
            this.panelSettingsContent.Size = new System.Drawing.Size(624, 390);
            this.panelSettingsContent.TabIndex = 5;
            // 
            // catsSelector
            //
            this.catsSelector.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(228)))), ((int)(((byte)(240)))));
            this.catsSelector.DescriptionFontSize = 9.75F;
            this.catsSelector.IconNamePrefix = "Cats";
            this.catsSelector.Location = new System.Drawing.Point(4, 4);
            this.catsSelector.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.catsSelector.MaximumSize = new System.Drawing.Size(10000, 58);
            this.catsSelector.Name = "catsSelector";
            this.catsSelector.Size = new System.Drawing.Size(632, 58);
            this.catsSelector.TabIndex = 6;
            this.catsSelector.TextHintColor = System.Drawing.SystemColors.ControlDarkDark;
            // 
            // ProjectTemplateOnlineProjectSettingsEditorControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.catsSelector);
            this.Controls.Add(this.panelSettingsContent);
            this.Name = "ProjectTemplateOnlineProjectSettingsEditorControl";
            this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.Panel panelSettingsContent;
        protected RentaZo.Controls.HorizontalCategorySelector catsSelector;
    }
}
