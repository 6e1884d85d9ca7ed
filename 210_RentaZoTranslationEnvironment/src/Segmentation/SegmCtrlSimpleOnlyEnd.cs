/*
 * Shows a single segment-end abbreviation list for segmentation settings, with both inherited
 * check boxes hidden and no layout of its own beyond the designer positions.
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
    /// User control for segmentation setting with end abbreviations only
    /// </summary>
    [RentaZoLocalized]
    public partial class SegmCtrlSimpleOnlyEnd : SegmentationControlSimple
    {
        public SegmCtrlSimpleOnlyEnd()
        {
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            if ( Bridarix.Utils.DesignHelper.IsDesigning() ) return;

            // The loop registers the end list in segAbbrControlList and wires its ListChanged to
            // the shared handler; ListName is set before the title because the title's resource
            // key is built from the lowercased name.
            foreach ( Control ctrl in Controls )
                if ( ctrl is SegmAbbreviationControl )
                {
                    segAbbrControlList.Add(ctrl as SegmAbbreviationControl);
                    (ctrl as SegmAbbreviationControl).ListChanged += new SegmAbbreviationControl.ListChangedEventHandler( segmAbbreviationControl_ListChanged );
                }
            segmAbbrEnd.ListName = end;
            segmAbbrEnd.ListTitle = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.Segmentation." + segmAbbrEnd.ListName.ToLower() );

        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout( e );
        }
    }
}
