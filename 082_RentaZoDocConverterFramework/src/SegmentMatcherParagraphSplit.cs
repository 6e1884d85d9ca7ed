using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RentaZo.TranslationEnvironment;

namespace RentaZo.DocConverterFramework.Legacy
{
    /// <summary>
    /// The older segment matcher call ParagraphSplit that 082's older SegmentBuilder (src/SegmentBuilder.cs) makes,
    /// written from its calls on the built matcher's split positions (105's ISegmentMatcher.GetSplitPositions).
    /// </summary>
    public static class SegmentMatcherParagraphSplit
    {
        /// <summary>
        /// Cuts <paramref name="input"/> at the matcher's split positions into pieces that together give the input
        /// back; <paramref name="startArray"/> and <paramref name="endArray"/> get each piece's leading and trailing
        /// white space counts (a white-space-only piece counts as all leading), <paramref name="positions"/> the split
        /// positions inside the input (none when it is one piece). With <paramref name="removeWhiteSpace"/> the pieces
        /// come back trimmed.
        /// </summary>
        public static string[] ParagraphSplit(this ISegmentMatcher segmentMatcher, string input, bool removeWhiteSpace,
            ref ArrayList startArray, ref ArrayList endArray, ref int[] positions, bool source)
        {
            positions = segmentMatcher.GetSplitPositions(input, source).Where(p => p > 0 && p < input.Length).Distinct().OrderBy(p => p).ToArray();
            List<string> pieces = new List<string>();
            int start = 0;
            foreach (int position in positions.Concat(new[] { input.Length }))
            {
                string piece = input.Substring(start, position - start);
                start = position;
                int leading = piece.Length - piece.TrimStart().Length;
                int trailing = leading == piece.Length ? 0 : piece.Length - piece.TrimEnd().Length;
                startArray.Add(leading);
                endArray.Add(trailing);
                pieces.Add(removeWhiteSpace ? piece.Trim() : piece);
            }
            return pieces.ToArray();
        }
    }
}
