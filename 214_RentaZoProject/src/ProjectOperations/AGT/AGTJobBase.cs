/*
 * Runs an automated translation pass over a segment scope. It walks the scope items and collects
 * eligible segments into batches of at most twenty. For each batch, the per-document processor
 * returns TM, corpus and term hits, which are turned into context bundles and sent to the MT
 * manager's rich lookup; the results go to a per-document translation setter. The observer
 * callbacks have an order: SetMTManager before any segment is checked, DocumentProcessingStarted
 * before a document's segments are enumerated, and DocumentProcessingEnded to flush what is left.
 * Problems are collected per document, and a fatal service error or cancellation stops the loop
 * early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bridarix.Utils.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.Project.ProjectOperations.AGT;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;
using RentaZo.Translation;

namespace RentaZo.Project.ProjectOperations.AGT
{
    /// <summary>
    /// Used to communicate with AGT engine that supports rich lookup
    /// </summary>
    public abstract class AGTJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>,
        IDocumentProcessorObserver where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Flush size for segmentsBatch. For example, 45 eligible segments in one document are sent
        /// as batches of 20, 20 and 5, the last one flushed by the end-of-scope check or by
        /// DocumentProcessingEnded.
        /// </summary>
        private const int batchSize = 20;

        /// <summary>
        /// Segments waiting for lookup. ProcessBatch empties it after every send, whether the send
        /// succeeded or threw.
        /// </summary>
        protected readonly List<IScopeItem> segmentsBatch = new List<IScopeItem>();
        /// <summary>
        /// Pairs each document GUID with a message: a missing engine, a fatal service error or an
        /// empty translation for a row.
        /// </summary>
        public List<KeyValuePair<Guid, string>> problems = new List<KeyValuePair<Guid, string>>();
        private readonly ProjectInfoWithInternalID projectInfo;
        private readonly IScopeManagerFactory scopeManagerFactory;
        private readonly IAGTDocumentProcessorFactory documentProcessorFactory;
        private readonly IAGTDocumentTranslationSetterFactory documentTranslationSetterFactory;
        private readonly AGTParams agtParams;
        private readonly AGTHitExtractor hitExtractor;

        /// <summary>
        /// Cancelled from OnJobStatusChanged when the job is marked cancelled. Its token is checked
        /// between steps and passed to the rich lookup call.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;
        private readonly CancellationToken cancellationToken;

        /// <summary>
        /// Created per document in DocumentProcessingStarted and set back to null by
        /// FinalizeBatchLookup, so each BeginBatchLookup gets exactly one EndBatchLookup.
        /// </summary>
        private IDocumentProcessor<AGTSegmentBatchProcessingResult> currentDocumentProcessor;
        private IAGTDocumentTranslationSetter currentAgtDocumentTranslationSetter;
        /// <summary>
        /// Supplied only through SetMTManager. IsActualLanguagePairSupported and RichLookupAsync
        /// both dereference it, so it must be set before the first segment is checked.
        /// </summary>
        private IMTManagerCommon mTManager;

        /// <summary>
        /// Set when the lookup returns null or when a result carries an authorization, payment,
        /// rate-limit or unsupported-pair error. The main loop then stops after the current item.
        /// </summary>
        private bool cancelJob;

        /// <summary>
        /// Affected divisions are collected here while segments are processed to be able to report 
        /// affected divisons if this operation is executed on more than one files.  
        /// </summary>
        protected readonly Dictionary<Guid, List<Guid>> affectedDivisionsByDocIds = new Dictionary<Guid, List<Guid>>();

        /// <summary>
        /// Creates a job object with documents for processing.
        /// </summary>
        protected AGTJobBase(
            AGTJobContext aGTJobContext,
            IScopeManagerFactory scopeManagerFactory,
            IAGTDocumentProcessorFactory documentProcessorFactory,
            IAGTDocumentTranslationSetterFactory documentTranslationSetterFactory)
        {
            this.projectInfo = aGTJobContext.ProjectInfo;
            this.scopeManagerFactory = scopeManagerFactory;
            this.documentProcessorFactory = documentProcessorFactory;
            this.agtParams = aGTJobContext.AGTParams;
            this.documentTranslationSetterFactory = documentTranslationSetterFactory;
            // MaxHitCountToSend caps how many hits the extractor keeps per segment.
            this.hitExtractor = new AGTHitExtractor(agtParams.MaxHitCountToSend);
            this.cancellationTokenSource = new CancellationTokenSource();
            this.cancellationToken = this.cancellationTokenSource.Token;

            // Subscribed here and removed again in Dispose, so a cancel request from the job
            // status reaches the token source.
            JobInfo.JobStatusChanged += OnJobStatusChanged;
        }

        /// <summary>
        /// Called when processing of the whole document is done.
        /// </summary>
        void IDocumentProcessorObserver.DocumentProcessingEnded(IDocumentAccessor document, int segmentCount,
            IDocumentInfo documentInfo)
        {
            // Flushes the segments of this document that did not yet fill a whole batch.
            if (segmentsBatch.Any())
            {
                ProcessBatch(document.DocumentInfo.DocumentGuid);
            }

            // Ends the batch lookup opened in DocumentProcessingStarted.
            FinalizeBatchLookup();
        }

        void IDocumentProcessorObserver.SetMTManager(IMTManagerCommon mTManager)
        {
            this.mTManager = mTManager;
        }

        /// <summary>
        /// Called before a document is processed.
        /// </summary>
        void IDocumentProcessorObserver.DocumentProcessingStarted(IDocumentAccessor document, int segmentCount,
            IDocumentInfo documentInfo)
        {
            // The processor is tied to this document and the project source language. SkipSegment
            // and ProcessSegments on later items use it.
            currentDocumentProcessor = documentProcessorFactory.Create(document,
                projectInfo.SourceLangCode);

            currentDocumentProcessor.BeginBatchLookup();

            currentAgtDocumentTranslationSetter = documentTranslationSetterFactory.Create(document);

            // Per-document progress restarts here, while global progress keeps counting across
            // documents.
            JobInfo.MaxProgress = segmentCount;
            JobInfo.CurrentProgress = 0;

            JobInfo.StatusNewPhase($"[{document.DocumentInfo.TargetLangCode}] {document.DocumentInfo.DisplayName}");
        }

        /// <summary>
        /// Sends source segments and their context to a service that support rich lookup and set them as translation if they are accepted by the service.
        /// </summary>
        protected async Task ProcessDocumentsAsync()
        {
            // Resets both counters so a rerun starts from zero.
            JobInfo.CurrentGlobalProgress = 0;
            JobInfo.CurrentProgress = 0;
            var startTime = DateTime.Now;
            // Any non-empty value of this environment variable turns on logging of start time,
            // finish time and duration in whole seconds.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TEST_RENTAZO_PRETRANSLATE_PERFORMANCE")))
            {
                jobInfo.LogInfo($"PreTranslation started at {startTime}");
            }

            // The job passes itself as the observer, and disposing the scope at the end of the
            // block closes it even when an exception escapes the loop.
            using (var segmentScope = scopeManagerFactory.CreateScope(this))
            {
                JobInfo.MaxGlobalProgress = segmentScope.NumberOfSegmentsInScope;

                foreach (var scopeItem in segmentScope)
                {
                    // Stops between items once cancellation is requested, by throwing
                    // OperationCanceledException out of the method.
                    this.cancellationToken.ThrowIfCancellationRequested();

                    var documentGuid = scopeItem.DocumentInfo.DocumentGuid;
                    // A null SliceInfo means the item is not sliced.
                    var scopeItemSliceId = scopeItem.SliceInfo?.SliceId;
                    var isSlicedItem = scopeItemSliceId.HasValue;

                    // An item is batched only if the MT manager supports the source-target pair
                    // and the current processor does not skip it. Progress still advances for
                    // items that are not batched.
                    if (IsActualLanguagePairSupported(scopeItem.DocumentInfo.TargetLangCode)
                        && !this.currentDocumentProcessor.SkipSegment(scopeItem))
                    {
                        this.segmentsBatch.Add(scopeItem);
                        if (!isSlicedItem)
                        {
                            // An unsliced document is recorded with a null division list, and only
                            // the first time it is seen.
                            if (!this.affectedDivisionsByDocIds.ContainsKey(documentGuid))
                                this.affectedDivisionsByDocIds.Add(documentGuid, null);
                        }
                        else
                        {
                            // A sliced item adds its slice ID under the document through
                            // AddSafelyAsUnique.
                            this.affectedDivisionsByDocIds.AddSafelyAsUnique(
                                documentGuid,
                                scopeItemSliceId.Value);
                        }
                    }

                    // True only for the scope's final row, so the last partial batch is sent even
                    // if no document-end callback follows.
                    bool isLastSegmentOfTheLastDocument = scopeItem.RowIndex == segmentScope.EndSegmentIndex;
                    // Sends the batch at exactly twenty items or at the end of the scope, but
                    // never an empty batch.
                    if (this.segmentsBatch.Any() && (this.segmentsBatch.Count == batchSize || isLastSegmentOfTheLastDocument))
                    {
                        this.ProcessBatch(scopeItem.DocumentInfo.DocumentGuid);
                    }

                    JobInfo.CurrentProgress++;
                    JobInfo.CurrentGlobalProgress++;
                    // Ends the open batch lookup before returning, because the using block alone
                    // does not call EndBatchLookup.
                    if (JobInfo.IsCancelled || this.cancelJob)
                    {
                        FinalizeBatchLookup();
                        return;
                    }
                }
            }

            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TEST_RENTAZO_PRETRANSLATE_PERFORMANCE")))
            {
                var finishTime = DateTime.Now;
                var duration = finishTime - startTime;
                jobInfo.LogInfo($"PreTranslation finished at {finishTime}, duration is {(int)duration.TotalSeconds} s.");
            }
        }

        /// <summary>
        /// Cancels ongoing trasaction on if user cancels the job.
        /// </summary>
        private void OnJobStatusChanged(JobInfo changedJobInfo)
        {
            // Cancels only once; later status changes after cancellation do nothing.
            if (JobInfo.IsCancelled && !cancellationTokenSource.IsCancellationRequested)
            {
                this.cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Disposes resources.
        /// </summary>
        public override void Dispose()
        {
            // Closes any batch lookup still open, for example after an exception escaped
            // ProcessDocumentsAsync.
            FinalizeBatchLookup();

            this.cancellationTokenSource.Dispose();

            // Unsubscribes so the job info keeps no reference to this disposed job.
            JobInfo.JobStatusChanged -= OnJobStatusChanged;
            base.Dispose();
        }

        /// <summary>
        /// Sends prepared segments to service for lookup and set translations on it.
        /// </summary>
        private void ProcessBatch(Guid documentGuid)
        {
            // The async lookup is blocked on synchronously, so every batch completes, including
            // translations being set, before the scope moves to the next item.
            try
            {
                var processingResult = this.currentDocumentProcessor.ProcessSegments(this.segmentsBatch);

                ProcessBatchAsync(processingResult, documentGuid)
                    .GetAwaiter().GetResult();

                this.segmentsBatch.Clear();
            }
            catch (TaskCanceledException) when (JobInfo.IsCancelled)
            {
                // We could not do anything so let's simply return.
            }
            finally
            {
                // Clears the batch even when an exception propagates, so failed segments are not
                // resent with the next batch. Only a TaskCanceledException raised while the job is
                // cancelled is swallowed; the OperationCanceledException from
                // ThrowIfCancellationRequested is a different type and propagates.
                this.segmentsBatch.Clear();
            }
        }

        private void FinalizeBatchLookup()
        {
            // The null check makes repeated calls, from document end, early return and Dispose, do
            // nothing after the first.
            if (currentDocumentProcessor != null)
            {
                currentDocumentProcessor.EndBatchLookup();
                currentDocumentProcessor = null;
            }
        }

        private bool IsActualLanguagePairSupported(string targetLanguageCode)
        {
            var langPair = new LanguagePair(projectInfo.SourceLangCode, targetLanguageCode);

            // Throws if SetMTManager has not been called yet.
            return this.mTManager.IsLangPairSupported(langPair);
        }

        private async Task ProcessBatchAsync(AGTSegmentBatchProcessingResult processingResult, Guid documentGuid)
        {
            // Sized for the worst case. Items that are dropped for having too few hits make
            // agtBatch shorter than processingResult.
            var agtBatch = new List<AGTTranslationBundle>(processingResult.Count);

            foreach (var processingResultItem in processingResult)
            {
                this.cancellationToken.ThrowIfCancellationRequested();

                // Fuzzy context is built from TM and corpus hits together, with inline tags
                // reconciled between each hit's source and target.
                var sanitizedFuzzyHits = this.hitExtractor.SanitizeInlineTags(
                        processingResultItem.TMHits,
                        processingResultItem.CorpusHits);

                var sortedOrderedFuzzyHits = hitExtractor.ConcatAndSortFuzzyHits(sanitizedFuzzyHits);

                // Splits the term hits into usable and forbidden ones. Only the usable ones count
                // toward MinHitCount.
                var filteredTbHits = hitExtractor.FilterTBHits(processingResultItem.TBHits, out var forbiddenTBHits);
                if (agtParams.OmitShorterTBHits)
                    filteredTbHits = hitExtractor.OmitShorterTBHits(filteredTbHits);

                // A segment is sent only if it has enough context. For example, with MinHitCount
                // 2, one fuzzy hit plus one term gives 2 and is sent, while one fuzzy hit with
                // only forbidden terms gives 1 and is dropped.
                if (sanitizedFuzzyHits.Count + filteredTbHits.Count >= agtParams.MinHitCount)
                {
                    var agtBundle = BuildAGTTranslationBundle(sortedOrderedFuzzyHits, filteredTbHits, forbiddenTBHits, processingResultItem);
                    agtBatch.Add(agtBundle);
                }
            }

            // Sent with the batch's target language; the document GUID is used only for problem
            // reporting.
            await TranslateBatchAsync(agtBatch, processingResult.TargetLanguageCode, documentGuid);
        }

        private AGTTranslationBundle BuildAGTTranslationBundle(
            IReadOnlyList<SanitationTranslationPairs> fuzzyHits,
            IEnumerable<TBHit> tBHits,
            IEnumerable<TBHit> forbiddenTBHits,
            AGTSegmentBatchProcessingResultItem processingResultItem)
        {
            // Terms become source/target text pairs of the Terminology kind, and forbidden terms
            // the same pairs of the ForbiddenTerm kind.
            var terminologyContext = tBHits.Select(hit => new PlainTextContextItem()
            {
                Kind = ContextKinds.Terminology,
                Text1 = hit.SourceTerm,
                Text2 = hit.TargetTerm
            });

            var forbiddenTermContext = forbiddenTBHits.Select(hit => new PlainTextContextItem()
            {
                Kind = ContextKinds.ForbiddenTerm,
                Text1 = hit.SourceTerm,
                Text2 = hit.TargetTerm
            });

            var plainTextContexts = new List<PlainTextContextItem>();
            plainTextContexts.AddRange(terminologyContext);
            plainTextContexts.AddRange(forbiddenTermContext);

            // Removes duplicate text pairs and keeps the first. Terminology items are added first,
            // so a pair found both as a term and as a forbidden term is sent as Terminology.
            IEnumerable<PlainTextContextItem> distinctPlainTextContexts = plainTextContexts.GroupBy(c => new { c.Text1, c.Text2 }).Select(g => g.First());

            // The row index travels with the bundle so empty results can be reported against the
            // document row. Fuzzy hits keep their sorted order and match rate as context.
            AGTTranslationBundle translationBundle = new AGTTranslationBundle(processingResultItem.RowIndex)
            {
                PlainTextContext = distinctPlainTextContexts.ToList(),
                SegmentContext = fuzzyHits
                .Select(hit => new SegmentContextItem()
                {
                    Kind = ContextKinds.TranslationPair,
                    NumericValue = hit.MatchRate,
                    SourceSegment = AGTSegmentConverter.Convert(hit.Source),
                    TargetSegment = AGTSegmentConverter.Convert(hit.Target)
                }).ToList(),
                Source = AGTSegmentConverter.Convert(processingResultItem.SourceSegment)
            };
            return translationBundle;
        }

        private async Task TranslateBatchAsync(List<AGTTranslationBundle> agtBatch, string targetLanguageCode, Guid documentGuid)
        {
            TranslationResult[] lookupResults;

            // Checked before the network call so a cancelled job sends nothing.
            this.cancellationToken.ThrowIfCancellationRequested();
            if (agtBatch.Count > 0)
            {
                lookupResults = await RichLookupAsync(targetLanguageCode, agtBatch);
                // A null result array is treated as no engine being available for the pair, which
                // stops the whole job.
                if (lookupResults == null)
                {
                    cancelJob = true;
                    problems.Add(new KeyValuePair<Guid, string>(documentGuid,
                        "No engine available for \"" + projectInfo.SourceLangCode + "\"-\"" + targetLanguageCode +
                        "\""));
                }
                else
                {
                    // Results are matched to bundles by position, so the array is expected to
                    // align with agtBatch.
                    CheckResults(agtBatch, lookupResults, documentGuid);
                }
            }
            else
            {
                // With nothing to translate, the setter still receives an empty batch and an empty
                // result array.
                lookupResults = Array.Empty<TranslationResult>();
            }

            // Returns before setting anything whenever a fatal error has been flagged, including
            // one flagged by an earlier batch.
            if (cancelJob)
                return;

            this.cancellationToken.ThrowIfCancellationRequested();

            if (lookupResults != null)
            {
                currentAgtDocumentTranslationSetter.SetTranslations(agtBatch, lookupResults);
            }
        }

        private async Task<TranslationResult[]> RichLookupAsync(
            string targetLanguageCode,
            IReadOnlyList<AGTTranslationBundle> translationBundles)
        {
            var langPair = new LanguagePair(projectInfo.SourceLangCode, targetLanguageCode);

            // The only option sent is the formality setting, as the enum member's name.
            var richLookupOptions = new MTRichLookupOptions(
                langPair,
                "MemoQAGT",
                new Dictionary<string, string>()
                {
                    ["Formality"] = agtParams.Formality.ToString()
                });

            // The job's token is passed, so cancellation can abort the request itself.
            TranslationResult[] lookupResults = await mTManager.RichLookupAsync(
                richLookupOptions,
                translationBundles,
                cancellationToken);

            return lookupResults;
        }

        private void CheckResults(List<AGTTranslationBundle> agtBatch, TranslationResult[] lookupResults, Guid documentGuid)
        {
            for (int i = 0; i < agtBatch.Count; i++)
            {
                // Only missing or empty translations are inspected; non-empty results pass
                // silently.
                if (lookupResults == null || lookupResults[i].Translation == null ||
                    lookupResults[i].Translation.IsEmpty)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    if (lookupResults[i].Exception != null)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // Any other exception type is wrapped in MtLookupException. Its message
                        // gets the inner exception's type name, or the exception's own type name
                        // when it has no inner exception.
                        if (
                            !(lookupResults[i].Exception is
                                Networking.Common.Exceptions.MtLookupException))
                        {
                            string innerExceptionName = lookupResults[i].Exception.InnerException is null ? lookupResults[i].Exception.GetType().FullName : lookupResults[i].Exception.InnerException.GetType().FullName;
                            string exceptionMessage = lookupResults[i].Exception.Message + " " + innerExceptionName;
                            lookupResults[i].Exception =
                                new Networking.Common.Exceptions.MtLookupException(exceptionMessage, innerExceptionName);
                        }

                        // The interpolations produce the literal texts "code 403", "code 401" and
                        // "code 402". These, "code 429" or an unsupported language pair count as
                        // errors that end the job.
                        if (!string.IsNullOrEmpty(lookupResults[i].Exception.Message) &&
                            (lookupResults[i].Exception.Message.Contains($"code {403}") ||
                             lookupResults[i].Exception.Message.Contains($"code {401}") ||
                             lookupResults[i].Exception.Message.Contains($"code {402}") ||
                             lookupResults[i].Exception.Message.Contains($"code 429")) ||
                            lookupResults[i].Exception.Message.Contains("Unsupported language pair",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            JobInfo.LogError(lookupResults[i].Exception.Message);
                            // Keeps the first fatal exception as the job's exception and does not
                            // overwrite it.
                            if (!JobInfo.HadException)
                            {
                                JobInfo.Exception = lookupResults[i].Exception;
                            }

                            problems.Add(new KeyValuePair<Guid, string>(documentGuid,
                                lookupResults[i].Exception.Message));

                            cancelJob = true;
                            // Stops checking the rest of the batch, and the empty-translation
                            // warning below is not logged for this item.
                            break;
                        }
                    }

                    // Rows are reported 1-based, so DocumentRowIndex 9 is logged as row 10.
                    JobInfo.LogWarningLocalized(ExceptionMessageSources.RentaZoRes,
                        "AGTJob.ServiceReturnedEmptyTranslation", agtBatch[i].DocumentRowIndex + 1);

                    string jsonMessage = JobInfo.GetLocalizedMessage(
                        ExceptionMessageSources.RentaZoRes,
                        "AGTJob.ServiceReturnedEmptyTranslation",
                        new object[] { agtBatch[i].DocumentRowIndex + 1 });

                    // Every empty result that is not fatal is both logged as a warning and
                    // recorded as a problem for the document.
                    problems.Add(new KeyValuePair<Guid, string>(documentGuid, jsonMessage));
                }
            }
        }
    }
}
