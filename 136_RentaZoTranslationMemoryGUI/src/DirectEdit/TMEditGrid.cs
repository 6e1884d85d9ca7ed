using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils.Gui;
using Bridarix.Utils;


namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    /// <summary>
    /// Grid of the Direct edit window
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized()]
    internal partial class TMEditGrid : GridContainer<EditedTMEntry, TMEditRow>, ISelMPolicyHost<EditedTMEntry, TMEditRow>
    {
        private bool duplicateMode;
        private Language srcLang;
        private Language trgLang;
        private SourceOrTarget activeColumn;

        // Selection related variables
        int _selBase = -1;
        int _selIns = -1;
        SelMPolicy<EditedTMEntry, TMEditRow> selM;

        /// <summary>
        /// Selection policy
        /// </summary>
        public SelMPolicy<EditedTMEntry, TMEditRow> SelM { get { return selM; } }
        /// <summary>
        /// If true, and the selection is a multiple selection, this grid will report
        /// MultipleSelectionChanged, but will keep the selection if the new row
        /// is within the selected range.
        /// </summary>
        internal bool KeepSelectionIfNewRowIsInRange { get; set; } // feature: 26791

        /// <summary>
        /// The maximal number of committed items permitted
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
            (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public readonly int CommitLimit = 5000;

        #region Grid events

        /// <summary>
        /// Delegate for handling insertion shortcut pressed events
        /// </summary>
        public delegate void InsertionShortcutPressedHandler (int shortcutNum);
        /// <summary>
        /// Delegate for handling grid navigation keys
        /// </summary>
        public delegate bool GridNavigationKeyHandler (System.Windows.Forms.KeyEventArgs e, bool test);
        /// <summary>
        /// Delegate to handle POS changed events
        /// </summary>
        public delegate void PosFormatChangedHandler();
        /// <summary>
        /// Delegate for hadling selection changed events
        /// </summary>
        public delegate void SelectionChangedHandler();
        /// <summary>
        /// Delegate for handling multiple selection changed events
        /// </summary>
        /// <param name="newEntry">Null, if no multiple selection, or not all the entries are the same.
        /// The entry containing the common entries otherwise.</param>
        public delegate void MultipleSelectionChangedHandler(EditedTMEntry newEntry);
        /// <summary>
        /// Delegate for the delete clicked event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="rowIx"></param>
        public delegate void RowDeleteClickedHandler(Control sender, int rowIx);
        /// <summary>
        /// Delegate for the remove tags event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="rowIx"></param>
        public delegate void RowRemoveTagsClickedHandler(Control sender, int rowIx);
        /// <summary>
        /// Delegate for the flag clicked
        /// </summary>
        /// <param name="rowIx">Row dataBinder index of the clicked flag</param>
        /// <param name="newFlag">The new state of the flag, if the click is handled.</param>
        public delegate void RowFlagClickedHandler(int rowIx, bool newFlag);
        /// <summary>
        /// Delegate for handling change status actions
        /// </summary>
        /// <param name="rowIx"></param>
        /// <param name="newStatus"></param>
        public delegate void RowStatusDropDownClickedHandler(int rowIx, EditedTMEntry.MergeStatuses newStatus);
        /// <summary>
        /// Delegate for the commit number changing
        /// </summary>
        /// <param name="isEdit"></param>
        public delegate void CommitNumberChangedHandler (bool isEdit);
        /// <summary>
        /// Delegate for undo/redo events
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="ruri"></param>
        public delegate void UndoRedoEventHandler (int rowNum, IRowUndoRedoItem ruri);

        /// <summary>
        /// Event for the insertion shortcut pressed
        /// </summary>
        public event InsertionShortcutPressedHandler InsertionShortcut;
        /// <summary>
        /// Event for grid navigation keys
        /// </summary>
        public event GridNavigationKeyHandler GridNavigationKey;
        /// <summary>
        /// Event for the POS changed
        /// </summary>
        public event PosFormatChangedHandler PosFormatChanged;
        /// <summary>
        /// Event for selection changed events
        /// </summary>
        public event SelectionChangedHandler SelectionChanged;
        /// <summary>
        /// Event for multiple selection changed events
        /// </summary>
        public event MultipleSelectionChangedHandler MultipleSelectionChanged;
        /// <summary>
        /// Event for the delete clicked
        /// </summary>
        public event RowDeleteClickedHandler RowDeleteClicked;
        /// <summary>
        /// Event for the Remove tags
        /// </summary>
        public event RowRemoveTagsClickedHandler RowRemoveTagsClicked;
        /// <summary>
        /// Event for the flag clicked
        /// </summary>
        public event RowFlagClickedHandler RowFlagClicked;
        /// <summary>
        /// Event for the change status
        /// </summary>
        public event RowStatusDropDownClickedHandler RowStatusDropDownClicked;
        /// <summary>
        /// Event for the commit number changed
        /// </summary>
        public event CommitNumberChangedHandler CommitNumberChanged;
        /// <summary>
        /// Event for the undo/redo
        /// </summary>
        public event UndoRedoEventHandler UndoRedoEvent;
        #endregion

        #region Constructor, appearance, Dispose ----------------------------
        public TMEditGrid()
        {
            // Register this object in the grid graphics events
            TheGridGraphicsProvider.GridGraphicsChanged += onGridGraphicsChanged;

            // Register this object in the grid appearance singleton events
            TMEditAppearance.TMEditAppearanceChanged += onGridAppearanceChanged;
            TranslationGridAppearance.TranslationGridAppearanceChanged += onGridAppearanceChanged;

            // Create selection policy
            this.selM = new SelMPolicy<EditedTMEntry, TMEditRow>(this);
        }

        /// <summary>
        /// Update rows if the appearance changed
        /// </summary>
        private void onGridAppearanceChanged()
        {
            // Appearance events are raised outside this control, so the update runs synchronously
            // on the control's thread.
            InvokeHelper.SyncInvoke(this, delegate()
            {
                for (int i = 0; i != this.RowCount; i++)
                {
                    // Rows not yet created are skipped; they get the appearance when they are
                    // created.
                    if (this.GetRow(i) != null) this.GetRow(i).AppearanceOptions = TMEditAppearance.Instance;
                }
                this._RecalcLayout();
            });
        }

        /// <summary>
        /// Update rows if the graphics provider chenged
        /// </summary>
        private void onGridGraphicsChanged()
        {
            InvokeHelper.SyncInvoke(this, delegate()
            {
                for (int i = 0; i != this.RowCount; i++)
                {
                    if (this.GetRow(i) != null)
                    {
                        // Both providers are built with the Source target, and the target one is
                        // built with the languages in swapped order.
                        this.GetRow(i).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, trgLang, TheGridGraphicsProvider.Targets.Source);
                        this.GetRow(i).TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(trgLang, srcLang, TheGridGraphicsProvider.Targets.Source);
                    }
                }
                this._RecalcLayout();
            });
        }

        /// <summary>
        /// Stores the new active column
        /// </summary>
        private void columnChanged(SourceOrTargetSide side)
        {
            // Flips the stored column only when the reported side differs from it, so a repeated
            // report leaves it unchanged.
            if ((side == SourceOrTargetSide.Source && this.activeColumn == SourceOrTarget.Target)
                ||
            (side == SourceOrTargetSide.Target && this.activeColumn == SourceOrTarget.Source))
                this.activeColumn = this.activeColumn == SourceOrTarget.Source ? SourceOrTarget.Target : SourceOrTarget.Source;
        }

        /// <summary>
        /// unregister events on dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Static events are detached only when disposing with components; otherwise the static
            // handlers keep a reference to this grid.
            if (disposing && (components != null))
            {
                // Unregister this object from the grid graphics events
                TheGridGraphicsProvider.GridGraphicsChanged -= onGridGraphicsChanged;
                TranslationGridAppearance.TranslationGridAppearanceChanged -= onGridAppearanceChanged;
                TMEditAppearance.TMEditAppearanceChanged -= onGridAppearanceChanged;
            }
            (dataBinder as TMEditGridDataBinder).Dispose();
            // FirstVisibleRow of -1 means no rows are shown. Only the visible range is released,
            // with each row's handlers detached first.
            for (int i = FirstVisibleRow; i != -1 && i <= LastVisibleRow; i++)
            {
                TMEditRow row = GetRow(i);
                if (row != null) DisposeRow(row);
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Init row, View-Model logic
        /// <summary>
        /// Create a row
        /// </summary>
        protected override TMEditRow CreateRow()
        {
            // Rows take the language pair and duplicate mode that are current when they are
            // created. Later language changes reach only the graphics providers in
            // InitRowFromData.
            TMEditRow result = new TMEditRow(new LanguagePair(srcLang, trgLang), duplicateMode);
            result.AppearanceOptions = TMEditAppearance.Instance;
            result.ActiveColumn = this.activeColumn;
            // Every handler attached here has a matching removal in DisposeRow; the two lists must
            // be kept in step or reused rows keep stale handlers.
            result.ActiveColumnChanged += row_ActiveColumnChanged;
            result.GetActiveColumn += row_GetActiveColumn;
            result.InsertionShortcut += row_InsertionShortcut;
            result.GridNavigationKey += row_GridNavigationKey;
            result.CaretRunOutAtTop += OnCaretRunOutAtTop;
            result.CaretRunOutAtBottom += OnCaretRunOutAtBottom;
            result.PosFormatChanged += row_PosFormatChanged;
            result.SelectionChanged += row_SelectionChanged;
            result.UndoRedoChanged += row_UndoRedoChanged;
            result.RowNeedsDuplicateStatusRefresh += row_RowNeedsDuplicateStatusRefresh;
            result.DirtyChanged += row_DirtyChanged;
            result.DeleteClicked += row_DeleteClicked;
            result.RemoveTagsClicked += row_RemoveTagsClicked;
            result.FlagClicked += row_FlagClicked;
            result.StatusButtonClicked += row_StatusButtonClicked;
            result.GetTMEngineType += row_GetTMEngineType;
            return result;
        }

        /// <summary>
        /// Called when the row's status button is pressed
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <param name="newStatus"></param>
        private void row_StatusButtonClicked(int rowNumber, EditedTMEntry.MergeStatuses newStatus)
        {
            // Status changes only mean something in duplicate mode, so clicks outside it are
            // dropped.
            if (!duplicateMode) return;
            if (RowStatusDropDownClicked != null) RowStatusDropDownClicked(rowNumber, newStatus);
        }

        /// <summary>
        /// Handles the row El Flaggo clickering 
        /// </summary>
        private void row_FlagClicked(int rowIx, bool flag)
        {
            if (RowFlagClicked != null) RowFlagClicked(rowIx, flag);
        }

        /// <summary>
        /// On the event when a row is removed tags
        /// </summary>
        private void row_RemoveTagsClicked(System.Windows.Forms.Control sender, int ix)
        {
            if (RowRemoveTagsClicked != null) RowRemoveTagsClicked(this, ix);
        }

        /// <summary>
        /// On the event when a row is deleted
        /// </summary>
        private void row_DeleteClicked(System.Windows.Forms.Control sender, int ix)
        {
            if (RowDeleteClicked != null) RowDeleteClicked(this, ix);
        }
        /// <summary>
        /// Recalculate the merge status of the whole group after a row reports changes
        /// </summary>
        private void row_RowNeedsDuplicateStatusRefresh(object sender, EventArgs e)
        {
            if (!duplicateMode) return;

            // The row's number is its binder index, which is the index the group lookup expects.
            int rowIndex = (sender as TMEditRow).RowNumber;
            this.MarkEntriesForDuplicatesOneGroup(rowIndex);
        }

        private void row_DirtyChanged()
        {
            if (CommitNumberChanged != null) CommitNumberChanged(true);
        }

        /// <summary>
        /// Handles the undo/redo events
        /// </summary>
        private void row_UndoRedoChanged(Control sender, IRowUndoRedoItem urItem)
        {
            TMEditRow row = sender as TMEditRow;
            if (UndoRedoEvent != null) UndoRedoEvent(row.RowNumber, urItem);
        }

        /// <summary>
        /// Sets the new active column
        /// </summary>
        private void row_ActiveColumnChanged(Control sender, SourceOrTarget activeColumn)
        {
            this.activeColumn = activeColumn;
        }

        /// <summary>
        /// Returns the active column of this single grid selector
        /// </summary>
        private SourceOrTarget row_GetActiveColumn()
        {
            return this.activeColumn;
        }

        /// <summary>
        /// Returns the current selected TM's type
        /// </summary>
        /// <returns></returns>
        private TMEngineType row_GetTMEngineType()
        {
            // Any other binder type is reported as FTS.
            if (dataBinder is TMEditGridDataBinder) return (dataBinder as TMEditGridDataBinder).TMEngineType;
            else return TMEngineType.ClassicTM;
        }
        /// <summary>
        /// Gets or sets the active column
        /// </summary>
        public SourceOrTarget ActiveColumn
        {
            get { return this.activeColumn; }
            set { this.activeColumn = value; }
        }

        /// <summary>
        /// Forwards a shortcut pressed event
        /// </summary>
        /// <param name="shortcutNum"></param>
        private void row_InsertionShortcut(int shortcutNum)
        {
            if (InsertionShortcut != null) InsertionShortcut(shortcutNum);
        }

        /// <summary>
        /// Handles the grid navigation key
        /// </summary>
        private bool row_GridNavigationKey(System.Windows.Forms.KeyEventArgs e, bool test)
        {
            // A test call only asks whether the key would be handled, so the active row is
            // captured only for real key presses.
            int originalActiveRow = -1;
            if (!test) originalActiveRow = ActiveRowNum;

            // Shift-ctrl-A: selects all rows in grid
            if (!test && e.Control && e.Shift && e.KeyCode == Keys.A) selectAllRows();

            // The base class may move the active row, so the keyboard selection is updated from
            // the row that was active before the move to the new one.
            if (OnGridNavigationKey(e, test))
            {
                if (!test) selM.HandleKeyBoardSelection(originalActiveRow, this.ActiveRowNum);
                return true;
            }
            // Keys not handled by the grid go to the outer handler. With no subscriber the key
            // counts as unhandled.
            return GridNavigationKey != null && GridNavigationKey(e, test);
        }

        /// <summary>
        /// On event when the POS changed
        /// </summary>
        private void row_PosFormatChanged()
        {
            // The count is taken first so the multiple selection event fires only when navigation
            // actually changed how many rows are selected.
            int prevCount = selM.Count;
            // While the right button is down the selection is kept, so a context menu opened over
            // a multiple selection still applies to all of it.
            if ((System.Windows.Forms.Control.MouseButtons & MouseButtons.Right) != MouseButtons.Right)
            {
                // #26791: direct edit multiple selection: Change selection only if there's more than
                // one row selected, or if the new selection is the same, is not within the current selection.

                // if I'm keeping the selection, and the selection contains the new row, do not clear the selection.
                if (!KeepSelectionIfNewRowIsInRange || SelM.SelectedRowIndexes==null || !SelM.SelectedRowIndexes.Contains(this.ActiveRowNum) )
                { // Clear old selection if this is not a part of the multiple selection
                    // Collapses the selection to the active row. A single selected row that is
                    // already the active row is left alone to avoid a needless reset.
                    if (selM.Count > 1)
                        selM.SetSelectedRange(this.ActiveRowNum, this.ActiveRowNum, false, true);
                    else if(selM.Count==1 && selM.SelectedRowIndexes[0] != this.ActiveRowNum) // re-select a bit more optimal
                        selM.SetSelectedRange(this.ActiveRowNum, this.ActiveRowNum, false, true);
                }
                if (selM.Count != prevCount)
                    onMultipleSelectionChanged();
            }
            // forward events to outside
            if (PosFormatChanged != null) PosFormatChanged();
        }

        /// <summary>
        /// On event when the selection changes
        /// </summary>
        private void row_SelectionChanged()
        {
            if (SelectionChanged != null) SelectionChanged();
        }
        #endregion

        #region Drawing group lines
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            drawLines(e.Graphics);
        }

        /// <summary>
        /// Draw the lines between cluster heads
        /// </summary>
        private void drawLines(Graphics g)
        {
            if (!this.duplicateMode) return;
            for (int i = this.FirstVisibleRow; i != -1 && i <= this.LastVisibleRow; i++)
            {
                // Row 0 starts the first group, so no separator is drawn above it.
                if (i == 0) continue;

                TMEditRow row = GetRow(i);
                if (row != null && row.Data.DupClusterHead)
                {
                    using (Pen p = new Pen(Color.DarkGray, 1))
                    {
                        // The line is placed in the middle of the row's section break, converted
                        // from row coordinates to grid coordinates. With a break of 1 pixel or
                        // less it sits at the row top.
                        g.DrawLine(p, this.PointToClient(row.PointToScreen(new Point
                            (row.Left, row.SectionBreakHeight > 1 ? row.SectionBreakHeight / 2 - 1 : 0))),
                            this.PointToClient(row.PointToScreen(new Point
                            (row.Right, row.SectionBreakHeight > 1 ? row.SectionBreakHeight / 2 - 1 : 0))));
                    }
                }
            }
        }
        #endregion

        #region Merge status methods
        /// <summary>
        /// Returns whether the row at rowIx is a cluster head
        /// </summary>
        /// <param name="rowIx"></param>
        /// <returns></returns>
        public bool IsRowClusterHead(int rowIx)
        {
            EditedTMEntry entry = (this.dataBinder[rowIx]);
            return entry.DupClusterHead;
        }

        /// <summary>
        /// Returns the merge status of the row without fetching any
        /// </summary>
        /// <param name="rowIx"></param>
        /// <returns></returns>
        public EditedTMEntry.MergeStatuses GetRowMergeStatus(int rowIx)
        {
            EditedTMEntry entry = (this.dataBinder[rowIx]);
            return entry.MergeStatus;
        }

        /// <summary>
        /// Returns the merge data for this row from the binding
        /// </summary>
        /// <param name="rowIx">dataBinder index</param>
        /// <param name="status">Out: Merge status</param>
        /// <returns>True if this is a cluster head</returns>
        public bool GetRowMergeData(int rowIx, out EditedTMEntry.MergeStatuses status)
        {
            EditedTMEntry entry = (this.dataBinder[rowIx]);
            status = entry.MergeStatus;
            return entry.DupClusterHead;
        }

        /// <summary>
        /// Mark the entry at rowIx with the desired merge status
        /// </summary>
        public void ChangeMergeData(int rowIx, EditedTMEntry.MergeStatuses newStatus, bool dupClusterHead)
        {
            // Merge data is only kept in duplicate mode, so every overload returns without
            // changing anything outside it.
            if (!duplicateMode) return;

            (dataBinder as TMEditGridDataBinder).ChangeEntryMergeData(rowIx, newStatus, dupClusterHead);

            TMEditRow row = this.GetRow(rowIx);
            if (row != null)
            {
                row.ChangeMergeStatus(newStatus);
                row.ChangeClusterHead(dupClusterHead);
            }
        }

        /// <summary>
        /// Mark the entry at rowIx as cluster head or not
        /// </summary>
        public void ChangeMergeData(int rowIx, bool dupClusterHead)
        {
            if (!duplicateMode) return;

            (dataBinder as TMEditGridDataBinder).ChangeEntryMergeData(rowIx, dupClusterHead);

            TMEditRow row = this.GetRow(rowIx);
            if (row != null)
            {
                row.ChangeClusterHead(dupClusterHead);
            }
        }

        /// <summary>
        /// Mark the entry at rowIx with the desired merge status
        /// </summary>
        public void ChangeMergeData(int rowIx, EditedTMEntry.MergeStatuses newStatus)
        {
            if (!duplicateMode) return;

            (dataBinder as TMEditGridDataBinder).ChangeEntryMergeData(rowIx, newStatus);
            TMEditRow row = this.GetRow(rowIx);
            if (row != null)
            {
                row.ChangeMergeStatus(newStatus);
            }
        }

        /// <summary>
        /// Mark the current entry group with information about merge status and cluster
        /// heads
        /// </summary>
        public void MarkEntriesForDuplicates()
        {
            if (!duplicateMode) return;

            for (int i = 0; i < this.RowCount; i++)
            {
                // Leave if beyond the loaded rows.
                if (_items[i] == null) return;

                // If this is a group head (or empty), mark the group.
                if (_items[i].Data.DupClusterHead)
                {
                    this.MarkEntriesForDuplicatesOneGroup(i);
                }
            }
        }

        /// <summary>
        /// Mark the current rows entries with information about merge status and cluster
        /// heads
        /// </summary>
        public void MarkEntriesForDuplicates(int fromIx, int lastIx)
        {
            if (!duplicateMode) return;

            // Bounded both by the caller's range and by the binder, so an overlong lastIx is
            // clipped. A group whose head lies before fromIx is not re-marked.
            for (int i = fromIx; i < dataBinder.RowCount && i <= lastIx; i++)
            {
                // If this is a group head (or empty), mark the group.
                if (dataBinder[i].DupClusterHead)
                {
                    this.MarkEntriesForDuplicatesOneGroup(i);
                }
            }
        }

        /// <summary>
        /// Mark the merge group of the row at rowIndex, with merge status and dupClusterHead
        /// </summary>
        public void MarkEntriesForDuplicatesOneGroup(int rowIx)
        {
            if (!duplicateMode) return;

            List<EditedTMEntry> entriesList;
            int startIx;
            entriesList = this.getMergeGroupEntriesFromBinder(rowIx, out startIx);

            // The status array is applied in order from the group start, so its length and order
            // must match the entries returned for that same start index.
            EditedTMEntry.MergeStatuses[] statuses = TMDuplicateHelper.GetMergeStatusForEntryGroup(entriesList, false);
            
            int changeRow=startIx;
            // The first entry of the group is always re-marked as the cluster head and every other
            // entry is cleared, so the group boundaries are rewritten from the computed statuses.
            bool clusterHead=true;
            foreach(EditedTMEntry.MergeStatuses mergeStatus in statuses)
            {
                // Writes to the binder and, if the row is loaded, to the row control, so the
                // visible state and the data stay in step.
                ChangeMergeData(changeRow, mergeStatus, clusterHead);
                clusterHead=false;
                changeRow++;
            }
        }
        #endregion

        #region Selection related methods
        /// <summary>
        /// Gets the entries viewed in the duplicate group of the row with rowIndex
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="startIx">Out: Merge group start index</param>
        /// <returns></returns>
        public List<EditedTMEntry> GetMergeGroupEntriesFromGrid(int rowIndex, out int startIx)
        {
            List<EditedTMEntry> result = new List<EditedTMEntry>();
            startIx = rowIndex;
            // Outside duplicate mode the result is empty and startIx stays at rowIndex.
            if (!duplicateMode) return result;

            int _startIx, length;
            this.GetMergeGroup(rowIndex, out _startIx, out length);
            
            for (int i = _startIx; i < _startIx + length && i < this.RowCount; i++)
            {
                // Loaded rows hold edits that may not be in the binder yet, so their data is used;
                // unloaded rows fall back to the binder.
                TMEditRow row = GetRow(i);
                if (row == null)
                {
                    result.Add(dataBinder[i]);
                    continue;
                }
                result.Add(row.Data);
            }
            startIx = _startIx;
            return result;
        }
        public List<EditedTMEntry> GetMergeGroupEntriesFromGrid(int rowIndex)
        {
            int irrelevant;
            return GetMergeGroupEntriesFromGrid(rowIndex, out irrelevant);
        }

        /// <summary>
        /// Gets the entries from the databinder in the duplicate group of the row with
        /// rowIndex
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="startIx">Out: Merge group start index</param>
        /// <returns></returns>
        private List<EditedTMEntry> getMergeGroupEntriesFromBinder(int rowIndex, out int startIx)
        {
            startIx = rowIndex;
            List<EditedTMEntry> _entriesList = new List<EditedTMEntry>();
            if (!duplicateMode) return _entriesList;
            int _startIx, length;

            this.GetMergeGroup(rowIndex, out _startIx, out length);

            for (int i = _startIx; i < _startIx + length && i < this.RowCount; i++)
            {
                _entriesList.Add(dataBinder[i]);
            }
            startIx = _startIx;
            return _entriesList;
        }
        private List<EditedTMEntry> getMergeGroupEntriesFromBinder(int rowIndex)
        {
            int irrelevant;
            return getMergeGroupEntriesFromBinder(rowIndex, out irrelevant);
        }

        /// <summary>
        /// Gets the merge group of the row at rowIndex
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="groupStartIx">Out: Merge group start index</param>
        /// <param name="groupLength">Out: Merge group length</param>
        public void GetMergeGroup(int rowIndex, out int groupStartIx, out int groupLength)
        {
            groupStartIx = rowIndex;
            groupLength = 0;

            if (!duplicateMode) return;

            // Only checked in duplicate mode; outside it the method returns an empty group at
            // rowIndex without validating the index.
            if (rowIndex >= dataBinder.RowCount || rowIndex < 0)
                throw new ArgumentException("This is not an existing row.");

            int i = rowIndex;
            groupStartIx = rowIndex;

            // get group start index
            EditedTMEntry entry;
            // Walks back to the nearest cluster head; if none exists above, the loop ends at -1
            // and the group is taken to start at row 0.
            for (; i >= 0; i--)
            {
                entry = dataBinder[i];
                if (entry.DupClusterHead) break;
            }
            if (i < 0) i = 0;
            groupStartIx = i;

            // get group length
            entry = null;
            // Starts scanning after the head itself, so the head is not mistaken for the start of
            // the next group. Example: heads at 2 and 5 with rowIndex 3 give start 2 and length 3.
            i++;
            for (; i < dataBinder.RowCount; i++)
            {
                entry = dataBinder[i];
                if (entry.DupClusterHead) break;
            }
            // When no later head exists the loop ends at RowCount, so the last group runs to the
            // end of the binder.
            groupLength = i - groupStartIx;
        }

        /// <summary>
        /// True if nothing is selected
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
            (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool EmptySelection { get { return SelectionBase == -1 && SelectionIns == -1; } }

        /// <summary>
        /// Gets or sets the inserting side of the selection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
            (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public int SelectionIns
        {
            get
            {
                return _selIns;
            }
            set
            {
                _selIns = value;
            }
        }

        /// <summary>
        /// Gets or sets the base side of the selection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
            (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public int SelectionBase
        {
            get
            {
                return _selBase;
            }
            set
            {
                _selBase = value;
            }
        }

        /// <summary>
        /// Gets the smaller of the insert and the base records
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
            (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public int SelectionStart
        {
            get { return Math.Min(this._selBase, this._selIns); }
        }

        /// <summary>
        /// Gets the bigger of the insert and the base records
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
            (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public int SelectionEnd
        {
            get { return Math.Max(this._selBase, this._selIns); }
        }

        /// <summary>
        /// Gets the number of selected records
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
            (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public int SelectionLength
        {
            get
            {
                // Return 0 if the selection is just the active row.
                if (!this.EmptySelection)
                    return Math.Abs(this._selBase - this._selIns) + 1;
                return 0;
            }
        }

        /// <summary>
        /// On event when the selection is a multiple selection and changed
        /// </summary>
        void onMultipleSelectionChanged()
        {
            // Dont report rows with only one selection
            if (selM.Count < 2 && MultipleSelectionChanged != null)
            {
                MultipleSelectionChanged(null);
                return;
            }
            // if nothing loaded to grid...
            if (this.RowCount == 0 || selM.Count > 1000)
            {
                MultipleSelectionChanged(null);
                return;
            }

            // The first selected entry is the reference. Each field keeps its value only while
            // every selected entry equals it, and otherwise takes a marker value.
            TMEntry firstEntry = dataBinder[selM.SelectedRowIndexes[0]].Entry;
            Dictionary<string, bool> customProps = new Dictionary<string, bool>();
            foreach (string propName in firstEntry.Metadata.DefinedProperties)
            {
                customProps.Add(propName, true);
            }

            SegmentBuilder sb = new SegmentBuilder();
            TMEntryMetadata metadata = new TMEntryMetadata();
            string variousString = RentaZoResourceManager.Instance.GetString("TranslationMemory.Metadata.Various");

            bool fromAlignment = firstEntry.FromAlignment;
            bool needsCorrection = firstEntry.IsCorrected;
            string creatingUser = firstEntry.CreatingUser;
            string modifyingUser = firstEntry.UserName;
            DateTime creationDate = firstEntry.CreationDate;
            DateTime modificationDate = firstEntry.Modified;
            Roles role = firstEntry.Role;
            int key = firstEntry.Key;
            string document = firstEntry.Document;
            string subject = firstEntry.Subject;
            string domain = firstEntry.Domain;
            string clientID = firstEntry.ClientID;
            string projectID = firstEntry.ProjectID;
            Segment precedingSegment = firstEntry.PrecedingSegment;
            Segment followingSegment = firstEntry.FollowingSegment;

            // The builder holds only the localized "various" text, so a differing context segment
            // is replaced by a segment that shows that text.
            sb.AppendString(variousString, (SegmentBuilder.ChangeTrackInfo)null);

            for (int i = 0; i < selM.SelectedRowIndexes.Length; i++)
            {
                // Index 0 is compared with itself; this changes nothing but keeps the loop simple.
                TMEntry ent = dataBinder[selM.SelectedRowIndexes[i]].Entry;
                if (ent.FromAlignment != firstEntry.FromAlignment)
                    fromAlignment = false;
                if (ent.IsCorrected != firstEntry.IsCorrected)
                    needsCorrection = false;
                if (ent.CreatingUser != firstEntry.CreatingUser)
                    creatingUser = variousString;
                if (ent.UserName != firstEntry.UserName)
                    modifyingUser = variousString;
                // DateTime.MinValue, Roles.None and -1 mark dates, role and key that differ across
                // the selection.
                if (ent.CreationDate != firstEntry.CreationDate)
                    creationDate = DateTime.MinValue;
                if (ent.Modified != firstEntry.Modified)
                    modificationDate = DateTime.MinValue;
                if (ent.Role != firstEntry.Role)
                    role = Roles.None;
                if (ent.Key != firstEntry.Key)
                    key = -1;
                if (ent.Document != firstEntry.Document)
                    document = variousString;
                if (ent.Subject != firstEntry.Subject)
                    subject = variousString;
                if (ent.Domain != firstEntry.Domain)
                    domain = variousString;
                if (ent.ClientID != firstEntry.ClientID)
                    clientID = variousString;
                if (ent.ProjectID != firstEntry.ProjectID)
                    projectID = variousString;
                // A missing neighbour segment on either side counts as different. Only the plain
                // text is compared, so formatting differences are ignored.
                if (ent.PrecedingSegment == null || firstEntry.PrecedingSegment == null ||
                    ent.PrecedingSegment.FinalView.PlainText.CompareTo(firstEntry.PrecedingSegment.FinalView.PlainText) != 0)
                    precedingSegment = sb.ToSegment();
                if (ent.FollowingSegment == null || firstEntry.FollowingSegment == null ||
                    ent.FollowingSegment.FinalView.PlainText.CompareTo(firstEntry.FollowingSegment.FinalView.PlainText) != 0)
                    followingSegment = sb.ToSegment();

                TMEntryMetadata meta = ent.Metadata;
                foreach (string propName in firstEntry.Metadata.DefinedProperties)
                {
                    if (!meta.IsDefined(propName) || !object.Equals(meta[propName].Value, firstEntry.Metadata[propName].Value))
                        customProps[propName] = false;
                }
            }
            // Copy various the same custom metadata to the new TMEntry
            foreach (KeyValuePair<string, bool> p in customProps)
            {
                if (p.Value)
                {
                    TMCustomProperty prop = firstEntry.Metadata[p.Key];
                    if (prop != null)
                        metadata.Add(new TMCustomProperty(prop.PropertyType, prop.Name, prop.Value), true);
                }
            }
            // The summary has empty source and target, so only the metadata is meant to be read
            // from it. Its key is not passed, so the key result above does not reach subscribers.
            TMEntry resultEntry = new TMEntry(Segment.Empty, Segment.Empty, fromAlignment,
                needsCorrection, role, modificationDate, modifyingUser, creationDate, creatingUser, subject, domain, clientID, projectID, document,
                precedingSegment, followingSegment, firstEntry.ContextID, metadata);
            if (MultipleSelectionChanged!=null)
                MultipleSelectionChanged(new EditedTMEntry(resultEntry, false, -1, EditedTMEntry.MergeStatuses.None, false));
        }
        
        /// <summary>
        /// Select all the rows in grid
        /// </summary>
        private void selectAllRows()
        {
            // Pending edits are written back before the selection covers every row, so the summary
            // is built from current data.
            FlushAllEditedData();
            selM.SelectAll();
            onMultipleSelectionChanged();
        }

        public void DeactivateRows()
        {
            // The upper bound is exclusive, so the last visible row is not reset here.
            for (int i = this.FirstVisibleRow; i < this.LastVisibleRow; i++)
            {
                if (_items[i] != null) _items[i].ChangeMetaControlLayout(false);
            }
        }
        #endregion

        #region Mouse events
        /// <summary>
        /// Gets the half of the cell the cursor is in 
        /// </summary>
        public SourceOrTargetSide SideBelow(Point p)
        {
            SourceOrTargetSide result = SourceOrTargetSide.None;
            TMEditRow row = null;
            int ix = this.ItemBelowIX(p);
            if (ix != -1)
                row = (TMEditRow)this.GetRow(ix);
            if (row != null)
            {
                Point cp = row.PointToClient(this.PointToScreen(p));
                result = row.SideBelow(cp);
            }
            return result;
        }
        /// <summary>
        /// Passes on the messages for selection logic from the single rows
        /// </summary>
        public override bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
        {
            TMEditRow row = sender as TMEditRow;
            SourceOrTargetSide side = SideBelow(e.Location);
            // When the base class handles the message, an existing multiple selection is reported
            // again so the summary stays current.
            if (base.OnMouseMsg(sender, ref e, m, sink))
            {
                // refresh display if multiple selection exists
                if (selM.Count > 1)
                    onMultipleSelectionChanged();
                return true;
            }

            // The base class asks derived handlers to stay out of this message.
            if (SBH.SkipDerived) return false; // not handled by me but by the base class.

            if (this.IsDisposed) return true; // handled by the base class and it must be disposed.

            int prevCount = selM.Count;
            if (sink)
            {
                // A drag that extends the selection takes the message. The summary is rebuilt only
                // if the number of selected rows changed.
                if (selM.SelectionDrag(row, e.Location, m))
                {
                    if (selM.Count != prevCount)
                        onMultipleSelectionChanged();
                    return true;
                }

                // Handle right button events
                if (m == MouseSB.Msg.Down)
                {
                }
                else if (m == MouseSB.Msg.Up && e.Button == MouseButtons.Right)
                {
                    // if there's no selection, create a new one.
                    if (!row.Selected) this.ClearSelection(this.ActiveRowNum);

                    if (this.ContextMenuStrip != null) this.ContextMenuStrip.Show(PointToScreen(e.Location));
                }
            }
            else
            {
                if (m == MouseSB.Msg.Down && e.Button == MouseButtons.Left)
                {
                    // A click on the row number label changes the selection with Shift extending
                    // it and Ctrl toggling it. A click elsewhere in the row resets the selection
                    // to that row.
                    if (row.LblClicked)
                    {
                        // If I'm just clicking the row number...
                        selM.SelectionClick(row.RowNumber, Control.ModifierKeys == Keys.Shift, Control.ModifierKeys == Keys.Control);
                        if (Control.ModifierKeys == Keys.Shift && selM.Count!=prevCount) onMultipleSelectionChanged();

                        // #26791: direct edit multiple selection: Activate row only if it's not part
                        // of the selection. This will stop the "jump" effect of the grid when begin a a multiple selection.
                        if (!selM.SelectedRowIndexes.Contains(this.ActiveRowNum))
                            ActivateRow(row.RowNumber);
                    }
                    else
                    {
                        ClearSelection(row.RowNumber);
                        // Only a click that breaks up a multiple selection needs a new summary;
                        // one selected row was already reported as null.
                        if (prevCount > 1) onMultipleSelectionChanged();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Just calls base
        /// </summary>
        /// <param name="sender"></param>
        public override bool OnMouseLeft(object sender)
        {
            return base.OnMouseLeft(sender);
        }
        #endregion

        /// <summary>
        /// Goes to the given row, clears the selection
        /// </summary>
        /// <param name="ix">If -1, does nothing</param>
        public void JumpToRow(int ix)
        {
            // Negative indexes, including the -1 "no row" value, are ignored.
            if (ix < 0) return;
            ClearSelection(ix);
            ActivateRow(ix);
        }

        /// <summary>
        /// Clears the current multiple selection
        /// </summary>
        public void ClearSelection(int activeRowNum)
        {
            selM.SelectionClick(activeRowNum, false, false);
        }

        /// <summary>
        /// Gets the sum of the commit number of the new entries on the grid 
        /// </summary>
        public int CountCommitNumber()
        {
            // Each loaded dirty row counts as one pending commit on top of the count kept by the
            // data binder.
            int partialCount = this._items.Count(row => row != null && row.Dirty); // these count 1 each
            return partialCount + (dataBinder as TMEditGridDataBinder).CommitNumber;
        }

        #region Row handling methods
        /// <summary>
        /// Get rid of the called row
        /// </summary>
        protected override void DisposeRow(TMEditRow row)
        {
            row.ActiveColumnChanged -= row_ActiveColumnChanged;
            row.GetActiveColumn -= row_GetActiveColumn;
            row.InsertionShortcut -= row_InsertionShortcut;
            row.GridNavigationKey -= row_GridNavigationKey;
            row.CaretRunOutAtTop -= OnCaretRunOutAtTop;
            row.CaretRunOutAtBottom -= OnCaretRunOutAtBottom;
            row.PosFormatChanged -= row_PosFormatChanged;
            row.SelectionChanged -= row_SelectionChanged;
            row.UndoRedoChanged -= row_UndoRedoChanged;
            row.RowNeedsDuplicateStatusRefresh -= row_RowNeedsDuplicateStatusRefresh;
            row.DirtyChanged -= row_DirtyChanged;
            row.DeleteClicked -= row_DeleteClicked;
            row.RemoveTagsClicked -= row_RemoveTagsClicked;
            row.FlagClicked -= row_FlagClicked;
            row.StatusButtonClicked -= row_StatusButtonClicked;
            row.GetTMEngineType -= row_GetTMEngineType;
            row.Dispose();
        }

        /// <summary>
        /// Initializes the empty grid
        /// </summary>
        public override void InitEmpty()
        {
            base.InitEmpty();
            // selM is created after the base constructor, which can call InitEmpty first, so the
            // null check is needed.
            if (selM != null) selM.InitEmpty();
        }

        /// <summary>
        /// Initializes the row with information from the template
        /// </summary>
        /// <param name="row"></param>
        protected override void InitRowFromData(TMEditRow row)
        {
            row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, trgLang, TheGridGraphicsProvider.Targets.Source);
            row.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(trgLang, srcLang, TheGridGraphicsProvider.Targets.Source);
            row.AppearanceOptions = TMEditAppearance.Instance;
            // Rows are reused for different data, so the selected state is taken from the
            // selection policy and not from the row control.
            row.Selected = this.selM.Selected(row.RowNumber);
            // Rows created before the mode changed are brought into line when they are filled
            // again.
            if (row.DuplicateMode != this.duplicateMode)
                row.DuplicateMode = this.duplicateMode;
        }

        /// <summary>
        /// Gets the width of the source segment in the currently highlighted row, if any,
        /// or else 0.
        /// </summary>
        public int GetSourceWidth()
        {
            // Indexing uses ActiveRowNum directly, so it must be a valid index into the loaded
            // rows whenever rows exist.
            if (_items.Count > 0 && _items[this.ActiveRowNum] != null)
                return _items[this.ActiveRowNum].SourceWidth;
            return 0;
        }

        /// <summary>
        /// Gets the width of the target segment in the currently highlighted row, if any,
        /// or else 0.
        /// </summary>
        public int GetTargetWidth()
        {
            if (_items.Count > 0 && _items[this.ActiveRowNum] != null)
                return _items[this.ActiveRowNum].TargetWidth;
            return 0;
        }
        
        /// <summary>
        /// Gets the X position of the source segment in the currently highlighted
        /// row, if any, or else 0.
        /// </summary>
        public int GetSourcePosition()
        {
            if (_items.Count > 0 && _items[this.ActiveRowNum] != null)
                return _items[this.ActiveRowNum].SourceLeft + 1;
            return 0;
        }
        #endregion

        #region properties
        /// <summary>
        /// Is this grid in duplicate mode or not
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
            (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool DuplicateMode
        {
            get { return this.duplicateMode; }
            set
            {
                if (value != this.duplicateMode)
                {
                    this.duplicateMode = value;
                    // Only rows that are already created are switched; rows created later read the
                    // mode in CreateRow or InitRowFromData.
                    for (int i = 0; i < this.RowCount; i++)
                    {
                        // Rows are only set when their mode differs, which avoids a layout change
                        // on rows that already match.
                        if (_items[i] != null && _items[i].DuplicateMode != value)
                            _items[i].DuplicateMode = value;
                    }
                }
            }
        }
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
            (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Language SrcLang { set { this.srcLang = value; } }

        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
            (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Language TrgLang { set { this.trgLang = value; } }
        #endregion
    }
}
