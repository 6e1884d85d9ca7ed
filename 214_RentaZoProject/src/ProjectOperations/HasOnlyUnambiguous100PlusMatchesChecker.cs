/*
 * Decides whether a set of fuzzy hits is free of conflicting matches at the top rate, when that
 * rate is 100 or more. Below 100, and for no hits at all, it answers true.
 */
using System;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.ProjectOperations
{
    static class HasOnlyUnambiguous100PlusMatchesChecker
    {
        internal static bool CheckHits(IFuzzyHit[] hits)
        {
            if (hits == null || hits.Length == 0)
            {
                return true;
            }

            // Null hits count as rate 0 here, and they are dropped by the filter below. If every
            // hit is null, the maximum is 0 and the method returns true.
            int highestMatchRate = hits.Max(h => h == null ? 0 : h.MatchRate);

            if (highestMatchRate < 100)
                return true;

            var highestMatchRateHits = hits.Where(h => h != null && h.MatchRate == highestMatchRate).ToArray();

            if (highestMatchRateHits.Length == 1)
                return highestMatchRateHits.First().Unambiguity != UnambiguityCheckResult.Ambiguous;
            else {
                // Hits at the top rate pass together only if none is ambiguous and all share this
                // target segment. For example, two 101 hits with equal targets return true, while
                // differing targets return false.
                Segment targetSegmentOfFirstHit = highestMatchRateHits[0].TargetSegment;

                return highestMatchRateHits.All(h => h.Unambiguity != UnambiguityCheckResult.Ambiguous
                                                && h.TargetSegment.Equals(targetSegmentOfFirstHit));
            }
        }
    }
}
