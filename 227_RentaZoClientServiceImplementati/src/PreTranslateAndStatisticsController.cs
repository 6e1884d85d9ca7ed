/*
 * Runs pre-translation or statistics over documents held in memory, looking them up only in the
 * TMs of a TMHandler. The base job drives the work. The DocumentsIterator built in
 * initializeScopeManager walks the documents and records the current one. When the target language
 * changes, the iterator opens one batch query session per TM in the handler's order, and
 * doTMBatchLookupBest then indexes the sessions in that same order. Corpus, term base, MT, number,
 * non-translatable and plug-in lookups return nothing. Sessions are disposed when the language
 * changes again and when the job is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Project;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TMEngineWrapper;
using RentaZo.Common;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using RentaZo.Translation;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Project.POVReports;
using RentaZo.Common.Diagnostics;
using RentaZo.Project.Logic.Telemetry;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.ClientService.Implementation
{
    class PreTranslateAndStatisticsController : PreTranslateAndStatisticsJob<INoGuiContext>
    {
        /// <summary>
        /// Holds one session per TM of tmHandler, in the same order. Built by
        /// onTargetLanguageOfProcessedDocumentsChanged and emptied by endBatchLookup.
        /// </summary>
        private List<QuerySession> activeBatchQuerySessions = new List<QuerySession>();

        /// <summary>
        /// Set by the scope manager's document-start callback. doTMLookup reads its source
        /// language, so it is null until the first document starts.
        /// </summary>
        private TranslationDocument currentDoc = null;

        private readonly TranslationDocument[] documents = null;

        private readonly TMHandler tmHandler = null;

        /// <summary>
        /// Pre-translation job whose options are mapped by getPreTransOptions. The first document's
        /// source language stands for all documents, and an empty array makes First throw.
        /// </summary>
        public PreTranslateAndStatisticsController(TranslationDocument[] documents, TMHandler tmHandler, PreTranslateOptions options) : base(new DummyProjectInfo(documents.First().SourceLangCode), getPreTransOptions(options))
        {            
            this.tmHandler = tmHandler;
            this.documents = documents;
        }

        /// <summary>
        /// Statistics job whose options are mapped by getStatisticsOptions, with exact tag
        /// strictness.
        /// </summary>
        public PreTranslateAndStatisticsController(TranslationDocument[] documents, TMHandler tmHandler, AnalysisOptions options) : base(new DummyProjectInfo(documents.First().SourceLangCode), getStatisticsOptions(options), TMITagStrictness.Exact)
        {            
            this.documents = documents;
            this.tmHandler = tmHandler;
        }

        protected override void doDispose()
        {
            // Sessions are released before the base dispose runs.
            endBatchLookup();
            base.doDispose();
        }
        
        /// <summary>
        /// Reads the base job's Result, so it needs a finished statistics run. The cast through
        /// object throws InvalidCastException if Result is not a StatInfo.
        /// </summary>
        public string GetStatisticsResultAsCSV()
        {
            var statHandler = new StatisticsResultHandler(new WeightConfig(), true);

            statHandler.setSeparator(true);

            statHandler.SetStatInfo((StatisticsResult.StatInfo)(object)Result);

            return statHandler.GetCSVAsString(StatisticsResultHandler.SaveFormat.CSV_RentaZo);
        }

        /// <summary>
        /// Fills a TM-by-item grid in which cell [i, j] holds the hits of TM i for lookup item j.
        /// Sessions and TMs are paired only by position, so the sessions must come from the same
        /// handler in the same order. The grid's first size is the session count.
        /// </summary>
        protected override TMHit[,][] doTMBatchLookupBest(BatchLookupBestItem[] lookupItems, bool unambiguityCheck, int matchThreshold, int matchRateThresholdPretranslate, LSCOptions lscOptions, LanguagePair languagePair)
        {
            int i = 0;
            var tmResults = new TMHit[activeBatchQuerySessions.Count, lookupItems.Length][];

            foreach (var tm in tmHandler)
            {
                var queryInfo = new TMQueryInfo();
                queryInfo.SetFromSettings(tm.Settings);
                // Batch lookups use a fixed threshold of 50 rather than the TM's own setting.
                queryInfo.MatchThreshold = (byte)50;
                // The TM is searched in reverse when its source language is not similar to the
                // job's source language.
                queryInfo.ReverseLookup = !RentaZo.Languages.Language.Similar(tm.Info.LangCodePair.SourceLangCode, languagePair.Source.LangCode);

                int languagePairPenalty = 0;

                if (queryInfo.TMPenalties != null)
                {
                    // Sums every penalty listed under this TM's name. With penalties 5 and 3, a
                    // hit of 100 becomes 92. Hits are lowered only when the sum is positive.
                    languagePairPenalty = queryInfo.TMPenalties.Where(p => p.TMName == tm.Info.Name).Sum(p => p.Penalty);
                }

                for (int j = 0; j < lookupItems.Length; j++)
                {
                    TMHit[] curHits;
                    try
                    {
                        curHits = activeBatchQuerySessions[i].LookupSegmentBest(lookupItems[j].Segment, queryInfo, queryInfo.ReverseLookup, lookupItems[j].ContextId, lookupItems[j].PrecedingSegment, lookupItems[j].FollowingSegment, unambiguityCheck);
                        if (languagePairPenalty > 0 && curHits != null)
                        {
                            foreach (var hit in curHits)
                                hit.MatchRate -= languagePairPenalty;
                        }
                        tmResults[i, j] = curHits;
                    }
                    catch (RentaZo.TMEngineWrapper.TMException te)
                    {
                        // A TM error that is not critical leaves an empty hit array in that cell,
                        // and the loop goes on. A critical one ends the whole lookup.
                        ContinueMode suppressMode = new ContinueMode();
                        ErrorSeverity montrosErrorSeverity = ExceptionHandlerHelper.CheckIfHasCritical(te, null, ref suppressMode);
                        if (montrosErrorSeverity == ErrorSeverity.Critical)
                            throw;
                        tmResults[i, j] = new TMHit[0];
                    }
                }
                i++;
            }
            return tmResults;
        }

        protected override void endBatchLookup()
        {
            // Disposes every open session and empties the list, so the next language change starts
            // with none.
            foreach (var session in activeBatchQuerySessions)
                session.TryDispose();
            activeBatchQuerySessions.Clear();
        }

        protected override void initializeScopeManager(bool delayDocumentClosingOfEveryDocumentToTheEndOfScope = false)
        {
            // The start callback reports the document to the base before setting currentDoc. The
            // end callback reports it with a null last argument. Row counts come from
            // AllSegmentCount.
            scopeManager = new DocumentsIterator(documents, true, doc =>
                {
                    onDocumentStart(doc, doc.DocumentInfo.AllSegmentCount,doc);
                    this.currentDoc = doc;
                },
                    doc => onDocumentEnd(doc, doc.DocumentInfo.AllSegmentCount, null))
                {
                    // A change of target language rebuilds the batch query sessions.
                    TargetLanguageChangedCallback = onTargetLanguageOfProcessedDocumentsChanged
                };
        }
        
        /// <summary>
        /// Documents held in memory by the service have no versions, so no snapshot is made after pre-translation
        /// (isSnapShotEnabledAfterPretranslate) and there is nothing to walk.
        /// </summary>
        protected override void initializeVersioningScopeManager(bool delayDocumentClosingOfEveryDocumentToTheEndOfScope = false)
        {
        }

        /// <summary>
        /// Queries every TM in turn with the pre-translation match threshold and joins all hits
        /// into one array, TM by TM. A TM returning null adds nothing. Penalties and reverse lookup
        /// work as in the batch lookup, but reverse lookup is judged against the current document's
        /// source language.
        /// </summary>
        protected override TMHit[] doTMLookup(BasicLookupParams lookupParams)
        {
            Segment sourceseg = lookupParams.Segment, precedingseg = lookupParams.PrecedingSegment, followingseg = lookupParams.FollowingSegment;
            string context = lookupParams.ContextId;
            bool bestOnly = lookupParams.BestOnly;
            int cnt = 0;
            var result = new List<TMHit>();
            foreach (var tm in tmHandler)
            {
                var queryInfo = new TMQueryInfo();
                queryInfo.SetFromSettings(tm.Settings);
                queryInfo.MatchThreshold = (byte)this.pretransOptions.MatchThreshold;
                queryInfo.ReverseLookup = !RentaZo.Languages.Language.Similar(tm.Info.LangCodePair.SourceLangCode, currentDoc.SourceLangCode);
                int languagePairPenalty = 0;
                if (queryInfo.TMPenalties != null)
                {
                    languagePairPenalty = queryInfo.TMPenalties.Where(p => p.TMName == tm.Info.Name).Sum(p => p.Penalty);
                }
                var tmResult = LocalTM.Lookup(tm.TMObject, sourceseg, context, queryInfo, bestOnly, precedingseg, followingseg,
                    lookupParams.LscOptions, tm.Settings.AllWithPenalties, out _);
                if (tmResult != null)
                {
                    if (languagePairPenalty > 0)
                    {
                        foreach (var hit in tmResult)
                            hit.MatchRate -= languagePairPenalty;
                    }
                    result.AddRange(tmResult);
                    ++cnt;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Maps the service's options, with acceptance set to any match and automatic split and
        /// join off. A ConfirmLockCondition of 0 turns confirming and locking off. Values 1 and 2
        /// ask for exact matches with context and 3 to 6 for exact matches, and the odd values 1, 3
        /// and 5 add the unambiguous-only rule. Other non-zero values leave the confirm state as
        /// new options set it.
        /// </summary>
        private static RentaZo.Project.PreTranslateOptions getPreTransOptions(PreTranslateOptions options)
        {
            RentaZo.Project.PreTranslateOptions preTranslateOptions = new RentaZo.Project.PreTranslateOptions();
            preTranslateOptions.MatchThreshold = options.MatchThreshold;
            preTranslateOptions.OnlyUnambiguousMatches = options.OnlyUnambiguousMatches;
            preTranslateOptions.Acceptance = PreTranslateAcceptance.AnyMatch;
            preTranslateOptions.AutoSplitJoin = false;

            if (options.ConfirmLockCondition != 0)
            {
                switch (options.ConfirmLockCondition)
                {
                    case 1:
                    case 2:
                        preTranslateOptions.ConfirmLockPretranslated = StateToConfirmAndLock.ExactMatchWithContext;
                        break;
                    case 3:
                    case 4:
                        preTranslateOptions.ConfirmLockPretranslated = StateToConfirmAndLock.ExactMatch;
                        break;
                    case 5:
                    case 6:
                        preTranslateOptions.ConfirmLockPretranslated = StateToConfirmAndLock.ExactMatch;
                        break;
                }

                preTranslateOptions.ConfirmLockUnambiguousMatchesOnly = options.ConfirmLockCondition == 1 || options.ConfirmLockCondition == 3 ||
                                          options.ConfirmLockCondition == 5;

                // ConfirmLockResult is a bit set. Bit 1 locks, and the first of bits 2, 4 and 8
                // that is set chooses confirmed, pre-edited or pre-translated, in that priority.
                // For 6, bit 2 wins, giving confirmed with no lock. For 9, the row is locked and
                // pre-translated. With none of the three bits set, the state does not change.
                preTranslateOptions.LockPretranslated = (options.ConfirmLockResult & 1) != 0;

                if ((options.ConfirmLockResult & 2) != 0)
                {
                    preTranslateOptions.FinalTranslationState = ExpectedFinalTranslationState.Confirmed;
                }
                else if ((options.ConfirmLockResult & 4) != 0)
                {
                    preTranslateOptions.FinalTranslationState = ExpectedFinalTranslationState.Preedited;
                }
                else if ((options.ConfirmLockResult & 8) != 0)
                {
                    preTranslateOptions.FinalTranslationState = ExpectedFinalTranslationState.Pretranslated;
                }
                else
                {
                    preTranslateOptions.FinalTranslationState = ExpectedFinalTranslationState.NoChange;
                }
            }
            else
            {
                preTranslateOptions.ConfirmLockPretranslated = StateToConfirmAndLock.None;
            }
            return preTranslateOptions;
        }

        /// <summary>
        /// Only homogeneity, locked rows, whitespace counting, the tag weights and the word-count
        /// flag come from the caller. The rest is fixed: analysis results per document, target not
        /// counted, and no per-user, post-translation or status figures. The word-count flag
        /// selects mode 2, otherwise mode 1.
        /// </summary>
        private static StatisticsOptions getStatisticsOptions(AnalysisOptions options)
        {
            var sOptions = new StatisticsOptions();
            sOptions.Analysis = true;
            sOptions.AnalysisBySource = false;
            sOptions.CalculatePerUserProgress = false;
            sOptions.CalculatePostTranslation = false;
            sOptions.CountTarget = false;
            sOptions.Format = StatisticsOptions.SaveFormat.CSV_RentaZo;
            sOptions.Homogeneity = options.Homogeneity;
            sOptions.IncludeLockedRows = options.IncludeLockedRows;
            sOptions.IncludeWhitespaceCharCounts = options.CountSpaces;
            sOptions.ResultsPerDocument = true;
            sOptions.ShowCounts = false;
            sOptions.StatusReport = false;
            sOptions.TagCharWeight = options.TagCharacterWeight;
            sOptions.TagWordWeight = options.TagWordWeight;
            sOptions.WordCountMode = options.TradosWordCount ? (short)2 : (short)1;
            return sOptions;
        }

        protected override string getCurrentUsername()
        {
            return "rentaZo";
        }

        /// <summary>
        /// Takes the TM whose guid matches the hit's resource, and First throws when none matches.
        /// Without settings, the rate is 0.
        /// </summary>
        protected override int getAnyMatchRate(RentaZo.CoreStructures.IFuzzyHit hit)
        {
            TMHandler.TM tm = tmHandler.First(t => t.Info.Guid == hit.SourceResourceGuid);
            if (tm.Settings != null)
                return tm.Settings.MatchThreshold;
            return 0;
        }

        /// <summary>
        /// Uses the same TM lookup as getAnyMatchRate. Without settings, the caller's default is
        /// kept.
        /// </summary>
        protected override int getGoodMatchRate(int defaultGoodMatchRate, IFuzzyHit hit)
        {
            TMHandler.TM tm = tmHandler.First(t => t.Info.Guid == hit.SourceResourceGuid);
            if (tm.Settings != null)
                return tm.Settings.GoodMatchThreshold;
            return defaultGoodMatchRate;
        }

        protected override bool copySourceToTargetIfNeededInsteadOfPreTranslate(RentaZo.Translation.IDocumentAccessor document, int rowIdx)
        {
            return false;
        }

        /// <summary>
        /// A null hit or one below matchThreshold never wins. Otherwise the next hit wins over a
        /// missing best hit, a lower rate, or an equal rate with an older LastModified.
        /// </summary>
        private bool checkIfHitIsBetter(IFuzzyHit bestHit, IFuzzyHit nextHit, int matchThreshold)
        {
            if (nextHit == null)
                return false;
            if (nextHit.MatchRate < matchThreshold)
                return false;
            if (bestHit == null)
                return true;
            if (nextHit.MatchRate > bestHit.MatchRate)
                return true;
            if (nextHit.MatchRate == bestHit.MatchRate && nextHit.LastModified > bestHit.LastModified)
                return true;
            return false;
        }

        /// <summary>
        /// The base picks among hits of equal rate by this order (negative: hit1 first): as checkIfHitIsBetter, the
        /// more recently modified one.
        /// </summary>
        protected override int compareFuzzyHits(IFuzzyHit hit1, IFuzzyHit hit2)
        {
            // Returns 0 when neither hit wins, for example equal rates with equal modification
            // times.
            if (checkIfHitIsBetter(hit2, hit1, 0))
                return -1;
            return checkIfHitIsBetter(hit1, hit2, 0) ? 1 : 0;
        }

        protected override Dictionary<Guid, AnalysisResource> getResourceList()
        {
            Dictionary<Guid, AnalysisResource> result = new Dictionary<Guid, AnalysisResource>();
            foreach (var tm in tmHandler)
            {
                result.Add(tm.Info.Guid, new AnalysisResource(tm.Info.Guid, tm.Info.Name, AnalysisResourceType.TranslationMemory));
            }
            return result;
        }

        protected override List<VeldeViklatableHit> doVeldeViklationLookup(RentaZo.CoreStructures.TranslationRow translationRow)
        {
            return new List<VeldeViklatableHit>();
        }

        protected override CorpusHit[,][] doCorpusBatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options)
        {
            // One row per segment with no columns, so every segment gets an empty hit list.
            return new CorpusHit[segments.Length, 0][];
        }

        protected override CorpusHit[] doCorpusLookup(RentaZo.CoreStructures.Segment sourceseg, RentaZo.CoreStructures.Segment precedingseg, RentaZo.CoreStructures.Segment followingseg, string contextID, CorpusLookupSettings lookupSettings)
        {
            return new CorpusHit[] { };
        }

        protected override MachineTranslatableHit[] doMTLookup(Segment[] segm, Segment[] tmSource, Segment[] tmTarget, List<int> activeIndexes, PreTranslateDocumentDataBase documentData, out Exception[] exceptions)
        {
            exceptions = new Exception[0];
            return new MachineTranslatableHit[0];
        }

        /// <summary>
        /// The service looks up its TMs only: no MT or other lookup plug-in takes part.
        /// </summary>
        protected override bool canServiceBeUsedForBatchLookup(string lookupPluginId, PreTranslateDocumentDataBase documentData)
        {
            return false;
        }

        /// <summary>
        /// No project: the good match rate is each TM's own (getGoodMatchRate) or the options'.
        /// </summary>
        protected override int? GetProjectDefaultTMGoodMatchRate()
        {
            return null;
        }

        protected override bool isSnapShotEnabledAfterPretranslate()
        {
            return false;
        }

        /// <summary>
        /// The result stays with the job; GetStatisticsResultAsCSV reads it.
        /// </summary>
        protected override void onFinishStatisticsResult(StatisticsResult.StatInfo result)
        {
        }

        protected override TMBatchLookupDiagnosticScopeItem getTMBatchLookupScopeItem(IScopeItem scopeItem)
        {
            // Passes an empty guid and an empty string for the first two values. The rest come
            // from the item's document info, row index and source segment.
            return new TMBatchLookupDiagnosticScopeItem(Guid.Empty, string.Empty, scopeItem.DocumentInfo.DocumentGuid, scopeItem.DocumentInfo.DisplayName,
                scopeItem.DocumentInfo.TargetLangCode, scopeItem.RowIndex, scopeItem.SourceSegment.FinalView.NumberOfTags, scopeItem.SourceSegment.FinalText.ToString());
        }

        protected override CorpusBatchLookupDiagnosticScopeItem getCorpusBatchLookupScopeItem(IScopeItem scopeItem)
        {
            return new CorpusBatchLookupDiagnosticScopeItem(Guid.Empty, string.Empty, scopeItem.DocumentInfo.DocumentGuid, scopeItem.DocumentInfo.DisplayName,
                scopeItem.DocumentInfo.TargetLangCode, scopeItem.RowIndex);
        }

        /// <summary>
        /// The service sends no telemetry of its own.
        /// </summary>
        protected override void addCommonTelemetryDataToMeasurement(PreTranslateEvent measurement)
        {
        }

        protected override void addMTTelemetryDataToMeasurement(PreTranslateEvent measurement, string targetLangCode)
        {
        }

        protected override string GetSourceApplicationName()
        {
            return "rentaZo";
        }

        protected override NonTranslatableHit[] doNonTranslatableLookup(TranslationRow translationRow)
        {
            return new NonTranslatableHit[] { };
        }

        protected override NumberHit[] doNumberLookup(Segment sourceSegment)
        {
            return new NumberHit[] { };
        }

        protected override TBHit[] doTBLookup(Segment sourceseg)
        {
            return new TBHit[] { };
        }

        protected override bool initPretranslate()
        {
            return true;
        }

        /// <summary>
        /// Called by the DocumentsIterator. It closes the old sessions first, then opens one per TM
        /// with that TM's filters and penalty settings, in handler order as doTMBatchLookupBest
        /// expects. The new language pair itself is not read here.
        /// </summary>
        protected void onTargetLanguageOfProcessedDocumentsChanged(LanguagePair newLangPair)
        {
            endBatchLookup();

            foreach (var tm in tmHandler)
            {
                this.activeBatchQuerySessions.Add(tm.TMObject.GetQuerySession(true, false,tm.Settings.TMFilter.TMFilters, 
                    tm.Settings.TMFilter.SoftFiltersAddUpPenalty,tm.Settings.AllWithPenalties, LifecycleManagedResourceTag.None));
            }
        }
    }
}
