namespace RentaZo.TranslationEnvironment.Segmentation
{
    partial class SegmAbbreviationControlLong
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
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // lblListName
            // 
            this.lblListName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblListName.Size = new System.Drawing.Size( 378, 22 );
            this.lblListName.Text = "";
            this.lblListName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // txtListContent
            // 
            this.txtListContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtListContent.Location = new System.Drawing.Point( 3, 25 );
            this.txtListContent.Multiline = true;
            this.txtListContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtListContent.Size = new System.Drawing.Size( 372, 195 );
            // 
            // SegmAbbreviationControlLong
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MinimumSize = new System.Drawing.Size( 150, 60 );
            this.Name = "SegmAbbreviationControlLong";
            this.Size = new System.Drawing.Size( 378, 220 );
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion
    }
}
