using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using DotNetMagic2005.Grid;
using DotNetMagic2005.Grid.Interface;
using DotNetMagic2005.Grid.Bands;
using DotNetMagic2005.Grid.Cells;
using DotNetMagic2005.Grid.Events;
using DotNetMagic2005.Grid.Editors;
using DotNetMagic2005.Grid.Layout;

using Bridarix.Utils;
using Bridarix.Utils.Delegates;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Editing;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Controls.PreviewFramework.InternalPreview;

using RentaZo.CommonControls;

using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;

using RentaZo.Translation.Antidote;
using RentaZo.Translation.Progress;

using MouseSB;
using static RentaZo.CoreStructures.SegmentExtensions;

namespace RentaZo.Translation
{
    /// <summary>
    /// Implements a document editor control for rentaZo translation window.
    /// </summary>
    public partial class TranslationControl : AddTermEnabledControl, IAntidoteContentSource, IUndoable, ISelectedSegmentsSourceControl, ISearchableControl, IEditableControlEx, ISegmentPairSourceControlEx, IPreviewGuiContext, ISB, IChangeTrackerControl, ITranslationContext
    {
        /// <summary>
        /// Updates the status bars on the main form. Called internally when needed.
        /// </summary>
        private void updateStatusBars()
        {
            // Without an active row the per-row lookups further down have no row to read, so the
            // whole refresh is skipped and the previous status bar text stays on screen.
            if (tgrid.ActiveRow == null) return; //-1 is still active row index sometimes at this point.

            var activeSegmentsCount = 0;

            // The denominator used for progress depends on the mode, counting rows, source words
            // or source characters. Locked units are subtracted in every mode, so locked content
            // never counts toward the total that has to be completed.
            var mode = UserApplicationData.Instance.ProgressCalculationMode;
            switch (mode)
            {
                case ProgressCalculationMode.Segments:
                    // Total count of not-locked rows
                    activeSegmentsCount = Document.Accessor.AllRowCount - Document.Accessor.AllSegsLocked;
                    break;
                case ProgressCalculationMode.Words:
                    // Total word-count of segments that are counted into the progress bar
                    activeSegmentsCount = Document.Accessor.AllWordCount - Document.Accessor.AllWordsLocked;
                    break;
                case ProgressCalculationMode.Characters:
                    // Total char-count of segments that are counted into the progress bar
                    activeSegmentsCount = Document.Accessor.AllCharCount - Document.Accessor.AllCharsLocked;
                    break;
            }


            // Calculate the number of errors
            int errors = 0;
            // A row counts once here, however many errors it carries. Three errors on one row
            // still add only 1 to the error count.
            for (int i = 0; i != this.Document.Accessor.RowCount; i++)
            {
                if (this.Document.Accessor[i].Decoration.ErrorCount > 0)
                    errors++;
            }

            string sErrors = string.Format(RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Errors"), errors);

            StatusbarHelper.UpdateStatusStripItemText(statusStripItemErrors, sErrors);
            if (errors != 0)
                StatusbarHelper.UpdateStatusStripItemIcon(statusStripItemErrors, errorIcon);
            else
                StatusbarHelper.UpdateStatusStripItemIcon(statusStripItemErrors, noErrorIcon);

            // Document progress is only pushed while this control is the active command control.
            // Otherwise an inactive document tab would overwrite the progress shown for the active
            // one.
            if (UpdateDocumentProgressStatusBar != null && MainWindowManager.Instance.ActiveCommandControl == this)
            {
                var docGuid = this.Document.Accessor.DocumentGuid;

                if (Document.IsView)
                {
                    // Compute numerator
                    int completedCount = GetProgressValueForView();

                    // Compute percent for the progress indicator.
                    int percent = progressCalculator.GetProgressPercentage(completedCount, activeSegmentsCount);

                    // Views report progress without per-state counts, so an all-zero
                    // DocumentProgressCounts is passed as a placeholder.
                    UpdateDocumentProgressStatusBar(percent, completedCount, activeSegmentsCount, new DocumentProgressCounts(0, 0, 0, 0), false);
                }
                else
                {
                    //Since active row can be changed, it is not recommended to store this value.
                    var role = Document.Accessor.ProjectContext.UserRoleForDocument(docGuid);
                    var slices = Document.Accessor.ProjectContext.GetDocumentDivisionInfos(docGuid);

                    // When the document is divided into slices, the role that counts is the one
                    // assigned to the slice holding the active row, not the role for the whole
                    // document.
                    if (slices != null && slices.Any())
                    {
                        // SingleOrDefault throws if two slices both contain the active row, so
                        // slice row ranges must not overlap.
                        var documentSlice = slices.SingleOrDefault(div => ActiveRowIndex >= div.FirstRowIndex && ActiveRowIndex <= div.LastRowIndex);
                        
                        // The active row lies outside every slice, so the progress display is
                        // cleared with -1 values. The early return also skips the state counts and
                        // the comment refresh below.
                        if (documentSlice == null)
                        {
                            UpdateDocumentProgressStatusBar(-1, -1, -1, null, true);
                            return;
                        }

                        role = Document.Accessor.ProjectContext.GetDivisionAssignmentRole(docGuid, documentSlice.SliceId);
                    }

                    // For a PM the percentage comes from the full set of counts rather than from
                    // one role's completed count. The numerator reported in that case is 0.
                    if (role == DocumentAssignmentRoles.ProjectManager)
                    {
                        var documentProgressCounts = GetPmDocumentProgressCounts();

                        int percent = progressCalculator.GetProgressPercentageForPm(documentProgressCounts);
                        UpdateDocumentProgressStatusBar(percent, 0, activeSegmentsCount, documentProgressCounts, false);
                    }
                    else
                    {
                        // For local projects the role configured for the local project replaces
                        // the role found above, even one taken from a slice.
                        if(Document.Accessor.ProjectContext.IsLocalProject)
                            role = Document.Accessor.ProjectContext.RoleForLocalProject;

                        var documentProgressCounts = GetDocumentProgressCounts();

                        // Compute numerator
                        int completedCount = documentProgressCounts.GetCompletedCountForRole(role);

                        // Compute percent for the progress indicator.
                        int percent = progressCalculator.GetProgressPercentage(completedCount, activeSegmentsCount);
                        UpdateDocumentProgressStatusBar(percent, completedCount, activeSegmentsCount, documentProgressCounts, false);

                    }
                }
            }

            // Build state string
            var t1 = Document.Accessor.SegsProofread;
            var t2 = Document.Accessor.SegsReviewer1Confirmed;
            var t3 = Document.Accessor.SegsConfirmed;
            var t4 = Document.Accessor.SegsEdited;
            var t6 = Document.Accessor.SegsRejected;
            var t7 = Document.Accessor.SegsEmpty;
            var t8 = Document.Accessor.SegsPre;
            var t9 = Document.Accessor.SegsFrag;
            var t10 = Document.Accessor.SegsMTTranslated;
            var t11 = Document.Accessor.SegsLocked;

            // ActiveRowNum can still be -1 here even though ActiveRow is not null, as noted at the
            // top of the method.
            if (tgrid.ActiveRowNum >= 0)
            {
                var translationState = Document.Accessor[tgrid.ActiveRowNum].Decoration.TranslationState; 
                // The document-wide counters do not yet reflect an edit that is still in progress
                // in the view. The active row is therefore moved out of its stored state bucket
                // and into Edited, so the bar shows the live state. Locked rows never count as
                // edited.
                if (tgrid.ActiveRow.IsPartiallyEditedInView && !Document.Accessor[tgrid.ActiveRowNum].Decoration.Locked) // incrementally update the active document state if the current segment is partially edited
                {
                    var removeTranslationStateCount = false;
                    // A row waiting for a manual split is counted as empty whatever its stored
                    // state is. That is why this branch is checked first.
                    if (Document.Accessor[tgrid.ActiveRowNum].Decoration.AutoSplitJoinState == AutoSplitJoinStates.AutoSplitAndEmpty || translationState == TranslationStates.NotStarted)
                        t7--;
                    else if (translationState == TranslationStates.PreTranslated)
                        t8--;
                    else if (translationState == TranslationStates.AssembledFromFragments)
                        t9--;
                    else if (translationState == TranslationStates.Proofread)
                        t1--;
                    else if (translationState == TranslationStates.ManuallyConfirmed)
                        t3--;
                    else if (translationState == TranslationStates.Reviewer1Confirmed)
                        t2--;
                    else if (translationState == TranslationStates.Rejected)
                        t6--;
                    else if (translationState == TranslationStates.MachineTranslated)
                        t10--;
                    else
                        removeTranslationStateCount = true; //do not add a new t4 since it means that translation state is locked

                    if (!removeTranslationStateCount)
                        t4++;
                }
            }

            // t5 does not exist. The total is the sum of the ten shown buckets, so the edit
            // adjustment above leaves it unchanged (one bucket -1, Edited +1).
            int total = t1 + t2 + t3 + t4 + t6 + t7 + t8 + t9 + t10 + t11;

            string state = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.All") + ": " + total.ToString() + "    " + 
                RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Confirmed") + ": " + t3.ToString() + "    " +
                RentaZoResourceManager.Instance.GetTrickyString("StatusBar.ConfirmedR1") + ": " + t2.ToString() + "    " +
                RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Proofread") + ": " + t1.ToString() + "    " + 
                RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Edited") + ": " + t4.ToString() + "    " + 
                RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Rejected") + ": " + t6.ToString() + "    " + 
                RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Empty") + ": " + t7.ToString() + "    " + 
                RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Pretranslated") + ": " + t8.ToString() + "    " + 
                RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Fragments") + ": " + t9.ToString() + "    " + 
                RentaZoResourceManager.Instance.GetTrickyString("StatusBar.MT") + ": " + t10.ToString() + "    " + 
                RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Locked") + ": " + t11.ToString();
                
            StatusbarHelper.UpdateStatusStripItemText(statusStripItemCounts, state);

            updateStatusBarEditorFields();

            doUpdateCommentInStatusBar();
        }

        /// <summary>
        /// Format returned value depending on the progress calculation mode.
        /// </summary>
        /// <returns></returns>
        private int GetProgressValueForView()
        {
            // It doesn't matter if the views visible document slices are suitable for statistics or not.
            // In case any of our documents is not suitable do not count its rows to the total count.

            int completedCount;
            
            // Local projects use a single configured role for the whole view and need no per-row
            // role lookup.
            if (Document.Accessor.ProjectContext.IsLocalProject)
            {
                ushort role = Document.Accessor.ProjectContext.RoleForLocalProject;
                DocumentProgressCounts documentProgressCounts = GetDocumentProgressCounts();

                // Compute numerator
                completedCount = documentProgressCounts.GetCompletedCountForRole(role);

                return completedCount;
            }
            
            // rowRoles is filled only while it is empty, so the per-row role map is built once and
            // then reused. It is filled here but never cleared here, so if the view's rows change
            // it must be cleared elsewhere before this runs again.
            if (rowRoles.Count == 0)
            {
                var sourceOfRows = Document.Accessor.DocumentInfo.ViewInfo.RowSourceInfos;
                for (int rowIndex = 0; rowIndex < sourceOfRows.Count; rowIndex++)
                {
                    var sourceInfo = sourceOfRows[rowIndex];
                    // View rows come from several member documents. DocumentIndex selects the
                    // member, and the source RowIndex is that row's position inside the member
                    // document.
                    var guid = Document.Accessor.DocumentInfo.ViewInfo.MemberDocuments[sourceInfo.DocumentIndex];
                    var role = Document.Accessor.ProjectContext.UserRoleForDocumentForConfirm(guid, sourceInfo.RowIndex);

                    rowRoles.Add(rowIndex, role);
                }
            }

            // Create groups of same roles
            var rowRolesGroup = rowRoles.Where(r => r.Value != DocumentAssignmentRoles.NotDefined).GroupBy(r => r.Value);
            var countOfDifferentNotUnassignedRoles = rowRolesGroup.Count(); //if it is 1 show the progress for this role for the whole document
                                                                            //if it is bigger it means the same document is divided between some
                                                                            //users into separate slices

            if (countOfDifferentNotUnassignedRoles == 1)
            {
                // Get progress from document progress counts
                var documentProgressCounts = GetDocumentProgressCounts();
                // With exactly one role present, the stored document-level counts can be used
                // directly instead of walking every row.
                var role = rowRolesGroup.First().Key;
                // PM should be able to see all progress in statistics, so it is needed to map PM role to Translator role
                if (role == DocumentAssignmentRoles.ProjectManager)
                    role = DocumentAssignmentRoles.Translator;

                // Example: if every assigned row belongs to a Reviewer1, the completed count is
                // the document's Reviewer1 count.
                completedCount = documentProgressCounts.GetCompletedCountForRole(role);

                return completedCount;
            }

            // Compute numerator only row by row
            return GetViewProgressForMultipleRoles(rowRolesGroup);
        }

        /// <summary>
        /// This sums the completed units row by row, each row judged against the role assigned to
        /// it. It is used when the view mixes several roles.
        /// </summary>
        private int GetViewProgressForMultipleRoles(IEnumerable<IGrouping<ushort, KeyValuePair<int, ushort>>> rowRolesGroup)
        {
            int completedSegmentCountOrWordCount = 0;
            foreach (var roleGroup in rowRolesGroup)
            {
                var role = roleGroup.Key;

                foreach (var rows in roleGroup)
                {
                    int rowIndex = rows.Key;
                    var rowDecoration = Document.Accessor.Rows[rowIndex].Decoration;

                    completedSegmentCountOrWordCount += GetRowCompletedCountForView(role, rowDecoration);
                }
            }

            return completedSegmentCountOrWordCount;
        }

        private int GetRowCompletedCountForView(ushort role, RowDecoration rowDecoration)
        {
            var translationState = rowDecoration.TranslationState;
            var isConfirmedForView = IsRowTranslationStateConfirmedByRole(translationState, role);

            if (isConfirmedForView)
            {
                switch (UserApplicationData.Instance.ProgressCalculationMode)
                {
                    case ProgressCalculationMode.Segments:
                        // In segment mode a confirmed row counts as exactly one unit, whatever its
                        // length.
                        return 1;
                    case ProgressCalculationMode.Words:
                        return rowDecoration.SourceWordCount;
                    case ProgressCalculationMode.Characters:
                        return rowDecoration.SourceCharCount;
                    default:
                        // A mode added to ProgressCalculationMode without a case here makes
                        // progress calculation throw, so new modes must be handled here as well.
                        throw new NotSupportedException("Not supported progress calculation mode.");
                }
            }

            // Rows that are not confirmed for their role add nothing in every mode.
            return 0;
        }

        /// <summary>
        /// States form a ladder. Proofread satisfies every role, FirstReviewed satisfies Reviewer1
        /// and Translator, and Translated satisfies only Translator. A PM role accepts any state,
        /// even Empty.
        /// </summary>
        private bool IsRowTranslationStateConfirmedByRole(ushort translationState, ushort role)
        {
            if (role == DocumentAssignmentRoles.ProjectManager)
                return true;
            
            if (translationState == TranslationStates.Proofread)
                return true;

            if (translationState == TranslationStates.Reviewer1Confirmed)
            {
                if (role == DocumentAssignmentRoles.Reviewer1 || role == DocumentAssignmentRoles.Translator)
                    return true;
            }

            if (translationState == TranslationStates.ManuallyConfirmed && role == DocumentAssignmentRoles.Translator)
                return true;

            return false;
        }

        /// <summary>
        /// Updates the current comment in the status bar
        /// </summary>
        private void doUpdateCommentInStatusBar()
        {
            string comment="";

            // This can run after the control or grid has been disposed, and touching the grid then
            // would fail.
            if( this.IsDisposed || this.tgrid.IsDisposed ) return;

            if (tgrid.ActiveRow != null )
            {
                // Only live comments that apply to the target or to the whole row are shown.
                // Source-only and deleted comments are left out.
                var commentsToBeShown = from c in tgrid.ActiveRow.Data.EditableData.Comments where !c.IsDeleted && (c.AppliesTo == CommentAppliesTo.Target || c.AppliesTo == CommentAppliesTo.Row) select c;
                var commentParts = new List<string>();
                foreach (Comment c in commentsToBeShown)
                {
                    string ctext = c.Text;
                    if (!string.IsNullOrEmpty(ctext))
                    {
                        // "\r\n" must be replaced before the single characters are. Otherwise a
                        // Windows line break would turn into two spaces.
                        ctext = ctext.Replace("\r\n", " "); 
                        ctext = ctext.Replace('\n', ' ');
                        ctext = ctext.Replace('\r', ' ');

                        commentParts.Add(ctext);
                    }
                }

                // Example: comments "a\r\nb" and "c" become "a b; c". Empty comments are skipped,
                // so they leave no stray separators.
                comment = string.Join("; ", commentParts.ToArray());
            }

            // The comment field is hidden when there is no text, so an empty panel never takes up
            // status bar space.
            StatusbarHelper.UpdateStatusStripItemVisible(statusStripItemComment, !string.IsNullOrEmpty(comment));
            StatusbarHelper.UpdateStatusStripItemTextExpand(statusStripItemComment, comment); 
        }

        /// <summary>
        /// Adds a item in the status bar that contains the number of reported errors.
        /// </summary>
        private void addStatusError()
        {
            if (Document == null)
            {
                return;
            }
            if (asyncExceptions.Count == 0)
            {
                return;
            }

            string tooltip = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.refreshErrorIcon.ToolTipText") + Environment.NewLine;
            // A HashSet is used so that many failures with the same primary message appear only
            // once in the tooltip.
            HashSet<string> messages = new HashSet<string>();

            for (int i = 0; i < asyncExceptions.Count; i++)
            {
                Exception asyncException = asyncExceptions[i];
                string primaryMessage, detailedMessage;
                Exception innermost;
                Bridarix.Utils.Application.ExceptionHandler.Instance.GetMessageAndDetailedMessage(asyncException, null, out primaryMessage, out detailedMessage, out innermost);
                messages.Add(primaryMessage);
            }

            tooltip += string.Join(Environment.NewLine, messages);
            // The click hint depends on the raw exception count, not on the number of distinct
            // messages. With one exception the details can be shown directly; with several the
            // user is sent to the log.
            string clicktip = asyncExceptions.Count == 1 ? RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.refreshErrorIcon.ToolTipText.ClickForDetails") : RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.refreshErrorIcon.ToolTipText.ClickForDetailsInLog");
            tooltip += Environment.NewLine + clicktip;

            StatusbarHelper.UpdateStatusStripItemToolTipText(statusStripItemLookupError, tooltip); 

            if (!statusStripItemLookupError.Visible)
            {
                StatusbarHelper.UpdateStatusStripItemVisible(statusStripItemLookupError, true);
                // Showing the error item takes space in the status strip, so the comment item is
                // re-expanded with its current text to fit the remaining width.
                StatusbarHelper.UpdateStatusStripItemTextExpand(statusStripItemComment, statusStripItemComment.Text);
            }
        }


