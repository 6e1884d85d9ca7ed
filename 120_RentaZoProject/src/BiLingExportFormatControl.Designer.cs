namespace RentaZo.Project
{
    partial class BiLingExportFormatControl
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
            this.cbBilingRTFSimpleFormatting = new System.Windows.Forms.CheckBox();
            this.cbBilingualRTFExportEmptySegmented = new System.Windows.Forms.CheckBox();
            this.cbSaveCompressed = new System.Windows.Forms.CheckBox();
            this.cbIncludeSkeleton = new System.Windows.Forms.CheckBox();
            this.cbIncludeMultipleDocs = new System.Windows.Forms.CheckBox();
            this.rbXLIFF = new System.Windows.Forms.RadioButton();
            this.cbBilingualRTFSuppressContext = new System.Windows.Forms.CheckBox();
            this.rbRentaZoBilingual = new System.Windows.Forms.RadioButton();
            this.rbBilingualRTF = new System.Windows.Forms.RadioButton();
            this.rbMultiColRTF = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // cbBilingRTFSimpleFormatting
            // 
            this.cbBilingRTFSimpleFormatting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbBilingRTFSimpleFormatting.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbBilingRTFSimpleFormatting.Enabled = false;
            this.cbBilingRTFSimpleFormatting.Location = new System.Drawing.Point(24, 100);
            this.cbBilingRTFSimpleFormatting.Name = "cbBilingRTFSimpleFormatting";
            this.cbBilingRTFSimpleFormatting.Size = new System.Drawing.Size(376, 20);
            this.cbBilingRTFSimpleFormatting.TabIndex = 17;
            this.cbBilingRTFSimpleFormatting.Text = "&Simple formatting";
            this.cbBilingRTFSimpleFormatting.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbBilingRTFSimpleFormatting.UseVisualStyleBackColor = true;
            this.cbBilingRTFSimpleFormatting.CheckedChanged += new System.EventHandler(this.commonEventHandler);
            // 
            // cbBilingualRTFExportEmptySegmented
            // 
            this.cbBilingualRTFExportEmptySegmented.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbBilingualRTFExportEmptySegmented.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbBilingualRTFExportEmptySegmented.Checked = true;
            this.cbBilingualRTFExportEmptySegmented.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBilingualRTFExportEmptySegmented.Enabled = false;
            this.cbBilingualRTFExportEmptySegmented.Location = new System.Drawing.Point(24, 76);
            this.cbBilingualRTFExportEmptySegmented.Name = "cbBilingualRTFExportEmptySegmented";
            this.cbBilingualRTFExportEmptySegmented.Size = new System.Drawing.Size(376, 20);
            this.cbBilingualRTFExportEmptySegmented.TabIndex = 12;
            this.cbBilingualRTFExportEmptySegmented.Text = "Export marku&p for empty translations";
            this.cbBilingualRTFExportEmptySegmented.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbBilingualRTFExportEmptySegmented.UseVisualStyleBackColor = true;
            this.cbBilingualRTFExportEmptySegmented.CheckedChanged += new System.EventHandler(this.commonEventHandler);
            // 
            // cbSaveCompressed
            // 
            this.cbSaveCompressed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSaveCompressed.Location = new System.Drawing.Point(24, 196);
            this.cbSaveCompressed.Name = "cbSaveCompressed";
            this.cbSaveCompressed.Size = new System.Drawing.Size(376, 20);
            this.cbSaveCompressed.TabIndex = 16;
            this.cbSaveCompressed.Text = "S&ave a compressed file";
            this.cbSaveCompressed.UseVisualStyleBackColor = true;
            this.cbSaveCompressed.CheckedChanged += new System.EventHandler(this.commonEventHandler);
            // 
            // cbIncludeSkeleton
            // 
            this.cbIncludeSkeleton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbIncludeSkeleton.Checked = true;
            this.cbIncludeSkeleton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbIncludeSkeleton.Location = new System.Drawing.Point(24, 172);
            this.cbIncludeSkeleton.Name = "cbIncludeSkeleton";
            this.cbIncludeSkeleton.Size = new System.Drawing.Size(376, 20);
            this.cbIncludeSkeleton.TabIndex = 15;
            this.cbIncludeSkeleton.Text = "Include s&keleton";
            this.cbIncludeSkeleton.UseVisualStyleBackColor = true;
            this.cbIncludeSkeleton.CheckedChanged += new System.EventHandler(this.commonEventHandler);
            // 
            // cbIncludeMultipleDocs
            // 
            this.cbIncludeMultipleDocs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbIncludeMultipleDocs.Location = new System.Drawing.Point(24, 148);
            this.cbIncludeMultipleDocs.Name = "cbIncludeMultipleDocs";
            this.cbIncludeMultipleDocs.Size = new System.Drawing.Size(376, 20);
            this.cbIncludeMultipleDocs.TabIndex = 14;
            this.cbIncludeMultipleDocs.Text = "Include m&ultiple documents in a single XLIFF file";
            this.cbIncludeMultipleDocs.UseVisualStyleBackColor = true;
            this.cbIncludeMultipleDocs.CheckedChanged += new System.EventHandler(this.commonEventHandler);
            // 
            // rbXLIFF
            // 
            this.rbXLIFF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbXLIFF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbXLIFF.Location = new System.Drawing.Point(4, 124);
            this.rbXLIFF.Name = "rbXLIFF";
            this.rbXLIFF.Size = new System.Drawing.Size(396, 17);
            this.rbXLIFF.TabIndex = 13;
            this.rbXLIFF.TabStop = true;
            this.rbXLIFF.Text = "&XLIFF";
            this.rbXLIFF.UseVisualStyleBackColor = true;
            this.rbXLIFF.CheckedChanged += new System.EventHandler(this.commonEventHandler);
            // 
            // cbBilingualRTFSuppressContext
            // 
            this.cbBilingualRTFSuppressContext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbBilingualRTFSuppressContext.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbBilingualRTFSuppressContext.Checked = true;
            this.cbBilingualRTFSuppressContext.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBilingualRTFSuppressContext.Enabled = false;
            this.cbBilingualRTFSuppressContext.Location = new System.Drawing.Point(24, 50);
            this.cbBilingualRTFSuppressContext.Name = "cbBilingualRTFSuppressContext";
            this.cbBilingualRTFSuppressContext.Size = new System.Drawing.Size(376, 20);
            this.cbBilingualRTFSuppressContext.TabIndex = 11;
            this.cbBilingualRTFSuppressContext.Text = "E&xport context matches as 100%";
            this.cbBilingualRTFSuppressContext.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbBilingualRTFSuppressContext.UseVisualStyleBackColor = true;
            this.cbBilingualRTFSuppressContext.CheckedChanged += new System.EventHandler(this.commonEventHandler);
            // 
            // rbRentaZoBilingual
            // 
            this.rbRentaZoBilingual.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbRentaZoBilingual.Checked = true;
            this.rbRentaZoBilingual.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbRentaZoBilingual.Location = new System.Drawing.Point(4, 4);
            this.rbRentaZoBilingual.Name = "rbRentaZoBilingual";
            this.rbRentaZoBilingual.Size = new System.Drawing.Size(396, 17);
            this.rbRentaZoBilingual.TabIndex = 9;
            this.rbRentaZoBilingual.TabStop = true;
            this.rbRentaZoBilingual.Text = "&rentaZo bilingual document";
            this.rbRentaZoBilingual.UseVisualStyleBackColor = true;
            this.rbRentaZoBilingual.CheckedChanged += new System.EventHandler(this.commonEventHandler);
            // 
            // rbBilingualRTF
            // 
            this.rbBilingualRTF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbBilingualRTF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbBilingualRTF.Location = new System.Drawing.Point(4, 28);
            this.rbBilingualRTF.Name = "rbBilingualRTF";
            this.rbBilingualRTF.Size = new System.Drawing.Size(396, 17);
            this.rbBilingualRTF.TabIndex = 10;
            this.rbBilingualRTF.Text = "&TRADOS-compatible bilingual DOC";
            this.rbBilingualRTF.UseVisualStyleBackColor = true;
            this.rbBilingualRTF.CheckedChanged += new System.EventHandler(this.commonEventHandler);
            // 
            // rbMultiColRTF
            // 
            this.rbMultiColRTF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbMultiColRTF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbMultiColRTF.Location = new System.Drawing.Point(4, 222);
            this.rbMultiColRTF.Name = "rbMultiColRTF";
            this.rbMultiColRTF.Size = new System.Drawing.Size(396, 17);
            this.rbMultiColRTF.TabIndex = 18;
            this.rbMultiColRTF.Text = "T&wo-column RTF";
            this.rbMultiColRTF.UseVisualStyleBackColor = true;
            this.rbMultiColRTF.CheckedChanged += new System.EventHandler(this.commonEventHandler);
            // 
            // BiLingExportFormatControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbMultiColRTF);
            this.Controls.Add(this.cbBilingRTFSimpleFormatting);
            this.Controls.Add(this.cbBilingualRTFExportEmptySegmented);
            this.Controls.Add(this.cbSaveCompressed);
            this.Controls.Add(this.cbIncludeSkeleton);
            this.Controls.Add(this.cbIncludeMultipleDocs);
            this.Controls.Add(this.rbXLIFF);
            this.Controls.Add(this.cbBilingualRTFSuppressContext);
            this.Controls.Add(this.rbRentaZoBilingual);
            this.Controls.Add(this.rbBilingualRTF);
            this.Name = "BiLingExportFormatControl";
            this.Size = new System.Drawing.Size(400, 249);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.CheckBox cbBilingRTFSimpleFormatting;
        private System.Windows.Forms.CheckBox cbBilingualRTFExportEmptySegmented;
        private System.Windows.Forms.CheckBox cbSaveCompressed;
        private System.Windows.Forms.CheckBox cbIncludeSkeleton;
        private System.Windows.Forms.CheckBox cbIncludeMultipleDocs;
        private System.Windows.Forms.RadioButton rbXLIFF;
        private System.Windows.Forms.CheckBox cbBilingualRTFSuppressContext;
        private System.Windows.Forms.RadioButton rbRentaZoBilingual;
        private System.Windows.Forms.RadioButton rbBilingualRTF;
        private System.Windows.Forms.RadioButton rbMultiColRTF;
    }
}
