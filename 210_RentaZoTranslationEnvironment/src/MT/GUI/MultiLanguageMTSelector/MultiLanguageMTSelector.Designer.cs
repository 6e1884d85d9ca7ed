namespace RentaZo.TranslationEnvironment.MT.GUI.MultiLanguageMTSelector
{
    partial class MultiLanguageMTSelector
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpMTElements = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tlpMTElements
            // 
            this.tlpMTElements.AutoScroll = true;
            this.tlpMTElements.ColumnCount = 1;
            this.tlpMTElements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMTElements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMTElements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMTElements.Location = new System.Drawing.Point(0, 0);
            this.tlpMTElements.Name = "tlpMTElements";
            this.tlpMTElements.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this.tlpMTElements.RowCount = 1;
            this.tlpMTElements.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMTElements.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 181F));
            this.tlpMTElements.Size = new System.Drawing.Size(416, 173);
            this.tlpMTElements.TabIndex = 2;
            // 
            // MultiLanguageMTSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpMTElements);
            this.MaximumSize = new System.Drawing.Size(416, 173);
            this.MinimumSize = new System.Drawing.Size(416, 173);
            this.Name = "MultiLanguageMTSelector";
            this.Size = new System.Drawing.Size(416, 173);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel tlpMTElements;
    }
}