        /// <summary>
        /// Gets the tags in the currently edited document.
        /// </summary>
        public ReadOnlyCollection<TagDefinitionElement> SupportedInlineTags
        {
            get
            {
                // Row 0's tag definitions stand for the whole document, so this needs at least one
                // row.
                return Document.Accessor.GetTagDefinitionForRow(0).TagList;
            }
        }

        /// <summary>
        /// Gets the editbox that is associated with the target column of the currently active segment
        /// </summary>
        internal IEditBox ActiveTargetCell
        {
            get
            {
                if (tgrid == null || tgrid.ActiveRow == null)
                {
                    return null;
                }
                return tgrid.ActiveRow.TargetCell;
            }
        }

        /// <summary>
        /// Returns the source text of the currently active segment.
        /// </summary>
        /// <returns></returns>
        public string GetSelectedRowSource()
        {
            if (tgrid == null || tgrid.ActiveRow == null)
            {
                return null;
            }

            return tgrid.ActiveRow.SourceCell.Content.TagSplitText;
        }

        /// <summary>
        /// Returns the target text of the currently active segment.
        /// </summary>
        /// <returns></returns>
        public string GetSelectedRowTarget()
        {
            if (tgrid == null || tgrid.ActiveRow == null)
            {
                return null;
            }

            return tgrid.ActiveRow.TargetCell.Content.TagSplitText;
        }

