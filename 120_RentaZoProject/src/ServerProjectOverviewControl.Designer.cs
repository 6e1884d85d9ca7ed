namespace RentaZo.Project
{
    partial class ServerProjectOverviewControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.ehOverview = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // ehOverview
            // 
            this.ehOverview.BackColor = System.Drawing.Color.Transparent;
            this.ehOverview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehOverview.Location = new System.Drawing.Point(0, 0);
            this.ehOverview.Name = "ehOverview";
            this.ehOverview.Size = new System.Drawing.Size(806, 469);
            this.ehOverview.TabIndex = 0;
            this.ehOverview.Text = "elementHost1";
            this.ehOverview.Child = null;
            // 
            // ServerProjectOverviewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ehOverview);
            this.Name = "ServerProjectOverviewControl2";
            this.Size = new System.Drawing.Size(806, 469);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Integration.ElementHost ehOverview;
    }
}
