using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;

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

        /// <summary>
        /// The same mapping on a section of the character-based import, where each character and each tag is one unit:
        /// Subsegments are the section's units (as its TextWithInlineTags) cut at the mapped positions.
        /// </summary>
        public SegmentBoundaryAdjuster(ContentSection section, int[] plainTextSplitPositions, IProgressContext progressListener)
        {
            var unitPosOfPlain = new List<int> { 0 };
            for (int i = 0; i < section.Length; i++)
                if (section.UnitAtPosition(i).tag == null)
                    unitPosOfPlain.Add(i + 1);
            SplitPositions = plainTextSplitPositions.Where(p => p > 0 && p < unitPosOfPlain.Count)
                .Select(p => unitPosOfPlain[p]).Distinct().OrderBy(p => p).ToArray();
            string units = section.TextWithInlineTags;
            var pieces = new List<string>();
            int start = 0;
            foreach (int pos in SplitPositions.Where(p => p < units.Length))
            {
                pieces.Add(units.Substring(start, pos - start));
                start = pos;
            }
            pieces.Add(units.Substring(start));
            Subsegments = pieces.ToArray();
        }

        /// <summary>
        /// The split positions (in the change-tracked plain text of a chunk that starts at textOffset in the section) that
        /// fall inside one of the section's segmentable ranges; all of them when the section has no ranges.
        /// </summary>
        public static int[] FilterTCPlaneTextSplitPositionsAgainstNormalSegmentableRanges(int[] splitPositions,
            ParagraphBased.SegmentableRangeMarkers[] segmentableRanges, SegmentBuilder sb, int textOffset)
        {
            if (segmentableRanges == null)
                return splitPositions;
            return splitPositions.Where(p => segmentableRanges.Any(r => p + textOffset >= r.SegEndPointBeforeSegmentableRange
                && p + textOffset < r.SegEndPointAfterSegmentableRange)).ToArray();
        }

        /// <summary>The split positions in the segment, ascending.</summary>
        public int[] SplitPositions { get; }

        public string[] Subsegments { get; }
    }
}