        /// <summary>
        /// The replacement is applied only when there is an active, editable target that has a
        /// selection. Otherwise the call does nothing, and nothing is saved or synced.
        /// </summary>
        internal void ReplaceSpellingSelected(string newtext, Segment activeSegment, int startpos)
        {
            if (tgrid.ActiveRowNum == -1)
            {
                return;
            }

            if (!Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum))
            {
                return;
            }

            IEditBox eb = tgrid.ActiveRow.TargetCell;

            if (!eb.HasSelection)
            {
                return;
            }

            insertIntoCurrentTarget(newtext, false);

            // The edit is flushed to the document and saved before syncing, so the sync sends the
            // corrected text.
            tgrid.FlushRow(tgrid.ActiveRowNum);
            Document.SaveDocument(null);

            var syncResult = Document.SyncToServer(false);

            // When the sync is rejected as Incorrected, the view is not refreshed, so the caret
            // and hit state stay exactly as the edit left them.
            if (syncResult == SyncResult.Incorrected)
            {
                return;
            }

            // Selection saver
            using (var caretSaver = new CaretSaver(tgrid.ActiveRow.SourceCell, tgrid.ActiveRow.TargetCell))
            {
                // Refreshing the view would reset the stored hits and the caret. Both are captured
                // before updateView and put back afterward.
                var hits = tgrid.ActiveRow.GetAPStoredHits();
                updateView((syncResult == SyncResult.Success || syncResult == SyncResult.Unchanged));
                tgrid.ActiveRow.ResetAPStoredHits(hits);
            }
        }

