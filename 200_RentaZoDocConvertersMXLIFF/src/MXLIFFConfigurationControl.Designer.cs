namespace RentaZo.DocConverters.MXLIFF
{
    partial class MXLIFFConfigurationControl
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
            this.rbJoinTagsAsInlineTags = new System.Windows.Forms.RadioButton();
            this.gbJoinedSegments = new System.Windows.Forms.GroupBox();
            this.rbJoinTagsAsStructuralTags = new System.Windows.Forms.RadioButton();
            this.gbMatchRateExport = new System.Windows.Forms.GroupBox();
            this.rbKeepTheMatchRatesFromSource = new System.Windows.Forms.RadioButton();
            this.rbExportMyMatchRate = new System.Windows.Forms.RadioButton();
            this.gbJoinedSegments.SuspendLayout();
            this.gbMatchRateExport.SuspendLayout();
            this.SuspendLayout();
            // rbJoinTagsAsInlineTags
            this.rbJoinTagsAsInlineTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbJoinTagsAsInlineTags.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbJoinTagsAsInlineTags.Checked = true;
            this.rbJoinTagsAsInlineTags.Location = new System.Drawing.Point(7, 19);
            this.rbJoinTagsAsInlineTags.Name = "rbJoinTagsAsInlineTags";
            this.rbJoinTagsAsInlineTags.Size = new System.Drawing.Size(479, 17);
            this.rbJoinTagsAsInlineTags.TabIndex = 0;
            this.rbJoinTagsAsInlineTags.TabStop = true;
            this.rbJoinTagsAsInlineTags.Text = "Mark segment borders in rentaZo as &inline tags";
            this.rbJoinTagsAsInlineTags.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbJoinTagsAsInlineTags.UseVisualStyleBackColor = true;
            this.rbJoinTagsAsInlineTags.CheckedChanged += new System.EventHandler(this.rbJoinTagsAsInlineTags_CheckedChanged);
            // gbJoinedSegments
            this.gbJoinedSegments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbJoinedSegments.Controls.Add(this.rbJoinTagsAsStructuralTags);
            this.gbJoinedSegments.Controls.Add(this.rbJoinTagsAsInlineTags);
            this.gbJoinedSegments.Location = new System.Drawing.Point(3, 3);
            this.gbJoinedSegments.Name = "gbJoinedSegments";
            this.gbJoinedSegments.Size = new System.Drawing.Size(492, 65);
            this.gbJoinedSegments.TabIndex = 0;
            this.gbJoinedSegments.TabStop = false;
            this.gbJoinedSegments.Text = "Joined segments";
            // rbJoinTagsAsStructuralTags
            this.rbJoinTagsAsStructuralTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbJoinTagsAsStructuralTags.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbJoinTagsAsStructuralTags.Location = new System.Drawing.Point(7, 42);
            this.rbJoinTagsAsStructuralTags.Name = "rbJoinTagsAsStructuralTags";
            this.rbJoinTagsAsStructuralTags.Size = new System.Drawing.Size(479, 17);
            this.rbJoinTagsAsStructuralTags.TabIndex = 1;
            this.rbJoinTagsAsStructuralTags.Text = "Mark segment borders in rentaZo as &structural tags";
            this.rbJoinTagsAsStructuralTags.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbJoinTagsAsStructuralTags.UseVisualStyleBackColor = true;
            this.rbJoinTagsAsStructuralTags.CheckedChanged += new System.EventHandler(this.rbJoinTagsAsStructuralTags_CheckedChanged);
            // gbMatchRateExport
            this.gbMatchRateExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbMatchRateExport.Controls.Add(this.rbKeepTheMatchRatesFromSource);
            this.gbMatchRateExport.Controls.Add(this.rbExportMyMatchRate);
            this.gbMatchRateExport.Location = new System.Drawing.Point(3, 74);
            this.gbMatchRateExport.Name = "gbMatchRateExport";
            this.gbMatchRateExport.Size = new System.Drawing.Size(492, 65);
            this.gbMatchRateExport.TabIndex = 1;
            this.gbMatchRateExport.TabStop = false;
            this.gbMatchRateExport.Text = "Export rentaZo match rate";
            // rbKeepTheMatchRatesFromSource
            this.rbKeepTheMatchRatesFromSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbKeepTheMatchRatesFromSource.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbKeepTheMatchRatesFromSource.Location = new System.Drawing.Point(7, 42);
            this.rbKeepTheMatchRatesFromSource.Name = "rbKeepTheMatchRatesFromSource";
            this.rbKeepTheMatchRatesFromSource.Size = new System.Drawing.Size(479, 17);
            this.rbKeepTheMatchRatesFromSource.TabIndex = 1;
            this.rbKeepTheMatchRatesFromSource.Text = "Use the match rates from the source &file";
            this.rbKeepTheMatchRatesFromSource.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbKeepTheMatchRatesFromSource.UseVisualStyleBackColor = true;
            this.rbKeepTheMatchRatesFromSource.CheckedChanged += new System.EventHandler(this.rbKeepTheMatchRatesFromSource_CheckedChanged);
            // rbExportMyMatchRate
            this.rbExportMyMatchRate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbExportMyMatchRate.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbExportMyMatchRate.Checked = true;
            this.rbExportMyMatchRate.Location = new System.Drawing.Point(7, 19);
            this.rbExportMyMatchRate.Name = "rbExportMyMatchRate";
            this.rbExportMyMatchRate.Size = new System.Drawing.Size(479, 17);
            this.rbExportMyMatchRate.TabIndex = 0;
            this.rbExportMyMatchRate.TabStop = true;
            this.rbExportMyMatchRate.Text = "Use the match rates from the &translation";
            this.rbExportMyMatchRate.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbExportMyMatchRate.UseVisualStyleBackColor = true;
            this.rbExportMyMatchRate.CheckedChanged += new System.EventHandler(this.rbExportMyMatchRate_CheckedChanged);
            // MXLIFFConfigurationControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbMatchRateExport);
            this.Controls.Add(this.gbJoinedSegments);
            this.Name = "MXLIFFConfigurationControl";
            this.Size = new System.Drawing.Size(504, 570);
            this.gbJoinedSegments.ResumeLayout(false);
            this.gbMatchRateExport.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton rbJoinTagsAsInlineTags;
        private System.Windows.Forms.GroupBox gbJoinedSegments;
        private System.Windows.Forms.RadioButton rbJoinTagsAsStructuralTags;
        private System.Windows.Forms.GroupBox gbMatchRateExport;
        private System.Windows.Forms.RadioButton rbKeepTheMatchRatesFromSource;
        private System.Windows.Forms.RadioButton rbExportMyMatchRate;
    }
}
