/*
 * Runs the lookup cycle for the active grid row and decides what to show and what to insert
 * automatically. doScanSegment starts a new session by bumping lookupSessionId, resetting the
 * ready flags and the start timestamp, then running synchronous VeldeViklatable and
 * non-translatable lookups and asynchronous TM, corpus, TB, MT and TB add-in lookups. Results
 * arrive through the doCacheOrShowHits overloads, which pass hits to tres tagged with their
 * session id and show them at once only after a second has passed or once the UI is released.
 * lookupFinished tracks which result types are ready in segmentFillInfo and lookupReadyInfo, and
 * when a pending row fill has all six types ready it calls autoInsertBestHit. The remaining
 * methods detach background event handlers and implement hit commands (edit, delete, open in
 * corpus) and view toggles.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Application;
using RentaZo.Common.GUI;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.GUI;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Termbase.TBAddin;
using RentaZo.ApplicationFramework;
using RentaZo.ReferenceDocuments.Common;

using RentaZo.Controls.EditBox;
using LSCHit = RentaZo.CoreStructures.LSCHit;
using CorpusHit = RentaZo.CoreStructures.CorpusHit;
using TranslationMemoryManager = RentaZo.TranslationMemory.ProjectTMManager;
using MouseCursor = RentaZo.Common.GUI.MouseCursor;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using ITextPairProvider = RentaZo.CoreStructures.ITextPairProvider;
using RentaZo.Translation2SQL;
using RentaZo.Termbase;

using RentaZo.DocConverterFramework;
using RentaZo.TranslationMemory.Import;
using RentaZo.Security;
using RentaZo.Common.Activation;
using RentaZo.Controls.Application;
using AutoInsertSettings = RentaZo.Controls.Application.UserSettings.AutoInsertSettings;

namespace RentaZo.Translation.Legacy
{
    public partial class TranslationControl : DocumentControl, IUndoable, IComplexSearchable, ISegmentPairSourceControlEx, IEditableControlEx, MouseSB.ISB
    {
        /// <summary>
        /// Detaches onLookupErrorInBackground from the non-translatable and VeldeViklation
        /// managers. It returns quietly when there is no document or environment, and skips any
        /// manager that is null. A freshly built delegate still removes the earlier subscription,
        /// because delegate equality compares target and method.
        /// </summary>
        private void unregisterTranslationEnvEvents()
        {
            if (Document == null || Document.TranslationEnv == null)
                return;
            if (Document.TranslationEnv.NonTranslatableManager != null)
                Document.TranslationEnv.NonTranslatableManager.LookupError -= new AsyncLookupHandlerBase.ProcessingErrorDelegate(onLookupErrorInBackground);
            if (Document.TranslationEnv.VeldeViklationManager != null)
                Document.TranslationEnv.VeldeViklationManager.LookupError -= new AsyncLookupHandlerBase.ProcessingErrorDelegate(onLookupErrorInBackground);
        }

        /// <summary>
        /// The four MT singleton events are detached whether or not a document is loaded. Only the
        /// TM-to-MT forwarding is tied to the document's environment.
        /// </summary>
        private void unregisterMTEvents()
        {
            MTManager.Instance.MTHitReady -= onMTHitReadyInBackground;
            MTManager.Instance.MTLookupStarted -= onMTLookupStartedInBackground;
            MTManager.Instance.MTLookupEnded -= onMTLookupEndedInBackground;
            MTManager.Instance.LookupError -= onLookupErrorInBackground;
            if (Document == null || Document.TranslationEnv == null)
                return;
            // These remove the MTManager handlers that were listening to the TM manager's hit and
            // lookup-ended events, so MTManager stops observing TM results.
            TranslationMemoryManager.Instance.HitReady -= MTManager.Instance.TMHitReady;
            TranslationMemoryManager.Instance.LookupEnded -= MTManager.Instance.TMLookupEnded;
        }

        /// <summary>
        /// Detaches this control's four handlers from the TB add-in singleton. It has no document
        /// check because none of these subscriptions depend on the document.
        /// </summary>
        private void unregisterTBAddinEvents()
        {
            TBAddinManager.Instance.LookupStarted -= onTBAddinLookupStartedInBackground;
            TBAddinManager.Instance.HitsReady -= onTBAddinHitReadyInBackground;
            TBAddinManager.Instance.LookupEnded -= onTBAddinLookupEndedInBackground;
            TBAddinManager.Instance.LookupError -= onLookupErrorInBackground;
        }

        /// <summary>
        /// Nothing is done while the control is closing. The progress picture is turned on as soon
        /// as any of the five async lookup flags is set.
        /// </summary>
        private void setTranslationHitsWorkingState()
        {
            if (closing)
                return;
            bool workingState = tmAsyncLookupInProgress || tbAsyncLookupInProgress || corpusAsyncLookupInProgress || tbaddinAsyncLookupInProgress || mtAsyncLookupInProgress;
            if (workingState)
                tres.ShowTMInProgressPicture(true);
            else
            {
                // Milliseconds elapsed since doScanSegment stamped millisecCountAtLookupStart.
                // DateTime.Now is wall-clock time, so a clock set back yields a negative value,
                // and that case also hides the picture. For example, with msMinDelay at 200, a
                // lookup that ended after 50 ms leaves the picture as it was rather than making it
                // flicker off.
                int timeFromSearchStart = (int)((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - millisecCountAtLookupStart);
                if (timeFromSearchStart > msMinDelay || // don't show the
                    timeFromSearchStart < 0)             // "TM in progress" picture right away if it lasted just
                    // less than msMinDelay milliseconds
                {
                    tres.ShowTMInProgressPicture(false);
                }
            }

        }

        /// <summary>
        /// Hands the MT hit to tres and, only when it belongs to the current session, stores its
        /// source text, converted target and plugin id on the active row. A later doMTQuery for
        /// that row then receives it as the cache argument.
        /// </summary>
        private void doCacheOrShowHits(MachineTranslatableHit mth, int lookupSessionId)
        {
            // True once more than 1000 ms have passed since the lookup started. For example, a
            // start at 10,000 ms and now at 11,200 gives 1,200 > 1000, so the hit is shown
            // immediately. Otherwise it is shown only if lookupFinished has already set
            // showNewIncomingHits.
            bool restOfTheStuffArrived = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - millisecCountAtLookupStart > 1000;
            tres.AddMTHits(mth, lookupSessionId, restOfTheStuffArrived || showNewIncomingHits);
            if (lookupSessionId == this.lookupSessionId)
            {
                MTCache cache = new MTCache { Source = mth.GetText1.FinalPlainText, Target = GridSegmentConverter.ToGridSegment(mth.GetText2), PluginID = mth.PluginID };
                doUpdateMTCache(cache);
            }
        }

        /// <summary>
        /// Converts the grid segment to a core segment for tres, then re-evaluates the
        /// assembled-hit command. An ObjectDisposedException, raised when hits arrive after the
        /// control has been torn down, is ignored. Any other failure is wrapped with a localized
        /// message and passed to the application exception handler. This method does not mark the
        /// TM type as finished.
        /// </summary>
        private void doCacheOrShowHits(Segment text, TMHit[] tmhits, LookupSourceInfo[] sourceInfos, int lookupSessionId)
        {
            bool restOfTheStuffArrived = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - millisecCountAtLookupStart > 1000;
            try
            {
                tres.AddTMHits(GridSegmentConverter.ToCoreSegment(text), tmhits, sourceInfos, lookupSessionId, restOfTheStuffArrived || showNewIncomingHits);
                resultsUpdated(lookupSessionId);
            }
            catch (ObjectDisposedException)
            {
                // Meh!
            }
            catch (Exception e)
            {
                string mess = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessTMHits.Error");
                RentazoAppException msge = new RentazoAppException(mess, e);
                ExceptionHandler.Instance.Process(msge);
            }
        }

        /// <summary>
        /// Works like the TM overload but adds corpus and LSC hits. It reports failures under the
        /// same resource key as the TM overload.
        /// </summary>
        private void doCacheOrShowHits(Segment text, CorpusHit[] corphits, LSCHit[] lschits, int lookupSessionId)
        {
            bool restOfTheStuffArrived = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - millisecCountAtLookupStart > 1000;
            try
            {
                tres.AddCorpusHits(GridSegmentConverter.ToCoreSegment(text), corphits, lschits, lookupSessionId, restOfTheStuffArrived || showNewIncomingHits);
                resultsUpdated(lookupSessionId);
            }
            catch (ObjectDisposedException)
            {
                // Meh!
            }
            catch (Exception e)
            {
                string mess = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessTMHits.Error");
                RentazoAppException msge = new RentazoAppException(mess, e);
                ExceptionHandler.Instance.Process(msge);
            }
        }

        /// <summary>
        /// Adds TB hits and refreshes the assembled-hit command, using the same disposal and error
        /// handling as the TM and corpus overloads.
        /// </summary>
        private void doCacheOrShowHits(TBHitEx[] hits, int lookupSessionId)
        {
            bool restOfTheStuffArrived = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - millisecCountAtLookupStart > 1000;
            try
            {
                tres.AddTBHits(hits, lookupSessionId, restOfTheStuffArrived || showNewIncomingHits);
                resultsUpdated(lookupSessionId);
            }
            catch (ObjectDisposedException)
            {
                // Meh!
            }
            catch (Exception e)
            {
                string mess = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessTBHits.Error");
                RentazoAppException msge = new RentazoAppException(mess, e);
                ExceptionHandler.Instance.Process(msge);
            }
        }

        /// <summary>
        /// Unlike the other overloads, this one has no exception handling and does not refresh the
        /// assembled-hit command. Any failure from tres propagates to the caller.
        /// </summary>
        private void doCacheOrShowHits(TerminologyHit[] terminologyHits, int lookupSessionId)
        {
            bool restOfTheStuffArrived = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - millisecCountAtLookupStart > 1000;
            tres.AddTBAddinHits(terminologyHits, lookupSessionId, restOfTheStuffArrived || showNewIncomingHits);
        }

        /// <summary>
        /// Called synchronously from doVeldeViklatableQuery while doScanSegment is running. Hits
        /// are added only when there are some, but highlights are refreshed and the type is marked
        /// finished in every case. The InsertNextVeldeviklation command that doScanSegment disabled
        /// is updated here only when more than a second has elapsed.
        /// </summary>
        private void doCacheOrShowHits(VeldeViklatableHit[] hits, int lookupSessionId)
        {
            bool restOfTheStuffArrived = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - millisecCountAtLookupStart > 1000;
            bool foundResults = hits != null && hits.Length > 0;
            // For some reason, the incremental switcheroo looks ugly for the non-trans and veldevik hits
            // Makes me think there could be something inherently wrong with the idea but let's just do it anyway
            if (foundResults)
                tres.AddAutoHits(hits, lookupSessionId, restOfTheStuffArrived || showNewIncomingHits);
            // lookupSegment is assigned in doScanSegment before this overload runs, so highlights
            // belong to the segment being scanned. They are drawn on the active row.
            ShowHighlightsInCurrentRow(lookupSegment);
            // This is an edge condition, too.
            if (restOfTheStuffArrived)
            {
                resultsUpdated(this.lookupSessionId);
                safeSetEnabledCommandBinding("InsertNextVeldeviklation", foundResults);
            }
            // Uses the field this.lookupSessionId rather than the parameter. When called from
            // doScanSegment the two are the same value.
            lookupFinished(this.lookupSessionId, LookupResultType.VeldeVik);
        }

        /// <summary>
        /// Same flow as the VeldeViklatable overload, except that it never touches command
        /// bindings. Non-translatable hits feed the highlights and the tres list.
        /// </summary>
        private void doCacheOrShowHits(NonTranslatableHit[] hits, int lookupSessionId)
        {
            bool restOfTheStuffArrived = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - millisecCountAtLookupStart > 1000;
            bool foundResults = hits != null && hits.Length > 0;
            // For some reason, the incremental switcheroo looks ugly for the non-trans and veldevik hits
            // Makes me think there could be something inherently wrong with the idea but let's just do it anyway
            if (foundResults)
                tres.AddNoTrHits(hits, lookupSessionId, restOfTheStuffArrived || showNewIncomingHits);
            ShowHighlightsInCurrentRow(lookupSegment);
            // This is an edge condition, too.
            lookupFinished(this.lookupSessionId, LookupResultType.NonTrans);
        }

        /// <summary>
        /// Records that one result type has finished for a session and triggers the follow-up
        /// actions. Each session has two trackers: segmentFillInfo for auto-insert and
        /// lookupReadyInfo for releasing the results UI. Nothing happens while closing.
        /// </summary>
        private void lookupFinished(int lookupSessionId, LookupResultType resultType)
        {
            if (closing)
                return;
            try
            {
                // See if we should insert the best hit, if we are waiting for a segment to be done
                if (segmentFillInfo != null && segmentFillInfo.LookupSessionId == lookupSessionId)
                {
                    switch (resultType)
                    {
                        case LookupResultType.VeldeVik:
                            segmentFillInfo.VeldeVikReady = true;
                            break;
                        case LookupResultType.TermBase:
                            segmentFillInfo.TBReady = true;
                            break;
                        case LookupResultType.TranslationMemory:
                            segmentFillInfo.TMReady = true;
                            break;
                        case LookupResultType.MachineTranslation:
                            segmentFillInfo.MTReady = true;
                            break;
                        case LookupResultType.Corpus:
                            segmentFillInfo.CorpusReady = true;
                            break;
                        case LookupResultType.NonTrans:
                            segmentFillInfo.NonTransReady = true;
                            break;
                        default:
                            // An unknown type throws here. The catch below rethrows it as a plain
                            // Exception that keeps the message and inner exception.
                            throw new InvalidOperationException("Unhandled LookupResultType");
                    }
                    // All six types, including MT, must be ready before auto-insert runs. Lookups
                    // that never started are marked ready by the query methods, so they do not
                    // block this.
                    if (segmentFillInfo.VeldeVikReady &&
                        segmentFillInfo.NonTransReady &&
                        segmentFillInfo.TBReady &&
                        segmentFillInfo.TMReady &&
                        segmentFillInfo.MTReady &&
                        segmentFillInfo.CorpusReady)
                    {
                        // autoInsertBestHit sets segmentFillInfo to null straight away, so a fill
                        // request is acted on at most once.
                        autoInsertBestHit();
                    }
                }
                // Only the current session updates the UI tracker. MachineTranslation falls into
                // the default case and is not recorded, so the results UI is released without
                // waiting for MT.
                if (lookupSessionId == this.lookupSessionId)
                {
                    // Update the UI au contraire
                    switch (resultType)
                    {
                        case LookupResultType.VeldeVik:
                            lookupReadyInfo.VeldeVikReady = true;
                            break;
                        case LookupResultType.TermBase:
                            lookupReadyInfo.TBReady = true;
                            break;
                        case LookupResultType.TranslationMemory:
                            lookupReadyInfo.TMReady = true;
                            break;
                        case LookupResultType.Corpus:
                            lookupReadyInfo.CorpusReady = true;
                            break;
                        case LookupResultType.NonTrans:
                            lookupReadyInfo.NonTransReady = true;
                            break;
                        default:
                            break;
                    }
                    if (lookupReadyInfo.VeldeVikReady &&
                        lookupReadyInfo.NonTransReady &&
                        lookupReadyInfo.TBReady &&
                        lookupReadyInfo.TMReady &&
                        lookupReadyInfo.CorpusReady)
                    {
                        // From now on, hits that arrive late in this session (for example MT) are
                        // shown as soon as they come in. doScanSegment sets this back to false for
                        // the next session.
                        showNewIncomingHits = true;
                        tres.UpdateResultsControl();
                        resultsUpdated(this.lookupSessionId);
                    }
                }
            }
            catch (InvalidOperationException ioe)
            {
                // Catches InvalidOperationException from the switch above and also from
                // autoInsertBestHit and the tres calls.
                throw new Exception(ioe.Message,ioe);
            }
        }

        /// <summary>
        /// The session id is not used. The InsertAssembledHit command is enabled exactly when tres
        /// currently holds an assembled fragment hit.
        /// </summary>
        private void resultsUpdated(int lookupSessionId)
        {
            FragmentAssemblerHit assHit = tres.AssembledHit;
            safeSetEnabledCommandBinding("InsertAssembledHit", assHit != null);
        }

        /// <summary>
        /// Fills the pending row with the best available result, in priority order: TM/corpus hit,
        /// then MT hit, then fragment-assembler hit, then a copy of the source. At most one of
        /// these insertions happens. Before that, a chain of guards leaves the row alone if it is
        /// no longer active, has no usable hit, is in a protected state, cannot be edited or has
        /// unsaved edits in view.
        /// </summary>
        private void autoInsertBestHit()
        {
            AutoInsertSettings settings = UserApplicationData.Instance.AutoInsertSettings;

            int rowToFill = segmentFillInfo.RowToFill;
            // The fill request is cleared before any guard can return, so a row that fails a guard
            // is not retried when later results come in.
            segmentFillInfo = null;

            if (!settings.InsertOnConfirm)
                return;
            // The user has moved to another row since the lookup started, so that row's hits must
            // not be written into the current one.
            if (tgrid.ActiveRowNum != rowToFill) // not current any more
                return;

            // With no hits, the only possible action would be a source copy. If that is disabled,
            // there is nothing to do.
            if ((tres.TranslationHits.Count == 0 && !settings.AutoInsertCopySource) || // no hit -> no source copy either
                Document.IsEmpty)
                return;
            TranslationState state = Document.DataAccessor.GetTranslationState(rowToFill);
            // Only rows that are not started, pre-translated or machine-translated may be
            // overwritten. Any other state is kept as the user left it.
            if (state != TranslationState.NotStarted &&
                state != TranslationState.PreTranslated &&
                state != TranslationState.MachineTranslated)
                return;

            // Locked targets and rows the user is editing in the grid are left untouched.
            if (!Document.DataAccessor.IsTargetEditable(rowToFill))
                return;
            if (tgrid.IsRowDirtyInView(rowToFill))
                return;

            // Try for TM/corpus:
            TranslationResultsControl.BestHitInfo bhi = tres.BestTMCorpusHit;
            bool insertDone = false;

            bool mtInsertDone = false;
            bool fragmentInsertDone = false;

            // The best TM/corpus hit must reach AutoInsertTMLimit. A pre-translated row is
            // replaced only if its stored match rate is not higher. For example, with a limit of
            // 75 and a best hit of 90, a row pre-translated at 95 is skipped (95 <= 90 is false),
            // while one at 80 is overwritten.
            if (bhi != null && bhi.BestHit.MatchRate >= settings.AutoInsertTMLimit &&
                (state != TranslationState.PreTranslated ||
                    Document.DataAccessor.GetMatchRate(rowToFill) <= bhi.BestHit.MatchRate))
            {
                // Pending grid edits are written back before the overwrite. Flushing can give the
                // form time to close, which is why IsDisposed is checked right after.
                tgrid.FlushRow(tgrid.ActiveRowNum);
                tgrid.FlushAllEditedData();
                if (this.IsDisposed)
                {
                    // This seems to have happened by itself, presumably because a lengthy swift scan was running and the
                    // form got closed in the meantime
                    return;
                }
                // The hit is written as PreTranslated, replacing the target. setActiveRowInfo then
                // records the hit's match rate and whether several hits share the best rate.
                doInsertHitRow(bhi.BestHit, TranslationState.PreTranslated, HitInsertModes.Overwrite, false, false);
                setActiveRowInfo(bhi.BestHit.MatchRate, bhi.IsMultiple);

                // Stores the localized undo text for this row so that undoing the insertion is
                // labelled as a TM insert.
                dataBinder.RowUndoMessages[tgrid.ActiveRowNum] = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.BestTMInserted");

                tgrid.FlushRow(tgrid.ActiveRowNum);
                Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, false); // This will also force-fetch the row's stuff, so no more manual forcing of row flush

                tgrid.FlushAllEditedData();
                if (this.IsDisposed)
                    return;
                // CaretSaver keeps the caret positions in the source and target cells across
                // UpdateView. After that, focus moves to the target column and the caret goes to
                // its start.
                using (new CaretSaver(tgrid.ActiveRow.SourceCell, tgrid.ActiveRow.TargetCell))
                    UpdateView();
                tgrid.ActiveColumn = SourceOrTarget.Target;
                IEditBox ebox = tgrid.ActiveRow.ActiveEB;
                ebox.SetCaret(0);
                insertDone = true;
            }

            // Try for MT: besthit + enough time passed
            if (!insertDone && settings.AutoInsertMT &&
                tres.MTHit != null &&
                state == TranslationState.NotStarted)
            {
                // Everything is cached, because it happens in the background any which way
                MachineTranslatableHit row = tres.MTHit;
                // MT is tried only if no TM/corpus hit was inserted, MT auto-insert is enabled,
                // tres holds an MT hit and the row is not started. It uses the same flush,
                // dispose-check, insert and refresh sequence as the TM branch.
                if (row != null)
                {
                    tgrid.FlushRow(tgrid.ActiveRowNum);
                    tgrid.FlushAllEditedData();
                    if (this.IsDisposed)
                    {
                        // See comment above:
                        return;
                    }
                    // The MT target is inserted as MachineTranslated. setActiveRowInfo then
                    // records rate 0 with no multiple flag.
                    doInsertHitRow(row.GetText2,
                        TranslationState.MachineTranslated, HitInsertModes.Overwrite, true, false);
                    setActiveRowInfo(0, false);

                    dataBinder.RowUndoMessages[tgrid.ActiveRowNum] = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.MTInserted");

                    tgrid.FlushRow(tgrid.ActiveRowNum);
                    Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, false); // This will also force-fetch the row's stuff, so no more manual forcing of row flush

                    tgrid.FlushAllEditedData();
                    if (this.IsDisposed)
                        return;
                    using (new CaretSaver(tgrid.ActiveRow.SourceCell, tgrid.ActiveRow.TargetCell))
                        UpdateView();
                    mtInsertDone = true;
                }
            }

            // Try for fragment assembler hit (only if hit is MT or not started)
            if (!insertDone && !mtInsertDone && settings.AutoInsertFragment &&
                    (state == TranslationState.MachineTranslated || state == TranslationState.NotStarted))
            {
                // The fragment limit is a percentage, while Coverage is compared as a fraction.
                // For example, a limit of 80 becomes 0.8, so a coverage of 0.85 is inserted and
                // 0.75 is not.
                FragmentAssemblerHit assHit = tres.AssembledHit;
                if (assHit != null && assHit.Coverage >= settings.AutoInsertFragmentLimit / 100.0)
                {
                    tgrid.FlushRow(tgrid.ActiveRowNum);
                    tgrid.FlushAllEditedData();
                    if (this.IsDisposed)
                    {
                        // See comment above:
                        return;
                    }
                    // The assembled target is inserted as MachineTranslated. This branch is
                    // allowed for machine-translated rows as well as not-started ones.
                    doInsertHitRow(assHit.GetText2,
                        TranslationState.MachineTranslated, HitInsertModes.Overwrite, false, false);
                    setActiveRowInfo(0, false);

                    dataBinder.RowUndoMessages[tgrid.ActiveRowNum] = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FragAssInserted");

                    tgrid.FlushRow(tgrid.ActiveRowNum);
                    Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, false); // This will also force-fetch the row's stuff, so no more manual forcing of row flush

                    tgrid.FlushAllEditedData();
                    if (this.IsDisposed)
                        return;
                    using (new CaretSaver(tgrid.ActiveRow.SourceCell, tgrid.ActiveRow.TargetCell))
                        UpdateView();
                    fragmentInsertDone = true;
                }
            }

            // Try for copying source:
            if (!insertDone && !mtInsertDone && !fragmentInsertDone && settings.AutoInsertCopySource &&
                state == TranslationState.NotStarted)
            {
                // The last fallback, used only for not-started rows when nothing else was inserted
                // and source copying is enabled.
                onCopySourceToTarget();
            }
        }

        /// <summary>
        /// Collects a background lookup error and updates the status display. doScanSegment clears
        /// the list at the start of each session, and errors are ignored while closing.
        /// </summary>
        private void addLookupError(Exception e)
        {
            if (closing)
                return;
            asyncExceptions.Add(e);
            addStatusError();
        }

        /// <summary>
        /// Works only when the Highlights toggle exists and is checked and a row is active. The
        /// highlights are stored through the data accessor and then redrawn on the active grid row.
        /// </summary>
        internal void ShowHighlightsInCurrentRow(Segment segHi)
        {
            if (commandBindingTable["Highlights"] == null || !commandBindingTable["Highlights"].IsChecked)
                return;
            if (tgrid.ActiveRowNum < 0)
                return;

            Document.DataAccessor.AddHilites(tgrid.ActiveRowNum, segHi);
            tgrid.ActiveRow.RefreshHilites(segHi);
        }

        /// <summary>
        /// Scans automatically only when AutoScan is on and undo has not frozen UI updates.
        /// Otherwise the hit list and its binder are cleared and tres is told that no hit row is
        /// chosen, so hits from the previous row do not linger.
        /// </summary>
        private void doScanIfAuto()
        {
            if (UserApplicationData.Instance.AutoInsertSettings.AutoScan && !undoUIUpdateFrozen)
                doScanSegment();
            else
            {
                enableCurrentHitCommands(false);
                tres.TranslationHitsControl.Source.Clear();
                tres.TranslationHitsControl.DataBinder = null;
                tres.OnHitRowChosen(this, null);
            }
        }

        private void doClearHighlights()
        {
            Document.DataAccessor.ClearHilites(tgrid.ActiveRowNum);
        }

        // will need force scanSegment for TB updates
        private void doScanSegment()
        {
            // Skipped while closing or when the grid has no active row.
            if (closing)
                return;
            if (tgrid.ActiveRow == null)
                return;

            // The hit list is cleared and redrawn before the new session begins, so nothing from
            // the previous row stays on screen.
            enableCurrentHitCommands(false);
            tres.TranslationHitsControl.Source.Clear();
            tres.TranslationHitsControl.DataBinder = null;
            tres.Refresh();

            Segment segm = Document.DataAccessor.GetSource(tgrid.ActiveRowNum);

            // Reset UI
            tres.ShowAllHits = false;
            // Start a new lookup session (so previous compiled queries from other
            // source segments are not used)
            lookupSessionId++;
            // The session id is bumped before any query starts, so every hit from this scan
            // carries the new id. Late hits from older sessions then fail the session comparisons
            // and never trigger fills or command updates.
            lookupSegment = segm;
            showNewIncomingHits = false;
            // Fresh ready flags and a new start timestamp. doCacheOrShowHits and
            // setTranslationHitsWorkingState measure elapsed time from this timestamp.
            lookupReadyInfo = new LookupReadyInfo();
            millisecCountAtLookupStart = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            tres.ClearAllHits(lookupSessionId);
            safeSetEnabledCommandBinding("InsertNextVeldeviklation", false);

            // This stuff is for auto-hit insert
            if (rowToFillWhenLookupFinished != -1)
            {
                // The fill tracker must exist before the queries run. The synchronous lookups and
                // any async lookup that fails to start mark their types ready on it straight away.
                segmentFillInfo = new SegmentFillInfo(rowToFillWhenLookupFinished, lookupSessionId);
                rowToFillWhenLookupFinished = -1;
            }
            activeSourceSegment = null;

            // First lookup auto-translate and non-trans abbreviations. Auto-translates are displayed, non-translatables are
            // just used for highlights
            doVeldeViklatableQuery(segm);
            // Both lookups run synchronously and call lookupFinished before the async queries are
            // issued.
            doNonTranslatableQuery(segm);

            // TB queries
            doTBQuery(segm);

            // TM queries
            Segment preSeg = Document.DataAccessor.GetPrecedingSource(tgrid.ActiveRowNum);
            Segment postSeg = Document.DataAccessor.GetFollowingSource(tgrid.ActiveRowNum);

            // TM and corpus lookups also receive the neighbouring source segments. The first and
            // last rows presumably get null or empty neighbours, depending on the data accessor.
            doTMQuery(segm, preSeg, postSeg);
            doCorpusQuery(segm, preSeg, postSeg);

            // MT query
            doMTQuery(segm, Document.DataAccessor.GetMTResult(tgrid.ActiveRowNum));

            // External TB add-in queries
            doTBAddinQuery(segm);

            // Update gui
            tres.OnHitRowChosen(this, null);

            // Clear silent errors, they will be alerted only if they are not resolved
            // with results in the meantime
            asyncExceptions.Clear();
            // Remove lookup error status message
            statusReadyMessageStack.Clear();
        }

        // Lookups from both TM and TB happen, and they are grouped within sessions
        // to merge into the same results as soon as they are both ready.
        // The possible result flavors are:
        // - TM entry and TB entry -> added to translation hits
        // - TM entry and ordinary source segment
        // - TB entry and ordinary source segment
        // - ordinary source segment only

        private void doVeldeViklatableQuery(Segment srcSeg)
        {
            // Looks up VeldeViklatable hits synchronously and passes them on with the current
            // session id. For an empty document it returns before lookupFinished is reached.
            if (Document.IsEmpty)
                return;
            VeldeViklatableHit[] hits = Document.TranslationEnv.VeldeViklationManager.Lookup(srcSeg);
            doCacheOrShowHits(hits, lookupSessionId);
        }

        private void doNonTranslatableQuery(Segment srcSeg)
        {
            if (Document.IsEmpty)
                return;
            NonTranslatableHit[] hits = Document.TranslationEnv.NonTranslatableManager.Lookup(srcSeg);
            doCacheOrShowHits(hits, lookupSessionId);
        }

        /// <summary>
        /// When AsyncLookup reports that no lookup was started, TM is marked ready in both trackers
        /// so the fill and the UI release are not held up.
        /// </summary>
        private void doTMQuery(Segment srcSeg, Segment preSeg, Segment postSeg)
        {
            if (Document.IsEmpty)
                return;
            if (!TranslationMemoryManager.Instance.
                AsyncLookup(srcSeg, preSeg, postSeg, lookupSessionId, Document.TranslationEnv.LanguagePair))
            {
                if (segmentFillInfo != null)
                    segmentFillInfo.TMReady = true;
                lookupReadyInfo.TMReady = true;
            }
        }

        private void doCorpusQuery(Segment srcSeg, Segment preSeg, Segment postSeg)
        {
            if (Document.IsEmpty)
                return;
            // The corpus settings use the document's language codes and no fragment lookup. LSC
            // options are included only when LSC lookup is enabled, and monolingual lookup is
            // switched on.
            CorpusLookupSettings settings = new CorpusLookupSettings();
            settings.SrcLangCode = Document.TranslationEnv.LanguagePair.Source.LangCode;
            settings.TrgLangCode = Document.TranslationEnv.LanguagePair.Target.LangCode;
            settings.FragmentLookup = false;

            if (UserApplicationData.Instance.PerformLSCLookup)
                settings.LSCOptions = UserApplicationData.Instance.LSCOptions;
            else
                settings.LSCOptions = null;

            settings.PerformMonoLingLookup = true;
            // Like the TM query, a lookup that does not start marks the corpus type ready in both
            // trackers.
            if (!Document.CorpusLookupProvider.AsyncLookup(srcSeg, preSeg, postSeg, lookupSessionId, settings))
            {
                if (segmentFillInfo != null)
                    segmentFillInfo.CorpusReady = true;
                lookupReadyInfo.CorpusReady = true;
            }
        }

        private void doTBQuery(Segment srcSeg)
        {
            if (Document.IsEmpty)
                return;
            // The TB provider takes a core segment. A lookup that does not start marks TB ready in
            // both trackers.
            if (!Document.TBLookupProvider.AsyncLookup(GridSegmentConverter.ToCoreSegment(srcSeg), lookupSessionId, Document.TranslationEnv.LanguagePair))
            {
                if (segmentFillInfo != null)
                    segmentFillInfo.TBReady = true;
                lookupReadyInfo.TBReady = true;
            }
        }

        private void doMTQuery(Segment srcSeg, MTCache Cache)
        {
            if (Document.IsEmpty)
                return;
            // When grid MT is disabled or the source is only whitespace, MT is marked ready only
            // in the fill tracker, because lookupReadyInfo does not track MT.
            if (!UserApplicationData.Instance.MTGridLookup || String.IsNullOrEmpty(srcSeg.Text.Trim()))
            {
                if (segmentFillInfo != null)
                    segmentFillInfo.MTReady = true;
                return;
            }

            // With an active TM, the MT lookup is handed the good-match threshold and the cached
            // result, and waits for TM. Otherwise it runs directly with the cache, passing null
            // for the two middle arguments.
            if (TranslationMemoryManager.Instance.HasActiveTM)
                MTManager.Instance.AsyncLookupWaitForTM(Document.TranslationEnv.LanguagePair,
                    GridSegmentConverter.ToCoreSegment(srcSeg), lookupSessionId, (int)Document.TranslationEnv.CommonData.GoodMatchThreshold, Cache);
            else                
                MTManager.Instance.AsyncLookup(
                    Document.TranslationEnv.LanguagePair,
                    GridSegmentConverter.ToCoreSegment(srcSeg), null, null, lookupSessionId, Cache);
        }

        /// <summary>
        /// Starts the external add-in lookup only when grid add-in lookup is enabled. The add-in is
        /// not one of the types tracked by the fill or UI trackers.
        /// </summary>
        public void doTBAddinQuery(Segment segm)
        {
            if (!UserApplicationData.Instance.TBAddinGridLookup)
                return;

            TBAddinManager.Instance.AsyncLookup(Document.TranslationEnv.LanguagePair, GridSegmentConverter.ToCoreSegment(segm), lookupSessionId);
        }

        public void enableCurrentHitCommands(bool enable)
        {
        }

        /// <summary>
        /// Stores the MT result on the active row and does nothing when no row is active.
        /// </summary>
        private void doUpdateMTCache(MTCache MTResult)
        {
            if (tgrid.ActiveRowNum < 0)
                return;
            Document.DataAccessor.SetMTResult(tgrid.ActiveRowNum, MTResult);
        }

        private bool dummyHandler()
        {
            return true;
        }

        /// <summary>
        /// Flips the toggle, saves the setting, then resets and signals the grid graphics providers
        /// so that glyphs are redrawn with the new choice.
        /// </summary>
        private bool onShowNonPrinting()
        {
            commandBindingTable["ShowNonPrinting"].SwitchChecked();
            UserApplicationData.Instance.ShowNonPrintingCharacters = commandBindingTable["ShowNonPrinting"].IsChecked;
            TheGridGraphicsProvider.ResetAllProviders();
            TheGridGraphicsProvider.SignalChange();
            return true;
        }

        /// <summary>
        /// Flips and saves the setting, then applies it to the grid of each open translation
        /// document, not only this one.
        /// </summary>
        private bool onShowHorizontalEditing()
        {
            commandBindingTable["ShowHorizontalEditing"].SwitchChecked();
            UserApplicationData.Instance.ShowHorizontalEditingControl = commandBindingTable["ShowHorizontalEditing"].IsChecked;
            foreach (Document doc in MainWindowManager.Instance.Documents)
                if (doc is TranslationDocument)
                    (doc.DocumentControl as TranslationControl).tgrid.HorizontalEdit = UserApplicationData.Instance.ShowHorizontalEditingControl;
            return true;
        }

        /// <summary>
        /// Flips and saves the setting, then asks each open translation control to update its
        /// pinning.
        /// </summary>
        private bool onPinEditedSegmentToTheMiddle()
        {
            commandBindingTable["PinEditedSegmentToTheMiddle"].SwitchChecked();
            UserApplicationData.Instance.PinEditedSegmentToTheMiddle = commandBindingTable["PinEditedSegmentToTheMiddle"].IsChecked;
            foreach (Document doc in MainWindowManager.Instance.Documents)
                if (doc is TranslationDocument)
                    (doc.DocumentControl as TranslationControl).UpdatePinTMState();
            return true;
        }

        /// <summary>
        /// Without the required activation code this shows the activation prompt and stops. It
        /// returns true on every path. A TM hit opens the entry editor only if Init succeeds. A TB
        /// hit first refreshes its termbase registration, then opens either the local editor or the
        /// QTerm web page. A confirmed TB edit triggers a forced rescan so the updated entry
        /// appears.
        /// </summary>
        private bool onHitEdit()
        {
            if (ActivationHandler.GetAuthCode(100) != 1)
            {
                NeedActivation.Show();
                return true;
            }
            int activeRowNum = tres.TranslationHitsControl.ActiveRowNum;
            if (activeRowNum == -1)
                return true;
            ITextPairProvider MemData = tres.TranslationHitsControl.Source[activeRowNum];
            TMHit tmhit = MemData as TMHit;
            if (tmhit != null)
            {
                using (EditTMEntryForm entryEditor = new EditTMEntryForm())
                {
                    if (entryEditor.Init(tmhit.GetEntry(), tmhit.ProjectInfo, onEditTMEntyChangeCommited))
                        entryEditor.ShowDialog();
                }
            }
            TBHitEx tbhit = MemData as TBHitEx;
            if (tbhit != null)
            {
                ////////////////////////////////////////////////////
                // Update the syncronized entries before editing //
                //////////////////////////////////////////////////
                TermbaseManager.Instance.UpdateRemoteRegistrations(                    
                    new Guid[] { tbhit.ProjectInfo.GlobalInfo.Guid}, false, true);

                if (!tbhit.ProjectInfo.GlobalInfo.IsQTerm)
                {
                    EditTBEntryForm entryEditor = EditTBEntryForm.CreateForEdit(tbhit.Entry,
                        tbhit.GetText1.FinalPlainText, tbhit.GetText2.FinalPlainText,
                        tbhit.SourceLanguage, tbhit.TargetLanguage,
                        tbhit.ProjectInfo);

                    if (entryEditor.ShowDialog() == DialogResult.OK)
                        onForceScanSegment();
                }
                else
                {
                    if (QTermWebBrowserForm.ShowEditEntryPage(tbhit.QTermWebAddress,
                        tbhit.ProjectInfo.Guid, tbhit.SourceTBName,
                        tbhit.Entry.ID,
                        tbhit.SourceLanguage, tbhit.TargetLanguage,
                        tbhit.ProjectInfo.GlobalInfo.Url,
                        null))
                    {
                        onForceScanSegment();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Inserting the target and the concordance command both delegate to the same current-hit
        /// insertion.
        /// </summary>
        private bool onHitInsertTargetIntoTranslation()
        {
            onInsertCurrentHit();
            return true;
        }

        private bool onHitConcordance()
        {
            onInsertCurrentHit();
            return true;
        }

        /// <summary>
        /// Returns false when the grid is empty, no row is active, the target cannot be edited, no
        /// hit row is selected or the selected hit is not a corpus hit. Otherwise the result comes
        /// from opening the corpus documents.
        /// </summary>
        private bool onHitOpenInCorpusDocument()
        {
            ITextPairProvider tpp = null;
            if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1)
                return false;
            if (!Document.DataAccessor.IsTargetEditable(tgrid.ActiveRowNum))
                return false;
            if (tres.TranslationHitsControl.ActiveRow != null)
                tpp = tres.TranslationHitsControl.ActiveRow.Data;
            if (tpp == null || !(tpp is CorpusHit))
                return false;

            return doHitOpenInCorpusDocuments(tpp as CorpusHit);
        }

        /// <summary>
        /// After the same activation check as editing, only TM hits can be deleted here, and only
        /// after a Yes in the confirmation dialog. The mouse cursor is shown before the dialog.
        /// Once the entry is removed from its TM, a forced rescan refreshes the hit list.
        /// </summary>
        private bool onHitDelete()
        {
            if (ActivationHandler.GetAuthCode(100) != 1)
            {
                NeedActivation.Show();
                return true;
            }
            int rownum = tres.TranslationHitsControl.ActiveRowNum;
            if (rownum == -1)
                return true;

            ITextPairProvider MemData = tres.TranslationHitsControl.Source[rownum];
            TMHit tmhit = MemData as TMHit;
            if (tmhit != null)
            {
                string mess = RentaZoResourceManager.Instance.GetString("Translation.ConfirmDeleteTMEntry.Text");
                string caption = RentaZoResourceManager.Instance.GetString("Translation.ConfirmDeleteTMEntry.Caption");
                MouseCursor.Show();
                if (DialogResult.Yes == MessageBox.Show(this.ParentForm, mess, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    TranslationMemoryManager.Instance.DeleteEntry(tmhit.GetEntry().Key, tmhit.ProjectInfo);
                    onForceScanSegment();
                }
            }
            return true;
        }
    }
}
