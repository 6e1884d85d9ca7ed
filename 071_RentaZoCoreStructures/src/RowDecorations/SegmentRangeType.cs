/*
 * Kinds of segment range: an LQA range or a comment range.
 */
using RentaZo.CoreStructures.Lookup;

namespace RentaZo.CoreStructures.RowDecorations
{
    public enum SegmentRangeType
    {
        LQA,
        Comment
    }
}