        /// <summary>
        /// Updates the selection in the currently edited document after a spelling correction.
        /// </summary>
        /// <param name="segmentPos">Index of the row the segment is in.</param>
        /// <param name="wordRange">The change-tracked(!) word range that needs to be selected.</param>
        /// <param name="scstart">Point at the start of the word in screen coordinates.</param>
        /// <param name="scend">Point at the end of the word in screen coordinates.</param>
        internal void SelectCorrectableWord(int segmentPos, IntRange wordRange, out Point scstart, out Point scend)
        {
            tgrid.ActiveRowNum = segmentPos;
            tgrid.Sel1.ClearSelection();
            var eb = ActiveTargetCell;
            var segment = eb.Segment;
            // The word range is given in final plain-text positions, but the editor selects in
            // change-tracked positions. Deleted tracked text shifts the indexes, so the range must
            // be converted first.
            var trackedRange = segment.FinalPlainTextRange2ChangeTrackedRange(wordRange);
            eb.TrackedSetSelection(trackedRange.Start, trackedRange.End);

            tgrid.FocusActiveRow();
            // The screen points are always returned as (0,0). Callers cannot rely on them to place
            // anything.
            scstart = new Point(0, 0);
            scend = new Point(0, 0);
        }

        #region search related

        /// <summary>
        /// Gets or sets the cursor position in this control.
        /// Corresponds to the active editor or selection position.
        /// </summary>
        public DocumentEditPosition EditPosition 
        {
            get { return getEditPosition(); }
            set
            {
                // The column is set before the row, so the row change lands on the requested side.
                tgrid.ActiveColumn = value.Side == DocumentEditPosition.PosSide.Source ? SourceOrTarget.Source : SourceOrTarget.Target;
                tgrid.ActiveRowNum = value.Row;
                
                tgrid.Sel1.ClearSelection();
                tgrid.FocusActiveRow();
                var editbox = tgrid.ActiveRow.ActiveEB;
                // Any open autocomplete is closed before the caret is moved.
                if (editbox != null) editbox.ACKill();
                editbox.ClearSelection();
                editbox.TrackedSetCaret(value.CharPos);
            }
        }

