using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    /// <summary>
    /// Splits the analyzed segment into separate ranges by the tags' texts in the segment
    /// </summary>
    internal class SegmentByTagSplitter : ISegmentByTagSplitter
    {
        public List<NoTagRange> SplitByTags(Segment sourceSegment)
        {
            var ranges = new List<NoTagRange>();
            int segmentStartIndex = 0;
            AnalyzedSegment analyzedSegment = AnalyzedSegment.BuildWords(sourceSegment);

            foreach (var tag in analyzedSegment.Tags)
            {
                var tagStart = tag.Pos;
                if (tagStart > segmentStartIndex)
                {
                    var range = CreateNoTagRange(sourceSegment, segmentStartIndex, tagStart);
                    if (range != null)
                    {
                        ranges.Add(range);
                    }
                    segmentStartIndex = tagStart;
                }
            }
            // The rest
            if (segmentStartIndex != sourceSegment.FinalView.PlainText.Length)
            {
                var range = CreateNoTagRange(sourceSegment, segmentStartIndex, sourceSegment.FinalView.PlainText.Length);
                if (range != null)
                {
                    ranges.Add(range);
                }
            }

            return ranges;
        }

        private static NoTagRange CreateNoTagRange(Segment sourceSegment, int start, int end)
        {
            // We only trim the actual display text, to not lose the positions of the original text
            // If there is nothing to trim, no bad effects
            string displayString = sourceSegment.FinalView.PlainText.Substring(start, end - start);
            int trimmedBeginningCharacters = displayString.Length; // One of the outputs of this method, later used to get the positions relative to the full segment
            displayString = displayString.TrimStart(default);
            trimmedBeginningCharacters -= displayString.Length;
            displayString = displayString.TrimEnd(default);

            if (string.IsNullOrEmpty(displayString))
            {
                return null;
            }

            // Keep the original flags, because the WordsInNumber finder needs them
            var sb = new SegmentBuilder();
            for (int i = 0; i < displayString.Length; i++)
            {
                int idx = sourceSegment.FinalView.FormattedTextPosFromPlain(start + trimmedBeginningCharacters + i, true);
                sb.AppendChar(displayString[i], sourceSegment.FinalView[idx].Flags, null);
            }
            var rangeSegment = sb.ToSegment().FinalText;
            return new NoTagRange(start + trimmedBeginningCharacters, rangeSegment);
        }
    }
}
