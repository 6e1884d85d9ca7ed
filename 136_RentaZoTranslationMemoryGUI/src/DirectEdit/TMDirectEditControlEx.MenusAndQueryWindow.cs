/*
 * Handles closing, command and menu states, filtering, the duplicate view and text search for a
 * grid that edits translation memory entries directly. Before any operation that rebuilds the
 * view, edits held in grid rows are pushed into the Document through flushRow. createWindow and
 * reInitDataBinder replace the data binder and reset commit state, and each caller then rebuilds
 * tmEditGrid and realigns the filter fields. The command-state methods read the grid's duplicate
 * mode, selection and active row. findNext either scans rows on the client or calls the
 * direct-edit handler's Search, converting positions between final plain text and change-tracked
 * text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.TranslationMemory.Common;
using RentaZo.CoreStructures;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.Controls.Application;
using RentaZo.Security;
using RentaZo.Controls;
using DevExpress.XtraBars;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Activator.Common;
using RentaZo.Controls.FindReplace;
using Segment = RentaZo.CoreStructures.Segment;
using ExceptionHandler = RentaZo.Controls.Application.ExceptionHandler;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    public partial class TMDirectEditControlEx : AddTermEnabledControl, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IUndoable
    {
        /// <summary>
        /// Returns false, keeping the editor open, only when onCommit refuses. Otherwise it stores
        /// the last active row and filter settings and returns true, and it also returns true after
        /// an exception. The finally block disposes the control unless the close was cancelled.
        /// </summary>
        protected override bool OnClose(bool closeApp)
        {
            bool cancelClose = false;
            try
            {
                // Row edits have to reach the Document before onCommit runs, or the commit would
                // miss changes still held in grid rows.
                flushAllRows();

                // The operation passed to onCommit tells an application exit apart from closing
                // only this editor.
                UserOperation oper = closeApp ? UserOperation.Exit : UserOperation.CloseTMEditor;
                if (!onCommit(true, oper))
                {
                    // The flag is set before returning so that the finally block does not dispose
                    // a control that stays open.
                    cancelClose = true;
                    return false;
                }
                // The last active row is kept per document Guid, but only outside duplicate mode
                // and only when a row is active (-1 means none). The else-if is reached with those
                // two conditions true only when the key already exists, so its indexer lookup is
                // covered; it saves only when the row number changed.
                if (!this.tmEditGrid.DuplicateMode && this.tmEditGrid.ActiveRowNum != -1 && !LookupSettings.Instance.TMLastActiveRows.ContainsKey(this.Document.Guid))
                {
                    LookupSettings.Instance.TMLastActiveRows.Add(this.Document.Guid, this.tmEditGrid.ActiveRowNum);
                    LookupSettings.Instance.Save();
                }
                else if (!this.tmEditGrid.DuplicateMode && this.tmEditGrid.ActiveRowNum != -1 && LookupSettings.Instance.TMLastActiveRows[this.Document.Guid] != this.tmEditGrid.ActiveRowNum)
                {
                    LookupSettings.Instance.TMLastActiveRows[this.Document.Guid] = this.tmEditGrid.ActiveRowNum;
                    LookupSettings.Instance.Save();
                }

                                               
                // Query filter and sort settings are stored per TM Guid only while the inline
                // filter control is not active.
                if (!this.tmEditorFilterSortingControl1.FilterActive)
                {
                    TMQueryFilterSettings settings = new TMQueryFilterSettings(this.Document.TMGLobalInfo.Guid, this.Document.QueryFilter, this.Document.SortDimension, this.Document.SortOrder);
                    TMAllQueryFilterSettings.Instance.SetSettings(settings);                    
                }
                               
                return true;
            }
            catch (Exception e)
            {
                // The failure is reported, but the close still goes ahead and the finally block
                // disposes the control.
                ExceptionHandler.Instance.ProcessException(TMIdentifiedException.CreateFromTM(this.Document.Name, "Saving back to the translation memory failed.", e), true);
                return true;
            }
            finally
            {
                if (!cancelClose)
                {
                    this.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Runs the format, TM and edit menu updaters first. The term and concordance commands then
        /// depend only on whether a project document is open.
        /// </summary>
        protected override void handleUpdateCommandUI()
        {
            UpdateFormatMenuStates();
            UpdateTMMenuStates();
            UpdateEditMenuStates();

            safeSetEnabledCommandBinding(RentaZo.ApplicationFramework.AppCommands.AddTerm, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.AddNonTrans, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.Concordance, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.ConcordanceSource, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.ConcordanceTarget, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.QuickAddTerm, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.AddTermToRank1, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.AddTermToRank2, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.AddTermToRank3, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.AddTermToRank4, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.AddTermToRank5, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.AddTermToRank6, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.AddTermToRank7, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.AddTermToRank8, MainWindowManager.Instance.ProjectDocument != null);
            safeSetEnabledCommandBinding(AppCommands.AddTermToRank9, MainWindowManager.Instance.ProjectDocument != null);
          
            if (this.tmEditGrid.DuplicateMode)
            {
                enableDuplicateCommands();
            }
            else
            {
                disableDuplicateCommands();
            }
            
            // Replacing metadata is offered only when more than one row is selected.
            if (this.tmEditGrid.SelM.Count > 1)
            {
                this.commandBindingTable[AppCommands.TMReplaceMeta].IsEnabled = true;
            }
            else
            {
                this.commandBindingTable[AppCommands.TMReplaceMeta].IsEnabled = false;
            }            

            // The null-conditional chain yields false when the Document or its global info is
            // null, which disables all four flag commands.
            bool localTm = this.Document?.TMGLobalInfo?.TMEngineType == TMEngineType.Local;
            this.commandBindingTable[AppCommands.TMFlag].IsEnabled = localTm;
            this.commandBindingTable[AppCommands.TMFlagAll].IsEnabled = localTm;
            this.commandBindingTable[AppCommands.TMClearFlags].IsEnabled = localTm;
            this.commandBindingTable[AppCommands.TMJumpToNextFlag].IsEnabled = localTm;
        }

        /// <summary>
        /// After the shared handler sets the standard edit states, Undo and Redo are enabled from
        /// this control's own list lengths.
        /// </summary>
        protected override void UpdateEditMenuStates()
        {
            DefaultCommandHandler.Instance.UpdateEditMenuStates(this);

            safeSetEnabledCommandBinding("Undo", this.UndoListLength > 0);
            safeSetEnabledCommandBinding("Redo", this.RedoListLength > 0);                    
        
            this.SetMenuVisibility();
        }

        /// <summary>
        /// The duplicate marking and merging items, and their trailing separator, are shown only
        /// while the grid is in duplicate mode.
        /// </summary>
        private void updateContextMenu()
        {
            if (!this.tmEditGrid.DuplicateMode)
            {
                this.m_TMMarkDelete.Visible = false;
                this.m_TMMarkMaster.Visible = false;
                this.m_TMMarkMerge.Visible = false;
                this.m_TMMarkSkip.Visible = false;

                this.m_TMMergeCurrent.Visible = false;
                this.m_TMMergeSelection.Visible = false;

                this.menuLastSeparator.Visible = false;
            }
            else
            {
                this.m_TMMarkDelete.Visible = true;
                this.m_TMMarkMaster.Visible = true;
                this.m_TMMarkMerge.Visible = true;
                this.m_TMMarkSkip.Visible = true;

                this.m_TMMergeCurrent.Visible = true;
                this.m_TMMergeSelection.Visible = true;

                this.menuLastSeparator.Visible = true;
            }
        }

        public override bool SupportsBasicFormatting
        {
            get { return true; }
        }

        public override bool SupportsXmlCommands
        {
            get { return true; }
        }

        public override bool SupportsSuperSubScript
        {
            get { return true; }
        }

        public override void TabPageChanged()
        {
        }

        /// <summary>
        /// Skips the update when there is no valid active row, for example ActiveRowNum -1, or an
        /// index past the binder's count after rows were removed.
        /// </summary>
        public override void UpdateStatusBars()
        {
            if (tmEditGrid.ActiveRowNum < 0 || tmEditGrid.ActiveRowNum >= this.RowCount)
            {
                return;
            }
            updateDuplicateStatusBar();
        }

        private void UpdateTMMenuStates()
        {
            // connected is true only while connect has stored a handler; release clears it, which
            // disables all four TM commands below.
            bool connected = tmDirectEditHandler != null;
            bool external = !Document.TMGLobalInfo.IsLocal();

            // A new entry cannot be started in duplicate mode or while two or more rows are
            // selected.
            this.commandBindingTable["TMNew"].IsEnabled = connected && !this.tmEditGrid.DuplicateMode && this.tmEditGrid.SelM.Count < 2;
            // A row deleted by another user cannot be deleted again.
            this.commandBindingTable["TMDelete"].IsEnabled = connected && this.tmEditGrid.ActiveRow != null && !this.tmEditGrid.ActiveRow.Data.IsDeletedByAnotherUser;
            // Commit is enabled when the Document has pending commits or the active row still has
            // unflushed edits; the commit button then shows the commit number.
            this.commandBindingTable["TMCommit"].IsEnabled = connected && (Document.CommitNeeded || this.tmEditGrid.ActiveRow != null && this.tmEditGrid.ActiveRow.Dirty);
            if (this.commandBindingTable["TMCommit"].IsEnabled)
            {
                updateCommitButton(Document.CommitNumber);
            }

            this.commandBindingTable["TMProperties"].IsEnabled = connected;
        }

        /// <summary>
        /// Applies the collected newMeta to the rows at indexes, then resets it so the next change
        /// starts from empty metadata.
        /// </summary>
        private void changeMeta(int[] indexes)
        {
            Document.ChangeMeta(indexes, newMeta, this.tmEditGrid.RowCount);
            newMeta = new TMEntryMetadata();
        }
      
        /// <summary>
        /// Runs the current query again: flushes edits, recreates the binder, clears the cache and
        /// rebuilds the grid on row 0, or on -1 when there are no rows. Errors are reported with
        /// the settings message.
        /// </summary>
        private void filterData()
        {            
            try
            {
                this.Cursor = Cursors.WaitCursor;
                flushAllRows();

                createWindow();

                Document.ResetCache();
                updateCommitButton(Document.CommitNumber);

                tmEditGrid.ClearSelection(0);
                tmEditGrid.Rebuild(dataBinder == null || dataBinder.RowCount == 0 ? -1 : 0);

                if (this.tmEditGrid.DuplicateMode)
                {
                    // A rebuild in duplicate mode needs its duplicate markings applied again.
                    markDuplicatesInGrid(-1, -1);
                }

                // Aligns the search fields with the new source and target column widths and
                // positions.
                this.tmEditorFilterSortingControl1.SetSearchFieldsWidth(this.tmEditGrid.GetSourceWidth(), this.tmEditGrid.GetTargetWidth(), this.tmEditGrid.GetSourcePosition(), this.panelGrid.Width, this.panelGrid.Left);

                updateNumberStatusBar();                
                this.Cursor = Cursors.Default;
          }
          catch (Exception e)
          {
            ExceptionHandler.Instance.ProcessExceptionWithResId(e, "TMDirectEdit.TMDirectEditControl.settings.message", true);
          }
        }

        /// <summary>
        /// Resets the selection, data binder, commit number and row statuses. It does not rebuild
        /// the grid, so every caller follows it with tmEditGrid.Rebuild.
        /// </summary>
        private void createWindow()
        {
            this.tmEditGrid.ClearSelection(this.tmEditGrid.ActiveRowNum);            
            reInitDataBinder();

            Document.CommitNumber = 0;
            Document.ClearRowStatuses();
        }

        /// <summary>
        /// Picks and clamps the row to activate after a deletion. Example: if 10 rows remain and
        /// newActiveRow is 10, activeRow becomes 9; if no rows remain, activeRow is -1 and the grid
        /// is rebuilt with no active row.
        /// </summary>
        private void refreshDataFromWindowOnDelete(int newActiveRow)
        {
            tmEditGrid.ClearSelection(newActiveRow);
            // -1 means no row was chosen, so row 0 is used whenever any rows remain.
            if (newActiveRow == -1 && dataBinder.RowCount != 0)
            {
                newActiveRow = 0;
            }

            dataBinder.RefreshDataFromWindow();
            
            updateCommitButton(Document.CommitNumber);
            int activeRow = dataBinder.RowCount <= newActiveRow ? dataBinder.RowCount - 1 : newActiveRow;
            tmEditGrid.Rebuild(dataBinder == null || dataBinder.RowCount == 0 ? -1 : activeRow);
            this.tmEditorFilterSortingControl1.SetSearchFieldsWidth(this.tmEditGrid.GetSourceWidth(), this.tmEditGrid.GetTargetWidth(), this.tmEditGrid.GetSourcePosition(), this.panelGrid.Width, this.panelGrid.Left);                        
            // With no rows left, activeRow is -1, and the selection is cleared with 0 instead.
            tmEditGrid.ClearSelection(activeRow == -1 ? 0 : activeRow);
        }

        /// <summary>
        /// Reloads the binder's window so the row shows the data as it now stands in the Document,
        /// then redraws that row.
        /// </summary>
        private void refreshDataFromWindowOnEdit(int rowIx)
        {            
            dataBinder.RefreshDataFromWindow();
            this.UpdateGui(rowIx);
        }

        private void refreshDataFromWindowOnEdits(int[] indices)
        {
            // A null array means every grid row is refreshed.
            if (indices == null)
            {                
                for (int i = 0; i < tmEditGrid.RowCount; i++)
                {
                    refreshDataFromWindowOnEdit(i);
                }
                return;
            }
            foreach (int i in indices)
            {
                refreshDataFromWindowOnEdit(i);
            }
        }
                

        /// <summary>
        /// Pushes one grid row into the Document. A row whose index is in brandNewEntries is added
        /// as a new entry, and any other dirty row is modified in place. Indexes out of range and
        /// missing rows are ignored.
        /// </summary>
        private void flushRow(int rowIx)
        {
            if (rowIx < 0 || rowIx >= this.tmEditGrid.RowCount)
            {                
                return;
            }

            TMEditRow row = tmEditGrid.GetRow(rowIx);
            if (row == null)
            {                
                return;
            }


            // Each brand-new row must be matched by a count in NumberOfNewEntries. When the count
            // is zero, the method throws before adding the entry, so neither the Document nor
            // brandNewEntries changes.
            if (brandNewEntries.Contains(rowIx))
            {
                if (dataBinder.NumberOfNewEntries > 0)
                {
                    dataBinder.NumberOfNewEntries--;
                }
                else
                {
                    throw new InvalidOperationException("There are no new entries in the grid. Nothing can be added.");
                }

                Document.AddNewEntry(row.Data.Entry);
                brandNewEntries.Remove(rowIx);
                
                // Once the pending new row has been added, a further new entry is allowed, and
                // TMNew is enabled again unless the grid is in duplicate mode.
                newAllowed = true;

                this.commandBindingTable["TMNew"].IsEnabled = !this.tmEditGrid.DuplicateMode;
            }
            else
            {
                if (row.Dirty)
                {
                    Document.ModifyEntry(row.Data, rowIx, true);
                }
            }

            // Refreshing the row and clearing its dirty flag keeps a later flush from adding or
            // modifying the same data again.
            if (row.Dirty || row.Data.NeedsCommit)
            {
                refreshDataFromWindowOnEdit(rowIx);
                row.ClearDirty();
            }
        }

        private void flushAllRows()
        {
            for (int i = 0; i < tmEditGrid.RowCount; i++)
            {
                flushRow(i);                
            }
            
        }
        /// <summary>
        /// Walks brandNewEntries from the end because flushRow removes each index from that list,
        /// and a forward loop would skip items. Example: with [3, 7], row 7 is flushed first, then
        /// row 3.
        /// </summary>
        private void flushNewEntries()
        {
           
            for (int i = brandNewEntries.Count - 1; i >= 0; i--)
            {                
                flushRow(brandNewEntries[i]);                
            }
        }

        /// <summary>
        /// Flushes and commits pending edits, then shows the query settings dialog, seeded from the
        /// Document and the inline filter fields. On OK it stores the sort and filter in the
        /// Document, leaves duplicate mode and rebuilds the grid from row 0.
        /// </summary>
        private void onSettings()
        {
            try
            {
                flushAllRows();

                TMMetaScheme projectGeneralMetaScheme = TMFunctions.GetMetaScheme(Document.TMGLobalInfo);
                using (TMQuerySettingsDialog dialog = new TMQuerySettingsDialog(Document.ProjectCustomMetaValues, Document.ProjectGeneralMeta, new TMMetaScheme[] { projectGeneralMetaScheme }))
                {
                    // The commit runs after the dialog is created but before it is shown. If
                    // onCommit refuses, the method returns without opening the dialog, and the
                    // using block disposes it.
                    if (!onCommit(true, UserOperation.Other))
                    {
                        return;
                    }

                    dialog.ShowCustomFilterLink = true;
                    dialog.QueryFilter = Document.QueryFilter;
                    // The inline source and target expressions are split into word lists, and an
                    // empty field sets that word filter to null.
                    dialog.QueryFilter.SourceWords = !this.tmEditorFilterSortingControl1.SourceEmpty ? split(this.tmEditorFilterSortingControl1.SourceExpression) : null;
                    dialog.QueryFilter.TargetWords = !this.tmEditorFilterSortingControl1.TargetEmpty ? split(this.tmEditorFilterSortingControl1.TargetExpression) : null;
                    dialog.SortDimension = Document.SortDimension;
                    dialog.SortOrder = Document.SortOrder;
                    DialogResult result = dialog.ShowDialog();

                    // Cancel returns before the Document or the grid is touched.
                    if (result == DialogResult.Cancel)
                    {
                                                
                        return;
                    }
                    
                    Document.SortOrder = dialog.SortOrder;
                    Document.SortDimension = dialog.SortDimension;
                    Document.QueryFilter = dialog.QueryFilter;
                    // Clearing the duplicate removal options returns the query to the plain
                    // filtered view.
                    Document.DuplicateRemovalOptions = 0;

                    // Only a changed dialog resets lastActiveRow to 0, saves the settings per TM
                    // Guid and copies the dialog's expressions and filter back into the inline
                    // control.
                    if (dialog.HasChanged)
                    {
                        lastActiveRow = 0;
                        TMQueryFilterSettings settings = new TMQueryFilterSettings(this.Document.TMGLobalInfo.Guid, dialog.QueryFilter, dialog.SortDimension, dialog.SortOrder);
                        TMAllQueryFilterSettings.Instance.SetSettings(settings);
                        this.tmEditorFilterSortingControl1.SourceExpression = dialog.SourceExpression;
                        this.tmEditorFilterSortingControl1.TargetExpression = dialog.TargeExpression;
                        this.tmEditorFilterSortingControl1.SetFilterControls(Document.QueryFilter, Document.SortDimension, Document.SortOrder);
                    }
                    
                }
                
                // Runs after every OK, whether or not the dialog reports a change.
                changeDuplicateMode(false);
                createWindow();

                Document.ResetCache();
                updateCommitButton(0);

                tmEditorFilterSortingControl1.SetSearchFieldsWidth(this.tmEditGrid.GetSourceWidth(), this.tmEditGrid.GetTargetWidth(), this.tmEditGrid.GetSourcePosition(), this.panelGrid.Width, this.panelGrid.Left);
                tmEditGrid.Rebuild(dataBinder == null || dataBinder.RowCount == 0 ? -1 : 0);
                tmEditGrid.ClearSelection(tmEditGrid.ActiveRowNum);
              
                updateNumberStatusBar();
            }
            catch (Exception e)
            {
                ExceptionHandler.Instance.ProcessExceptionWithResId(e, "TMDirectEdit.TMDirectEditControl.settings.message", true);
            }
        }

        /// <summary>
        /// Asks for duplicate removal options and stores them on the Document, then recreates the
        /// binder in duplicate mode and rebuilds from row 0. Cancel leaves the current view as it
        /// was.
        /// </summary>
        private void duplicates()
        {
            try
            {                
                using (TMFilterDuplicatesForm dialog = new TMFilterDuplicatesForm(Document.TMGLobalInfo.AllowReverseLookup))
                {
                    DialogResult result = dialog.ShowDialog();

                    if (result == DialogResult.Cancel)
                    {                        
                        return;
                    }
                    Document.DuplicateRemovalOptions = dialog.DuplicateRemovalOptions;
                }
                this.Cursor = Cursors.WaitCursor;
                tmEditGrid.ClearSelection(0);
                createWindow();
                changeDuplicateMode(true);

                Document.ResetCache();
                updateCommitButton(0);

                tmEditGrid.Rebuild(dataBinder == null || dataBinder.RowCount == 0  ? -1 : 0);
                tmEditorFilterSortingControl1.SetSearchFieldsWidth(this.tmEditGrid.GetSourceWidth(), this.tmEditGrid.GetTargetWidth(), this.tmEditGrid.GetSourcePosition(), this.panelGrid.Width, this.panelGrid.Left);
                this.Cursor = Cursors.Default;
            }
            catch (Exception e)
            {
                ExceptionHandler.Instance.ProcessExceptionWithResId(e, "TMDirectEdit.TMDirectEditControl.settings.message", true);
            }
        }

        /// <summary>
        /// Undoes duplicates(): leaves duplicate mode, clears the removal options, rebuilds from
        /// row 0 and hides the duplicates status label.
        /// </summary>
        private void returnToNormalEdit()
        {
            try
            {
                changeDuplicateMode(false);
                Document.DuplicateRemovalOptions = 0;
                Document.ResetCache();
                createWindow();
                updateCommitButton(0);

                tmEditGrid.Rebuild(dataBinder == null || dataBinder.RowCount == 0 ? -1 : 0);
                this.tmEditorFilterSortingControl1.SetSearchFieldsWidth(this.tmEditGrid.GetSourceWidth(), this.tmEditGrid.GetTargetWidth(), this.tmEditGrid.GetSourcePosition(), this.panelGrid.Width, this.panelGrid.Left);

                StatusbarHelper.UpdateStatusStripItemVisible(statusBarLabelForDuplicates, false);                
            }
            catch (Exception e)
            {
                ExceptionHandler.Instance.ProcessExceptionWithResId(e, "TMDirectEdit.TMDirectEditControl.settings.message", true);
            }
        }

        /// <summary>
        /// Returns at once if a handler is already held. If Document.Init fails,
        /// showNoConnectionMessageBox is set to false and the document is closed. reInitDataBinder
        /// runs after either outcome.
        /// </summary>
        private void connect()
        {
            if (this.tmDirectEditHandler != null)
            {
                return;
            }

            if (this.Document.Init(0x7F00000000000000UL, Document.Role))
            {                
                this.tmDirectEditHandler = this.Document.TMDirectEditHandler;
                createWindow();
            }
            else
            {                
                showNoConnectionMessageBox = false;
                MainWindowManager.Instance.OnCloseDocument(Document, false);
            }
            reInitDataBinder();
        }

        /// <summary>
        /// Uninitialises the Document and drops the handler, so UpdateTMMenuStates then treats the
        /// control as disconnected.
        /// </summary>
        private void release()
        {
            Document.UnInit();
            this.tmDirectEditHandler = null;
        }

        /// <summary>
        /// Puts the text selected in the active edit box into the filter field for the active
        /// column's side and starts the search. Always returns true, including when the grid has no
        /// rows or no active row.
        /// </summary>
        private bool onFilterInSourceOrTarget()
        {
            if (this.tmEditGrid.RowCount == 0 || this.tmEditGrid.ActiveRow == null)
            {
                return true;
            }
            flushAllRows();

            if (this.ActiveEditBox != null)
            {
                this.ActiveEditBox.ACKill();
            }

            string selectedText = this.ActiveEditBox != null ? this.ActiveEditBox.SelectedContent.TagSplitText.Trim() : string.Empty;
            bool onSource = this.tmEditGrid.ActiveColumn == SourceOrTarget.Source;
            // Example: the cursor is in the target column with nothing selected. If the target
            // field is empty, only focus moves to it. If it holds text, that text is replaced with
            // the empty string, the search runs, and the field is then focused.
            if (string.IsNullOrEmpty(selectedText) && (this.tmEditorFilterSortingControl1.SourceEmpty && onSource || (this.tmEditorFilterSortingControl1.TargetEmpty && (!onSource))))
            {
                    this.tmEditorFilterSortingControl1.SetFocus(onSource);
                    return true;
            }
            if (onSource)
            {
                this.tmEditorFilterSortingControl1.SourceExpression = selectedText;
            }
            else
            {
                this.tmEditorFilterSortingControl1.TargetExpression = selectedText;
            }
            tmEditorFilterSortingControl1_SearchStart(onSource);
            if (string.IsNullOrEmpty(selectedText))
            {
                this.tmEditorFilterSortingControl1.SetFocus(onSource);
            }
            return true;
        }
        
        /// <summary>
        /// Disposes the previous binder before creating a new one, and assigns it to the field and
        /// the grid in one statement so both hold the same instance.
        /// </summary>
        private void reInitDataBinder()
        {
            if (dataBinder != null)
            {
                dataBinder.Dispose();                
            }
            this.tmEditGrid.DataBinder = this.dataBinder = new TMEditGridDataBinder(Document, this.tmEditGrid);            
        }
        
        /// <summary>
        /// Gets or sets whether replace is done to all elements in grid.
        /// </summary>
        public bool ReplaceAll
        {
            get
            {
                return this.replaceAll;
            }
            set
            {
                this.replaceAll = value;
            }
        }

        /// <summary>
        /// Returns the next match after from and before limit, or null. Sides use 0 for both, 1 for
        /// source and 2 for target. In replace-all mode it does not search: the first call records
        /// ReplaceData at the start position and returns that position, and the next call clears it
        /// and returns null.
        /// </summary>
        internal DocumentEditPosition findNext(SearchSettings searchSettings, string text, DocumentEditPosition from, DocumentEditPosition limit, int sideToSearch, int startSide)
        {
            // New rows are flushed first so the Document holds them before any search.
            flushNewEntries();
           

            if (ReplaceAll && this.replaceData != null)
            {
                this.replaceData = null;
                return null;
            }

            if (ReplaceAll)
            {
                DocumentEditPosition replacePos = new DocumentEditPosition()
                {
                    CharPos = from != null ? from.CharPos : CharIndex.Zero,
                    Length = text.Length,
                    Side = sideToSearch,
                    Row = from != null ? from.Row : (tmEditGrid.ActiveRowNum != -1 ? tmEditGrid.ActiveRowNum : 0)
                };
                this.replaceData = new ReplaceData(text, searchSettings, replacePos, ReplaceAll, Document.WrapAround);
                this.replaceData.Positions.Add(replacePos);
                return replacePos;
            }

            DocumentEditPosition nextPos = null;
            SegmentSearchPlainTextResult pos = SegmentSearchPlainTextResult.NotFound;

            // rowsUp is the last row searched. A limit at character 0 of any row but row 0
            // excludes that row. Example: a limit at row 5, char 0 gives 4; a limit at row 5, char
            // 3 gives 5.
            int rowsUp = dataBinder.RowCount - 1;
            if (limit != null && limit.Row < dataBinder.RowCount)
            {
                rowsUp = limit.CharPos == 0 && limit.Row != 0 ? limit.Row - 1 : limit.Row;
            }

            int startRow = searchSettings.StartSegment;
            bool onTarget = from != null ? from.Side == 2 : false;

            RentaZoVersion version = ClientSessionManager.Instance.GetServerVersion(Document.TMGLobalInfo.Url);

            EditedTMEntry entry = dataBinder[searchSettings.StartSegment];

            if (entry == null)
            {
                return null;
            }

            Segment toChangeTracked = null;

            if (sideToSearch == 2 || (sideToSearch == 0 && onTarget))
            {
                toChangeTracked = entry.Entry.TargetSegment;
            }
            else
            {
                toChangeTracked = entry.Entry.SourceSegment;
            }

            // StartPosition arrives as a change-tracked index on the side being searched. It is
            // converted to a final plain-text index, the form the segment searches take, and
            // written back.
            int charPos = toChangeTracked.ChangeTrackedPos2FinalPlainTextPos((CharIndex)searchSettings.StartPosition);

            searchSettings.StartPosition = charPos;

            // Remote TMs whose server point version is below the one compared here are searched
            // row by row on the client. Local TMs and newer servers use the handler's Search.
            if (!Document.TMGLobalInfo.IsLocal() && version.IsPointVersionLessThan(new RentaZoVersion(7, 8, 50)))
            {
                // The loop ends at the first match or after rowsUp, and a missing entry aborts the
                // search with null.
                for (int i = startRow; pos.IsNotFound && i <= rowsUp; i++)
                {
                    EditedTMEntry rowEntry = dataBinder[i];
                    if (rowEntry == null)
                    {
                        return null;
                    }
                    Segment toSearch = rowEntry.Entry.SourceSegment;
                    Segment toSearch2 = rowEntry.Entry.TargetSegment;
                    if (sideToSearch == 1 || (sideToSearch == 0 && !onTarget))
                    {
                        // In this loop onTarget is true after a source search and false after a
                        // target search, so a true value maps below to toSearch and to side 1.
                        onTarget = true;
                        pos = segmentSearcher.FindTextInSegment(toSearch, text, searchSettings.StartPosition, searchSettings.CaseSensitive, searchSettings.OnlyWholeWords, true);
                        if (pos.IsNotFound && sideToSearch != 1)
                        {
                            onTarget = false;
                            // The target search starts at 0 because the start position belonged to
                            // the source segment.
                            searchSettings.StartPosition = 0;
                            pos = segmentSearcher.FindTextInSegment(toSearch2, text, searchSettings.StartPosition, searchSettings.CaseSensitive, searchSettings.OnlyWholeWords, false);
                        }
                    }
                    else if (sideToSearch != 1)
                    {
                        onTarget = false;
                        pos = segmentSearcher.FindTextInSegment(toSearch2, text, searchSettings.StartPosition, searchSettings.CaseSensitive, searchSettings.OnlyWholeWords, false);
                    }

                    if (pos.IsNotFound)
                    {
                        nextPos = null;
                        // With no match in this row, the next row is searched from its first
                        // character.
                        searchSettings.StartPosition = 0;
                    }
                    else
                    {
                        toChangeTracked = onTarget ? toSearch : toSearch2;
                        // The plain-text match range is converted back to change-tracked
                        // coordinates, which is the form the editor positions use.
                        CharRange changeTracked = toChangeTracked.FinalPlainTextRange2ChangeTrackedRange(pos.Range);

                        nextPos = new DocumentEditPosition()
                        {
                            Row = i,
                            Side = onTarget ? 1 : 2,
                            CharPos = changeTracked.Start,
                            Length = changeTracked.Length
                        };
                    }
                }
            }
            else
            {
                int row;
                // With wrap-around and a start segment above 0, the row passed to the handler is
                // the row before the start; otherwise it is rowsUp. Example: start segment 4 gives
                // row 3.
                if (Document.WrapAround && searchSettings.StartSegment != 0)
                {
                    row = searchSettings.StartSegment - 1;
                }
                else
                {
                    row = rowsUp;
                }

                SearchSettingsTM newSearchSettings = new SearchSettingsTM(searchSettings, SearchSideTM.Source, (SearchSideTM.Source | SearchSideTM.Target));

                #region TranslateSideToSearch
                switch (sideToSearch)
                {
                    case 0:
                        newSearchSettings.SideToSearch = (SearchSideTM.Source | SearchSideTM.Target);
                        break;
                    case 1:
                        newSearchSettings.SideToSearch = SearchSideTM.Source;
                        break;
                    case 2:
                        newSearchSettings.SideToSearch = SearchSideTM.Target;
                        break;
                    default:
                        Veri.Fy(false, "Invalid search side.");
                        break;
                }

                #endregion

                #region TranslateStartSide
                switch (startSide)
                {
                    case 1:
                        newSearchSettings.StartSide = SearchSideTM.Source;
                        break;
                    case 2:
                        newSearchSettings.StartSide = SearchSideTM.Target;
                        break;
                    default:
                        Veri.Fy(false, "Invalid start side.");
                        break;
                }
                #endregion

                // result.ListPosition is a binder row, and FoundSide cast to int must be 1 or 2,
                // matching the side numbers of DocumentEditPosition.
                SearchResult result = tmDirectEditHandler.Search(newSearchSettings, text, row);
                if (result == null)
                {
                    nextPos = null;
                }
                else
                {
                    entry = dataBinder[result.ListPosition];
                    if (entry == null)
                    {
                        return null;
                    }
                    toChangeTracked = result.FoundSide == SearchSideTM.Source ? entry.Entry.SourceSegment : entry.Entry.TargetSegment;

                    CharRange changeTracked = toChangeTracked.FinalPlainTextRange2ChangeTrackedRange(IntRange.CreateFromStartLength(result.RangeStart, result.RangeLength));

                    int foundSide = (int)result.FoundSide;
                    Veri.Fy(foundSide == 1 || foundSide == 2, "Invalid found side");
                    nextPos = new DocumentEditPosition()
                    {
                        Row = result.ListPosition,
                        Side = foundSide,
                        CharPos = changeTracked.Start,
                        Length = changeTracked.Length
                    };
                }
            }

            // No match also clears any replace data.
            if (nextPos == null)
            {
                this.replaceData = null;
                return null;
            }

            if (limit == null)
            {
                return nextPos;
            }

            // A match at or after limit counts as no match. Example: with a limit at row 5, char
            // 10, a match at row 5, char 10 is rejected and one at char 9 is returned.
            if (nextPos.Row > limit.Row || (nextPos.Row == limit.Row && nextPos.CharPos.Value >= limit.CharPos.Value))
            {
                this.replaceData = null;
                return null;
            }

            return nextPos;
        }
        
        /// <summary>
        /// Is 0 before any data binder exists.
        /// </summary>
        internal int RowCount
        {
            get
            {
                return dataBinder == null ? 0 : dataBinder.RowCount;
            }
        }

        /// <summary>
        /// Returns the row's source and target segments as two searchable items. It returns null
        /// for an index above the row count and an empty list when the binder has no entry for the
        /// row.
        /// </summary>
        internal List<SearchableItem> GetSearchableItems(int rowIx)
        {
            if (rowIx > dataBinder.RowCount )
	        {
                return null;
	        }
            EditedTMEntry entry = dataBinder[rowIx];
            if (entry == null)
            {
                return new List<SearchableItem>();
            }
            return new List<SearchableItem>() 
            { 
                new SearchableItem(entry.Entry.SourceSegment, rowIx, FindWhereScope.Source, SourceOrTargetSide.Source, CharRange.Invalid),
                new SearchableItem(entry.Entry.TargetSegment, rowIx, FindWhereScope.Target, SourceOrTargetSide.Target, CharRange.Invalid)
            };
        }
    }
}
