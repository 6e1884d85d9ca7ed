/*
 * Prepares the parameters of an NGTM lookup from RentaZo query data. ToTMSettings merges up to
 * three filter groups, chooses the LSC options and packs the query limits and flags into
 * TMSettings. ToLookupQuery converts the segment and serializes its neighbours into context
 * strings through ContextHelpers.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using static NGTM.Model.Commands.Lookup;
using NGTM.Model.Extensions;

namespace NGTM.Model.Helpers
{
    public static class LookupHelpers
    {
        public static TMSettings 
            ToTMSettings(
                System.Guid tmGuid,
                TMQueryInfo queryInfo,
                bool bestOnly,
                bool unambiguityCheck,
                bool simplifiedSpectreProcessing,
                ServerLookupParams lookupParams = null,
                LSCOptions lscOptions = null)
        {
            FilterGroup filterGroup1 = queryInfo.TMFilter?.ToNGTMFilterGroup();
            FilterGroup filterGroup2 = queryInfo.UserPenalties?.ToNGTMFilterGroup();
            // Unlike the first two calls, this one is made even when lookupParams is null, so the
            // extension method decides what a missing lookupParams yields.
            FilterGroup filterGroup3 = lookupParams.ToNGTMFilterGroup(tmGuid);

            FilterSettings fs = null;

            bool hasFilter1 = filterGroup1 != null;
            bool hasFilter2 = filterGroup2 != null;
            bool hasFilter3 = filterGroup3 != null;

            // FilterSettings stays null when no group exists. Otherwise it lists the groups in the
            // order TM filter, user penalties, lookup parameters.
            if (hasFilter1 || hasFilter2 || hasFilter3)
            {
                var filters = new List<FilterGroup>();
                if (hasFilter1)
                    filters.Add(filterGroup1);
                if (hasFilter2)
                    filters.Add(filterGroup2);
                if (hasFilter3)
                    filters.Add(filterGroup3);
                fs = new FilterSettings(filters);
            }

            // When lookupParams is present, its LscOptions win even if they are null; in that case
            // the lscOptions argument is ignored and suggestions are off.
            var lscOptions2Use = lookupParams != null ? lookupParams.LscOptions : lscOptions;

            // Without options every optional field is null. Otherwise the int lengths and counts
            // are cast to uint?.
            var lscSettings = new LSCSettings(
                lscOptions2Use != null, // suggest only if there were LSC options provided
                lscOptions2Use?.ShowShortFragments,
                lscOptions2Use?.ShowRareFragments,
                (uint?)lscOptions2Use?.MinLengthWords,
                (uint?)lscOptions2Use?.MinLengthAlfaChars,
                (uint?)lscOptions2Use?.minLengthAsianChars,
                (uint?)lscOptions2Use?.minHitCount);

            // Hit limit and both thresholds are cast from int to uint. The argument order must
            // match the TMSettings constructor, since most flags are positional bools that the
            // compiler cannot tell apart.
            var ret = new TMSettings(
                (uint)queryInfo.HitLimit,
                (uint)queryInfo.MatchThreshold,
                (uint)queryInfo.MatchThresholdPretranslate,
                queryInfo.InlineTagStrictness.ToNGTMTagStrictness(),
                bestOnly,
                unambiguityCheck,
                queryInfo.IsForPackageCreation,
                queryInfo.ReportExactMatchIfNumbersReplaced,
                queryInfo.AdjustFuzzyHits,
                queryInfo.ReverseLookup,
                simplifiedSpectreProcessing,
                lscSettings,
                fs);
            return ret;
        }

        public static Query ToLookupQuery(
            RentaZo.CoreStructures.Segment segment, RentaZo.CoreStructures.Segment precedingSegment, RentaZo.CoreStructures.Segment followingSegment, string contextId)
        {
            // Either context string is null when its neighbour segment is absent; contextId is
            // passed through unchanged.
            var sourceSegment = segment.ToNGTMSegment();
            (string p, string n) = ContextHelpers.ToNGTMPNContext(precedingSegment, followingSegment);
            var query = new Query(sourceSegment, p, n, contextId);
            return query;
        }
    }
}
