namespace RentaZo.TranslationEnvironment.Segmentation
{
    partial class SegmCtrlSimpleAbbrBracketEnd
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
            this.segmAbbrEnd = new SegmAbbreviationControlShort();
            this.segmAbbrAbbr = new SegmAbbreviationControlLong();
            this.segmAbbrRightBracket = new SegmAbbreviationControlShort();
            this.segmAbbrLeftBracket = new SegmAbbreviationControlShort();
            this.SuspendLayout();
            // 
            // chkAbbrCaseSens
            // 
            this.chkAbbrCaseSens.Location = new System.Drawing.Point( 3, 402 );
            this.chkAbbrCaseSens.Size = new System.Drawing.Size( 488, 24 );
            // 
            // chkOrderLists
            // 
            this.chkOrderLists.Location = new System.Drawing.Point( 3, 424 );
            this.chkOrderLists.Size = new System.Drawing.Size( 488, 24 );
            this.chkOrderLists.CheckedChanged += new System.EventHandler( this.chkOrderLists_CheckedChanged );
            // 
            // segmAbbrEnd
            // 
            this.segmAbbrEnd.ListTitle = "Segment end";
            this.segmAbbrEnd.Location = new System.Drawing.Point( 3, 3 );
            this.segmAbbrEnd.MinimumSize = new System.Drawing.Size( 50, 24 );
            this.segmAbbrEnd.Name = "segmAbbrEnd";
            this.segmAbbrEnd.Size = new System.Drawing.Size( 291, 24 );
            this.segmAbbrEnd.TabIndex = 9;
            // 
            // segmAbbrAbbr
            // 
            this.segmAbbrAbbr.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrAbbr.ListTitle = "Abbreviation";
            this.segmAbbrAbbr.Location = new System.Drawing.Point( 3, 60 );
            this.segmAbbrAbbr.MinimumSize = new System.Drawing.Size( 150, 60 );
            this.segmAbbrAbbr.Name = "segmAbbrAbbr";
            this.segmAbbrAbbr.Size = new System.Drawing.Size( 488, 330 );
            this.segmAbbrAbbr.TabIndex = 10;
            // 
            // segmAbbrRightBracket
            // 
            this.segmAbbrRightBracket.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrRightBracket.ListTitle = "Right bracket";
            this.segmAbbrRightBracket.Location = new System.Drawing.Point( 248, 33 );
            this.segmAbbrRightBracket.MinimumSize = new System.Drawing.Size( 50, 24 );
            this.segmAbbrRightBracket.Name = "segmAbbrRightBracket";
            this.segmAbbrRightBracket.Size = new System.Drawing.Size( 243, 24 );
            this.segmAbbrRightBracket.TabIndex = 11;
            // 
            // segmAbbrLeftBracket
            // 
            this.segmAbbrLeftBracket.ListTitle = "Left bracket";
            this.segmAbbrLeftBracket.Location = new System.Drawing.Point( 3, 33 );
            this.segmAbbrLeftBracket.MinimumSize = new System.Drawing.Size( 50, 24 );
            this.segmAbbrLeftBracket.Name = "segmAbbrLeftBracket";
            this.segmAbbrLeftBracket.Size = new System.Drawing.Size( 241, 24 );
            this.segmAbbrLeftBracket.TabIndex = 13;
            // 
            // SegmCtrlSimpleAbbrBracketEnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.segmAbbrLeftBracket );
            this.Controls.Add( this.segmAbbrRightBracket );
            this.Controls.Add( this.segmAbbrAbbr );
            this.Controls.Add( this.segmAbbrEnd );
            this.MinimumSize = new System.Drawing.Size( 500, 450 );
            this.Name = "SegmCtrlSimpleAbbrBracketEnd";
            this.Controls.SetChildIndex( this.chkOrderLists, 0 );
            this.Controls.SetChildIndex( this.chkAbbrCaseSens, 0 );
            this.Controls.SetChildIndex( this.segmAbbrEnd, 0 );
            this.Controls.SetChildIndex( this.segmAbbrAbbr, 0 );
            this.Controls.SetChildIndex( this.segmAbbrRightBracket, 0 );
            this.Controls.SetChildIndex( this.segmAbbrLeftBracket, 0 );
            this.ResumeLayout( false );
        }

        #endregion

        private SegmAbbreviationControlShort segmAbbrEnd;
        private SegmAbbreviationControlLong segmAbbrAbbr;
        private SegmAbbreviationControlShort segmAbbrRightBracket;
        private SegmAbbreviationControlShort segmAbbrLeftBracket;
    }
}
