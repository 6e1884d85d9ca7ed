/*
 * Result of filtering by integer ranges: a match flag and the matched ranges, both stored as
 * given.
 */
using RentaZo.CoreStructures;
using System.Collections.Generic;
using Bridarix.Utils;

namespace RentaZo.Translation
{
    /// <summary>
    /// result of filter by int ranges
    /// </summary>
    public class FilteringTextMatch
    {
        public readonly bool HasMatch;
        public readonly List<IntRange> Matches;

        public FilteringTextMatch(bool hasMatch, List<IntRange> matches)
        {
            this.HasMatch = hasMatch;
            this.Matches = matches;
        }

    }
}