        /// <summary>
        /// Gets the starting position of a search.
        /// The search will start from this position.
        /// </summary>
        private DocumentEditPosition getEditPosition(bool startWithSelectionStart = true)
        {
            // An empty grid has no position, so callers get null and must handle it.
            if (tgrid.RowCount == 0)
            {
                return null;
            }

            var pos = new DocumentEditPosition();

            pos.Side = tgrid.ActiveColumn == SourceOrTarget.Source ? DocumentEditPosition.PosSide.Source : DocumentEditPosition.PosSide.Target;

            // When rows are selected, a search starts at the first character of the first selected
            // row, not at the caret.
            if (startWithSelectionStart && GetSelectedRowIndexes() != null && GetSelectedRowIndexes().Length > 0)
            {
                pos.Row = GetSelectedRowIndexes()[0];
                pos.CharPos = CharIndex.Zero;
            }
            else
            {
                pos.Row = tgrid.ActiveRowNum;

                var editbox = tgrid.ActiveRow.ActiveEB;
                if (editbox != null) editbox.ACKill();
                // This is the tracked selection start, so the position matches change-tracked text
                // indexes.
                pos.CharPos = editbox.TrackedSelStart;
            }

            return pos;
        }

        /// <summary>
        /// Search the cursor position in this control.
        /// </summary>
        public DocumentEditPosition SearchPosition
        {
            get { return getEditPosition(false); }
        }

