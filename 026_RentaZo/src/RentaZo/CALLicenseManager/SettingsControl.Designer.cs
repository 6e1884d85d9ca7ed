using System.Windows.Forms;
using RentaZo.Controls.CAL;
namespace RentaZo.CALLicenseManager
{
partial class SettingsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
         private System.ComponentModel.IContainer components;

        #region Component Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.numKeepHistory = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.changeAdminPasswordControl = new RentaZo.Controls.CAL.CALChangeAdminPasswordControl();
            this.calCredentialInfoControl = new RentaZo.Controls.CAL.CALCredentialInfoControl();
            this.gbOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numKeepHistory)).BeginInit();
            this.SuspendLayout();
            // 
            // gbOptions
            // 
            this.gbOptions.Controls.Add(this.numKeepHistory);
            this.gbOptions.Controls.Add(this.label1);
            this.gbOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbOptions.Location = new System.Drawing.Point(0, 293);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = new System.Drawing.Size(605, 42);
            this.gbOptions.TabIndex = 5;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "Other configuration";
            // 
            // numKeepHistory
            // 
            this.numKeepHistory.Location = new System.Drawing.Point(369, 18);
            this.numKeepHistory.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numKeepHistory.Minimum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.numKeepHistory.Name = "numKeepHistory";
            this.numKeepHistory.Size = new System.Drawing.Size(56, 20);
            this.numKeepHistory.TabIndex = 1;
            this.numKeepHistory.Value = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.numKeepHistory.ValueChanged += new System.EventHandler(this.numKeepHistory_ValueChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(357, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Keep license grant/denial history for (days)";
            // 
            // changeAdminPasswordControl
            // 
            this.changeAdminPasswordControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.changeAdminPasswordControl.Location = new System.Drawing.Point(0, 165);
            this.changeAdminPasswordControl.Name = "changeAdminPasswordControl";
            this.changeAdminPasswordControl.Size = new System.Drawing.Size(605, 128);
            this.changeAdminPasswordControl.TabIndex = 4;
            // 
            // calCredentialInfoControl
            // 
            this.calCredentialInfoControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.calCredentialInfoControl.Location = new System.Drawing.Point(0, 0);
            this.calCredentialInfoControl.Name = "calCredentialInfoControl";
            this.calCredentialInfoControl.Size = new System.Drawing.Size(605, 165);
            this.calCredentialInfoControl.TabIndex = 3;
            // 
            // SettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbOptions);
            this.Controls.Add(this.changeAdminPasswordControl);
            this.Controls.Add(this.calCredentialInfoControl);
            this.Name = "SettingsControl";
            this.Size = new System.Drawing.Size(605, 339);
            this.gbOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numKeepHistory)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private CALCredentialInfoControl calCredentialInfoControl;
        private CALChangeAdminPasswordControl changeAdminPasswordControl;
        private GroupBox gbOptions;
        private NumericUpDown numKeepHistory;
        private Label label1;
}
}
