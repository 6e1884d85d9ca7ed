/*
 * Runs a tracked-changes analysis over a scope of document rows and sorts every counted row into a
 * match category. DoJob calls the subclass hooks for the lookup logic and scope manager.
 * analyzeScope then makes two preliminary passes over the scope, one for repetition detection and
 * one to count items, before the main pass. The main pass buffers rows into batches, looks each
 * batch up in the translation memory and corpus, adds embedded hits, and adds each row's word,
 * character and tag counts to one category entry. The isInPreAnalysisPhase flag makes the document
 * start and end handlers ignore events during the preliminary passes. A partial batch is flushed
 * and the per-document caches are emptied at each document end. The aggregator then derives
 * totals, equivalents and percentages, and Result is assigned only after every step has succeeded.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Statistics;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Translation;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ProjectOperations.TrackedChangesAnalysis
{
    /// <summary>
    /// Subclasses provide the lookup logic and the scope manager. The rest of the pipeline is fixed
    /// here, and all job state lives in instance fields that are reused across documents.
    /// </summary>
    public abstract class TrackedChangesAnalysisJob<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Defaults to ReviewerChangeCounterStrategy and can be replaced through
        /// ChangeCounterStrategy. It must be set before DoJob, because it is read for every counted
        /// row.
        /// </summary>
        private IChangeCounterStrategy changeCounterStrategy;
        /// <summary>
        /// Change counts keyed by source segment hash, so identical sources within one document are
        /// counted once. The cache is emptied at each document end.
        /// </summary>
        private Dictionary<int, WordChangeCounts> countCache;
        /// <summary>
        /// True while the repetition and counting passes enumerate the scope. It makes
        /// onDocumentStart and onDocumentEnd return without doing anything.
        /// </summary>
        private bool isInPreAnalysisPhase;
        /// <summary>
        /// The rows waiting for the next batch lookup, filled by addLookupData and emptied by
        /// createStatistics.
        /// </summary>
        private TrackedChangesAnalysisLookupData lookupData;
        private ILookup lookupLogic;
        /// <summary>
        /// Hits per row index for the current batch only. doLookup rebuilds it, and
        /// calculateStatistics walks it.
        /// </summary>
        private Dictionary<int, List<IFuzzyHit>> lookupResults;
        /// <summary>
        /// Produced by detectRepetitions before the main pass. checkIfHitIsRepetition queries it by
        /// document GUID and row ID.
        /// </summary>
        private RepetitionTable repetitionInformation;
        private TrackedChangesAnalysisResult result;
        private SegmentHashCache segmentHashCache;
        private WordCountOptions wordCountOptions;

        /// <summary>
        /// Assigned in onDocumentStart. Every row read, lookup call and repetition query goes
        /// through the accessor last assigned here.
        /// </summary>
        protected IDocumentAccessor documentAccessor;
        protected readonly TrackedChangesAnalysisOptions options;
        protected readonly Scope scope;
        protected IScopeManager scopeManager;

        public TrackedChangesAnalysisJob(Scope scope, TrackedChangesAnalysisOptions options)
        {
            this.scope = scope;
            this.options = options;

            changeCounterStrategy = new ReviewerChangeCounterStrategy();
            countCache = new Dictionary<int, WordChangeCounts>();
            lookupData = new TrackedChangesAnalysisLookupData();
            lookupResults = new Dictionary<int, List<IFuzzyHit>>();
            result = new TrackedChangesAnalysisResult();
            segmentHashCache = new SegmentHashCache(SegmentEqualityComparerFactory.RepetitionDetection);
            wordCountOptions = WordCountOptions.CreateRentaZo();
        }

        public IChangeCounterStrategy ChangeCounterStrategy
        {
            get { return changeCounterStrategy; }
            set { changeCounterStrategy = value; }
        }

        public override void DoJob()
        {
            // Three global steps, matching the three increments below: initialization, analysis
            // and results.
            JobInfo.MaxGlobalProgress = 3;
            try
            {
                log("TrackedChangesAnalysis.Job.Initializing");
                // The lookup logic is created before the scope manager, and the finally block
                // depends on this field to end the batch lookup.
                lookupLogic = initializeLookupLogic();
                initializeScopeManager();
                JobInfo.CurrentGlobalProgress++;
                throwIfCancelled();

                log("TrackedChangesAnalysis.Job.RunningAnalysis");
                analyzeScope();
                JobInfo.CurrentGlobalProgress++;
                throwIfCancelled();

                log("TrackedChangesAnalysis.Job.PreparingResults");
                finishResults();
                Result = result; //set result only at the end, esp. after the CanBeCancelled-Checkpoint
                JobInfo.CurrentGlobalProgress++;
            }
            catch (ProcessingCancelledException)
            {
                log("TrackedChangesAnalysis.Job.Cancelled");
                return;
            }
            catch (Exception ex)
            {
                log("TrackedChangesAnalysis.Job.UnexpectedError", ex);
                return;
            }
            finally
            {
                // EndBatchLookup runs even on failure. If initializeLookupLogic threw, lookupLogic
                // is still null here and the call is skipped.
                if (lookupLogic != null)
                {
                    lookupLogic.EndBatchLookup();
                }
            }
        }

        /// <summary>
        /// Must return the lookup object used for every batch. It is called before
        /// initializeScopeManager and before any document event.
        /// </summary>
        protected abstract ILookup initializeLookupLogic();

        /// <summary>
        /// Must assign scopeManager. analyzeScope enumerates it three times, restarting it between
        /// passes, and disposes it at the end.
        /// </summary>
        protected abstract void initializeScopeManager();

        /// <summary>
        /// Flushes whatever partial batch remains for this document, so a batch never spans two
        /// documents. It then empties both per-document caches.
        /// </summary>
        protected void onDocumentEnd(IDocumentAccessor documentAccessor, int segmentCount, IDocumentInfo documentInfo)
        {
            if (isInPreAnalysisPhase)
            {
                return;
            }
            createStatistics();

            countCache.Clear();
            segmentHashCache.Clear();
            documentAccessor = null;
        }

        /// <summary>
        /// The batch lookup is restarted on the first document and whenever the target language
        /// differs from the previous document's. This keeps the lookups in the matching language.
        /// </summary>
        protected void onDocumentStart(IDocumentAccessor documentAccessor, int segmentCount, IDocumentInfo documentInfo)
        {
            if (isInPreAnalysisPhase)
            {
                return;
            }
            if (hasTargetLangChanged(documentAccessor))
            {
                startNewLookup(documentAccessor.DocumentInfo.TargetLangCode);
            }

            result.DocumentNames.Add(documentInfo.DisplayName);
            this.documentAccessor = documentAccessor;
        }

        private void throwIfCancelled()
        {
            if (JobInfo.IsCancelled)
            {
                throw new ProcessingCancelledException();
            }
        }

        private void analyzeScope()
        {
            // The scope manager is disposed when this block exits, including when cancellation is
            // thrown from inside the loop.
            using (scopeManager)
            {
                log("TrackedChangesAnalysis.Job.DetectingRepetitions");
                // Must run before the main pass, because determineEntryForRow queries the
                // repetition table for every row.
                detectRepetitions();
                throwIfCancelled();

                log("TrackedChangesAnalysis.Job.CalculatingCounts");
                JobInfo.CurrentProgress = 0;
                // Counting needs its own enumeration, which is why countScopeItems restarts the
                // scope afterward.
                JobInfo.MaxProgress = countScopeItems();
                foreach (var scopedItem in scopeManager)
                {
                    addLookupData(scopedItem.RowIndex);
                    // A batch is looked up as soon as it reaches the configured size. Leftover
                    // rows wait for onDocumentEnd.
                    if (lookupData.Ready)
                    {
                        createStatistics();
                    }

                    JobInfo.CurrentProgress++;
                    throwIfCancelled();
                }
            }
        }

        /// <summary>
        /// Setting the flag keeps the document handlers from starting lookups or recording document
        /// names while the scope is only being scanned. Restart rewinds the scope for the next
        /// pass.
        /// </summary>
        private void detectRepetitions()
        {
            isInPreAnalysisPhase = true;
            var repetitionDetection = new RepetitionDetection(scopeManager, JobInfo, false);
            repetitionInformation = repetitionDetection.Execute();
            scopeManager.Restart();
            isInPreAnalysisPhase = false;
        }

        private int countScopeItems()
        {
            isInPreAnalysisPhase = true;
            var count = scopeManager.Count();
            scopeManager.Restart();
            isInPreAnalysisPhase = false;
            return count;
        }

        /// <summary>
        /// Builds the lookup item from the row's source, its neighboring sources and its context
        /// ID, all read from the current document's accessor.
        /// </summary>
        private void addLookupData(int rowIndex)
        {
            var batchLookupBestItem = new BatchLookupBestItem(
                documentAccessor[rowIndex].Source,
                documentAccessor.GetPrecedingSource(rowIndex),
                documentAccessor.GetFollowingSource(rowIndex),
                documentAccessor[rowIndex].Meta.ContextId);
            lookupData.Add(rowIndex, batchLookupBestItem);
        }

        /// <summary>
        /// The batch is emptied in the finally block, so a failed lookup never leaves stale rows to
        /// be processed again.
        /// </summary>
        private void createStatistics()
        {
            try
            {
                doLookup();
                calculateStatistics();
            }
            finally
            {
                lookupData.Clear();
            }
        }

        /// <summary>
        /// An empty batch leaves lookupResults empty, so calculateStatistics does nothing. This
        /// happens when a document ends right after a full batch was flushed.
        /// </summary>
        private void doLookup()
        {
            lookupResults.Clear();
            if (lookupData.Count <= 0)
            {
                return;
            }

            var batchLookupItems = lookupData.BatchLookupItems;
            var rowIndices = lookupData.RowIndices;
            var tmHits = doTMLookup(batchLookupItems);
            var corpusHits = doCorpusLookup(batchLookupItems);

            lookupResults = mergeLookupResults(rowIndices, tmHits, corpusHits);

            // Embedded fuzzy hits stored in the document are added to the TM and corpus hits of
            // each row.
            foreach (var rowIndex in rowIndices)
            {
                var embeddedHits = documentAccessor.GetEmbeddedFuzzyHits(rowIndex).Cast<IFuzzyHit>();
                lookupResults[rowIndex].AddRange(embeddedHits);
            }
        }

        /// <summary>
        /// A TMException with Interrupt severity is rethrown and ends the job through DoJob's
        /// handler. Any other TMException is logged, and null is returned, so the batch continues
        /// with corpus and embedded hits only.
        /// </summary>
        private TMHit[,][] doTMLookup(BatchLookupBestItem[] items)
        {
            TMHit[,][] tmHits = null;
            try
            {
                tmHits = lookupLogic.LookupBestTMItems(items, false, documentAccessor.DocumentInfo.TargetLangCode);
            }
            catch (TMException ex)
            {
                var mode = Bridarix.Utils.Application.ContinueMode.No;
                var errorSeverity = Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.CheckIfHasCritical(ex, null, ref mode);
                if (errorSeverity == Bridarix.Utils.Application.ErrorHandling.ErrorSeverity.Interrupt)
                    throw;
                else
                    JobInfo.LogError(ex.Message);
            }
            return tmHits;
        }

        /// <summary>
        /// Handles corpus errors the same way as doTMLookup. A non-interrupting failure yields
        /// null, and addCorpusHits then adds nothing.
        /// </summary>
        private CorpusHit[,][] doCorpusLookup(BatchLookupBestItem[] items)
        {
            CorpusHit[,][] corpusHits = null;
            try
            {
                corpusHits = lookupLogic.LookupBestCorpusItems(items, documentAccessor.DocumentInfo.TargetLangCode);
            }
            catch (RentaZo.ReferenceDocuments.CorpusCompositException ex)
            {
                var eContinue = Bridarix.Utils.Application.ContinueMode.No;
                var errorSeverity = Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.CheckIfHasCritical(ex, null, ref eContinue);

                if (errorSeverity == Bridarix.Utils.Application.ErrorHandling.ErrorSeverity.Interrupt)
                    throw;
                else
                    JobInfo.LogError(ex.Message);
            }

            return corpusHits;
        }

        /// <summary>
        /// Every row in the batch gets an empty list first. This way addTmHits, addCorpusHits and
        /// the embedded-hit loop in doLookup always find a key.
        /// </summary>
        private Dictionary<int, List<IFuzzyHit>> mergeLookupResults(
            int[] rowIndices,
            TMHit[,][] tmHits,
            CorpusHit[,][] corpusHits)
        {
            var mergedHits = new Dictionary<int, List<IFuzzyHit>>(rowIndices.Length);
            foreach (var rowIndex in rowIndices)
            {
                mergedHits[rowIndex] = new List<IFuzzyHit>();
            }

            addTmHits(mergedHits, rowIndices, tmHits);
            addCorpusHits(mergedHits, rowIndices, corpusHits);

            return mergedHits;
        }

        /// <summary>
        /// The second array dimension runs parallel to rowIndices, and all columns of a segment go
        /// to the same row. For example, with rowIndices {7, 8}, every hit in tmHits[c, 1] is added
        /// to row 8.
        /// </summary>
        private void addTmHits(
            Dictionary<int, List<IFuzzyHit>> mergedHits,
            int[] rowIndices,
            TMHit[,][] tmHits)
        {
            if (tmHits == null)
            {
                return;
            }

            for (var segmentIndex = 0; segmentIndex < tmHits.GetLength(1); segmentIndex++)
            {
                for (var columnIndex = 0; columnIndex < tmHits.GetLength(0); columnIndex++)
                {
                    foreach (var hit in tmHits[columnIndex, segmentIndex])
                    {
                        mergedHits[rowIndices[segmentIndex]].Add(hit);
                    }
                }
            }
        }

        private void addCorpusHits(
            Dictionary<int, List<IFuzzyHit>> mergedHits,
            int[] rowIndices,
            CorpusHit[,][] corpusHits)
        {
            if (corpusHits == null)
            {
                return;
            }

            for (var segmentIndex = 0; segmentIndex < corpusHits.GetLength(1); segmentIndex++)
            {
                for (var columnIndex = 0; columnIndex < corpusHits.GetLength(0); columnIndex++)
                {
                    foreach (var hit in corpusHits[columnIndex, segmentIndex])
                    {
                        mergedHits[rowIndices[segmentIndex]].Add(hit);
                    }
                }
            }
        }

        /// <summary>
        /// Processes each row of the batch against the hits merged for it.
        /// </summary>
        private void calculateStatistics()
        {
            foreach (var resultEntry in lookupResults)
            {
                processRow(resultEntry.Key, resultEntry.Value);
            }
        }

        /// <summary>
        /// Locked rows are left out entirely unless the options include them. A skipped row adds no
        /// counts and no segment.
        /// </summary>
        private void processRow(int rowIndex, List<IFuzzyHit> hits)
        {
            var row = documentAccessor[rowIndex];
            if (row.Decoration.Locked && !options.AreLockedRowsIncluded)
            {
                return;
            }

            var entry = determineEntryForRow(rowIndex, hits);
            calculateStatisticsForRow(rowIndex, entry);
        }

        /// <summary>
        /// The order of checks sets precedence: a TC hit beats a repetition, which beats the match
        /// rate. For example, a repeated row whose best hit is a 97% TC hit goes to MatchTc.
        /// </summary>
        private TrackedChangesAnalysisEntry determineEntryForRow(int rowIndex, List<IFuzzyHit> hits)
        {
            var bestHit = getBestHit(hits);
            if (checkIfHitIsTcHit(bestHit))
            {
                return result.Details.MatchTc;
            }

            if (checkIfHitIsRepetition(rowIndex))
            {
                return result.Details.Repetition;
            }

            // A row with no hits gets rate -1 and so falls into MatchOther.
            var matchRate = (bestHit == null) ? -1 : bestHit.MatchRate;
            return getResultEntryByMatchRate(matchRate);
        }

        /// <summary>
        /// Because of the strict comparison, the first hit with the highest rate wins ties.
        /// </summary>
        private IFuzzyHit getBestHit(List<IFuzzyHit> hits)
        {
            if (hits.Count <= 0)
            {
                return null;
            }

            var bestHit = hits.First();
            foreach (var hit in hits)
            {
                if (hit.MatchRate > (bestHit as IFuzzyHit).MatchRate)
                {
                    bestHit = hit;
                }
            }

            return bestHit;
        }

        /// <summary>
        /// A hit counts as a TC hit only if it is a TMHit and HitForOriginalSegementVersion is set.
        /// </summary>
        private bool checkIfHitIsTcHit(IFuzzyHit hit)
        {
            var tmHit = hit as TMHit;
            return
                tmHit != null &&
                tmHit.HitForOriginalSegementVersion;
        }

        /// <summary>
        /// Only later occurrences of a repeated segment count as repetitions. The first occurrence
        /// is categorized by its match rate.
        /// </summary>
        private bool checkIfHitIsRepetition(int rowIndex)
        {
            return repetitionInformation[
                documentAccessor.DocumentGuid,
                documentAccessor[rowIndex].RowID].IsRepetitionButNotFirst;
        }

        /// <summary>
        /// The buckets are 100 or more for MatchCleanExact, 95 to 99 for Match95_99, and everything
        /// lower, including -1, for MatchOther.
        /// </summary>
        private TrackedChangesAnalysisEntry getResultEntryByMatchRate(int matchRate)
        {
            if (matchRate >= 100)
            {
                return result.Details.MatchCleanExact;
            }

            if (matchRate >= 95)
            {
                return result.Details.Match95_99;
            }

            return result.Details.MatchOther;
        }

        /// <summary>
        /// Change counts come from the cache when the same source hash was already counted in this
        /// document. Tags are added for every row regardless.
        /// </summary>
        private void calculateStatisticsForRow(int rowIndex, TrackedChangesAnalysisEntry entry)
        {
            var source = documentAccessor[rowIndex].Source;
            var sourceHash = segmentHashCache.GetSegmentHash(source);

            WordChangeCounts changeCounts = null;
            if (!countCache.TryGetValue(sourceHash, out changeCounts))
            {
                changeCounts = changeCounterStrategy.Count(source, wordCountOptions, options.AreWhitespacesIncluded);
                countCache.Add(sourceHash, changeCounts);
            }

            addToResultEntry(entry, changeCounts);
            entry.TagCount += source.FinalView.NumberOfTags;
        }

        /// <summary>
        /// Each call adds exactly one segment, along with the row's deletion, insertion and plain
        /// counts for characters and words.
        /// </summary>
        private void addToResultEntry(TrackedChangesAnalysisEntry entry, WordChangeCounts changeCounts)
        {
            entry.CharacterCount.DeletionCount += changeCounts.DeletedCharCount;
            entry.CharacterCount.InsertionCount += changeCounts.InsertedCharCount;
            entry.CharacterCount.PlainCount += changeCounts.PlainCharCount;
            entry.SegmentCount++;
            entry.WordCount.DeletionCount += changeCounts.DeletedWordCount;
            entry.WordCount.InsertionCount += changeCounts.InsertedWordCount;
            entry.WordCount.PlainCount += changeCounts.PlainWordCount;
        }

        /// <summary>
        /// The aggregator changes result in place. The creation time is stamped in UTC after
        /// aggregation.
        /// </summary>
        private void finishResults()
        {
            var resultAggregator = new TrackedChangesAnalysisResultAggregator(result, options);
            resultAggregator.UpdateResults();
            result.CreationTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Returns true when no accessor has been set yet, which is what starts the first batch
        /// lookup.
        /// </summary>
        private bool hasTargetLangChanged(IDocumentAccessor newAccessor)
        {
            if (documentAccessor == null)
            {
                return true;
            }

            if (newAccessor.DocumentInfo.TargetLangCode != documentAccessor.DocumentInfo.TargetLangCode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The current batch lookup is ended before a new one is begun for the given target
        /// language.
        /// </summary>
        private void startNewLookup(string targetLangCode)
        {
            lookupLogic.EndBatchLookup();
            lookupLogic.BeginBatchLookup(targetLangCode);
        }

        /// <summary>
        /// The message ID is resolved through the resource manager before it is logged.
        /// </summary>
        private void log(string localizedMessageId)
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString(localizedMessageId));
        }

        private void log(string localizedMessageId, Exception ex)
        {
            JobInfo.LogError(RentaZoResourceManager.Instance.GetString(localizedMessageId) + " " + ex.Message);
        }
    }
}
