namespace RentaZo.Project
{
    partial class NspSourcePackageControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox tbPackagePath;
        private System.Windows.Forms.Label lblPackagePath;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblProblem;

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
            this.tbPackagePath = new System.Windows.Forms.TextBox();
            this.lblPackagePath = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblProblem = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbPackagePath
            // 
            this.tbPackagePath.Location = new System.Drawing.Point(132, 12);
            this.tbPackagePath.Name = "tbPackagePath";
            this.tbPackagePath.ReadOnly = true;
            this.tbPackagePath.Size = new System.Drawing.Size(492, 20);
            this.tbPackagePath.TabIndex = 1;
            this.tbPackagePath.TabStop = false;
            // 
            // lblPackagePath
            // 
            this.lblPackagePath.Location = new System.Drawing.Point(4, 12);
            this.lblPackagePath.Name = "lblPackagePath";
            this.lblPackagePath.Size = new System.Drawing.Size(128, 20);
            this.lblPackagePath.TabIndex = 0;
            this.lblPackagePath.Text = "&Package path";
            this.lblPackagePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(632, 10);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(32, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblProblem
            // 
            this.lblProblem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblProblem.Location = new System.Drawing.Point(132, 40);
            this.lblProblem.Name = "lblProblem";
            this.lblProblem.Size = new System.Drawing.Size(492, 37);
            this.lblProblem.TabIndex = 3;
            this.lblProblem.Text = "Problem";
            this.lblProblem.Visible = false;
            // 
            // NspSourcePackageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblProblem);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.tbPackagePath);
            this.Controls.Add(this.lblPackagePath);
            this.Name = "NspSourcePackageControl";
            this.Size = new System.Drawing.Size(676, 296);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
