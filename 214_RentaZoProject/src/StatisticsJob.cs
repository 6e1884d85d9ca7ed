/*
 * Produces word, character and match statistics for a scope of translation documents. DoJob first
 * runs repetition detection over the scope manager. It then rewinds the scope and enumerates it
 * row by row. Each row goes to CalculateRowCounts, which fills per-document count buckets and
 * either records the row directly as x-translated or queues it for batched TM and corpus lookup.
 * CalculateRowAnalysisBatchFlush runs those lookups through the subclass hooks and steps the
 * analysis bins in CalculateRowAnalysis. The rows read from translationDocument, and docindex
 * picks the slot they fill; onDocumentStart and onDocumentEnd set both and snapshot the
 * per-document accumulators into per-document arrays. getResults then folds those arrays into a
 * StatisticsResult.StatInfo.
 */
namespace RentaZo.Project
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;

    using Bridarix.Utils.Serialization;
    using Bridarix.Utils.Application;
    using Bridarix.Utils;
    using Bridarix.Utils.Application.ErrorHandling;

    using RentaZo.CoreStructures;
    using RentaZo.CoreStructures.Statistics;
    using RentaZo.Common;
    using RentaZo.Common.Application;
    using RentaZo.Translation;
    using RentaZo.TranslationMemory;
    using RentaZo.ReferenceDocuments.Common;
    using RentaZo.TranslationMemory.Common;

    using RentaZo.Common.Job;

    using System.Linq;
