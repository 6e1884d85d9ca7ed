using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.TranslationEnvironment;

namespace RentaZo.DocConverters.TTX
{
    /// <summary>
    /// The controller of the old converter API as the older TTX filter (TTXConverter) calls it: 082's older
    /// ConvertController is not built. Its segment builder answers on the built segment matcher, and the segments that
    /// the filter hands over are collected, the source ones in Segments and their targets in SegmentsRight.
    /// </summary>
    public class ConvertController
    {
        public readonly TTXSegmentBuilder segmentBuilder;
        public readonly SegmentCollection Segments = new SegmentCollection();
        public readonly SegmentCollection SegmentsRight = new SegmentCollection();

        public ConvertController(ISegmentMatcher segmentMatcher)
        {
            this.segmentBuilder = new TTXSegmentBuilder(segmentMatcher);
        }

        /// <summary>
        /// An aligned import hands the source segment alone: it gets an empty target with the first part's ID, so
        /// that both collections stay the same length.
        /// </summary>
        public void HandleSegmentCreated(Segment segment)
        {
            this.Segments.Add(segment);
            Segment target = new Segment(segment.SegmentParts[0].PartID);
            target.EnterForcedEnd = segment.EnterForcedEnd;
            this.SegmentsRight.Add(target);
        }

        public void HandleSegmentPairCreated(Segment segmentLeft, Segment segmentRight)
        {
            this.Segments.Add(segmentLeft);
            this.SegmentsRight.Add(segmentRight);
        }
    }

    /// <summary>The old segment builder's TTX calls, on the built segment matcher.</summary>
    public class TTXSegmentBuilder
    {
        private readonly ISegmentMatcher segmentMatcher;

        public TTXSegmentBuilder(ISegmentMatcher segmentMatcher)
        {
            this.segmentMatcher = segmentMatcher;
        }

        /// <summary>The sentences of the text and the positions between them (none when it is one sentence).</summary>
        public string[] SegmentTextForTTX(string text, out int[] positions, bool source)
        {
            positions = segmentMatcher.GetSplitPositions(text, source).Where(p => p > 0 && p < text.Length).OrderBy(p => p).ToArray();
            List<string> sentences = new List<string>();
            int start = 0;
            foreach (int position in positions)
            {
                sentences.Add(text.Substring(start, position - start));
                start = position;
            }
            sentences.Add(text.Substring(start));
            return sentences.ToArray();
        }

        /// <summary>Counts the white space at the text's start and end; a text of white space only counts as all start.</summary>
        public void WSCountForTTX(StringBuilder text, out int start, out int end)
        {
            start = 0;
            end = 0;
            if (segmentMatcher.IsOnlyWhiteSpace(text.ToString()))
            {
                start = text.Length;
                return;
            }
            segmentMatcher.WhiteSpaceCount(ref start, ref end, text);
        }

        public bool IsOnlyWS(string text)
        {
            return segmentMatcher.IsOnlyWhiteSpace(text);
        }
    }
}
