namespace RentaZo.FenneVia.UI;

partial class ImportTMXForm
{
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
        this.progressBar = new System.Windows.Forms.ProgressBar();
        this.lbl_Message = new System.Windows.Forms.Label();
        this.lbl_Status = new System.Windows.Forms.Label();
        this.BackgroundWorker = new System.ComponentModel.BackgroundWorker();
        this.SuspendLayout();
        // 
        // progressBar
        // 
        this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.progressBar.Location = new System.Drawing.Point(36, 87);
        this.progressBar.MarqueeAnimationSpeed = 10;
        this.progressBar.Name = "progressBar";
        this.progressBar.Size = new System.Drawing.Size(572, 35);
        this.progressBar.Step = 20;
        this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        this.progressBar.TabIndex = 0;
        // 
        // lbl_Message
        // 
        this.lbl_Message.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.lbl_Message.Font = new System.Drawing.Font("Microsoft YaHei UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lbl_Message.Location = new System.Drawing.Point(32, 20);
        this.lbl_Message.Name = "lbl_Message";
        this.lbl_Message.Size = new System.Drawing.Size(585, 23);
        this.lbl_Message.TabIndex = 1;
        this.lbl_Message.Text = "Uploading file into memory";
        // 
        // lbl_Status
        // 
        this.lbl_Status.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.lbl_Status.Font = new System.Drawing.Font("Microsoft YaHei UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lbl_Status.Location = new System.Drawing.Point(32, 49);
        this.lbl_Status.Name = "lbl_Status";
        this.lbl_Status.Size = new System.Drawing.Size(576, 35);
        this.lbl_Status.TabIndex = 2;
        this.lbl_Status.Text = "Uploading file...";
        // 
        // BackgroundWorker
        // 
        this.BackgroundWorker.WorkerReportsProgress = true;
        this.BackgroundWorker.WorkerSupportsCancellation = true;
        // 
        // ImportTMXForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.SystemColors.Window;
        this.ClientSize = new System.Drawing.Size(662, 190);
        this.ControlBox = false;
        this.Controls.Add(this.lbl_Message);
        this.Controls.Add(this.lbl_Status);
        this.Controls.Add(this.progressBar);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = "ImportTMXForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Importing TMX file";
        this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.Windows.Forms.Label lbl_Message;
    private System.Windows.Forms.Label lbl_Status;
    private System.ComponentModel.BackgroundWorker BackgroundWorker;
}
