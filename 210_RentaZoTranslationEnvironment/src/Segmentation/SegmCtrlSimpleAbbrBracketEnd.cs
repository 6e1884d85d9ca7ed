/*
 * Lays out four abbreviation lists for segmentation settings: a segment-end list, left and right
 * bracket lists side by side below it, and a multi-line abbreviation list filling the space down
 * to the check boxes. Each list is registered in segAbbrControlList with its ListChanged wired to
 * the shared handler, then given a name and a localized title. The order check box sorts or
 * restores only the abbreviation list.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils.GUI;

using RentaZo.Controls;
using RentaZo.Common;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;

namespace RentaZo.TranslationEnvironment.Segmentation
{
    /// <summary>
    /// User control for segmentation setting with abbreviations
    /// </summary>
    [RentaZoLocalized]
    public partial class SegmCtrlSimpleAbbrBracketEnd : SegmentationControlSimple
    {
        public SegmCtrlSimpleAbbrBracketEnd()
        {
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            if ( Bridarix.Utils.DesignHelper.IsDesigning() ) return;

            // Only direct children are scanned; ListName is set before ListTitle because the
            // title's resource key is built from the lowercased name.
            foreach ( Control ctrl in Controls )
                if ( ctrl is SegmAbbreviationControl )
                {
                    segAbbrControlList.Add(ctrl as SegmAbbreviationControl);
                    (ctrl as SegmAbbreviationControl).ListChanged += new SegmAbbreviationControl.ListChangedEventHandler( segmAbbreviationControl_ListChanged );
                }

            segmAbbrAbbr.ListName = abbr;
            segmAbbrAbbr.ListTitle = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.Segmentation." + segmAbbrAbbr.ListName.ToLower() );

            segmAbbrRightBracket.ListName = rpar;
            segmAbbrRightBracket.ListTitle = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.Segmentation." + segmAbbrRightBracket.ListName.ToLower() );

            segmAbbrLeftBracket.ListName = lpar;
            segmAbbrLeftBracket.ListTitle = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.Segmentation." + segmAbbrLeftBracket.ListName.ToLower() );

            segmAbbrEnd.ListName = end;
            segmAbbrEnd.ListTitle = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.Segmentation." + segmAbbrEnd.ListName.ToLower() );
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad( e );
            arrangeControls();
            // Puts the order box 16 px above the bottom and the case box right above it: Bottom
            // 450 and 24 px boxes give Tops 410 and 386. arrangeControls ran first, against the
            // designer positions.
            chkOrderLists.Top = Bottom - chkOrderLists.Height - 16;
            chkAbbrCaseSens.Top = chkOrderLists.Top - chkAbbrCaseSens.Height;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout( e );
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize( e );

            // A resize can arrive before InitializeComponent has created the lists, for example
            // during base construction.
            if ( segmAbbrLeftBracket == null )
                return;

            arrangeControls();
        }

        /// <summary>
        /// moves, resizes controls
        /// </summary>
        private void arrangeControls()
        {
            if ( segmAbbrLeftBracket == null )
                return;

            // The width uses the current Left before Left is reset: Width 500 and Left 3 give
            // (500-3-3)/2 = 247 with the right edge at 250, and the right bracket list gets
            // 500-250-3 = 247 from 250.
            segmAbbrLeftBracket.Width = (Width - segmAbbrLeftBracket.Left - 3) / 2;
            segmAbbrLeftBracket.Left = segmAbbrEnd.Left;

            segmAbbrRightBracket.Width = Width - segmAbbrLeftBracket.Right - 3;
            segmAbbrRightBracket.Left = segmAbbrLeftBracket.Right;

            // The abbreviation list starts 20 px under the bracket row and ends at the case box:
            // bracket bottom 57 and box top 402 give Top 77 and Height 325.
            int height = chkAbbrCaseSens.Top - segmAbbrLeftBracket.Bottom - 20;
            segmAbbrAbbr.Height = height;
            segmAbbrAbbr.Left = segmAbbrLeftBracket.Left;
            segmAbbrAbbr.Width = Width - 6;
            segmAbbrAbbr.Top = segmAbbrLeftBracket.Bottom + 20;
        }


        private void chkOrderLists_CheckedChanged(object sender, EventArgs e)
        {
            // Checking passes false, which sorts; unchecking passes true, which restores the
            // AbbrList order.
            segmAbbrAbbr.SortList( !chkOrderLists.Checked );
        }
    }
}
