/*
 * Runs AGT lookups for one document against a translation memory, a termbase and a corpus, and
 * supplies them to the batch pipeline of the base class. BeginBatchLookup opens a batch on each of
 * the three providers. Each batch uses the source language given at construction and the
 * document's target language. EndBatchLookup calls the matching End method on the same three
 * providers. In between, the base class calls TMLookup, TBLookup and CorpusLookup with one
 * LookupCommonData per segment. Each of these passes the segment data to its provider and flattens
 * the two-dimensional provider result through CollectHits into one hit list per segment.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.ProjectOperations.AGT
{
    internal class AGTDocumentProcessor : AGTDocumentProcessorBase
    {
        private readonly string sourceLangCode;
        private readonly ITMLookupProvider tMLookupProvider;
        private readonly ICorpusLookupProvider corpusLookupProvider;
        private readonly ITBLookupProvider tBLookupProvider;

        public AGTDocumentProcessor(
            Translation.IDocumentAccessor documentAccessor,
            string sourceLangCode,
            ITMLookupProvider tMLookupService,
            ICorpusLookupProvider corpusLookupService,
            ITBLookupProvider tBLookupProvider,
            AGTParams aGTSegmentFilter) : base(documentAccessor, aGTSegmentFilter)
        {
            this.sourceLangCode = sourceLangCode;
            this.tMLookupProvider = tMLookupService;
            this.corpusLookupProvider = corpusLookupService;
            this.tBLookupProvider = tBLookupProvider;
        }

        /// <summary>
        /// The TM batch and the corpus batch both take FuzzyLookupThreshold as their threshold, so
        /// the same cut-off applies to both sources. The corpus batch also caps the hits per
        /// segment at MaxHitCountToSend.
        /// </summary>
        public override void BeginBatchLookup()
        {
            this.tMLookupProvider.BeginBatchLookup(
                this.aGTSegmentFilter.FuzzyLookupThreshold,
                null,
                this.sourceLangCode,
                this.documentAccessor.DocumentInfo.TargetLangCode,
                TMBatchLookupReason.Pretranslation);

            // The language pair runs from the constructor's source code to the document's target
            // code, which is read at call time.
            var tbLookupSettings = new Bridarix.Utils.LangCodePair(this.sourceLangCode, this.documentAccessor.DocumentInfo.TargetLangCode);
            var tBLookupSettings = new TBLookupSettings(tbLookupSettings, false, false);

            this.tBLookupProvider.BeginBatchLookup(tBLookupSettings, 0, false);

            var corpusLookupSettings = new CorpusLookupSettings
            {
                MaxHitCount = this.aGTSegmentFilter.MaxHitCountToSend,
                MatchThreshold = this.aGTSegmentFilter.FuzzyLookupThreshold,
                SrcLangCode = this.sourceLangCode,
                TrgLangCode = this.documentAccessor.DocumentInfo.TargetLangCode
            };
            this.corpusLookupProvider.BeginBatchLookupBest(corpusLookupSettings);
        }

        /// <summary>
        /// Closes the three batches in the order they were opened: TM, then termbase, then corpus.
        /// </summary>
        public override void EndBatchLookup()
        {
            this.tMLookupProvider.EndBatchLookup();
            this.tBLookupProvider.EndBatchLookup();
            this.corpusLookupProvider.EndBatchLookupBest();
        }

        /// <summary>
        /// Only the source segment is sent to the termbase. Neighbouring segments and context IDs
        /// are not used here, unlike in the TM and corpus lookups.
        /// </summary>
        protected override IReadOnlyList<TBHit>[] TBLookup(LookupCommonData[] lookupCommon)
        {
            var batchLookupItems = lookupCommon.Select(x => new TBBatchLookupItem(x.SourceSegment));
            var hits = this.tBLookupProvider.BatchLookup(batchLookupItems.ToArray(), true);
            return this.CollectHits(hits, lookupCommon.Length);
        }

        /// <summary>
        /// The four arrays are built from the same input in the same order, so index k of each one
        /// refers to segment k. The settings repeat the values used in BeginBatchLookup.
        /// </summary>
        protected override IReadOnlyList<CorpusHit>[] CorpusLookup(LookupCommonData[] lookupCommon)
        {
            var hits = this.corpusLookupProvider.BatchLookupBest(
                lookupCommon.Select(x => x.SourceSegment).ToArray(),
                lookupCommon.Select(x => x.PrecendingSegment).ToArray(),
                lookupCommon.Select(x => x.FollowingSegment).ToArray(),
                lookupCommon.Select(x => x.ContextId).ToArray(),
                new CorpusLookupSettings
                {
                    MaxHitCount = this.aGTSegmentFilter.MaxHitCountToSend,
                    MatchThreshold = this.aGTSegmentFilter.FuzzyLookupThreshold,
                    SrcLangCode = this.sourceLangCode,
                    TrgLangCode = this.documentAccessor.DocumentInfo.TargetLangCode
                });
            return this.CollectHits(hits, lookupCommon.Length);
        }

        /// <summary>
        /// Each segment is sent with its preceding source, following source and context ID,
        /// filtered by FuzzyLookupThreshold. CollectHits is given lookupCommon.Length, so the
        /// returned array has one slot per input segment.
        /// </summary>
        protected override IReadOnlyList<TMHit>[] TMLookup(LookupCommonData[] lookupCommon)
        {
            var langPair = new Common.LanguagePair(this.sourceLangCode, this.documentAccessor.DocumentInfo.TargetLangCode);
            var items = lookupCommon.Select(c => new BatchLookupBestItem(c.SourceSegment, c.PrecendingSegment, c.FollowingSegment, c.ContextId));
            var hits = this.tMLookupProvider.BatchLookup(items.ToArray(), false, false, aGTSegmentFilter.FuzzyLookupThreshold, null, langPair, false);
            return this.CollectHits(hits, lookupCommon.Length);
        }
    }
}