using Segment = RentaZo.CoreStructures.Segment;
using ExceptionHandlerHelper = Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper;

    #endregion

    /// <summary>
    /// General statistics job that also allows for subclassing so the various classes can be used by both
    /// the regular document statistics and multidoc statistics tools.
    /// </summary>
    public abstract class StatisticsJob<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Decides which sections are computed: counts, analysis, analysis by source, homogeneity,
        /// per-user and post-translation counts. The constructor rejects null, so every method
        /// dereferences it without checking.
        /// </summary>
        protected readonly StatisticsOptions StatisticsOptions = null;
        /// <summary>
        /// getResults compares this against Scope values to choose the scope view string, the title
        /// and whether a summary section is built.
        /// </summary>
        public Scope Scope;
        /// <summary>
        /// Supplies the source language code for lookups and language pairs, and the project name
        /// for titles and the summary. The constructor does not check it for null.
        /// </summary>
        protected readonly IProjectInfo projectInfo;

        #region statistics data - persists through the whole job

        /// <summary>
        /// Running project-wide count total. onDocumentEnd replaces it with the result of Add on
        /// each finished document's counts, and getResults turns it into the summary count info.
        /// </summary>
        CountInfo projectDocCountInfo = new CountInfo();

        // statistical results per document
        CountInfo docCountInfo = new CountInfo();
        /// <summary>
        /// One slot per document, allocated in DoJob once the document count is known.
        /// onDocumentEnd writes the slot at docindex, and getResults lists only the leading
        /// non-null slots.
        /// </summary>
        CountInfo[] docCountInfos;

        /// <summary>
        /// Created fresh in DoJob. When per-user progress is requested, each row steps it once for
        /// the translator, the first reviewer and the second reviewer. It is handed to the result
        /// unchanged.
        /// </summary>
        StatisticsResult.UserCounts userCounts;
        /// <summary>
        /// Created in DoJob. It gains an entry per committing user only when
        /// CalculatePostTranslation is set, and is passed to the result.
        /// </summary>
        StatisticsResult.PostTranslationCounts postTranslationCounts;

        // current document index 
        int docindex = -1;

        // total documents analyzed
        int docCount = 0;

        // homogenity analysis results per document
        AnalysisInfo projectHomogenityInfo;
        /// <summary>
        /// Reset at each document start when homogeneity is on, and cloned into
        /// docHomogenityInfos[docindex] at document end. Rows that the homogeneity TM wins are
        /// stepped into it.
        /// </summary>
        AnalysisInfo docHomogenityInfo = new AnalysisInfo();
        /// <summary>
        /// Allocated lazily with one slot per document, either in onDocumentStart or at the first
        /// scope item in DoJob, whichever runs first.
        /// </summary>
        AnalysisInfo[] docHomogenityInfos;

        // internal homoegenity temporary TM (per project)
        protected TemporaryTM homogenityTM;

        // TM analysis results, per document, per TM
        // calculation is based on the document content
        AnalysisInfoByTMByFile analysisInfoByTMAndCorpusByFile;

        // TM analysis results, per document, per TM
        // calculation is based on the currently processed document content
        AnalysisInfoByTM analysisInfoByTMAndCorpusForOneFile;

        // TM analysis results, per document
        // calculation is based on the document content
        AnalysisInfo[] analysisInfoSummaryTMAndCorpusByFile;

        // TM analysis results, per document
        // calculation is based on the currently processed document content
        AnalysisInfo analysisInfoSummaryTMAndCorpusForOneFile;

        // word counting options
        WordCountOptions wordCountingOptions = new WordCountOptions();

        // number of targets per target language
        protected Dictionary<string, int> tmCountsPerTargetLangs = new Dictionary<string, int>();


        // number of corpora
        protected int corpusCount;

        // Document info and naming.
        protected string[] documentNames;

        // all guids TMS goes through
        protected abstract Guid[] GuidList();

        // all names TMS goes through
        protected abstract string[] NameList();

		System.Collections.ArrayList repetitionList = new System.Collections.ArrayList();

        /// <summary>
        /// True only while RepetitionDetection enumerates the scope. In that time onDocumentStart
        /// returns right after recording the guid and language, and onDocumentEnd returns at once,
        /// so the repetition pass never touches docindex or the per-document accumulators.
        /// </summary>
        protected bool repDetectUnderway = false;

        /// <summary>
        /// These are BatchLookupDescriptors used for batch lookup of TM and Corpus resources. We can do more 
        /// in one batch than with the previous CalculateRowAnalysis function inside the long loop.
        /// </summary>
        private int calculateRowAnalysisBatchParamsCount;
        /// <summary>
        /// Fixed-capacity queue of pending rows, sized to AppConfigData.BatchSize in the
        /// constructor. calculateRowAnalysisBatchParamsCount is the fill level.
        /// CalculateRowAnalysisBatch flushes as soon as the count reaches capacity, which keeps the
        /// next write index inside the array.
        /// </summary>
        protected CalculateRowAnalysisBatchParams[] calculateRowAnalysisBatchParams;

        /// <summary>
        /// Captures a row index together with the four source counts already computed by
        /// CalculateRowCounts. The flush can then replay them into CalculateRowAnalysis without
        /// counting the segment again.
        /// </summary>
        protected class CalculateRowAnalysisBatchParams
        {
            public int i;
            public int actualSegmentSourceWordCount;
            public int actualSegmentSourceCharCount;
            public int actualSegmentSourceNonAsianWordCount;
            public int actualSegmentSourceAsianCharCount;
            public CalculateRowAnalysisBatchParams(int i, int actualSegmentSourceWordCount, int actualSegmentSourceCharCount, int actualSegmentSourceNonAsianWordCount, int actualSegmentSourceAsianCharCount)
            {
                this.i = i;
                this.actualSegmentSourceWordCount = actualSegmentSourceWordCount;
                this.actualSegmentSourceCharCount = actualSegmentSourceCharCount;
                this.actualSegmentSourceNonAsianWordCount = actualSegmentSourceNonAsianWordCount;
                this.actualSegmentSourceAsianCharCount = actualSegmentSourceAsianCharCount;
            }
        }

        /// <summary>
        /// Language with which we count REPEATED AND LOCKED
        /// </summary>
        protected LanguagePair currentLanguagePair = null;

        // prime rowindexes for things that should not be included (repetitions, overlaps)
        private RepetitionTable repetitionInformation = null;

        /// <summary>
        /// One-shot guard. It makes the homogeneity TM and by-file table setup in DoJob run only
        /// for the first enumerated scope item.
        /// </summary>
        bool isTargetLangDetermined = false;

        #endregion


        #region public ctors


        /// <exception cref="ArgumentNullException">
        /// <paramref name="opts">opts</paramref> is null.
        /// </exception>
        protected StatisticsJob(
            IProjectInfo project,
            StatisticsOptions opts)
        {
            // A null options object is rejected here because almost every member reads
            // StatisticsOptions unconditionally.
            if (opts == null)
            {
                throw new ArgumentNullException("opts");
            }

            this.projectInfo = project;
            this.StatisticsOptions = opts;

            // The batch queue is sized once per job from configuration and starts empty. Each
            // flush resets the count to zero, so the array is reused for every batch and every
            // document.
            calculateRowAnalysisBatchParams = new CalculateRowAnalysisBatchParams[AppConfigData.BatchSize];
            calculateRowAnalysisBatchParamsCount = 0;

            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Statistics");
        }

        #endregion

        #region overriden members:

        /// <summary>
        /// Subclasses release their batch lookup resources here. It is called from doDispose and
        /// also from DoJob's finally block when Analysis is set, so an implementation can run twice
        /// for one job.
        /// </summary>
        protected abstract void endBatchLookup();

        protected override void doDispose()
        {
            // Disposal ends any batch lookup the subclass still holds, including when DoJob never
            // reached its finally block.
            endBatchLookup();
        }

        #endregion

        #region Statistics rate - related stuff

        /// <summary>
        /// Adds a tag weight to the result if the TagWeight options are not set to zero.
        /// </summary>
        private void applyStatWeights(StatisticsResult.StatInfo statInfo)
        {
            // A null result is ignored, so getResults can pass its return value through without
            // checking.
            if (statInfo == null)
            {
                return;
            }

            // Tag weights only add counts, so when both weights are zero the whole walk over
            // document and summary groups is skipped.
            if (StatisticsOptions.TagCharWeight == 0.0 && StatisticsOptions.TagWordWeight == 0.0)
            {
                return;
            }
            foreach (StatisticsResult.DocumentInfo di in statInfo.DocumentInfos)
            {
                applyStatWeights(di.AnalysisGroup);
            }
            // A summary is only assigned for the non-project scopes listed in getResults, so it is
            // checked before its group is weighted.
            if (statInfo.SummaryInfo != null)
            {
                applyStatWeights(statInfo.SummaryInfo.AnalysisGroup);
            }
        }

        /// <summary>
        /// Applies the tag char and word weights to the plain counts, the combined TM analysis and,
        /// when present, each per-source analysis of one group.
        /// </summary>
        private void applyStatWeights(StatisticsResult.AnalysisGroup ag)
        {
            ag.CountInfo.AddTagsToCharAndWordCounts(
                StatisticsOptions.TagCharWeight,
                StatisticsOptions.TagWordWeight);
            ag.TMAnalysisInfo.AddTagsToCharAndWordCounts(
                StatisticsOptions.TagCharWeight,
                StatisticsOptions.TagWordWeight);
            // The per-source array is only filled when AnalysisBySource was requested; otherwise
            // only the two aggregate infos are weighted.
            if (ag.TMAnalysisInfoByTM == null)
            {
                return;
            }
            foreach (StatisticsResult.TMAnalysisInfo tai in ag.TMAnalysisInfoByTM)
            {
                tai.AddTagsToCharAndWordCounts(
                    StatisticsOptions.TagCharWeight,
                    StatisticsOptions.TagWordWeight);
            }

        }

        /// <summary>
        /// A random identifier created per job instance. It marks the extra "Embedded Fuzzy
        /// Matches" column, which has no real resource guid. findTMCorpusHitForTMCorpus maps
        /// EmbeddedFuzzyHit instances to the column carrying this guid, and getResults uses it to
        /// drop that column when no embedded hit was ever the best.
        /// </summary>
        Guid guidOfEmbedded = Guid.NewGuid();

        /// <summary>
        /// Returns the subclass guid list with guidOfEmbedded appended as the last element. For
        /// example, three resource guids give a four-element array whose index 3 is the embedded
        /// column. Array.Resize allocates a new array, so the list returned by GuidList is not
        /// changed.
        /// </summary>
        private Guid[] guidListWithEmbedded()
        {
            var guids = GuidList();
            int guidsS = guids.Length;
            Array.Resize<Guid>(ref guids, guidsS + 1);
            guids[guidsS] = guidOfEmbedded;
            return guids.ToArray();
        }

        /// <summary>
        /// Mirrors guidListWithEmbedded, so the embedded column's display name sits at the same
        /// last index as its guid and names stay aligned with guids column by column.
        /// </summary>
        private string[] nameListWithEmbedded()
        {
            var names = NameList();
            int namesS = names.Length;
            Array.Resize<string>(ref names, namesS + 1);
            names[namesS] = "Embedded Fuzzy Matches";
            return names.ToArray();
        }

        /// <summary>
        /// Runs the TM lookup and then the corpus lookup for one batch, and merges them into one
        /// jagged grid. The first dimension holds TM rows followed by corpus rows; the second
        /// dimension is the lookup item index. A failed, non-critical lookup contributes no rows
        /// instead of aborting the job.
        /// </summary>
        protected IFuzzyHit[,][] getTMCorpusHits(BatchLookupBestItem[] lookupItems, int matchThreshold, LanguagePair languagePair, CorpusLookupSettings options)
        {
            TMHit[,][] tmHits = null;
            try
            {
                tmHits = tmGetTMHits(lookupItems, matchThreshold, languagePair);
            }
            catch (TMException ex)
            {
                // The exception is classified. A critical one is rethrown with throw; so its stack
                // trace survives. Anything else is logged to the job and tmHits stays null, which
                // simply removes TM rows from the merged grid.
                ContinueMode contMode = new ContinueMode();
                var severity = ExceptionHandlerHelper.CheckIfHasCritical(ex, null, ref contMode);
                if (severity == ErrorSeverity.Critical)
                    throw;
                JobInfo.LogError(ex.Message);
            }
            CorpusHit[,][] corpusHits = null;
            try
            {
                // The lookup items are projected into parallel arrays in the same order, so index
                // j of every array refers to the same row and the corpus results line up with the
                // TM results column for column.
                corpusHits = corpusGetCorpusHits(
                    lookupItems.Select(x => x.Segment).ToArray(),
                    lookupItems.Select(x => x.PrecedingSegment).ToArray(),
                    lookupItems.Select(x => x.FollowingSegment).ToArray(),
                    lookupItems.Select(x => x.ContextId).ToArray(),
                    options);
            }
            catch (RentaZo.ReferenceDocuments.CorpusCompositException ex)
            {
                // Same severity handling as for TM failures: critical corpus errors propagate,
                // others are logged and leave corpusHits null.
                ContinueMode contMode = new ContinueMode();
                var severity = ExceptionHandlerHelper.CheckIfHasCritical(ex, null, ref contMode);
                if (severity == ErrorSeverity.Critical)
                    throw;
                JobInfo.LogError(ex.Message);
            }

            // Rows are the sum of both sources' first dimensions, and columns are the batch
            // length. With tmHits of 2×5 and corpusHits of 1×5 the result is 3×5. With both
            // lookups failed it is 0×5, and the flush then sees no hits except embedded ones.
            IFuzzyHit[,][] ret = new IFuzzyHit[(tmHits == null ? 0 : tmHits.GetLength(0)) + (corpusHits == null ? 0 : corpusHits.GetLength(0)), lookupItems.Length][];
            if (tmHits != null)
            {
                for (int i = 0; i < tmHits.GetLength(0); i++)
                {
                    for (int j = 0; j < tmHits.GetLength(1); j++)
                    {
                        ret[i, j] = tmHits[i, j];
                    }
                }
            }
            if (corpusHits != null)
            {
                for (int i = 0; i < corpusHits.GetLength(0); i++)
                {
                    for (int j = 0; j < corpusHits.GetLength(1); j++)
                    {
                        // Corpus rows are offset by the TM row count. In the 2×5 example the
                        // single corpus row lands at index 2.
                        ret[i + (tmHits == null ? 0 : tmHits.GetLength(0)), j] = corpusHits[i, j];
                    }
                }
            }

            return ret;
        }

        #endregion

        #region Allow overriding to use in subclass

        // called when a document started (once for each language pair), not called when RepDetectUnderway
        protected void onDocumentStart(IDocumentAccessor doc, int segmentCount, IDocumentInfo docInfo)
        {
            // These two lists are appended before the repetition check, so calls made while
            // repDetectUnderway is set also add entries.
            docGuids.Add(doc.DocumentGuid);
            targetLangs.Add(docInfo.TargetLangCode);

            if (repDetectUnderway)
            {
                return;
            }

            // docindex starts at -1, so the first real document gets slot 0. It indexes every
            // per-document array written in onDocumentEnd and the by-file table in DoJob.
            docindex += 1;

            docCountInfo = new CountInfo();

            // Rebuilt for every document. After the loop it holds the last processed document's
            // pair, which getResults relies on for the Asian/non-Asian flags and the TM count
            // lookup.
            currentLanguagePair = new LanguagePair(this.projectInfo.SourceLangCode, docInfo.TargetLangCode);

            // The per-file analysis summary is reset before any row of this document is stepped,
            // so rows from the previous document do not leak into it.
            analysisInfoSummaryTMAndCorpusForOneFile = new AnalysisInfo();
            if (StatisticsOptions.Analysis && StatisticsOptions.AnalysisBySource)
            {
                // The per-file table has a column for each TM of this target language, each
                // corpus, and the embedded column. For example, two TMs and one corpus give four
                // columns. The dictionary indexer throws if the target language has no entry in
                // tmCountsPerTargetLangs.
                analysisInfoByTMAndCorpusForOneFile = new AnalysisInfoByTM(
                    tmCountsPerTargetLangs[docInfo.TargetLangCode] + corpusCount + 1,
                    guidListWithEmbedded(),
                    nameListWithEmbedded());
            }
            if (StatisticsOptions.Homogeneity)
            {
                docHomogenityInfo = new AnalysisInfo();
                if (docHomogenityInfos == null)
                {
                    // Sized with docCount, which DoJob sets before the scope is enumerated;
                    // onDocumentEnd later fills slot docindex.
                    docHomogenityInfos = new AnalysisInfo[docCount];
                }
            }
            if (StatisticsOptions.Analysis && StatisticsOptions.AnalysisBySource)
            {
                if (analysisInfoByTMAndCorpusByFile == null)
                {
                    // Created only once for the whole job, with one entry per document. DoJob
                    // points entry docindex at the current per-file array after every row.
                    analysisInfoByTMAndCorpusByFile = new AnalysisInfoByTMByFile(
                        docCount,
                        tmCountsPerTargetLangs[docInfo.TargetLangCode] + corpusCount + 1,
                        guidListWithEmbedded(),
                        nameListWithEmbedded());
                }
            }

            // Progress within one document runs from zero to its segment count; CalculateRowCounts
            // advances it by one per row.
            JobInfo.MaxProgress = segmentCount;
            JobInfo.CurrentProgress = 0;

            JobInfo.StatusNewPhase("[" + docInfo.TargetLangCode + "]" + docInfo.DisplayName);

            docCountInfo.FileName = docInfo.DisplayName;
            docCountInfo.DocumentGuid = doc.DocumentGuid;
            docCountInfo.DocumentInfo = docInfo;
            docCountInfo.FullPath = docInfo.DisplayName;
            // If the source file path has an extension and the display name lacks one, that
            // extension is appended. For example, display name "Manual" with source path
            // "docs/Manual.docx" becomes "Manual.docx", and FullPath becomes the source path
            // instead of the display name.
            if (doc.DocumentInfo.SourceFilePath != null && Path.GetExtension(doc.DocumentInfo.SourceFilePath) != string.Empty)
            {
                if (Path.GetExtension(docCountInfo.FileName).Equals(string.Empty))
                {
                    docCountInfo.FileName += Path.GetExtension(doc.DocumentInfo.SourceFilePath);
                }
                docCountInfo.FullPath = doc.DocumentInfo.SourceFilePath;
            }
            // The homogeneity info is named even when homogeneity is off; the name is only used
            // when that info is reported.
            docHomogenityInfo.Name = docInfo.DisplayName;

            // All row methods read segments, context and embedded hits from translationDocument.
            // It must therefore be set here before any row of this document is counted, and it is
            // cleared again in onDocumentEnd.
            this.translationDocument = doc;
        }

        // called when a document ended (once for each language pair), not called when RepDetectUnderway 
        protected void onDocumentEnd()
        {
            if (repDetectUnderway)
            {
                return;
            }

            // Global progress counts finished documents against the MaxGlobalProgress set in
            // DoJob.
            JobInfo.CurrentGlobalProgress += 1;

            // Flush remaining rows in the statistics row batch.
            CalculateRowAnalysisBatchFlush();

            // Stores a clone so the per-document slot keeps this document's counts independently
            // of the accumulator, which the next onDocumentStart replaces.
            docCountInfos[docindex] = (CountInfo)docCountInfo.Clone();
            if (StatisticsOptions.Homogeneity)
            {
                docHomogenityInfos[docindex] = (AnalysisInfo)docHomogenityInfo.Clone();
            }
            // Snapshots the per-file analysis summary into its document slot; getResults sums
            // these slots for the project summary.
            analysisInfoSummaryTMAndCorpusByFile[docindex] = analysisInfoSummaryTMAndCorpusForOneFile.Clone();
            // Add returns the combined info, which is assigned back so the project total grows by
            // one document.
            projectDocCountInfo = projectDocCountInfo.Add(docCountInfo);
            if (StatisticsOptions.Homogeneity)
            {
                // projectHomogenityInfo exists only when homogeneity is on, because DoJob creates
                // it under the same condition.
                projectHomogenityInfo = projectHomogenityInfo.Add(docHomogenityInfo);
            }

            // Cleared so no row method runs against a finished document between documents.
            this.translationDocument = null;
        }

        /// <summary>
        /// DoJob disposes the returned manager through its using block once enumeration and cleanup
        /// are done.
        /// </summary>
        protected abstract IScopeManager getScopeManager();
        /// <summary>
        /// Returns the TM hits for a batch. getTMCorpusHits reads its first dimension as the rows
        /// and its second as the batch items.
        /// </summary>
        protected abstract TMHit[,][] tmGetTMHits(BatchLookupBestItem[] lookupItems, int matchRateThreshold, LanguagePair languagePair);
        /// <summary>
        /// Receives parallel arrays of segment, neighbours and context id, one entry per batch
        /// item, and returns corpus hits shaped like the TM hits.
        /// </summary>
        protected abstract CorpusHit[,][] corpusGetCorpusHits(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options);


        protected abstract void targetLanguageOfProcessedDocumentsChanged(LanguagePair newLangPair);

        #endregion

        #region public job method

        /// <summary>
        /// Runs the entire job in a fixed order: choose word counting rules, detect repetitions,
        /// rewind the scope, size the per-document arrays, then count every scope row. Cleanup
        /// happens in a finally block, and the result is built from the accumulated fields after
        /// the scope manager is disposed.
        /// </summary>
        public override void DoJob()
        {

            // setup word counting options
            if (StatisticsOptions.WordCountMode == WordCountModes.RentaZo)
            {
                // The word count mode chooses the counting rules for every later WordCounter call.
                // getResults also checks for the RentaZo options before enabling Asian/non-Asian
                // columns.
                wordCountingOptions = WordCountOptions.CreateRentaZo();
            }
            else
            {
                wordCountingOptions = WordCountOptions.CreateTrados();
            }

            // prepare
            using (IScopeManager sm = getScopeManager())
            {
                #region Repetition detection

                // perform repetition detection search
                repDetectUnderway = true;

                // The repetition table is built before counting, so each row can be looked up by
                // document guid and row id to tell first occurrences from later repeats.
                RepetitionDetection repetitionDetection = new RepetitionDetection(sm, JobInfo);
                repetitionInformation = repetitionDetection.Execute();

                // Rewinds the scope manager before the counting pass enumerates it again. The flag
                // is cleared afterwards, so document hooks from here on update the statistics.
                sm.Restart();
                repDetectUnderway = false;

                #endregion

                // get document names
                this.documentNames = sm.NamesOfDocuments.ToArray();

                // get target documents (count for progressbar)
                int targetDocumentCount = sm.NumberOfDocuments;
                // docCount and the per-document arrays must be set before enumeration, because
                // onDocumentStart sizes its lazy arrays from docCount.
                docCount = targetDocumentCount;
                docCountInfos = new CountInfo[targetDocumentCount];

                // Global progress is measured in documents, and onDocumentEnd adds one per
                // finished document.
                JobInfo.MaxGlobalProgress = docCount;
                JobInfo.CurrentGlobalProgress = 0;

                // initialize user statistics
                userCounts = new StatisticsResult.UserCounts();
                postTranslationCounts = new StatisticsResult.PostTranslationCounts();

                // initialize statistics if asked
                if (StatisticsOptions.Homogeneity)
                {
                    // The project homogeneity total starts empty; onDocumentEnd adds each
                    // document's homogeneity info to it.
                    projectHomogenityInfo = new AnalysisInfo();
                    projectHomogenityInfo.Name = "Homogenity TM";
                }

                // initialize selected TMS
                analysisInfoSummaryTMAndCorpusByFile = new AnalysisInfo[targetDocumentCount];

                #region initialize ProjectTM

                // When a project TM is requested, a temp file writer is opened.
                // CalculateRowAnalysis appends serialized best-match entries to it, the finally
                // block closes it, and getResults hands the path to the result.
                if (this.CreateProjectTM)
                {
                    ProjectTMTempFilePath = TempPathHelper.GetTempFileNameC();
                    projectTMTempFileWriter = new BinaryWriter(new FileStream(ProjectTMTempFilePath, FileMode.Create, FileAccess.Write));
                }
                #endregion

                // The finally block ends batch lookup, disposes the homogeneity TM and closes the
                // project TM writer whether the loop finishes, breaks on cancel or throws.
                try
                {
                    // TMS done for each document
                    string current = sm.ActiveTargetLang;

                    // Each scope item is one row of the current document; its RowIndex addresses
                    // translationDocument.
                    foreach (IScopeItem scopeItem in sm)
                    {

                        // This runs once, at the first scope item. It sets up the homogeneity TM
                        // and, if it does not yet exist, the by-file TM table. It relies on
                        // currentLanguagePair and docCountInfo.DocumentInfo, which onDocumentStart
                        // fills in as the scope enumeration advances.
                        if (!isTargetLangDetermined)
                        {
                            isTargetLangDetermined = true;
                            if (StatisticsOptions.Homogeneity)
                            {
                                if (docHomogenityInfos == null)
                                {
                                    this.docHomogenityInfos = new AnalysisInfo[targetDocumentCount];
                                }
                                // The temporary homogeneity TM starts empty. CalculateRowAnalysis
                                // queries it before adding each analysed row, and
                                // CalculateRowCounts adds x-translated rows, so later rows can
                                // match earlier ones.
                                homogenityTM = TranslationMemoryMgr.CreateTemporaryTM(
                                    this.currentLanguagePair.Source.LangCode,
                                    false);
                            }
                            if (StatisticsOptions.Analysis && StatisticsOptions.AnalysisBySource)
                            {
                                if (analysisInfoByTMAndCorpusByFile == null)
                                {
                                    analysisInfoByTMAndCorpusByFile = new AnalysisInfoByTMByFile(
                                        targetDocumentCount,
                                        tmCountsPerTargetLangs[docCountInfo.DocumentInfo.TargetLangCode] + corpusCount,
                                        guidListWithEmbedded(),
                                        nameListWithEmbedded());
                                }
                            }
                        }

                        // isLast is true when the row is the scope manager's end segment index,
                        // which forces the pending batch to be flushed.
                        CalculateRowCounts(
                            scopeItem.RowIndex,
                            scopeItem.RowIndex == sm.EndSegmentIndex,
                            scopeItem.DocumentInfo);

                        // update the existing analysis infoses (to points to the new continous output array)
                        if (StatisticsOptions.Analysis && StatisticsOptions.AnalysisBySource)
                        {
                            // This needs a valid docindex, so onDocumentStart must already have
                            // run for the current document.
                            analysisInfoByTMAndCorpusByFile.AnalysisInfoByTMs[docindex].AnalysisInfos = analysisInfoByTMAndCorpusForOneFile.AnalysisInfos;
                        }
                        // Cancellation is checked after every row. Breaking leaves later document
                        // slots empty, and getResults lists only the finished ones.
                        if (JobInfo.IsCancelled)
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    // Batch lookup is only ended here when analysis was performed; doDispose also
                    // ends it.
                    if (StatisticsOptions.Analysis)
                    {
                        endBatchLookup();
                    }
                    if (homogenityTM != null)
                    {
                        homogenityTM.Dispose();
                    }
                    if (projectTMTempFileWriter != null)
                    {
                        projectTMTempFileWriter.Close();
                    }
                }
            }
            // The result is built only from the fields accumulated during the loop, so it is also
            // produced after a cancel.
            this.Result = getResults();
        }

        #region members

        /// <summary>
        /// Returns the index of the first hit from the resource behind column tmCorpusNum, or -1 if
        /// none. An EmbeddedFuzzyHit matches the column whose guid is guidOfEmbedded. For example,
        /// with column guids [A, B, E] and hits [null, hitFromB], column 1 gives 1, while columns 0
        /// and 2 give -1.
        /// </summary>
        private int findTMCorpusHitForTMCorpus(IFuzzyHit[] tmCorpusHits, int tmCorpusNum)
        {
            var tmCorpusGuid = analysisInfoByTMAndCorpusForOneFile.AnalysisInfos[tmCorpusNum].TMCorpusGuid;
            for (int i = 0; i < tmCorpusHits.Length; i++)
            {
                if (tmCorpusHits[i] != null)
                {
                    if (tmCorpusHits[i].SourceResourceGuid == tmCorpusGuid ||
                        ((object)tmCorpusHits[i] is EmbeddedFuzzyHit && tmCorpusGuid.Equals(guidOfEmbedded)))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of the highest MatchRate, skipping null entries. Because the
        /// comparison is strict, a tie keeps the earlier hit. For example, rates [80, null, 95, 95]
        /// give 2. A null or all-null array gives -1.
        /// </summary>
        private int bestTMCorpusHitIndex(IFuzzyHit[] tmCorpusHits)
        {
            int hitIndex = -1;

            if (tmCorpusHits != null)
            {
                for (int i = 0; i < tmCorpusHits.Length; i++)
                {
                    if (tmCorpusHits[i] != null)
                    {
                        if ((hitIndex == -1) || (tmCorpusHits[i].MatchRate > tmCorpusHits[hitIndex].MatchRate))
                        {
                            hitIndex = i;
                        }
                    }
                }
            }

            return hitIndex;
        }

        /// <summary>
        /// Collects the given row into the statistics batch. Flushes the batch if either it is full or
        /// this is the last row.
        /// The document must be set before calling this.
        /// </summary>
        /// <param name="i">Index of segment to analyse</param>
        private void CalculateRowAnalysisBatch(int i, int actualSegmentSourceWordCount, int actualSegmentSourceCharCount, int actualSegmentSourceNonAsianWordCount, int actualSegmentSourceAsianCharCount, bool isLast)
        {
            // add stuff to pending things
            calculateRowAnalysisBatchParams[calculateRowAnalysisBatchParamsCount] = 
                new CalculateRowAnalysisBatchParams(i, actualSegmentSourceWordCount, actualSegmentSourceCharCount, actualSegmentSourceNonAsianWordCount, actualSegmentSourceAsianCharCount);
            // Flushes once the queue is full or this is the scope's last row. For example, with a
            // batch size of three and seven rows, flushes happen after rows three and six, and the
            // seventh is flushed by isLast or at document end.
            calculateRowAnalysisBatchParamsCount++;

            if (calculateRowAnalysisBatchParamsCount == AppConfigData.BatchSize || isLast)
            {
                CalculateRowAnalysisBatchFlush();
            }
        }

        /// <summary>
        /// Flushes the statistics batch. The notional length of the batch is LOCAL to the document, so we use the global CalculateRowAnalysisBatch() queue and
        /// a local document-level index to access the queue entries.
        /// </summary>
        private void CalculateRowAnalysisBatchFlush()
        {
            // Stays null when analysis is off, so only embedded hits reach CalculateRowAnalysis.
            IFuzzyHit[,][] tmCorpusHits = null;
            if (StatisticsOptions.Analysis)
            {
                // One lookup item per queued row, carrying the source segment, its neighbours and
                // the context id, so the lookup can rate context as well as text.
                BatchLookupBestItem[] lookupItems = new BatchLookupBestItem[calculateRowAnalysisBatchParamsCount];
                for (int c = 0; c < calculateRowAnalysisBatchParamsCount; c++)
                {
                    lookupItems[c] = new BatchLookupBestItem(
                    translationDocument[calculateRowAnalysisBatchParams[c].i].Source,
                        this.translationDocument.GetPrecedingSource(calculateRowAnalysisBatchParams[c].i),
                        this.translationDocument.GetFollowingSource(calculateRowAnalysisBatchParams[c].i),
                        translationDocument[calculateRowAnalysisBatchParams[c].i].Meta.ContextId);
                }
                // Corpus lookup returns at most one hit at threshold 50 per item, without
                // monolingual lookup, in the project source to document target direction. The TM
                // lookup gets the same threshold.
                var opts = new CorpusLookupSettings()
                {
                    MatchThreshold = 50,
                    MaxHitCount = 1,
                    PerformMonoLingLookup = false,
                    SrcLangCode = projectInfo.SourceLangCode,
                    TrgLangCode = this.translationDocument.DocumentInfo.TargetLangCode,
                };
                tmCorpusHits = getTMCorpusHits(
                    lookupItems,
                    50,
                    new LanguagePair(projectInfo.SourceLangCode, this.translationDocument.DocumentInfo.TargetLangCode),
                    opts);
            }

            // After a cancel no queued row is stepped into the analysis.
            if (JobInfo.IsCancelled)
            {
                return;
            }

            // step analysis counts:
            for (int c = 0; c < calculateRowAnalysisBatchParamsCount; c++)
            {
                // flush them
                CalculateRowAnalysisBatchParams flush = calculateRowAnalysisBatchParams[c];
                // Collects this row's hits from every TM and corpus row of the grid, then appends
                // the document's embedded fuzzy hits, so embedded hits always come after TM and
                // corpus hits in the list.
                List<IFuzzyHit> tmCorpusHitsForAllColumnsForOneRow = new List<IFuzzyHit>();
                if (tmCorpusHits != null)
                {
                    for (int d = 0; d < tmCorpusHits.GetLength(0); d++)
                    {
                        tmCorpusHitsForAllColumnsForOneRow.AddRange(tmCorpusHits[d, c]);
                    }
                }
                var embeddedHits = translationDocument.GetEmbeddedFuzzyHits(calculateRowAnalysisBatchParams[c].i);
                tmCorpusHitsForAllColumnsForOneRow.AddRange(embeddedHits.Cast<IFuzzyHit>());

                CalculateRowAnalysis(
                    flush.i, flush.actualSegmentSourceWordCount, flush.actualSegmentSourceCharCount, flush.actualSegmentSourceNonAsianWordCount, flush.actualSegmentSourceAsianCharCount,
                    tmCorpusHitsForAllColumnsForOneRow.ToArray());
            }

            // Resetting the fill count empties the queue for the next batch without clearing the
            // array.
            calculateRowAnalysisBatchParamsCount = 0;
        }

        /// <summary>
        /// Adds analysis information for given row
        /// </summary>
        private void CalculateRowAnalysis(int i, int actualSegmentSourceWordCount, int actualSegmentSourceCharCount, int actualSegmentSourceNonAsianWordCount, int actualSegmentSourceAsianCharCount, IFuzzyHit[] tmCorpusHits)
        {
            // Repetition status comes from the table built before counting, keyed by document guid
            // and row id.
            Segment source = translationDocument[i].Source;
            RepetitionRowInfo repetitionRowInfo = repetitionInformation[translationDocument.DocumentGuid, translationDocument[i].RowID];

            int tagcount = source.NumberOfTags;

            // -1 means no hit for that source. It takes part in the Math.Max choice below like any
            // other score.
            int bestHomogeneityScore = -1;
            int bestAnalysisScore = -1;
            int bestScore = -1;
            bool fragmentHit = false;
            //check homogenity
            if (StatisticsOptions.Homogeneity)
            {
                Segment precedingSource = this.translationDocument.GetPrecedingSource(i);
                Segment followingSource = this.translationDocument.GetFollowingSource(i);
                // The row is looked up before it is added to the homogeneity TM, so it can only
                // match earlier rows and never itself.
                TemporaryTM.TemporaryMemoryHit bestHit = homogenityTM.GetBestHit(TMEngineType.OldTMEngine, source,translationDocument[i].Meta.ContextId, precedingSource, followingSource);

                bestHomogeneityScore = bestHit.Score;

                homogenityTM.AddSegment(source,  translationDocument[i].Meta.ContextId, precedingSource, followingSource);
            }

            //check scores for selected TMS
            if (StatisticsOptions.Analysis)
            {
                // check TM and corpus hits
                int bestHitIndex = bestTMCorpusHitIndex(tmCorpusHits);
                // find the best hit
                if (bestHitIndex != -1)
                {
                    if (tmCorpusHits[bestHitIndex] != null)
                    {
                        bestAnalysisScore = tmCorpusHits[bestHitIndex].MatchRate;
                        fragmentHit = tmCorpusHits[bestHitIndex].FragmentHit;
                        if ((object)tmCorpusHits[bestHitIndex] is EmbeddedFuzzyHit)
                        {
                            this.anyEmbeddedBest = true;
                        }
                    }
                }
            }

            // Ties go to the TM and corpus analysis. Equal scores of 85 become homogeneity 84 and
            // analysis 85, so the row lands only in the analysis summary. With no hit from either,
            // -2 against -1 likewise picks analysis.
            if (bestHomogeneityScore == bestAnalysisScore)
            {
                bestHomogeneityScore--;
            }
            
            // For the project TM, finds the highest rate among TM and embedded hits, ignoring
            // corpus hits, and takes that hit's fragment flag for the Step calls below.
            if (CreateProjectTM)
            {
                int bestScoreFromAll = -1;
                foreach (var analysisHit in tmCorpusHits)
                {
                    if (analysisHit.MatchRate > bestScoreFromAll)
                    {
                        if ((analysisHit is TMHit) || (analysisHit is EmbeddedFuzzyHit))
                        {
                            bestScoreFromAll = analysisHit.MatchRate;
                            fragmentHit = analysisHit.FragmentHit;
                        }
                    }
                }
                
                // Every TM or embedded hit at that best rate is written. TM entries are recorded
                // per resource guid and entry key, so each TM entry is written at most once per
                // job.
                foreach (var analysisHit in tmCorpusHits)
                {
                    if (analysisHit.MatchRate == bestScoreFromAll)
                    {
                        if (analysisHit is TMHit)
                        {
                            var entryId = ((TMHit)analysisHit).GetEntry().Key;
                            var resourceId = ((TMHit)analysisHit).SourceResourceGuid;

                            if (projectTMEntriesEncountered == null)
                            {
                                projectTMEntriesEncountered = new Dictionary<Guid, Dictionary<Int32, bool>>();
                            }
                            if (!projectTMEntriesEncountered.ContainsKey(resourceId))
                            {
                                projectTMEntriesEncountered.Add(resourceId, new Dictionary<Int32, bool>());
                            }
                            if (!projectTMEntriesEncountered[resourceId].ContainsKey(entryId))
                            {
                                // Each entry is serialized into a buffer with CompactSave, and
                                // only the bytes up to the buffer position are written, so records
                                // follow one another in the temp file.
                                ByteBuffer buf = new ByteBuffer(84987);
                                ((TMHit)analysisHit).GetEntry().CompactSave(buf);
                                projectTMTempFileWriter.Write(buf.GetRawBuffer(), 0, buf.Position);
                                projectTMEntriesEncountered[resourceId].Add(entryId, true);
                            }
                        }
                        else if (analysisHit is EmbeddedFuzzyHit)
                        {
                            var entryId = new Random().Next();
                            var resourceId = ((EmbeddedFuzzyHit)analysisHit).SourceResourceGuid;
                            if (projectTMEntriesEncountered == null)
                            {
                                projectTMEntriesEncountered = new Dictionary<Guid, Dictionary<Int32, bool>>();
                            }
                            if (!projectTMEntriesEncountered.ContainsKey(resourceId))
                            {
                                projectTMEntriesEncountered.Add(resourceId, new Dictionary<Int32, bool>());
                            }
                            if (!projectTMEntriesEncountered[resourceId].ContainsKey(entryId))
                            {
                                // Builds a TM entry from the embedded hit's source, target,
                                // modification time and user name, tagged with the current
                                // document guid string, and serializes it like a TM hit.
                                var entry = new TMEntry(
                                    analysisHit.SourceSegment,
                                    analysisHit.TargetSegment,
                                    false,
                                    true,
                                    Roles.None,
                                    analysisHit.LastModified,
                                    analysisHit.UserName,
                                    "",
                                    "",
                                    "",
                                    translationDocument.DocumentGuid.ToString());

                                ByteBuffer buf = new ByteBuffer(84987);
                                entry.CompactSave(buf);
                                projectTMTempFileWriter.Write(buf.GetRawBuffer(), 0, buf.Position);
                                projectTMEntriesEncountered[resourceId].Add(entryId, true);
                            }
                        }
                    }
                }
            }

            // The larger of the two scores decides which of the following buckets receive the row.
            bestScore = Math.Max(bestHomogeneityScore, bestAnalysisScore);
            // check same row score (homogeneity)
            if (StatisticsOptions.Homogeneity && bestScore == bestHomogeneityScore)
            {
                // Homogeneity is stepped only when it alone holds the best score, because ties
                // were resolved in favour of analysis above.
                docHomogenityInfo.Step(
                    bestHomogeneityScore,
                    actualSegmentSourceWordCount,
                    actualSegmentSourceCharCount,
                    tagcount,
                    actualSegmentSourceNonAsianWordCount,
                    actualSegmentSourceAsianCharCount,
                    repetitionRowInfo.IsRepetitionButNotFirst, fragmentHit);
            }

            // check same row score (tms)
            if (StatisticsOptions.Analysis)
            {

                // The combined summary is stepped when analysis holds the best score. Only in that
                // case is the row added to it here.
                if (bestScore == bestAnalysisScore)
                {
                    analysisInfoSummaryTMAndCorpusForOneFile.Step(
                        bestAnalysisScore,
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        repetitionRowInfo.IsRepetitionButNotFirst, fragmentHit);
                }
                // also store analysis by TM if needed
                if (StatisticsOptions.AnalysisBySource)
                {
                    // Every source column is stepped for every row, with the matching hit's rate
                    // or 0 when that source had no hit. For example, a row matched at 90 by TM B
                    // only adds its words at 90 to B's column and at 0 to the others.
                    for (int tmCorpusNum = 0; tmCorpusNum < analysisInfoByTMAndCorpusForOneFile.AnalysisInfos.Length; tmCorpusNum++)
                    {
                        int matchingTMCorpusHit = 0;
                        if ((matchingTMCorpusHit = findTMCorpusHitForTMCorpus(tmCorpusHits, tmCorpusNum)) != -1)
                        {
                            analysisInfoByTMAndCorpusForOneFile.AnalysisInfos[tmCorpusNum].Step(
                                tmCorpusHits[matchingTMCorpusHit].MatchRate,
                                actualSegmentSourceWordCount,
                                actualSegmentSourceCharCount,
                                tagcount,
                                actualSegmentSourceNonAsianWordCount,
                                actualSegmentSourceAsianCharCount,
                                repetitionRowInfo.IsRepetitionButNotFirst, fragmentHit);
                        }
                        else
                        {
                            analysisInfoByTMAndCorpusForOneFile.AnalysisInfos[tmCorpusNum].Step(
                                0,
                                actualSegmentSourceWordCount,
                                actualSegmentSourceCharCount,
                                tagcount,
                                actualSegmentSourceNonAsianWordCount,
                                actualSegmentSourceAsianCharCount,
                                repetitionRowInfo.IsRepetitionButNotFirst, fragmentHit);
                        }
                    }
                }
            }

            // With neither analysis nor homogeneity requested, the row is still stepped with -1,
            // so the summary counts all analysed words.
            if (!StatisticsOptions.Analysis && !StatisticsOptions.Homogeneity)
            {
                analysisInfoSummaryTMAndCorpusForOneFile.Step(
                    -1,
                    actualSegmentSourceWordCount,
                    actualSegmentSourceCharCount,
                    tagcount,
                    actualSegmentSourceNonAsianWordCount,
                    actualSegmentSourceAsianCharCount,
                    repetitionRowInfo.IsRepetitionButNotFirst, false);
            }
        }

        /// <summary>
        /// Adds counts for given row
        /// </summary>
        private void CalculateRowCounts(int i, bool isLast, IDocumentInfo documentInfo)
        {
            // Counts one row into every applicable bucket, then either records it as x-translated
            // or queues it for analysis. translationDocument must be the document that owns row i.
            Segment source = translationDocument[i].Source;
            Segment target = translationDocument[i].Target;
            // The repetition flag decides whether the row also goes into the Repetition bucket and
            // is passed on to the analysis steps.
            RepetitionRowInfo repetitionRowInfo = repetitionInformation[translationDocument.DocumentGuid, translationDocument[i].RowID];

            // Target counts stay zero unless CountTarget is set, so the buckets receive zeros
            // instead of target figures.
            int actualSegmentSourceWordCount = 0;
            int actualSegmentSourceCharCount = 0;
            int actualSegmentSourceNonAsianWordCount = 0;
            int actualSegmentSourceAsianCharCount = 0;

            int actualSegmentTargetWordCount = 0;
            int actualSegmentTargetCharCount = 0;
            int actualSegmentTargetNonAsianWordCount = 0;
            int actualSegmentTargetAsianCharCount = 0;

            // Counting follows the chosen RentaZo or Trados rules, and whitespace counts toward
            // characters when the option asks for it.
            WordCounts sourceCounts = WordCounter.CountSegmentWordsForStatistics(source, wordCountingOptions, this.StatisticsOptions.IncludeWhitespaceCharCounts);
            actualSegmentSourceWordCount = sourceCounts.WordCount;
            actualSegmentSourceCharCount = sourceCounts.CharCount;
            actualSegmentSourceNonAsianWordCount = sourceCounts.NonAsianWordCount;
            actualSegmentSourceAsianCharCount = sourceCounts.AsianCharCount;

            int tagcount = source.NumberOfTags;
            int targetTagcount = 0;

            if (StatisticsOptions.CountTarget)
            {
                WordCounts targetCounts = WordCounter.CountSegmentWordsForStatistics(target, wordCountingOptions, this.StatisticsOptions.IncludeWhitespaceCharCounts);
                actualSegmentTargetWordCount = targetCounts.WordCount;
                actualSegmentTargetCharCount = targetCounts.CharCount;
                actualSegmentTargetNonAsianWordCount = targetCounts.NonAsianWordCount;
                actualSegmentTargetAsianCharCount = targetCounts.AsianCharCount;
                targetTagcount = target.NumberOfTags;
            }

            //step statistics
            docCountInfo.All.Step(
                actualSegmentSourceWordCount,
                actualSegmentSourceCharCount,
                tagcount,
                actualSegmentSourceNonAsianWordCount,
                actualSegmentSourceAsianCharCount,
                actualSegmentTargetWordCount,
                actualSegmentTargetCharCount,
                targetTagcount,
                actualSegmentTargetNonAsianWordCount,
                actualSegmentTargetAsianCharCount);

            // Buckets overlap: a locked row is counted in All and again in Locked, and may also
            // appear in Repetition and a status bucket.
            if (translationDocument[i].Decoration.Locked)
            {
                docCountInfo.Locked.Step(
                    actualSegmentSourceWordCount,
                    actualSegmentSourceCharCount,
                    tagcount,
                    actualSegmentSourceNonAsianWordCount,
                    actualSegmentSourceAsianCharCount,
                    actualSegmentTargetWordCount,
                    actualSegmentTargetCharCount,
                    targetTagcount,
                    actualSegmentTargetNonAsianWordCount,
                    actualSegmentTargetAsianCharCount);
            }

            // Only repeats after the first occurrence enter Repetition, so the first instance is
            // counted as new text.
            if (repetitionRowInfo.IsRepetitionButNotFirst)
            {
                docCountInfo.Repetition.Step(
                    actualSegmentSourceWordCount,
                    actualSegmentSourceCharCount,
                    tagcount,
                    actualSegmentSourceNonAsianWordCount,
                    actualSegmentSourceAsianCharCount,
                    actualSegmentTargetWordCount,
                    actualSegmentTargetCharCount,
                    targetTagcount,
                    actualSegmentTargetNonAsianWordCount,
                    actualSegmentTargetAsianCharCount);
            }

            // The row goes into the first matching status bucket. The x-translated check comes
            // first, so a confirmed row at the x-translated rate lands in XTranslated, not
            // Confirmed. Confirmed-by-translator rows that are not x-translated match none of
            // these branches.
            if (StatisticsOptions.StatusReport)
            {
                if ((translationDocument[i].Decoration.TranslationState == TranslationStates.PretranslatedSegmentTranslationState ||
                    translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedSegmentTranslationState ||
                    translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedByTranslatorSegmentTranslationState)
                    && translationDocument[i].Decoration.MatchRate == (ushort)MatchRates.XTranslated)
                {
                    docCountInfo.XTranslated.Step(
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount);
                }
                else if (translationDocument[i].Decoration.TranslationState == TranslationStates.EmptySegmentTranslationState)
                {
                    docCountInfo.NotStarted.Step(
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount);
                }
                else if (translationDocument[i].Decoration.TranslationState == TranslationStates.PretranslatedSegmentTranslationState)
                {
                    docCountInfo.Pretranslated.Step(
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount);
                }
                else if (translationDocument[i].Decoration.TranslationState == TranslationStates.FragmentAssembledSegmentTranslationState)
                {
                    docCountInfo.FragAssembled.Step(
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount);
                }
                else if (translationDocument[i].Decoration.TranslationState == TranslationStates.ReadSegmentTranslationState)
                {
                    docCountInfo.Edited.Step(
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount);
                }
                else if (translationDocument[i].Decoration.TranslationState == TranslationStates.RejectedSegmentTranslationState)
                {
                    docCountInfo.Rejected.Step(
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount);
                }
                else if (translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedSegmentTranslationState)
                {
                    docCountInfo.Confirmed.Step(
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount);
                }
                else if (translationDocument[i].Decoration.TranslationState == TranslationStates.ProofreadSegmentTranslationState)
                {
                    docCountInfo.Proofread.Step(
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount);
                }
            }

            // Each row is stepped three times: under the translator with the pretranslated role,
            // under reviewer 1 with the read role, and under reviewer 2 with the confirmed role. A
            // missing name is counted under "#unassigned#".
            if (StatisticsOptions.CalculatePerUserProgress)
            {
                // For the translator and reviewer 1, the completion flag is true for confirmed,
                // confirmed-by-translator and proofread rows.
                if (!string.IsNullOrEmpty(documentInfo.TranslatorName))
                {
                    userCounts.Step(
                        documentInfo.TranslatorName,
                        TranslationStates.PretranslatedSegmentTranslationState,
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount,
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedSegmentTranslationState ||
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedByTranslatorSegmentTranslationState ||
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ProofreadSegmentTranslationState,
                        translationDocument[i].Decoration.Locked);
                }
                else
                {
                    userCounts.Step(
                        "#unassigned#",
                        TranslationStates.PretranslatedSegmentTranslationState,
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount,
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedSegmentTranslationState ||
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedByTranslatorSegmentTranslationState ||
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ProofreadSegmentTranslationState,
                        translationDocument[i].Decoration.Locked);
                }

                if (!string.IsNullOrEmpty(documentInfo.Reviewer1Name))
                {
                    userCounts.Step(
                        documentInfo.Reviewer1Name,
                        TranslationStates.ReadSegmentTranslationState,
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount,
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedSegmentTranslationState ||
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedByTranslatorSegmentTranslationState ||
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ProofreadSegmentTranslationState,
                        translationDocument[i].Decoration.Locked);
                }
                else
                {
                    userCounts.Step(
                        "#unassigned#",
                        TranslationStates.ReadSegmentTranslationState,
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount,
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedSegmentTranslationState ||
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedByTranslatorSegmentTranslationState ||
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ProofreadSegmentTranslationState,
                        translationDocument[i].Decoration.Locked);
                }

                // For reviewer 2 only proofread rows count as complete, so a confirmed row counts
                // as open work for that role.
                if (!string.IsNullOrEmpty(documentInfo.Reviewer2Name))
                {
                    userCounts.Step(
                        documentInfo.Reviewer2Name,
                        TranslationStates.ConfirmedSegmentTranslationState,
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount,
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ProofreadSegmentTranslationState,
                        translationDocument[i].Decoration.Locked);
                }
                else
                {
                    userCounts.Step(
                        "#unassigned#",
                        TranslationStates.ConfirmedSegmentTranslationState,
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount,
                        translationDocument[i].Decoration.TranslationState == TranslationStates.ProofreadSegmentTranslationState,
                        translationDocument[i].Decoration.Locked);
                }
            }

            // Post-translation counts are grouped by the user who committed the row; rows with no
            // commit info or an empty user name are not counted.
            if (StatisticsOptions.CalculatePostTranslation)
            {
                UserConfirmInfo info = translationDocument[i].Decoration.GetTranslatorCommitInfo();
                if (info != null && !string.IsNullOrEmpty(info.UserName))
                {
                    postTranslationCounts.GetForUser(info.UserName).Step(
                        documentInfo,
                        info.MatchRate,
                        actualSegmentSourceWordCount,
                        actualSegmentSourceCharCount,
                        tagcount,
                        actualSegmentSourceNonAsianWordCount,
                        actualSegmentSourceAsianCharCount,
                        actualSegmentTargetWordCount,
                        actualSegmentTargetCharCount,
                        targetTagcount,
                        actualSegmentTargetNonAsianWordCount,
                        actualSegmentTargetAsianCharCount,
                        null);
                }
            }

            //for non repeated and not locked rows: analysis (and homogeneity) calculation
            if (translationDocument[i].Decoration.MatchRate == (int)MatchRates.XTranslated &&
                (translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedSegmentTranslationState ||
                 translationDocument[i].Decoration.TranslationState == TranslationStates.ConfirmedByTranslatorSegmentTranslationState ||
                 translationDocument[i].Decoration.TranslationState == TranslationStates.PretranslatedSegmentTranslationState))
            {
                // These rows skip the TM lookup and go straight into the summary at the
                // x-translated rate, marked as not repeated and not a fragment hit.
                analysisInfoSummaryTMAndCorpusForOneFile.Step(
                    (int)MatchRates.XTranslated,
                    actualSegmentSourceWordCount,
                    actualSegmentSourceCharCount,
                    tagcount,
                    actualSegmentSourceNonAsianWordCount,
                    actualSegmentSourceAsianCharCount, false, false);
                if (StatisticsOptions.Homogeneity)
                {
                    // X-translated rows still feed the homogeneity TM, so later similar rows can
                    // be rated against them.
                    homogenityTM.AddSegment(
                        source,
                        translationDocument[i].Meta.ContextId,
                        translationDocument.GetPrecedingSource(i),
                        translationDocument.GetFollowingSource(i));
                }
            }
            else
            {
                // Every other row is queued. isLast makes the scope's last row flush the queue;
                // onDocumentEnd flushes whatever is still pending.
                CalculateRowAnalysisBatch(
                    i,
                    actualSegmentSourceWordCount,
                    actualSegmentSourceCharCount,
                    actualSegmentSourceNonAsianWordCount,
                    actualSegmentSourceAsianCharCount,
                    isLast);
            }

            // Progress advances once per row, against the segment count set in onDocumentStart.
            JobInfo.CurrentProgress++;
        }


        private StatisticsResult.StatInfo getResults()
        {
            // Both strings start as the scope's plain text. For the listed scopes the view string
            // is replaced by a localized format filled with the document count.
            string scopeString = this.Scope.ScopeToString();
            string scopeViewString = this.Scope.ScopeToString();

            if (this.Scope == Scope.Project)
            {
                scopeViewString = string.Format(RentaZoResourceManager.Instance.GetString("Project.Stat.Scopes.Project.HTMLView"), docCount);
            }
            else if (this.Scope == Scope.ProjectForSelectedLanguages)
            {
                scopeViewString = string.Format(RentaZoResourceManager.Instance.GetString("Project.Stat.Scopes.ProjectForCurrentLanguage.HTMLView"), docCount);
            }
            else if (this.Scope == Scope.SelectedDocuments)
            {
                scopeViewString = string.Format(RentaZoResourceManager.Instance.GetString("Project.Stat.Scopes.SelectedDocuments.HTMLView"), docCount);
            }
            else if (this.Scope == Scope.OpennedDocuments)
            {
                scopeViewString = string.Format(RentaZoResourceManager.Instance.GetString("Project.Stat.Scopes.OpennedDocuments.HTMLView"), docCount);
            }
            else if (this.Scope == Scope.ProjectViews)
            {
                scopeViewString = string.Format(RentaZoResourceManager.Instance.GetString("Project.Stat.Scopes.ProjectViews.HTMLView"), docCount);
            }
            else if (this.Scope == Scope.SelectedNamedViews)
            {
                scopeViewString = string.Format(RentaZoResourceManager.Instance.GetString("Project.Stat.Scopes.SelectedNamedViews.HTMLView"), docCount);
            }
            else if (this.Scope == Scope.OpennedViews)
            {
                scopeViewString = string.Format(RentaZoResourceManager.Instance.GetString("Project.Stat.Scopes.OpennedViews.HTMLView"), docCount);
            }

            // ProjectTMDataFile stays unset unless CreateProjectTM opened a temp file in DoJob.
            StatisticsResult.StatInfo ret = new StatisticsResult.StatInfo();
            ret.ProjectTMDataFile = ProjectTMTempFilePath;

            // A project-scope title uses the project name; any other scope lists the document
            // names joined by ", ", for example "a, b, c".
            if (this.Scope == Scope.Project)
            {
                ret.HeaderInfo.Title = string.Format(RentaZoResourceManager.Instance.GetString("Project.StatTitleProject"), projectInfo.Name);
            }
            else
            {
                StringBuilder docNames = new StringBuilder();
                if (documentNames.Length > 0)
                {
                    docNames.Append(documentNames[0]);
                }
                for (int i = 1; i < documentNames.Length; i++)
                {
                    docNames.Append(", " + documentNames[i]);
                }
                ret.HeaderInfo.Title = string.Format(RentaZoResourceManager.Instance.GetString("Project.StatTitleDocument"), docNames.ToString());
            }

            ret.HeaderInfo.CountOptions.ShowCounts = StatisticsOptions.ShowCounts;
            ret.HeaderInfo.CountOptions.ShowForEachDocument = StatisticsOptions.ResultsPerDocument;

            // Asian/non-Asian columns appear only with RentaZo counting and a CCJK source or
            // target. The check is skipped when no document was counted, since currentLanguagePair
            // comes from onDocumentStart.
            if (this.docCount != 0)
            {
                ret.HeaderInfo.TMAnalysisOptions.ShowAsianNonAsian = wordCountingOptions.IsRentaZoOptions && RentaZo.Languages.LanguageData.IsCCJK(currentLanguagePair.Source);
                ret.HeaderInfo.CountOptions.ShowAsianNonAsianForSource = wordCountingOptions.IsRentaZoOptions && RentaZo.Languages.LanguageData.IsCCJK(currentLanguagePair.Source);
                ret.HeaderInfo.CountOptions.ShowAsianNonAsianForTarget = wordCountingOptions.IsRentaZoOptions && RentaZo.Languages.LanguageData.IsCCJK(currentLanguagePair.Target);
            }

            if (StatisticsOptions.ShowCounts)
            {
                ret.HeaderInfo.CountOptions.IncludeTarget = StatisticsOptions.CountTarget;
                ret.HeaderInfo.CountOptions.StatusReport = StatisticsOptions.StatusReport;
            }
            ret.HeaderInfo.TMAnalysisOptions.Analysis = StatisticsOptions.Analysis;
            ret.HeaderInfo.TMAnalysisOptions.AnalysisByTM = StatisticsOptions.AnalysisBySource;
            ret.HeaderInfo.TMAnalysisOptions.Homogenity = StatisticsOptions.Homogeneity;
            ret.HeaderInfo.TMAnalysisOptions.ShowResultsForEachFile = StatisticsOptions.ResultsPerDocument;

            ret.UserCounts = userCounts;
            ret.PostTranslationCounts = postTranslationCounts;

            // A summary section is assigned only for these scopes; for Scope.Project the result
            // carries the per-document infos only.
            if (Scope == Scope.ProjectForSelectedLanguages ||
                 Scope == Scope.SelectedDocuments ||
                 Scope == Scope.OpennedDocuments ||
                 Scope == Scope.OpennedViews ||
                 Scope == Scope.ProjectViews ||
                 Scope == Scope.SelectedNamedViews ||
                 Scope == Scope.SpecifiedDocuments)
            {
                ret.SummaryInfo = new StatisticsResult.SummaryInfo();
                ret.SummaryInfo.Name = projectInfo.Name;
                ret.SummaryInfo.AnalysisGroup.CountInfo = StatisticsResult.CountInfo.FromRawCountInfo(projectDocCountInfo, StatisticsOptions.StatusReport, StatisticsOptions.CountTarget, scopeString, scopeViewString);

                // Without analysis or homogeneity, the summary is the sum of the per-file
                // summaries, which then hold the -1 steps from CalculateRowAnalysis and the
                // x-translated steps.
                if (!StatisticsOptions.Analysis && !StatisticsOptions.Homogeneity)
                {
                    AnalysisInfo analysisInfoProjectSummary = new AnalysisInfo();
                    for (int i = 0; i < docCount; i++)
                    {
                        analysisInfoProjectSummary = analysisInfoProjectSummary.Add(analysisInfoSummaryTMAndCorpusByFile[i]);
                    }
                    ret.SummaryInfo.AnalysisGroup.TMAnalysisInfo = StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(analysisInfoProjectSummary, scopeString, scopeViewString, buildTMAnalysisString());
                }
                else
                {
                    if (StatisticsOptions.Analysis)
                    {
                        AnalysisInfo analysisInfoProjectSummary = new AnalysisInfo();
                        for (int i = 0; i < docCount; i++)
                        {
                            analysisInfoProjectSummary = analysisInfoProjectSummary.Add(analysisInfoSummaryTMAndCorpusByFile[i]);
                        }
                        // A null sum is reported to the user with a UserException carrying the
                        // resource key.
                        if (analysisInfoProjectSummary == null)
                        {
                            string exMessage = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.SummaryFailed");
                            throw new UserException(ExceptionMessageSources.User, "Project.StatisticsController.SummaryFailed");
                        }
                        if (StatisticsOptions.Homogeneity)
                        {
                            // Homogeneity results are merged into the same summary, so one table
                            // shows both sources.
                            analysisInfoProjectSummary = analysisInfoProjectSummary.Add(projectHomogenityInfo);
                        }
                        ret.SummaryInfo.AnalysisGroup.TMAnalysisInfo =
                            StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(analysisInfoProjectSummary, scopeString, scopeViewString, buildTMAnalysisString());

                        if (StatisticsOptions.AnalysisBySource)
                        {

                            // With several target languages, the TM counts of every language are
                            // summed; with one, only the count for the last processed target
                            // language is used. For example {de: 2, fr: 3} gives 5, and {de: 2}
                            // gives 2.
                            int overallNumberOfTargetTms = 0;
                            if (tmCountsPerTargetLangs.Count() > 1)
                            {
                                foreach (var item in tmCountsPerTargetLangs)
                                {
                                    overallNumberOfTargetTms += item.Value;
                                }
                            }
                            else
                            {
                                foreach (var item in tmCountsPerTargetLangs)
                                {
                                    // currentLanguagePair is the LAST target lang of the PROCESSED documents!
                                    if (item.Key == currentLanguagePair.Target.LangCode)
                                    {
                                        overallNumberOfTargetTms += item.Value;
                                    }
                                }
                            }

                            // Adds the corpora, plus one for the embedded column only if an
                            // embedded hit was ever best. Two TMs, one corpus and an embedded best
                            // give four columns.
                            int overallNumberOfTmCorpusItems = anyEmbeddedBest ? overallNumberOfTargetTms + corpusCount + 1 : overallNumberOfTargetTms + corpusCount;
                            AnalysisInfo[] analysisInfoByProject = new AnalysisInfo[overallNumberOfTmCorpusItems];
                            var names = anyEmbeddedBest ? nameListWithEmbedded() : NameList();

                            // Column names come from NameList, or from nameListWithEmbedded when
                            // the embedded column is kept, so index i names column i.
                            for (int i = 0; i < overallNumberOfTmCorpusItems; i++)
                            {
                                analysisInfoByProject[i] = new AnalysisInfo();
                                analysisInfoByProject[i].Name = names[i].ToString();
                            }

                            // Per-file columns are summed by index into the project columns. The
                            // embedded column is skipped unless an embedded hit was ever best.
                            for (int i = 0; i < docCount; i++)
                            {
                                for (int j = 0; j < analysisInfoByTMAndCorpusByFile.AnalysisInfoByTMs[i].AnalysisInfos.Length; j++)
                                {
                                    if (anyEmbeddedBest || !analysisInfoByTMAndCorpusByFile.AnalysisInfoByTMs[i].AnalysisInfos[j].TMCorpusGuid.Equals(guidOfEmbedded))
                                    {
                                        analysisInfoByProject[j] = analysisInfoByProject[j].Add(analysisInfoByTMAndCorpusByFile.AnalysisInfoByTMs[i].AnalysisInfos[j]);
                                    }
                                }
                            }

                            // Each project column is converted with its own name as the label,
                            // instead of the combined TM analysis string.
                            ret.SummaryInfo.AnalysisGroup.TMAnalysisInfoByTM = new StatisticsResult.TMAnalysisInfo[analysisInfoByProject.Length];
                            for (int i = 0; i < analysisInfoByProject.Length; i++)
                            {
                                ret.SummaryInfo.AnalysisGroup.TMAnalysisInfoByTM[i] =
                                    StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(analysisInfoByProject[i], scopeString, scopeViewString, analysisInfoByProject[i].Name);
                            }
                        }
                    }
                    else if (StatisticsOptions.Homogeneity)
                    {
                        // With homogeneity only, the project homogeneity total is the whole
                        // analysis summary.
                        ret.SummaryInfo.AnalysisGroup.TMAnalysisInfo =
                            StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(projectHomogenityInfo, scopeString, scopeViewString, buildTMAnalysisString());
                    }
                }
            }

            #region Document Infos

            // Only documents that finished are listed; after a cancel the remaining slots are empty.
            int processedDocCount = docCountInfos.TakeWhile(x => x != null).Count();
            ret.DocumentInfos = new StatisticsResult.DocumentInfo[processedDocCount];
            for (int i = 0; i < processedDocCount; i++)
            {
                CountInfo ci = docCountInfos[i];
                StatisticsResult.DocumentInfo sdi = new StatisticsResult.DocumentInfo();
                ret.DocumentInfos[i] = sdi;

                sdi.Name = ci.Description;
                sdi.DocGuid = ci.DocumentGuid;
                sdi.DocInfo = ci.DocumentInfo;
                sdi.FileName = ci.FileName;
                sdi.FullPath = ci.FullPath;
                // The document's own description labels both its scope string and its view string.
                sdi.AnalysisGroup.CountInfo = StatisticsResult.CountInfo.FromRawCountInfo(ci, StatisticsOptions.StatusReport, StatisticsOptions.CountTarget, ci.Description, ci.Description);

                if (!StatisticsOptions.Analysis && !StatisticsOptions.Homogeneity)
                {
                    sdi.AnalysisGroup.TMAnalysisInfo = StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(analysisInfoSummaryTMAndCorpusByFile[i], ci.Description, ci.Description, buildTMAnalysisString());
                }
                else
                {
                    if (StatisticsOptions.Analysis)
                    {
                        if (StatisticsOptions.Homogeneity)
                        {
                            // With both options on, the per-file analysis and homogeneity infos
                            // are combined so each document shows one table.
                            sdi.AnalysisGroup.TMAnalysisInfo =
                                StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(analysisInfoSummaryTMAndCorpusByFile[i].Add(docHomogenityInfos[i]), ci.Description, ci.Description, buildTMAnalysisString());
                        }
                        else
                        {
                            sdi.AnalysisGroup.TMAnalysisInfo =
                                StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(analysisInfoSummaryTMAndCorpusByFile[i], ci.Description, ci.Description, buildTMAnalysisString());
                        }

                        if (StatisticsOptions.AnalysisBySource)
                        {

                            // When no embedded hit was ever best, the array is one shorter,
                            // dropping the embedded column, which sits last. For example, four
                            // per-file columns become an array of three with indices 0 to 2
                            // filled.
                            int numberOfTmCorpusItems = analysisInfoByTMAndCorpusByFile.AnalysisInfoByTMs[i].AnalysisInfos.Length;
                            numberOfTmCorpusItems = anyEmbeddedBest ? numberOfTmCorpusItems : numberOfTmCorpusItems - 1;

                            sdi.AnalysisGroup.TMAnalysisInfoByTM = new StatisticsResult.TMAnalysisInfo[numberOfTmCorpusItems];

                            for (int j = 0; j < analysisInfoByTMAndCorpusByFile.AnalysisInfoByTMs[i].AnalysisInfos.Length; j++)
                            {
                                if (anyEmbeddedBest || !analysisInfoByTMAndCorpusByFile.AnalysisInfoByTMs[i].AnalysisInfos[j].TMCorpusGuid.Equals(guidOfEmbedded))
                                {
                                    AnalysisInfo ai = analysisInfoByTMAndCorpusByFile.AnalysisInfoByTMs[i].AnalysisInfos[j];
                                    // Each reported column is also written to the job log with its
                                    // TM name and document description.
                                    this.JobInfo.LogInfo("Analysis - TM " + ai.Name + " - " + ci.Description + "\n\n");
                                    sdi.AnalysisGroup.TMAnalysisInfoByTM[j] =
                                        StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(ai, ci.Description, ci.Description, ai.Name);
                                }
                            }
                        }
                    }
                    else if (StatisticsOptions.Homogeneity)
                    {
                        sdi.AnalysisGroup.TMAnalysisInfo =
                            StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(docHomogenityInfos[i], ci.Description, ci.Description, buildTMAnalysisString());
                    }
                }
            }

            #endregion

            // Tag weights are applied last, once every document and summary group exists, so all
            // groups get the same adjustment.
            applyStatWeights(ret);

            return ret;

        }

        /// <summary>
        /// Builds the label for combined analysis tables: both names joined by ", " when analysis
        /// and homogeneity are on, one name when only one is on, and "-" when neither is.
        /// </summary>
        private string buildTMAnalysisString()
        {
            string homog = RentaZoResourceManager.Instance.GetString("Project.StatHomogeneity");
            string all = RentaZoResourceManager.Instance.GetString("Project.StatEveryTM");
            if (this.StatisticsOptions.Analysis && this.StatisticsOptions.Homogeneity)
            {
                return all + ", " + homog;
            }
            else if (this.StatisticsOptions.Analysis)
            {
                return all;
            }
            else if (this.StatisticsOptions.Homogeneity)
            {
                return homog;
            }
            else
            {
                return "-";
            }
        }

        // we need to check if at least "embedded fuzzy match" is the all-time best
        private bool anyEmbeddedBest = false;

        /// <summary>
        /// Each call to onDocumentStart appends the document guid and its target language, so the
        /// two lists stay index-aligned.
        /// </summary>
        protected List<Guid> docGuids = new List<Guid>();
        protected List<string> targetLangs = new List<string>();

        /// <summary>
        /// The document whose rows are being counted. It is set in onDocumentStart and cleared in
        /// onDocumentEnd.
        /// </summary>
        protected RentaZo.Translation.IDocumentAccessor translationDocument;
        /// <summary>
        /// Must be set before DoJob runs; DoJob checks it before opening the temp file, and
        /// CalculateRowAnalysis checks it before collecting entries.
        /// </summary>
        public bool CreateProjectTM = false;
        /// <summary>
        /// Set by DoJob when a project TM is created, and copied into the result's
        /// ProjectTMDataFile.
        /// </summary>
        public string ProjectTMTempFilePath;
        /// <summary>
        /// Opened in DoJob, written in CalculateRowAnalysis, and closed in DoJob's finally block.
        /// </summary>
        private BinaryWriter projectTMTempFileWriter;
        /// <summary>
        /// Maps each resource guid to the entry keys already written to the project TM file, so
        /// repeated best hits are not serialized twice.
        /// </summary>
        private Dictionary<Guid, Dictionary<Int32, bool>> projectTMEntriesEncountered = new Dictionary<Guid, Dictionary<Int32, bool>>();

        #endregion // members

        #endregion // public job method


    }
}
