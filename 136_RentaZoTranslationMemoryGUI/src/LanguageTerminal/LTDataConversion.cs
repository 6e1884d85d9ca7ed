/*
 * Converts data between the LanguageTerminal web service proxy types and the local translation
 * memory types, in both directions. A remote memory's description is first turned into a
 * TMGlobalInfo, and that object's Name and OriginalGuid are then stamped onto every hit and
 * concordance item converted from service results, so ToGlobalInfo has to run before ToHits or
 * ToRentaZoConcordanceResult. Segments travel over the wire as XML strings and are turned into
 * segment objects and back through SegmentXml. The remaining methods build query segments and
 * lookup or concordance requests from local lookup parameters and settings.
 */
using System;
using TMInfo = RentaZo.Common.LanguageTerminal.Proxies.TMTBService.TMInfo;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.LanguageTerminal.Proxies.TMTBService;
using TMHit = RentaZo.TranslationMemory.Common.TMHit;
using Language = RentaZo.Languages.Language;
using ConcordanceResult = RentaZo.CoreStructures.ConcordanceResult;
using ConcordanceItem = RentaZo.CoreStructures.ConcordanceItem;
using RangeInfo = RentaZo.CoreStructures.RangeInfo;
using TranslationRangeInfo = RentaZo.CoreStructures.TranslationRangeInfo;
using ConcordanceError = RentaZo.CoreStructures.ConcordanceError;
using ConcTransItem = RentaZo.CoreStructures.ConcTransItem;
using ConcordanceRequest = RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ConcordanceRequest; // 083's own ConcordanceRequest (TMQuery.cs) is built too

namespace RentaZo.TranslationMemory.GUI.LanguageTerminal
{
	/// <summary>
	/// Conversion methods for converting data objects from LanguageTerminal web services sto rentaZo objects and back.
	/// </summary>
	static class LTDataConversion
	{
		public static TMGlobalInfo ToGlobalInfo(this TMInfo info)
		{
			// Remote memories get fixed placeholder dates for both timestamps, and the only
			// writable flag is taken from the service access level: writing is allowed only when
			// the level is ReadWrite (the memory is read-only otherwise). The older optimization
			// preference argument has no counterpart in the current info.
			TMGlobalInfo retval = new TMGlobalInfo(TMType.Remote, info.FriendlyName, "", "Language Terminal | " + info.TMOwner,
				new LanguagePair(new Language(info.SourceLanguageCode), new Language(info.TargetLanguageCode)), 
				info.Domain, info.Subject, "",
				info.TMOwner, info.Client, info.Project,
				false, false, false, true,
				info.AccessLevel != ResourceAccessLevel.ReadWrite, false, false,
				new DateTime(1990, 01, 01, 12, 30, 30), new DateTime(1990, 01, 01, 12, 30, 30),
				TMEngineType.OldTMEngine,
				DBSchemaState.Compatible);
			// Guid.Parse throws if TMGuid is null or not in a GUID format. OriginalGuid is the
			// identity that ToRentaZoHit and ToRentaZoConcordanceItem later copy into each result.
			retval.OriginalGuid = Guid.Parse(info.TMGuid);
			return retval;
		}

		public static TMEntry ToEntry(this TranslationUnit tu)
		{
			// One converter serves all four XML fields of the unit: source, target, and the
			// preceding and following context segments.
			var converter = new SegmentXml();
			var sourceSegment = converter.Xml2Segment(tu.SourceSegment);
			var targetSegment = converter.Xml2Segment(tu.TargetSegment);
			// When the service left Modifier null, the creator is used as the last modifier. Both
			// flags are false and no roles are set.
			var entry = new TMEntry(
				sourceSegment,
				targetSegment,
				false,
				false,
				Roles.None,
				tu.Modified,
				tu.Modifier ?? tu.Creator,
				tu.Created, tu.Creator,
				tu.Subject, tu.Domain, tu.Client, tu.Project, tu.Document,
				converter.Xml2Segment(tu.PrecedingSegment),
				converter.Xml2Segment(tu.FollowingSegment),
				tu.ContextID, null);
			// Key is copied after construction so the service's key survives the round trip, and
			// ToTranslationUnit writes it back unchanged.
			entry.Key = tu.Key;

			return entry;
		}

