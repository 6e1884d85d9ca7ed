using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using RentaZo.ApplicationFramework.Images;

namespace RentaZo.Controls
{
    partial class HorizontalCategorySelector
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblDescription;
        private RentaZo.Controls.GradientPanel pnlLabelBg;
        private System.Windows.Forms.ToolTip toolTip;


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlLabelBg = new RentaZo.Controls.GradientPanel();
            this.lblName = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlLabelBg.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlLabelBg
            // 
            this.pnlLabelBg.BackColor = System.Drawing.SystemColors.Control;
            this.pnlLabelBg.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.pnlLabelBg.BackStartColor = System.Drawing.Color.White;
            this.pnlLabelBg.Controls.Add(this.lblName);
            this.pnlLabelBg.Controls.Add(this.lblDescription);
            this.pnlLabelBg.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.TwoPoint;
            this.pnlLabelBg.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.pnlLabelBg.Location = new System.Drawing.Point(0, 36);
            this.pnlLabelBg.Name = "pnlLabelBg";
            this.pnlLabelBg.Size = new System.Drawing.Size(552, 20);
            this.pnlLabelBg.TabIndex = 2;
            // 
            // lblName
            // 
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblName.Location = new System.Drawing.Point(0, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(48, 20);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            // 
            // lblDescription
            // 
            this.lblDescription.AutoEllipsis = true;
            this.lblDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblDescription.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.Location = new System.Drawing.Point(48, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(232, 20);
            this.lblDescription.TabIndex = 1;
            this.lblDescription.Text = "The current category\'s description";
            // 
            // HorizontalCategorySelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlLabelBg);
            this.Name = "HorizontalCategorySelector";
            this.Size = new System.Drawing.Size(552, 56);
            this.pnlLabelBg.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
