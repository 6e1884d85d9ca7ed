namespace RentaZo.Controls
{
    partial class DashboardBoxControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DashboardBoxControl));
            this.pnlHead = new System.Windows.Forms.Panel();
            this.cbHeader = new System.Windows.Forms.CheckBox();
            this.lblHeader = new System.Windows.Forms.Label();
            this.pbHeadLeft = new System.Windows.Forms.PictureBox();
            this.pbHeadRight = new System.Windows.Forms.PictureBox();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.pnlHead.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeadLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeadRight)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlHead
            // 
            this.pnlHead.BackColor = System.Drawing.Color.FromArgb(222, 227, 239);
            this.pnlHead.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlHead.BackgroundImage")));
            this.pnlHead.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Tile;
            this.pnlHead.Controls.Add(this.cbHeader);
            this.pnlHead.Controls.Add(this.lblHeader);
            this.pnlHead.Controls.Add(this.pbHeadLeft);
            this.pnlHead.Controls.Add(this.pbHeadRight);
            this.pnlHead.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHead.Location = new System.Drawing.Point(0, 0);
            this.pnlHead.Name = "pnlHead";
            this.pnlHead.Size = new System.Drawing.Size(500, 24);
            this.pnlHead.TabIndex = 0;
            // 
            // cbHeader
            // 
            this.cbHeader.Location = new System.Drawing.Point(260, 4);
            this.cbHeader.Name = "cbHeader";
            this.cbHeader.Size = new System.Drawing.Size(220, 16);
            this.cbHeader.TabIndex = 3;
            this.cbHeader.UseVisualStyleBackColor = true;
            this.cbHeader.Visible = false;
            // 
            // lblHeader
            // 
            this.lblHeader.BackColor = System.Drawing.Color.FromArgb(255, 128, 128);
            this.lblHeader.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(16, 3);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(224, 16);
            this.lblHeader.TabIndex = 2;
            // 
            // pbHeadLeft
            // 
            this.pbHeadLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbHeadLeft.Image = ((System.Drawing.Image)(resources.GetObject("pbHeadLeft.Image")));
            this.pbHeadLeft.Location = new System.Drawing.Point(0, 0);
            this.pbHeadLeft.MaximumSize = new System.Drawing.Size(6, 24);
            this.pbHeadLeft.MinimumSize = new System.Drawing.Size(6, 24);
            this.pbHeadLeft.Name = "pbHeadLeft";
            this.pbHeadLeft.Size = new System.Drawing.Size(6, 24);
            this.pbHeadLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbHeadLeft.TabIndex = 1;
            this.pbHeadLeft.TabStop = false;
            // 
            // pbHeadRight
            // 
            this.pbHeadRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pbHeadRight.Image = ((System.Drawing.Image)(resources.GetObject("pbHeadRight.Image")));
            this.pbHeadRight.Location = new System.Drawing.Point(488, 0);
            this.pbHeadRight.MaximumSize = new System.Drawing.Size(12, 24);
            this.pbHeadRight.MinimumSize = new System.Drawing.Size(12, 24);
            this.pbHeadRight.Name = "pbHeadRight";
            this.pbHeadRight.Size = new System.Drawing.Size(12, 24);
            this.pbHeadRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbHeadRight.TabIndex = 0;
            this.pbHeadRight.TabStop = false;
            // 
            // pnlContent
            // 
            this.pnlContent.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.pnlContent.Location = new System.Drawing.Point(4, 28);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Padding = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.pnlContent.Size = new System.Drawing.Size(492, 220);
            this.pnlContent.TabIndex = 1;
            // 
            // DashboardBoxControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlHead);
            this.Name = "DashboardBoxControl";
            this.Size = new System.Drawing.Size(500, 252);
            this.pnlHead.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbHeadLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeadRight)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlHead;
        private System.Windows.Forms.PictureBox pbHeadLeft;
        private System.Windows.Forms.PictureBox pbHeadRight;
        private System.Windows.Forms.Panel pnlContent;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.CheckBox cbHeader;
    }
}
