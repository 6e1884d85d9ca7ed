/*
 * Converts corpus lookup result DTOs into the client's lookup types. ToLookupResults maps each
 * segment result through ToCorpusSegmentLookupResult, which maps hits through ToCorpusHit; that in
 * turn builds rows with ToCorpusResultRow and hit sources with ToCorpusHitSources. Exception infos
 * become CorpusLookupException instances holding the message and the reported exception type name.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterConfiguration;
using RentaZo.Languages;
using RentaZo.Networking.Common.HeavyResources.Converters;
using RentaZo.Networking.Common.HeavyResources.LiveDocs.Models;
using RentaZo.Networking.Common.HeavyResources.Models;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI.CorpusManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.ReferenceDocuments.GUI.Converters
{
    public static class CorpusLookupDtoConverterExtensions
    {
        /// <summary>
        /// Results must be non-null because it is enumerated directly. A null ExceptionInfos gives
        /// a null Exceptions array, not an empty one.
        /// </summary>
        public static LookupResults ToLookupResults(this LookupResultsDto results)
        {
            return new LookupResults
            {
                Results = results.Results.Select(r => ToCorpusSegmentLookupResult(r)).ToArray(),
                Exceptions = results.ExceptionInfos?.Select(e => new CorpusLookupException(e.Message, e.ExceptionType)).ToArray()
            };
        }

        public static CorpusSegmentLookupResult ToCorpusSegmentLookupResult(this CorpusSegmentLookupResultDto result)
        {
            // Null hit or LSC hit lists become empty arrays, so callers get arrays here and not
            // null.
            return new CorpusSegmentLookupResult
            {
                CorpusHits = result.CorpusHits?.Select(c => ToCorpusHit(c)).ToArray() ?? System.Array.Empty<CorpusHit>(),
                LSCHits = result.LSCHits?.Select(l => l.ToLscHit()).ToArray() ?? System.Array.Empty<LSCHit>(),
            };
        }

        public static CorpusHit ToCorpusHit(this CorpusHitDto hit)
        {
            // Whole-segment hits use the shorter constructor with no fragment data. Fragment hits
            // also pass BelowFuzzyThreshold and the converted FragmentRanges, which must then be
            // non-null.
            if (!hit.FragmentHit)
            {
                return new CorpusHit(hit.MatchRate,
                    hit.FreckleFlags,
                    hit.CorpusName, hit.CorpusGuid,
                    hit.CorpusRow.ToCorpusResultRow());
            }
            else
            {
                return new CorpusHit(hit.MatchRate, hit.BelowFuzzyThreshold, hit.FreckleFlags,
                    hit.FragmentRanges.Select(f => f.ToRangeInfo()).ToList(),
                    hit.CorpusName, hit.CorpusGuid,
                    hit.CorpusRow.ToCorpusResultRow());
            }
        }

        public static CorpusResultRow ToCorpusResultRow(this CorpusResultRowDto row)
        {
            // Null source or target segments stay null, and null Keywords become an empty list.
            // The hit source enum goes through ToCorpusHitSources, so an unmapped value throws
            // while the row is built.
            return new CorpusResultRow(row.SourceSegment?.ToSegment(), row.TargetSegment?.ToSegment(),
                row.DocumentGuid, row.DocumentName, row.DocumentRowIndex,
                row.AlignmentFinished, row.HitSource.ToCorpusHitSources(), row.LastModified, row.UserName,
                row.Keywords != null ? row.Keywords.ToList() : new List<string>(), row.Description);
        }

        public static CorpusHitSources ToCorpusHitSources(this CorpusHitSourcesDto sources)
        {
            // Maps members one-to-one by name. Any value not listed, such as a member added to the
            // DTO enum later, throws ArgumentOutOfRangeException instead of falling back to a
            // default.
            return sources switch
            {
                CorpusHitSourcesDto.AlignmentAuto => CorpusHitSources.AlignmentAuto,
                CorpusHitSourcesDto.AlignmentManual => CorpusHitSources.AlignmentManual,
                CorpusHitSourcesDto.BiLingUnconfirmed => CorpusHitSources.BiLingUnconfirmed,
                CorpusHitSourcesDto.BiLingConfirmed => CorpusHitSources.BiLingConfirmed,
                CorpusHitSourcesDto.BiLingProofread => CorpusHitSources.BiLingProofread,
                CorpusHitSourcesDto.MonoLing => CorpusHitSources.MonoLing,
                CorpusHitSourcesDto.AlignmentCross => CorpusHitSources.AlignmentCross,
                _ => throw new ArgumentOutOfRangeException(nameof(sources), sources, null)
            };
        }
    }
}
