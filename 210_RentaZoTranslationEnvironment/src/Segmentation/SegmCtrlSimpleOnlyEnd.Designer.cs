namespace RentaZo.TranslationEnvironment.Segmentation
{
    partial class SegmCtrlSimpleOnlyEnd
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
            this.SuspendLayout();
            // 
            // chkAbbrCaseSens
            // 
            this.chkAbbrCaseSens.Location = new System.Drawing.Point( 3, 424 );
            this.chkAbbrCaseSens.Size = new System.Drawing.Size( 494, 24 );
            this.chkAbbrCaseSens.Visible = false;
            // 
            // chkOrderLists
            // 
            this.chkOrderLists.Location = new System.Drawing.Point( 3, 401 );
            this.chkOrderLists.Size = new System.Drawing.Size( 494, 24 );
            this.chkOrderLists.Visible = false;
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
            // SegmCtrlSimpleOnlyEnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.segmAbbrEnd );
            this.MinimumSize = new System.Drawing.Size( 500, 450 );
            this.Name = "SegmCtrlSimpleOnlyEnd";
            this.Controls.SetChildIndex( this.chkOrderLists, 0 );
            this.Controls.SetChildIndex( this.chkAbbrCaseSens, 0 );
            this.Controls.SetChildIndex( this.segmAbbrEnd, 0 );
            this.ResumeLayout( false );
        }

        #endregion

        private SegmAbbreviationControlShort segmAbbrEnd;
    }
}
