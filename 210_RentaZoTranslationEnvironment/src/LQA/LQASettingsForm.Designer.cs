namespace RentaZo.TranslationEnvironment.LQA
{
    partial class LQASettingsForm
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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.lqaResourceEditorControl = new LQAResourceEditorControl();
            this.SuspendLayout();
            // 
            // lqaResourceEditorControl
            // 
            this.lqaResourceEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lqaResourceEditorControl.AutoSize = true;
            this.lqaResourceEditorControl.Location = new System.Drawing.Point(4, 4);
            this.lqaResourceEditorControl.Margin = new System.Windows.Forms.Padding(0);
            this.lqaResourceEditorControl.Name = "lqaResourceEditorControl";
            this.lqaResourceEditorControl.Size = new System.Drawing.Size(704, 509);
            this.lqaResourceEditorControl.TabIndex = 7;
            // 
            // LQASettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(711, 549);
            this.Controls.Add(this.lqaResourceEditorControl);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(727, 587);
            this.Name = "LQASettingsForm";
            this.Text = "LQASettingsForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LQASettingsForm_FormClosing);
            this.Controls.SetChildIndex(this.lqaResourceEditorControl, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private LQAResourceEditorControl lqaResourceEditorControl;
    }
}