        /// <summary>
        /// Gets the starting position (row index, side, character index) of the rows that are selected in the grid.
        /// </summary>
        public DocumentEditPosition RowSelectionEndPosition
        {
            get
            {
                if (EditPosition != null)
                {
                    DocumentEditPosition eop = (DocumentEditPosition)EditPosition.Clone();
                    // Example: with the edit position at row 10 and 3 selected rows, the end is
                    // row 13, character 0, on the source side, which is just past the selection.
                    eop.Row += GetSelectedRowIndexes().Length;
                    eop.CharPos = CharIndex.Zero;
                    eop.Side = DocumentEditPosition.PosSide.Source;

                    return eop;
                }

                return null;
            }
        }        
        
        /// <summary>
        /// Search finds the active source edit box
        /// </summary>
        public IEditBox EbSource
        {
            get
            {
                if (tgrid == null || tgrid.ActiveRow == null)
                {
                    return null;
                }

                return tgrid.ActiveRow.SourceCell;
            }
        }

        /// <summary>
        /// Gets the list of sources of the currently selected segments.
        /// </summary>
        /// <returns>The list of sources of the currently selected segments.</returns>
        public List<Segment> GetSelectedSourceSegments()
        {
            // The order of the list follows GetSelectedRowIndexes. Each index is read from the
            // document accessor, not from the grid.
            return GetSelectedRowIndexes().Select(i => Document.Accessor[i].Source).ToList();
        }

        /// <summary>
        /// Gets the index of the currently selected segment or -1 if there is no selected segment.
        /// </summary>
        public int ActiveRowIndex
        {
            get
            {
                if (tgrid == null) return -1;

                return tgrid.ActiveRowNum;
            }
        }

        /// <summary>
        /// Gets the number of rows in the current translation document.
        /// </summary>
        public int RowCount { get { return Document.Accessor.RowCount; } }

        /// <summary>
        /// Set the active row index to the specified row number if rows are displayed.
        /// </summary>
        /// <param name="rowIndex">The number of the row to set to active.</param>
        public void JumpToRow(int rowIndex)
        {
            if (tgrid == null) return;
            tgrid.ActiveRowNum = rowIndex;
        }

        /// <summary>
        /// Set the active row and the active side on the specified row if the specified row is displayed.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="side">The active side on the specified row (target or source).</param>
        public void JumpToSegment(int rowIndex, SourceOrTarget side)
        {
            JumpToRow(rowIndex);

            // The column is set only when it changes, because the setter refocuses the row and
            // refreshes the format and change-tracking menus.
            if (ActiveColumn != side)
                ActiveColumn = side;
        }
         
        ///<summary>
        /// Search finds the active target edit box
        /// </summary>
        public IEditBox EbTarget
        {
            get
            {
                if (tgrid == null || tgrid.ActiveRow == null)
                {
                    return null;
                }

                return tgrid.ActiveRow.TargetCell;
            }
        }

        /// <summary>
        /// Gets the list of targets of the currently selected segments.
        /// </summary>
        /// <returns>The list of targets of the currently selected segments.</returns>
        public List<Segment> GetSelectedTargetSegments()
        {
            return GetSelectedRowIndexes().Select(i => Document.Accessor[i].Target).ToList();
        }

