using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.Common.Diagnostics;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Project.Logic.Telemetry;
using RentaZo.Project.POVReports;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using RentaZo.TranslationMemory.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project
{
    /// <summary>
    /// One job that pre-translates a scope and/or counts statistics over it. The subclass
    /// supplies the project-specific parts as hooks (scope managers, TM/corpus/MT lookups,
    /// match-rate settings, report storing, telemetry); this class runs them in order:
    /// initializeScopeManager, initPretranslate (rights checks, snapshot before), the
    /// pre-translation pass (batched TM/corpus lookups, MT for the rows left), then the
    /// statistics pass over the same scope, onFinishStatisticsResult, endBatchLookup.
    /// The row work follows 214's PreTranslateJobBase (first pass) and StatisticsJob (counts, and the
    /// analysis: each row booked by its best TM/corpus hit, a repeated source as a repetition).
    /// </summary>
    /// <typeparam name="TGuiContext">UI-Specific execution context. See IGuiContext.</typeparam>
    public abstract class PreTranslateAndStatisticsJob<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        #region state the subclasses read and set

        protected readonly ProjectInfoWithInternalID project;
        protected Scope scope;
        protected IScopeManager scopeManager;
        protected IScopeManager scopeManagerForVersioning;

        protected PreTranslateOptions pretransOptions;
        protected StatisticsOptions statisticsOptions;
        protected bool isPreTranslationRunning;
        protected bool isStatisticsRunning;
        protected bool isStartedFromAutoAction;
        protected TMITagStrictness iTagStrictness;

        protected CorpusLookupSettings pretransCorpusLookupSettings = new CorpusLookupSettings();

        protected DiagnosticManager<TMBatchLookupDiagnosticResult> tmDiagnosticManager;
        protected DiagnosticManager<CorpusBatchLookupDiagnosticResult> corpusDiagnosticManager;

        protected Dictionary<string, int> tmCountsPerTargetLangs = new Dictionary<string, int>();
        protected int corpusCount;
        protected LanguagePair currentLanguagePair;
        protected bool repDetectUnderway;

        /// <summary>Temporary homogeneity TM per language pair (LanguagePair.FileString); deleted when the job ends.</summary>
        protected Dictionary<string, Guid> tempHomogeneityTmsByLanguages = new Dictionary<string, Guid>();
        protected const TMEngineType TempTMEngineType = TMEngineType.NGTMEngine;

        protected INumberRecognizerFactory numberRecognizerFactory;
        protected ImmersiveNumberSettings sourceNumberSettings;
        protected ImmersiveNumberSettings targetNumberSettings;

        protected Guid preTranslationTelemetryId = Guid.NewGuid();
        protected bool fragAssTBHitOrderByRank;
        protected bool confirmedInsteadOfProofreadWarningShowed;
        protected bool confirmedInsteadOfReviewer1ConfirmedWarningShowed;

        public bool CreateProjectTM;
        public string ProjectTMTempFilePath;
        public bool SendStatisticsCreatedTelemetry { get; set; }

        public SortedList<Guid, PreTranslateDocResult> DocResults
        {
            get { return docResults; }
        }

        #endregion

        private readonly SortedList<Guid, PreTranslateDocResult> docResults = new SortedList<Guid, PreTranslateDocResult>();
        private readonly List<int> batchRows = new List<int>();
        private readonly List<IScopeItem> batchScopeItems = new List<IScopeItem>();
        private IDocumentAccessor document;
        private IDocumentInfo documentInfo;
        private bool mtErrorLogged;

        // statistics
        private WordCountOptions wordCountingOptions;
        private CountInfo docCountInfo;
        private readonly List<CountInfo> docCountInfos = new List<CountInfo>();
        private readonly StatisticsResult.UserCounts userCounts = new StatisticsResult.UserCounts();
        private AnalysisInfo docAnalysisInfo;
        private readonly List<AnalysisInfo> docAnalysisInfos = new List<AnalysisInfo>();
        private HashSet<Segment> seenSources;

        /// <summary>
        /// Pre-translation (statistics only when the subclass sets statisticsOptions and isStatisticsRunning). The statistics
        /// options are the defaults until then: the scope's language callback and the checks read them in every run.
        /// </summary>
        protected PreTranslateAndStatisticsJob(ProjectInfoWithInternalID project, PreTranslateOptions pretransOptions, bool isAutomatedAction = false)
        {
            this.project = project;
            this.pretransOptions = pretransOptions ?? new PreTranslateOptions();
            this.statisticsOptions = new StatisticsOptions();
            this.isPreTranslationRunning = true;
            this.isStartedFromAutoAction = isAutomatedAction;
            init();
            jobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.PreTranslation");
        }

        /// <summary>Statistics only.</summary>
        protected PreTranslateAndStatisticsJob(ProjectInfoWithInternalID project, StatisticsOptions statisticsOptions, TMITagStrictness tagStrictness)
        {
            this.project = project;
            this.statisticsOptions = statisticsOptions ?? throw new ArgumentNullException("statisticsOptions");
            this.pretransOptions = new PreTranslateOptions();
            this.isStatisticsRunning = true;
            this.iTagStrictness = tagStrictness;
            init();
            jobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Statistics");
        }

        private void init()
        {
            var services = MSDependencyContainer.Instance.ServiceProvider;
            numberRecognizerFactory = services == null ? null : services.GetService<INumberRecognizerFactory>();
        }

        #region hooks

        protected abstract void initializeScopeManager(bool delayDocumentClosingOfEveryDocumentToTheEndOfScope = false);
        protected abstract void initializeVersioningScopeManager(bool delayDocumentClosingOfEveryDocumentToTheEndOfScope = false);
        /// <summary>Rights checks and the snapshot before; false stops the job.</summary>
        protected abstract bool initPretranslate();
        protected abstract void endBatchLookup();
        protected abstract string getCurrentUsername();

        protected abstract TMHit[,][] doTMBatchLookupBest(BatchLookupBestItem[] lookupItems, bool unambiguityCheck, int matchRateThreshold, int matchRateThresholdPretranslate, LSCOptions lscOptions, LanguagePair languagePair);
        protected abstract CorpusHit[,][] doCorpusBatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options);
        protected abstract TMHit[] doTMLookup(BasicLookupParams lookupParams);
        protected abstract CorpusHit[] doCorpusLookup(Segment sourceseg, Segment precedingseg, Segment followingseg, string contextID, CorpusLookupSettings lookupSettings);
        protected abstract TBHit[] doTBLookup(Segment sourceseg);
        protected abstract NumberHit[] doNumberLookup(Segment sourceSegment);
        protected abstract NonTranslatableHit[] doNonTranslatableLookup(TranslationRow translationRow);
        protected abstract List<VeldeViklatableHit> doVeldeViklationLookup(TranslationRow translationRow);
        protected abstract bool canServiceBeUsedForBatchLookup(string lookupPluginId, PreTranslateDocumentDataBase documentData);
        protected abstract MachineTranslatableHit[] doMTLookup(Segment[] segm, Segment[] tmSource, Segment[] tmTarget, List<int> activeIndexes, PreTranslateDocumentDataBase documentData, out Exception[] exceptions);

        protected abstract int compareFuzzyHits(IFuzzyHit hit1, IFuzzyHit hit2);
        protected abstract int getAnyMatchRate(IFuzzyHit hit);
        protected abstract int getGoodMatchRate(int defaultGoodMatchRate, IFuzzyHit hit);
        protected abstract int? GetProjectDefaultTMGoodMatchRate();
        protected abstract bool isSnapShotEnabledAfterPretranslate();
        protected abstract bool copySourceToTargetIfNeededInsteadOfPreTranslate(IDocumentAccessor document, int rowIdx);

        protected abstract Dictionary<Guid, AnalysisResource> getResourceList();
        protected abstract void onFinishStatisticsResult(StatisticsResult.StatInfo result);

        protected abstract TMBatchLookupDiagnosticScopeItem getTMBatchLookupScopeItem(IScopeItem scopeItem);
        protected abstract CorpusBatchLookupDiagnosticScopeItem getCorpusBatchLookupScopeItem(IScopeItem scopeItem);

        protected abstract void addCommonTelemetryDataToMeasurement(PreTranslateEvent measurement);
        protected abstract void addMTTelemetryDataToMeasurement(PreTranslateEvent measurement, string targetLangCode);
        protected abstract string GetSourceApplicationName();

        /// <summary>
        /// Document data handed to the MT hooks. The local project wraps its TranslationDocument
        /// (the scope manager's document callback); a subclass with other documents overrides this.
        /// </summary>
        protected virtual PreTranslateDocumentDataBase getPreTranslateDocumentData(IDocumentAccessor doc)
        {
            TranslationDocument td = (documentInfo as ProjectTranslationDocumentInfo)?.Document;
            return td == null ? null : new LocalPreTranslateDocumentData(td, project.SourceLangCode);
        }

        #endregion

        #region document callbacks (the scope manager calls them through the subclass)

        /// <summary>A document (of one target language) starts.</summary>
        protected void onDocumentStart(IDocumentAccessor doc, int segmentCount, IDocumentInfo docInfo)
        {
            if (repDetectUnderway)
            {
                return;
            }
            document = doc;
            documentInfo = docInfo;
            currentLanguagePair = new LanguagePair(project.SourceLangCode, docInfo.TargetLangCode);

            jobInfo.MaxProgress = segmentCount;
            jobInfo.CurrentProgress = 0;
            jobInfo.StatusNewPhase("[" + docInfo.TargetLangCode + "]" + docInfo.DisplayName);

            if (isPreTranslationRunning && !docResults.ContainsKey(doc.DocumentGuid))
            {
                docResults.Add(doc.DocumentGuid, new PreTranslateDocResult(doc.DocumentGuid, PreTranslateDocResultStatus.Unknown));
            }
            if (isPreTranslationRunning)
            {
                sourceNumberSettings = pretransOptions.SourceDefaultNumberSettings;
                // A target language's number settings are given only with fragment assembly (applyTargetLanguageNumberSettings).
                targetNumberSettings = pretransOptions.FragmentAssemblySettings != null ? pretransOptions.GetNumberSettingsForLang(docInfo.TargetLangCode) : null;
            }
        }

        /// <summary>A document ends (ScopeManager's DocBeforeClose): flushes the rows still queued.</summary>
        protected void onDocumentEnd(TranslationDocument doc, int segmentCount, IDocumentInfo docInfo)
        {
            if (repDetectUnderway)
            {
                return;
            }
            if (document != null && batchRows.Count > 0)
            {
                pretranslateBatch();
            }
            jobInfo.CurrentGlobalProgress += 1;
            document = null;
        }

        /// <summary>
        /// The same for documents that are no 022 TranslationDocument (227's in-memory documents): the ended
        /// document itself is not read.
        /// </summary>
        protected void onDocumentEnd(IDocumentAccessor doc, int segmentCount, IDocumentInfo docInfo)
        {
            onDocumentEnd((TranslationDocument)null, segmentCount, docInfo);
        }

        #endregion

        public override void DoJob()
        {
            try
            {
                if (isPreTranslationRunning)
                {
                    initializeScopeManager();
                    if (!initPretranslate())
                    {
                        scopeManager?.Dispose();
                        Cancel();
                        return;
                    }
                    using (scopeManager)
                    {
                        jobInfo.MaxGlobalProgress = scopeManager.NumberOfDocuments;
                        jobInfo.CurrentGlobalProgress = 0;
                        runPretranslatePass();
                        if (!scopeManager.AllVersionsCreated)
                        {
                            jobInfo.LogWarningLocalized(default(ExceptionMessageSources), "Versioning.Pretranslate.UnversionDocsInScope.Text");
                        }
                    }
                    if (!jobInfo.IsCancelled && isSnapShotEnabledAfterPretranslate())
                    {
                        createSnapshotAfterPretranslate();
                    }
                    foreach (PreTranslateDocResult r in docResults.Values)
                    {
                        if (r.DocStatus == PreTranslateDocResultStatus.Unknown && !jobInfo.IsCancelled)
                        {
                            r.DocStatus = PreTranslateDocResultStatus.Success;
                        }
                    }
                    sendPreTranslateTelemetry();
                }

                if (isStatisticsRunning && !jobInfo.IsCancelled)
                {
                    // Statistics run on the scope again, so they count the pre-translated state.
                    bool pretranslated = isPreTranslationRunning;
                    isPreTranslationRunning = false;
                    try
                    {
                        initializeScopeManager();
                        using (scopeManager)
                        {
                            runStatisticsPass();
                        }
                    }
                    finally
                    {
                        isPreTranslationRunning = pretranslated;
                    }
                    if (!jobInfo.IsCancelled)
                    {
                        var result = (StatisticsResult.StatInfo)Result;
                        onFinishStatisticsResult(result);
                        if (SendStatisticsCreatedTelemetry)
                        {
                            sendStatisticsCreatedTelemetry();
                        }
                    }
                }
            }
            finally
            {
                endBatchLookup();
                deleteTemporaryHomogeneityTMs();
            }
        }

        #region pre-translation (first pass of 214's PreTranslateJobBase)

        private void runPretranslatePass()
        {
            foreach (IScopeItem scopeItem in scopeManager)
            {
                jobInfo.CurrentProgress++;
                if (document == null)
                {
                    continue;
                }
                int i = scopeItem.RowIndex;
                if (scopeItem.Decoration.Locked || document.IsReadonly(i))
                {
                    continue;
                }
                if (copySourceToTargetIfNeededInsteadOfPreTranslate(document, i))
                {
                    continue;
                }
                switch (scopeItem.Decoration.TranslationState)
                {
                    case 1000:
                        // in-context rows (102 and above) are kept
                        if (scopeItem.Decoration.MatchRate >= 102)
                            break;
                        goto case 0;
                    case 0:
                        batchRows.Add(i);
                        batchScopeItems.Add(scopeItem);
                        if (batchRows.Count >= Common.Application.AppConfigData.BatchSize)
                            pretranslateBatch();
                        break;
                    case 2000:
                        if (document[i].Target.IsEmpty)
                            goto case 0;
                        break;
                }
                if (jobInfo.IsCancelled)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The snapshot after pre-translation: a scope manager made for versioning only walks the
        /// scope once more, and each document's version is created as it closes.
        /// </summary>
        private void createSnapshotAfterPretranslate()
        {
            initializeVersioningScopeManager();
            if (scopeManagerForVersioning == null)
            {
                return;
            }
            using (scopeManagerForVersioning)
            {
                MinorVersionCreateParams v = new MinorVersionCreateParams(MinorCreationReason.TranslateSave, getCurrentUsername(), MinorVersionDetailsHelper.Pretranslate(pretransOptions.Acceptance, pretransOptions.OnlyUnambiguousMatches, pretransOptions.UseMT));
                v.Comment = pretransOptions.NoteToSnapShotAfterPretranslate;
                scopeManagerForVersioning.InitScopeVersioning(false, true, null, v);
                foreach (IScopeItem item in scopeManagerForVersioning)
                {
                    if (jobInfo.IsCancelled)
                    {
                        break;
                    }
                }
                if (!scopeManagerForVersioning.AllVersionsCreated)
                {
                    jobInfo.LogWarningLocalized(default(ExceptionMessageSources), "Versioning.Pretranslate.UnversionDocsInScope.Text");
                }
            }
            scopeManagerForVersioning = null;
        }

        private void pretranslateBatch()
        {
            try
            {
                if (jobInfo.IsCancelled || batchRows.Count == 0)
                    return;

                LanguagePair lp = currentLanguagePair ?? new LanguagePair(project.SourceLangCode, document.DocumentInfo.TargetLangCode);
                BatchLookupBestItem[] lookupItems = batchRows.Select(r => new BatchLookupBestItem(document[r].Source, document.GetPrecedingSource(r), document.GetFollowingSource(r), document[r].Meta.ContextId)).ToArray();
                IFuzzyHit[,][] hits = getTMCorpusHits(lookupItems, lp);
                if (jobInfo.IsCancelled)
                    return;

                PreTranslateDocumentDataBase documentData = pretransOptions.UseMT ? getPreTranslateDocumentData(document) : null;
                bool useMT = documentData != null && documentData.IsLangSupportedByMT(lp);
                if (useMT)
                {
                    // only services that can take a batch (the selected ones, else the document's own)
                    List<string> pluginIds = pretransOptions.GetSelectedMTPluginIdList(lp);
                    useMT = pluginIds == null || pluginIds.Any(id => canServiceBeUsedForBatchLookup(id, documentData));
                }
                List<int> rowsUsingMT = new List<int>();
                List<Segment> sourcesUsingMT = new List<Segment>();
                List<Segment> sourcesUsingMT_TM = new List<Segment>();
                List<Segment> targetsUsingMT_TM = new List<Segment>();

                for (int seg = 0; seg < batchRows.Count; seg++)
                {
                    int row = batchRows[seg];
                    bool isAmbiguous = !hasOnlyUnambiguous100_101Matches(hits, seg);
                    IFuzzyHit bestHit = null;
                    if (!(pretransOptions.OnlyUnambiguousMatches && isAmbiguous
                        && (pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch || pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext)))
                    {
                        bestHit = getBestHit(hits, seg);
                    }

                    if (bestHit != null)
                    {
                        if (document[row].Target.IsEmpty || bestHit.MatchRate >= document[row].Decoration.MatchRate)
                        {
                            document.SetTarget(row, bestHit.TargetSegment);
                            setFinalTranslationState(row, InsertedMatchHelper.CreateInsertedMatch(bestHit, isAmbiguous));
                        }
                    }
                    else if (useMT)
                    {
                        // the best TM/corpus hit goes to MT as a hint
                        IFuzzyHit bestForMT = null;
                        for (int k = 0; k < hits.GetLength(0); ++k)
                        {
                            if (hits[k, seg] == null)
                                continue;
                            foreach (IFuzzyHit hit in hits[k, seg])
                            {
                                if (hit != null && (bestForMT == null || bestForMT.MatchRate < hit.MatchRate))
                                    bestForMT = hit;
                            }
                        }
                        rowsUsingMT.Add(row);
                        sourcesUsingMT.Add(document[row].Source);
                        sourcesUsingMT_TM.Add(bestForMT?.SourceSegment);
                        targetsUsingMT_TM.Add(bestForMT?.TargetSegment);
                    }
                }

                if (useMT && rowsUsingMT.Count > 0)
                {
                    Exception[] exceptions = null;
                    MachineTranslatableHit[] mtHits = null;
                    try
                    {
                        mtHits = doMTLookup(sourcesUsingMT.ToArray(), sourcesUsingMT_TM.ToArray(), targetsUsingMT_TM.ToArray(), rowsUsingMT, documentData, out exceptions);
                    }
                    catch (Exception ex)
                    {
                        exceptions = new Exception[] { ex };
                    }
                    if ((mtHits == null || (exceptions != null && exceptions.Any(e => e != null))) && !mtErrorLogged)
                    {
                        mtErrorLogged = true;
                        jobInfo.LogWarningLocalized(default(ExceptionMessageSources), "Project.PreTranslationController.PreTranslateController.MTError");
                    }
                    if (mtHits != null)
                    {
                        for (int k = 0; k < rowsUsingMT.Count && k < mtHits.Length; ++k)
                        {
                            var mth = mtHits[k];
                            if (mth != null && (sourcesUsingMT[k].IsEmpty || !mth.GetText2.IsEmpty))
                            {
                                document.SetTarget(rowsUsingMT[k], mth.GetText2);
                                document.SetTranslationStateNotConfirmed(rowsUsingMT[k], 6000);
                                document.SetInsertedMatch(rowsUsingMT[k], InsertedMatchHelper.CreateInsertedMatch(mth));
                            }
                        }
                    }
                }
            }
            finally
            {
                batchRows.Clear();
                batchScopeItems.Clear();
            }
        }

        /// <summary>
        /// One row per TM, then one per corpus, then the document's embedded hits; one column per
        /// queued row. Each lookup is measured when diagnostics are on.
        /// </summary>
        private IFuzzyHit[,][] getTMCorpusHits(BatchLookupBestItem[] lookupItems, LanguagePair lp)
        {
            pretransCorpusLookupSettings.SrcLangCode = lp.Source.LangCode;
            pretransCorpusLookupSettings.TrgLangCode = lp.Target.LangCode;
            int threshold = pretransOptions.MatchThreshold;

            var watch = System.Diagnostics.Stopwatch.StartNew();
            TMHit[,][] tmResults = doTMBatchLookupBest(lookupItems, pretransOptions.OnlyUnambiguousMatches, threshold, threshold, null, lp) ?? new TMHit[0, lookupItems.Length][];
            long tmTime = watch.ElapsedMilliseconds;
            watch.Restart();
            CorpusHit[,][] crResults = doCorpusBatchLookupBest(
                lookupItems.Select(x => x.Segment).ToArray(),
                lookupItems.Select(x => x.PrecedingSegment).ToArray(),
                lookupItems.Select(x => x.FollowingSegment).ToArray(),
                lookupItems.Select(x => x.ContextId).ToArray(),
                pretransCorpusLookupSettings) ?? new CorpusHit[0, lookupItems.Length][];
            long corpusTime = watch.ElapsedMilliseconds;

            if (tmDiagnosticManager != null && batchScopeItems.Count > 0)
            {
                for (int t = 0; t < tmResults.GetLength(0); t++)
                {
                    int hitCount = 0;
                    for (int s = 0; s < tmResults.GetLength(1); s++)
                        hitCount += tmResults[t, s]?.Length ?? 0;
                    Guid tmGuid = Enumerable.Range(0, tmResults.GetLength(1)).SelectMany(s => tmResults[t, s] ?? new TMHit[0]).Select(h => h.SourceResourceGuid).FirstOrDefault();
                    tmDiagnosticManager.RegisterMeasurementResult(new TMBatchLookupDiagnosticResult(getTMBatchLookupScopeItem(batchScopeItems[0]), tmGuid, null, hitCount, tmTime));
                }
            }
            if (corpusDiagnosticManager != null && batchScopeItems.Count > 0)
            {
                for (int c = 0; c < crResults.GetLength(0); c++)
                {
                    int hitCount = 0;
                    for (int s = 0; s < crResults.GetLength(1); s++)
                        hitCount += crResults[c, s]?.Length ?? 0;
                    Guid corpusGuid = Enumerable.Range(0, crResults.GetLength(1)).SelectMany(s => crResults[c, s] ?? new CorpusHit[0]).Select(h => h.SourceResourceGuid).FirstOrDefault();
                    corpusDiagnosticManager.RegisterMeasurementResult(new CorpusBatchLookupDiagnosticResult(getCorpusBatchLookupScopeItem(batchScopeItems[0]), getCorpusBatchLookupScopeItem(batchScopeItems[batchScopeItems.Count - 1]),
                        corpusGuid, null, (double)hitCount / Math.Max(1, lookupItems.Length), corpusTime));
                }
            }

            IFuzzyHit[,][] result = new IFuzzyHit[tmResults.GetLength(0) + crResults.GetLength(0) + 1, lookupItems.Length][];
            for (int t = 0; t < tmResults.GetLength(0); t++)
                for (int s = 0; s < lookupItems.Length; s++)
                    result[t, s] = tmResults[t, s];
            for (int c = 0; c < crResults.GetLength(0); c++)
                for (int s = 0; s < lookupItems.Length; s++)
                    result[c + tmResults.GetLength(0), s] = crResults[c, s];
            for (int s = 0; s < lookupItems.Length; s++)
                result[result.GetLength(0) - 1, s] = document.GetEmbeddedFuzzyHits(batchRows[s]).ToArray();
            return result;
        }

        /// <summary>The best hit the acceptance setting allows (getAnyMatchRate / getGoodMatchRate give the thresholds).</summary>
        private IFuzzyHit getBestHit(IFuzzyHit[,][] hits, int seg)
        {
            IFuzzyHit best = null;
            for (int k = 0; k < hits.GetLength(0); ++k)
            {
                IFuzzyHit[] cell = hits[k, seg];
                if (cell == null)
                    continue;
                foreach (IFuzzyHit hit in cell)
                {
                    if (hit == null)
                        continue;
                    int threshold;
                    switch (pretransOptions.Acceptance)
                    {
                        case PreTranslateAcceptance.AnyMatch:
                            threshold = getAnyMatchRate(hit);
                            break;
                        case PreTranslateAcceptance.GoodMatch:
                            threshold = getGoodMatchRate(GetProjectDefaultTMGoodMatchRate() ?? pretransOptions.GoodMatchRate, hit);
                            break;
                        case PreTranslateAcceptance.ExactMatchWithContext:
                            threshold = 101;
                            break;
                        default:
                            threshold = 100;
                            break;
                    }
                    if (hit.MatchRate < threshold)
                        continue;
                    if (best == null || hit.MatchRate > best.MatchRate || (hit.MatchRate == best.MatchRate && compareFuzzyHits(hit, best) < 0))
                        best = hit;
                }
            }
            return best;
        }

        private bool hasOnlyUnambiguous100_101Matches(IFuzzyHit[,][] hits, int seg)
        {
            List<IFuzzyHit> all = new List<IFuzzyHit>();
            for (int k = 0; k < hits.GetLength(0); k++)
            {
                if (hits[k, seg] != null)
                    all.AddRange(hits[k, seg].Where(h => h != null));
            }
            bool any100Ambiguous = false, any101Ambiguous = false, any101 = false;
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i].MatchRate < 100)
                    continue;
                if (all[i].MatchRate == 101)
                    any101 = true;
                for (int j = 0; j < i; j++)
                {
                    if (all[i].MatchRate == all[j].MatchRate && !all[i].TargetSegment.Equals(all[j].TargetSegment))
                    {
                        if (all[i].MatchRate == 100)
                            any100Ambiguous = true;
                        else if (all[i].MatchRate == 101)
                            any101Ambiguous = true;
                    }
                }
            }
            if (pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext && any101Ambiguous)
                return false;
            return !(any100Ambiguous && !any101 || any101Ambiguous);
        }

        private void setFinalTranslationState(int row, InsertedMatch match)
        {
            bool confirm = false;
            if (pretransOptions.ConfirmLockPretranslated != StateToConfirmAndLock.None)
            {
                if (pretransOptions.ConfirmLockPretranslated == StateToConfirmAndLock.Full && match.MatchRate >= 100)
                    confirm = true;
                if (pretransOptions.ConfirmLockPretranslated == StateToConfirmAndLock.InContext && match.MatchRate > 100)
                    confirm = true;
                if (pretransOptions.ConfirmLockUnambiguousMatchesOnly && match.MultipleExactMatches)
                    confirm = false;
            }

            if (!confirm || pretransOptions.FinalTranslationState == ExpectedFinalTranslationState.AsIs)
                document.SetTranslationStateNotConfirmed(row, 1000);

            document.SetInsertedMatch(row, match);

            if (confirm)
            {
                ushort role = document.UserRoleForConfirmation(row);
                if (pretransOptions.FinalTranslationState == ExpectedFinalTranslationState.Proofread)
                {
                    if (role == 127 || role == 4 || role == 3000)
                        document.SetTranslationStateConfirmed(row, role, getCurrentUsername(), false, false, TranslationStates.ProofreadSegmentTranslationState);
                    else
                    {
                        if (!confirmedInsteadOfProofreadWarningShowed)
                        {
                            jobInfo.LogWarningLocalized(default(ExceptionMessageSources), "Project.PreTranslationController.PreTranslateController.ProofreadStatusNotPossible");
                            confirmedInsteadOfProofreadWarningShowed = true;
                        }
                        document.SetTranslationStateConfirmed(row, role, getCurrentUsername(), false, false);
                    }
                }
                else if (pretransOptions.FinalTranslationState == ExpectedFinalTranslationState.Confirmed)
                    document.SetTranslationStateConfirmed(row, role, getCurrentUsername(), false, false);
                if (pretransOptions.LockPretranslated)
                    document.SetLocked(row, true);
            }
        }

        private void sendPreTranslateTelemetry()
        {
            try
            {
                var measurement = new PreTranslateEvent();
                addCommonTelemetryDataToMeasurement(measurement);
                if (currentLanguagePair != null && pretransOptions.UseMT)
                {
                    addMTTelemetryDataToMeasurement(measurement, currentLanguagePair.Target.LangCode);
                }
                var logger = MSDependencyContainer.Instance.ServiceProvider?.GetService<RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger>();
                logger?.TrackEvent(measurement);
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteWarning("Pretranslate telemetry: " + ex.Message);
            }
        }

        #endregion

        private void sendStatisticsCreatedTelemetry()
        {
            try
            {
                var measurement = new RentaZo.Project.Telemetry.CreateStatisticsEvent
                {
                    SourceApplication = GetSourceApplicationName(),
                    Scope = scope,
                    Homogeneity = statisticsOptions.Homogeneity,
                    TagWordWeight = statisticsOptions.TagWordWeightString,
                    TagCharWeight = statisticsOptions.TagCharWeightString,
                    WordCountMode = statisticsOptions.WordCountMode,
                    DisableCrossFileRepetition = statisticsOptions.DisableCrossFileRepetition,
                    IncludeLockedRows = statisticsOptions.IncludeLockedRows,
                    IncludeSpacesInCharCount = statisticsOptions.IncludeWhitespaceCharCounts,
                    RepetitionPreferenceOver100 = statisticsOptions.RepetitionPreferenceOver100,
                    UseTmsAndCorpora = statisticsOptions.Analysis,
                    AnalysisBySourceTMs = statisticsOptions.AnalysisBySource,
                    CreatedByPreTranslate = isPreTranslationRunning,
                    CreateAnalysisReportIncludingMTCounts = statisticsOptions.PerformAnalysisWithMT,
                };
                MSDependencyContainer.Instance.ServiceProvider?.GetService<RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger>()?.TrackEvent(measurement);
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteWarning("Statistics telemetry: " + ex.Message);
            }
        }

        #region statistics (the counts of 214's StatisticsJob)

        private void runStatisticsPass()
        {
            wordCountingOptions = statisticsOptions.WordCountMode == 1
                ? WordCountOptions.CreateRentaZo()
                : WordCountOptions.CreateTrados();

            jobInfo.MaxGlobalProgress = scopeManager.NumberOfDocuments;
            jobInfo.CurrentGlobalProgress = 0;

            Guid lastDoc = Guid.Empty;
            string lastLang = null;
            seenSources = new HashSet<Segment>(SegmentEqualityComparerFactory.RepetitionDetection);
            foreach (IScopeItem scopeItem in scopeManager)
            {
                if (scopeItem.DocumentInfo.DocumentGuid != lastDoc || scopeItem.DocumentInfo.TargetLangCode != lastLang)
                {
                    // repetitions are counted per target language, and within a file only when cross-file repetition is off
                    if (scopeItem.DocumentInfo.TargetLangCode != lastLang || statisticsOptions.DisableCrossFileRepetition)
                        seenSources.Clear();
                    docAnalysisInfo = new AnalysisInfo();
                    docAnalysisInfos.Add(docAnalysisInfo);
                    lastDoc = scopeItem.DocumentInfo.DocumentGuid;
                    lastLang = scopeItem.DocumentInfo.TargetLangCode;
                    docCountInfo = new CountInfo();
                    docCountInfo.FileName = scopeItem.DocumentInfo.DisplayName;
                    docCountInfo.DocumentGuid = scopeItem.DocumentInfo.DocumentGuid;
                    docCountInfo.DocumentInfo = scopeItem.DocumentInfo;
                    docCountInfos.Add(docCountInfo);
                }
                countRow(scopeItem);
                jobInfo.CurrentProgress++;
                if (jobInfo.IsCancelled)
                {
                    return;
                }
            }
            Result = buildResult();
        }

        private void countRow(IScopeItem item)
        {
            WordCounts source = WordCounter.CountSegmentWordsForStatistics(item.SourceSegment, wordCountingOptions, statisticsOptions.IncludeWhitespaceCharCounts);
            WordCounts target = item.TargetSegment == null ? new WordCounts() : WordCounter.CountSegmentWordsForStatistics(item.TargetSegment, wordCountingOptions, statisticsOptions.IncludeWhitespaceCharCounts);
            int sourceTags = item.SourceSegment.FinalView.NumberOfTags;
            int targetTags = item.TargetSegment == null ? 0 : item.TargetSegment.FinalView.NumberOfTags;

            docCountInfo.All.Step(source, sourceTags, target, targetTags);

            // the analysis: the best hit of the project's TMs and corpora (the batch lookups the subclass began for the language pair)
            int rate = -1;
            if (statisticsOptions.Analysis)
            {
                int row = item.RowIndex;
                Segment preceding = document?.GetPrecedingSource(row), following = document?.GetFollowingSource(row);
                LanguagePair lp = currentLanguagePair ?? new LanguagePair(project.SourceLangCode, item.DocumentInfo.TargetLangCode);
                var hits = new List<IFuzzyHit>();
                TMHit[,][] tmHits = doTMBatchLookupBest(new[] { new BatchLookupBestItem(item.SourceSegment, preceding, following, item.Meta.ContextId) }, false, 50, 50, null, lp);
                for (int t = 0; tmHits != null && t < tmHits.GetLength(0); t++)
                    hits.AddRange(tmHits[t, 0] ?? new TMHit[0]);
                CorpusHit[,][] corpusHits = doCorpusBatchLookupBest(new[] { item.SourceSegment }, new[] { preceding }, new[] { following }, new[] { item.Meta.ContextId }, pretransCorpusLookupSettings);
                for (int c = 0; corpusHits != null && c < corpusHits.GetLength(0); c++)
                    hits.AddRange(corpusHits[c, 0] ?? new CorpusHit[0]);
                foreach (IFuzzyHit hit in hits)
                    if (hit != null && hit.MatchRate > rate)
                        rate = hit.MatchRate;
            }
            docAnalysisInfo.Step(rate, source, sourceTags, !seenSources.Add(item.SourceSegment), false);
            if (item.Decoration.Locked)
                docCountInfo.Locked.Step(source, sourceTags, target, targetTags);

            switch (item.Decoration.TranslationState)
            {
                case TranslationStates.EmptySegmentTranslationState:
                    docCountInfo.NotStarted.Step(source, sourceTags, target, targetTags);
                    break;
                case TranslationStates.PretranslatedSegmentTranslationState:
                    docCountInfo.Pretranslated.Step(source, sourceTags, target, targetTags);
                    break;
                case TranslationStates.FragmentAssembledSegmentTranslationState:
                    docCountInfo.FragAssembled.Step(source, sourceTags, target, targetTags);
                    break;
                case TranslationStates.ReadSegmentTranslationState:
                    docCountInfo.Edited.Step(source, sourceTags, target, targetTags);
                    break;
                case TranslationStates.RejectedSegmentTranslationState:
                    docCountInfo.Rejected.Step(source, sourceTags, target, targetTags);
                    break;
                case TranslationStates.ConfirmedSegmentTranslationState:
                    docCountInfo.Confirmed.Step(source, sourceTags, target, targetTags);
                    break;
                case TranslationStates.ProofreadSegmentTranslationState:
                    docCountInfo.Proofread.Step(source, sourceTags, target, targetTags);
                    break;
            }

            // the progress by user (214's StatisticsJob): the row once under the document's translator, reviewer 1 and reviewer 2,
            // each in its role's state, under ProgressByUserReportItem.UnassignedUserName where the role has no user
            if (statisticsOptions.CalculatePerUserProgress)
            {
                ushort state = item.Decoration.TranslationState;
                bool proofread = state == TranslationStates.ProofreadSegmentTranslationState;
                bool confirmed = proofread || state == TranslationStates.ConfirmedSegmentTranslationState || state == TranslationStates.ConfirmedByTranslatorSegmentTranslationState;
                string user(string name) => string.IsNullOrEmpty(name) ? ProgressByUserReportItem.UnassignedUserName : name;
                userCounts.Step(user(item.DocumentInfo.TranslatorName), TranslationStates.PretranslatedSegmentTranslationState, source, sourceTags, target, targetTags, confirmed, item.Decoration.Locked);
                userCounts.Step(user(item.DocumentInfo.Reviewer1Name), TranslationStates.ReadSegmentTranslationState, source, sourceTags, target, targetTags, confirmed, item.Decoration.Locked);
                userCounts.Step(user(item.DocumentInfo.Reviewer2Name), TranslationStates.ConfirmedSegmentTranslationState, source, sourceTags, target, targetTags, proofread, item.Decoration.Locked);
            }
        }

        private StatisticsResult.StatInfo buildResult()
        {
            StatisticsResult.StatInfo ret = new StatisticsResult.StatInfo();
            ret.ProjectGuid = project.ProjectGuid;
            CountInfo projectCountInfo = new CountInfo();
            AnalysisInfo projectAnalysisInfo = new AnalysisInfo();
            string analysedResources = statisticsOptions.Analysis ? RentaZoResourceManager.Instance.GetString("Project.StatEveryTM") : "-";
            ret.DocumentInfos = new StatisticsResult.DocumentInfo[docCountInfos.Count];
            for (int i = 0; i < docCountInfos.Count; i++)
            {
                CountInfo ci = docCountInfos[i];
                projectCountInfo = projectCountInfo.Add(ci);
                StatisticsResult.DocumentInfo sdi = new StatisticsResult.DocumentInfo();
                sdi.Name = ci.Description;
                sdi.DocGuid = ci.DocumentGuid;
                sdi.DocInfo = ci.DocumentInfo;
                sdi.FileName = ci.FileName;
                sdi.FullPath = ci.FullPath;
                sdi.AnalysisGroup.CountInfo = StatisticsResult.CountInfo.FromRawCountInfo(ci, statisticsOptions.StatusReport, statisticsOptions.CountTarget, ci.Description, ci.Description);
                sdi.AnalysisGroup.TMAnalysisInfo = StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(docAnalysisInfos[i], ci.Description, ci.Description, analysedResources);
                projectAnalysisInfo = projectAnalysisInfo.Add(docAnalysisInfos[i]);
                ret.DocumentInfos[i] = sdi;
            }
            ret.UserCounts = userCounts;
            ret.SummaryInfo = new StatisticsResult.SummaryInfo();
            ret.SummaryInfo.AnalysisGroup.CountInfo = StatisticsResult.CountInfo.FromRawCountInfo(projectCountInfo, statisticsOptions.StatusReport, statisticsOptions.CountTarget, scope.ToString(), scope.ToString());
            ret.SummaryInfo.AnalysisGroup.TMAnalysisInfo = StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(projectAnalysisInfo, scope.ToString(), scope.ToString(), analysedResources);
            ret.HeaderInfo.CountOptions.ShowCounts = statisticsOptions.ShowCounts;
            ret.HeaderInfo.CountOptions.ShowForEachDocument = statisticsOptions.ResultsPerDocument;
            ret.HeaderInfo.TMAnalysisOptions.Analysis = statisticsOptions.Analysis;
            ret.HeaderInfo.TMAnalysisOptions.ShowResultsForEachFile = statisticsOptions.ResultsPerDocument;
            return ret;
        }

        private void deleteTemporaryHomogeneityTMs()
        {
            foreach (Guid tmGuid in tempHomogeneityTmsByLanguages.Values)
            {
                try
                {
                    RentaZo.TranslationMemory.TMEngineCollection.GetTMEngine(TempTMEngineType).Delete(tmGuid, System.IO.Path.GetTempPath(), true, true);
                }
                catch (Exception ex)
                {
                    Bridarix.Utils.Log.WriteWarning("Temporary homogeneity TM not deleted: " + ex.Message);
                }
            }
            tempHomogeneityTmsByLanguages.Clear();
        }

        #endregion

        #region helpers the subclasses call

        /// <summary>True if the TM is in the run (no TM filter means every project TM).</summary>
        protected bool matchTMFilter(Guid tmGuid)
        {
            var filter = pretransOptions.ResourceFilter?.TMFilter;
            return filter == null || filter.Any(f => f.TMGuid == tmGuid);
        }

        /// <summary>True if the corpus is in the run (no corpus filter means every project corpus).</summary>
        protected bool matchCorpusFilter(Guid corpusGuid)
        {
            var corpora = pretransOptions.ResourceFilter?.Corpora;
            return corpora == null || corpora.Any(c => c.CorpusGuid == corpusGuid);
        }

        /// <summary>Create info of the temporary TM that collects the scope's rows for the homogeneity count.</summary>
        protected TMCreateInfo buildHomogeneityTmCreateInfo(Guid tmGuid, Bridarix.Utils.LangCodePair langCodePair)
        {
            return new TMCreateInfo(System.IO.Path.GetTempPath(), "Homogeneity_" + tmGuid.ToString("N"), "", "", "", "", "", "", false, langCodePair,
                false, false, false, false, false, false, TempTMEngineType);
        }

        /// <summary>Telemetry: whether the scope works on views instead of documents.</summary>
        protected static bool convertScopeToWorkOnViews(Scope scope)
        {
            return scope == Scope.ProjectViews || scope == Scope.OpennedViews || scope == Scope.SelectedNamedViews;
        }

        protected static string convertPreTranslateAcceptance(PreTranslateAcceptance acceptance)
        {
            return acceptance.ToString();
        }

        #endregion
    }
}
