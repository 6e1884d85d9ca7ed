/*
 * Shows and edits termbase entries in a grid: it styles deleted and pending-deletion rows, keeps
 * row selection, the entry editor, the history box and a virtual vertical scrollbar in step with a
 * selection manager, and runs duplicate detection and merging. Grid row indexes are turned into
 * positions in the full entry list by adding offset, and every selection change goes through
 * SetSelectedRowsInGrid. The position helpers switch on TBEditMode, reading from the direct-edit
 * handler in normal mode and from duplicatedEntryList in duplicate mode. Duplicate handling runs
 * in order: onRemoveDuplicates asks for filter options, filterForDuplicates fills the duplicate
 * list and group dictionary, mergeDuplicates builds a merged entry, and commitGroupActions writes
 * each wrapper's action to the handler.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Web;
using RentaZo.ApplicationFramework;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Framework;
using RentaZo.Termbase.Common;
using RentaZo.Common;
using RentaZo.Termbase.GUI.Export;
using System.Collections.Generic;
using Bridarix.Utils;
using System.Linq;
using Keys = System.Windows.Forms.Keys;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    /// <summary>
    /// Control that shows the content of a termbase in edit mode. Needed to edit the termbase.
    /// </summary>
    public partial class TBDirectEditControl : DocumentControl
    {
        /// <summary>
        /// Bold italic font for pending-deletion rows, created from the grid font the first time
        /// UpdateGridStyle needs it and reused after that.
        /// </summary>
        private Font pendingDeletionFont;
        /// <summary>
        /// Italic font for deleted rows, created on first use in the same way and reused after
        /// that.
        /// </summary>
        private Font deletedFont;

        /// <summary>
        /// Shows the rows of entries pending deletion in red, and the rows of deleted entries in light gray.
        /// </summary>
        private void UpdateGridStyle()
        {
            // Cell 1 holds the entry ID, and cells 1 to 5 are styled alike, so a row is either
            // fully red, fully gray, or left with the style it already had.
            foreach (DataGridViewRow row in dataGridViewEx1.Rows)
            {
                // Rows without an ID in cell 1 are skipped so that Int32.Parse never runs on a
                // null value.
                if (row.Cells[1].Value == null)
                {
                    continue;
                }
                int entryID = Int32.Parse(row.Cells[1].Value.ToString());

                // The ID sets are searched by value, one scan per row. Pending deletion is tested
                // first, so an ID found in both sets is shown red.
                if (pendingDeletionEntryIds.ContainsValue(entryID))
                {
                    var newFont = pendingDeletionFont ?? (pendingDeletionFont = new Font(dataGridViewEx1.Font,
                                           FontStyle.Bold | FontStyle.Italic));
                    row.Cells[1].Style.ForeColor = Color.Red;
                    row.Cells[1].Style.Font = newFont;

                    row.Cells[2].Style.ForeColor = Color.Red;
                    row.Cells[2].Style.Font = newFont;

                    row.Cells[3].Style.ForeColor = Color.Red;
                    row.Cells[3].Style.Font = newFont;

                    row.Cells[4].Style.ForeColor = Color.Red;
                    row.Cells[4].Style.Font = newFont;

                    row.Cells[5].Style.ForeColor = Color.Red;
                    row.Cells[5].Style.Font = newFont;
                }
                else if (deletedEntryIds.ContainsValue(entryID))
                {
                    var newFont = deletedFont ?? (deletedFont = new Font(dataGridViewEx1.Font, FontStyle.Italic));
                    row.Cells[1].Style.ForeColor = Color.LightGray;
                    row.Cells[1].Style.Font = newFont;

                    row.Cells[2].Style.ForeColor = Color.LightGray;
                    row.Cells[2].Style.Font = newFont;

                    row.Cells[3].Style.ForeColor = Color.LightGray;
                    row.Cells[3].Style.Font = newFont;

                    row.Cells[4].Style.ForeColor = Color.LightGray;
                    row.Cells[4].Style.Font = newFont;

                    row.Cells[5].Style.ForeColor = Color.LightGray;
                    row.Cells[5].Style.Font = newFont;
                }
            }
        }

        /// <summary>
        /// Update the row selections according to the current selection list
        /// </summary>
        private void SetSelectedRowsInGrid()
        {
            // The editing flag is cleared for the whole update and set back to true on both exits:
            // the early thumb return and the normal end.
            editing = false;

            foreach (TBDataGridViewRow row in dataGridViewEx1.Rows)
            {
                // With multi-select, the ID column uses the grid's default selection colors, so
                // every selected row looks highlighted.
                if (selectedPositionManager.MultiSelect)
                {
                    row.Cells[1].Style.SelectionBackColor = row.DefaultCellStyle.SelectionBackColor = dataGridViewEx1.DefaultCellStyle.SelectionBackColor;
                    row.Cells[1].Style.SelectionForeColor = row.DefaultCellStyle.SelectionForeColor = dataGridViewEx1.DefaultCellStyle.SelectionForeColor;
                }
                else
                {
                    // With a single selection, the row's selection back color is made equal to a
                    // normal back color so the row does not look selected. Normal mode uses the
                    // grid's default back color, and other modes use the row's own back color.
                    if (TBEditMode == TBEditControlMode.NormalMode)
                    {
                        row.DefaultCellStyle.SelectionBackColor = dataGridViewEx1.DefaultCellStyle.BackColor;
                    }
                    else
                    {
                        row.DefaultCellStyle.SelectionBackColor = row.DefaultCellStyle.BackColor;
                    }
                    row.DefaultCellStyle.SelectionForeColor = dataGridViewEx1.DefaultCellStyle.ForeColor;
                    // Only the ID cell of a single selected row shows the orange highlight with
                    // white text.
                    row.Cells[1].Style.SelectionBackColor = Color.FromArgb(250, 100, 25);
                    row.Cells[1].Style.SelectionForeColor = Color.White;
                }

                row.OnlySelected = false;

                // Selection is kept by list position, not by grid index, so offset is added.
                // Example: grid row 3 with offset 40 tests position 43.
                if (selectedPositionManager.SelectedPositionContainsPosition(row.Index + offset))
                {
                    row.Selected = true;

                    if (!selectedPositionManager.MultiSelect)
                    {
                        row.OnlySelected = true;
                    }
                }
                else
                {
                    row.Selected = false;
                }
            }

            // The editor shows an entry only when exactly one row is selected, its position is not
            // deleted, and the position is below editedEntryCount. With no selection the editor is
            // cleared. With several selected rows it keeps its current entry.
            if (selectedPositionManager.SelectedRowCount == 1)
            {
                if (!deletedEntryPositions.ContainsValue(selectedPositionManager.LastSelectedPosition) &&
                    editedEntryCount > 0 && selectedPositionManager.LastSelectedPosition < editedEntryCount)
                {
                    editTBEntryControl.Entry = getEntryByPosition(selectedPositionManager.LastSelectedPosition);
                }
                else
                {
                    editTBEntryControl.Entry = null;
                }
            }
            else if (selectedPositionManager.SelectedRowCount == 0)
            {
                editTBEntryControl.Entry = null;
            }

            // set the scrollbar value according to the selected rows,
            // but only do it if scrolling wasn't invoked by the scrollbar
            // because that doesn't works with the latter one
            int barMaxValue = editedEntryCount - dataGridViewEx1.DisplayedRowCount(false);
            // The scrollbar range counts window start positions. Example: 100 entries with 20 rows
            // shown gives a Maximum of 80. The value is never set below 1 so the range stays valid
            // when every entry fits on screen.
            vScrollBar.Maximum = barMaxValue > 0 ? barMaxValue : 1;


            // When the scroll came from dragging the thumb, the scrollbar value, history and
            // status bar are left untouched.
            if (wasThumb)
            {
                editing = true;
                return;
            }

            // The scrollbar is shown only when there are more entries than displayed rows.
            vScrollBar.Visible = dataGridViewEx1.DisplayedRowCount(false) < editedEntryCount;
            if (vScrollBar.Visible)
            {
                vScrollBar.SuspendLayout();
                int firstrow = dataGridViewEx1.FirstDisplayedScrollingRowIndex;

                // The first displayed index is clamped to 0 through Count - 1 before indexing
                // Rows, because FirstDisplayedScrollingRowIndex can be -1 or past the loaded rows.
                if (firstrow >= dataGridViewEx1.Rows.Count)
                {
                    firstrow = dataGridViewEx1.Rows.Count - 1;
                }

                if (firstrow < 0)
                {
                    firstrow = 0;
                }

                var row = dataGridViewEx1.Rows[firstrow];

                // If the top visible row is list position 0, the scrollbar goes to the top.
                // Otherwise the value is worked out from the last visible row.
                if (row.Index + offset == 0)
                {
                    vScrollBarValue = 0;
                    vScrollBar.Value = 0;
                }
                else
                {
                    // Last visible row index is the first displayed index plus the displayed row
                    // count minus one, clamped in the same way.
                    firstrow = dataGridViewEx1.FirstDisplayedScrollingRowIndex +
                        dataGridViewEx1.DisplayedRowCount(false) - 1;

                    if (firstrow >= dataGridViewEx1.Rows.Count)
                    {
                        firstrow = dataGridViewEx1.Rows.Count - 1;
                    }

                    if (firstrow < 0)
                    {
                        firstrow = 0;
                    }

                    var row2 = dataGridViewEx1.Rows[firstrow];

                    // calculate the new value for the vertical scrollbar
                    vScrollBarValue = row2.Index + offset -
                        dataGridViewEx1.DisplayedRowCount(false) + 1;

                    // Example: offset 40, first displayed index 5 and 20 displayed rows give last
                    // index 24 and position 64, so the value is 64 - 20 + 1 = 45. The value is
                    // then clamped to 0 through Maximum.
                    if (vScrollBarValue > vScrollBar.Maximum)
                    {
                        vScrollBarValue = vScrollBar.Maximum;
                    }

                    if (vScrollBarValue < 0)
                    {
                        vScrollBarValue = 0;
                    }

                    // set the value.
                    vScrollBar.Value = vScrollBarValue;
                }
                vScrollBar.ResumeLayout();
            }

            editing = true;

            if (selectedPositionManager.SelectedRowCount == 1)
            {
                // History is shown only for a single selection. With any other count, the history
                // box is cleared.
                ShowHistory(selectedPositionManager.LastSelectedPosition);

                // put the cursor to the current first column of the selected row
                if (dataGridViewEx1.SelectedRows.Count == 1 &&
                    dataGridViewEx1.SelectedRows[0].Index >= dataGridViewEx1.FirstDisplayedScrollingRowIndex &&
                    dataGridViewEx1.SelectedRows[0].Index < dataGridViewEx1.FirstDisplayedScrollingRowIndex + dataGridViewEx1.DisplayedRowCount(false)) // we can somehow scroll the cursor out of view using Ctrl+Arrows
                    dataGridViewEx1.CurrentCell = dataGridViewEx1.SelectedRows[0].Cells[currentCellColumnIndex];
            }
            else
            {
                rtbHistory.Clear();
            }

            // The status bar is refreshed after every full update, but not after a thumb-driven
            // one.
            updateStatusbar();
        }

        /// <summary>
        /// Cell selection actualisation when moving the mouse with the left button down on the grid
        /// </summary>
        private void dataGridViewEx1_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Drag-selection is ignored while Control is held from the mouse-down, and while the
            // grid does not have focus.
            if (controlPressed || !dataGridViewEx1.ContainsFocus)
            {
                return;               // Control+MouseMove doesn't start selection
            }
            if (e.Button == MouseButtons.Left)
            {
                Console.WriteLine((e.RowIndex + offset).ToString());
                // update grid if we reached the last/first row
                if (((e.RowIndex + offset > lastPos - 5) && (lastPos != editedEntryCount - 1))
                    || ((e.RowIndex + offset < firstPos + 5) && (firstPos != 0)))
                {
                    // When the drag comes within 5 positions of either end of the loaded window,
                    // and that end is not the end of the list, update(false) is called. Example:
                    // lastPos 99 with 500 entries reloads once the mouse is past position 94.
                    update(false);
                }

                // When the shift anchor is not the first selected position, the old selection is
                // cleared so the drag range replaces it instead of adding to it.
                if (selectedPositionManager.FirstPositionForShiftSelection !=
                    selectedPositionManager.FirstSelectedPosition)
                {
                    selectedPositionManager.ClearSelectedPositions();
                }

                // The range runs from the shift anchor to the hovered position, capped at lastPos
                // so it never goes past the loaded window.
                selectedPositionManager.AddSelectedPositions(
                    selectedPositionManager.FirstPositionForShiftSelection, Math.Min(e.RowIndex + offset, lastPos));
                SetSelectedRowsInGrid();

                // Update forces the grid to repaint now, so the selection follows the mouse during
                // the drag.
                dataGridViewEx1.Update();
            }
        }

        /// <summary>
        /// Cell selection actualisation when clicking with left mouse button on the grid
        /// </summary>
        private void dataGridViewEx1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The Control state is read at mouse-down and kept in a field, so the mouse-move
            // handler also sees it. The header row (-1) returns only after the flag is stored.
            controlPressed = ((ModifierKeys & Keys.Control) == Keys.Control);
            if (e.RowIndex == -1)
            {
                return;
            }

            // control handling
            if (controlPressed)
            {
                // Control-click toggles one position in or out of the selection and leaves the
                // rest as they are.
                if (!selectedPositionManager.SelectedPositionContainsPosition(e.RowIndex + offset))
                {
                    selectedPositionManager.AddSelectedPosition(e.RowIndex + offset);
                }
                else
                {
                    selectedPositionManager.RemoveSelectedPosition(e.RowIndex + offset);
                }
            }
            // select between items with left mouse button and Shift key down
            else if (shiftPressed)
            {
                // Shift-click selects from the anchor to the clicked position. As when dragging,
                // an older selection that does not start at the anchor is dropped first.
                if (selectedPositionManager.FirstPositionForShiftSelection !=
                    selectedPositionManager.FirstSelectedPosition)
                {
                    selectedPositionManager.ClearSelectedPositions();
                }
                selectedPositionManager.AddSelectedPositions(selectedPositionManager.FirstPositionForShiftSelection,
                    e.RowIndex + offset);
            }
            else
            {
                // A plain click replaces the whole selection with the clicked position.
                selectedPositionManager.ClearSelectedPositions();
                selectedPositionManager.AddSelectedPosition(e.RowIndex + offset);
            }

            // remember the column index of the cell clicked
            currentCellColumnIndex = e.ColumnIndex;
            // currentCellColumnIndex is set before this call because SetSelectedRowsInGrid uses it
            // to place the cursor.
            SetSelectedRowsInGrid();
        }
        /// <summary>
        /// Clears both modifier flags so the next click or drag is not taken as a Control or Shift
        /// action, then selects positions 0 through editedEntryCount - 1 and returns true.
        /// </summary>
        private bool SelectAll()
        {
            controlPressed = false;
            shiftPressed = false;

            // Select all entities
            selectedPositionManager.ClearSelectedPositions();
            selectedPositionManager.AddSelectedPositions(0, editedEntryCount - 1);

            SetSelectedRowsInGrid();

            return true;
        }
		
        /// <summary>
        /// Replaces the entry in the duplicate wrapper at the given position, so it is meant for
        /// positions in duplicatedEntryList.
        /// </summary>
        private void updateItem(TBEntry entry, int itemPos)
        {
            duplicatedEntryList[itemPos].Entry = entry;
        }

        /// <summary>
        /// Normal mode needs the position to be inside the handler's item count and to have a
        /// non-null entry. Duplicate mode compares the position only with the duplicate list's
        /// count. Any other mode throws.
        /// </summary>
        private bool isValidEntryPosition(int itemPos)
        {
            switch (TBEditMode)
            {
                case TBEditControlMode.NormalMode:
                    if (itemPos < 0 || itemPos >= Document.TBDirectEditHandler.ItemCount)
                    {
                        return false;
                    }

                    return Document.TBDirectEditHandler.GetItemEntry(itemPos) != null;

                case TBEditControlMode.DuplicateMode:
                    return duplicatedEntryList.Count > itemPos;

            }

            throw new Exception("Unexpected mode");
        }

        /// <summary>
        /// Reads the entry from the handler in normal mode and from the duplicate wrapper in
        /// duplicate mode. Any other mode throws.
        /// </summary>
        private TBEntry getEntryByPosition(int itemPos)
        {
            switch (TBEditMode)
            {
                case TBEditControlMode.NormalMode:
                    return Document.TBDirectEditHandler.GetItemEntry(itemPos);

                case TBEditControlMode.DuplicateMode:
                    return duplicatedEntryList[itemPos].Entry;
                
            }
            throw new Exception("Unexpected mode");
        }

        /// <summary>
        /// In duplicate mode, First throws InvalidOperationException when no wrapper has the ID.
        /// Otherwise the index of the first matching wrapper is returned.
        /// </summary>
        private int getEntryPosition(int entryID)
        {
            switch (TBEditMode)
            {
                case TBEditControlMode.NormalMode:
                    return Document.TBDirectEditHandler.GetEntryPosition(entryID);

                case TBEditControlMode.DuplicateMode:
                    return duplicatedEntryList.IndexOf(duplicatedEntryList.First(w => w.Entry.ID == entryID));
            }

            throw new Exception("Unexpected mode");
        }

        /// <summary>
        /// In duplicate mode a new descriptor is built for each call around the wrapper's entry,
        /// with false and an empty modification array, instead of reading one from the handler.
        /// </summary>
        private ItemDescriptor getItem(int itemPos)
        {
            switch (TBEditMode)
            {
                case TBEditControlMode.NormalMode:
                    return Document.TBDirectEditHandler.GetItem(itemPos);

                case TBEditControlMode.DuplicateMode:
                    var item = new ItemDescriptor(duplicatedEntryList[itemPos].Entry, false,
                        new TBEntryAtomicModificationEx[] { });
                    return item;
            }

            throw new Exception("Unexpected mode");
        }
        /// <summary>
        /// Tells whether a row ends its duplicate group. The check on the last index comes first so
        /// that i + 1 is never read past the end. Example: groups A, A, B give false, true, true.
        /// Normal mode always returns false.
        /// </summary>
        private bool isLastEntryOfGroup(int i)
        {
            switch (TBEditMode)
            {
                case TBEditControlMode.NormalMode:
                    return false;

                case TBEditControlMode.DuplicateMode:
                    return i == duplicatedEntryList.Count - 1 || duplicatedEntryList[i].Group != duplicatedEntryList[i + 1].Group;
                
            }

            throw new Exception("Unexpected mode");
        }
        /// <summary>
        /// Needs two different, non-empty languages, and otherwise shows a message and returns
        /// true. Cancelling the dialog also returns true without changes. Only a failed duplicate
        /// search returns false, and then the mode is not switched.
        /// </summary>
        private bool onRemoveDuplicates()
        {
            if (string.IsNullOrEmpty(lang1) || string.IsNullOrEmpty(lang2) || lang1 == lang2)
            {
				MessageBox.Show(
                    this,
                    RentaZoResourceManager.Instance.GetString("TBDirectEdit.SelectTwoLanguagesMessage"),
                    RentaZoResourceManager.Instance.GetString("TBDirectEdit.SelectTwoLanguagesCaption"));
                return true;
            }
            DialogResult result;
            // Options are copied from the dialog before it is disposed, and only when it returns
            // OK.
            using (var filterDialog = new TBFilterForDuplicatesForm(lang1, lang2))
            {
                result = filterDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    duplicateFilterOptions = filterDialog.DuplicateFilterOptions;
                }
            }
            if (result == DialogResult.OK)
            {
                // Cell formatting is turned off while the duplicates are searched, and the finally
                // block turns it back on even if the search throws.
                disableCellFormatting = true;
                try
                {
                    if (!filterForDuplicates(duplicateFilterOptions))
                    {
                        return false;
                    }
                }
                finally
                {
                    disableCellFormatting = false;
                }
                
                // Duplicate mode is entered only after the duplicate list has been filled, because
                // the refresh that follows reads rows from that list.
                goToDuplicateMode();

                update(true);

                // The history flags follow the chosen options, and the current and previous
                // entries are cleared so no entry from normal mode stays active.
                keepLastModifyingInfoHistory = duplicateFilterOptions.KeepLastModifyingInfo;
                keepMetadataHistory = duplicateFilterOptions.KeepMetadata;
                prevCurEntry = null;
                curEntry = null;
            }
            return true;
        }
        private void initDuplicateCommandPanelGUI()
        {
            //Add shortcut info to the panels
            var m_TBContextMenu = new ContextMenuStrip();
            var markForDeleteCM = new ToolStripMenuItem();
            markForDeleteCM.Name = "m_TBMarkForMerge";
            m_TBContextMenu.Items.Add(markForDeleteCM);

            var markForMergeCM = new ToolStripMenuItem();
            markForMergeCM.Name = "m_TBMarkForDelete";
            m_TBContextMenu.Items.Add(markForMergeCM);

            var markToSkip = new ToolStripMenuItem();
            markToSkip.Name = "m_TBMarkToSkip";
            m_TBContextMenu.Items.Add(markToSkip);

            CommandManager.Instance.CommandShortcutManager.UpdateContextMenuShortcutStrings(m_TBContextMenu);
            var shortcutdata = CommandManager.Instance.CommandShortcutManager.CommandShortcutList;

            // The remaining three labels take their shortcut from the command list, matched by
            // command ID. Labels whose command is not found keep their text.
            foreach (var item in shortcutdata.CommandItems)
            {
                if (item.CommandId == "InsertCurrentHit")
                {
                    lblShortcutMarkMaster.Text = "[" + item.ShortcutKey + "]";
                }
                else if (item.CommandId == "Confirm")
                {
                    lblShortcutCommitCurrent.Text = "[" + item.ShortcutKey + "]";
                }
                else if (item.CommandId == "HitEdit")
                {
                    lblShortcutCommitAll.Text = "[" + item.ShortcutKey + "]";
                }
            }

            // Each label reads the display string of the item looked up by the name given here.
            lblShortcutMarkDelete.Text = "[" + (m_TBContextMenu.Items["m_TBMarkForMerge"] as ToolStripMenuItem).ShortcutKeyDisplayString + "]";
            lblShortcutMarkMerge.Text = "[" + (m_TBContextMenu.Items["m_TBMarkForDelete"] as ToolStripMenuItem).ShortcutKeyDisplayString + "]";
            lblShortcutMarkSkip.Text = "[" + (m_TBContextMenu.Items["m_TBMarkToSkip"] as ToolStripMenuItem).ShortcutKeyDisplayString + "]";
            m_TBContextMenu.Dispose();

            #region Fill the width of the Command Panel
            // Fill the width of the Command Panel

            lnkMarkAsMaster.Width = lnkMarkAsMaster.PreferredWidth;
            // Every link and label is sized to its preferred width first, so the positions below
            // use the current language's text widths.
            lnkMarkForDeletion.Width = lnkMarkForDeletion.PreferredWidth;
            lnkMarkToSkip.Width = lnkMarkToSkip.PreferredWidth;
            lnkMarkForMerge.Width = lnkMarkForMerge.PreferredWidth;
            lnkMergeAll.Width = lnkMergeAll.PreferredWidth;
            lnkMergeCurrent.Width = lnkMergeCurrent.PreferredWidth;

            lblShortcutCommitAll.Width = lblShortcutCommitAll.PreferredWidth;
            lblShortcutCommitCurrent.Width = lblShortcutCommitCurrent.PreferredWidth;
            lblShortcutMarkDelete.Width = lblShortcutMarkDelete.PreferredWidth;
            lblShortcutMarkMaster.Width = lblShortcutMarkMaster.PreferredWidth;
            lblShortcutMarkMerge.Width = lblShortcutMarkMerge.PreferredWidth;
            lblShortcutMarkSkip.Width = lblShortcutMarkSkip.PreferredWidth;

            //set positions that don't depend on the width of labels (that depend on languages)
            lblShortcutCommitAll.Left = lnkMergeAll.Right;
            lblShortcutCommitCurrent.Left = lnkMergeCurrent.Right;
            lblShortcutMarkDelete.Left = lnkMarkForDeletion.Right;
            lblShortcutMarkMaster.Left = lnkMarkAsMaster.Right;
            lblShortcutMarkMerge.Left = lnkMarkForMerge.Right;
            lblShortcutMarkSkip.Left = lnkMarkToSkip.Right;

            int[] rights = { lblShortcutCommitAll.Right, lblShortcutCommitCurrent.Right,
			                 lblShortcutMarkDelete.Right, lblShortcutMarkMaster.Right,
			                 lblShortcutMarkMerge.Right, lblShortcutMarkSkip.Right,
			                 lnkBackToNormalMode.Right, duplicateCommandPanel.Width };

            // The panel width becomes the largest right edge, with its current width included, so
            // it can grow but never shrinks.
            duplicateCommandPanel.Width = rights.Max();
            #endregion

            //set up tooltips
            toolTip.SetToolTip(lblShortcutMarkDelete, RentaZoResourceManager.Instance.GetString("FilterDuplicates.Help.MarkDelete"));
            toolTip.SetToolTip(lblShortcutMarkMaster, RentaZoResourceManager.Instance.GetString("FilterDuplicates.Help.MarkMaster"));
            toolTip.SetToolTip(lblShortcutMarkMerge, RentaZoResourceManager.Instance.GetString("FilterDuplicates.Help.MarkMerge"));
            toolTip.SetToolTip(lblShortcutMarkSkip, RentaZoResourceManager.Instance.GetString("FilterDuplicates.Help.MarkSkip"));
            toolTip.SetToolTip(lblShortcutCommitCurrent, RentaZoResourceManager.Instance.GetString("FilterDuplicates.Help.MergeCurrent"));
            toolTip.SetToolTip(lblShortcutCommitAll, RentaZoResourceManager.Instance.GetString("FilterDuplicates.Help.MergeAll"));
        }
        private bool filterForDuplicates(TBDuplicateFilterOptions duplicateFilterOptions)
        {
            // The manager is built from the filter options and the termbase languages, and the
            // finder job scans the handler's entries with the deleted entry IDs passed in.
            var duplicateEntryManager = new DuplicatedEntryManager(duplicateFilterOptions, Document.TBDirectEditHandler.Info.Languages.AsReadOnly());

            var duplicateFinderJob = new DuplicateFinderJob(duplicateEntryManager, Document.TBDirectEditHandler, deletedEntryIds);

            // When the search returns false, the earlier duplicate list and dictionary are kept.
            if (!duplicateFinderJob.FindDuplicates(ParentForm))
            {
                return false;
            }

            // Both fields are replaced together, so the list and the ID-to-wrapper dictionary
            // always come from the same search.
            duplicatedEntryList = duplicateEntryManager.DuplicatedEntryList;
            entryGroupDict = duplicateEntryManager.EntryID2EntryWrapperDict;
            return true;
        }

        /// <summary>
        /// Orders the entries according to the given list of entry IDs.
        /// </summary>
        private List<TBEntry> orderEntries(List<TBEntry> netries, List<int> ints)
        {
            var iRegistered = new List<TBEntry>();

            foreach (int i in ints)
            {
                iRegistered.Add(netries.First(e => e.ID == i));
            }
            return iRegistered;
        }

        /// <summary>
        /// Commits the changes of TB entries.
        /// Deletes the line marked for deleting, set updateModifUser to true when approving not invalid items.
        /// </summary>
        private void commitGroupActions(TBEntry mergedEntry, DuplicatedTBEntryGroup entryGroup, bool updateModifUser)
        {
            // Removals are collected and applied after the loop because EntryWrappers cannot
            // change while it is being enumerated.
            var toRemove = new List<DuplicatedTBEntryWrapper>();
            foreach (var entryWrapper in entryGroup.EntryWrappers)
            {
                switch (entryWrapper.Action)
                {
                    // The master is approved first if it needs moderation, then overwritten with
                    // the merged entry, and its wrapper then gets the entry read back from the
                    // handler.
                    case DuplicatedTBEntryAction.Master:
                        mergedEntry.Modifier = Document.TBDirectEditHandler.UserName;

                        if (entryWrapper.NeedsModeration)
                        {
                            Document.TBDirectEditHandler.ApproveItem(entryWrapper.ViewIndex);
                        }
                        Document.TBDirectEditHandler.UpdateItem(entryWrapper.ViewIndex, mergedEntry, updateModifUser);
                        entryWrapper.Entry = Document.TBDirectEditHandler.GetItemEntry(entryWrapper.ViewIndex);
                        break;

                    // Merge and Delete are handled the same way: the wrapper leaves the duplicate
                    // list, the item is approved if needed and deleted under the current user, and
                    // the wrapper is queued for removal from the group.
                    case DuplicatedTBEntryAction.Merge:
                        duplicatedEntryList.Remove(entryWrapper);
                        if (entryWrapper.NeedsModeration)
                        {
                            Document.TBDirectEditHandler.ApproveItem(entryWrapper.ViewIndex);
                        }
                        Document.TBDirectEditHandler.DeleteItem(entryWrapper.ViewIndex, Document.TBDirectEditHandler.UserName);
                        toRemove.Add(entryWrapper);
                        break;

                    case DuplicatedTBEntryAction.Delete:
                        duplicatedEntryList.Remove(entryWrapper);
                        if (entryWrapper.NeedsModeration)
                        {
                            Document.TBDirectEditHandler.ApproveItem(entryWrapper.ViewIndex);
                        }

                        Document.TBDirectEditHandler.DeleteItem(entryWrapper.ViewIndex, Document.TBDirectEditHandler.UserName);
                        toRemove.Add(entryWrapper);
                        break;

                    // Skipped wrappers leave the list and the group, and the handler is not called
                    // for them.
                    case DuplicatedTBEntryAction.Skip:
                        duplicatedEntryList.Remove(entryWrapper);
                        toRemove.Add(entryWrapper);
                        break;
                }

            }
            toRemove.ForEach(l => { entryGroup.EntryWrappers.Remove(l); });
            // After a commit the master's action is set to Skip, so committing the same group
            // again only removes the master from the list.
            if (entryGroup.MasterEntry != null)
            {
                entryGroup.MasterEntry.Action = DuplicatedTBEntryAction.Skip;
            }
        }

        /// <summary>
        /// Merge entries, merges all terms to master entry. mergedEntry the object which contains the merged terms
        /// </summary>
        private TBEntry mergeDuplicates(DuplicatedTBEntryGroup group, bool keepLastModifyingInfo, bool keepMetadata)
        {
            var masterEntry = group.MasterEntry.Entry;
            var mergedEntry = masterEntry.Clone();
            if (!keepLastModifyingInfo)
            {
                mergedEntry.LastModified = DateTime.UtcNow;
                mergedEntry.Modifier = Document.TBDirectEditHandler.UserName;
            }

            // Each metadata field of the master is split on commas, so merged values are added
            // beside the master's existing parts.
            var clientIds = masterEntry.ClientID.Split(',').ToList();
            var domains = masterEntry.Domain.Split(',').ToList();
            var projectID = masterEntry.ProjectID.Split(',').ToList();
            var subjects = masterEntry.Subject.Split(',').ToList();
            var notes = masterEntry.Note.Split(',').ToList();

            // For each language, keeps the group keys of the terms already in the merged entry.
            // Terms are compared by these keys, which depend on the filter options, not by raw
            // text.
            var langTermHash = new Dictionary<string, HashSet<string>>();

            foreach (var item in masterEntry.Languages)
            {
                langTermHash.Add(item.Language, new HashSet<string>());
                masterEntry.Languages[item.Language].Terms.ForEach(t =>
                {
                    langTermHash[item.Language].Add(DuplicatedEntryManager.CalculateGroupKeyForTerm(t, duplicateFilterOptions));
                });
            }

            // Only wrappers marked Merge add to the result. Other actions leave the merged entry
            // unchanged.
            foreach (var entryWrapper in group.EntryWrappers.Where(e => e.Action == DuplicatedTBEntryAction.Merge))
            {
                foreach (var item in entryWrapper.Entry.Languages)
                {
                    // A language the merged entry does not have yet is copied without its terms,
                    // then every term of that language is added with its key recorded, so later
                    // wrappers skip those terms.
                    if (!mergedEntry.Languages.ContainsStrict(item.Language))
                    {
                        //Add language and terms
                        if (!langTermHash.ContainsKey(item.Language))
                        {
                            langTermHash.Add(item.Language, new HashSet<string>());
                        }

                        var entryToAdd = item.Clone();
                        entryToAdd.Terms.Clear();
                        foreach (var term in item.Terms)
                        {
                            var key = DuplicatedEntryManager.CalculateGroupKeyForTerm(term, duplicateFilterOptions);
                            langTermHash[item.Language].Add(key);
                            entryToAdd.Terms.Add(cloneTBTermWithDefaultID(term));
                        }

                        mergedEntry.Languages.Add(entryToAdd);
                    }
                    else
                    {
                        // For a language that is already present, only terms whose key is not
                        // recorded yet are added. Example: when the master's term and a merged
                        // term give the same key, the merged term is dropped.
                        entryWrapper.Entry.Languages[item.Language].Terms.ForEach(t =>
                        {
                            var key = DuplicatedEntryManager.CalculateGroupKeyForTerm(t, duplicateFilterOptions);
                            if (!langTermHash.ContainsKey(item.Language))
                            {
                                langTermHash.Add(item.Language, new HashSet<string> { key });
                            }
                            else if (!langTermHash[item.Language].Contains(key))
                            {
                                langTermHash[item.Language].Add(key);
                                mergedEntry.Languages[item.Language].Terms.Add(cloneTBTermWithDefaultID(t));
                            }
                        });
                    }
                }

                // Example: master Domain "a,b" and a merged Domain "c" give the list a, b, c. Each
                // field is compared as a whole value, not by its comma-separated parts, and empty
                // values are never added.
                if (!keepMetadata)
                {
                    if (!clientIds.Contains(entryWrapper.Entry.ClientID) && !String.IsNullOrEmpty(entryWrapper.Entry.ClientID))
                    {
                        clientIds.Add(entryWrapper.Entry.ClientID);
                    }

                    if (!domains.Contains(entryWrapper.Entry.Domain) && !String.IsNullOrEmpty(entryWrapper.Entry.Domain))
                    {
                        domains.Add(entryWrapper.Entry.Domain);
                    }

                    if (!subjects.Contains(entryWrapper.Entry.Subject) && !String.IsNullOrEmpty(entryWrapper.Entry.Subject))
                    {
                        subjects.Add(entryWrapper.Entry.Subject);
                    }

                    if (!notes.Contains(entryWrapper.Entry.Note) && !String.IsNullOrEmpty(entryWrapper.Entry.Note))
                    {
                        notes.Add(entryWrapper.Entry.Note);
                    }

                    if (!projectID.Contains(entryWrapper.Entry.ProjectID) && !String.IsNullOrEmpty(entryWrapper.Entry.ProjectID))
                    {
                        projectID.Add(entryWrapper.Entry.ProjectID);
                    }
                }

            }

            // The merged metadata lists are written back only when metadata is not kept. Otherwise
            // the clone keeps the master's values.
            if (!keepMetadata)
            {
                mergedEntry.ClientID = concatenateListOfString(clientIds);
                mergedEntry.Domain = concatenateListOfString(domains);
                mergedEntry.Subject = concatenateListOfString(subjects);
                mergedEntry.Note = concatenateListOfString(notes);
                mergedEntry.ProjectID = concatenateListOfString(projectID);
            }

            return mergedEntry;
        }

        /// <summary>
        /// Clones a term with the default ID.
        /// </summary>
        private TBTerm cloneTBTermWithDefaultID(TBTerm term)
        {
            return new TBTerm(-1, term.Text, term.Example, term.GrammarPartOfSpeech, term.GrammarNumber, term.GrammarGender, term.IsForbidden, term.CaseSense, term.PartialMatch, term.PrefixBoundaries != null ? (int[])term.PrefixBoundaries.Clone() : null, term.CustomMetas.MetaInfos);
        }
    }
}
