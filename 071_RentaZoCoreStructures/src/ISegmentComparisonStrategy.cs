/*
 * Compares two read-only segment views and returns the comparison as a new Segment.
 */
namespace RentaZo.CoreStructures
{
    public interface ISegmentComparisonStrategy
    {
        string DummyModifierUser { get; set; }
        Segment Compare(SegmentFinalView segment1, SegmentFinalView segment2);
    }
}
