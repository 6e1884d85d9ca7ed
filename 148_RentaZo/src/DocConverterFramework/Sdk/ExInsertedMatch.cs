using System;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// An inserted match: a fuzzy match, a machine translation or an XTranslate segment.
    /// </summary>
    public class ExInsertedMatch
    {
        public const Byte MatchTypeFuzzy = 0;
        public const Byte MatchTypeMT = 1;
        public const Byte MatchTypeXTranslate = 2;

        /// <summary>
        /// Indicates the type of match, MatchTypeFuzzy, MatchTypeMT or MatchTypeXTranslate
        /// </summary>
        public readonly Byte MatchType;
        /// <summary>
        /// The source part of fuzzy match, machine translation or XTranslate
        /// </summary>
        public readonly ExSegment Source;
        /// <summary>
        /// The target part of fuzzy match, machine translation or XTranslate
        /// </summary>
        public readonly ExSegment Target;
        /// <summary>
        /// The wording of the match source, if available, or empty string.
        /// </summary>
        public readonly string MatchSource = "";
        /// <summary>
        /// The match rate of fuzzy match, or the confidence of machine translation,
        /// or 102 for XTranslate
        /// </summary>
        public readonly int MatchRate;
        /// <summary>
        /// This flag is true if there are multiple 100% matches found for this segment.
        /// This is an optional info and it is false by default.
        /// </summary>
        public readonly bool MultipleExactMatches;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="matchType">The match type, MatchTypeFuzzy, MatchTypeMT or MatchTypeXTranslate.</param>
        /// <param name="source">Source part of the fuzzy match, machine translation or XTranslate.</param>
        /// <param name="target">Target part of the fuzzy match, machine translation or XTranslate.</param>
        /// <param name="matchSource">Wording of the match source, or null.</param>
        /// <param name="matchRate">Match rate or MT confidence.</param>
        /// <param name="multipleExactMatches">Whether there are multiple 100% matches for this segment.</param>
        public ExInsertedMatch(Byte matchType, ExSegment source, ExSegment target, string matchSource, int matchRate, bool multipleExactMatches)
        {
            // Only the three declared type constants are accepted; any other byte throws.
            if (matchType != MatchTypeFuzzy && matchType != MatchTypeMT && matchType != MatchTypeXTranslate)
            {
                throw new ArgumentOutOfRangeException("matchType");
            }
            if (matchRate < 0)
            {
                throw new ArgumentOutOfRangeException("matchRate");
            }
            // XTranslate must carry exactly 102, while other types accept any rate of zero or
            // more, including values over 100.
            if (matchType == MatchTypeXTranslate && matchRate != 102)
            {
                throw new ArgumentException("XTranslate should have 102 match rate");
            }

            MatchType = matchType;
            Source = source;
            Target = target;
            // A null match source becomes an empty string, so MatchSource is never null.
            MatchSource = matchSource ?? "";
            MatchRate = matchRate;
            MultipleExactMatches = multipleExactMatches;
        }
    }
}
