/*
 * Extends the segment-pair control with source and target example edit boxes and an active column
 * that can include the examples.
 */
using RentaZo.Common;
using RentaZo.Controls.EditBox;

namespace RentaZo.Controls
{
  public interface ISegmentPairExampleSourceControlEx: ISegmentPairSourceControlEx, IEditableControlEx
  {
    IEditBox EbSourceExample { get; }
    IEditBox EbTargetExample { get; }

    SourceOrTargetOrExamples ActiveColumn { set; }
  }
}
