namespace RentaZo.Project
{
    partial class ServerProjectHistoryControl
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
            this.ehHistory = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // ehHistory
            // 
            this.ehHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehHistory.Location = new System.Drawing.Point(0, 0);
            this.ehHistory.Name = "ehHistory";
            this.ehHistory.Size = new System.Drawing.Size(746, 549);
            this.ehHistory.TabIndex = 1;
            this.ehHistory.Text = "ehHistory";
            this.ehHistory.Child = null;
            // 
            // ServerProjectHistoryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ehHistory);
            this.Name = "ServerProjectHistoryControl";
            this.Size = new System.Drawing.Size(746, 549);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Integration.ElementHost ehHistory;
    }
}
