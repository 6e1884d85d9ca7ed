/*
 * Declares an editable control with source and target edit boxes and a settable active column.
 */
using RentaZo.Common;
using RentaZo.Controls.EditBox;

namespace RentaZo.Controls
{
  public interface ISegmentPairSourceControlEx : IEditableControlEx
  {
    IEditBox EbSource { get; }
    IEditBox EbTarget { get; }

    SourceOrTarget ActiveColumn { set; }
  }  
}
