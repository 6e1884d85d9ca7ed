/*
 * Handles ignore and skip actions for spelling and grammar errors, refilters and re-sorts the
 * translation grid, and serves small command handlers for filter text, phrase selection, caret
 * moves and preview sync. Filtering and sorting follow the same sequence. Each records the active
 * row's original index, flushes pending edits, and asks the document to rebuild the row order. It
 * then binds a new TranslationGridDataBinder to tgrid and restores the active row from the index
 * the document returns. Ignore actions rebuild the active target cell's error arrays and write
 * them back through Document.Accessor.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.Editing;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Translation.Antidote;
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using MouseSB;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Translation
{
    public partial class TranslationControl : AddTermEnabledControl, IAntidoteContentSource, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IPreviewGuiContext, ISB, IChangeTrackerControl, ITranslationContext
    {
        /// <summary>
        /// Marks the grammar error under the caret as ignored, then rebuilds SpellingErrors so that
        /// the ignored error no longer appears, and stores both lists on the active document row.
        /// </summary>
        public void DoIgnoreOnce(ActiveGrammarProvider grammarProvider = null)
        {

            if (IsDisposed)
                return;

            // -1 means no row is active, so there is no target cell to update.
            if (ActiveRowNum == -1)
                return;

            var foundIndex = getGrammarErrorIndexForCurtrentPosition();
            // The upper bound check keeps a stale index from reading past the grammar list.
            if (foundIndex != -1 && ActiveTargetCell.GrammarErrors != null && foundIndex < ActiveTargetCell.GrammarErrors.Count)
                ActiveTargetCell.GrammarErrors[foundIndex].SetGrammarIgnored();

            // Grammar-flagged entries are dropped here and rebuilt below from GrammarErrors, which
            // leaves out the ignored ones. Example: spelling [A, B(grammar)] with grammar [G1
            // ignored, G2] becomes [A, G2 as grammar].
            List<CachedSpellingError> spellingErrors = ActiveTargetCell.SpellingErrors?.Where(se => !se.IsGrammar).ToList();
            if (ActiveTargetCell.GrammarErrors != null)
                foreach (GrammarErrorWithIgnoreOnce ge in ActiveTargetCell.GrammarErrors)
                    if (!ge.IgnoreOnce)
                    {
                        if (spellingErrors == null)
                            spellingErrors = new List<CachedSpellingError>();
                        spellingErrors.Add(new CachedSpellingError(ge.Start, ge.Length, true));
                    }
            // Stays null when there are no spelling errors and no grammar errors that are still
            // shown.
            ActiveTargetCell.SpellingErrors = spellingErrors?.ToArray();

            Document.Accessor.SetSpellingErrors(ActiveRowNum, ActiveTargetCell.SpellingErrors);
            Document.Accessor.SetGrammarErrors(ActiveRowNum, ActiveTargetCell.GrammarErrors);
        }

        /// <summary>
        /// Ignore all words in the translation document. The words might belong to other segment in that document.
        /// </summary>
        public void DoSkippAll(TranslationDocument translationDocument, string wrongWord)
        {
            // Substring test with string.Contains, so "cat" also matches a row containing
            // "category". A matching row loses all of its spelling errors, not only those for this
            // word.
            for (int i = 0; i < translationDocument.RowCount; i++)
            {
                TranslationRow row = translationDocument.Accessor.Rows[i];
                if (row.Target.Text.StoredText.Contains(wrongWord))
                {
                    translationDocument.Accessor.ClearSpellingErrors(i);
                    translationDocument.Accessor.SetUIUpdateNeededForRow(i);
                }
            }

            // The view is refreshed once after every flagged row has been marked for a UI update.
            UpdateView();
        }
        /// <summary>
        /// Returns the index of the first grammar error whose half-open range [Start, Start+Length)
        /// holds the caret start. Example: Start 5, Length 3 matches caret 5–7 but not 8. Returns
        /// -1 if there is none.
        /// </summary>
        private int getGrammarErrorIndexForCurtrentPosition()
        {
            if (ActiveTargetCell.GrammarErrors == null)
                return -1;
            int curtrentPosition = EditPosition.Range.Start.Value;
            for (int i = 0; i < ActiveTargetCell.GrammarErrors.Count; i++)
            {
                var grammarError = ActiveTargetCell.GrammarErrors[i];
                if (grammarError.Start <= curtrentPosition && grammarError.Start + grammarError.Length > curtrentPosition)
                    return i;
            }
            return -1;
        }

        private void onActiveSpellSettingsChanged(string langCode, bool clearCache)
        {
            if (Document == null)
            {
                return;
            }
            // A null langCode applies to any language; otherwise only a change for the document's
            // target language matters.
            if (langCode == null || langCode == Document.TargetLangCode)
            {
                if (spellingProvider != null)
                {
                    // Turning checking off and back on restarts it with the new settings; it comes
                    // back on only if check-as-you-type is set.
                    this.SetActiveSpellingEnabled(false, null, clearCache);
                }
                if (UserApplicationData.Instance.CheckSpellingAsYouType)
                {
                    this.SetActiveSpellingEnabled(true, null, false);
                }
            }
        }
        /// <summary>
        /// Routes the reset through the same handlers the filter control raises. The options are
        /// then assigned back so the control shows the reset state.
        /// </summary>
        public void ResetFilterAndSorting()
        {
            if (Document.Accessor.IsFilteredSorted)
            {
                if (Document.IsFiltered)
                {
                    DocumentFilteringOptions dfo = new DocumentFilteringOptions(false);
                    tfilter_FilteringSettingsChanged(dfo, false);
                    transFilterControl.FilteringOptions = dfo;
                }

                if (Document.IsSorted)
                {
                    tfilter_SortingSettingsChanged(DocumentSortingOptions.None);
                    transFilterControl.SortingOptions = DocumentSortingOptions.None;
                }
            }
        }

        public void EnableResetFilter()
        {
            transFilterControl.EnableResetFilter();
        }
        /// <summary>
        /// The active row is saved as an original index because its position in the grid changes
        /// when the filter changes.
        /// </summary>
        private void tfilter_FilteringSettingsChanged(DocumentFilteringOptions dfo, bool silentReset = false)
        {
            int curActive = tgrid.ActiveRowNum;
            int actRow = -1;
            if (curActive >= 0 && curActive < Document.Accessor.RowCount)
            {
                actRow = Document.Accessor.GetOriginalIndex(tgrid.ActiveRowNum);
            }

            // Edits must be flushed before newFilter reorders rows, or they could be written to
            // the wrong row.
            FlushAllEditedData();

            int idx = Document.newFilter(dfo, actRow);

            // A silent reset updates only the document; the grid keeps its old binder and active
            // row.
            if (silentReset)
            {
                return;
            }

            dataBinder = new TranslationGridDataBinder(Document);
            tgrid.DataBinder = dataBinder;

            // -1 means the previously active row is outside the new view, so no row is activated.
            if (idx != -1)
            {
                tgrid.ActiveRowNum = idx;
                tgrid.Sel1.ClearSelection();
            }

            updateProjectAndLocaView();
        }

        private void tfilter_Escape()
        {
            tgrid.FocusActiveRow();
        }

        /// <summary>
        /// Asking for no sorting on an unsorted document is a no-op.
        /// </summary>
        private void tfilter_SortingSettingsChanged(DocumentSortingOptions options)
        {
            if (!Document.IsSorted && options == DocumentSortingOptions.None)
                return;
            int curActive = tgrid.ActiveRowNum;
            int actRow = -1;
            if (curActive >= 0 && curActive < Document.Accessor.RowCount)
            {
                actRow = Document.Accessor.GetOriginalIndex(tgrid.ActiveRowNum);
            }

            FlushAllEditedData();
            // The grid has no binder while the document reorders its rows.
            dataBinder = null;
            tgrid.DataBinder = null;

            int idx = Document.reSort(options, actRow);

            dataBinder = new TranslationGridDataBinder(Document);
            tgrid.DataBinder = dataBinder;

            if (idx != -1)
            {
                tgrid.ActiveRowNum = idx;
                tgrid.Sel1.ClearSelection();
            }

            updateProjectAndLocaView();
        }

        /// <summary>
        /// activeRowIndex is an original row index and is mapped to its position in the filtered or
        /// sorted view. Returns false when that row is already active.
        /// </summary>
        public bool SetPreviewRowActive(int activeRowIndex)
        {
            if (tgrid.ActiveRowNum == Document.Accessor.GetFilterSortRowIndex(activeRowIndex))
            {
                return false;
            }
            tgrid.SetToPreviewSegment(Document.Accessor.GetFilterSortRowIndex(activeRowIndex));
            return true;
        }

        public void RefreshPreviewSegmentRange(int startIndex, int length, bool recalculatePreviewIdPositions, bool loadPreviewEnvIfNotLoaded = true)
        {
            // Label positions are recalculated first so the dispatcher works with current
            // positions.
            Document.DocumentPreviewDataProviders.RecalculateStructuralLabelPositionsIfNeeded(recalculatePreviewIdPositions);
            PreviewDispatcher.Instance.UpdateSegmentRange(Document.DocumentGuid, startIndex, length, tgrid.ActiveRowNum, loadPreviewEnvIfNotLoaded);
        }

        /// <summary>
        /// Each checked category overwrites the image, so if several are checked the later check
        /// wins, Other last.
        /// </summary>
        private void commentCategory_CheckedChanged(object sender, EventArgs e)
        {
            if (m_CommentCategoryInformation.Checked) m_MarkSelectedText.Image = m_CommentCategoryInformation.Image;
            if (m_CommentCategoryError.Checked) m_MarkSelectedText.Image = m_CommentCategoryError.Image;
            if (m_CommentCategoryWarning.Checked) m_MarkSelectedText.Image = m_CommentCategoryWarning.Image;
            if (m_CommentCategoryOther.Checked) m_MarkSelectedText.Image = m_CommentCategoryOther.Image;
        }

        /// <summary>
        /// Returns false for blank input so the command counts as not handled.
        /// </summary>
        private bool onFilterPhrase(object param)
        {
            string s = param as string;
            if (string.IsNullOrWhiteSpace(s))
            {
                return false;
            }
            // The filter applies to whichever column has focus.
            bool sourcecolumn = tgrid.ActiveColumn == SourceOrTarget.Source;
            this.transFilterControl.ApplyTextFilter(s, sourcecolumn, false);
            // If the filter leaves no rows, the filter text box is focused so the phrase can be
            // corrected.
            if (this.RowCount == 0)
            {
                transFilterControl.ActivateTextBox(sourcecolumn);
            }
            return true;
        }
        private bool onResetFilter()
        {
            this.transFilterControl.ResetTextFilter();
            return true;
        }
        private bool onSelectPhrase(object param)
        {
            string s = param as string;
            if (string.IsNullOrWhiteSpace(s))
            {
                return false;
            }
            if (this.ActiveEditBox == null)
            {
                return false;
            }
            // The returned true below means the command was handled even when the phrase is not
            // found.
            int index = getLastPositionInActiveTextBox(s);
            if (index == -1)
            {
                return true;
            }
            this.ActiveEditBox.SetSelection(index, index + s.Length);
            return true;
        }

        /// <summary>
        /// Searches backward from the selection start, case-insensitively. If nothing is found
        /// there, it searches again from the end of the content, so the search wraps around.
        /// </summary>
        private int getLastPositionInActiveTextBox(string text)
        {
            int index = this.getLastPositionInActiveTextBox(text, this.ActiveEditBox.SelStart);
            if (index == -1)
            {
                index = this.getLastPositionInActiveTextBox(text, this.ActiveEditBox.Content.Length);
            }
            return index;
        }
        private int getLastPositionInActiveTextBox(string text, int position)
        {
            var allText = this.ActiveEditBox.Content.Text;
            // LastIndexOf finds only matches that lie wholly at or before position.
            return allText.LastIndexOf(text, position, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns false without an active edit box, so the command is not handled.
        /// </summary>
        private bool onCaretToEnd()
        {
            if (this.ActiveEditBox == null)
            {
                return false;
            }
            this.ActiveEditBox.SetCaretEnd();
            return true;
        }
        private bool onCaretToStart()
        {
            if (this.ActiveEditBox == null)
            {
                return false;
            }
            this.ActiveEditBox.SetCaretHome();
            return true;
        }
    }
}
