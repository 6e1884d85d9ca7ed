/*
 * Pre-translates the rows of each document in a scope by gathering translation memory, corpus,
 * embedded and machine-translation hits and writing the chosen target into each row. DoJob runs a
 * batched best-match pass first: preTranslateRow queues rows in segmentBatchContainer and
 * pretranslateBatch resolves them. It then runs at most one follow-up pass, either fragment
 * assembly or auto split/join, because the option test for the fragment pass requires
 * AutoSplitJoin to be off. The field document is set only by onDocumentProcessStarted and cleared
 * by onDocumentProcessEnd, so the row methods, which throw when it is null, rely on those calls
 * around each document's rows. Subclasses supply every lookup plus the QA, MT-support and init/end
 * hooks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Common.Job;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Translation;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;

namespace RentaZo.Project
{
    /// <typeparam name="TGuiContext">UI-Specific execution context. See IGuiContext.</typeparam>
    public abstract class PreTranslateJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
    where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Outcome per document keyed by its Guid. Entries are added in onDocumentProcessStarted.
        /// DoJob sets their status to ErrorTimeout, and onDocumentProcessEnd sets it to Success in
        /// the last pass. The getter returns the field itself, so callers see later changes.
        /// </summary>
        public SortedList<Guid, PreTranslateDocResult> DocResults
        {
            get
            {
                return docResults;
            }
        }

        /// <summary>
        /// Per-document time limit in seconds, enforced by checkTimeout; zero turns the check off.
        /// </summary>
        protected int TimeoutSec
        {
            get { return timeoutSec; }
            set { timeoutSec = value; }
        }

        /// <summary>
        /// The batch container's capacity comes from the application batch size and decides how
        /// many queued rows preTranslateRow collects before it calls pretranslateBatch.
        /// </summary>
        protected PreTranslateJobBase(IProjectInfo project)
        {
            this.project = project;
            docResults = new SortedList<Guid, PreTranslateDocResult>();
            pretransOptions = new PreTranslateOptions();

            corpusLookupSettings = new CorpusLookupSettings();
            segmentBatchContainer = new ObjectBatchContainer<BatchLookupBestItem>(Common.Application.AppConfigData.BatchSize);

            jobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.PreTranslation");
        }

        /// <summary>
        /// Used as the author of the minor version snapshot that DoJob sets up before a follow-up
        /// pass.
        /// </summary>
        protected abstract string getCurrentUsername();

        protected int timeoutSec;
        /// <summary>
        /// Reset by every onDocumentProcessStarted call, so the timeout counts from the start of
        /// the current document and not from the start of the job.
        /// </summary>
        protected System.DateTime timeAtStartOfPretransCurrentDocument;

        /// <summary>
        /// Backing list for DocResults; a document's entry must exist before DoJob or
        /// onDocumentProcessEnd index it by Guid, or the indexer throws.
        /// </summary>
        protected SortedList<Guid, PreTranslateDocResult> docResults;

        protected PreTranslateOptions pretransOptions;

        /// <summary>
        /// Created lazily in onDocumentProcessStarted, only when fragment assembly settings exist
        /// and a target language code is passed; otherwise it stays null.
        /// </summary>
        protected NumberRecognizer numberRecognizer;

        /// <summary>
        /// Document whose rows are being processed; null outside an
        /// onDocumentProcessStarted/onDocumentProcessEnd pair.
        /// </summary>
        protected IDocumentAccessor document;

        protected Scope scope;
        /// <summary>
        /// Shared by every corpus lookup in all passes; pretranslateBatch overwrites its source and
        /// target language codes before each batch lookup.
        /// </summary>
        protected CorpusLookupSettings corpusLookupSettings;
        /// <summary>
        /// When true, pretranslateBatch skips its MT error warning; nothing shown here sets it.
        /// </summary>
        protected bool MTErrorOccured;

        /// <summary>
        /// Holds the queued lookup items (Objects) and, at the same positions, their row indexes
        /// (Indices); pretranslateBatch empties it in its finally block whatever the outcome.
        /// </summary>
        protected ObjectBatchContainer<BatchLookupBestItem> segmentBatchContainer;

        /// <summary>
        /// Yields the scope items whose RowIndex drives every pass. DoJob disposes it when the
        /// passes end and rewinds it with Restart between passes. The auto split/join pass removes
        /// or inserts items when it joins or splits rows.
        /// </summary>
        protected IScopeManager scopeManager;

        /// <summary>
        /// Runs once before any pass starts.
        /// </summary>
        protected abstract void initPretranslate();
        /// <summary>
        /// Called in the finally of the first pass and again in DoJob's outer finally, so it can
        /// run more than once per job.
        /// </summary>
        protected abstract void endPretranslate();
        /// <summary>
        /// Called only after the batch pass writes a translation memory or corpus best hit into a
        /// row; MT and fragment results do not trigger it.
        /// </summary>
        protected abstract void runQAOnRow(int segmentIndexInDocument);
        /// <summary>
        /// Gives the threshold a single hit must reach under GoodMatch acceptance, starting from
        /// the configured default rate.
        /// </summary>
        protected abstract int getGoodMatchRate(int defaultGoodMatchRate, IFuzzyHit hit);

        /// <summary>
        /// Passes share the scope manager and isLastIteration. Whichever pass is marked last lets
        /// onDocumentProcessEnd turn Unknown document results into Success.
        /// </summary>
        public override void DoJob()
        {
            initPretranslate();
            try
            {
                // The using block disposes the scope manager on every exit, including the early
                // return on cancellation.
                using (scopeManager)
                {
                    // Sequential pretranslate all rows.
                    // After the first pass (of no-split-join pretrans or frag. assembly),
                    // later passes may fulfill the requirements for previously unsolvable segments.
                    var moreThanOnePass = (pretransOptions.FragmentAssemblySettings != null)
                        && !pretransOptions.AutoSplitJoin
                        && (pretransOptions.Acceptance != PreTranslateAcceptance.ExactMatch && pretransOptions.Acceptance != PreTranslateAcceptance.ExactMatchWithContext || !pretransOptions.OnlyUnambiguousMatches);
                    // In moreThanOnePass, && binds tighter than ||, so the last clause reads
                    // "acceptance is neither exact kind, or unambiguous-only is off". With two
                    // passes each document is counted twice; for example, 5 documents with
                    // fragment assembly enabled give a maximum global progress of 10.
                    jobInfo.MaxGlobalProgress = (moreThanOnePass

                   || pretransOptions.AutoSplitJoin
                    ? scopeManager.NumberOfDocuments * 2 : scopeManager.NumberOfDocuments);

                    // When no follow-up pass will run, isLastIteration is set before this loop so
                    // this pass finalises document results; otherwise the phase is logged instead.
                    try
                    {
                        // first pass
                        if (!moreThanOnePass && !pretransOptions.AutoSplitJoin)
                            isLastIteration = true;
                        else
                            jobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Project.PreTranslation.PreTransPhase"));
                        foreach (var scopeItem in scopeManager)
                        {
                            // After a timeout, the rest of that document's rows are still
                            // enumerated but skipped until onDocumentProcessEnd resets the flag.
                            if (!moveToNextDoc)
                            {
                                try
                                {
                                    // The timeout can surface here because preTranslateRow may
                                    // trigger pretranslateBatch, which calls checkTimeout.
                                    preTranslateRow(scopeItem.RowIndex);
                                }
                                catch (PretranslateTimeoutException pte)
                                {
                                    Bridarix.Utils.Log.WriteWarning("Pretrans timeout: " + pte.DocGuid);
                                    // The exception carries the current document's Guid, so the
                                    // entry added by onDocumentProcessStarted is the one marked.
                                    docResults[pte.DocGuid].DocStatus = PreTranslateDocResultStatus.ErrorTimeout;
                                    moveToNextDoc = true;
                                }

                                // Returning ends the job immediately; the finally blocks still
                                // call endPretranslate and dispose the scope manager, and no
                                // follow-up pass runs.
                                if (jobInfo.IsCancelled)
                                    return;

                            }
                        }
                    }
                    finally
                    {
                        // Runs even when the first pass throws or returns on cancellation.
                        endPretranslate();
                    }

                    // second pass
                    if (moreThanOnePass)
                    {
                        // Rewinds the enumeration so the fragment pass revisits the same rows,
                        // which now carry the first-pass targets and states.
                        scopeManager.Restart();

                        // This pass only runs with AutoSplitJoin off, so it is always the last
                        // iteration.
                        if (!pretransOptions.AutoSplitJoin)
                            isLastIteration = true;

                        jobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Project.PreTranslation.FragmentPhase"));

                        if (isLastIteration && pretransOptions.CreateSnapShotAfterPretranslate)
                        {
                            // The snapshot parameters record the acceptance mode, the
                            // unambiguous-only flag and whether MT was used, together with the
                            // configured note.
                            MinorVersionCreateParams v = new MinorVersionCreateParams(MinorCreationReason.TranslateSave, this.getCurrentUsername(), MinorVersionDetailsHelper.Pretranslate(pretransOptions.Acceptance, pretransOptions.OnlyUnambiguousMatches, pretransOptions.UseMT));
                            v.Comment = pretransOptions.NoteToSnapShotAfterPretranslate;
                            // Versioning is initialised before the loop so it is in place before
                            // any row of this pass is changed.
                            scopeManager.InitScopeVersioning(false, true, null, v);
                        }

                        foreach (var scopeItem in scopeManager)
                        {
                            try
                            {
                                // Unlike the first pass, where only batches check the clock, this
                                // pass checks the timeout after every row.
                                preTranslateRowUsingFragments(scopeItem.RowIndex);
                                checkTimeout();
                            }
                            catch (PretranslateTimeoutException pte)
                            {
                                // The timeout is recorded in the document's result so
                                // onDocumentProcessEnd will not overwrite it with Success.
                                docResults[pte.DocGuid].DocStatus = PreTranslateDocResultStatus.ErrorTimeout;
                                moveToNextDoc = true;
                            }

                            // Break rather than return, so the unversioned-documents warning below
                            // is still checked.
                            if (jobInfo.IsCancelled)
                                break;
                        }
                    }

                    // third pass
                    if (pretransOptions.AutoSplitJoin)
                    {
                        // Rewinds the scope so the split/join pass starts again from the first
                        // row.
                        scopeManager.Restart();

                        // third iteration gets finished in any case
                        isLastIteration = true;

                        jobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Project.PreTranslation.AutoSplitJoinPhase"));

                        // Same snapshot set-up as the fragment pass, here applied before the
                        // split/join edits.
                        if (pretransOptions.CreateSnapShotAfterPretranslate)
                        {
                            MinorVersionCreateParams v = new MinorVersionCreateParams(MinorCreationReason.TranslateSave, this.getCurrentUsername(), MinorVersionDetailsHelper.Pretranslate(pretransOptions.Acceptance, pretransOptions.OnlyUnambiguousMatches, pretransOptions.UseMT));
                            v.Comment = pretransOptions.NoteToSnapShotAfterPretranslate;
                            scopeManager.InitScopeVersioning(false, true, null, v);
                        }
                        foreach (var scopeItem in scopeManager)
                        {
                            try
                            {
                                // This pass may join or split rows and edit the scope manager's
                                // items while it is being enumerated.
                                preTranslateRowUsingAutoSplitJoin(scopeItem.RowIndex);
                                checkTimeout();
                            }
                            catch (PretranslateTimeoutException pte)
                            {
                                // Records the timeout the same way as the fragment pass.
                                docResults[pte.DocGuid].DocStatus = PreTranslateDocResultStatus.ErrorTimeout;
                                moveToNextDoc = true;
                            }

                            if (jobInfo.IsCancelled)
                                break;
                        }
                    }

                    // Checked after all passes; versioning is only initialised when a follow-up
                    // pass runs with the snapshot option on.
                    if (!scopeManager.AllVersionsCreated)
                        jobInfo.LogWarningLocalized(default(ExceptionMessageSources), "Versioning.Pretranslate.UnversionDocsInScope.Text");
                }
            }
            finally
            {
                endPretranslate();
            }
        }

        /// <summary>
        /// Builds one jagged table indexed [source, item]: translation memory result rows first,
        /// corpus result rows next, and one last row of embedded fuzzy hits read from the document.
        /// For example, 2 translation memory sources, 1 corpus source and 3 items give a 4 by 3
        /// table whose row 3 holds embedded hits. documentRowIndexes must list the document row of
        /// each lookup item in the same order.
        /// </summary>
        protected IFuzzyHit[,][] getTMCorpusBatchLookupBestHits(BatchLookupBestItem[] lookupItems, int matchThreshold, LanguagePair languagePair, CorpusLookupSettings options, int[] documentRowIndexes)
        {
            var tmResults = this.doTMBatchLookupBest(lookupItems, matchThreshold, languagePair);
            // The corpus lookup takes parallel arrays projected from the batch items: source,
            // preceding source, following source and context id.
            var crResults = this.doCorpusBatchLookupBest(
                lookupItems.Select<BatchLookupBestItem, RentaZo.CoreStructures.Segment>(x => x.Segment).ToArray(),
                lookupItems.Select<BatchLookupBestItem, RentaZo.CoreStructures.Segment>(x => x.PrecedingSegment).ToArray(),
                lookupItems.Select<BatchLookupBestItem, RentaZo.CoreStructures.Segment>(x => x.FollowingSegment).ToArray(),
                lookupItems.Select<BatchLookupBestItem, string>(x => x.ContextId).ToArray(),
                options
            );
            // The extra row holds the embedded hits; cells the source lookups return as null stay
            // null and are treated specially by the ambiguity and MT checks.
            IFuzzyHit[,][] result = new IFuzzyHit[tmResults.GetLength(0) + crResults.GetLength(0) + /* embedded TM row */ 1, lookupItems.Length][];
            for (int ti = 0; ti < tmResults.GetLength(0); ti++)
            {
                for (int seg = 0; seg < tmResults.GetLength(1); seg++)
                {
                    result[ti, seg] = tmResults[ti, seg];
                }
            }

            for (int ci = 0; ci < crResults.GetLength(0); ci++)
            {
                for (int seg = 0; seg < crResults.GetLength(1); seg++)
                {
                    // Corpus rows are shifted down by the number of translation memory rows so
                    // both sources fit in the same first dimension.
                    result[ci + tmResults.GetLength(0), seg] = crResults[ci, seg];
                }
            }

            for (int seg = 0; seg < lookupItems.Length; seg++)
            {
                // Each item's embedded hits are read from its own document row through
                // documentRowIndexes.
                result[result.GetLength(0) - 1, seg] = document.GetEmbeddedFuzzyHits(documentRowIndexes[seg]).ToArray();
            }

            return result;
        }

        /// <summary>
        /// Queues a single row for batch lookup, or skips it, according to its lock, read-only flag
        /// and translation state. States 0 and 1000 below match rate 102 are queued, and 2000 is
        /// queued only when its final target text is empty. States 3000, 3200 and 5000, and any
        /// other value, are left alone. Queued rows left over when a document ends are flushed by
        /// onDocumentProcessEnd.
        /// </summary>
        private void preTranslateRow(int i)
        {
            if (document == null)
                throw new InvalidOperationException();

            // Progress is counted before the skip checks, so every row of the document advances
            // it, up to the segment count set in onDocumentProcessStarted.
            jobInfo.CurrentProgress++;

            if (document[i].Decoration.Locked)
                return;

            if (!document.IsReadonly(i))
            {
                var state = document[i].Decoration.TranslationState;

                switch (state)
                {
                    case 3000:
                    case 3200:
                    case 5000:
                        break;
                    case 1000:
                        if (document[i].Decoration.MatchRate >= 102)
                            break; // don't do anything for InContext rows
                        goto case 0;
                    case 0:
                        // The row index is stored beside the lookup item, so pretranslateBatch can
                        // map each result back to its row.
                        segmentBatchContainer.Add(new BatchLookupBestItem(document[i].Source, document.GetPrecedingSource(i), document.GetFollowingSource(i), document[i].Meta.ContextId), i);
                        // A full container is resolved at once, so at most one batch size of rows
                        // waits at a time.
                        if (segmentBatchContainer.IsFull())
                            pretranslateBatch();
                        break;
                    case 2000:
                        if (document[i].Target.FinalView.IsEmptyText)
                            goto case 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves the queued rows in one batch lookup. Each row then gets either the best
        /// translation memory or corpus hit that meets the acceptance mode, or a place in an MT
        /// request. MT results, or embedded MT hits that take precedence over them, are written
        /// after the loop. The finally block always empties the container, so on a timeout or
        /// cancellation the queued rows are dropped.
        /// </summary>
        private void pretranslateBatch()
        {
            try
            {
                // A timeout thrown here propagates to DoJob after the finally block clears the
                // batch.
                checkTimeout();
                if (jobInfo.IsCancelled)
                    return;

                var lookupItems = segmentBatchContainer.Objects;

                LanguagePair lp = null;
                // Source language comes from the project and target language from the current
                // document, so a batch never mixes documents.
                lp = new LanguagePair(this.project.SourceLangCode, document.DocumentInfo.TargetLangCode);
                corpusLookupSettings.SrcLangCode = lp.Source.LangCode;
                corpusLookupSettings.TrgLangCode = lp.Target.LangCode;
                // The batch container's Indices line up with the item order, which
                // getTMCorpusBatchLookupBestHits needs to read embedded hits from the right rows.
                IFuzzyHit[,][] hits = this.getTMCorpusBatchLookupBestHits(lookupItems, pretransOptions.MatchThreshold, lp, corpusLookupSettings, segmentBatchContainer.Indices);
                if (jobInfo.IsCancelled)
                    return;

                checkTimeout();

                // These five lists are always appended together, so position k in each refers to
                // the same MT row; the MT result loop relies on that alignment.
                List<int> rowsUsingMT = new List<int>();
                List<RentaZo.CoreStructures.Segment> sourcesUsingMT = new List<RentaZo.CoreStructures.Segment>();
                List<RentaZo.CoreStructures.Segment> sourcesUsingMT_TM = new List<RentaZo.CoreStructures.Segment>();
                List<RentaZo.CoreStructures.Segment> targetsUsingMT_TM = new List<RentaZo.CoreStructures.Segment>();
                List<EmbeddedMTHit> embeddedMTHits = new List<EmbeddedMTHit>();
                // MT is used only when the option is on and the subclass reports support for this
                // language pair.
                bool useMT = pretransOptions.UseMT && isLangSupportedByMT(lp);

                for (int seg = 0; seg < hits.GetLength(1); seg++)
                {
                    int segmentIndexInDocument = segmentBatchContainer.Indices[seg];

                    // A null cell in any source makes a row count as ambiguous, because the table
                    // overload of hasOnlyUnambiguous100_101Matches returns false for it.
                    bool isAmbiguous = !hasOnlyUnambiguous100_101Matches(hits, seg);
                    // TMs can take precedence over organic MT, so at this point we always have to check TM/corpus
                    if (pretransOptions.OnlyUnambiguousMatches)
                    {
                        // In unambiguous-only mode with an exact kind of acceptance, an ambiguous
                        // row skips translation memory and corpus selection entirely; it goes to
                        // MT with no TM pair, or stays untouched when MT is off.
                        if (pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch || pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext)
                            if (isAmbiguous)
                            {
                                if (useMT)
                                {
                                    rowsUsingMT.Add(segmentIndexInDocument);
                                    sourcesUsingMT.Add(document[segmentIndexInDocument].Source);
                                    sourcesUsingMT_TM.Add(null);
                                    targetsUsingMT_TM.Add(null);
                                    // Only the first embedded MT hit is kept, or null when the row
                                    // has none.
                                    embeddedMTHits.Add(document.GetEmbeddedMTHits(segmentIndexInDocument).FirstOrDefault());
                                }
                                continue;
                            }
                    }
                    IFuzzyHit bestHit = null;
                    // With AutoSplitJoin on, every acceptance except ExactMatchWithContext is
                    // narrowed to exact hits here, which leaves fuzzier rows in an untranslated
                    // state for the split/join pass. For example, under GoodMatch with rate 80, a
                    // 90 hit is not used in this pass.
                    if (pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch || (pretransOptions.AutoSplitJoin && pretransOptions.Acceptance != PreTranslateAcceptance.ExactMatchWithContext))
                        bestHit = getBestTMCorpusHit(hits, seg, PreTranslateBestTMCorpusHitOption.Exact, 0);
                    else if (pretransOptions.Acceptance == PreTranslateAcceptance.AnyMatch)
                        bestHit = getBestTMCorpusHit(hits, seg, PreTranslateBestTMCorpusHitOption.Any, 0);
                    else if (pretransOptions.Acceptance == PreTranslateAcceptance.GoodMatch)
                        bestHit = getBestTMCorpusHit(hits, seg, PreTranslateBestTMCorpusHitOption.GoodMatch, pretransOptions.GoodMatchRate);
                    else if (pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext)
                        bestHit = getBestTMCorpusHit(hits, seg, PreTranslateBestTMCorpusHitOption.ExactMatchWithContext, 0);

                    // always run MT for segments not fulfilling the TM/corpus acceptance settings
                    if (useMT && bestHit == null)
                    {
                        // Picks the highest-rate hit over all sources as the TM pair passed to MT,
                        // with ties keeping the first. A null cell in any source discards the pair
                        // and sends MT the row alone.
                        IFuzzyHit bestForMT = null;
                        for (int i = 0; i < hits.GetLength(0); ++i)
                        {
                            var cellArr = hits[i, seg];
                            if (cellArr == null)
                            {
                                bestForMT = null;
                                break;
                            }
                            foreach (IFuzzyHit hit in cellArr)
                            {
                                if (bestForMT == null || bestForMT.MatchRate < hit.MatchRate)
                                    bestForMT = hit;
                            }
                        }

                        rowsUsingMT.Add(segmentIndexInDocument);
                        sourcesUsingMT.Add(document[segmentIndexInDocument].Source);
                        if (bestForMT == null)
                        {
                            sourcesUsingMT_TM.Add(null);
                            targetsUsingMT_TM.Add(null);
                        }
                        else
                        {
                            sourcesUsingMT_TM.Add(bestForMT.SourceSegment);
                            targetsUsingMT_TM.Add(bestForMT.TargetSegment);
                        }
                        embeddedMTHits.Add(document.GetEmbeddedMTHits(segmentIndexInDocument).FirstOrDefault());
                    }

                    if (bestHit != null)
                    {
                        // A hit replaces an existing target only when that target is empty or the
                        // hit rate is at least the row's current match rate; for example, a row at
                        // 95 is not overwritten by a 90 hit.
                        if (document[segmentIndexInDocument].Target.IsEmpty || bestHit.MatchRate >= document[segmentIndexInDocument].Decoration.MatchRate)
                        {
                            document.SetTarget(segmentIndexInDocument, bestHit.TargetSegment);
                            // The inserted match records whether the row's 100 or 101 hits were
                            // ambiguous, which setFinalTranslationState can use to withhold
                            // confirmation.
                            setFinalTranslationState(segmentIndexInDocument, InsertedMatchHelper.CreateInsertedMatch(bestHit, isAmbiguous));
                            runQAOnRow(segmentIndexInDocument);
                        }
                    }
                }

                if (useMT)
                {
                    MachineTranslatableHit[] mtHits = null;
                    bool errorOccurred = false;
                    try
                    {
                        // The request is sent whenever MT is enabled, even if no row was queued
                        // for it; the result is expected to be parallel to sourcesUsingMT.
                        mtHits = this.doMTLookup(sourcesUsingMT.ToArray(), sourcesUsingMT_TM.ToArray(), targetsUsingMT_TM.ToArray());
                    }
                    catch (MTException mtex)
                    {
                        errorOccurred = true;
                        // Only these two MT failure messages are rethrown; they are not timeout
                        // exceptions, so they leave DoJob after its finally blocks. Any other
                        // failure only flags the error.
                        if (mtex.Message == "Google MT timeout" || mtex.Message == "Google MT blocking: empty result")
                            throw;
                    }
                    catch (Exception)
                    {
                        errorOccurred = true;
                    }

                    // A null result array or any null element counts as an MT error and logs a
                    // warning, unless MTErrorOccured is set.
                    if (!MTErrorOccured)
                    {
                        if (!errorOccurred)
                        {
                            if (mtHits == null)
                                errorOccurred = true;
                            else
                                foreach (MachineTranslatableHit hit in mtHits)
                                {
                                    if (hit == null)
                                    {
                                        errorOccurred = true;
                                        break;
                                    }
                                }
                        }
                        if (errorOccurred)
                            jobInfo.LogWarningLocalized(default(ExceptionMessageSources), "Project.PreTranslationController.PreTranslateController.MTError");
                    }

                    // Without a result array nothing is written; individual null results are
                    // skipped row by row.
                    if (mtHits != null)
                    {
                        for (int i = 0; i < rowsUsingMT.Count; ++i)
                        {
                            int segmentIndexInDocument = rowsUsingMT[i];

                            // An embedded MT hit wins over the service result for the same row;
                            // both are written with state 6000, left unconfirmed.
                            if (embeddedMTHits[i] != null)
                            {
                                document.SetTarget(segmentIndexInDocument, embeddedMTHits[i].GetText2);
                                document.SetTranslationStateNotConfirmed(segmentIndexInDocument, 6000);
                                document.SetInsertedMatch(segmentIndexInDocument, InsertedMatchHelper.CreateInsertedMatch(embeddedMTHits[i]));
                            }
                            else if (mtHits[i] != null)
                            {
                                var mth = mtHits[i];
                                // An empty MT result is written only when the source itself has
                                // empty final text, so a non-empty source never gets a blank
                                // target from MT.
                                if (sourcesUsingMT[i].FinalView.IsEmptyText || !mth.GetText2.IsEmpty)
                                {
                                    document.SetTarget(segmentIndexInDocument, mth.GetText2);

                                    document.SetTranslationStateNotConfirmed(segmentIndexInDocument, 6000);

                                    document.SetInsertedMatch(segmentIndexInDocument, InsertedMatchHelper.CreateInsertedMatch(mth));

                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                segmentBatchContainer.Clear();
            }
        }

        /// <summary>
        /// Decides between leaving a pre-translated row at state 1000, unconfirmed, and confirming
        /// it for the user's role, then records the inserted match. Full confirms hits of 100 or
        /// more and InContext only hits above 100. Unambiguous-only cancels confirmation for
        /// matches with multiple exact hits. Locking is applied only to confirmed rows.
        /// </summary>
        private void setFinalTranslationState(int segmentIndexInDocument, InsertedMatch match)
        {
            bool confirm = false;

            if (pretransOptions.ConfirmLockPretranslated != StateToConfirmAndLock.None)
            {
                if (pretransOptions.ConfirmLockPretranslated == StateToConfirmAndLock.Full && match.MatchRate >= 100)
                    confirm = true;
                if (pretransOptions.ConfirmLockPretranslated == StateToConfirmAndLock.InContext && match.MatchRate > 100)
                    confirm = true;
                if (pretransOptions.ConfirmLockUnambiguousMatchesOnly)
                    if (match.MultipleExactMatches)
                        confirm = false;
            }

            // With AsIs, the state is set to 1000 even when confirmation was chosen; the confirm
            // block then only applies the lock, because neither the Proofread nor the Confirmed
            // branch matches.
            if (!confirm || pretransOptions.FinalTranslationState == ExpectedFinalTranslationState.AsIs)
                document.SetTranslationStateNotConfirmed(segmentIndexInDocument, 1000);

            document.SetInsertedMatch(segmentIndexInDocument, match);

            if (confirm)
            {
                // confirm as needed
                ushort role = document.UserRoleForConfirmation(segmentIndexInDocument);
                if (pretransOptions.FinalTranslationState == ExpectedFinalTranslationState.Proofread)
                {
                    // Only these three role values may receive the Proofread state; any other role
                    // is confirmed instead and a warning is logged.
                    if (role == 127 || role == 4 || role == 3000)
                        document.SetTranslationStateConfirmed(segmentIndexInDocument, role, "", false, false, TranslationStates.Proofread);
                    else
                    {
                        if (!confirmedInsteadOfProofreadWarnignShowed)
                        {
                            jobInfo.LogWarningLocalized(default(ExceptionMessageSources), "Project.PreTranslationController.PreTranslateController.ProofreadStatusNotPossible");
                            // The flag is never reset here, so the warning appears once per job
                            // instance, however many rows fall back.
                            confirmedInsteadOfProofreadWarnignShowed = true;
                        }
                        document.SetTranslationStateConfirmed(segmentIndexInDocument, role, "", false, false);
                    }
                }
                else if (pretransOptions.FinalTranslationState == ExpectedFinalTranslationState.Confirmed)
                    document.SetTranslationStateConfirmed(segmentIndexInDocument, role, "", false, false);
                if (pretransOptions.LockPretranslated)
                    document.SetLocked(segmentIndexInDocument, true);
            }
        }

        /// <summary>
        /// Ranks hits for getBestTMCorpusHit. A null hit never wins, nor does a hit below the
        /// threshold. Any qualifying hit beats no hit, a higher rate wins, and on equal rates the
        /// later LastModified wins. For example, with threshold 100, a 100 hit modified later
        /// replaces an earlier 100 hit, and a 99 hit is never taken.
        /// </summary>
        private static bool isBetter(IFuzzyHit bestHit, IFuzzyHit nextHit, int matchThreshold)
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
        /// Scans every source row of the table, embedded row included, and skips null cells.
        /// Thresholds are 0 for Any, 100 for Exact, 101 for ExactMatchWithContext, and for
        /// GoodMatch whatever getGoodMatchRate returns for each hit. Because the thresholds are
        /// minimums, Exact also accepts 101 hits. Returns null when nothing qualifies, when the
        /// table is null, or for any other option.
        /// </summary>
        private IFuzzyHit getBestTMCorpusHit(IFuzzyHit[,][] hits, int segmentIndex, PreTranslateBestTMCorpusHitOption option, int defaultGoodMatchRate)
        {
            if (hits == null)
                return null;

            IFuzzyHit best = null;
            IFuzzyHit nextHit = null;
            IFuzzyHit[] tempHits = null;

            if (option == PreTranslateBestTMCorpusHitOption.Any)
            {
                for (int lookupType = 0; lookupType < hits.GetLength(0); ++lookupType)
                {
                    tempHits = hits[lookupType, segmentIndex];
                    if (tempHits == null)
                        continue;
                    for (int tempItemIndex = 0; tempItemIndex < tempHits.Length; ++tempItemIndex)
                    {
                        nextHit = tempHits[tempItemIndex];
                        if (isBetter(best, nextHit, 0))
                            best = nextHit;
                    }
                }
            }
            else if (option == PreTranslateBestTMCorpusHitOption.Exact)
            {
                for (int lookupType = 0; lookupType < hits.GetLength(0); ++lookupType)
                {
                    tempHits = hits[lookupType, segmentIndex];
                    if (tempHits == null)
                        continue;
                    for (int tempItemIndex = 0; tempItemIndex < tempHits.Length; ++tempItemIndex)
                    {
                        nextHit = tempHits[tempItemIndex];
                        if (isBetter(best, nextHit, 100))
                            best = nextHit;
                    }
                }
            }
            else if (option == PreTranslateBestTMCorpusHitOption.ExactMatchWithContext)
            {
                // ExactMatchWithContext match = 101
                for (int lookupType = 0; lookupType < hits.GetLength(0); ++lookupType)
                {
                    tempHits = hits[lookupType, segmentIndex];
                    if (tempHits == null)
                        continue;
                    for (int tempItemIndex = 0; tempItemIndex < tempHits.Length; ++tempItemIndex)
                    {
                        nextHit = tempHits[tempItemIndex];
                        if (isBetter(best, nextHit, 101))
                            best = nextHit;
                    }
                }
            }
            else if (option == PreTranslateBestTMCorpusHitOption.GoodMatch)
            {
                for (int lookupType = 0; lookupType < hits.GetLength(0); ++lookupType)
                {
                    tempHits = hits[lookupType, segmentIndex];
                    if (tempHits == null)
                        continue;
                    for (int tempItemIndex = 0; tempItemIndex < tempHits.Length; ++tempItemIndex)
                    {
                        nextHit = tempHits[tempItemIndex];
                        // The GoodMatch threshold can differ per hit, so it is recomputed for
                        // every element before ranking.
                        int matchThreshold = getGoodMatchRate(defaultGoodMatchRate, nextHit);
                        if (isBetter(best, nextHit, matchThreshold))
                            best = nextHit;
                    }
                }
            }

            return best;
        }

        /// <summary>
        /// Used by the follow-up passes. Only writable rows in state 0, or in state 2000 with an
        /// empty target, qualify, so rows the first pass filled, which setFinalTranslationState
        /// leaves at 1000 or confirmed, are skipped.
        /// </summary>
        private bool canRowBePretranslated(int i)
        {
            if (document.IsReadonly(i))
                return false;
            var state = document[i].Decoration.TranslationState;
            return state == 0 || (state == 2000 && document[i].Target.IsEmpty);
        }

        /// <summary>
        /// Builds a target from fragments for a row the earlier pass left untranslated and writes
        /// it only when the assembled coverage meets the configured coverage type. Translation
        /// memory and corpus lookups return all hits, but only fragment hits are handed to the
        /// assembler. The other hit kinds are passed as separate lists.
        /// </summary>
        private void preTranslateRowUsingFragments(int i)
        {
            jobInfo.CurrentProgress++;

            if (document == null)
                throw new InvalidOperationException();

            if (!canRowBePretranslated(i))
                return;


            RentaZo.CoreStructures.Segment src = document[i].Source;
            var contextID = document[i].Meta.ContextId;
            RentaZo.CoreStructures.Segment precedingseg = document.GetPrecedingSource(i);
            RentaZo.CoreStructures.Segment followingseg = document.GetFollowingSource(i);

            FragAssSettings settings = pretransOptions.FragmentAssemblySettings;

            // do the lookups, gather the resulting fragments
            List<TMHit> tmHits = null;
            List<CorpusHit> crHits = null;
            List<VeldeViklatableHit> atHits = null;
            List<TBHit> tbHits = null;
            List<NonTranslatableHit> ntHits = null;
            List<NumberHit> nuHits = null;
            List<RentaZo.CoreStructures.IFuzzyHit> resultHitList = new List<RentaZo.CoreStructures.IFuzzyHit>();
            int hitCount = 0;

            if (settings.IncludeFrag)
            {
                tmHits = this.doTMLookup(src, contextID, precedingseg, followingseg, false /*not best only*/).ToList();
                hitCount += tmHits.Count;
            }
            // At this point hitCount holds only the translation memory count, so this also avoids
            // touching tmHits when IncludeFrag is off and it is still null.
            if (hitCount > 0)
                resultHitList.AddRange(tmHits.Where(h => h.FragmentHit).Cast<RentaZo.CoreStructures.IFuzzyHit>());

            if (settings.IncludeFrag)
            {
                crHits = this.doCorpusLookup(src, precedingseg, followingseg, contextID, corpusLookupSettings).ToList();
                // All corpus hits count toward hitCount, although only the fragment hits are kept.
                hitCount += crHits.Count;
                if (crHits.Count != 0 && crHits.Count > 0)
                resultHitList.AddRange(crHits.Where(h => h.FragmentHit).Cast<RentaZo.CoreStructures.IFuzzyHit>());
            }
            // The lookup takes the whole row rather than just its source.
            if (settings.IncludeAT)
            {
                // NoPreTranslation not applicable for VeldeViklation
                atHits = this.doVeldeViklationLookup(document[i]);
                hitCount += atHits.Count;
            }
            if (settings.IncludeTB)
            {
                tbHits = this.doTBLookup(src).ToList();
                hitCount += tbHits.Count;
            }
            if (settings.IncludeNT)
            {
                ntHits = this.doNonTranslatableLookup(document[i]).ToList();
                hitCount += ntHits.Count;
            }
            if (settings.IncludeNum)
            {
                nuHits = this.doNumberLookup(document[i].Source).ToList();
                hitCount += nuHits.Count;
            }

            // hitCount includes non-fragment translation memory and corpus hits, so the assembler
            // can still be called with an empty fragment list.
            if (hitCount == 0) // empty target, no hits: nothing to do
                return;

            double coverage = 0;
            MatchCoverageType actualMatchCoverageType;
            List<UnitedHit> usedHitList = new List<UnitedHit>();
            // Returns the assembled segment and, through out parameters, the used hits, the
            // coverage as a fraction and the coverage type actually reached.
            RentaZo.CoreStructures.Segment result = FragmentAssembler.Instance.AssembleSegmentFromFragments(src, atHits, resultHitList, tbHits, nuHits, ntHits, settings, project.SourceLangCode, document.DocumentInfo.TargetLangCode, out usedHitList, out coverage, out actualMatchCoverageType);

            // check coverage
            bool overrodeState = true;
            // Compares the enum values numerically: the result is kept only when the reached
            // type's value is not greater than the configured one.
            if ((int)settings.CoverageType < (int)actualMatchCoverageType)
                overrodeState = false;
            if (settings.CoverageType == MatchCoverageType.Minimal)
            {
                // For Minimal coverage the fraction must also reach MinCoverage percent; for
                // example, MinCoverage 60 rejects a coverage of 0.55.
                if (actualMatchCoverageType == MatchCoverageType.Minimal)
                    if (coverage < ((double)settings.MinCoverage / 100))
                        overrodeState = false;
            }
            if (overrodeState)
            {
                document.SetTarget(i, result);
                // never confirm internal hits
                document.SetTranslationStateNotConfirmed(i, 4000);
                // pretranslation doesn't store any data about the fragment assembly
                document.SetInsertedMatch(i, null);
            }
        }

        /// <summary>
        /// Concatenates translation memory hits and then corpus hits, keeping their order; both
        /// arrays must be non-null, since foreach over null throws.
        /// </summary>
        private IFuzzyHit[] getTMCorpusHitArray(TMHit[] tmHits, CorpusHit[] corpusHits)
        {
            List<IFuzzyHit> hitList = new List<IFuzzyHit>();
            foreach (TMHit hit in tmHits)
            {
                hitList.Add(hit);
            }
            foreach (CorpusHit hit in corpusHits)
            {
                hitList.Add(hit);
            }
            return hitList.ToArray();
        }

        /// <summary>
        /// Tries to raise a row's match by joining it with the next one or two rows, or by
        /// splitting it after its best leading fragment, and then writes the accepted hit. Only
        /// GoodMatch, ExactMatch and ExactMatchWithContext can pass the acceptance tests here, so
        /// AnyMatch writes nothing in this pass. For example, with single best 70, two-row 85,
        /// MinMatchImprovement 10 and up to 3 joins, 85 reaches 80 and is below 100, so three rows
        /// are tried. A three-row 95 under GoodMatch 90 then joins all three.
        /// </summary>
        private void preTranslateRowUsingAutoSplitJoin(int i)
        {
            jobInfo.CurrentProgress++;

            if (document == null)
                throw new InvalidOperationException();

            // Validates the row index before any lookup, since joins and splits below address i +
            // 1 and i + 2.
            if (i < 0 || i >= document.RowCount)
                throw new ArgumentOutOfRangeException("i", i, "preTranslateRow");

            // Joining and splitting change row positions, so a filtered or sorted view is refused.
            if (document.IsFilteredSorted)
                throw new InvalidOperationException("Cannot pre-translate with auto join/split on filtered/sorted document");

            // Documents flagged NoSplitJoin are left unchanged by this pass, apart from the
            // progress count.
            if (document.DocumentInfo.DynamicInfo.NoSplitJoin)
                return;

            if (!canRowBePretranslated(i))
                return;

            TMHit[] tmHits = null;
            CorpusHit[] crHits = null;
            IFuzzyHit[] tempHits;
            var src = document[i].Source;
            var contextID = document[i].Meta.ContextId;
            var precedingseg = document.GetPrecedingSource(i);
            var followingseg = document.GetFollowingSource(i);
            // bestOnly is true here, unlike the fragment pass, which asks for all hits.
            tmHits = this.doTMLookup(src, contextID, precedingseg, followingseg, true);
            crHits = this.doCorpusLookup(src, precedingseg, followingseg, contextID, corpusLookupSettings);
            tempHits = getTMCorpusHitArray(tmHits, crHits);

            // In unambiguous-only mode, an ambiguous single row gets nothing from this pass, not
            // even a join or split attempt.
            if (pretransOptions.OnlyUnambiguousMatches)
                if (!hasOnlyUnambiguous100_101Matches(tempHits))
                    return;

            IFuzzyHit bestHit = null;
            IFuzzyHit bestFragmentHit = null;
            foreach (IFuzzyHit hit in tempHits)
            {
                // On equal rates the first hit is kept, so translation memory hits win ties over
                // corpus hits.
                if (bestHit == null || bestHit.MatchRate < hit.MatchRate)
                    bestHit = hit;

                // find the best fragment hit with own fragments from the start of the segment
                if (hit.FragmentHit && hit.FragmentStart == 0)
                    if (bestFragmentHit == null || bestFragmentHit.FragmentLength < hit.FragmentLength)
                        bestFragmentHit = hit;
            }

            // This single-row ambiguity is what the inserted match records when no join happens.
            bool isAmbiguous = !hasOnlyUnambiguous100_101Matches(tempHits);
            var bestSingleHit = bestHit;
            int bestSingleHitMatch = 0;
            InsertedMatch bestSingleInsertedMatch = null;

            // With no single hit the rate stays 0, so any joined hit with a positive rate counts
            // as an improvement.
            if (bestSingleHit != null)
            {
                bestSingleHitMatch = bestSingleHit.MatchRate;
                bestSingleInsertedMatch = InsertedMatchHelper.CreateInsertedMatch(bestSingleHit, isAmbiguous);
            }

            // look for better match with joining the following segment if it exists
            if (i < document.RowCount - 1 && canRowBePretranslated(i + 1) && document.CanJoinSegments(i, 2))
            {
                // The lookups use the joined row's source and context, with the row before i as
                // preceding and the row after i + 1 as following.
                TranslationRowImpl joinedDocRow = document.GetJoinedRows(i, 2);
                var joinSrc = joinedDocRow.Source;

                tmHits = this.doTMLookup(joinSrc, joinedDocRow.Meta.ContextId, precedingseg, document.GetFollowingSource(i + 1), true);
                crHits = this.doCorpusLookup(joinSrc, precedingseg, document.GetFollowingSource(i + 1), joinedDocRow.Meta.ContextId, corpusLookupSettings);
                tempHits = getTMCorpusHitArray(tmHits, crHits);
            }
            else
            {
                // A null hit list skips the whole join branch.
                tempHits = null;
            }

            if (tempHits != null && tempHits.Length > 0)
            {
                IFuzzyHit hit2 = null;
                foreach (IFuzzyHit hit in tempHits)
                {
                    if (hit2 == null || hit2.MatchRate < hit.MatchRate)
                        hit2 = hit;
                }

                // isAmbiguous2 keeps the two-row ambiguity because the three-row lookup overwrites
                // isAmbiguous.
                isAmbiguous = !hasOnlyUnambiguous100_101Matches(tempHits);
                bool isAmbiguous2 = isAmbiguous;

                // The two-row hit must be strictly better than the single hit; equal rates keep
                // the single row.
                if (hit2.MatchRate > bestSingleHitMatch)
                {
                    bestHit = hit2;
                    // hit3 stays null unless the three-row lookup returns hits. A three-row join
                    // is tried only when it is allowed, the third row qualifies and can be joined,
                    // hit2 improved by at least MinMatchImprovement, and hit2 is still below 100.
                    IFuzzyHit hit3 = null;
                    // now look for even better match with joining the 3rd segment as well
                    if (pretransOptions.MaxNumberOfSegmentsToJoin >= 3 && i < document.RowCount - 2 && canRowBePretranslated(i + 2) && document.CanJoinSegments(i, 3)
                        && hit2.MatchRate >= bestSingleHitMatch + pretransOptions.MinMatchImprovement && hit2.MatchRate < 100)
                    {
                        TranslationRowImpl joinedDocRow = document.GetJoinedRows(i, 3);
                        var joinedSrc = joinedDocRow.Source;
                        tmHits = this.doTMLookup(joinedSrc, joinedDocRow.Meta.ContextId, precedingseg, document.GetFollowingSource(i + 2), true);
                        crHits = this.doCorpusLookup(joinedSrc, precedingseg, document.GetFollowingSource(i + 2), joinedDocRow.Meta.ContextId, corpusLookupSettings);
                        tempHits = getTMCorpusHitArray(tmHits, crHits);
                        if (tempHits.Length > 0)
                        {
                            hit3 = null;
                            foreach (IFuzzyHit hit in tempHits)
                            {
                                if (hit3 == null || hit3.MatchRate < hit.MatchRate)
                                    hit3 = hit;
                            }
                            isAmbiguous = !hasOnlyUnambiguous100_101Matches(tempHits);
                            // The three-row hit must beat the two-row hit and pass the same
                            // acceptance test as the final write.
                            if (hit3.MatchRate > hit2.MatchRate)
                            {
                                if (!pretransOptions.OnlyUnambiguousMatches || !isAmbiguous)
                                {
                                    if (pretransOptions.Acceptance == PreTranslateAcceptance.GoodMatch && hit3.MatchRate >= pretransOptions.GoodMatchRate ||
                                        pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch && hit3.MatchRate >= 100 ||
                                        pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext && hit3.MatchRate == 101)
                                    {
                                        // Joinability is checked again immediately before the
                                        // document is changed.
                                        if (document.CanJoinSegments(i, 3))
                                        {
                                            document.JoinSegments(i, 3, true);
                                            // The two rows merged into row i lose their scope
                                            // items, so the loop does not visit them.
                                            scopeManager.RemoveItemAfterCurrent();
                                            scopeManager.RemoveItemAfterCurrent();
                                            // The joined row is set to state 1000, left
                                            // unconfirmed, and marked with auto split/join state
                                            // 1; a full save is requested because rows changed.
                                            document.SetTranslationStateNotConfirmed(i, 1000);
                                            document.SetAutoSplitJoinState(i, 1);
                                            bestSingleInsertedMatch = InsertedMatchHelper.CreateInsertedMatch(hit3, isAmbiguous);
                                            document.SetFullSaveNeeded();
                                            bestHit = hit3;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The fallback uses the ambiguity of the two-row result.
                    isAmbiguous = isAmbiguous2;
                    // bestHit differs from hit3 whenever no three-row join happened, including
                    // when hit3 is null, so the two-row join is tried next.
                    if (bestHit != hit3) // fallback to join only the second segment
                    {
                        bool doFallback = false;
                        if (!pretransOptions.OnlyUnambiguousMatches || !isAmbiguous)
                        {
                            if (pretransOptions.Acceptance == PreTranslateAcceptance.GoodMatch && hit2.MatchRate >= pretransOptions.GoodMatchRate ||
                                pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch && hit2.MatchRate >= 100 ||
                                pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext && hit2.MatchRate == 101)
                            {
                                if (document.CanJoinSegments(i, 2))
                                {
                                    document.JoinSegments(i, 2, true);
                                    document.SetTranslationStateNotConfirmed(i, 1000);
                                    document.SetAutoSplitJoinState(i, 1);
                                    bestSingleInsertedMatch = InsertedMatchHelper.CreateInsertedMatch(hit2, isAmbiguous);
                                    document.SetFullSaveNeeded();
                                    // One scope item is removed, for the row merged into row i.
                                    scopeManager.RemoveItemAfterCurrent();
                                    doFallback = true;
                                }
                            }
                        }
                        if (!doFallback)
                        {
                            // When the two-row hit beat the single hit but no join was accepted,
                            // bestHit is cleared, so neither the single hit is written nor a split
                            // tried.
                            bestHit = null;
                        }
                    }
                }
            }

            if (bestHit != null)
            {
                // bestSingleInsertedMatch holds the joined hit's match after a join, and the
                // single hit's match otherwise.
                if (pretransOptions.Acceptance == PreTranslateAcceptance.GoodMatch && bestHit.MatchRate >= pretransOptions.GoodMatchRate ||
                    pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch && bestHit.MatchRate >= 100 ||
                    pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext && bestHit.MatchRate == 101)
                {
                    document.SetTarget(i, bestHit.TargetSegment);
                    setFinalTranslationState(i, bestSingleInsertedMatch);
                }
                else
                {
                    //try to split into the split parts separately
                    RentaZo.CoreStructures.AnalyzedSegment words = RentaZo.CoreStructures.AnalyzedSegment.BuildWords(src.FinalView);
                    // A split needs a leading fragment hit longer than the end of the source's
                    // MinSegmentLength-th word. For example, with MinSegmentLength 3 and the third
                    // word starting at 10 with length 4, the fragment must be longer than 14.
                    if (bestFragmentHit != null && words.Words.Length >= pretransOptions.MinSegmentLength &&
                        bestFragmentHit.FragmentLength > words.Words[pretransOptions.MinSegmentLength - 1].Start + words.Words[pretransOptions.MinSegmentLength - 1].Length)
                    {
                        // The split falls at the length of the fragment hit's source text; a
                        // position at or past the end of the row would not split it.
                        int splitPos = bestFragmentHit.SourceSegment.Text.Length;
                        if (splitPos >= src.Text.Length) // avoid infinite loop
                            return;

                        if (document.CanSplitSegment(i))
                        {
                            // Converts the text position into a position that also counts the
                            // markers before it. Markers up to the split point are counted, and a
                            // structural tag right at the split point ends the count. For example,
                            // source "A", then one marker, then "B" with split position 1 gives
                            // markerShortage 1 and index 2.
                            int markerShortage = 0, textPos = 0;
                            // we have to pass to the SplitSegment the segment character index + the number of markers 
                            // preceding it. To get the markers we need we have to go one char further in the segment
                            for (int charIndex = 0; charIndex < src.Text.Length; ++charIndex)
                            {
                                if (src[charIndex].IsMarker)
                                {
                                    if (textPos > splitPos)
                                        break;
                                    markerShortage++;
                                    if (textPos == splitPos && src[charIndex].IsStructuralTag)
                                        break;
                                }
                                else
                                    textPos++;
                            }

                            // The split rows are built first, so their sources can be looked up
                            // before the document is actually split.
                            var splittedRows = document.GetSplittedRows(i, splitPos + markerShortage, true);
                            // it can be that the split doesn't happen
                            var splittedSrc = splittedRows[0].Source;
                            var splittedSrc2 = splittedRows[1].Source;
                            // A null second source means the split did not take place, and the row
                            // is left unchanged.
                            if (splittedSrc2 != null)
                            {
                                // The first part is looked up with the row before i as preceding
                                // and the second part as following.
                                tmHits = this.doTMLookup(splittedSrc, splittedRows[0].Meta.ContextId, document.GetPrecedingSource(i), splittedSrc2, true);
                                crHits = this.doCorpusLookup(splittedSrc, document.GetPrecedingSource(i), splittedSrc2, splittedRows[0].Meta.ContextId, corpusLookupSettings);
                                tempHits = getTMCorpusHitArray(tmHits, crHits);
                                bool needsToInsertNewItem = false;

                                if (tempHits != null && tempHits.Length > 0)
                                {
                                    IFuzzyHit hit1 = null;
                                    foreach (IFuzzyHit hit in tempHits)
                                    {
                                        if (hit1 == null || hit1.MatchRate < hit.MatchRate)
                                            hit1 = hit;
                                    }
                                    isAmbiguous = !hasOnlyUnambiguous100_101Matches(tempHits);

                                    // Only the first part must meet the acceptance test; the
                                    // second part is left for a later visit.
                                    if (pretransOptions.Acceptance == PreTranslateAcceptance.GoodMatch && hit1.MatchRate >= pretransOptions.GoodMatchRate ||
                                        pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch && hit1.MatchRate >= 100 ||
                                        pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext && hit1.MatchRate == 101)
                                    {
                                        // The first part gets the hit and its final state, with
                                        // auto split/join state 2. The second part is set to state
                                        // 2000, left unconfirmed, and gets state 3 only when its
                                        // target is empty.
                                        document.SplitSegment(i, splitPos + markerShortage, true);
                                        document.SetTranslationStateNotConfirmed(i, 1000);
                                        document.SetAutoSplitJoinState(i, 2);
                                        document.SetTarget(i, hit1.TargetSegment);
                                        setFinalTranslationState(i, InsertedMatchHelper.CreateInsertedMatch(hit1, isAmbiguous));

                                        document.SetTranslationStateNotConfirmed(i + 1, 2000);
                                        if (document[i + 1].Target.IsEmpty)
                                            document.SetAutoSplitJoinState(i + 1, 3);
                                        document.SetFullSaveNeeded();
                                        needsToInsertNewItem = true;
                                    }
                                }

                                // A new scope item is added for the second part, and
                                // canRowBePretranslated accepts that part while it is in state
                                // 2000 with an empty target.
                                if (needsToInsertNewItem)
                                    scopeManager.InsertItemAfterCurrent();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks 100 and 101 hits against earlier hits of the same rate with a different target.
        /// It returns false on an ambiguous 101, or on an ambiguous 100 when no 101 has been seen
        /// yet. The result depends on order: [101 X, 100 A, 100 B] gives true, but [100 A, 100 B,
        /// 101 X] gives false. A null array gives true.
        /// </summary>
        private bool hasOnlyUnambiguous100_101Matches(IFuzzyHit[] hits)
        {
            bool any100Ambiguous = false;
            bool any101Ambiguous = false;
            bool any101 = false;
            if (hits == null)
                return true;

            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i] != null && hits[i].MatchRate >= 100)
                {
                    if (hits[i].MatchRate == 101)
                        any101 = true;
                    for (int j = 0; j < i; j++)
                    {
                        // current is still Ambiguous hit
                        if (hits[i].MatchRate == hits[j].MatchRate && !hits[i].TargetSegment.Equals(hits[j].TargetSegment))
                        {
                            if (hits[i].MatchRate == 100)
                                any100Ambiguous = true;
                            else if (hits[i].MatchRate == 101)
                                any101Ambiguous = true;
                        }
                    }

                    if (pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext)
                        if (any101Ambiguous)
                            return false;

                    // Hits below 100 never reach this test, so fuzzy duplicates never make a row
                    // ambiguous.
                    if (any100Ambiguous && !any101 || any101Ambiguous)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Flattens all sources of one item, the embedded row included. A null cell in any source
        /// returns false, which callers treat as ambiguous.
        /// </summary>
        private bool hasOnlyUnambiguous100_101Matches(IFuzzyHit[,][] hits, int segmentIndex)
        {
            List<IFuzzyHit> globalHits = new List<IFuzzyHit>();
            for (int i = 0; i < hits.GetLength(0); i++)
            {
                // null -> not possible
                if (hits[i, segmentIndex] == null)
                    return false;
                globalHits.AddRange(hits[i, segmentIndex]);
            }
            return hasOnlyUnambiguous100_101Matches(globalHits.ToArray());
        }

        /// <summary>
        /// The result must hold one entry per segment; tmSource and tmTarget entries may be null
        /// when no TM pair was found.
        /// </summary>
        protected abstract MachineTranslatableHit[] doMTLookup(RentaZo.CoreStructures.Segment[] segm, RentaZo.CoreStructures.Segment[] tmSource, RentaZo.CoreStructures.Segment[] tmTarget);

        protected abstract NonTranslatableHit[] doNonTranslatableLookup(TranslationRow translationRow);

        protected abstract List<VeldeViklatableHit> doVeldeViklationLookup(TranslationRow translationRow);

        protected abstract NumberHit[] doNumberLookup(RentaZo.CoreStructures.Segment sourceSegment);

        /// <summary>
        /// bestOnly is false in the fragment pass, which needs every hit, and true in the
        /// split/join pass.
        /// </summary>
        protected abstract TMHit[] doTMLookup(RentaZo.CoreStructures.Segment sourceseg, string context, RentaZo.CoreStructures.Segment precedingseg, RentaZo.CoreStructures.Segment followingseg, bool bestOnly);

        protected abstract CorpusHit[] doCorpusLookup(RentaZo.CoreStructures.Segment sourceseg, RentaZo.CoreStructures.Segment precedingseg, RentaZo.CoreStructures.Segment followingseg, string contextID, CorpusLookupSettings lookupSettings);

        protected abstract TBHit[] doTBLookup(RentaZo.CoreStructures.Segment sourceseg);

        /// <summary>
        /// The result is indexed [source, item]; cells may be null, which the ambiguity and MT
        /// checks treat specially.
        /// </summary>
        protected abstract TMHit[,][] doTMBatchLookupBest(BatchLookupBestItem[] lookupItems, int matchThreshold, LanguagePair languagePair);

        protected abstract CorpusHit[,][] doCorpusBatchLookupBest(RentaZo.CoreStructures.Segment[] segments, RentaZo.CoreStructures.Segment[] precedingSegments, RentaZo.CoreStructures.Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options);

        /// <summary>
        /// Prepares a document for a pass. It adds a result entry only if none exists for this
        /// Guid, so a later pass keeps an earlier timeout status. It then adjusts the number
        /// recognizer, restarts the timeout clock, logs the document and resets per-document
        /// progress. document is assigned last.
        /// </summary>
        protected void onDocumentProcessStarted(IDocumentAccessor doc, int segmCount, string targetLangCode = null)
        {

            if (!docResults.ContainsKey(doc.DocumentGuid))
                docResults.Add(doc.DocumentGuid, new PreTranslateDocResult(doc.DocumentGuid, PreTranslateDocResultStatus.Unknown));

            if (pretransOptions.FragmentAssemblySettings != null)
            {
                // When a recognizer already exists, only its target number settings are replaced,
                // and only if the language differs.
                if (targetLangCode != null && numberRecognizer == null)
                {
                    numberRecognizer = new NumberRecognizer(pretransOptions.GetNumberSettingsForLang(targetLangCode), pretransOptions.SourceDefaultNumberSettings);
                }
                else if (targetLangCode != null && numberRecognizer.TargetNumberSettings.LanguageCode != targetLangCode)
                {
                    numberRecognizer.TargetNumberSettings = pretransOptions.GetNumberSettingsForLang(targetLangCode);
                }
            }

            // Uses local time, matching checkTimeout.
            timeAtStartOfPretransCurrentDocument = System.DateTime.Now;

            jobInfo.LogInfo(string.Format("{0} ({1})", doc.DocumentInfo.Name, doc.DocumentInfo.TargetLangCode));
            // Row methods add one per visited row, so progress reaches segmCount at the end of a
            // pass.
            jobInfo.MaxProgress = segmCount;
            jobInfo.CurrentProgress = 0;


            document = doc;

        }

        private bool isLastIteration;

        /// <summary>
        /// Closes a document for the current pass. It advances global progress and, in the last
        /// iteration only, turns an Unknown result into Success, so a timeout status stays. It then
        /// flushes the rows still queued for batch lookup, which needs document set, before
        /// clearing document.
        /// </summary>
        protected void onDocumentProcessEnd(IDocumentAccessor doc, int segmCount)
        {
            moveToNextDoc = false;

            // Counted once per document per pass, which matches the doubled maximum when a
            // follow-up pass runs.
            jobInfo.CurrentGlobalProgress++;

            if (isLastIteration)
            {
                if (docResults[doc.DocumentGuid].DocStatus == PreTranslateDocResultStatus.Unknown)
                    docResults[doc.DocumentGuid].DocStatus = PreTranslateDocResultStatus.Success;
            }
            if (!moveToNextDoc)
            {
                pretranslateBatch();
            }
            document = null;
        }

        private bool moveToNextDoc;

        protected readonly IProjectInfo project;

        protected bool confirmedInsteadOfProofreadWarnignShowed = false;

        protected abstract bool isLangSupportedByMT(LanguagePair lp);

        /// <summary>
        /// Throws PretranslateTimeoutException for the current document once more than timeoutSec
        /// seconds have passed since onDocumentProcessStarted; for example, with 300 and a check
        /// 301 seconds after the start it throws. It needs document to be set.
        /// </summary>
        protected void checkTimeout()
        {
            if (timeoutSec == 0)
                return;
            System.DateTime now = System.DateTime.Now;
            if (timeAtStartOfPretransCurrentDocument + System.TimeSpan.FromSeconds(timeoutSec) < now)
                throw new PretranslateTimeoutException(document.DocumentGuid);
        }
    }
}
