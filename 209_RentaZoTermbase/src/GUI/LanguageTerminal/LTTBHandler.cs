/*
 * Serves term lookups and entry edits for termbases held on the remote termbase service, on top of
 * the TBHandler base. Each operation identifies the termbase by the guid stored in its global
 * info, calls the service through one LTProxyWrapper, and converts data with the LTDataConversion
 * extensions. A single-segment lookup queries every matching project TB in turn and reports each
 * TB's hits through onResultReady as they arrive. A batch lookup fills a grid with one row per TB
 * and one column per lookup item. BatchLookup depends on BeginBatchLookup having stored the batch
 * parameters, and EndBatchLookup clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Common.LanguageTerminal.Proxies.TMTBService;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.BatchLookup;
using RentaZo.Termbase.GUI.LanguageTerminal;
using TBHit = RentaZo.Termbase.Common.TBHit;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Termbase.GUI.LanguageTerminal
{
    class LTTBHandler : TBHandler
    {
        /// <summary>
        /// One wrapper serves all calls of this handler, so a client reset after a failure affects
        /// every later operation.
        /// </summary>
        private readonly LTProxyWrapper proxy = new LTProxyWrapper();

        public LTTBHandler(bool strictSubLanguageMatching, bool omitHitsWithNoTargetTerm)
            : base("Language Terminal TB handler", strictSubLanguageMatching, omitHitsWithNoTargetTerm)
        {
        }

        #region >> TBHandler overrides

        protected override TBHitWithTopics[] internalLookup(Segment segment, bool isAsync, TBLookupSettings settings, int lookupSessionId, bool lookupForQA)
        {
            List<TBHitWithTopics> foundHits = new List<TBHitWithTopics>();
            foreach (TBProjectInfo projectInfo in this.infoCollection)
            {
                // A TB is queried only if it contains the source language and its target language
                // equals the requested target exactly. For a pair en-US to de-DE, a TB whose
                // target is de-AT is skipped.
                if (!projectInfo.GlobalInfo.ContainsLanguage(settings.LangCodePair.SourceLangCode) || 
                    projectInfo.TargetLanguage != settings.LangCodePair.TargetLangCode)
                {
                    continue;
                }
                TBHitsPerSegment[] rr = null;
                try
                {
                    // Only one segment is sent per TB, so only rr[0] is read below.
                    rr = this.proxy.LookupTerms(
                        segments: segment.ToArrayOfstring(),
                        tbGuid: projectInfo.GlobalInfo.OriginalGuid.ToString(),
                        sourceLanguage: settings.LangCodePair.SourceLangCode,
                        targetLanguage: settings.LangCodePair.TargetLangCode);
                }
                catch (Exception e)
                {
                    // Any failure, including a UserException from the wrapper, is rethrown wrapped
                    // with the TB's name. The first failing TB therefore ends the whole lookup,
                    // and hits gathered for earlier TBs are not returned, though they were already
                    // reported.
                    throw TBIdentifiedException.CreateFromAll("Language Terminal", projectInfo.GlobalInfo.Name, RentaZoResourceManager.Instance.GetString("Termbase.ErrorLookup"), e);
                }

                // A null or empty reply means no hits for this TB, and no result event is raised
                // for it.
                if (rr == null || rr.Length == 0)
                {
                    continue;
                }
                var hits = rr[0].ToTBHitWithTopics(projectInfo);

                foreach (var h in hits.Select(x => x.TBHit))
                {
                    // Positions are adjusted in place before the hits are stored or reported, so
                    // both the event and the return value carry corrected positions.
                    TBHitPositionAdapter.CorrectPositionInClient(h, segment, new RentaZoVersion(7, 5, 0));
                }

                foundHits.AddRange(hits);

                Segment lSegment = segment;
                // Each TB's hits are reported as soon as they are ready, while foundHits collects
                // them for the combined return value.
                onResultReady(lSegment, hits, lookupSessionId);

            }
            return foundHits.ToArray();
        }

        public override TBHit[] ManualLookup(string term, ManualTBLookupSettings querySettings, Guid[] tbIDs, ref ManualTermbaseLookupStatus st)
        {
            throw new NotSupportedException("Language Terminal TBs do not support manual lookup");
        }

        public override TBEntry GetEntry(int id, TBProjectInfo info, SatelliteResourceTypes resourcesToLoad)
        {
            // The service entry is converted with ToRentaZoEntry, so every returned term has
            // case-insensitive, exact matching.
            return this.proxy.GetTBEntry(info.GlobalInfo.OriginalGuid.ToString(), id).ToRentaZoEntry();
        }

        public override ITBSatelliteResource GetSatelliteResource(Guid satelliteGuid, TBProjectInfo info)
        {
            throw new NotSupportedException();
        }

        public override void AddEntry(TBEntry entry, TBProjectInfo projectInfo)
        {
            proxy.AddTBEntry(projectInfo.GlobalInfo.OriginalGuid.ToString(), entry.ToLTEntry());
        }

        public override void UpdateEntry(TBEntry entry, TBProjectInfo info)
        {
            proxy.UpdateTBEntry(info.GlobalInfo.OriginalGuid.ToString(), entry.ID, entry.ToLTEntry());
        }

        /// <summary>
        /// Deletes the entry from the Language Terminal termbase (the base's abstract member, written
        /// from the proxy's DeleteTBEntry, as AddEntry/UpdateEntry hand on to theirs).
        /// </summary>
        public override void DeleteEntry(TBEntry entry, TBProjectInfo tbProjectInfo)
        {
            proxy.DeleteTBEntry(tbProjectInfo.GlobalInfo.OriginalGuid.ToString(), entry.ID);
        }

        public override void BeginBatchLookup(BatchTBLookupParams batchLookupParams)
        {
            // Clears any cancellation left from an earlier batch and stores the parameters that
            // BatchLookup reads for the TB filter and the language pair.
            this.cancelled = false;
            this.batchTBLookupParams = batchLookupParams;
        }

        public override TBHit[,][] BatchLookup(TBBatchLookupItem[] lookupItems, bool sourceTermLookup)
        {
            // The row count comes from CountTBsForBatchLookup, and n advances once per TB from
            // GetFilteredProjectTBs, so the two must yield the same number of TBs. Rows for TBs
            // that return nothing, or that cancelling skips, stay null.
            var result = new TBHit[CountTBsForBatchLookup(batchTBLookupParams), lookupItems.Length][];
            try
            {
                // Processing stays set for the whole batch and is cleared in finally, so it resets
                // even when a proxy call throws. Such exceptions reach the caller unwrapped.
                this.Processing = true;

                int n = 0;
                foreach (var info in this.infoCollection.GetFilteredProjectTBs(
                    null,
                    batchTBLookupParams.LookupSettings.LangCodePair.TargetLangCode,
                    batchTBLookupParams.IsLookupForQA))
                {
                    // Cancellation is checked only between TBs, so a service call that has started
                    // for one TB always runs to its end.
                    if (this.cancelled)
                    {
                        break;
                    }
               
                    // When sourceTermLookup is false the languages are swapped: for a pair en to
                    // de, the service gets de as the source language and en as the target.
                    TBHitsPerSegment[] rr = this.proxy.LookupTerms(
                        segments: lookupItems.ToArrayOfstring(),
                        tbGuid: info.GlobalInfo.OriginalGuid.ToString(),
                        sourceLanguage: sourceTermLookup ? batchTBLookupParams.LookupSettings.LangCodePair.SourceLangCode : batchTBLookupParams.LookupSettings.LangCodePair.TargetLangCode,
                        targetLanguage: sourceTermLookup ? batchTBLookupParams.LookupSettings.LangCodePair.TargetLangCode : batchTBLookupParams.LookupSettings.LangCodePair.SourceLangCode);

                    // n still advances here, so each later TB keeps its own row.
                    if (rr == null || rr.Length == 0)
                    {
                        ++n;
                        continue;
                    }

                    for (int i = 0; i < lookupItems.Length; i++)
                    {
                        // Reply element i is taken as the result for lookup item i. This relies on
                        // the service returning one element per segment, in the order
                        // ToArrayOfstring sent them.
                        result[n, i] = rr[i].ToTBHit(info).ToArray();

                        foreach (var h in result[n, i])
                        {
                            TBHitPositionAdapter.CorrectPositionInClient(h, lookupItems[i].Segment, new RentaZoVersion(7, 5, 0));
                        }
                    }
                    ++n;
                }
            }
            finally
            {
                this.Processing = false;
            }

            return result;
        }

        public override void EndBatchLookup()
        {
            // Resets what BeginBatchLookup set, so a later BatchLookup needs a new
            // BeginBatchLookup before it has parameters to read.
            this.cancelled = false;
            this.batchTBLookupParams = null;
        }

        #endregion
    }
}