        /// <summary>
        /// Mirrors ToEntry field for field, but with no fallback in this direction. UserName goes
        /// to Modifier as it is, so a null UserName is sent as null.
        /// </summary>
        public static TranslationUnit ToTranslationUnit(this TMEntry entry)
        {
            var converter = new SegmentXml();
            return new TranslationUnit
            {
                SourceSegment = converter.Segment2Xml(entry.SourceSegment),
                TargetSegment = converter.Segment2Xml(entry.TargetSegment),
                Modified = entry.Modified,
                Modifier = entry.UserName,
                Created = entry.CreationDate,
                Creator = entry.CreatingUser,
                Subject = entry.Subject,
                Domain = entry.Domain,
                Client = entry.ClientID,
                Project = entry.ProjectID,
                Document = entry.Document,
                PrecedingSegment = converter.Segment2Xml(entry.PrecedingSegment),
                FollowingSegment = converter.Segment2Xml(entry.FollowingSegment),
                ContextID = entry.ContextID,
                Key = entry.Key
            };
        }

        public static TranslationUnit[] ToTranslationUnits(this IEnumerable<TMEntry> entries)
        {
	        // ToArray forces every entry to be converted at once, so a conversion failure surfaces
	        // here and not at a later enumeration.
	        return entries.Select(e => e.ToTranslationUnit()).ToArray();
        }

        public static ArrayOfstring ToArrayOfstring(this IEnumerable<string> input)
        {
	        // Null input gives null rather than an empty list, and an empty sequence gives an
	        // empty list. CreateConcordanceRequest relies on this to pass an absent
	        // TargetFilterStrings through as null.
	        if (input == null)
	        {
		        return null;
	        }

	        var retval = new ArrayOfstring();
	        foreach (var s in input)
	        {
		        retval.Add(s);
	        }

	        return retval;
        }

        public static IEnumerable<TMHit> ToHits(this TMHitsPerSegment hits, TMGlobalInfo globalInfo, bool reverseLookup)
        {
	        // hits.TMHits is read at call time, but Select is deferred. Each hit is therefore
	        // converted only when the result is enumerated, and again on every further
	        // enumeration.
	        return hits.TMHits.Select(s => s.ToRentaZoHit(globalInfo, reverseLookup));
        }

        public static TMHit ToRentaZoHit(this RentaZo.Common.LanguageTerminal.Proxies.TMTBService.TMHit hit,
            TMGlobalInfo tmGlobalInfo, bool reverseLookup)
        {
            // The memory's name and guid come from tmGlobalInfo, not from the hit, so every hit
            // from one memory carries the same identity.
            return new TMHit(tmGlobalInfo.OriginalGuid, reverseLookup, tmGlobalInfo.Name, hit.TransUnit.ToEntry(), hit.MatchRate, 0, UnambiguityCheckResult.Undefined);
        }

        public static ConcordanceResult ToRentaZoConcordanceResult(this RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ConcordanceResult res, TMGlobalInfo tmGlobalInfo, bool reverseLookup)
        {
            // Each of the three arrays is null-checked on its own, so a missing part stays null
            // while the others are still converted. TotalResultsNum is copied from the service,
            // not counted from ResultArr.
            return new ConcordanceResult()
            {
                TotalResultsNum = res.TotalConcResult,
                ResultArr = res.ConcResult == null ? null : res.ConcResult.Select(s => s.ToRentaZoConcordanceItem(tmGlobalInfo, reverseLookup)).ToArray(),
                Errors = res.Errors == null ? null : res.Errors.Select(s => s.ToRentaZoError()).ToArray(),
                ConcTransArr = res.ConcTransResult == null ? null : res.ConcTransResult.Select(s => s.ToRentaZoTransItem()).ToArray()
            };
        }

        public static ConcordanceItem ToRentaZoConcordanceItem(this RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ConcordanceItem item, 
            TMGlobalInfo tmGlobalInfo, bool reverseLookup)
        {
            // Unlike the arrays in ToRentaZoConcordanceResult, both range lists are read without
            // a null check, so an item without text or translation ranges throws here.
            return new ConcordanceItem(
                reverseLookup,
                item.TMEntry.ToEntry(),
                tmGlobalInfo.Name,
                tmGlobalInfo.OriginalGuid,
                item.ConcordanceTextRanges.Select(s => s.ToRangeInfo()).ToList(),
                item.ConcordanceTranslationRanges.Select(s => s.ToTranslationRangeInfo()).ToList());
        }

        public static RangeInfo ToRangeInfo(this RentaZo.Common.LanguageTerminal.Proxies.TMTBService.RangeInfo rangeInfo)
        {
            // Start and Length are copied unchanged; no offset is adjusted.
            return new RangeInfo(rangeInfo.Start, rangeInfo.Length);
        }

