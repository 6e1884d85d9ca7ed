using RentaZo.CoreStructures;

namespace RentaZo.Translation.Progress
{
    /// <summary>
    /// Builds progress counts from segment counts.
    /// </summary>
    public interface IDocumentProgressCountsService
    {
        /// <summary>
        /// The three flags tell which roles have assignees, so unassigned steps can be left out of
        /// the counts.
        /// </summary>
        DocumentProgressCounts GetProgressCountsForPm(SegmentCounts segmentCounts,
            bool trAssigned, bool r1Assigned, bool r2Assigned, ProgressCalculationUnit calculationUnit);

        DocumentProgressCounts GetProgressCounts(SegmentCounts segmentCounts,
            ProgressCalculationUnit calculationMode);
    }

    public enum ProgressCalculationUnit
    {
        /// <summary>
        /// The calculation will be based on the number of segments.
        /// </summary>
        Segments,

        /// <summary>
        /// The calculation will be based on the number of source words.
        /// </summary>
        Words,

        /// <summary>
        /// The calculation will be based on the number of source characters.
        /// </summary>
        Chars
    }
}
