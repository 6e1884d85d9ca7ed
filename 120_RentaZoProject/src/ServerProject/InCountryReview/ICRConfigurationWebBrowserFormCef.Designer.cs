namespace RentaZo.Project.ServerProject.InCountryReview
{
    partial class ICRConfigurationWebBrowserFormCef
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ICRConfigurationWebBrowserFormCef
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "ICRConfigurationWebBrowserFormCef";
            this.Text = "ICRConfigurationWebBrowserFormCef";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
