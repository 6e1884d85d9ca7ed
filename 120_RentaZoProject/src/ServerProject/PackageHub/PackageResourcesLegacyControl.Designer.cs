namespace RentaZo.Project.ServerProject.PackageHub
{
  partial class PackageResourcesLegacyControl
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
      this.pnPackageResources = new System.Windows.Forms.Panel();
      this.rbPackageLinkTMTBRD = new System.Windows.Forms.RadioButton();
      this.rbPackageOfflineCopyTMTB = new System.Windows.Forms.RadioButton();
      this.rbPackageProjectTMTB = new System.Windows.Forms.RadioButton();
      this.pnPackageResources.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnPackageResources
      // 
      this.pnPackageResources.Controls.Add(this.rbPackageLinkTMTBRD);
      this.pnPackageResources.Controls.Add(this.rbPackageOfflineCopyTMTB);
      this.pnPackageResources.Controls.Add(this.rbPackageProjectTMTB);
      this.pnPackageResources.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnPackageResources.Location = new System.Drawing.Point(0, 0);
      this.pnPackageResources.Name = "pnPackageResources";
      this.pnPackageResources.Size = new System.Drawing.Size(647, 76);
      this.pnPackageResources.TabIndex = 0;
      // 
      // rbPackageLinkTMTBRD
      // 
      this.rbPackageLinkTMTBRD.Location = new System.Drawing.Point(10, 49);
      this.rbPackageLinkTMTBRD.Name = "rbPackageLinkTMTBRD";
      this.rbPackageLinkTMTBRD.Size = new System.Drawing.Size(633, 20);
      this.rbPackageLinkTMTBRD.TabIndex = 3;
      this.rbPackageLinkTMTBRD.Text = "Link online TMs, TBs and LiveDocs corpora";
      this.rbPackageLinkTMTBRD.UseVisualStyleBackColor = true;
      this.rbPackageLinkTMTBRD.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // rbPackageOfflineCopyTMTB
      // 
      this.rbPackageOfflineCopyTMTB.Location = new System.Drawing.Point(10, 27);
      this.rbPackageOfflineCopyTMTB.Name = "rbPackageOfflineCopyTMTB";
      this.rbPackageOfflineCopyTMTB.Size = new System.Drawing.Size(633, 20);
      this.rbPackageOfflineCopyTMTB.TabIndex = 2;
      this.rbPackageOfflineCopyTMTB.Text = "Include copies of entire TMs, TBs and LiveDocs corpora";
      this.rbPackageOfflineCopyTMTB.UseVisualStyleBackColor = true;
      this.rbPackageOfflineCopyTMTB.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // rbPackageProjectTMTB
      // 
      this.rbPackageProjectTMTB.Checked = true;
      this.rbPackageProjectTMTB.Location = new System.Drawing.Point(10, 5);
      this.rbPackageProjectTMTB.Name = "rbPackageProjectTMTB";
      this.rbPackageProjectTMTB.Size = new System.Drawing.Size(633, 20);
      this.rbPackageProjectTMTB.TabIndex = 1;
      this.rbPackageProjectTMTB.TabStop = true;
      this.rbPackageProjectTMTB.Text = "Create and include project TM and TB";
      this.rbPackageProjectTMTB.UseVisualStyleBackColor = true;
      this.rbPackageProjectTMTB.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // PackageResourcesLegacyControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pnPackageResources);
      this.Name = "PackageResourcesLegacyControl";
      this.Size = new System.Drawing.Size(647, 76);
      this.pnPackageResources.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.Panel pnPackageResources;
    private System.Windows.Forms.RadioButton rbPackageLinkTMTBRD;
    private System.Windows.Forms.RadioButton rbPackageOfflineCopyTMTB;
    private System.Windows.Forms.RadioButton rbPackageProjectTMTB;
  }
}
