using RentaZo.CoreStructures;
using System;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>This class is the result of the extraction of the lookup results, it is more lightweight 
    /// and it is safe to place it into the cache at the TM-server side.</summary>
    public class FuzzyResultExtract
    {
        public readonly int MatchRate;
        public readonly DateTime Modified;
        public readonly string Modifier; 
        public readonly string ResourceName;
        public readonly Segment TargetSegment;

        /// <summary>
        /// A null modifier is stored as an empty string, so Modifier is never null; the resource
        /// name and segment are kept as given.
        /// </summary>
        public FuzzyResultExtract(int matchRate, DateTime modified, string modifier, string resourceName, Segment targetSegment)
        {
            this.MatchRate = matchRate;
            this.Modified = modified;
            this.Modifier = modifier ?? String.Empty;
            this.ResourceName = resourceName;
            this.TargetSegment = targetSegment;
        }

        /// <summary>
        /// Lower match rate sorts first; on equal rate the newer entry sorts later, so the best
        /// match ends up last after an ascending sort. Entries with equal rate and modified time
        /// compare as 0.
        /// </summary>
        public static int BestMatchComparison(FuzzyResultExtract r1, FuzzyResultExtract r2)
        {
            if (r1.MatchRate < r2.MatchRate)
            {
                return -1;
            }
            else if (r1.MatchRate > r2.MatchRate)
            {
                return 1;
            }
            else if (r1.Modified > r2.Modified)
            {
                return 1;
            }
            else
            {
                return r1.Modified == r2.Modified ? 0 : -1;
            }
        }

        /// <summary>
        /// Newer entries sort later; ties return 0.
        /// </summary>
        public static int MostRecentMatchComparison(FuzzyResultExtract r1, FuzzyResultExtract r2)
        {
            if (r1.Modified > r2.Modified)
            {
                return 1;
            }
            else
            {
                return r1.Modified == r2.Modified ? 0 : -1;
            }
        }
    }
}
