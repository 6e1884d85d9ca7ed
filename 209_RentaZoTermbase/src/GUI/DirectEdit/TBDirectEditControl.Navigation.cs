/*
 * Handles find and replace, keyboard, mouse-wheel and scroll-bar navigation, column-header
 * sorting, filtering and view tidy-up for a grid that shows a window of entries from a larger list
 * held by Document.TBDirectEditHandler. Grid row indices are relative to the loaded window, and
 * adding offset turns them into positions in the full list. selectedPositionManager keeps the
 * selection in those full-list positions, not in grid rows. Most handlers change the selection or
 * the scroll state, call update, then call SetSelectedRowsInGrid to show the selection. Flags such
 * as wasScroll, wasThumb and calculateFirstPosition are set just before an update call and
 * restored right after it, so they hold only for that one refresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.Languages;
using RentaZo.ApplicationFramework;
using RentaZo.Termbase.Common;
using RentaZo.Networking.Common;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    public partial class TBDirectEditControl : DocumentControl
    {
        /// <summary>
        /// Handles the dialog's Replace button. If there is no current match or replacing is not
        /// allowed, it acts as Find Next, so the first press only finds a match. Otherwise it
        /// replaces the current match through the handler, rebuilds the view, reloads curEntry from
        /// the selected row and moves on to the next match. After update at least one grid row must
        /// be selected, or SelectedRows[0] throws.
        /// </summary>
        private void Replace(TBFindOptions options, string text, string replaceWith)
        {
            if (result == null || !canReplace)
            {
                this.FindNext(options, text);
                return;
            }
            // Commits any cell still in edit mode before the handler changes the underlying data.
            this.dataGridViewEx1.EndEdit();
            this.Document.TBDirectEditHandler.ReplaceCurrent(replaceWith);
            this.update(true);
            // Turns the selected grid row into a full-list position by adding offset. For example,
            // grid row 3 with offset 200 gives position 203.
            this.curEntry = this.getEntryByPosition(this.dataGridViewEx1.SelectedRows[0].Index + this.offset);
            this.entryChanged();
            this.FindNext(options, text);
        }

        /// <summary>
        /// Replaces every match in one pass. It ends any running search, starts a new one from
        /// position 0 on the languages now shown, and replaces all hits with one handler call. It
        /// then reports the count and rebuilds the view.
        /// </summary>
        private void ReplaceAll(TBFindOptions options, string text, string replaceWith)
        {
            this.dataGridViewEx1.EndEdit();
            // Ends a search left open by earlier Find Next presses, so the new search starts from
            // a clean state.
            this.Document.TBDirectEditHandler.EndSearch();
            // Both languages are set before IssueNewSearch, so the search runs on the language
            // pair in the grid's columns.
            this.Document.TBDirectEditHandler.SourceLanguage = this.lang1;
            this.Document.TBDirectEditHandler.TargetLanguage = this.lang2;
            // The return value is the number of matches. Zero stops the method with a message and
            // no replacement.
            int num = this.Document.TBDirectEditHandler.IssueNewSearch(text, 0, options);
            if (num == 0)
            {
                string text2 = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
                MessageBox.Show(base.ParentForm, text2, AppDefines.AppName);
                return;
            }
            int num2 = this.Document.TBDirectEditHandler.ReplaceAll(replaceWith, true);
            // The same replacement count fills both placeholders of the status format string.
            MessageBox.Show(base.ParentForm, string.Format(RentaZoResourceManager.Instance.GetString("FindReplace.ReplaceAll.StatusReport2"), num2, num2), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            this.update(true);
            this.curEntry = this.getEntryByPosition(this.dataGridViewEx1.SelectedRows[0].Index + this.offset);
            this.entryChanged();
        }

        /// <summary>
        /// Opens the modal find dialog. Mode 0 comes from OnFind and mode 1 from OnReplace. It
        /// refuses when more than one row is selected. While the dialog is open, its FindNext,
        /// Replace and ReplaceAll events call this control's methods. After it closes, pending
        /// edits are committed and the handler's search is ended.
        /// </summary>
        public void OnFindOrReplace(int mode)
        {
            // Clears the Ctrl flag, because dataGridViewEx1_KeyUp normally clears it and the key
            // release may reach the modal dialog instead.
            this.controlPressed = false;
            if (this.selectedPositionManager.SelectedRowCount > 1)
            {
                string text = AppDefines.AppName;
                string text2 = RentaZoResourceManager.Instance.GetString("TBDirectEdit.FindAndReplaceMultiSelectMessage");
                MessageBox.Show(base.ParentForm, text2, text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Clears stale match state, so a new dialog session does not replace a hit from an
            // earlier one.
            this.ResetFindSettings();
            // With no usable current entry, no selection, or an entry whose ID is -1, startIndex
            // becomes -1. Otherwise it is the last selected full-list position.
            if (this.curEntry == null || this.selectedPositionManager.SelectedRowCount == 0 || this.curEntry.ID == -1)
            {
                this.startIndex = -1;
            }
            else
            {
                this.startIndex = this.selectedPositionManager.GetSelectedPosition(this.selectedPositionManager.SelectedRowCount - 1);
            }
            // The using block disposes the dialog, and the event handlers attached to it, once
            // ShowDialog returns.
            using (TBFindForm tBFindForm = new TBFindForm(mode))
            {
                tBFindForm.FindNext += this.FindNext;
                tBFindForm.Replace += this.Replace;
                tBFindForm.ReplaceAll += this.ReplaceAll;
                tBFindForm.ShowDialog(this);
            }
            // Runs after the dialog closes, so edits made during find or replace are committed and
            // the search is closed before normal editing resumes.
            this.dataGridViewEx1.EndEdit();
            this.Document.TBDirectEditHandler.EndSearch();
        }

        /// <summary>
        /// Sets canReplace to false so that Replace first searches. It also clears the last search
        /// text and the first result of the session.
        /// </summary>
        private void ResetFindSettings()
        {
            this.canReplace = false;
            this.prevFind = "";
            this.firstResult = null;
        }

        /// <summary>
        /// Double-clicking column 0 approves the row's entry. Double-clicking any other column
        /// opens the cell editor. Rows whose full-list position (RowIndex plus offset) is in
        /// deletedEntryIds are ignored, and so are header clicks (RowIndex -1).
        /// </summary>
        private void dataGridViewEx1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (this.deletedEntryIds.ContainsKey(e.RowIndex + this.offset))
            {
                return;
            }
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex == 0 && e.RowIndex != -1)
            {
                // Column 1 holds the entry ID; the header-click handler parses it with int.Parse.
                // Rows showing "-1" are not approved.
                if (this.dataGridViewEx1.Rows[e.RowIndex].Cells[1].Value.ToString() != "-1")
                {
                    // Rows[e.RowIndex].Index equals e.RowIndex, so this is the grid row plus
                    // offset, a full-list position.
                    int index = this.dataGridViewEx1.Rows[e.RowIndex].Index + this.offset;
                    this.ApproveItem(index);
                    return;
                }
            }
            else
            {
                this.dataGridViewEx1.BeginEdit(true);
            }
        }

        /// <summary>
        /// Resyncs the grid selection only while editing is true. editing is cleared while
        /// SetSelectedRowsInGrid runs, so the selection changes that method makes do not run this
        /// handler again recursively.
        /// </summary>
        private void dataGridViewEx1_SelectionChanged(object sender, EventArgs e)
        {
            if (!this.editing)
            {
                return;
            }
            this.editing = false;
            this.SetSelectedRowsInGrid();
            this.editing = true;
        }

        /// <summary>
        /// Fills rtbHistory with the change log of the entry at entryIndex. It does nothing without
        /// a current entry, when that entry's ID is -1, or when the document is not reviewable.
        /// </summary>
        private void ShowHistory(int entryIndex)
        {
            if (this.curEntry == null || this.curEntry.ID == -1)
            {
                return;
            }            
            if (this.Document.Reviewable)
            {
                var historyLog = this.Document.TBDirectEditHandler.GetItemChangeLog(entryIndex);
                HistoryManager.CreateHistory(this.rtbHistory, historyLog);
            }
        }

        /// <summary>
        /// Resizes the columns whenever the vertical scroll bar is shown or hidden.
        /// </summary>
        private void vScrollBar_VisibleChanged(object sender, EventArgs e)
        {
            this.setColumnSizes();
        }

        /// <summary>
        /// Drives the grid from the separate vertical scroll bar. Arrow clicks move the first
        /// displayed row by one and page clicks by five, clamped at both ends. For example, with
        /// the first row at 3, a large decrement goes to 0; with 50 rows and the first row at 44 or
        /// more, a large increment jumps to row 49. Every case ends with a one-off update(false)
        /// and a selection resync.
        /// </summary>
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            switch (e.Type)
            {
                case ScrollEventType.LargeDecrement:
                    // Greater than 4 means there are at least five rows above to step back over.
                    if (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex > 4)
                    {
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex -= 5;
                    }
                    else
                    {
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                    }
                    break;
                case ScrollEventType.SmallDecrement:
                    if (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex > 0)
                    {
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex--;
                    }
                    else
                    {
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                    }
                    break;
                case ScrollEventType.LargeIncrement:
                    // RowCount - 6 leaves room for a five-row step. Past that point the grid is
                    // set to its last row.
                    if (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex < this.dataGridViewEx1.RowCount - 6)
                    {
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex += 5;
                    }
                    else
                    {
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.RowCount - 1;
                    }
                    break;
                case ScrollEventType.SmallIncrement:
                    if (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex < this.dataGridViewEx1.RowCount - 2)
                    {
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex++;
                    }
                    else
                    {
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.RowCount - 1;
                    }
                    break;
                // Dragging the thumb stores the thumb value in firstPos as a full-list position
                // and turns off calculateFirstPosition for the following update. The grid is
                // scrolled to its top, or to its bottom when the thumb is at Maximum.
                case ScrollEventType.ThumbPosition:
                    this.firstPos = e.NewValue;
                    if (e.NewValue == this.vScrollBar.Maximum)
                    {
                        // At the maximum, scrolls so the last full screen of the loaded window
                        // shows. For example, a window of 100 rows with 20 rows displayed gives
                        // first row 80.
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = Math.Min(this.entryWindowSize, this.dataGridViewEx1.RowCount) - this.dataGridViewEx1.DisplayedRowCount(false);
                    }
                    else
                    {
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                    }
                    this.wasThumb = true;
                    this.calculateFirstPosition = false;
                    break;
            }
            // wasScroll, wasThumb and calculateFirstPosition hold their special values only for
            // this update(false) call. They are reset right after, so later updates see the
            // defaults.
            this.wasScroll = true;
            this.update(false);
            this.wasScroll = false;
            this.wasThumb = false;
            this.calculateFirstPosition = true;
            this.SetSelectedRowsInGrid();
        }

        /// <summary>
        /// Keyboard navigation works on full-list positions in selectedPositionManager, not on grid
        /// rows, so a move can go beyond the rows now loaded. Each move then refreshes with
        /// update(false). It first records the current column, using 2 when there is no current
        /// cell. Ctrl and Shift alone only set flags, which dataGridViewEx1_KeyUp clears.
        /// </summary>
        private void dataGridViewEx1_KeyDown(object sender, KeyEventArgs e)
        {
            currentCellColumnIndex = dataGridViewEx1.CurrentCell == null ? 2 : dataGridViewEx1.CurrentCell.ColumnIndex;
            if (e.KeyCode == Keys.F2)
            {
                dataGridViewEx1.BeginEdit(selectAll: true);
            }
            else if (e.KeyCode == Keys.Down)
            {
                // Already on the last entry: Down does nothing, so the selection stays unchanged.
                if (selectedPositionManager.LastSelectedPosition == editedEntryCount - 1)
                {
                    return;
                }
                // Records, before the selection moves, whether the row being left is a deleted
                // position. Only then, and only for a single selection, is the grid selection set
                // again explicitly after update.
                bool flag = deletedEntryPositions.ContainsValue(selectedPositionManager.LastSelectedPosition);
                int num = selectedPositionManager.LastSelectedPosition + 1;
                if (num > editedEntryCount - 1)
                {
                    num = editedEntryCount - 1;
                }
                // Shift extends from the anchor FirstPositionForShiftSelection. If the selection
                // does not start at the anchor, it is cleared first so the range is rebuilt from
                // the anchor. For example, with anchor 10 and last position 12, Shift+Down adds 10
                // through 13.
                if (e.Modifiers == Keys.Shift)
                {
                    if (selectedPositionManager.FirstPositionForShiftSelection != selectedPositionManager.FirstSelectedPosition)
                    {
                        selectedPositionManager.ClearSelectedPositions();
                    }
                    selectedPositionManager.AddSelectedPositions(selectedPositionManager.FirstPositionForShiftSelection, num);
                }
                else
                {
                    selectedPositionManager.ClearSelectedPositions();
                    selectedPositionManager.AddSelectedPosition(num);
                }
                update(reinitialize: false);
                if (flag && selectedPositionManager.SelectedRowCount == 1)
                {
                    SetSelectedRowsInGrid();
                }
            }
            else if (e.KeyCode == Keys.Up)
            {
                // Mirror of the Down case. Nothing happens at position 0, and otherwise the step
                // is back by one, clamped at 0.
                if (selectedPositionManager.LastSelectedPosition == 0)
                {
                    return;
                }
                bool flag2 = deletedEntryPositions.ContainsValue(selectedPositionManager.LastSelectedPosition);
                int num2 = selectedPositionManager.LastSelectedPosition - 1;
                if (num2 < 0)
                {
                    num2 = 0;
                }
                if (e.Modifiers == Keys.Shift)
                {
                    if (selectedPositionManager.FirstPositionForShiftSelection != selectedPositionManager.FirstSelectedPosition)
                    {
                        selectedPositionManager.ClearSelectedPositions();
                    }
                    selectedPositionManager.AddSelectedPositions(selectedPositionManager.FirstPositionForShiftSelection, num2);
                }
                else
                {
                    selectedPositionManager.ClearSelectedPositions();
                    selectedPositionManager.AddSelectedPosition(num2);
                }
                update(reinitialize: false);
                if (flag2 && selectedPositionManager.SelectedRowCount == 1)
                {
                    SetSelectedRowsInGrid();
                }
            }
            else if (e.KeyCode == Keys.PageDown)
            {
                if (selectedPositionManager.LastSelectedPosition == editedEntryCount - 1)
                {
                    return;
                }
                // Pages by the number of fully displayed rows. For example, last position 40 with
                // 15 rows displayed gives 55; in a list of 50 entries it is clamped to 49.
                int num3 = selectedPositionManager.LastSelectedPosition + dataGridViewEx1.DisplayedRowCount(false);
                if (num3 > editedEntryCount - 1)
                {
                    num3 = editedEntryCount - 1;
                }
                // Shift and Ctrl+Shift both extend the range from the anchor. Any other modifier
                // replaces the selection with the single target position.
                if (e.Modifiers == Keys.Shift || e.Modifiers == (Keys.Shift | Keys.Control))
                {
                    if (selectedPositionManager.FirstPositionForShiftSelection != selectedPositionManager.FirstSelectedPosition)
                    {
                        selectedPositionManager.ClearSelectedPositions();
                    }
                    selectedPositionManager.AddSelectedPositions(selectedPositionManager.FirstPositionForShiftSelection, num3);
                }
                else
                {
                    selectedPositionManager.ClearSelectedPositions();
                    selectedPositionManager.AddSelectedPosition(num3);
                }
                update(reinitialize: false);
            }
            else if (e.KeyCode == Keys.PageUp)
            {
                if (selectedPositionManager.LastSelectedPosition == 0)
                {
                    return;
                }
                // Pages back by the number of displayed rows, clamped at 0. For example, position
                // 10 with 15 rows displayed goes to 0.
                int num4 = selectedPositionManager.LastSelectedPosition - dataGridViewEx1.DisplayedRowCount(false);
                if (num4 < 0)
                {
                    num4 = 0;
                }
                if (e.Modifiers == Keys.Shift || e.Modifiers == (Keys.Shift | Keys.Control))
                {
                    if (selectedPositionManager.FirstPositionForShiftSelection != selectedPositionManager.FirstSelectedPosition)
                    {
                        selectedPositionManager.ClearSelectedPositions();
                    }
                    selectedPositionManager.AddSelectedPositions(selectedPositionManager.FirstPositionForShiftSelection, num4);
                }
                else
                {
                    selectedPositionManager.ClearSelectedPositions();
                    selectedPositionManager.AddSelectedPosition(num4);
                }
                update(reinitialize: false);
            }
            else if (e.KeyCode == Keys.End && e.Modifiers == Keys.Control)
            {
                controlPressed = false;
                // Ctrl+End sets firstPos so the loaded window ends at the last entry. For example,
                // 1000 entries with a window of 100 gives firstPos 901. calculateFirstPosition is
                // off for this one update so the explicit firstPos applies, then it is restored.
                firstPos = editedEntryCount - (this.entryWindowSize - 1);
                calculateFirstPosition = false;
                selectedPositionManager.ClearSelectedPositions();
                selectedPositionManager.AddSelectedPosition(editedEntryCount - 1);
                update(reinitialize: false);
                calculateFirstPosition = true;
            }
            else if (e.KeyCode == Keys.End && e.Modifiers == (Keys.Shift | Keys.Control))
            {
                controlPressed = false;
                shiftPressed = false;
                firstPos = editedEntryCount - (this.entryWindowSize - 1);
                calculateFirstPosition = false;
                // Ctrl+Shift+End extends from the anchor to the last entry without clearing the
                // selection first.
                selectedPositionManager.AddSelectedPositions(selectedPositionManager.FirstPositionForShiftSelection, editedEntryCount - 1);
                update(reinitialize: false);
                calculateFirstPosition = true;
            }
            else if (e.KeyCode == Keys.Home && e.Modifiers == Keys.Control)
            {
                controlPressed = false;
                firstPos = 0;
                // Ctrl+Home resets firstPos and the grid scroll to the top, selects position 0,
                // and also selects grid row 0 after the update.
                dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                calculateFirstPosition = false;
                selectedPositionManager.ClearSelectedPositions();
                selectedPositionManager.AddSelectedPosition(0);
                update(reinitialize: false);
                selectRow(0);
                calculateFirstPosition = true;
            }
            else if (e.KeyCode == Keys.Home && e.Modifiers == (Keys.Shift | Keys.Control))
            {
                controlPressed = false;
                shiftPressed = false;
                firstPos = 0;
                dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                calculateFirstPosition = false;
                // Ctrl+Shift+Home extends from the anchor back to position 0, keeping the existing
                // selection.
                selectedPositionManager.AddSelectedPositions(selectedPositionManager.FirstPositionForShiftSelection, 0);
                update(reinitialize: false);
                selectRow(0);
                calculateFirstPosition = true;
            }
            else if (e.KeyCode == Keys.A && e.Modifiers == (Keys.Shift | Keys.Control))
            {
                SelectAll();                
            }
            else if (e.Control)
            {
                controlPressed = true;
            }
            else if (e.Shift)
            {
                shiftPressed = true;
            }
        }

        /// <summary>
        /// Left empty so the base class does no wheel scrolling. The wheel is handled in
        /// OnFilteredMouseWheelEvent instead.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Scrolls the grid by five rows per wheel notch, in the same steps as the scroll-bar page
        /// clicks. It ignores the event when the grid is gone or disposed, the control is hidden,
        /// the grid is empty, or the pointer is outside the grid. A negative delta scrolls down and
        /// a positive one scrolls up. It returns false on every path.
        /// </summary>
        protected override bool OnFilteredMouseWheelEvent(MouseEventArgs e)
        {
            if (dataGridViewEx1 == null || dataGridViewEx1.IsDisposed)
            {
                return false;
            }
            if (!Visible)
            {
                return false;
            }
            if (dataGridViewEx1.Rows.Count == 0)
            {
                return false;
            }
            if (!dataGridViewEx1.Bounds.Contains(dataGridViewEx1.PointToClient(e.Location)))
            {
                return false;
            }
            // wasScroll is true only for the update calls inside this method and is reset below.
            wasScroll = true;
            if (e.Delta < 0)
            {
                if (dataGridViewEx1.FirstDisplayedScrollingRowIndex < dataGridViewEx1.RowCount - 6)
                {
                    dataGridViewEx1.FirstDisplayedScrollingRowIndex += 5;
                }
                else
                {
                    dataGridViewEx1.FirstDisplayedScrollingRowIndex = dataGridViewEx1.RowCount - 1;
                }
                update(reinitialize: false);
                dataGridViewEx1.Refresh();
            }
            else if (e.Delta > 0)
            {
                if (dataGridViewEx1.FirstDisplayedScrollingRowIndex > 4)
                {
                    dataGridViewEx1.FirstDisplayedScrollingRowIndex -= 5;
                }
                else
                {
                    dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                }
                update(reinitialize: false);
                dataGridViewEx1.Refresh();
            }
            wasScroll = false;
            // Layout of the scroll bar is suspended while the grid selection is set again, then
            // resumed.
            vScrollBar.SuspendLayout();
            SetSelectedRowsInGrid();
            vScrollBar.ResumeLayout();
            return false;
        }

        /// <summary>
        /// Compares the whole KeyData, so it matches the release of the Ctrl or Shift key on its
        /// own and clears the matching flag.
        /// </summary>
        private void dataGridViewEx1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.ControlKey)
            {
                controlPressed = false;
            }
            if (e.KeyData == Keys.ShiftKey)
            {
                shiftPressed = false;
            }
        }

        /// <summary>
        /// Sorts the list by the clicked column. Column 0 maps to Status, 1 to ID, 2 to Lang1, 3 to
        /// Lang2, 4 to Reviewed and 5 to Discrays. Clicking the current sort column flips between
        /// Asceding and Desceding; clicking another column sorts by it, Asceding. It first
        /// remembers the ID of a selected entry and afterwards restores the selection to that
        /// entry's new position. Clicks are ignored in duplicate mode and on a language column with
        /// no language set.
        /// </summary>
        private void dataGridViewEx1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (TBEditMode == TBEditControlMode.DuplicateMode)
            {
                return;
            }
            if (e.ColumnIndex == 2 && string.IsNullOrEmpty(this.lang1) || e.ColumnIndex == 3 && string.IsNullOrEmpty(this.lang2))
            {
                return;
            }
            // A current entry with no languages has its row removed from dataTableEntries before
            // sorting.
            if (this.curEntry != null && this.curEntry.Languages.Count < 1)
            {
                this.dataTableEntries.Rows.Remove(this.curRow);
            }
            // With no entries there is nothing to sort, although a removal above may already have
            // happened.
            if (this.editedEntryCount == 0)
            {
                return;
            }
            Cursor cursor = base.Cursor;
            base.Cursor = Cursors.WaitCursor;
            int num = 0;
            bool flag = false;
            // Walks the selection from its last position backwards and keeps the first entry with
            // a non-negative ID. flag records that such an entry was found; otherwise num stays 0.
            if (this.selectedPositionManager.SelectedRowCount > 0)
            {
                for (int i = this.selectedPositionManager.SelectedRowCount - 1; i > -1; i--)
                {
                    if (this.selectedPositionManager.GetSelectedPosition(i) >= 0)
                    {
                        TBEntry entryByPosition = this.getEntryByPosition(this.selectedPositionManager.GetSelectedPosition(i));
                        if (entryByPosition != null && entryByPosition.ID >= 0)
                        {
                            num = entryByPosition.ID;
                            flag = true;
                            break;
                        }
                    }
                }
            }
            switch (e.ColumnIndex)
            {
                case 0:
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.Status)
                    {
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Asceding)
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Desceding;
                        }
                        else
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                        }
                    }
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.Status;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                    }
                    break;
                case 1:
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.ID)
                    {
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Asceding)
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Desceding;
                        }
                        else
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                        }
                    }
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.ID;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                    }
                    break;
                case 2:
                    // Sorting on a language column first tells the handler which language that
                    // column shows.
                    this.Document.TBDirectEditHandler.SourceLanguage = this.lang1;
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.Lang1)
                    {
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Asceding)
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Desceding;
                        }
                        else
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                        }
                    }
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.Lang1;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                    }
                    break;
                case 3:
                    this.Document.TBDirectEditHandler.TargetLanguage = this.lang2;
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.Lang2)
                    {
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Asceding)
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Desceding;
                        }
                        else
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                        }
                    }
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.Lang2;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                    }
                    break;
                case 4:
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.Reviewed)
                    {
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Asceding)
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Desceding;
                        }
                        else
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                        }
                    }
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.Reviewed;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                    }
                    break;
                case 5:
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.Discrays)
                    {
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Asceding)
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Desceding;
                        }
                        else
                        {
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                        }
                    }
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.Discrays;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Asceding;
                    }
                    break;
            }
            // The deletion-tracking maps hold positions or IDs from the old order, so they are
            // replaced with empty ones. reviewableDeletedEntryId is reset to -1.
            this.pendingDeletionEntryIds = new Dictionary<int, int>();
            this.deletedEntryIds = new Dictionary<int, int>();
            this.deletedEntryPositions = new Dictionary<int, int>();
            this.reviewableDeletedEntryId = -1;
            // With no scroll bar the whole list fits, so it selects the remembered entry's new
            // position and rebuilds.
            if (!this.vScrollBar.Visible)
            {
                this.selectedPositionManager.ClearSelectedPositions();
                this.selectedPositionManager.AddSelectedPosition(this.getEntryPosition(num));
                this.update(true);
            }
            else if (this.selectedPositionManager.SelectedRowCount > 0)
            {
                // num2 is the grid row that showed the remembered ID before the sort. It is found
                // by parsing column 1, so every row must hold an integer there.
                int num2 = 0;
                this.selectedPositionManager.ClearSelectedPositions();
                if (flag)
                {
                    this.selectedPositionManager.AddSelectedPosition(this.getEntryPosition(num));
                }
                else
                {
                    this.selectedPositionManager.AddSelectedPosition(0);
                }
                int firstDisplayedScrollingRowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex;
                foreach (DataGridViewRow dataGridViewRow in this.dataGridViewEx1.Rows)
                {
                    if (int.Parse(dataGridViewRow.Cells[1].Value.ToString()) == num)
                    {
                        num2 = dataGridViewRow.Index;
                    }
                }
                if (num2 >= this.dataGridViewEx1.FirstDisplayedScrollingRowIndex && num2 < this.dataGridViewEx1.FirstDisplayedScrollingRowIndex + this.dataGridViewEx1.DisplayedRowCount(false))
                {
                    // If the entry was on screen, firstPos is chosen so it stays on the same grid
                    // row. For example, if it was on row 7 and now sits at position 350, firstPos
                    // is 343, and the old scroll index is then restored.
                    this.firstPos = this.selectedPositionManager.GetSelectedPosition(this.selectedPositionManager.SelectedRowCount - 1) - num2;
                    this.calculateFirstPosition = false;
                    this.update(true);
                    this.calculateFirstPosition = true;
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = firstDisplayedScrollingRowIndex;
                }
                else
                {
                    // If the entry was off screen, the loaded window starts at its new position
                    // and the grid scrolls to firstPos minus offset.
                    this.firstPos = this.selectedPositionManager.GetSelectedPosition(this.selectedPositionManager.SelectedRowCount - 1);
                    this.calculateFirstPosition = false;
                    this.update(true);
                    this.calculateFirstPosition = true;
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.firstPos - this.offset;
                }
                // Scans again after the reload for the entry's new grid row, then scrolls just
                // enough to bring it into view.
                foreach (DataGridViewRow dataGridViewRow2 in this.dataGridViewEx1.Rows)
                {
                    if (int.Parse(dataGridViewRow2.Cells[1].Value.ToString()) == num)
                    {
                        num2 = dataGridViewRow2.Index;
                    }
                }
                if (num2 < this.dataGridViewEx1.FirstDisplayedScrollingRowIndex)
                {
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = num2;
                }
                else if (num2 > this.dataGridViewEx1.FirstDisplayedScrollingRowIndex + this.dataGridViewEx1.DisplayedRowCount(false))
                {
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = num2 - this.dataGridViewEx1.DisplayedRowCount(false) + 1;
                }
            }
            else
            {
                // With nothing selected, the sort only refreshes the view.
                this.update(false);
            }
            this.SetSelectedRowsInGrid();
            base.Cursor = cursor;
        }

        /// <summary>
        /// While vScrollBarValue is not -1, every value change is overwritten with it, which holds
        /// the bar in place. The setter raises ValueChanged only when the value actually changes,
        /// so this does not loop.
        /// </summary>
        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (this.vScrollBarValue != -1)
            {
                this.vScrollBar.Value = this.vScrollBarValue;
            }
        }

        /// <summary>
        /// Shows the query-settings dialog and applies the chosen filter. It sets the language
        /// pair, saves pending edits of the current entry, then shows the dialog. OK turns
        /// filtering on, and Ignore applies the result with filtered false. Either one forces a
        /// full re-initialising update. Every path returns true and leaves filtering false.
        /// </summary>
        private bool filter()
        {
            this.filtering = true;
            this.Document.TBDirectEditHandler.SourceLanguage = this.lang1;
            this.Document.TBDirectEditHandler.TargetLanguage = this.lang2;
            using (TBQuerySettingsDialog tBQuerySettingsDialog = new TBQuerySettingsDialog(this.Document.TBDirectEditHandler, this.Document.TBInfo))
            {
                if (this.editedEntryCount != 0)
                {
                    // If the current entry needs moderation and the editor has unsaved changes,
                    // the field changes are saved and the editor's entry becomes both curEntry and
                    // prevCurEntry. Otherwise the editor saves only when there was a modification.
                    if (this.curEntry != null && this.curEntry.ID != -1 && this.Document.TBDirectEditHandler.GetItemNeedsModeration(this.getEntryPosition(this.curEntry.ID)) && this.editTBEntryControl.EntryChanged)
                    {
                        this.prevCurEntryChanged = true;
                        this.editTBEntryControl.SaveEntryFieldChanges();
                        this.curEntry = (this.prevCurEntry = this.editTBEntryControl.Entry);
                        this.entryChanged();
                    }
                    else
                    {
                        this.editTBEntryControl.SaveChangesIfWasModification();
                    }
                }
                // filtering was set true at the start, so this exits early only if the save steps
                // above cleared it.
                if (!this.filtering)
                {
                    return true;
                }
                this.editTBEntryControl.EntrySaved();
                DialogResult dialogResult = tBQuerySettingsDialog.ShowDialog();
                if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Ignore)
                {
                    this.filtered = (dialogResult == DialogResult.OK);
                    this.initialized = false;
                    this.update(true);
                    // An empty result clears the editor and ends the filter run.
                    if (this.editedEntryCount == 0)
                    {
                        this.editTBEntryControl.Entry = null;
                        this.filtering = false;
                        return true;
                    }
                    // Otherwise the selected grid row plus offset gives the entry to load into
                    // both the current entry and the editor.
                    this.curEntry = (this.prevCurEntry = this.getEntryByPosition(this.dataGridViewEx1.SelectedRows[0].Index + this.offset));
                    this.editTBEntryControl.Entry = this.curEntry;
                }
            }
            this.filtering = false;
            return true;
        }
        /// <summary>
        /// Clears result so no earlier hit carries over. It runs the dialog in find mode and, after
        /// the dialog closes, selects the found entry.
        /// </summary>
        private bool OnFind()
        {
            this.result = null;
            this.OnFindOrReplace(0);
            this.selectFindResult();
            return true;
        }

        /// <summary>
        /// Replace mode. result is not cleared here, so a hit from an earlier search can still be
        /// replaced.
        /// </summary>
        private bool OnReplace()
        {
            this.OnFindOrReplace(1);
            return true;
        }
        /// <summary>
        /// Removes empty rows, lets the handler tidy its view, and clears the deletion trackers and
        /// the selection before a full update. prevLastPos becomes -1 and the editor is cleared
        /// when no entries remain.
        /// </summary>
        private bool tidyUpView()
        {
            this.RemoveEmptyRows();
            this.Document.TBDirectEditHandler.TidyUpView();
            if (this.editedEntryCount == 0)
            {
                this.prevLastPos = -1;
            }
            this.pendingDeletionEntryIds = new Dictionary<int, int>();
            this.deletedEntryIds = new Dictionary<int, int>();
            this.deletedEntryPositions = new Dictionary<int, int>();
            this.selectedPositionManager.ClearSelectedPositions();
            this.update(true);
            if (this.editedEntryCount == 0)
            {
                this.editTBEntryControl.Entry = null;
            }
            // The scroll bar shows only when not every entry fits. For example, 20 displayed rows
            // and 15 entries hide it.
            this.vScrollBar.Visible = this.dataGridViewEx1.DisplayedRowCount(false) < this.editedEntryCount;
            this.SetSelectedRowsInGrid();
            return true;
        }
    }

}
