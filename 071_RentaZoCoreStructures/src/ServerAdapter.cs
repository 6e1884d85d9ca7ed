using System;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Linq;


using Bridarix.Utils;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Adapts a SegmentBuilder to ICharBasedCollection so that generic char-based code can read and
    /// build segments while keeping each character's flags and tags.
    /// </summary>
    internal class SegmentBuilderAdapter : ICharBasedCollection
    {
        public SegmentBuilder Data { get; private set; }
        public SegmentBuilderAdapter(SegmentBuilder data)
        {
            this.Data = data;
        }
        #region ICharBasedCollection Members

        public int Length
        {
            get { return Data.Length; }
        }

        public char this[int ix]
        {
            get { return Data.GetElementAt(ix).CharValue; }
        }

        public void Append(char c, ICharBasedCollection sourceColl, int sourceIX)
        {
            // The source collection must be a SegmentBuilder or an adapter around one; any other
            // collection type makes src null and the next line throws.
            SegmentBuilderAdapter srcAdapter = sourceColl as SegmentBuilderAdapter;
            SegmentBuilder src = srcAdapter != null ? srcAdapter.Data : sourceColl as SegmentBuilder;
            FormattedChar formchr = src.GetElementAt(sourceIX);

            // The object replacement character marks a structural tag, so a structural tag
            // carrying the source flags is appended instead of the raw char.
            if (formchr.CharValue == '\uFFFC')
            {
                this.Data.AppendStructuralTag(formchr.Flags, null);
            }
            else if (formchr.CharValue == '\uFFFD')
            {
                // The replacement character marks an inline tag, whose object is fetched from the
                // source position so the tag itself is copied, not just its marker.
                InlineTag tag = src.GetInlineTagAt(sourceIX);
                this.Data.AppendInlineTag(tag, formchr.Flags, null);
            }
            else
            {
                // For ordinary text the passed char is used, but formatting flags still come from
                // the source element at sourceIX.
                this.Data.AppendFormattedChar(new FormattedChar(c, formchr.Flags), null);
            }
        }

        #endregion
    }

    public static class SegmentDiffHelper
    {
        /// <summary>
        /// Finds the differing middle of two segments after trimming the common prefix and suffix,
        /// then widens it to word boundaries. For "the red car" against "the blue car" the result
        /// is "red" and "blue", with difRange covering 4 to 8 in other.
        /// </summary>
        public static void ExtractSegmentDif(SegmentFinalView one, SegmentFinalView other, out Segment origDifHighlight, 
            out Segment otherDifHighlight, out IntRange difRange)
        {
            // 'from' iterator
            int iFrom = 0;

            // ------------------------------------------------------------------------
            // iterate from the beginning of the two segments where the two of them is equal
            // ------------------------------------------------------------------------
            while (isMatch(one, iFrom, other, iFrom))
                ++iFrom;

            // 'to' iterators
            int iToOrig = one.Length - 1;
            // iFrom is shared by both segments because the common prefix has the same length in
            // each.
            int iToOther = other.Length - 1;

            // special case -- empty segments
            if (iToOrig == -1 && iToOther == -1)
            {
                origDifHighlight = Segment.Empty;
                otherDifHighlight = Segment.Empty;
                // With two empty segments there is no difference, so the range starts at -1 with
                // zero length.
                difRange = IntRange.CreateFromStartLength(-1, 0);
                return;
            }

            // ------------------------------------------------------------------------
            // iterate from the end of the two segments where the two of them is equal
            // ------------------------------------------------------------------------
            while (isMatch(one, iToOrig, other, iToOther) && iToOrig >= iFrom && iToOther >= iFrom)
            {
                --iToOrig;
                --iToOther;
            }

            // ------------------------------------------------------------------------
            // We adjust the 'from' left to go over words instead of chars
            // ------------------------------------------------------------------------

            // iterate 'from' left until a delimiter is found in either segment
            if( !((iFrom >= other.Length || isDelimiter(other[iFrom])) && (iFrom >= one.Length || isDelimiter(one[iFrom]))) )
                for (; iFrom > 0; --iFrom)
                    if (isDelimiter(one[iFrom - 1]) || isDelimiter(other[iFrom - 1]))
                        break;

            // ------------------------------------------------------------------------
            // We adjust the 'to' indicators right to go over words right
            // ------------------------------------------------------------------------
            if ( !((iToOrig < 0 || isDelimiter(one[iToOrig])) && (iToOther < 0 || isDelimiter(other[iToOther]))) )
            {
                // Remembers whether one's end was on a delimiter before it was extended, since the
                // extension below changes iToOrig.
                bool wasDelimiterAtTheSearchStartPos = false;
                if (iToOrig > -1)
                    wasDelimiterAtTheSearchStartPos = isDelimiter(one[iToOrig]);

                // iterate to right until delimitim be found
                if (iToOrig > -1 || !isDelimiter(other[iToOther]))
                    for (; iToOrig < one.Length - 1; ++iToOrig)
                        if (isDelimiter(one[iToOrig + 1]))
                            break;

                // iterate to right until delimitim be found
                if (iToOther > -1 || !wasDelimiterAtTheSearchStartPos)
                    if (iToOrig != -1 || !isDelimiter(other[iToOther]))
                        for (; iToOther < other.Length - 1; ++iToOther)
                            if (isDelimiter(other[iToOther + 1]))
                                break;
            }

            // ------------------------------------------------------------------------
            // Fill the out variables with the real values
            // ------------------------------------------------------------------------
            origDifHighlight = one.Subsegment(iFrom, iToOrig - iFrom + 1);
            otherDifHighlight = other.Subsegment(iFrom, iToOther - iFrom + 1);
            // The range is expressed in the positions of other, not one.
            difRange = IntRange.CreateFromStartEnd(iFrom, iToOther + 1);
        }

        /// <summary>
        /// Inline and structural tag markers count as word boundaries along with whitespace and
        /// punctuation.
        /// </summary>
        private static bool isDelimiter(FormattedChar c)
        {
            // marker, whitespace and punctuation are delimiters
            return c.IsMarker || char.IsWhiteSpace(c.CharValue) || char.IsPunctuation(c.CharValue);
        }

        /// <summary>
        /// Indexes outside either segment never match, which ends both the prefix and suffix scans
        /// without a separate bounds check.
        /// </summary>
        private static bool isMatch(SegmentFinalView seg1, int idx1, SegmentFinalView seg2, int idx2)
        {
            if (idx1 < 0 || (idx2 < 0))
                return false;

            if (idx1 >= seg1.Length || idx2 >= seg2.Length)
                return false;

            if( !seg1[idx1].Equals( seg2[idx2] ) )
                return false;

            // Equal marker characters are not enough for inline tags; the tag objects at both
            // positions must also be equal.
            return !seg1[idx1].IsInlineTag || seg1.GetInlineTagAtPos(idx1).Equals(seg2.GetInlineTagAtPos(idx2));
        }
    }
}
