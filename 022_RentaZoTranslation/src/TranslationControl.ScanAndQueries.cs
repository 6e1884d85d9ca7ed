/*
 * Runs the lookups for the active row and feeds their results back into that row. doScanSegment
 * starts a new lookup session by incrementing lookupSessionId, resetting the session flags,
 * clearing the results pane and the row's hits, and then firing the Muse, TM, termbase,
 * recognizer, corpus, plugin, MT, add-in and embedded-match queries for the row's source. For
 * async providers that decline to start, the query methods set the matching ready flags on
 * lookupReadyInfo and segmentFillInfo themselves, so tracking of completion does not wait for a
 * callback that never comes. autoInsertBestHit consumes segmentFillInfo and writes the best TM, MT
 * or fragment hit into the active row through insertHit, or copies the source; insertHit flushes
 * and saves before and after the change. The remaining handlers store MT results, merge
 * highlights, and switch view-pane content and editing options.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Editing;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.CoreStructures.RowDecorations;
using RowDecorations = RentaZo.CoreStructures.RowDecorations;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.MTInterfaces;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Security;
using RentaZo.Security.Common;
using RentaZo.Security.Model;
using RentaZo.Termbase;
using RentaZo.Termbase.TBAddin;
using RentaZo.Termbase.Common;
using RentaZo.Translation.Antidote;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.AutoInsert;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.TMPlugin;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils.Gui;
using RentaZo.Controls.Editing;
using RentaZo.QA;
using System.Runtime.CompilerServices;
using RentaZo.Controls.Editing;
using RentaZo.Muse.Common;
using System.Windows;
using MouseSB;
using LSCOptions = RentaZo.CoreStructures.LSCOptions;
using MTRequestMetadata = RentaZo.TranslationEnvironment.MT.Common.MTRequestMetadata;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Translation
{
    public partial class TranslationControl : AddTermEnabledControl, IAntidoteContentSource, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl,
        ISegmentPairSourceControlEx, IPreviewGuiContext, ISB, IChangeTrackerControl, ITranslationContext
    {
        private void resultsUpdated(int lookupSessionId)
        {
            // The InsertAssembledHit command is enabled exactly when the results control currently
            // holds an assembled fragment hit, and disabled when it is null.
            FragmentAssemblerHit hit = transResultControl.AssembledHit;
            this.safeSetEnabledCommandBinding("InsertAssembledHit", hit != null);
        }

        /// <summary>
        /// Tries the sources in a fixed order: TM, then MT, then the fragment assembler, then
        /// copying the source. The first one that qualifies inserts its hit and returns, so at most
        /// one insertion happens per call.
        /// </summary>
        private void autoInsertBestHit()
        {
            // segmentFillInfo is read and cleared before any check, so a fill request is used up
            // once even when canAutoInsertIntoRow rejects the row.
            int rowIndex = segmentFillInfo.RowToFill;
            segmentFillInfo = null;
            AutoInsertSettings autoSettings = LookupSettings.Instance.AutoInsertSettings;
            if (!canAutoInsertIntoRow(autoSettings, rowIndex)) return;

            // First, TM.
            BestFuzzyHit hit = transResultControl.GetBestTMCorpusHit(autoSettings.AutoInsertTMPlugin);
            // The TM hit must reach AutoInsertTMLimit and must not be worse than the row's current
            // match rate. For example, with a limit of 95 and a hit of 98, a row already at 100
            // keeps its content, while a row at 98 or lower is overwritten because equal rates
            // pass.
            if ((hit != null) && (hit.Hit.MatchRate >= autoSettings.AutoInsertTMLimit)
                && (Document.Accessor[rowIndex].Decoration.MatchRate <= hit.Hit.MatchRate))
            {
                // A TM hit is written as PartiallyEdited and is the only path that passes false,
                // so the row's inserted-match information is not cleared first.
                insertHit(hit.Hit, (ushort)TranslationStates.PartiallyEdited, false,
                    RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.BestTMInserted"));
                return;
            }

            // Second, MT.
            ushort segmentState = Document.Accessor[rowIndex].Decoration.TranslationState;
            // The MT and fragment steps both read segmentState, which was captured before any
            // insertion. That is safe because each successful branch returns straight away.
            if (autoSettings.AutoInsertMT)
            {
                // Only use MT if the segment is empty or pre-translated.
                if (segmentState == (ushort)TranslationStates.PreTranslated || segmentState == 0)
                {
                    MachineTranslatableHit mtHit = transResultControl.GetBestMTHit();
                    if (mtHit != null)
                    {
                        insertHit(mtHit, (ushort)TranslationStates.MachineTranslated, true,
                            RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.BestMTInserted"));
                        return;
                    }
                }
            }

            // Third, fragment assembler.
            if (autoSettings.AutoInsertFragment)
            {
                if (segmentState == (ushort)TranslationStates.PreTranslated || segmentState == 0)
                {
                    FragmentAssemblerHit fHit = transResultControl.AssembledHit;
                    // AutoInsertFragmentLimit is a percentage, while Coverage is compared as a
                    // fraction. With a limit of 80 the threshold is 0.8, so a coverage of 0.75 is
                    // skipped and 0.85 is inserted. The division by 100.0 keeps the comparison in
                    // floating point.
                    if ((fHit != null) && fHit.Coverage >= autoSettings.AutoInsertFragmentLimit / 100.0)
                    {
                        insertHit(fHit.AssembledSegment, (ushort)TranslationStates.PreTranslated, true,
                            RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FragAssInserted"));
                        return;
                    }
                }
            }

            // Copying the source is the last fallback and applies only to NotStarted rows. Rows in
            // PreTranslated or PartiallyEdited state, for which no hit qualified, are left
            // unchanged.
            if (autoSettings.AutoInsertCopySource && segmentState == (ushort)TranslationStates.NotStarted)
                onCopySourceToTarget();
        }

        /// <summary>
        /// Every condition must hold for auto-insert to proceed. The feature must be enabled on
        /// confirm, rowIdx must still be the grid's active row, and there must be hits or
        /// copy-source must be enabled. The document must not be empty, the state must be
        /// NotStarted, PreTranslated or PartiallyEdited, the target must be editable, and the row
        /// must have no unflushed edits in view.
        /// </summary>
        private bool canAutoInsertIntoRow(AutoInsertSettings ais, int rowIdx)
        {
            if (!ais.InsertOnConfirm) return false;
            if (this.tgrid.ActiveRowNum != rowIdx) return false;
            if (transResultControl.TranslationHits.Count == 0 && !ais.AutoInsertCopySource) return false;
            // The empty-document check has to come before Document.Accessor is indexed on the next
            // line.
            if (Document.IsEmpty) return false;
            switch (Document.Accessor[rowIdx].Decoration.TranslationState)
            {
                case (ushort)TranslationStates.NotStarted:
                case (ushort)TranslationStates.PreTranslated:
                case (ushort)TranslationStates.PartiallyEdited:
                    break;
                default:
                    return false;
            }

            if (!Document.Accessor.IsTargetEditable(rowIdx)) return false;
            // A row that is dirty in view holds edits that a hit would overwrite, so auto-insert
            // is refused for it.
            if (tgrid.IsRowDirtyInView(rowIdx)) return false;
            return true;
        }

        /// <summary>
        /// Replaces the active row's target with the hit and sets its state. Pending edits are
        /// flushed and saved first, and the change is flushed, error-checked and saved again
        /// afterwards, so the document holds a committed state on both sides of the insertion.
        /// </summary>
        private void insertHit(object hit, UInt16 newSegmentStatus, bool clearInsertedMatch, string undoMessage)
        {
            // The first flush and save commit whatever the user had typed before the overwrite.
            // The save can close the document, which is why IsDisposed is checked next.
            tgrid.FlushRow(tgrid.ActiveRowNum);
            Document.SaveDocument(null);

            // If the document was closed during the flush, this editor control is disposed.
            // Don't try keeping inserting the hit.
            if (this.IsDisposed) return;

            if (clearInsertedMatch)
            {
                tgrid.ActiveRow.SetInsertedMatchInView(null);
            }
            // Overwrite mode replaces the target content. The state change that follows is applied
            // to the row in view, and the next flush writes it to the document.
            doInsertHitRow(hit, newSegmentStatus, HitInsertModes.Overwrite);
            tgrid.ActiveRow.SetTranslationStateInView(newSegmentStatus);

            // The undo text is keyed by active row number in the data binder and is set before the
            // flush that commits this row's changes.
            this.dataBinder.RowUndoMessages[tgrid.ActiveRowNum] = undoMessage;
            tgrid.FlushRow(tgrid.ActiveRowNum);

            Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, false);
            Document.SaveDocument(null);

            IEditBox eb;
            // CaretSaver restores the caret positions in the source and target cells when it is
            // disposed. The row's stored AutoPick hits are captured before UpdateView and handed
            // back afterwards, so the refreshed row keeps them.
            using (new CaretSaver(tgrid.ActiveRow.SourceCell, tgrid.ActiveRow.TargetCell))
            {
                List<ITextPairProvider> apHits = tgrid.ActiveRow.GetAPStoredHits();
                this.UpdateView();
                tgrid.ActiveRow.ResetAPStoredHits(apHits);
            }

            // After the insertion, focus moves to the target column and the caret is placed at its
            // start.
            tgrid.ActiveColumn = SourceOrTarget.Target;
            eb = tgrid.ActiveRow.ActiveEB;
            eb.SetCaretHome();
        }

        /// <summary>
        /// Exceptions reported while the control is closing are dropped. Otherwise they accumulate
        /// in asyncExceptions, which doScanSegment clears at the start of each session.
        /// </summary>
        public void AddRowErrorToStatusBar(Exception e)
        {
            if (this.closing) return;
            asyncExceptions.Add(e);
            this.addStatusError();
        }

        /// <summary>
        /// Highlights are applied only when the Highlights command exists and is checked, and only
        /// when there is an active row, since ActiveRowNum is negative when there is none. They are
        /// stored on the document row first and then redrawn in the grid row.
        /// </summary>
        internal void ShowHighlightsInCurrentRow(RowDecorations.Highlight[] hiLites)
        {
            if (this.commandBindingTable["Highlights"] == null) return;
            if (!this.commandBindingTable["Highlights"].IsChecked) return;
            if (tgrid.ActiveRowNum < 0) return;

            Document.Accessor.AddHighlights(tgrid.ActiveRowNum, hiLites);
            tgrid.ActiveRow.RefreshHilites(hiLites);
        }

        /// <summary>
        /// Merges new target highlights into the existing ones and drops duplicates. Two highlights
        /// count as the same when their start, length and creator object type name match. For
        /// example, an existing (3,4,X) plus new (3,4,X) and (10,2,Y) yields (3,4,X) and (10,2,Y).
        /// </summary>
        private void showTargetHighlightsInCurrentRow(RowDecorations.Highlight[] hiLites)
        {
            if (tgrid.ActiveRowNum < 0) return;

            // First combine current hilites and the new ones:
            List<RowDecorations.Highlight> allHlites = new List<RowDecorations.Highlight>(
                tgrid.ActiveRow.Data.Decoration.TargetHighlights == null || hiLites == null ?
                new RowDecorations.Highlight[0] : tgrid.ActiveRow.Data.Decoration.TargetHighlights);
            if (hiLites != null)
            {
                foreach (RowDecorations.Highlight hiLite in hiLites)
                {
                    bool bAlreadyAdded = false;
                    foreach (RowDecorations.Highlight existingHiLite in allHlites)
                    {
                        if (existingHiLite.Start == hiLite.Start &&
                        existingHiLite.Length == hiLite.Length &&
                        existingHiLite.Creator.GetCreatorObject().GetType().Name == hiLite.Creator.GetCreatorObject().GetType().Name)
                        {
                            bAlreadyAdded = true;
                            break;
                        }
                    }
                    if (!bAlreadyAdded)
                        allHlites.Add(hiLite);
                }
            }
            tgrid.ActiveRow.RefreshTargetHilites(allHlites);
        }

        /// <summary>
        /// With AutoScan off, or while undo UI updates are frozen, no lookup runs. Instead the hit
        /// list, its data binder and the status-bar counter are cleared.
        /// </summary>
        private void doScanIfAuto()
        {
            if (LookupSettings.Instance.AutoInsertSettings.AutoScan && !undoUIUpdateFrozen)
                doScanSegment();
            else
            {
                enableCurrentHitCommands(false);
                this.transResultControl.TranslationHitsControl.Source.Clear();
                this.transResultControl.TranslationHitsControl.DataBinder = null;
                transResultControl.RefreshSelectedHit();    // refresh status bar counter
            }
        }

        private void doScanSegment()
        {
            // No lookup is started while the control is closing or when the grid has no active
            // row.
            if (this.closing) return;

            if (tgrid.ActiveRow == null) return;
            enableCurrentHitCommands(false);
            this.transResultControl.TranslationHitsControl.Source.Clear();
            this.transResultControl.TranslationHitsControl.DataBinder = null;
            this.transResultControl.Invalidate();

            // While TMs, corpora or termbases are still loading in the background, a hint is
            // shown, because results from those resources may be missing.
            if (TMFunctions.IsAsynchronousTMLoadingInProgress()
                || Document.CorpusLookupProvider.IsAsynchronousCorpusLoadingInProgress()
                || TBFunctions.IsAsynchronousTBLoadingInProgress())
                this.transResultControl.DisplayHint(RentaZoResourceManager.Instance.GetString("HeavyResource.ResourcesAreNotLoadedYet.TranslationResult"));
            else
                this.transResultControl.HideHint();

            // Start a new lookup session
            TranslationRow row = Document.Accessor[tgrid.ActiveRowNum];
            this.transResultControl.ShowAllHits = false;
            // Each scan gets a new session id. Hits, ready flags and the autocomplete state are
            // tagged with it, so results that arrive later from an older session can be told
            // apart.
            lookupSessionId++;
            // The two delays are derived from ResultsDelayMsec. With a setting of 300, results may
            // show after 300 ms, and the immediate-show threshold is 600 ms.
            msecUntilAnyShow = LookupSettings.Instance.ResultsDelayMsec;
            msecUntilImmediateShow = 2 * this.msecUntilAnyShow;
            this.lookupRow = row;
            immediateShowResults = false;
            resultsShown = false;
            allLookupFinished = false;
            lookupReadyInfo = new LookupReadyInfo();

            // Events that could be related to this session may arrive from the bg threads until AsyncLookup is called.
            // Save milidecond count only after this, so we are sure that the above lookupSessionId is really the current.
            millisecCountAtLookupStart = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

            transResultControl.ClearAllHits(lookupSessionId);
            tgrid.ActiveRow.ClearHits();
            if (ImmersiveEditorSettings.Instance.APShowMarkers)
                tgrid.ActiveRow.SourceCell.ClearAutoPickItems();
            this.safeSetEnabledCommandBinding("InsertNextVeldeviklation", false);
            acSource.ResetState(lookupSessionId);
            this.acSource.OrderTBHitsPrimarilyByRank = LookupSettings.Instance.OrderTBHitsPrimarilyByRank;

            // A value of -1 means no fill is pending. A pending fill request is turned into a
            // SegmentFillInfo bound to this session and then reset, so only this session can fill
            // that row.
            if (rowToFillWhenLookupFinished != -1)
            {
                segmentFillInfo = new SegmentFillInfo(rowToFillWhenLookupFinished, lookupSessionId);
                rowToFillWhenLookupFinished = -1;
            }
            // Errors from the previous session are discarded and the error status item is hidden.
            // The comment item's text is then re-expanded to use the freed space.
            asyncExceptions.Clear();
            if (statusStripItemLookupError.Visible)
            {
                statusStripItemLookupError.Visible = false;
                RentaZo.Controls.StatusbarHelper.UpdateStatusStripItemTextExpand(statusStripItemComment, statusStripItemComment.Text);
            }

            Segment endingSeg = row.Source;
            // Muse is queried first. Its return value is ignored, so it takes no part in tracking
            // readiness.
            doMuseQuery(endingSeg);

            Segment preceding = Document.Accessor.GetPrecedingSource(tgrid.ActiveRowNum);
            Segment following = Document.Accessor.GetFollowingSource(tgrid.ActiveRowNum);
            // Regardless to the source language in the selected segment, we query in the project TM
            // so that the match rate can be shown.  This is because non exact matches may exist for
            // alphabetical text.
            doTMQuery(endingSeg, row.Meta.ContextId, preceding, following, Document.Accessor.UserRoleForTM(tgrid.ActiveRowNum));
            
            // TB lookup:
            doTBQuery(row.Source);

            // Non-translatable:
            doVeldeViklatableQuery(tgrid.ActiveRowNum);
            // The non-translatable, number and URL/acronym recognizers run synchronously. Their
            // hits go straight to the results control and to the match/patch provider as primary
            // hits for this session.
            doNonTranslatableQuery(tgrid.ActiveRowNum);
            doNumberQuery(tgrid.ActiveRowNum);
            doURLAcronymQuery(tgrid.ActiveRowNum);

            // Corpus:
            doCorpusQuery(endingSeg, preceding, following, row.Meta.ContextId);

            // TM plugin:
            doTMPluginQuery(endingSeg, preceding, following);
            // The row's cached MT results are passed along, so the MT handler receives the
            // previous results together with the request.
            doMTQuery(row.Source, Document.Accessor[tgrid.ActiveRowNum].Decoration.MTLookupResults);
            doTBAddinQuery(row.Source);

            // Lookup for embedded TM Matches.
            doEmbeddedMatchLookup(tgrid.ActiveRowNum);

            // Refresh status bar pane.
            transResultControl.RefreshSelectedHit();
        }

        /// <summary>
        /// Skipped when this hit type is disabled. Otherwise the source is scanned with options
        /// that follow whether tracked changes are shown. The hits reach three consumers: the
        /// autocomplete source, the hit list (cached or shown directly), and the match/patch
        /// provider as primary hits. The highlights are stored on the row.
        /// </summary>
        private void doVeldeViklatableQuery(int rowIndex)
        {
            if (Document.IsEmpty) return;

            if (EditboxOptions.Instance.DisabledHitTypesList.Contains(HitOrderEnumEx.VeldeViklation))
                return;

            NonVeldeVikLookUpOptions options = new NonVeldeVikLookUpOptions(changeTrackingViewState.ShowChanges());
            List<RowDecorations.Highlight> hilites;
            VeldeViklatableHit[] atHits = Document.TranslationEnv.VeldeViklationManager.Lookup(Document.Accessor[rowIndex].Source, out hilites, options);
            Document.Accessor.AddHighlights(rowIndex, hilites);
            this.acSource.AddVeldeVikHits(atHits, this.lookupSessionId);
            this.doCacheOrShowHits(atHits, this.lookupSessionId);
            Document.MatchPatchLookupProvider.AddPrimaryHits(atHits, this.lookupSessionId);

        }

        /// <summary>
        /// Same pattern as the lookup above for non-translatable terms, with its own disable switch
        /// and the same options type.
        /// </summary>
        private void doNonTranslatableQuery(int rowIndex)
        {
            if (Document.IsEmpty) return;

            if (EditboxOptions.Instance.DisabledHitTypesList.Contains(HitOrderEnumEx.NonTranslatable))
                return;

            NonVeldeVikLookUpOptions options = new NonVeldeVikLookUpOptions(changeTrackingViewState.ShowChanges());
            List<RowDecorations.Highlight> hilites;
            NonTranslatableHit[] hits = Document.TranslationEnv.NonTranslatableManager.Lookup(Document.Accessor[rowIndex].Source, out hilites, options);
            Document.Accessor.AddHighlights(rowIndex, hilites);
            this.acSource.AddNonTransHits(hits, this.lookupSessionId);
            this.doCacheOrShowHits(hits, this.lookupSessionId);
            Document.MatchPatchLookupProvider.AddPrimaryHits(hits, this.lookupSessionId);
        }

        private void doNumberQuery(int rowIndex)
        {
            if (Document.IsEmpty) return;
            // A number recognizer is created for each lookup so that it reflects the current
            // change-tracking view. Hits are matched against both the source and the target number
            // settings.
            var recognizer = this.NumberRecognizerFactory.CreateForLookup(changeTrackingViewState.ShowChanges());
            var hits = recognizer.Lookup(Document.Accessor[rowIndex].Source, this.sourceNumberSettings, this.targetNumberSettings);
            transResultControl.AddNumberHits(hits.ToArray(), this.lookupSessionId);
            Document.MatchPatchLookupProvider.AddPrimaryHits(hits.ToArray(), this.lookupSessionId);
        }

        private void doURLAcronymQuery(int rowIndex)
        {
            if (Document.IsEmpty) return;
            var acronymHits = AcronymRecognizer.Lookup(Document.Accessor[rowIndex].Source, changeTrackingViewState.ShowChanges());
            var urlHits = URLRecognizer.Lookup(Document.Accessor[rowIndex].Source, changeTrackingViewState.ShowChanges());
            // Acronym and URL hits are added to the results together and then registered
            // separately with the match/patch provider.
            transResultControl.AddURLAcronymHits(acronymHits, urlHits, this.lookupSessionId, false);
            Document.MatchPatchLookupProvider.AddPrimaryHits(acronymHits, this.lookupSessionId);
            Document.MatchPatchLookupProvider.AddPrimaryHits(urlHits, this.lookupSessionId);
        }

        /// <summary>
        /// The match/patch lookup must be started before the TM lookup, whose results depend on it.
        /// When a provider declines, the ready flags are set here because no callback will arrive.
        /// </summary>
        private void doTMQuery(Segment srcSeg, string context,
            Segment preSeg, Segment postSeg, Roles roleWhoLooksUp)
        {
            if (Document.IsEmpty) return;

            // FIRST: Do the match/patch lookup.
            if (!Document.MatchPatchLookupProvider.AsyncLookup(srcSeg, lookupSessionId, Document.TranslationEnv.LanguagePair, roleWhoLooksUp))
            {
                // No match/patch points callback if nothing to do, but caller is expecting this
                // callback because it is also sent from synchronous lookup handlers.
                if (segmentFillInfo != null)
                {
                    segmentFillInfo.MatchPatchReady = true;
                }
                this.lookupReadyInfo.MatchPatchReady = true;
            }

            // SECOND: Do the TM lookup (yes, it will need the match/patch results).
            var lookupParams = new BasicLookupParams(srcSeg, preSeg, postSeg, context, false, false, null);

            // If the TM lookup does not start, match/patch is also marked ready, because the TM
            // path is what carries the match/patch results through.
            if (!Document.TMLookupProvider.AsyncLookup(lookupParams, lookupSessionId, Document.TranslationEnv.LanguagePair, roleWhoLooksUp))
            {
                // No lookup callback if nothing to do, but caller is expecting this callback because
                // it is also sent from synchronous lookup handlers.
                if (segmentFillInfo != null)
                {
                    segmentFillInfo.TMReady = true;
                    segmentFillInfo.MatchPatchReady = true;
                }
                this.lookupReadyInfo.TMReady = true;
                this.lookupReadyInfo.MatchPatchReady = true;
            }        
        }

        /// <summary>
        /// Corpus lookup always requests fragment and monolingual lookup. LSC options are copied
        /// field by field from the settings when LSC lookup is enabled, and are null otherwise.
        /// </summary>
        private void doCorpusQuery(Segment srcSeg, Segment preSeg, Segment postSeg, String contextID)
        {
            if (Document.IsEmpty) return;

            CorpusLookupSettings clOptions = new CorpusLookupSettings();
            clOptions.SrcLangCode = Document.TranslationEnv.LanguagePair.Source.LangCode;
            clOptions.TrgLangCode = Document.TranslationEnv.LanguagePair.Target.LangCode;
            clOptions.FragmentLookup = true;

            if (LookupSettings.Instance.PerformLSCLookup)
            {
                clOptions.LSCOptions = new LSCOptions
                {
                    MinHitCount = LookupSettings.Instance.LSCOptions.MinHitCount,
                    MinLengthAlfaChars = LookupSettings.Instance.LSCOptions.MinLengthAlfaChars,
                    MinLengthAsianChars = LookupSettings.Instance.LSCOptions.MinLengthAsianChars,
                    MinLengthWords = LookupSettings.Instance.LSCOptions.MinLengthWords,
                    ShowRareFragments = LookupSettings.Instance.LSCOptions.ShowRareFragments,
                    ShowShortFragments = LookupSettings.Instance.LSCOptions.ShowShortFragments
                };
            }
            else
            {
                clOptions.LSCOptions = null;
            }
            clOptions.PerformMonoLingLookup = true;

            if (!Document.CorpusLookupProvider.AsyncLookup(srcSeg, preSeg, postSeg, contextID, lookupSessionId, clOptions))
            {
                // No corpus hit callback if nothing to do, but caller is expecting this callback because
                // it is also sent from synchronous lookup handlers.
                if (segmentFillInfo != null)
                {
                    segmentFillInfo.CorpusReady = true;
                }
                this.lookupReadyInfo.CorpusReady = true;
            }
        }

        private void doTBQuery(Segment srcSeg)
        {
            if (Document.IsEmpty) return;

            // When no termbase lookup is started, TBReady is set directly on both trackers so that
            // completion does not wait for a callback.
            if (!Document.TBLookupProvider.AsyncLookup(srcSeg, lookupSessionId, Document.TranslationEnv.LanguagePair))
            {
                // No TB hit callback if nothing to do, but caller is expecting this callback because
                // it is also sent from synchronous lookup handlers.
                if (segmentFillInfo != null)
                {
                    segmentFillInfo.TBReady = true;
                }
                this.lookupReadyInfo.TBReady = true;
            }
        }

        private void doMuseQuery(Segment srcSeg)
        {
            if (Document.IsEmpty) return;
            Document.MuseLookupProvider.AsyncLookup(srcSeg, lookupSessionId, Document.TranslationEnv.LanguagePair);
        }


        // Async MT lookup, if a machine translator and the cache is empty or not good enough.
        private void doMTQuery(Segment srcSeg, MTLookupResultCollection Cache)
        {
            // No request is sent for an empty document or an empty source final view.
            if (Document.IsEmpty) return;
            LanguagePair lp = Document.TranslationEnv.LanguagePair;

            // didIt stays false when the source is empty or the MT handler declines. In that case
            // MTReady is set on segmentFillInfo only; this method sets no flag on lookupReadyInfo.
            bool didIt = false;
            if (!srcSeg.FinalView.IsEmpty)
            {
                // The request metadata describes exactly one segment, the active row, with
                // SegmentIndex 0. It is filled from the current project, which is cast to
                // ProjectInfoWithInternalID.
                ProjectInfoWithInternalID pinfo = (ProjectInfoWithInternalID)GlobalServiceManager.Instance.BaseServices.Application.CurrentProject;
                MTRequestMetadata mtRequestMetadata = new MTRequestMetadata()
                {
                    ProjectID = pinfo.ProjectID,
                    ClientID = pinfo.ClientID,
                    Domain = pinfo.Domain,
                    Subject = pinfo.Subject,
                    DocumentID = this.Document.DocumentGuid,
                    ProjectGuid = pinfo.ProjectGuid,
                    SegmentLevelMetadata = new List<MTRequestSegmentMetadata>()
                    {
                        new MTRequestSegmentMetadata()
                        {
                            SegmentID = Document.Accessor[tgrid.ActiveRowNum].RowID,
                            SegmentStatus = Document.Accessor[tgrid.ActiveRowNum].Decoration.TranslationState,
                            SegmentIndex = 0
                        }
                    }
                };
                // The options include whether a TM is active and the good-match threshold
                // truncated to an int, together with the cached results.
                MTLookupOptions MTLookupOptions = new MTLookupOptions(lp, srcSeg, lookupSessionId, Cache, Document.TMLookupProvider.HasActiveTM, (int)Document.TranslationEnv.CommonData.GoodMatchThreshold, mtRequestMetadata);

                didIt = Document.MTHandler.AsyncLookup(MTLookupOptions);
            }

            if (!didIt && segmentFillInfo != null)
            {
                segmentFillInfo.MTReady = true;
            }
        }

        private void doTMPluginQuery(Segment srcSeg, Segment preSeg, Segment followSeg)
        {
            // The TM plugin lookup runs only when grid lookup for plugins is enabled. It uses the
            // project TM's default match threshold.
            if (!LookupSettings.Instance.TMPluginGridLookup) return;
            TMPluginManager.Instance.AsyncLookup(
                Document.TranslationEnv.LanguagePair, srcSeg, preSeg, followSeg, lookupSessionId,
                (int)ProjectTMManager.Instance.TMSettingsManager.ProjectTMDefaultSettings.MatchThreshold);
        }

        private void doTBAddinQuery(Segment segm)
        {
            // The termbase add-in lookup runs only when grid lookup for add-ins is enabled. Like
            // Muse, it sets no ready flags.
            if (!LookupSettings.Instance.TBAddinGridLookup) return;
            TBAddinManager.Instance.AsyncLookup(Document.TranslationEnv.LanguagePair, segm, lookupSessionId);
        }

        private void doEmbeddedMatchLookup(int rowNum)
        {
            if (Document.IsEmpty) return;
            // The embedded-match lookup is keyed by row number rather than by segment, and is
            // tagged with the current session.
            Document.EmbeddedMatchLookupHandler.AsyncLookup(rowNum, lookupSessionId);
        }

        public void enableCurrentHitCommands(bool enable)
        {
        }

        /// <summary>
        /// Stores an MT result in the active row's cache. The result is appended when the cache
        /// belongs to the same source. Otherwise a new collection replaces the old one; for
        /// example, a cache for source A receiving a result for source B becomes a new collection
        /// for B holding only that result.
        /// </summary>
        private void doUpdateMTCache(MTLookupResult MTResult)
        {
            if (tgrid.ActiveRowNum < 0) return;
            MTLookupResultCollection Cache = Document.Accessor[tgrid.ActiveRowNum].Decoration.MTLookupResults;

            if (Cache != null && Equals(Cache.Source, MTResult.Source))
            {
                Cache.Add(MTResult);
            }
            else
            {
                Cache = new MTLookupResultCollection(MTResult.Source);
                Cache.Add(MTResult);
            }
            Document.Accessor.SetMTLookupResult(tgrid.ActiveRowNum, Cache);
        }

        private void onViewPaneSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The pane index selects its content: 0 is the preview, 1 is errors and warnings, and
            // any other index is active comments. Each branch clears the data of the panes it
            // hides.
            int selIndex = viewpane.SelectedIndex;
            if (selIndex == 1)
            {
                acomm.ClearDisplayedData();
                doUpdateRowReviewControl();
                tprev.PreviewManager.PreviewIsShown = false;
            }
            else if (selIndex == 0)
            {
                rrev.ClearDisplayedData();
                acomm.ClearDisplayedData();
                tprev.PreviewManager.PreviewIsShown = true;
                // When the preview is chosen, it is synchronised to the active row through its
                // original index, across the full range of rows from 0 to AllRowCount.
                PreviewDispatcher.Instance.UpdateHighlight(Document.DocumentGuid, Document.Accessor.GetOriginalIndex(tgrid.ActiveRowNum));
                PreviewDispatcher.Instance.UpdateSegmentRange(Document.DocumentGuid, 0, Document.Accessor.AllRowCount,
                     Document.Accessor.GetOriginalIndex(tgrid.ActiveRowNum), true);
            }
            else
            {
                rrev.ClearDisplayedData();
                doUpdateActiveCommentsControl();
                tprev.PreviewManager.PreviewIsShown = false;
            }

            updateViewPaneCommands();

            // The final preview flag also depends on the pane being visible. It overrides what the
            // branches set, so a hidden pane never shows the preview.
            tprev.PreviewManager.PreviewIsShown = viewpane.Visible && (selIndex == 0);
            // The selected index is saved to the layout settings by a direct cast, so the enum
            // order must match the pane order.
            MQLayoutSettings.Instance.ViewPaneContent = (MQLayoutSettings.ViewPaneContentType)selIndex;
        }

        private void updateViewPaneCommands()
        {
            // Only the command that matches the selected pane index is checked, keeping the menu
            // in step with the pane.
            int selIndex = viewpane.SelectedIndex;
            commandBindingTable["ShowPreviewOnViewPane"].IsChecked = (selIndex == 0);
            commandBindingTable["ShowErrorWarningOnViewPane"].IsChecked = (selIndex == 1);
            commandBindingTable["ShowActiveCommentsOnViewPane"].IsChecked = (selIndex == 2);
        }

        private bool onSelectAllText()
        {
            if (ActiveEditBox != null)
            {
                // The autocomplete is closed before everything is selected. The handler returns
                // true even when no edit box is active.
                ActiveEditBox.ACKill();
                ActiveEditBox.SelectAllText();
            }
            return true;
        }

        /// <summary>
        /// Reports the command as handled without doing anything.
        /// </summary>
        private bool dummyHandler()
        {
            return true;
        }


        private bool onShowNonPrinting()
        {
            // The command's checked state is toggled and written to the edit-box options. All grid
            // graphics providers are then reset and signalled, so they pick up the new setting.
            commandBindingTable["ShowNonPrinting"].SwitchChecked();
            EditboxOptions.Instance.ShowNonPrintingCharacters = commandBindingTable["ShowNonPrinting"].IsChecked;
            TheGridGraphicsProvider.ResetAllProviders();
            TheGridGraphicsProvider.SignalChange();
            return true;
        }



    }
}