        /// <summary>
        /// Gets or sets the currently active grid side (source or target).
        /// Note that the grid does not have a notion of the active side if it is empty (no selected segments),
        /// in such a case the getter for this property returns SourceOrTarget.Source to satisfy the ISegmentPairSourceControlEx and ISearchableControl interface requirements.
        /// </summary>
        public SourceOrTarget ActiveColumn
        {
            get
            {
                if (tgrid == null)
                {
                    return SourceOrTarget.Source;
                }

                return tgrid.ActiveColumn;
            }
            set
            {
                // With no active row there is no side to switch, so the assignment is silently
                // ignored.
                if (tgrid != null && tgrid.ActiveRow != null)
                {
                    tgrid.ActiveColumn = value;
                    tgrid.ActiveRow.FocusItem();

                    this.UpdateFormatMenuStates();
                    this.UpdateChangeTrackingStates();
                }
            }
        }

        /// <summary>
        /// Show the found place in the document resulting from a search.
        /// </summary>
        /// <param name="result">The found location</param>
        public void ShowMatch(FindResult result)
        {
            if (result == null || result.IsNotFound)
            {
                return;
            }

            showMatchInGrid(result);

            // Any earlier selection in the comment pane is cleared for every match, so a stale
            // comment highlight never stays next to a grid match.
            if (acomm != null)
            {
                acomm.ClearSelection();
                acomm.ClearCommentSelection();
            }

            if (result.Origin.Type != FindWhereScope.TMComments && result.Origin.Type != FindWhereScope.TermComments)
            {
                return;
            }

            ensureActiveCommentsIsDisplayed();

            CharRange r = result.Range.CharRange;
    
            // For TM comments the range is passed straight to the context-id display. Term
            // comments need the match mapped to a specific comment first.
            if (result.Origin.Type == FindWhereScope.TMComments)
            {
                acomm.SelectContextId(r.Start.Value, r.Length);
            }
            else if (result.Origin.Type == FindWhereScope.TermComments)
            {
                showMatchInComment(result);
            }
        }

        /// <summary>
        /// Gets the position of the top-right corner in screen coordinate
        /// </summary>
        /// <returns>Point of the top-right corner</returns>
        public Point GetGridTopRightInScreenPosition()
        {
            return pnlFilterGrid.PointToScreen(new Point(pnlFilterGrid.Right + pnlFilterGrid.Margin.Right, tgrid.Top));
        }

        /// <summary>
        /// Goes to a found match in the grid
        /// </summary>
        /// <param name="result"></param>
        private void showMatchInGrid(FindResult result)
        {
            try
            {
                // The flag lets changing the row keep the existing multi-row selection when the
                // match falls inside it. The finally block always clears it again, so normal
                // navigation is not affected.
                tgrid.KeepSelectionIfNewRowIsInRange = true;
                tgrid.ActiveRowNum = result.Range.RowIx;
                tgrid.ActiveRow.ClearTextSelection();
                var isSource = result.Origin.Side == SourceOrTargetSide.Source;
                tgrid.ActiveColumn = isSource ? SourceOrTarget.Source : SourceOrTarget.Target;
                var eb = isSource ? tgrid.ActiveRow.SourceCell : tgrid.ActiveRow.TargetCell;
                if (result.Origin.Type == FindWhereScope.TMComments || result.Origin.Type == FindWhereScope.TermComments)
                {
                    // For matches inside comments, the character range refers to the comment text
                    // and not to the cell, so the cell only gets its caret put at the start.
                    eb.TrackedSetCaret(CharIndex.Zero);
                }
                else
                {
                    var range = result.Range.CharRange;
                    eb.TrackedSetSelection(range.Start, range.End);
                }
            }
            finally
            {
                tgrid.KeepSelectionIfNewRowIsInRange = false;
            }
        }

        /// <summary>
        /// Makes the comment panel visible if it isn't and updates related menu items
        /// </summary>
        private void ensureActiveCommentsIsDisplayed()
        {
            var visible = commandBindingTable["ShowViewPane"].IsChecked;
            if (!visible)
            {
                // The command's checked state is set first, and the pane visibility then follows
                // that state, so the menu and the pane stay in agreement.
                safeSetCheckedCommandBinding("ShowViewPane", true);
                SetViewPaneVisibility(commandBindingTable["ShowViewPane"].IsChecked);
                updateShowViewPaneMenuState();
            }
            onShowActiveCommentsOnViewPane();
            updateViewPaneCommands();
        }

        /// <summary>
        /// Goes to a found match in comments
        /// </summary>
        /// <param name="result"></param>
        private void showMatchInComment(FindResult result)
        {
            CharRange r = result.Range.CharRange;
            List<Comment> comments = Document.GetCommentsForFind(ActiveRow);
            // Searchable indexes begin with fixed entries before the comments: two of them, plus
            // one more when a context id is present. These are subtracted to get the comment
            // index. Example: with a context id, searchable index 5 maps to comment 2.
            int commentIndex = string.IsNullOrEmpty(ActiveRow.Meta.ContextId) ? result.Range.SearchableIndex - 2 : result.Range.SearchableIndex - 3; //rentaZo TM contextId is a fixed size string that is always saved too
            // An index outside the comment list is ignored, so a stale search result selects
            // nothing.
            if (commentIndex >= 0 && comments.Count > commentIndex)
            {
                acomm.SelectComment(comments[commentIndex].CommentID, r.Start.Value, r.Length);
            }
        }
        #endregion