        public static TranslationRangeInfo ToTranslationRangeInfo(this RentaZo.Common.LanguageTerminal.Proxies.TMTBService.TranslationRangeInfo tri)
        {
            // Same as ToRangeInfo, plus the per-range Score.
            return new TranslationRangeInfo(tri.Start, tri.Length, tri.Score);
        }

        public static ConcordanceError ToRentaZoError(this RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ConcordanceError error)
        {
            // Only ErrorType and QueryPart are carried over.
            return new ConcordanceError()
            {
                ErrorType = error.ErrorType,
                QueryPart = error.QueryPart,
            };
        }

        public static ConcTransItem ToRentaZoTransItem(this RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ConcTransItem transItem)
        {
            return new ConcTransItem(transItem.Score, transItem.Expression);
        }

        /// <summary>
        /// Always returns a one-element array, because the service takes an array even when a
        /// single segment is being looked up.
        /// </summary>
        public static QuerySegment[] CreateQuerySegment(BasicLookupParams lookupParams)
        {
	        var converter = new SegmentXml();
            return new[]
		    {
			    new QuerySegment
			    {
				    Segment = converter.Segment2Xml(lookupParams.Segment),
				    PrecedingSegment = converter.Segment2Xml(lookupParams.PrecedingSegment),
				    FollowingSegment = converter.Segment2Xml(lookupParams.FollowingSegment),
				    ContextID = lookupParams.ContextId,
			    },
		    };
        }

        /// <summary>
        /// Element i of the result is built from items[i], so the output has the same length and
        /// order as the input. A null items array throws at items.Length.
        /// </summary>
        public static QuerySegment[] ToQuerySegments(this BatchLookupBestItem[] items)
		{
            // One converter is shared by every item in the loop.
            SegmentXml converter = new SegmentXml();
            var retval = new QuerySegment[items.Length];
		    for (var i = 0; i < items.Length; ++i)
		    {
			    retval[i] = new QuerySegment
			    {
				    Segment = converter.Segment2Xml(items[i].Segment),
				    PrecedingSegment = converter.Segment2Xml(items[i].PrecedingSegment),
				    FollowingSegment = converter.Segment2Xml(items[i].FollowingSegment),
				    ContextID = items[i].ContextId,
			    };
		    }

		    return retval;

		}

        public static LookupSegmentRequest CreateLookupSegmentRequest(bool bestOnly, int matchThresholdOverride, TMSettings settings, bool reverseLookup)
        {
	        // Any override above -1 replaces the settings threshold. For example, an override of
	        // 75 sends 75, while an override of -1 sends settings.MatchThreshold, say 70.
	        // OnlyUnambiguous is always false here.
	        return new LookupSegmentRequest()
	        {
		        OnlyBest = bestOnly,
		        MatchThreshold = matchThresholdOverride > -1 ? matchThresholdOverride : settings.MatchThreshold,
		        ReverseLookup = reverseLookup,
		        OnlyUnambiguous = false,
		        // The service's three levels stand in the same order as the settings' (Exact, DifferentAttrvals, DifferentNames).
		        InlineTagStrictness = (InlineTagStrictness)settings.ITagStrictness, 
		        AdjustFuzzyMatches = settings.AdjustFuzzyHits
	        };
        }

        public static ConcordanceRequest CreateConcordanceRequest(ConcordanceSettings settings,
            bool reverseLookup)
        {
            // When TransSettings is null, the request falls back to AbsScoreLimit 0,
            // RelScroreLimit 0 and TopScoreCount 1000. SortData is read without a null check, so
            // it must be set. TargetFilterStrings may be null because ToArrayOfstring handles
            // that.
            return new ConcordanceRequest
            {
                AbsScoreLimit = settings.TransSettings?.AbsScoreLimit ?? 0,
                Ascending = settings.SortData.Ascending,
                CaseSensitive = settings.CaseSensitive,
                Column = settings.SortData.Column,
                FirstLast = settings.SortData.FirstLast,
                IgnorePunctuation = settings.IgnorePunctuation,
                Meta = settings.SortData.Meta,
                NumericEquivalence = settings.NumericEquivalence,
                RelScroreLimit = settings.TransSettings?.RelScoreLimit ?? 0,
                ReverseLookup = reverseLookup,
                TargetFilterStrings = settings.TargetFilterStrings.ToArrayOfstring(),
                TopScoreCount = settings.TransSettings?.TopScoreCount ?? 1000,
            };
        }
    }
}
