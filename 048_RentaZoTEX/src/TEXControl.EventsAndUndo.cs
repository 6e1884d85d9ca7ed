/*
 * Connects the candidate grid's buttons, links and filter panel to their command methods, and
 * restarts a term extraction session by rebuilding the grid's data binder from the document. It
 * also keeps the overwrite flag, exposes the active grid row's edit boxes to callers, and holds
 * the undo and redo lists. Two timers delay work: row numbers left by the user collect in
 * rowNumsToFlush and are written back in one batch, and result panels are refreshed once input
 * settles. The undo and redo lists, the pending row numbers and the data binder are state shared
 * across these members. setupTimers must run before markRowToFlush or markUpdateResults, and
 * disposeTimers undoes it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Model;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Termbase.GUI;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;
using RentaZo.Languages;
using RentaZo.Controls.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Termbase.Common;
using RentaZo.Common.Job;
using RentaZo.Activator.Common;
using DevExpress.Utils;
using RentaZo.TEX.CustomControls;
using RentaZo.TEX.Data;
using Language = RentaZo.Languages.Language;
#pragma warning disable

namespace RentaZo.TEX
{
    public partial class TEXControl :
        DocumentControl, 
        IUndoable, 
        ISegmentPairExampleSourceControlEx,
        RentaZo.Controls.ISegmentPairSourceControlEx,
        IEditableControlEx,
        MouseSB.ISB
    {
        #region restart session

        /// <summary>
        /// Returns true whenever the command was handled, including when the user answers No or the
        /// document refuses the restart, and false only when the control is disposed while saving.
        /// </summary>
        private bool onTEXRestartSession()
        {
            // Pending edits are written to the document before the question is asked, so the
            // restart sees them.
            FlushAllEditedData();

            if (MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TEX.RestartSession.Confirm.Text"), RentaZoResourceManager.Instance.GetString("TEX.RestartSession.Confirm.Caption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // If the document rejects the restart, the grid and binder are left as they are.
                if (!Document.OnRestartSession()){return true;}

                // Saves through the current binder before it is replaced below.
                dataBinder.ForceSaveData();

                // Saving can end with this control disposed, and every later step touches child
                // controls.
                if (IsDisposed) {return false;}                 // just in case ...

                filterPanelControl.ClearFilter();

                // The binder is rebuilt from the restarted document with the project's source
                // language, and the grid keeps using the old one until it is reassigned below.
                this.dataBinder = new TEXCandidateGridDataBinder(Document, MQApp.Instance.CurrentProject.SourceLangCode);
                dataBinder.Sort();
                
                // Clears Dirty on every row of the new binder so freshly loaded rows are not
                // flushed back as user edits.
                for (int i=0; i<dataBinder.RowCount; i++){dataBinder[i].Dirty= false;}
                // Fixed column widths are measured from the binder's widest label objects with
                // lblWidthTest, and then the flexible widths are derived from the grid's client
                // width.
                TEXCandidateRow.CalculateFixedWidths(dataBinder.MaxLabelObjects, this.lblWidthTest); 
                TEXCandidateRow.CalculateFlexWidths(this.grid.ClientWidth); 

                doArrangeHeaderButtons();

                this.grid.DataBinder = dataBinder;
                // Rebuilds and activates row 0, or -1 when the new binder has no rows; for
                // example, an empty session gives -1 to both calls.
                grid.Rebuild( (dataBinder.RowCount==0 ? -1: 0) );
                grid.SelM.ActivateRow(dataBinder.RowCount==0 ? -1: 0);

                this.texStatusBarInfo.UpdateStatistics();
            }

            return true;
        }      
        #endregion
        #region event handlers

        private void filterPanelControl_OnResort(object sender, EventArgs e)
        {
            onResort();
        }

        private void filterPanelControl_OnResultFocusNeeded(object sender, EventArgs e)
        {
            grid.FocusActiveRow();
        }

        private void filterPanelControl_OnFiltering(object sender, EventArgs e)
        {
            // Filtering changes which rows are shown, so command states are refreshed afterwards.
            doFilter();
            UpdateCommandUI();
        }

        private void imgButtonLookupTermsNow_Click(object sender, EventArgs e)
        {
            onLookupTermsNow();
        }
        
        private void imgButtonRestartSession_Click(object sender, EventArgs e)
        {
            onTEXRestartSession();
        }

        private void imgButtonExportToTB_Click(object sender, EventArgs e)
        {
            onTEXExportToTB();
        }

        private void imgButtonExportToTaas_Click(object sender, EventArgs e)
        {
            onTEXExportToTaas();
        }

        private void chkAcceptedItemsLookup_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox state is stored in the session info and passed to the application
            // services with the session Guid, turning the use of this session as a term base on or
            // off.
            Document.TEXSessionInfo.UseImplicitTB = chkAcceptedItemsLookup.Checked;
            Document.TEXEnvironment.AppServices.UseTEXAsTermBase(Document.TEXSessionInfo.Guid, Document.TEXSessionInfo.UseImplicitTB);
        }

        private void targetLangList_SelectedLanguageChanged(object sender, Language newLanguage)
        {
            // A null language is ignored, so the current target language stays in effect.
            if (newLanguage == null){return;}

            currentTargetLang = newLanguage.LangCode;
            this.updateOnTargetLangChanged();
        }

        private void onHideUnhideClicked(TEXCandidateRow row, bool check)
        {
            // Selects only the clicked row, with the range start and end both at its row number,
            // so the hide or unhide command acts on that row.
            grid.SelM.SetSelectedRange(row.RowNumber, row.RowNumber, false, true);
            onHideUnhideShorter();
        }

        private void lnkAcceptAsTerm_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onAcceptAsTerm();
        }

        private void lnkAddAsStopword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onAddAsStopword();
        }

        private void lnkDrop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onDrop();
        }

        private void lnkGoTo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onGoTo();
        }

        private void lnkHideUnhideShorter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onHideUnhideShorter();
        }

        private void lnkMergeCandidates_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onMergeCandidates();
        }

        private void lnkSelectAllRows_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onSelectAllRows();
        }

        private void lnkToggleOccurrenceTBResults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onToggleOccurrenceTBResults();
        }

        private void lnkUnmerge_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onUnmerge();
        }

        private void lnkPrefixMergeHide_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onPrefixMergeHide();
        }
                
        private void lnkAddSourceAsExample_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onAddSourceAsExample();
        }

        private void lnkAddTargetAsExample_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onAddTargetAsExample();
        }

        private void grid_OrigLblDoubleClick(object sender, EventArgs e)
        {
            onRevertSource();
        }

        /// <summary>
        /// Picks the sort column from the clicked header button: clicking the column that is
        /// already sorted flips the direction, and any other column starts ascending. For example,
        /// Count ascending becomes Count descending on a click on Count, and a click on Score then
        /// gives Score ascending. A sender that matches no header falls back to Score ascending.
        /// </summary>
        private void headerButton_Click(object sender, EventArgs e)
        {
            Button header = sender as Button;
            TEXCandidateRow.HeaderColumn sortColumn = Document.TEXSessionInfo.SortColumn;
            bool ascending = Document.TEXSessionInfo.SortAscending;

            TEXCandidateRow.HeaderColumn newSortColumn = TEXCandidateRow.HeaderColumn.Score;
            bool newAscending = true;
            if (header == this.headerCount)
            {
                newSortColumn = TEXCandidateRow.HeaderColumn.Count;

                if (sortColumn == TEXCandidateRow.HeaderColumn.Count)
                {
                    newAscending = !ascending;
                }
            }
            else if (header == this.headerScore)
            {
                newSortColumn = TEXCandidateRow.HeaderColumn.Score;

                if (sortColumn == TEXCandidateRow.HeaderColumn.Score)
                {
                    newAscending = !ascending;
                }
            }
            else if (header == this.headerLength)
            {
                newSortColumn = TEXCandidateRow.HeaderColumn.Length;

                if (sortColumn == TEXCandidateRow.HeaderColumn.Length)
                {
                    newAscending = !ascending;
                }
            }
            else if (header == this.headerHides)
            {
                newSortColumn = TEXCandidateRow.HeaderColumn.Hides;

                if (sortColumn == TEXCandidateRow.HeaderColumn.Hides)
                {
                    newAscending = !ascending;
                }
            }
            else if (header == this.headerSource)
            {
                newSortColumn = TEXCandidateRow.HeaderColumn.Source;

                if (sortColumn == TEXCandidateRow.HeaderColumn.Source)
                {
                    newAscending = !ascending;
                }
            }
            else if (header == this.headerSourceExample)
            {
                newSortColumn = TEXCandidateRow.HeaderColumn.SourceExample;

                if (sortColumn == TEXCandidateRow.HeaderColumn.SourceExample)
                {
                    newAscending = !ascending;
                }
            }
            else if (header == this.headerTarget)
            {
                newSortColumn = TEXCandidateRow.HeaderColumn.Target;

                if (sortColumn == TEXCandidateRow.HeaderColumn.Target)
                {
                    newAscending = !ascending;
                }
            }
            else if (header == this.headerTargetExample)
            {
                newSortColumn = TEXCandidateRow.HeaderColumn.TargetExample;

                if (sortColumn == TEXCandidateRow.HeaderColumn.TargetExample)
                {
                    newAscending = !ascending;
                }
            }

            // The header display is updated first, then the new column and direction are stored in
            // the session info before onResort runs.
            SetHeaderSortInfo(header, newAscending);

            Document.TEXSessionInfo.SortColumn = newSortColumn;
            Document.TEXSessionInfo.SortAscending = newAscending;
            onResort();
        }
        #endregion
        #region overwrite mode

        /// <summary>
        /// Toggles only while an edit box has focus, and returns false otherwise so the command
        /// counts as not handled.
        /// </summary>
        private bool onToggleInsert()
        {
            if (FocusedActiveEditBox == null)
                return false;
            this.OverwriteMode = !this.OverwriteMode;

            return true;
        }

        /// <summary>
        /// Stores the flag, refreshes the status bar fields and pushes the mode to the current
        /// active edit box, if there is one.
        /// </summary>
        private void doSetOverwriteMode(bool mode)
        {
            this.overwriteMode = mode;
            this.updateStatusBarEditorFields();

            if (this.ActiveEditBox != null)
            {
                this.ActiveEditBox.Overwrite = mode;
            }
        }

        /// <summary>
        /// The setter goes through doSetOverwriteMode so the status bar and the active edit box
        /// stay in step with the field.
        /// </summary>
        public bool OverwriteMode
        {
            get
            {
                return this.overwriteMode;
            }
            set
            {
                this.doSetOverwriteMode(value);
            }
        }

        private void onStatusStripItemInsOvrClick(object sender, EventArgs e)
        {
            // Toggles from the status strip without the focus check that onToggleInsert applies.
            this.OverwriteMode = !this.OverwriteMode;
        }

        #endregion

        // RentaZo.Controls.ISegmentPairSource implementation
        public IEditBox ActiveEditBox 
        { 
            get
            {
                // Null when there is no grid or no active row, and the same guard is used by the
                // four Eb properties below.
                if (grid == null || grid.ActiveRow == null)
                    return null;

                return grid.ActiveRow.ActiveEB; 
            }
        }

        /// <summary>
        /// Prefers the occurrence control's focused edit box. Otherwise it returns the active row's
        /// active edit box only while that box holds the keyboard focus, and null in every other
        /// case.
        /// </summary>
        public IEditBox FocusedActiveEditBox 
        { 
            get
            {
                if (occurrenceControl.FocusedActiveEditBox != null)
                {
                    return occurrenceControl.FocusedActiveEditBox;
                }
                else
                {
                    if (grid != null && grid.ActiveRow != null)
                    {
                        IEditBox ebox = grid.ActiveRow.ActiveEB;
                        // The edit box is cast to Control to read Focused, so the active edit box
                        // is expected to be a Control.
                        if (((Control)ebox).Focused)
                            return ebox;
                    }
                    return null;
                }
            }
        }

        public ReadOnlyCollection<TagDefinitionElement> SupportedInlineTags
        { 
            // Reports no list of supported inline tags.
            get { return null; } 
        }

        // RentaZo.Controls.ISegmentPairSourceControlEx implementation

        public IEditBox EbSource 
        {
            get
            {
                if (grid == null || grid.ActiveRow == null)
                    return null;

                return grid.ActiveRow.SourceCell; 
            }
        }

        public IEditBox EbSourceExample 
        {
            get
            {
                if (grid == null || grid.ActiveRow == null)
                    return null;

                return grid.ActiveRow.SourceExampleCell; 
            }
        }

        public IEditBox EbTarget 
        {
            get
            {
                if (grid == null || grid.ActiveRow == null)
                    return null;

                return grid.ActiveRow.TargetCell; 
            }
        }

        public IEditBox EbTargetExample 
        {
            get
            {
                if (grid == null || grid.ActiveRow == null)
                    return null;

                return grid.ActiveRow.TargetExampleCell; 
            }
        }

        /// <summary>
        /// Write-only: when an active row exists it switches the grid column, focuses the matching
        /// item and refreshes the format menu, and it does nothing without an active row.
        /// </summary>
        public SourceOrTargetOrExamples ActiveColumn
        { 
            set 
            {
                if (grid != null && grid.ActiveRow != null)
                {
                    grid.ActiveColumn = value;
                    grid.ActiveRow.FocusItem();
                    this.UpdateFormatMenuStates();
                }
            }
        }

        // alias to meet the old interface SP-Control also has
        SourceOrTarget RentaZo.Controls.ISegmentPairSourceControlEx.ActiveColumn 
        { 
            // The explicit interface setter converts the two-valued SourceOrTarget into
            // SourceOrTargetOrExamples and then follows the same steps as the public setter.
            set
            {
                if (grid != null && grid.ActiveRow != null)
                {
                    grid.ActiveColumn = SourceOrTargetConverter.Convert(value);
                    grid.ActiveRow.FocusItem();
                    this.UpdateFormatMenuStates();
                }
            }
        }

        /// <summary>
        /// Basic formatting and super/subscript are reported as unsupported, while XML commands are
        /// reported as supported.
        /// </summary>
        public override bool SupportsBasicFormatting
        {
            get { return false; }
        }

        public override bool SupportsXmlCommands
        {
            get { return true; }
        }

        public override bool SupportsSuperSubScript
        {
            get { return false; }
        }
        
        #region IUndoable Members

        /// <summary>
        /// Raised after every change to the undo or redo list: add, merge, undo, redo or clear.
        /// </summary>
        public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;
        
        public int UndoListLength
        {
            get { return rowUndoList.Count; }
        }

        public IUndoRedoItem GetUndoListItem(int ix)
        {
            return rowUndoList[ix];
        }

        /// <summary>
        /// Takes the newest undo item, lets the active edit box undo its edit-box-level list and
        /// moves the item to the redo list. It requires a non-empty undo list and an item that is a
        /// RowEditUndoRedoItem. The item is moved even when no edit box is active.
        /// </summary>
        public void UndoLast()
        {
            IRowUndoRedoItem item = rowUndoList[rowUndoList.Count - 1];
            this.ActiveEditBox?.Undo((((RowEditUndoRedoItem)item)).EbUndoRedoList);                

            rowUndoList.RemoveAt(rowUndoList.Count - 1);
            rowRedoList.Add(item);

            UndoRedoListChanged?.Invoke();
        }

        public int RedoListLength
        {
            get { return rowRedoList.Count; }
        }

        public IUndoRedoItem GetRedoListItem(int ix)
        {
            return rowRedoList[ix];
        }

        /// <summary>
        /// Mirrors UndoLast: the newest redo item is replayed on the active edit box and moved back
        /// onto the undo list.
        /// </summary>
        public void RedoLast()
        {
            IRowUndoRedoItem item = rowRedoList[rowRedoList.Count - 1];
            this.ActiveEditBox?.Redo((((RowEditUndoRedoItem)item)).EbUndoRedoList);

            rowRedoList.RemoveAt(rowRedoList.Count - 1);
            rowUndoList.Add(item);

            UndoRedoListChanged?.Invoke();
        }

        /// <summary>
        /// Requests to freeze undo UI updates are ignored.
        /// </summary>
        public void SetUndoUIFreeze(bool freezUpdate)
        {
            // do nothing
        }

        /// <summary>
        /// Any new item empties the redo list. If CanMergeWithPrevious accepts the newest undo
        /// item, the new item is merged into it, so one undo reverts both; otherwise it is
        /// appended. A null item returns early without clearing the redo list or raising the event.
        /// </summary>
        private void onUndoRedoChanged(Control sender, IUndoRedoItem urItem)
        {
            if (urItem == null)
                return;

            rowRedoList.Clear();

            if (UndoListLength > 0)
            {
                IRowUndoRedoItem lastItem = GetUndoListItem(UndoListLength - 1) as IRowUndoRedoItem;
                if (lastItem != null && (((IRowUndoRedoItem)urItem)).CanMergeWithPrevious(lastItem))
                {
                    lastItem.MergeIntoMe(urItem as IRowUndoRedoItem);
                }
                else
                {
                    rowUndoList.Add(urItem as IRowUndoRedoItem);
                }
            }
            else
            {
                rowUndoList.Add(urItem as IRowUndoRedoItem);
            }

            if (UndoRedoListChanged != null)
                UndoRedoListChanged();
        }

        private void doClearUndoRedo()
        {
            // Both lists are emptied together, and listeners are told once.
            rowUndoList.Clear();
            rowRedoList.Clear();

            if (UndoRedoListChanged != null)
                UndoRedoListChanged();
        }

        #endregion

        /// <summary>
        /// Creates the two WinForms timers with rowFlushDelay and resultUpdateDelay, but does not
        /// start them; markRowToFlush and markUpdateResults start them later.
        /// </summary>
        private void setupTimers()
        {
            rowFlusherTimer = new Timer();
            rowFlusherTimer.Interval = rowFlushDelay;
            rowFlusherTimer.Tick += new EventHandler(rowFlusherTimer_Tick);

            resultUpdaterTimer = new Timer();
            resultUpdaterTimer.Interval = resultUpdateDelay;
            resultUpdaterTimer.Tick += new EventHandler(resultUpdaterTimer_Tick);
        }

        private void disposeTimers()
        {
            rowFlusherTimer.Stop();
            resultUpdaterTimer.Stop();

            // Removing a newly created EventHandler works because delegate equality compares
            // target and method, so the handlers attached in setupTimers are detached.
            rowFlusherTimer.Tick -= new EventHandler(rowFlusherTimer_Tick);
            resultUpdaterTimer.Tick -= new EventHandler(resultUpdaterTimer_Tick);

            rowFlusherTimer.Dispose();
            resultUpdaterTimer.Dispose();
        }

        /// <summary>
        /// Restarting the timer on each call delays the flush until no row has been marked for
        /// rowFlushDelay. For example, leaving row 3 and then row 5 in quick succession gives one
        /// flush of both. The same row number can be added more than once.
        /// </summary>
        private void markRowToFlush(int oldRowNum)
        {
            rowFlusherTimer.Stop();
            rowNumsToFlush.Add(oldRowNum);
            rowFlusherTimer.Start();
        }

        /// <summary>
        /// Each call pushes the update back by a full resultUpdateDelay, so a burst of calls leads
        /// to one refresh.
        /// </summary>
        private void markUpdateResults()
        {
            resultUpdaterTimer.Stop();
            resultUpdaterTimer.Start();
        }

        #region event handlers

        private void rowFlusherTimer_Tick(object sender, EventArgs e)
        {
            // A WinForms timer repeats, so it is stopped first to make one tick serve each burst
            // of marks.
            rowFlusherTimer.Stop();
            flushRows();
        }

        private void resultUpdaterTimer_Tick(object sender, EventArgs e)
        {
            resultUpdaterTimer.Stop();
            updateResults();
        }

        /// <summary>
        /// Writes back the dirty rows to the document.
        /// </summary>
        private void flushRows()
        {
            // With nothing queued, there is no save and no view update.
            if (rowNumsToFlush.Count == 0) {return;}

            bool flushed = false;

            foreach(int rowNum in rowNumsToFlush)
            {
                // even when refiltering/resorting get cut, the flush won't work because of how
                // the old/new row numbers are checked.
                if ( (this.grid.RowCount > rowNum) && this.grid.FlushRow(rowNum))
                {
                    flushed = true;
                }
                // Flushing can dispose this control; returning here leaves the queued row numbers
                // as they are.
                if (this.IsDisposed ){return;}
            }
            // The queue is cleared only after every queued row has been tried.
            rowNumsToFlush.Clear();

            // The binder saves only when at least one row was actually written.
            if (flushed)
            {
                this.dataBinder.ForceSaveData();
            }

            // The view is refreshed only when the grid reports no dirty row.
            if (!this.grid.HasDirtyRow)
            {
                this.dataBinder.UpdateView();
            }
        }

        /// <summary>
        /// Updates the Results from the term search. 
        /// </summary>
        private void updateResults()
        {
            // Term base hits go to the results panel and manual items to the occurrence control,
            // and focus is then put back on the active grid row.
            tbResultsControl.UpdateResultsControl(Document, RegularTBHits);
            occurrenceControl.UpdateResultsControl(Document, ManualItems);

            grid.FocusActiveRow();
        }

        #endregion

    }
}
