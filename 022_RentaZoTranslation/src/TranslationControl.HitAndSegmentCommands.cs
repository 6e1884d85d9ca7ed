/*
 * Carries out editor commands on the translation grid and on the selected result hit. Hit commands
 * read the hit at the active row of transResultControl's hits list. They test it against TM,
 * termbase and external terminology hit types, then open an edit dialog, a confirmation or a web
 * page. After any change they call onForceScanSegment, so the hit list is rebuilt from the stored
 * data. Segment commands move through, filter, split or join grid rows. Split and join wrap the
 * document change in OpenFullCopy/CloseFullCopy, then bring the grid rows back in line with the
 * document. Nearly every handler returns true even when it does nothing; only the corpus command
 * and doGoToSegment can return false.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using System;
using System.Windows.Forms;
using UserSettings = RentaZo.Controls.Application.UserSettings;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation
{
  public partial class TranslationControl : AddTermEnabledControl, Antidote.IAntidoteContentSource, IUndoable, ISearchableControl,
      IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx,
      Controls.PreviewFramework.InternalPreview.IPreviewGuiContext, MouseSB.ISB, Controls.Editing.IChangeTrackerControl, ITranslationContext
  {
        /// <summary>
        /// Opens the edit path that fits the active hit's type. The type checks are separate if
        /// blocks, not else-if, so each block tests the same hit on its own. Returns true in every
        /// case, including when activation is needed or no hit row is active (-1).
        /// </summary>
        private bool onHitEdit()
        {
            if (ActivationChecker.NeedsActivation()) return true;
            int activeRowNum = transResultControl.TranslationHitsControl.ActiveRowNum;
            if (activeRowNum == -1) return true;

            ITextPairProvider activeHit = transResultControl.TranslationHitsControl.Source[activeRowNum];

            TMHitClient tmHit = activeHit as TMHitClient;
            if (tmHit != null)
            {
                using (EditTMEntryForm f = new EditTMEntryForm())
                {
                    // Without a loaded document the role falls back to default(Roles). The role
                    // the accessor reports is keyed by the grid's ActiveRowNum, not by the hit
                    // row.
                    Roles userRole = Document != null ? Document.Accessor.UserRoleForTM(ActiveRowNum) : default(Roles);
                    // The dialog is shown only when Init succeeds, but the selected hit is
                    // refreshed either way. onEditTMEntyChangeCommited is handed over as the
                    // callback for committed changes.
                    if (f.Init(tmHit.GetEntry(), tmHit.ProjectInfo, userRole, onEditTMEntyChangeCommited))
                    {
                        f.ShowDialog();
                    }
                    transResultControl.RefreshSelectedHit();
                }
            }

            TBHitWithTopics qTBHit = activeHit as TBHitWithTopics;
            if (qTBHit != null && qTBHit.TBHit != null)
            {
                // Updates the remote registration for this hit's termbase GUID before either edit
                // path runs.
                RentaZo.Termbase.ProjectTBManager.Instance.UpdateRemoteRegistrations(new Guid[] { qTBHit.TBHit.ProjectInfo.GlobalInfo.Guid }, false, true);

                // show edit dialog for non-qTerm glossaries
                if (!qTBHit.TBHit.ProjectInfo.GlobalInfo.IsQTerm)
                {
                    using (RentaZo.Termbase.GUI.EditTBEntryForm f = RentaZo.Termbase.GUI.EditTBEntryForm.CreateForEdit(
                                qTBHit.TBHit.Entry,
                                qTBHit.TBHit.GetText1.FinalView.PlainText,
                                qTBHit.TBHit.GetText2.FinalView.PlainText,
                                qTBHit.TBHit.SourceLanguage,
                                qTBHit.TBHit.TargetLanguage,
                                qTBHit.TBHit.ProjectInfo,
                                qTBHit.TBHit.ProjectInfo.GlobalInfo.LanguageNewDefaultOptions, 
                                this.Document.GetSourceLanguageCode(),
                                this.Document.GetTargetLanguageCode()))
                    {
                        // refresh only when TB is edited
                        if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // Flushes the active grid row first so pending edits are not lost.
                            // Then it clears highlights on every document row and redraws the full
                            // view, so term marks come back from the rescan and not from stale
                            // state.
                            this.tgrid.FlushRow(this.tgrid.ActiveRowNum);
                            for (int i = 0; i < this.Document.RowCount; i++)
                            {
                                this.Document.Accessor.ClearHighlights(i);
                            }
                            this.ForceUpdateFullView();
                            this.onForceScanSegment();
                        }
                    }
                }
                else
                {
                    // open browser window to edit qTerm entry
                    if (!Security.ClientSessionManager.Instance.HasValidActiveSession(qTBHit.TBHit.ProjectInfo.GlobalInfo.Url))
                        Security.ClientSessionManager.Instance.GetActiveSessionKey(qTBHit.TBHit.ProjectInfo.GlobalInfo.Url);

                    // Set only for local copy projects, where the web page needs the online
                    // document's project GUID. Otherwise it stays null.
                    Guid? parentProjectGuid = null;
                    if (Document.Accessor.ProjectContext.IsLocalCopyProject)
                        parentProjectGuid = Document.Accessor.ProjectContext.OnlineDocumentProjectGuid;

                    // The rescan runs only when the browser form reports true.
                    if (RentaZo.Termbase.GUI.QTermWebBrowserForm.ShowEditEntryPage(qTBHit.TBHit.QTermWebAddress, qTBHit.TBHit.ProjectInfo.Guid,
                                                                             qTBHit.TBHit.SourceTBName, qTBHit.TBHit.Entry.ID,
                                                                             qTBHit.TBHit.SourceLanguage, qTBHit.TBHit.TargetLanguage,
                                                                             qTBHit.TBHit.ProjectInfo.GlobalInfo.Url, parentProjectGuid))
                    {
                        onForceScanSegment();
                    }
                }
            }

            RentaZo.Termbase.Common.TerminologyHit taasClientHit = activeHit as RentaZo.Termbase.Common.TerminologyHit;
            if (taasClientHit != null)
            {
                // Hits from the plugin with ID "TaasClient" are edited in the desktop form built
                // from the hit's XML. The refresh steps below are the same as the termbase branch.
                if (taasClientHit.PluginID == "TaasClient")
                {
                    using (RentaZo.Termbase.GUI.EditTBEntryForm f = RentaZo.Termbase.GUI.EditTBEntryForm.CreateForTaasEdit(taasClientHit.XML, Document.GetSourceLanguageCode(), Document.GetTargetLanguageCode()))
                    {
                        // refresh only when TB is edited
                        if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            this.tgrid.FlushRow(this.tgrid.ActiveRowNum);
                            for (int i = 0; i < this.Document.RowCount; i++)
                            {
                                this.Document.Accessor.ClearHighlights(i);
                            }
                            this.ForceUpdateFullView();
                            this.onForceScanSegment();
                        }
                    }
                }
                else
                {
                    System.Uri editUrl;
                    // For other plugins the add-in manager supplies an edit URL. It is opened with
                    // the shell only if it parses as an absolute URI; otherwise nothing happens
                    // and no message is shown.
                    bool uriValid = System.Uri.TryCreate(RentaZo.Termbase.TBAddin.TBAddinManager.Instance.GetModifyTermsUrl(taasClientHit.PluginID, taasClientHit.ExternalId), System.UriKind.Absolute, out editUrl);
                    if (uriValid)
                    {
                        System.Diagnostics.Process.Start(editUrl.OriginalString);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Delegates to onInsertCurrentHit, the same call onHitConcordance makes.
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
        /// Returns false when the grid is empty, no grid row is active, no hit row is active, or
        /// the active hit is not a CorpusHit. Otherwise it returns the result of opening the hit in
        /// its corpus documents.
        /// </summary>
        private bool onHitOpenInCorpusDocument()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1) return false;
            if (transResultControl.TranslationHitsControl.ActiveRow == null) return false;
            var corpusHit = transResultControl.TranslationHitsControl.ActiveRow.Data as CorpusHit;
            return corpusHit == null ? false : doHitOpenInCorpusDocuments(corpusHit);
        }

        /// <summary>
        /// Asks for a Yes/No confirmation before deleting the active TM entry or termbase entry,
        /// then rescans so the deleted hit disappears. A No answer leaves everything unchanged.
        /// Returns true on every path.
        /// </summary>
        private bool onHitDelete()
        {
            if (ActivationChecker.NeedsActivation()) return true;

            int activeRowNum = transResultControl.TranslationHitsControl.ActiveRowNum;
            if (activeRowNum == -1) return true;

            ITextPairProvider activeHit = transResultControl.TranslationHitsControl.Source[activeRowNum];

            TMHitClient tmHit = activeHit as TMHitClient;
            if (tmHit != null)
            {
                string msg = RentaZoResourceManager.Instance.GetString("Translation.ConfirmDeleteTMEntry.Text");
                string caption = RentaZoResourceManager.Instance.GetString("Translation.ConfirmDeleteTMEntry.Caption");
                // Shows the mouse cursor before the modal message box so the user can click its
                // buttons.
                MouseCursor.Show();
                DialogResult dr = MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    // Deletes by the entry's key within the hit's own TM project.
                    TranslationMemory.ProjectTMManager.Instance.DeleteEntry(tmHit.GetEntry().Key, tmHit.ProjectInfo);
                    onForceScanSegment();
                }
            }

            RentaZo.Termbase.Common.TBHitWithTopics qTBHit = activeHit as RentaZo.Termbase.Common.TBHitWithTopics;
            if (qTBHit != null)
            {
                string msg = RentaZoResourceManager.Instance.GetString("Translation.ConfirmDeleteTBEntry.Text");
                string caption = RentaZoResourceManager.Instance.GetString("Translation.ConfirmDeleteTBEntry.Caption");
                MouseCursor.Show();
                DialogResult dr = MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    // Unlike onHitEdit, this branch does not check that TBHit is non-null.
                    RentaZo.Termbase.ProjectTBManager.Instance.DeleteEntry(qTBHit.TBHit.Entry, qTBHit.TBHit.ProjectInfo);
                    onForceScanSegment();
                }
            }
            return true;
        }

        /// <summary>
        /// Removes one term from a clone of the hit's entry. The term is picked by the hit's
        /// SourceTermIndex or TargetTermIndex in the matching language, and the clone is saved
        /// through ProjectTBManager. For example, if the target language holds terms [A, B] and
        /// TargetTermIndex is 1, B is removed and the entry is stored with [A].
        /// </summary>
        private void doRemoveTermAlternativeFromTBHit(bool isSource, RentaZo.Termbase.Common.TBHit tbHit)
        {
            RentaZo.Termbase.Common.TBEntry entry = tbHit.Entry.Clone();
            if (isSource)
            {
                entry.Languages[tbHit.SourceLanguage].Terms.RemoveAt(tbHit.SourceTermIndex);
            }
            else
            {
                entry.Languages[tbHit.TargetLanguage].Terms.RemoveAt(tbHit.TargetTermIndex);
            }
            RentaZo.Termbase.ProjectTBManager.Instance.UpdateEntry(entry, tbHit.ProjectInfo);
            onForceScanSegment();
        }

        /// <summary>
        /// Shared by the source and target delete-alternative commands; isSource picks the
        /// language, the confirmation text and the term index.
        /// </summary>
        private void doDeleteTermAlternative(bool isSource)
        {
            if (ActivationChecker.NeedsActivation()) return;

            int activeRowNum = transResultControl.TranslationHitsControl.ActiveRowNum;
            if (activeRowNum == -1) return;

            ITextPairProvider activeHit = transResultControl.TranslationHitsControl.Source[activeRowNum];

            RentaZo.Termbase.Common.TBHitWithTopics qTBHit = activeHit as RentaZo.Termbase.Common.TBHitWithTopics;
            if (qTBHit != null && qTBHit.TBHit != null)
            {
                RentaZo.Termbase.Common.TBEntryInfo curEntryInfo = RentaZo.Termbase.ProjectTBManager.Instance.EntryInfo;
                var qTermHitLanguageCode = isSource ? qTBHit.TBHit.SourceLanguage : qTBHit.TBHit.TargetLanguage;
                var qTermHitLanguageName = isSource ? qTBHit.TBHit.GetText1.FinalView.PlainText : qTBHit.TBHit.GetText2.FinalView.PlainText;
                // With no language code on the hit there is no term list to inspect, so the
                // command ends silently.
                if (qTermHitLanguageCode == null)
                    return;
                // Fewer than two terms means the hit's term is the only one in that language. The
                // special form then offers a choice: Yes opens the entry editor through onHitEdit,
                // No removes the term anyway, and any other result does nothing.
                if (qTBHit.TBHit.Entry.Languages[qTermHitLanguageCode].Terms.Count < 2)
                {
                    using (DeleteTermAlternativeForm form = new DeleteTermAlternativeForm())
                    {
                        switch (form.ShowDialog())
                        {
                            case DialogResult.Yes:
                                onHitEdit();
                                break;
                            case DialogResult.No:
                                doRemoveTermAlternativeFromTBHit(isSource, qTBHit.TBHit);
                                break;
                        }
                    }
                    return;
                }
                // With two or more terms the normal confirmation is used. Its text key differs for
                // source and target, but the caption is shared.
                string resourceKey = isSource ? "Translation.ConfirmDeleteTBSourceAlternative.Text" : "Translation.ConfirmDeleteTBTargetAlternative.Text";

                string warningText = RentaZoResourceManager.Instance.GetString(resourceKey);
                string caption = RentaZoResourceManager.Instance.GetString("Translation.ConfirmDeleteTBAlternative.Caption");
                MouseCursor.Show();
                DialogResult dr = MessageBox.Show(this.ParentForm, warningText, caption,
                                                   MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr != DialogResult.Yes)
                    return;

                doRemoveTermAlternativeFromTBHit(isSource, qTBHit.TBHit);
            }
        }

        private bool onHitDeleteSourceAlternative()
        {
            doDeleteTermAlternative(true);
            return true;
        }

        private bool onHitDeleteTargetAlternative()
        {
            doDeleteTermAlternative(false);
            return true;
        }

        private bool onDisplayAllHits()
        {
            transResultControl.OnDisplayAllHits();
            return true;
        }

        /// <summary>
        /// Adds the selected source and target text of the active grid row as a new term
        /// alternative on the active hit. Returns true when activation is needed, no hit or grid
        /// row is active, or the grid is empty.
        /// </summary>
        private bool onHitAddSelectionAsAlternative()
        {
            if (ActivationChecker.NeedsActivation())
                return true;

            int activeRowNum = transResultControl.TranslationHitsControl.ActiveRowNum;
            if (activeRowNum == -1) return true;

            if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1) return true;

            ITextPairProvider activeHit = transResultControl.TranslationHitsControl.Source[activeRowNum];
            // Calls ACKill on the active target cell, when there is one, before the selection is
            // read.
            if (ActiveTargetCell != null) ActiveTargetCell.ACKill();
              
            RentaZo.Termbase.Common.TBHitWithTopics qTBHit = activeHit as RentaZo.Termbase.Common.TBHitWithTopics;
            if (qTBHit != null && qTBHit.TBHit != null)
            {
                Controls.EditBox.EditContent sourceContent = tgrid.ActiveRow.SourceCell.SelectedContent;
                Controls.EditBox.EditContent targetContent = tgrid.ActiveRow.TargetCell.SelectedContent;

                // Trimmed TagSplitText of each cell's selection becomes the proposed term. Either
                // side can be empty if nothing is selected in that cell.
                string sourceText = sourceContent.TagSplitText.Trim();
                string targetText = targetContent.TagSplitText.Trim();

                RentaZo.Termbase.Common.TBEntryInfo curEntryInfo = RentaZo.Termbase.ProjectTBManager.Instance.EntryInfo;
                // The termbase must contain both language names from ProjectTBManager's current
                // EntryInfo. If either is missing, a warning is shown instead of the add-term
                // form.
                if (qTBHit.TBHit.ProjectInfo.GlobalInfo.Languages.Contains(curEntryInfo.sourceLangName)
                        && qTBHit.TBHit.ProjectInfo.GlobalInfo.Languages.Contains(curEntryInfo.targetLangName))
                {
                    // The language pair comes from the hit, while the check above uses EntryInfo's
                    // language names.
                    Common.LanguagePair languagePair = new Common.LanguagePair(qTBHit.TBHit.SourceLanguage, qTBHit.TBHit.TargetLanguage);
                    using (RentaZo.Termbase.GUI.EditTBEntryForm f = RentaZo.Termbase.GUI.EditTBEntryForm.CreateForAddTerm(qTBHit.TBHit.Entry, sourceText, targetText, qTBHit.TBHit.ProjectInfo, languagePair))
                    {
                        if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            onForceScanSegment();
                        }
                    }
                }
                else
                {
                    string msg = RentaZoResourceManager.Instance.GetString("Termbase.AddSelectionAsAlternative.LanguageError.text");
                    string caption = RentaZoResourceManager.Instance.GetString("Termbase.AddSomething.MissingLanguage.caption");
                    MouseCursor.Show();
                    MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            RentaZo.Termbase.Common.TerminologyHit taasClientHit = activeHit as RentaZo.Termbase.Common.TerminologyHit;
            if (taasClientHit != null)
            {
                Controls.EditBox.EditContent sourceContent = tgrid.ActiveRow.SourceCell.SelectedContent;
                Controls.EditBox.EditContent targetContent = tgrid.ActiveRow.TargetCell.SelectedContent;

                string sourceText = sourceContent.TagSplitText.Trim();
                string targetText = targetContent.TagSplitText.Trim();

                System.Uri addTermUrl;
                // For external terminology hits, the add-in manager builds an add-terms URL from
                // the plugin ID, the external ID and both languages with their selected texts. It
                // is opened only if it is a valid absolute URI.
                bool uriValid = System.Uri.TryCreate(RentaZo.Termbase.TBAddin.TBAddinManager.Instance.GetAddTermsUrl(taasClientHit.PluginID, taasClientHit.ExternalId, taasClientHit.SourceLanguage, sourceText, taasClientHit.TargetLanguage, targetText), System.UriKind.Absolute, out addTermUrl);
                if (uriValid)
                {
                    System.Diagnostics.Process.Start(addTermUrl.OriginalString);
                }
            }

            return true;
        }

        /// <summary>
        /// Opens the autocorrect settings for the target language and pre-fills it with the
        /// selected text. That text is read from the application's active TranslationDocument,
        /// which may be a different control from this one.
        /// </summary>
        private bool onAutoCorrectConfig()
        {
            if (ActiveEditBox != null)
                ActiveEditBox.ACKill();

            TranslationDocument doc = MainWindowManager.Instance.ActiveDocument as TranslationDocument;
            string selectedText = null;
            if (doc != null)
            {
                selectedText = ((TranslationControl)doc.DocumentControl).SelectedText;
                // An empty selection is passed to the form as null, just like the case where there
                // is no active translation document.
                if (selectedText == string.Empty)
                    selectedText = null;
            }

            using (TranslationEnvironment.AutoCorrect.AutoCorrectSettingsForm form = new TranslationEnvironment.AutoCorrect.AutoCorrectSettingsForm())
            {
                form.Initialize(this.Document.TargetLangCode, this.Document.AutoCorrectResources, selectedText);
                form.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm);
            }
            return true;
        }

        private bool onAutoPropagationConfig()
        {
            // Unlike the other settings commands, this one does nothing while activation is
            // needed.
            if (ActivationChecker.NeedsActivation())
                return true;

            using (AutoPropagationSettingsForm form = new AutoPropagationSettingsForm())
            {
                form.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm);
            }
            return true;
        }

        private bool onPredictiveTypingConfig()
        {
            using (PredictiveTypingSettingsForm f = new PredictiveTypingSettingsForm(document.GetTargetLanguageCode()))
            {
                f.ShowDialog();
            }
            return true;
        }

        /// <summary>
        /// Looks up the selection from whichever cell the active column points to. The command
        /// receives an object array of trimmed text, a flag for target-side text, and the
        /// document's language pair. A rescan follows so the hit list reflects any change the
        /// lookup made.
        /// </summary>
        private bool onLookupTerm()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRow == null)
            {
                return true;
            }
            bool isTargetActive = tgrid.ActiveColumn == SourceOrTarget.Target;
            Controls.EditBox.IEditBox currentCell = isTargetActive ? tgrid.ActiveRow.TargetCell : tgrid.ActiveRow.SourceCell;
            currentCell.ACKill();
            string currentText = currentCell.SelectedContent.TagSplitText.Trim();
            ApplicationFramework.DefaultCommandHandler.Instance.ExecuteCommand(this, ApplicationFramework.AppCommands.LookupTerm, (object)new object[] { currentText, isTargetActive, Document.TranslationEnv.LanguagePair });
            onForceScanSegment();
            return true;
        }

        /// <summary>
        /// Records a telemetry event when a logger is present, initialises web search for the
        /// current project if needed, then searches SelectedText with the document's web search
        /// manager and language pair.
        /// </summary>
        private bool onWebSearch()
        {
            rentazoTelemetryLogger?.TrackEvent(new Telemetry.WebSearchButtonEvent());

            if (TranslationEnvironment.WebSearch.WebSearchManager.IsInitializationRequired())
            {
                GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.InitializeWebSearch();
            }

            TranslationEnvironment.WebSearch.WebSearchData rules = Document.TranslationEnv.WebSearchManager.CurrentWebSearchRules;
            TranslationEnvironment.WebSearch.WebSearchManager.Search(SelectedText, Document.TranslationEnv.WebSearchManager, Document.TranslationEnv.LanguagePair);
            return true;
        }

        /// <summary>
        /// Finds the next or previous row that matches the user's go-to-next filter and moves the
        /// grid there, wrapping around at the ends. Returns false, without moving, when more than
        /// one row is selected or when no other row matches. In that second case a message is
        /// shown.
        /// </summary>
        private bool doGoToSegment(bool goUp, bool fillRowWhenLookupFinished)
        {
            if (tgrid.Sel1.SelectionLength > 1)
            {
                return false;
            }
            if (!tgrid.Focused)
            {
                tgrid.Focus();
            }
            bool rowFoundMatchingCondition = false;
            Common.RowFilterOptions options = RentaZo.Controls.Application.UserSettings.GotoNextOptions.Instance.GoToNextSettings;
            // The first pass starts next to the active row and runs to the end in the chosen
            // direction. With rows 0 to 9 and active row 7, a downward search tests 8 and 9.
            int destRowNum = goUp ? tgrid.ActiveRowNum - 1 : tgrid.ActiveRowNum + 1;
            while (destRowNum < Document.Accessor.RowCount && destRowNum >= 0)
            {
                if (Document.Accessor.RowMatchesFilter(destRowNum, options, null))
                {
                    rowFoundMatchingCondition = true;
                    break;
                }
                destRowNum += goUp ? -1 : +1;
            }
            if (!rowFoundMatchingCondition)
            {
                // In the 0 to 9 example with no match after 7, the wrap tests 0 through 6 and
                // stops at 7. Searching up from active row 2 tests 1 and 0 first, then 9 down to
                // 3.
                destRowNum = goUp ? Document.Accessor.RowCount - 1 : 0;
                // This second pass wraps around from the far end back toward the active row. The
                // active row itself is never tested. On a downward search, destRowNum starts at 0
                // and counts up. If the active row is -1, this loop ends at the last row.
                while (destRowNum != tgrid.ActiveRowNum && destRowNum < Document.Accessor.RowCount)
                {
                    if (Document.Accessor.RowMatchesFilter(destRowNum, options, null))
                    {
                        rowFoundMatchingCondition = true;
                        break;
                    }
                    destRowNum += goUp ? -1 : +1;
                }
            }
            if (!rowFoundMatchingCondition)
            {
                string caption = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.GotoNextSegment.NoMore.Caption");
                string text = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.GotoNextSegment.NoMore.Text");
                MouseCursor.Show();
                MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            else
            {
                if (fillRowWhenLookupFinished)
                {
                    // Stores the target row in rowToFillWhenLookupFinished when the caller asks
                    // for it; onGoToSegment passes false.
                    rowToFillWhenLookupFinished = destRowNum;
                }
                // After the move the selection is cleared, the target column is made active and
                // the anchor is reset, so the next edit starts in the target cell of the found
                // row.
                tgrid.ActiveRowNum = destRowNum;
                tgrid.Sel1.ClearSelection();
                tgrid.ActiveColumn = SourceOrTarget.Target;
                tgrid.SetAnchorToActive();
                return true;
            }
        }

        /// <summary>
        /// Works only on a single active row with no multi-row selection. It opens the comment
        /// editor, then sets the comment submenu and the grid's MarkMode to the last used comment
        /// category.
        /// </summary>
        private bool onAddComment()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRow == null ||
                 tgrid.Sel1.SelectionLength != 0)
            {
                return true;
            }
            tgrid.ActiveRow.EditComment();
            initCommentSubMenu(UserApplicationData.Instance.LastUsedCommentCategory);
            tgrid.MarkMode = (int) RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.LastUsedCommentCategory;
            return true;
        }

        /// <summary>
        /// Deletes the comments tied to guidOfCommentBelow on the active row, then resets the field
        /// to a new Guid so it no longer names those comments.
        /// </summary>
        private bool onDeleteComment()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRow == null ||
                tgrid.Sel1.SelectionLength != 0)
            {
                return true;
            }
            if (guidOfCommentBelow == new Guid())
                return true;
            else
            {
                tgrid.ActiveRow.DeleteComments(guidOfCommentBelow);
                guidOfCommentBelow = new Guid();
            }
            return true;
        }

        /// <summary>
        /// Uses the same guard as comments: it needs a non-empty grid, an active row and no
        /// multi-row selection.
        /// </summary>
        private bool onEditWarnings()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRow == null ||
                tgrid.Sel1.SelectionLength != 0)
            {
                return true;
            }
            tgrid.ActiveRow.EditWarnings();
            return true;
        }

        /// <summary>
        /// Uses the direction from GotoNextOptions and never marks the destination row for filling.
        /// </summary>
        private bool onGoToSegment()
        {
            if (tgrid.RowCount > 0)
            {
                doGoToSegment(RentaZo.Controls.Application.UserSettings.GotoNextOptions.Instance.GoToSegmentDirectionUp, false);
            }
            return true;
        }

        private bool onNextSegment()
        {
            tgrid.NextSegment();
            return true;
        }

        private bool onPrevSegment()
        {
            tgrid.PrevSegment();
            return true;
        }

        /// <summary>
        /// Saves pending edits, then applies the trimmed selection of the active edit box as a text
        /// filter on the active column's side.
        /// </summary>
        private bool onDynamicFilter()
        {
            FlushAndSave();
            if (tgrid.RowCount == 0 || tgrid.ActiveRow == null)
            {
                //Do not try to apply an empty dynamic filter when no filtering
                //is set on a null segment as it just flash the End User for 
                //no reason
                if (!transFilterControl.FilteringOptions.IsNoFiltering())
                    transFilterControl.ResetTextFilter();
                return true;
            }
            if (ActiveEditBox != null)
                ActiveEditBox.ACKill();

            // With no active edit box, the selection is treated as empty.
            string currentText = ActiveEditBox != null ? ActiveEditBox.SelectedContent.TagSplitText.Trim() : string.Empty;
            bool isSource = tgrid.ActiveColumn == SourceOrTarget.Source;

            //Else, either apply the current selection as filter or 
            //apply a no text filter
            if (string.IsNullOrEmpty(currentText))
            {
                // With nothing selected and no filter active, focus goes to the filter box for the
                // active side. If a filter is already active, the text filter is reset instead.
                if (transFilterControl.FilteringOptions.IsNoFiltering())
                    transFilterControl.SetFocus(isSource);
                else
                    transFilterControl.ResetTextFilter();
            }
            else
            {
                transFilterControl.ApplyTextFilter(currentText, isSource, true);
            }
            return true;
        }

        /// <summary>
        /// Lets the user pick a destination in a dialog. A non-negative row number moves there
        /// directly. A negative one falls back to onGoToSegment, which uses the go-to-next rules.
        /// Cancelling does nothing.
        /// </summary>
        private bool onGoToSegmentSettings()
        {
            using (var form = new GoToSegmentForm(Document))
            {
                form.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm);
                if (form.DialogResult != System.Windows.Forms.DialogResult.OK)
                    return true;

                if (form.DestinationRowNumber >= 0)
                {
                    var prevRowNumber = tgrid.ActiveRowNum;

                    tgrid.ActiveRowNum = form.DestinationRowNumber;

                    // check if the row selection was correct and the row display
                    if (!tgrid.ActiveRow.Visible)
                    {
                        tgrid.ActiveRowNum = prevRowNumber;

                        var caption = RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationControl.GoToSegment.InvisibleRow.Caption");
                        var text = RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationControl.GoToSegment.InvisibleRow.Text");

                        System.Windows.Forms.MessageBox.Show(this, text, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return true;
                    }

                    tgrid.Sel1.ClearSelection();
                    tgrid.ActiveColumn = SourceOrTarget.Target;
                    tgrid.Focus();
                }
                else
                {
                    onGoToSegment();
                }
            }

            return true;
        }

        /// <summary>
        /// Rescans the current segment so hit display follows changed appearance settings.
        /// </summary>
        private void refreshAfterAppearance()
        {
            doScanSegment();
        }

        /// <summary>
        /// Opens the options window at the translation appearance page by dispatching a command
        /// with the page name as parameter.
        /// </summary>
        private bool onCustomizeAppearance()
        {
            ApplicationFramework.CommandManager.Instance.CurrentWindowCommandManager.DispatchCommand("onOptionsWithPageParam", "TranslationAppearanceControl");
            return true;
        }

        private bool onToggleAutoPropagateEnable()
        {
            // Does nothing unless auto-propagation is allowed in the user settings; otherwise it
            // toggles the flag on the active row.
            if (!RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.AutoPropagationAllow) return true;
            tgrid.ActiveRow.ToggleAutoPropagateEnable();
            return true;
        }

        /// <summary>
        /// Splits the active row's segment at the source cell's tracked insertion point. It is
        /// refused on filtered or sorted views, when the accessor does not allow the split, or when
        /// the position is at the start or end.
        /// </summary>
        private bool onSplitSegment()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRow == null)
            {
                return true;
            }

            int destRowNum = tgrid.ActiveRowNum;

            if (Document.Accessor.IsFilteredSorted) return true;

            if (!Document.Accessor.CanSplitSegment(destRowNum, null))
                return true;

            FlushAndSave();

            // Firstly refresh the rows to the dataset
            dataBinder.UpdateView();

            Controls.EditBox.IEditBox rowEditBox = tgrid.ActiveRow.SourceCell;
            CharIndex editBoxPos = rowEditBox.TrackedInsPos;
            Segment rowSource = Document.Accessor[tgrid.ActiveRowNum].Source;

            //edit box may return a position between zap-wordsep, therefore it should be corrected
            editBoxPos = rowSource.CorrectSplitPosition(editBoxPos);

            // A position of 0, or one at or beyond the change-tracked text length, cannot divide
            // the segment into two non-empty parts, so nothing is split.
            if (editBoxPos.Value == 0 || editBoxPos.Value >= rowSource.ChangeTrackedText.Length)
                return true;

            // The finally block closes the full copy with the split undo message even when the
            // split throws. In views, the undo and redo lists are cleared afterwards.
            try
            {
                Document.Accessor.OpenFullCopy();
                Document.Accessor.SplitSegment(destRowNum, editBoxPos, false);
                Document.SaveDocumentAtSplitJoin(destRowNum, 2, 1);
            }
            finally
            {
                string undo = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Split");
                Document.Accessor.CloseFullCopy(undo);

                if (Document.IsView)
                {
                    Document.Accessor.ClearUndoRedoLists();
                }
            }

            Document.SaveDocument(null);
            tgrid.Sel1.ClearSelection();

            // The document now has one more row, so one grid row is inserted at destRowNum to keep
            // grid and document rows aligned.
            tgrid.InsertRowsAt(destRowNum, 1, destRowNum);

            SyncResult syncRes = Document.SyncToServer(false);
            // When the server sync reports the document finished, the view refresh and row-enter
            // handling are skipped.
            if (SyncResult.DocumentFinished == syncRes) return true;

            // Force update the full view
            ForceUpdateFullView();
            onRowEnter(-1);

            return true;
        }

        /// <summary>
        /// Joins the active row with the next one, or joins all selected rows, under the same
        /// guards and full-copy handling as the split.
        /// </summary>
        private bool onJoinSegments()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRow == null)
            {
                return true;
            }
            FlushAndSave();

            // Update the data before join, so that the data in memory will
            // be updated to the user's changes
            dataBinder.UpdateView();

            if (Document.Accessor.IsFilteredSorted) return true;

            int firstRow, rowsToJoin;
            // With no selection and active row 4, rows 4 and 5 are joined. With rows 6 to 8
            // selected, firstRow is 6 and rowsToJoin is 3.
            if (tgrid.Sel1.SelectionLength == 0)
            {
                firstRow = tgrid.ActiveRowNum;
                rowsToJoin = 2;
            }
            else
            {
                firstRow = tgrid.Sel1.SelectionStart;
                rowsToJoin = tgrid.Sel1.SelectionLength;
            }

            // Only join if the rows to join is greater than 1
            // Otheriwse, just join it with the next row
            if (rowsToJoin == 1)
                rowsToJoin = 2;

            // The last grid row has no following row, so nothing is joined.
            if (firstRow >= tgrid.RowCount - 1)
            {
                // Last row currently linked to the grid
                return true;
            }
            if (!Document.Accessor.CanJoinSegments(firstRow, rowsToJoin, null))
            {
                MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationControl.JoinFail"), AppDefines.AppName);
                return true;
            }

            try
            {
                Document.Accessor.OpenFullCopy();
                Document.Accessor.JoinSegments(firstRow, rowsToJoin, false);
                Document.SaveDocumentAtSplitJoin(firstRow, 1, rowsToJoin);
            }
            finally
            {
                // The undo text is a format string filled with the number of joined rows, for
                // example 3.
                string undo = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.JoinedN");
                undo = string.Format(undo, rowsToJoin.ToString());
                Document.Accessor.CloseFullCopy(undo);

                if (Document.IsView)
                {
                    Document.Accessor.ClearUndoRedoLists();
                }
            }

            Document.SaveDocument(null);
            tgrid.Sel1.ClearSelection();

            // Throws if removing rowsToJoin - 1 rows would empty the grid. This runs after the
            // document has already been joined and saved.
            if (rowsToJoin - 1 == tgrid.RowCount)
                throw new ArgumentException("Grid cannot be empty after removing rows");

            // Removes the merged rows after the first. In the rows 6 to 8 example, grid rows 7 and
            // 8 are removed and row 6 stays.
            tgrid.RemoveRowsAt(firstRow + 1, rowsToJoin - 1, firstRow);

            SyncResult syncRes = Document.SyncToServer(false);
            if (SyncResult.DocumentFinished == syncRes) return true;

            // Force update the full view
            ForceUpdateFullView();
            onRowEnter(-1);
            return true;
        }

        /// <summary>
        /// Leaves the lookup of the corpus documents to the document's CorpusLookupProvider and
        /// returns its result.
        /// </summary>
        private bool doHitOpenInCorpusDocuments(CorpusHit hit)
        {
            return Document.CorpusLookupProvider.HitOpenInCorpusDocuments(hit);
        }

        /// <summary>
        /// Runs the add-term command through the default command handler with no parameter, then
        /// rescans so a new term can show up in the hits.
        /// </summary>
        private bool onAddTerm()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRow == null)
            {
                return true;
            }
            ApplicationFramework.DefaultCommandHandler.Instance.ExecuteCommand(this, ApplicationFramework.AppCommands.AddTerm, (object)null);
            onForceScanSegment();
            return true;
        }

        /// <summary>
        /// Same flow as onAddTerm, but with the add-non-translatable command; it also does nothing
        /// on an empty grid or with no active row.
        /// </summary>
        private bool onAddNonTrans()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRow == null)
            {
                return true;
            }
            ApplicationFramework.DefaultCommandHandler.Instance.ExecuteCommand(this, ApplicationFramework.AppCommands.AddNonTrans, (object)null);
            onForceScanSegment();
            return true;
        }
    }
}