        /// <summary>
        /// Called to select the specified segment.
        /// </summary>
        /// <param name="segmentGuid">The Guid of a segment.</param>
        public void ShowSegmentByGuid(Guid segmentGuid)
        {
            // Find the row
            for (int i = 0; i < dataBinder.RowCount; i++)
            {
                TranslationGridData data = dataBinder[i];
                if (data != null && data.Meta.RowID == segmentGuid)
                {
                    tgrid.ActiveRowNum = i;
                    return;
                }
            }

            // The warning is shown only after every bound row has been checked and none matched.
            MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("RentaZoApp.OpenSegment.SegmentNotFound"), RentaZoResourceManager.Instance.GetString("RentaZoApp.OpenSegment.NotFound"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Called to get the selected text
        /// </summary>
        /// <returns>The selected text</returns>
        public string SelectedText
        {
            get
            {
                // An empty grid has no active row, so an empty string is returned instead.
                if (!tgrid.Empty)
                {
                    return tgrid.ActiveRow.ActiveEB.SelectedContent.Text;
                }
                return "";
            }
        }

        // Save the active row
        public void SaveActiveRow()
        {
            tgrid.FlushRow(tgrid.ActiveRowNum);
            Document.SaveDocument(null);
        }

        public MSWordSpeller MSWordSpellCheckEngine
        {
            get
            {
                // A new speller is created when there is none or when Word is not initialized. An
                // engine that stopped working is therefore replaced on the next access.
                if (msWordSpellCheckEngine == null || !msWordSpellCheckEngine.IsMsWordInitialized)
                {
                    msWordSpellCheckEngine = new MSWordSpeller();
                }

                return msWordSpellCheckEngine;
            }
        }

        /// <summary>
        /// Returns true only for the first insertion after the document was opened.
        /// </summary>
        public bool IsFirstInsertionOfTheSession
        {
            get
            {
                if (IsFirstInsertionAfterDocumentOpen)
                {
                    // Reading this property changes state: it returns true once and false from
                    // then on.
                    IsFirstInsertionAfterDocumentOpen = false;
                    return true;
                }

                return false;
            }
        }

        public void SetActiveSpellingEnabled(bool enabled, string wordToDropFromCache = null, bool clearCache = false)
        {
            if (enabled)
            {
                // The provider arrives asynchronously through the callback. Until then the grid
                // keeps whatever provider it had, while the document is already flagged as
                // spelling-enabled.
                ActiveSpellingServices.Instance.GetActiveSpellingProvider(this, 2000, onActiveSpellingProviderReady);
                this.Document.Accessor.SpellingEnabled = true;
            }
            else
            {
                if (spellingProvider != null)
                {
                    // The shared provider is released for this target language. The word to drop
                    // and the cache flag let the shared service invalidate cached results.
                    ActiveSpellingServices.Instance.ReleaseActiveSpellingProvider(this.Document.TargetLangCode, wordToDropFromCache, clearCache);
                    spellingProvider = null;
                }
                
                this.Document.Accessor.SpellingEnabled = false;
                tgrid.SpellingProvider = null;
            }
        }

        public void ResetActiveSpellingProvider(string wordToDropFromCache)
        {
            // The order matters. Releasing first makes the shared service drop the word, and
            // re-enabling then requests a fresh provider.
            SetActiveSpellingEnabled(false, wordToDropFromCache);
            SetActiveSpellingEnabled(true);
        }

        private void doTriggerInitialSpelling()
        {
            tgrid.SpellingProvider = spellingProvider;
        }



        private bool onActiveSpellingProviderReady(ActiveSpellingProvider spellingProvider)
        {
            this.spellingProvider = spellingProvider;

            // Returning true for a null provider means no provider is passed back for disposal.
            if (spellingProvider == null) return true;

            // The control was closed before the provider arrived. Returning false hands the
            // provider back for disposal.
            if (this.IsDisposed)
            {
                this.spellingProvider = null;
                return false; // This will let the ActiveSpellingDictionaryFactory know that the team is not using this spelling provider anymore, so that it can throw it away.
            }

            try
            {
                // The callback can come from another thread, so the grid is assigned through
                // Invoke on the UI thread.
                this.Invoke(new SimpleDelegate(doTriggerInitialSpelling));
            }
            catch(InvalidOperationException)
            { }

            return true;
        }

        private void onTargetSpellingComplete(int rowIdx, bool isActive, IEditBox targetCell)
        {
            if (IsDisposed) return;

            // Results for the active row are not stored in the document, because that row is still
            // being edited and will be checked again.
            if (isActive)
                return;

            Document.Accessor.SetSpellingErrors(rowIdx, targetCell.SpellingErrors);
            Document.Accessor.SetGrammarErrors(rowIdx, targetCell.GrammarErrors);
        }
    }

}
