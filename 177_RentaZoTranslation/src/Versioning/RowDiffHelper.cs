/*
 * Decides whether two segments match by comparing null-ness, then text, then inline tags, then
 * per-character formatting flags, returning false at the first difference. Only the tag comparison
 * can be relaxed, to ignore attributes; text and formatting are always compared strictly.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.Translation.Versioning
{
	internal static class RowDiffHelper
	{
        /// <summary>
        /// Compares Flags character by character over the length of s1's text, so it relies on the
        /// caller having already found the texts equal. A null text counts as equal.
        /// </summary>
        private static bool formattingEqual(Segment s1, Segment s2)
        {
            if (s1.Text == null)
                return true;
            for (int i = 0; i < s1.Text.Length; ++i)
            {
                if (s1[i].Flags != s2[i].Flags)
                    return false;
            }
            return true;
        }

        private static bool matchTags(InlineTag[] tl1, InlineTag[] tl2, bool permissiveTagCompare)
        {
            // Tags must match in count and in order; permissive mode skips attribute comparison,
            // while strict mode compares names, values and locations.
            if (tl1.Length != tl2.Length)
                return false;
            for( int i = 0; i < tl1.Length; ++i )
            {
                if (InlineTag.Equals(tl1[i], tl2[i], permissiveTagCompare ? InlineTag.AttributeComparisonLevel.NoComparison : InlineTag.AttributeComparisonLevel.NameValueLocationComparison) == false)
                    return false;
            }
            return true;
        }

        public static bool SegmentsEqual(Segment s1, Segment s2, bool permissiveTagCompare)
        {
            // Casting to object makes these reference null tests even if Segment overloads ==.
            if ((object)s1 == null)
            {
                if ((object)s2 == null)
                    return true;
                else
                    return false;
            }
            else if ((object)s2 == null)
            {
                return false;
            }

            if (s1.Text == null && s2.Text != null)
                return false;
            if (s1.Text != null && s2.Text == null)
                return false;
            // Two null texts pass the checks above and match here.
            if (s1.Text != s2.Text)
                return false;

            // Tag arrays that are null on both sides count as equal; null on only one side fails.
            if (s1.ITags == null && s2.ITags != null)
                return false;
            if (s1.ITags != null && s2.ITags == null)
                return false;
            if (s1.ITags != null && s2.ITags != null && matchTags(s1.ITags, s2.ITags, permissiveTagCompare) == false)
                return false;

            // Runs last because it indexes both segments by s1's text length, which is safe only
            // once the texts are known to be equal.
            if (formattingEqual(s1, s2) == false)
                return false;

            return true;
        }
	}
}
