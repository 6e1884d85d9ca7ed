namespace RentaZo.Project
{
    partial class NewsFeedControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pbUp;
        private System.Windows.Forms.PictureBox pbDown;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Panel pnlHost;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewsFeedControl));
            this.pbUp = new System.Windows.Forms.PictureBox();
            this.pbDown = new System.Windows.Forms.PictureBox();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.pnlHost = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pbUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDown)).BeginInit();
            this.SuspendLayout();
            // 
            // pbUp
            // 
            this.pbUp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbUp.Location = new System.Drawing.Point(0, 0);
            this.pbUp.Margin = new System.Windows.Forms.Padding(0);
            this.pbUp.Name = "pbUp";
            this.pbUp.Size = new System.Drawing.Size(180, 14);
            this.pbUp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbUp.TabIndex = 0;
            this.pbUp.TabStop = false;
            this.pbUp.MouseLeave += new System.EventHandler(this.pb_MouseLeave);
            this.pbUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb_MouseDown);
            this.pbUp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pb_MouseUp);
            this.pbUp.MouseEnter += new System.EventHandler(this.pb_MouseEnter);
            // 
            // pbDown
            // 
            this.pbDown.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbDown.Location = new System.Drawing.Point(0, 426);
            this.pbDown.Margin = new System.Windows.Forms.Padding(0);
            this.pbDown.Name = "pbDown";
            this.pbDown.Size = new System.Drawing.Size(180, 14);
            this.pbDown.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbDown.TabIndex = 1;
            this.pbDown.TabStop = false;
            this.pbDown.MouseLeave += new System.EventHandler(this.pb_MouseLeave);
            this.pbDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb_MouseDown);
            this.pbDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pb_MouseUp);
            this.pbDown.MouseEnter += new System.EventHandler(this.pb_MouseEnter);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "down.bmp");
            this.imageList.Images.SetKeyName(1, "down-hover.bmp");
            this.imageList.Images.SetKeyName(2, "down-pressed.bmp");
            this.imageList.Images.SetKeyName(3, "up.bmp");
            this.imageList.Images.SetKeyName(4, "up-hover.bmp");
            this.imageList.Images.SetKeyName(5, "up-pressed.bmp");
            // 
            // pnlHost
            // 
            this.pnlHost.BackColor = System.Drawing.SystemColors.Control;
            this.pnlHost.Location = new System.Drawing.Point(0, 14);
            this.pnlHost.Margin = new System.Windows.Forms.Padding(0);
            this.pnlHost.Name = "pnlHost";
            this.pnlHost.Size = new System.Drawing.Size(180, 412);
            this.pnlHost.TabIndex = 2;
            // 
            // NewsFeedControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlHost);
            this.Controls.Add(this.pbDown);
            this.Controls.Add(this.pbUp);
            this.Name = "NewsFeedControl";
            this.Size = new System.Drawing.Size(180, 440);
            ((System.ComponentModel.ISupportInitialize)(this.pbUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDown)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
