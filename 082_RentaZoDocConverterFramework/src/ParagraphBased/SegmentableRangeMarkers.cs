using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.DocConverterFramework.ParagraphBased
{
  /// <summary>
  /// Stores the markers before and after the segmentable parts.
  /// </summary>
  public class SegmentableRangeMarkers
  {

    /// <summary>
    /// The segment end point that is before this segmentable part
    /// </summary>
    public int SegEndPointBeforeSegmentableRange { get; private set; }

    /// <summary>
    /// The segment end point that is after this segmentable part
    /// </summary>
    public int SegEndPointAfterSegmentableRange { get; private set; }

    /// <summary>
    /// Constructs a new instance with the given end point indexes.
    /// </summary>
    /// <param name="segEndPointBeforeSegmentableRange">The segment end point before the segmentable part.</param>
    /// <param name="segEndPointAfterSegmentableRange">The segment end point after the segmentable part.</param>
    public SegmentableRangeMarkers(int segEndPointBeforeSegmentableRange, int segEndPointAfterSegmentableRange)
    {
      SegEndPointBeforeSegmentableRange = segEndPointBeforeSegmentableRange;
      SegEndPointAfterSegmentableRange = segEndPointAfterSegmentableRange;
    }
  }
}
