using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Project.Dialogs.ConcordanceUI
{
    public partial class ConcordanceRowMetaControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblSourceNameVal;
        private System.Windows.Forms.Panel pnlHitTypeIcon;
        private System.Windows.Forms.Label lblModified;
        private System.Windows.Forms.Label lblModifiedVal;
        private System.Windows.Forms.Label lblDocVal;
        private System.Windows.Forms.Label lblDoc;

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
            this.lblSourceNameVal = new System.Windows.Forms.Label();
            this.pnlHitTypeIcon = new System.Windows.Forms.Panel();
            this.lblModified = new System.Windows.Forms.Label();
            this.lblModifiedVal = new System.Windows.Forms.Label();
            this.lblDocVal = new System.Windows.Forms.Label();
            this.lblDoc = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblSourceNameVal
            // 
            this.lblSourceNameVal.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblSourceNameVal.AutoEllipsis = true;
            this.lblSourceNameVal.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblSourceNameVal.Location = new Point(24, 0);
            this.lblSourceNameVal.Name = "lblSourceNameVal";
            this.lblSourceNameVal.Size = new Size(364, 20);
            this.lblSourceNameVal.TabIndex = 0;
            this.lblSourceNameVal.Text = "My translation memory";
            this.lblSourceNameVal.TextAlign = ContentAlignment.MiddleLeft;
            this.lblSourceNameVal.UseMnemonic = false;
            // 
            // pnlHitTypeIcon
            // 
            this.pnlHitTypeIcon.BackgroundImageLayout = ImageLayout.Center;
            this.pnlHitTypeIcon.Location = new Point(0, 0);
            this.pnlHitTypeIcon.Name = "pnlHitTypeIcon";
            this.pnlHitTypeIcon.Size = new Size(20, 20);
            this.pnlHitTypeIcon.TabIndex = 1;
            // 
            // lblModified
            // 
            this.lblModified.AutoEllipsis = true;
            this.lblModified.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblModified.Location = new Point(0, 20);
            this.lblModified.Name = "lblModified";
            this.lblModified.Size = new Size(80, 16);
            this.lblModified.TabIndex = 2;
            this.lblModified.Text = "Modified";
            this.lblModified.UseMnemonic = false;
            // 
            // lblModifiedVal
            // 
            this.lblModifiedVal.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblModifiedVal.AutoEllipsis = true;
            this.lblModifiedVal.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblModifiedVal.Location = new Point(96, 20);
            this.lblModifiedVal.Name = "lblModifiedVal";
            this.lblModifiedVal.Size = new Size(292, 16);
            this.lblModifiedVal.TabIndex = 3;
            this.lblModifiedVal.Text = "2012/06/27 17:55 (jdoe)";
            this.lblModifiedVal.UseMnemonic = false;
            // 
            // lblDocVal
            // 
            this.lblDocVal.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblDocVal.AutoEllipsis = true;
            this.lblDocVal.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDocVal.Location = new Point(96, 36);
            this.lblDocVal.Name = "lblDocVal";
            this.lblDocVal.Size = new Size(292, 16);
            this.lblDocVal.TabIndex = 5;
            this.lblDocVal.Text = "rentaZo User Guide for beginners";
            this.lblDocVal.UseMnemonic = false;
            // 
            // lblDoc
            // 
            this.lblDoc.AutoEllipsis = true;
            this.lblDoc.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblDoc.Location = new Point(0, 36);
            this.lblDoc.Name = "lblDoc";
            this.lblDoc.Size = new Size(80, 16);
            this.lblDoc.TabIndex = 4;
            this.lblDoc.Text = "Doc";
            this.lblDoc.UseMnemonic = false;
            // 
            // ConcordanceRowMetaControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblDocVal);
            this.Controls.Add(this.lblDoc);
            this.Controls.Add(this.lblModifiedVal);
            this.Controls.Add(this.lblModified);
            this.Controls.Add(this.pnlHitTypeIcon);
            this.Controls.Add(this.lblSourceNameVal);
            this.Name = "ConcordanceRowMetaControl";
            this.Size = new Size(388, 56);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
