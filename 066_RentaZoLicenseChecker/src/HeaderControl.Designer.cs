using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.LicenseChecker
{
    partial class HeaderControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderControl));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.pbSetupImage = new System.Windows.Forms.PictureBox();
            this.pbWarning = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSetupImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 55F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel.Controls.Add(this.pbSetupImage, 2, 0);
            this.tableLayoutPanel.Controls.Add(this.pbWarning, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.lblTitle, 1, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(640, 80);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // pbSetupImage
            // 
            this.pbSetupImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbSetupImage.Image = ((System.Drawing.Image)(resources.GetObject("pbSetupImage.Image")));
            this.pbSetupImage.Location = new System.Drawing.Point(563, 3);
            this.pbSetupImage.Name = "pbSetupImage";
            this.pbSetupImage.Size = new System.Drawing.Size(74, 74);
            this.pbSetupImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbSetupImage.TabIndex = 0;
            this.pbSetupImage.TabStop = false;
            // 
            // pbWarning
            // 
            this.pbWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbWarning.Image = ((System.Drawing.Image)(resources.GetObject("pbWarning.Image")));
            this.pbWarning.Location = new System.Drawing.Point(10, 3);
            this.pbWarning.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.pbWarning.Name = "pbWarning";
            this.pbWarning.Size = new System.Drawing.Size(42, 74);
            this.pbWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbWarning.TabIndex = 1;
            this.pbWarning.TabStop = false;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblTitle.Location = new System.Drawing.Point(58, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(499, 80);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "Title";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HeaderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "HeaderControl";
            this.Size = new System.Drawing.Size(640, 80);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSetupImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private TableLayoutPanel tableLayoutPanel;
        private PictureBox pbSetupImage;
        private PictureBox pbWarning;
        private Label lblTitle;
    }
}
