/*
 * Extends the segment-pair control with the source and target segments of the selected rows.
 */
using RentaZo.CoreStructures;
using System.Collections.Generic;

namespace RentaZo.Controls
{
  public interface ISelectedSegmentsSourceControl : ISegmentPairSourceControlEx, IEditableControlEx
  {
    List<Segment> GetSelectedSourceSegments();
    List<Segment> GetSelectedTargetSegments();
    bool HasSelectedRows { get; }
  }
}
