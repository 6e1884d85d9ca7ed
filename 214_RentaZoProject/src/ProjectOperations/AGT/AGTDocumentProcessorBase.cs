/*
 * Defines the AGT processing flow for a batch of document segments and leaves the three lookups to
 * subclasses. SkipSegment decides for each segment, from its translation state, match rate and
 * lock, whether to process it. ProcessSegments gathers the source, the neighbouring sources and
 * the context ID of each item once. It passes that same array to the TM, termbase and corpus
 * lookups in that order, then zips the three hit lists into one result item per scope item.
 * CollectHits is the shared helper that turns a provider's two-dimensional hit table into
 * per-segment lists.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.ProjectOperations.AGT
{
    public abstract class AGTDocumentProcessorBase : DocumentProcessor<AGTSegmentBatchProcessingResult>
    {
        protected readonly AGTParams aGTSegmentFilter;

        public AGTDocumentProcessorBase(
            Translation.IDocumentAccessor documentAccessor,
            AGTParams aGTSegmentFilter) : base(documentAccessor)
        {
            this.aGTSegmentFilter = aGTSegmentFilter;
        }

        public override bool SkipSegment(IScopeItem scopeItem)
        {
            var decoration = this.documentAccessor[scopeItem.RowIndex].Decoration;

            if (decoration.TranslationState == TranslationStates.NotStarted)
            {
                // An untouched segment is skipped only when its existing match rate is above the
                // overwrite threshold. With a threshold of 95, a rate of 100 is skipped, while a
                // rate of 95 or 90 is processed.
                return decoration.MatchRate > aGTSegmentFilter.OverwriteSegmentMatchRateThreshold;
            }
            else
            {
                // For every other state, the segment is skipped when it is in one of these states
                // or is locked, so, for example, a ManuallyConfirmed row is left as it is.
                return decoration.TranslationState == TranslationStates.PartiallyEdited
                || decoration.TranslationState == TranslationStates.ManuallyConfirmed
                || decoration.TranslationState == TranslationStates.Reviewer1Confirmed
                || decoration.TranslationState == TranslationStates.Proofread
                || decoration.TranslationState == TranslationStates.MachineTranslated
                || decoration.Locked;
            }
        }

        /// <summary>
        /// Results line up with scopeItems by index, so each lookup must return at least
        /// scopeItems.Count lists, none of them null.
        /// </summary>
        public override AGTSegmentBatchProcessingResult ProcessSegments(IReadOnlyList<IScopeItem> scopeItems)
        {
            var lookupCommon = this.PrepareCommonData(scopeItems);

            var TMHits = this.TMLookup(lookupCommon);

            var TBHits = this.TBLookup(lookupCommon);

            var CorpusHits = this.CorpusLookup(lookupCommon);

            var aGTSegmentBatech = new AGTSegmentBatchProcessingResult(this.documentAccessor.DocumentInfo.TargetLangCode, scopeItems.Count);
            for (int i = 0; i < scopeItems.Count; i++)
            {
                var ret = new AGTSegmentBatchProcessingResultItem
                {
                    CorpusHits = CorpusHits[i].ToArray(),
                    TMHits = TMHits[i].ToArray(),
                    TBHits = TBHits[i].ToArray(),
                    RowIndex = scopeItems[i].RowIndex,
                    SourceSegment = scopeItems[i].SourceSegment
                };
                aGTSegmentBatech.Add(ret);
            }

            return aGTSegmentBatech;
        }

        /// <summary>
        /// Everything is read from the document by each item's RowIndex rather than from the item
        /// itself, so the lookups receive the document's current source for that row.
        /// </summary>
        protected LookupCommonData[] PrepareCommonData(IReadOnlyList<IScopeItem> scopeItems)
        {
            return scopeItems.Select(scopeItem =>
                new LookupCommonData
                {
                    ContextId = this.documentAccessor[scopeItem.RowIndex].Meta.ContextId,
                    FollowingSegment = this.documentAccessor.GetFollowingSource(scopeItem.RowIndex),
                    PrecendingSegment = this.documentAccessor.GetPrecedingSource(scopeItem.RowIndex),
                    SourceSegment = this.documentAccessor[scopeItem.RowIndex].Source
                }).ToArray();
        }

        /// <summary>
        /// Dimension 1 of hits indexes segments, and dimension 0 is merged: for segment i, the
        /// arrays hits[0,i], hits[1,i] and so on are joined in that order, and null cells are
        /// skipped. For example, a 2x3 table gives three lists, and the second list is hits[0,1]
        /// followed by hits[1,1].
        /// </summary>
        protected IReadOnlyList<T>[] CollectHits<T>(T[,][] hits, int resultLength)
        {
            List<T>[] result = new List<T>[resultLength];

            for (int i = 0; i < hits.GetLength(1); i++)
            {
                result[i] = new List<T>();
                for (int j = 0; j < hits.GetLength(0); j++)
                {
                    if (hits[j, i] != null)
                    {
                        foreach (var item in hits[j, i])
                        {
                            result[i].Add(item);
                        }
                    }
                }
            }

            return result;
        }

        protected abstract IReadOnlyList<TBHit>[] TBLookup(LookupCommonData[] lookupCommon);

        protected abstract IReadOnlyList<CorpusHit>[] CorpusLookup(LookupCommonData[] lookupCommon);

        protected abstract IReadOnlyList<TMHit>[] TMLookup(LookupCommonData[] lookupCommon);
    }
}
