using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Maps split positions found in a segment's change-tracked plain text (marker characters left out)
    /// onto positions in the segment itself.
    /// </summary>
    public class SegmentBoundaryAdjuster
    {
        public SegmentBoundaryAdjuster(Segment segment, int[] plainTextSplitPositions, IProgressContext progressListener)
        {
            // segmentPosOfPlain[p]: the segment position right after the p-th non-marker character.
            var segmentPosOfPlain = new List<int> { 0 };
            for (int i = 0; i < segment.Text.Length; i++)
                if (!segment.Text[i].IsMarker)
                    segmentPosOfPlain.Add(i + 1);
            SplitPositions = plainTextSplitPositions.Where(p => p > 0 && p < segmentPosOfPlain.Count)
                .Select(p => segmentPosOfPlain[p]).Distinct().OrderBy(p => p).ToArray();
        }

        /// <summary>The split positions in the segment, ascending.</summary>
        public int[] SplitPositions { get; }
    }
}
