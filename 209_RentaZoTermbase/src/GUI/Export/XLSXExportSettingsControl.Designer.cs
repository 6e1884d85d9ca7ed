namespace RentaZo.Termbase.GUI.Export;

partial class XLSXExportSettingsControl
{
    private System.ComponentModel.IContainer components = null;
    private CellBasedExportSettingsControl cellBasedExportSettingsControl;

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
        this.cellBasedExportSettingsControl = new CellBasedExportSettingsControl();
        this.SuspendLayout();
        // 
        // cellBasedExportSettingsControl
        // 
        this.cellBasedExportSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.cellBasedExportSettingsControl.Location = new System.Drawing.Point(0, 0);
        this.cellBasedExportSettingsControl.Name = "cellBasedExportSettingsControl";
        this.cellBasedExportSettingsControl.Size = new System.Drawing.Size(545, 280);
        this.cellBasedExportSettingsControl.TabIndex = 0;
        // 
        // XLSXExportSettingsControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.cellBasedExportSettingsControl);
        this.Name = "XLSXExportSettingsControl";
        this.Size = new System.Drawing.Size(545, 280);
        this.ResumeLayout(false);
    }
}
