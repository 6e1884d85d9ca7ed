/*
 * Result of filtering by character ranges: a match flag and the matched ranges.
 */
using RentaZo.CoreStructures;
using System.Collections.Generic;

namespace RentaZo.Translation
{
    /// <summary>
    /// result of filter by char ranges
    /// </summary>
    public class FilteringMatch
    {
        public readonly bool HasMatch;
        public readonly List<CharRange> Matches;

        /// <summary>
        /// Both values are stored as given; the list is kept by reference.
        /// </summary>
        public FilteringMatch(bool hasMatch, List<CharRange> matches)
        {
            this.HasMatch = hasMatch;
            this.Matches = matches;
        }
    }
}
