/*
 * Shows three abbreviation lists for segmentation settings: the segment-end list on top, with left
 * and right bracket lists sharing the row below, and both inherited check boxes hidden. The
 * constructor registers each list and wires its ListChanged, then sets names and resource-based
 * titles. arrangeControls splits the bracket row on load and on every resize.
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
    /// User control for segmentation setting with end and bracket abbreviations
    /// </summary>
    [RentaZoLocalized]
    public partial class SegmCtrlSimpleEndBrackets : SegmentationControlSimple
    {
        public SegmCtrlSimpleEndBrackets()
        {
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            if ( Bridarix.Utils.DesignHelper.IsDesigning() ) return;

            // Every direct child that is a SegmAbbreviationControl is collected and subscribed;
            // ListName is set first because each title's resource key is built from it.
            foreach ( Control ctrl in Controls )
                if ( ctrl is SegmAbbreviationControl )
                {
                    segAbbrControlList.Add(ctrl as SegmAbbreviationControl);
                    (ctrl as SegmAbbreviationControl).ListChanged += new SegmAbbreviationControl.ListChangedEventHandler( segmAbbreviationControl_ListChanged );
                }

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
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout( e );
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize( e );
            // There is no guard here, since arrangeControls itself returns while the lists are not
            // yet created.
            arrangeControls();
        }

        /// <summary>
        /// moves, resizes controls
        /// </summary>
        private void arrangeControls()
        {
            if ( segmAbbrLeftBracket == null )
                return;

            // Splits the row in half after the left margin and a 3 px right margin: Width 500 and
            // Left 3 give 247 for each bracket list, with the right one starting at 250.
            segmAbbrLeftBracket.Width = (Width - segmAbbrLeftBracket.Left - 3) / 2;
            segmAbbrLeftBracket.Left = segmAbbrEnd.Left;

            segmAbbrRightBracket.Width = Width - segmAbbrLeftBracket.Right - 3;
            segmAbbrRightBracket.Left = segmAbbrLeftBracket.Right;
        }
    }
}
