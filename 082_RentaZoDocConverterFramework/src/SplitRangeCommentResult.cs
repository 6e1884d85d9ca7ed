using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Result of SplitSegmentHelper.SplitRangeComment: the comment's range split at a segment split.
    /// </summary>
    public class SplitRangeCommentResult
    {
        public SplitRangeCommentResult(bool success, SegmentRange segmentRangePart2, SegmentRange segmentRangeToRemoveFromPart2, SegmentRange segmentRangePart1, Comment commentPart1)
        {
            Success = success;
            SegmentRangePart2 = segmentRangePart2;
            SegmentRangeToRemoveFromPart2 = segmentRangeToRemoveFromPart2;
            SegmentRangePart1 = segmentRangePart1;
            CommentPart1 = commentPart1;
        }

        public bool Success { get; }
        public SegmentRange SegmentRangePart2 { get; }
        public SegmentRange SegmentRangeToRemoveFromPart2 { get; }
        public SegmentRange SegmentRangePart1 { get; }
        public Comment CommentPart1 { get; }
    }
}
