using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Utils.Gui.CommonControls;
namespace RentaZo.Translation
{
    partial class FilterDocumentMetainfoDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.horizontalLine2 = new HorizontalLine();
            this.goToNextSettingsControl1 = new FilterBySegmentStatusSettingControl();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(394, 268);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(313, 268);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // horizontalLine2
            // 
            this.horizontalLine2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine2.Location = new System.Drawing.Point(8, 257);
            this.horizontalLine2.Name = "horizontalLine2";
            this.horizontalLine2.Size = new System.Drawing.Size(460, 8);
            this.horizontalLine2.TabIndex = 5;
            // 
            // goToNextSettingsControl1
            // 
            this.goToNextSettingsControl1.Location = new System.Drawing.Point(4, 6);
            this.goToNextSettingsControl1.Name = "goToNextSettingsControl1";
            this.goToNextSettingsControl1.Size = new System.Drawing.Size(465, 229);
            this.goToNextSettingsControl1.TabIndex = 2;
            // 
            // FilterDocumentMetainfoDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(474, 296);
            this.Controls.Add(this.horizontalLine2);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.goToNextSettingsControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FilterDocumentMetainfoDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Specify segment status";
            this.Load += new System.EventHandler(this.FilterDocumentMetainfoDialog_Load);
            this.Resize += new System.EventHandler(this.FilterDocumentMetainfoDialog_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        private FilterBySegmentStatusSettingControl goToNextSettingsControl1;
        private Button btnCancel;
        private Button btnOK;
        private HorizontalLine horizontalLine2;
    }
}
