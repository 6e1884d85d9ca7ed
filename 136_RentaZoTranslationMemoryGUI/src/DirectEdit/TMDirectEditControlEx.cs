/*
 * Drives duplicate-mode editing of a translation memory grid: it marks rows as merge, skip, delete
 * or master, merges a continuous selection, and then sends the resulting modified and deleted
 * entries to the document. It also switches commands between duplicate and normal mode, fills the
 * metadata panel from an entry, and sets the control up when a document is attached. The merge
 * methods share the merge statuses and cluster-head flags stored in tmEditGrid.
 * mergeMultipleSelection has mergePartGroups fill the same deleted and updated lists first, then
 * calls Document.ModifyEntries and only after that Document.DeleteEntries. The command methods
 * share commandBindingTable, and each enable or disable call also flips the opposite command set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using DevExpress.XtraEditors;
using System.Windows.Forms;

using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Import;
using RentaZo.TranslationMemory.GUI.Import;

using RentaZo.CoreStructures;
using RentaZo.Common;

using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;

using RentaZo.ApplicationFramework;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Framework;
using RentaZo.Common.Utils;
using RentaZo.Languages;
using System.Text;
using Document = RentaZo.ApplicationFramework.Document;
using StatusBar = DevExpress.XtraBars.StatusBar;
using System.Linq;
using RentaZo.Utils.Gui;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    public partial class TMDirectEditControlEx : AddTermEnabledControl, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IUndoable
    {
        /// <summary>
        /// Asks for confirmation first, and Cancel leaves every row untouched. It then walks the
        /// merge group of the active row. Merge rows always become Skip. A Master row becomes
        /// Delete when intendedStatus is Delete, and Skip when it is Merge or Skip. Rows with any
        /// other status keep it. Example: a group of Master, Merge, Merge with intendedStatus
        /// Delete ends as Delete, Skip, Skip.
        /// </summary>
        private void markMergedToSkip(EditedTMEntry.MergeStatuses intendedStatus)
        {
            // Warning in certain cases
            DialogResult res = MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.NoSelectedMaster.Warning"),
                            RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption"),
                            MessageBoxButtons.OKCancel);
            if (res == DialogResult.Cancel)
            {
                return;
            }

            int cLeftBorder, cSize;
            // GetMergeGroup returns the group's first row and its row count, so the loop covers
            // rows cLeftBorder through cLeftBorder + cSize - 1.
            tmEditGrid.GetMergeGroup(tmEditGrid.ActiveRowNum, out cLeftBorder, out cSize);

			// a single row may be selected or not.
            for (int i = cLeftBorder; i < cLeftBorder + cSize; i++)
            {
                EditedTMEntry.MergeStatuses currentStatus = tmEditGrid.GetRowMergeStatus(i);

				if (currentStatus == EditedTMEntry.MergeStatuses.Merge)
                {
                    changeRowMergeData(i, EditedTMEntry.MergeStatuses.Skip);
                }
                else if (currentStatus == EditedTMEntry.MergeStatuses.Master && intendedStatus == EditedTMEntry.MergeStatuses.Merge)
                {
                    changeRowMergeData (i, EditedTMEntry.MergeStatuses.Skip);
                }
                else if (currentStatus == EditedTMEntry.MergeStatuses.Master && intendedStatus == EditedTMEntry.MergeStatuses.Delete)
                {
                    changeRowMergeData (i, EditedTMEntry.MergeStatuses.Delete);
                }
                else if (currentStatus == EditedTMEntry.MergeStatuses.Master && intendedStatus == EditedTMEntry.MergeStatuses.Skip)
                {
                    changeRowMergeData (i, EditedTMEntry.MergeStatuses.Skip);
                }
                // Repaints every row of the group, including rows whose status did not change.
                updateRowBgColor(i);
            }
        }
        /// <summary>
        /// Reports whether any row with status Merge lies in the part of the current row's merge
        /// group between from and end, both inclusive.
        /// </summary>
        private bool groupContainsMergeInRange(int currentIx, int from = -1, int end = -1)
        {
            int cLeftBorder, cSize;
            tmEditGrid.GetMergeGroup(currentIx, out cLeftBorder, out cSize);

            // -1 or an out-of-group bound is clamped to the group edge. Example: for a group of
            // rows 10 to 14, from -1 becomes 10 and end 20 becomes 14, while from 12 stays 12. If
            // from ends up past end, the loop does not run and the result is false.
            if (from == -1 || from < cLeftBorder) from = cLeftBorder;
            if (end == -1 || end >= cLeftBorder + cSize) end = cLeftBorder + cSize - 1;
            for (int i = from; i <= end; i++)
            {
                if (tmEditGrid.GetRowMergeStatus(i) == EditedTMEntry.MergeStatuses.Merge) return true;
            }
            return false;
        }
        /// <summary>
        /// Applies intendedStatus to every selected row as it stands, with no group rules. It does
        /// nothing when there is no active row or when at most one row is selected.
        /// </summary>
        private void markMultipleSelection(EditedTMEntry.MergeStatuses intendedStatus)
        {
            if (tmEditGrid.ActiveRowNum == -1) return;
            if (tmEditGrid.SelM.Count > 1)
            {
                foreach (int ix in tmEditGrid.SelM.SelectedRowIndexes)
                {
                    changeRowMergeData(ix, intendedStatus);
                    updateRowBgColor(ix);
                }
                // Drops the multiple selection once the statuses are applied, passing the active
                // row index to the grid.
                tmEditGrid.ClearSelection(tmEditGrid.ActiveRowNum);
            }
        }
        /// <summary>
        /// Merges a selected block of rows in duplicate mode. A merge group that the selection cuts
        /// at its top or bottom is merged only within the selected part. Every group that lies
        /// wholly inside the selection gets a new master. The collected changes are then written to
        /// the document.
        /// </summary>
        private void mergeMultipleSelection()
        {
            if (!tmEditGrid.DuplicateMode) return;
            // The row indexes must rise by exactly one at each step, so row positions can be
            // worked out from the first selected index.
            if (!isContinuousSelection(tmEditGrid.SelM.SelectedRowIndexes))
            {
                string msg = RentaZoResourceManager.Instance.GetString("TranslationMemory.Selection.NotContinuousSelection");
                string caption = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");
                DialogResult dialogResult = MessageBox.Show(ParentForm, msg, caption);
                return;
            }

            if (Document.CommitNumber > tmEditGrid.CommitLimit)
            {
                // Runs the commit-limit handling before merging whenever the document's commit
                // number exceeds the grid's limit.
                onCommitLimitReached(true, false);
            }

            // A selection of zero or one row falls back to merging the current group.
            if (tmEditGrid.SelM.Count < 2)
            {
                onMergeCurrent();
                return;
            }

            string msg2 = RentaZoResourceManager.Instance.GetString("TranslationMemory.Selection.MultipleMerge");
            string caption2 = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");
            DialogResult dialogResult2 = MessageBox.Show(ParentForm, msg2, caption2, MessageBoxButtons.YesNo);
            if (dialogResult2 == DialogResult.No)
                return;

            List<EditedTMEntry> group = new List<EditedTMEntry>();

			int newMasterIx;
            List<int> deleted = new List<int>();
            List<int> updatedIx = new List<int>();
            List<EditedTMEntry> updatedE = new List<EditedTMEntry>();
            // aIx, preMergeEndIx and postMergeStartIx below are positions within selIxs, not grid
            // row numbers. Because the selection is continuous, selIxs[k] equals selIxs[0] + k.
            int[] selIxs = tmEditGrid.SelM.SelectedRowIndexes;

            //Part I. Merging partial groups at the top and bottom
            int aIx;
            // Positions from preMergeEndIx through postMergeStartIx are treated as whole groups in
            // Part II. By default that is the entire selection.
            int preMergeEndIx = 0;
            int postMergeStartIx = selIxs.Length - 1;

            //Part I.
            aIx = 0;
            // We start if the first selected isn't the first merge of a group.  In other words, if a group is broken by the selection.
            if (!tmEditGrid.IsRowClusterHead(selIxs[0]))
            {
                //Get the group's end
                aIx = 0;
                // Stops at the first selected row that is a cluster head. If there is none, aIx
                // becomes selIxs.Length, so preMergeEndIx points past the selection and both later
                // parts are skipped.
                while (aIx < selIxs.Length && !tmEditGrid.IsRowClusterHead(selIxs[aIx]))
                {
                    aIx++;
                }

                // We don't have to do anything if the selection's first was the cluster head.  We could just pass the method with
                // aIx = 0!
                if (aIx != 0)
                {
                    //Merge up to the next cluster head.
                    mergePartGroups(selIxs, 0, aIx - 1, ref deleted, ref updatedIx, ref updatedE);
                }

                //aIx is the first selected that belongs to a new group, the first that is a cluster head.
                preMergeEndIx = aIx;
            }

            // Clean it up in case it got only non duplicates in the first part.
            group.Clear();

            // Second part: check the final possibly partial group.
            if (preMergeEndIx < selIxs.Length)      //We didn't come to the final selected row
            {
                // When the last selected row is the last grid row, the final group cannot extend
                // past the selection, so it is left to Part II.
                if (selIxs[selIxs.Length - 1] != tmEditGrid.RowCount - 1)       // The selected is not the last row of the grid
                {
                    // fixed 25276
                    if (!tmEditGrid.IsRowClusterHead(selIxs[selIxs.Length - 1] + 1))  //If the next row after the last selection is NOT a master, we should merge!
                    {
                        //Get the family's first (reversed) -> cluster head
                        aIx = selIxs.Length - 1;
                        while (aIx >= preMergeEndIx && !tmEditGrid.IsRowClusterHead(selIxs[aIx]))
                        {
                            aIx--;
                        }
                        // A final partial group without a selected cluster head cannot be merged,
                        // so the whole operation stops with an exception before anything is sent
                        // to the document.
                        if (!tmEditGrid.IsRowClusterHead(selIxs[aIx]))
                        {
                            throw new InvalidOperationException("Merging final partial group: the group doesn't have a clusterhead");
                        }

                        // Merge up from the cluster head
                        if (aIx != selIxs.Length - 1)
                        {
                            mergePartGroups(selIxs, aIx, selIxs.Length - 1, ref deleted, ref updatedIx, ref updatedE);
                        }
                        //aIx is the first selected that belongs to a new group, the first that is a master
                        postMergeStartIx = aIx;
                    }
                }
            }

            group.Clear();
            // Part II runs only when preMergeEndIx is strictly below postMergeStartIx. In the
            // example above both are 2, so it is skipped. Both loops below include the position
            // postMergeStartIx.
            if (preMergeEndIx < postMergeStartIx)
            {
                //Part II. Find all masters and make them headers from the non-duplicates in the selection
                //Collect masters
                // we start the group list before the first whole group.
                for (aIx = preMergeEndIx; aIx <= postMergeStartIx; aIx++)
                {
                    // For each selected cluster head, the whole group is fetched and
                    // CreateNewMasterEntry builds its new master. newMasterIx is the master's
                    // offset inside the group.
                    if (tmEditGrid.IsRowClusterHead(selIxs[aIx]))
                    {
                        //Collect group
                        group = getGroup(selIxs[aIx]);
                        //We use false here because auto-marking non-exact duplicates isn't enabled.
                        EditedTMEntry newMaster = TMDuplicateHelper.CreateNewMasterEntry(group, false, Document.TMDirectEditHandler.UserName, out newMasterIx);
                        //update the data in the grid
                        for (int gix = 0; gix < group.Count; gix++)
                        {
                            EditedTMEntry egix = group[gix];
                            // Copies each group entry's merge status back to the grid, taking
                            // entry gix to sit at row head + gix.
                            tmEditGrid.ChangeMergeData(selIxs[aIx] + gix, egix.MergeStatus);
                        }
                        updatedE.Add(newMaster);
                        // Turns the master's offset into a grid row. Example: head at row 20 with
                        // offset 2 gives row 22.
                        int ix = selIxs[aIx] + newMasterIx;
                        updatedIx.Add(ix);
                    }
                }
                //Mark the rest of the rows
                for (aIx = preMergeEndIx; aIx <= postMergeStartIx; aIx++)
                {
                    // Every Merge or Delete row in the whole-group range is queued for deletion.
                    EditedTMEntry.MergeStatuses currentStatus = tmEditGrid.GetRowMergeStatus(selIxs[aIx]);
					if (currentStatus == EditedTMEntry.MergeStatuses.Delete || currentStatus == EditedTMEntry.MergeStatuses.Merge)
                    {
                        // If a queued row is a cluster head and the next row is not a head, the
                        // head flag moves to the next row so the rest of the group still has one.
                        // The RowCount check keeps the lookahead inside the grid.
                        if (selIxs[aIx] < tmEditGrid.RowCount - 1 && tmEditGrid.IsRowClusterHead(selIxs[aIx]) && !tmEditGrid.IsRowClusterHead(selIxs[aIx] + 1))
                        {
                            changeRowMergeData(selIxs[aIx] + 1, true);
                        }
                        deleted.Add(selIxs[aIx]);
                    }
                }
            }

            // Both index lists were collected against the current row order, and modification runs
            // before any rows are deleted. The last argument is true only when the
            // TMDUplDateMasterOrCurrent setting equals 2.
            Document.ModifyEntries(updatedIx.ToArray(), updatedE.ToArray(), LookupSettings.Instance.TMDUplDateMasterOrCurrent == 2);
            Document.DeleteEntries(deleted.ToArray(), dataBinder.RowCount);

            tmEditGrid.ClearSelection(tmEditGrid.ActiveRowNum);
            onCommitNumberChanged(false);
            // Reloads the view around the active row after deletion. The metadata panel is
            // refreshed only if an active row still exists.
            refreshDataFromWindowOnDelete(tmEditGrid.ActiveRowNum);
            if (tmEditGrid.ActiveRowNum != -1)
            {
                updateMetaControls(tmEditGrid.ActiveRow.Data);
            }
        }

        /// <summary>
        /// Merges the selected part of groups cut by the selection, for positions startIx through
        /// endIx of selIxs. Merge rows are collected into one master-building list, and both Merge
        /// and Delete rows are queued for deletion. A master is chosen and its entry plus row index
        /// are appended to updatedE and updatedIx. The lists are shared with the caller, so results
        /// build up across calls.
        /// </summary>
        private void mergePartGroups(int[] selIxs, int startIx, int endIx, ref List<int> deleted, ref List<int> updatedIx, ref List<EditedTMEntry> updatedE)
        {
            // get the newmaster from the already set merge statuses.
            // precondition: a selIx selects a row which is a merge entry and no master entry was created between startIx and endIx
            int aIx = startIx;
            int grpRow = -1;
            // grpSize stays 0 until the first Merge row, so the search for an existing Master runs
            // only for that row's group.
            int grpSize = 0;

            int newMasterIx = -1;
            bool newMasterAlreadyApplied = false;
            // Remembers the last row that received a moved cluster-head flag, or -1 if none did.
            int movedClusterHeadIx = -1;


            List<EditedTMEntry> masterCreatingGroup = new List<EditedTMEntry>();
            // Holds the grid row index of the first Merge row met, used as the master row when the
            // group has no Master.
            int dbOriginalMasterIx = -1;            // a dbIndex

            // deal with selected rows and merge if selected deletable.
            while (aIx <= endIx)
            {
                EditedTMEntry.MergeStatuses currentStatus = tmEditGrid.GetRowMergeStatus(selIxs[aIx]);
                if (currentStatus == EditedTMEntry.MergeStatuses.Merge)
                {
                    if (grpSize == 0)
                    {
                        // find a new master if none in group.
                        tmEditGrid.GetMergeGroup(selIxs[aIx], out grpRow, out grpSize);
                        for (int gix = grpRow; gix < grpRow + grpSize; gix++)
                        {
                            // An existing Master in the group becomes the target row. It goes
                            // first in masterCreatingGroup and is not queued for deletion.
                            if (tmEditGrid.GetRowMergeStatus(gix) == EditedTMEntry.MergeStatuses.Master)
                            {
                                newMasterIx = gix;
                                newMasterAlreadyApplied = true;
                                masterCreatingGroup.Add(dataBinder[gix]);
                                break;
                            }
                        }
                    }

                    masterCreatingGroup.Add(dataBinder[selIxs[aIx]]);
                    if (dbOriginalMasterIx == -1)
                    {
                        dbOriginalMasterIx = selIxs[aIx];       // in case we have no new master
                    }
                    // Every Merge row, including the fallback master row, is queued here. The
                    // fallback row is taken out again later if it becomes the master.
                    deleted.Add(selIxs[aIx]);
                }
                else if (currentStatus == EditedTMEntry.MergeStatuses.Delete)
                {
                    deleted.Add(selIxs[aIx]);
                }

                // A Merge or Delete row that is a cluster head hands the head flag to the
                // following row, unless it is the last grid row.
                if ((currentStatus == EditedTMEntry.MergeStatuses.Merge || currentStatus == EditedTMEntry.MergeStatuses.Delete)
                    && selIxs[aIx] < tmEditGrid.RowCount - 1 && tmEditGrid.IsRowClusterHead(selIxs[aIx]))
                {
                    changeRowMergeData(selIxs[aIx] + 1, true);
                    movedClusterHeadIx = selIxs[aIx] + 1;
                }

                aIx++;
            }

            // When no Master existed, all collected entries are reset to MergeCandidate and passed
            // to MarkDuplicateGroupEntries. The first Merge row is then made the master row and
            // removed from the deleted list.
            if (masterCreatingGroup.Count > 0 && !newMasterAlreadyApplied)
            {
                foreach (var x in masterCreatingGroup)
                {
                    x.MergeStatus = EditedTMEntry.MergeStatuses.MergeCandidate;
                }
                TMDuplicateHelper.MarkDuplicateGroupEntries(ref masterCreatingGroup, false);
                
                newMasterIx = dbOriginalMasterIx;
                deleted.Remove(newMasterIx);
                // If a head flag was moved and the master row is still a head, the flag is set on
                // the lower of the two rows and cleared on the higher. Example: head moved to row
                // 6 with master row 5 sets row 5 as head and clears row 6.
                if (movedClusterHeadIx != -1 && tmEditGrid.IsRowClusterHead(newMasterIx))
                {
                    //putting the cluster head one down from where it is
                    changeRowMergeData(movedClusterHeadIx < newMasterIx ? movedClusterHeadIx : newMasterIx, true);
                    changeRowMergeData(movedClusterHeadIx > newMasterIx ? movedClusterHeadIx : newMasterIx, false);
                }
            }

            // create and store the master, which wasn't applied to the grid (only to the local array)
            if (masterCreatingGroup.Count > 0 && newMasterIx > -1)
            {
                updatedE.Add(TMDuplicateHelper.CreateNewMasterEntry(masterCreatingGroup, false, Document.TMDirectEditHandler.UserName));
                updatedIx.Add(newMasterIx);
            }
        }
        /// <summary>
        /// True for zero or one index. Otherwise each index must be exactly one above the previous
        /// one: [4,5,6] passes, while [4,6] and [6,5] fail.
        /// </summary>
        private bool isContinuousSelection(int[] ixs)
        {
            for (int i = 1; i < ixs.Length; i++)
                if (ixs[i] - ixs[i - 1] != 1) return false;
            return true;
        }
        /// <summary>
        /// Runs the mode-change handler only on an actual change, so setting the current mode again
        /// does nothing.
        /// </summary>
        private void changeDuplicateMode(bool newValue)
        {
            if (newValue != tmEditGrid.DuplicateMode)
            {
                tmEditGrid.DuplicateMode = newValue;
                tmEditGrid_DuplicateModeChanged(newValue);
            }
        }
        /// <summary>
        /// Entering duplicate mode shows the duplicate commands and turns off the filter panel and
        /// the TMFilter command. Leaving it restores the base command state and turns filtering
        /// back on.
        /// </summary>
        private void tmEditGrid_DuplicateModeChanged(bool newDuplMode)
        {
            if (newDuplMode)
            {
                enableDuplicateCommands();
                updateContextMenu();
                tmEditorFilterSortingControl1.Enabled = false;
                commandBindingTable[AppCommands.TMFilter].IsEnabled = false;
            }
            else
            {
                base.UpdateCommandUI();
                updateContextMenu();
                tmEditorFilterSortingControl1.Enabled = true;
                commandBindingTable[AppCommands.TMFilter].IsEnabled = true;
            }
        }
        /// <summary>
        /// Any nonzero number enables TMCommit, and zero disables it.
        /// </summary>
        private void updateCommitButton(int number)
        {
            if (number != 0)
            {
                commandBindingTable["TMCommit"].IsEnabled = true;
            }
            else
            {
                commandBindingTable["TMCommit"].IsEnabled = false;
            }
        }
        /// <summary>
        /// These overloads pass straight through to the grid. The bool-only form is the one the
        /// merge code uses to set or clear a row's cluster-head flag.
        /// </summary>
        private void changeRowMergeData(int ix, EditedTMEntry.MergeStatuses newStatus, bool dupClusterHead)
        {
            tmEditGrid.ChangeMergeData(ix, newStatus, dupClusterHead);
        }
        private void changeRowMergeData(int ix, EditedTMEntry.MergeStatuses newStatus)
        {
            tmEditGrid.ChangeMergeData(ix, newStatus);
        }
        private void changeRowMergeData(int ix, bool clusterHead)
        {
            tmEditGrid.ChangeMergeData(ix, clusterHead);
        }

        /// <summary>
        /// Repaints only in duplicate mode, and does nothing when the grid returns no row for the
        /// index.
        /// </summary>
        private void updateRowBgColor(int ix)
        {
            if (!tmEditGrid.DuplicateMode)
            {
                return;
            }
            TMEditRow row = tmEditGrid.GetRow(ix);
            if (row == null)
            {
                return;
            }
            row.UpdateMergeStatusAppearance();
        }



        /// <summary>
        /// Bounds of -1 reach markEntriesForDuplicates unchanged. The status bars are refreshed
        /// after marking.
        /// </summary>
        private void markDuplicatesInGrid(int fromIx = -1, int lastIx = -1)
        {
            if (fromIx == -1 && lastIx == -1) markEntriesForDuplicates(-1, -1);
            else markEntriesForDuplicates(fromIx, lastIx);
            UpdateStatusBars();
        }
        private void updateUIShortCuts()
        {
            if (tmEditGrid.DuplicateMode)
            {
                enableDuplicateCommands();
            }
            else
            {
                disableDuplicateCommands();
            }
            // Replace-meta is enabled only for a selection of more than one row.
            if (tmEditGrid.SelM.Count > 1)
            {
                commandBindingTable[AppCommands.TMReplaceMeta].IsEnabled = true;
            }
            else
            {
                commandBindingTable[AppCommands.TMReplaceMeta].IsEnabled = false;
            }
            // The four flag commands are enabled only for the TMDatabase1H2 engine type. A null
            // Document or TMGLobalInfo yields false through the null-conditional operators.
            bool IsEnabled = Document?.TMGLobalInfo?.TMEngineType == TMEngineType.TMDatabase1H2;
            commandBindingTable[AppCommands.TMFlag].IsEnabled = IsEnabled;
            commandBindingTable[AppCommands.TMFlagAll].IsEnabled = IsEnabled;
            commandBindingTable[AppCommands.TMClearFlags].IsEnabled = IsEnabled;
            commandBindingTable[AppCommands.TMJumpToNextFlag].IsEnabled = IsEnabled;

        }
        /// <summary>
        /// Shows and enables the duplicate commands and disables TMRemoveDuplicates. It then
        /// disables the normal-mode commands, so one call switches both sets.
        /// </summary>
        private void enableDuplicateCommands()
        {
            commandBindingTable[AppCommands.TMBackToNormalMode].IsEnabled = true;
            commandBindingTable["TMRemoveDuplicates"].IsEnabled = false;
            commandBindingTable[AppCommands.TMMarkDelete].IsEnabled = true;
            commandBindingTable[AppCommands.TMMarkMaster].IsEnabled = true;
            commandBindingTable[AppCommands.TMMarkMerge].IsEnabled = true;
            commandBindingTable[AppCommands.TMMarkSkip].IsEnabled = true;
            commandBindingTable[AppCommands.TMMergeSelection].IsEnabled = true;
            commandBindingTable[AppCommands.TMMergeCurrent].IsEnabled = true;

            commandBindingTable[AppCommands.TMBackToNormalMode].IsHidden = false;
            commandBindingTable[AppCommands.TMMarkDelete].IsHidden = false;
            commandBindingTable[AppCommands.TMMarkMaster].IsHidden = false;
            commandBindingTable[AppCommands.TMMarkMerge].IsHidden = false;
            commandBindingTable[AppCommands.TMMarkSkip].IsHidden = false;
            commandBindingTable[AppCommands.TMMergeSelection].IsHidden = false;
            commandBindingTable[AppCommands.TMMergeCurrent].IsHidden = false;

            disableNonDuplicateCommands();
        }
        /// <summary>
        /// Mirror of enableDuplicateCommands: hides and disables the duplicate commands, enables
        /// TMRemoveDuplicates, then re-enables the normal-mode commands.
        /// </summary>
        private void disableDuplicateCommands()
        {
            commandBindingTable[AppCommands.TMBackToNormalMode].IsEnabled = false;
            commandBindingTable["TMRemoveDuplicates"].IsEnabled = true;
            commandBindingTable[AppCommands.TMMarkDelete].IsEnabled = false;
            commandBindingTable[AppCommands.TMMarkMaster].IsEnabled = false;
            commandBindingTable[AppCommands.TMMarkMerge].IsEnabled = false;
            commandBindingTable[AppCommands.TMMarkSkip].IsEnabled = false;
            commandBindingTable[AppCommands.TMMergeSelection].IsEnabled = false;
            commandBindingTable[AppCommands.TMMergeCurrent].IsEnabled = false;

            commandBindingTable[AppCommands.TMBackToNormalMode].IsHidden = true;
            commandBindingTable[AppCommands.TMMarkDelete].IsHidden = true;
            commandBindingTable[AppCommands.TMMarkMaster].IsHidden = true;
            commandBindingTable[AppCommands.TMMarkMerge].IsHidden = true;
            commandBindingTable[AppCommands.TMMarkSkip].IsHidden = true;
            commandBindingTable[AppCommands.TMMergeSelection].IsHidden = true;
            commandBindingTable[AppCommands.TMMergeCurrent].IsHidden = true;

            enableNonDuplicateCommands();
        }
        /// <summary>
        /// Locks the editing commands, the tag menu items and the metadata fields.
        /// </summary>
        private void disableNonDuplicateCommands()
        {
            commandBindingTable["TMNew"].IsEnabled = false;
            commandBindingTable["TMDelete"].IsEnabled = false;
            commandBindingTable["TMProperties"].IsEnabled = false;

            m_TMDelete.Enabled = false;
            m_TMRemoveAllTags.Enabled = false;
            m_TMRemoveFormatTags.Enabled = false;
            m_TMRemoveInlineTags.Enabled = false;
            m_TMRemoveSelectedTags.Enabled = false;
            m_TMRemoveTags.Enabled = false;

            // The chained assignment sets both the command and the link to false.
            commandBindingTable[AppCommands.TMReplaceMeta].IsEnabled = lnkReplaceMeta.Enabled = false;

            lnkAddCustomField.Enabled = false;

            commandBindingTable[AppCommands.TMRemoveAllTags].IsEnabled = false;
            commandBindingTable[AppCommands.TMRemoveFormatTags].IsEnabled = false;
            commandBindingTable[AppCommands.TMRemoveInlineTags].IsEnabled = false;
            commandBindingTable[AppCommands.TMRemoveSelectedTags].IsEnabled = false;
            commandBindingTable[AppCommands.TMRemoveTags].IsEnabled = false;
            txtCid.ReadOnly = txtDom.ReadOnly = txtPid.ReadOnly = txtSub.ReadOnly = true;
            tmCustomPropertyValuesControl.Enabled = false;

            // The source and target editors are made read-only only when the grid exists and has
            // an active row.
            if (tmEditGrid != null && (tmEditGrid.ActiveRowNum != -1))
            {
                EbSource.ReadOnly = EbTarget.ReadOnly = true;
            }
        }
        private void enableNonDuplicateCommands()
        {
            // TMNew depends on both normal mode and newAllowed, while the other commands here are
            // enabled unconditionally.
            commandBindingTable["TMNew"].IsEnabled = !tmEditGrid.DuplicateMode && newAllowed;
            commandBindingTable["TMDelete"].IsEnabled = true;
            commandBindingTable["TMProperties"].IsEnabled = true;

            m_TMDelete.Enabled = true;
            m_TMRemoveAllTags.Enabled = true;
            m_TMRemoveFormatTags.Enabled = true;
            m_TMRemoveInlineTags.Enabled = true;
            m_TMRemoveSelectedTags.Enabled = true;
            m_TMRemoveTags.Enabled = true;

            commandBindingTable[AppCommands.TMReplaceMeta].IsEnabled = lnkReplaceMeta.Enabled = true;

            lnkAddCustomField.Enabled = true;

            commandBindingTable[AppCommands.TMRemoveAllTags].IsEnabled = true;
            commandBindingTable[AppCommands.TMRemoveFormatTags].IsEnabled = true;
            commandBindingTable[AppCommands.TMRemoveInlineTags].IsEnabled = true;
            commandBindingTable[AppCommands.TMRemoveSelectedTags].IsEnabled = true;
            commandBindingTable[AppCommands.TMRemoveTags].IsEnabled = true;
            txtCid.ReadOnly = txtDom.ReadOnly = txtPid.ReadOnly = txtSub.ReadOnly = false;
            tmCustomPropertyValuesControl.Enabled = true;

            if (tmEditGrid != null && (tmEditGrid.ActiveRowNum != -1))
            {
                EbSource.ReadOnly = EbTarget.ReadOnly = false;
            }
        }
        /// <summary>
        /// Both methods restore the base command state first, then override TMNew.
        /// </summary>
        private void enableCommandsMultipleSelection()
        {
            base.UpdateCommandUI();
            commandBindingTable["TMNew"].IsEnabled = !tmEditGrid.DuplicateMode && newAllowed;
        }
        private void disableCommandsMultipleSelection()
        {
            base.UpdateCommandUI();
            commandBindingTable["TMNew"].IsEnabled = false;
        }
        /// <summary>
        /// blockMetaTextChanged is raised while the text fields and custom values are written and
        /// lowered right after. The labels that follow are set outside it.
        /// </summary>
        private void updateMetaControls(EditedTMEntry data)
        {
            blockMetaTextChanged = true;
            txtSub.Text = data.Entry.Subject;
            txtDom.Text = data.Entry.Domain;
            txtPid.Text = data.Entry.ProjectID;
            txtCid.Text = data.Entry.ClientID;

            tmCustomPropertyValuesControl.Values = data.Entry.Metadata.Clone();
            tmCustomPropertyValuesControl.UpdateView();
            SetDocumentName(data.Entry.Document);
            blockMetaTextChanged = false;

            // Dates are shown in local time only when later than DateTime.MinValue. Otherwise the
            // label keeps whatever text it already had.
            if (data.Entry.Modified > DateTime.MinValue) lblModAtV.Text = data.Entry.Modified.ToLocalTime().ToString();
            lblModByV.Text = data.Entry.UserName;
            if (data.Entry.CreationDate > DateTime.MinValue) lblCreatedAtV.Text = data.Entry.CreationDate.ToLocalTime().ToString();
            lblCreatedByV.Text = data.Entry.CreatingUser;
            // The role label is looked up in TMRoleNames.RoleNames by the entry's Role value.
            lblRoleV.Text = TMRoleNames.RoleNames[data.Entry.Role];
            var yesLocale = RentaZoResourceManager.Instance.GetString("Common.Yes");
            var noLocale = RentaZoResourceManager.Instance.GetString("Common.No");
            lblCorrectedV.Text = data.Entry.IsCorrected ? yesLocale : noLocale;
            lblAlignedV.Text = data.Entry.FromAlignment ? yesLocale : noLocale;
            lblContextIDV.Text = data.Entry.ContextID;
            // A missing neighbouring segment shows as an empty label.
            lblNextSegmV.Text = data.Entry.FollowingSegment == null ? "" : data.Entry.FollowingSegment.FinalView.PlainText;
            lblPrevSegmV.Text = data.Entry.PrecedingSegment == null ? "" : data.Entry.PrecedingSegment.FinalView.PlainText;
        }
        /// <summary>
        /// Fills the metadata panel like updateMetaControls. The difference is that a date equal to
        /// DateTime.MinValue shows the "Various" resource text instead of leaving the old label.
        /// </summary>
        private void displayMetaForMultipleSelection(EditedTMEntry data)
        {
            blockMetaTextChanged = true;
            var multipleTooltip = RentaZoResourceManager.Instance.GetString("TranslationMemory.Metadata.Various");
            txtSub.Text = data.Entry.Subject;
            txtDom.Text = data.Entry.Domain;
            txtPid.Text = data.Entry.ProjectID;
            txtCid.Text = data.Entry.ClientID;

            tmCustomPropertyValuesControl.Values = data.Entry.Metadata.Clone();
            tmCustomPropertyValuesControl.UpdateView();
            SetDocumentName(data.Entry.Document);
            blockMetaTextChanged = false;

            if (data.Entry.Modified > DateTime.MinValue) lblModAtV.Text = data.Entry.Modified.ToLocalTime().ToString();
            else lblModAtV.Text = multipleTooltip;
            lblModByV.Text = data.Entry.UserName;
            if (data.Entry.CreationDate > DateTime.MinValue) lblCreatedAtV.Text = data.Entry.CreationDate.ToLocalTime().ToString();
            else lblCreatedAtV.Text = multipleTooltip;
            lblCreatedByV.Text = data.Entry.CreatingUser;
            lblCreatedByV.Text = data.Entry.CreatingUser;
            lblRoleV.Text = TMRoleNames.RoleNames[data.Entry.Role];
            lblContextIDV.Text = data.Entry.ContextID;
            lblNextSegmV.Text = data.Entry.FollowingSegment == null ? "" : data.Entry.FollowingSegment.FinalView.PlainText;
            lblPrevSegmV.Text = data.Entry.PrecedingSegment == null ? "" : data.Entry.PrecedingSegment.FinalView.PlainText;
            var yesLocale = RentaZoResourceManager.Instance.GetString("Common.Yes");
            var noLocale = RentaZoResourceManager.Instance.GetString("Common.No");
            lblCorrectedV.Text = data.Entry.IsCorrected ? yesLocale : noLocale;
            lblAlignedV.Text = data.Entry.FromAlignment ? yesLocale : noLocale;
        }
        /// <summary>
        /// Makes the four text fields read-only and disables the custom-property control;
        /// enablePropertiesControls reverses exactly these settings.
        /// </summary>
        private void disablePropertiesControls()
        {
            txtSub.ReadOnly = true;
            txtDom.ReadOnly = true;
            txtPid.ReadOnly = true;
            txtCid.ReadOnly = true;
            tmCustomPropertyValuesControl.Enabled = false;
        }
        private void enablePropertiesControls()
        {
            txtSub.ReadOnly = false;
            txtDom.ReadOnly = false;
            txtPid.ReadOnly = false;
            txtCid.ReadOnly = false;
            tmCustomPropertyValuesControl.Enabled = true;
        }

        /// <summary>
        /// An explicit cast, so a document of another type throws InvalidCastException, and a null
        /// document returns null.
        /// </summary>
        public TMDirectEditDocument Document
        {
            get
            {
                return (TMDirectEditDocument)this.document;
            }
        }

        /// <summary>
        /// Sets up the control for its document. The direct-edit handler must be present, or an
        /// ApplicationException stops setup before anything else runs.
        /// </summary>
        protected override void OnDocumentAttached()
        {
            this.tmDirectEditHandler = Document.TMDirectEditHandler;
            if (this.tmDirectEditHandler == null)
            {
                throw new ApplicationException("The direct edit handler has not been set.");
            }

			// The searcher and both grid languages are built from the same language-pair codes.
			segmentSearcher = TheSegmentSearcherFactory.MakeSegmentSearcher(Document.TMGLobalInfo.LanguagePair.Source.LangCode, Document.TMGLobalInfo.LanguagePair.Target.LangCode);
			tmEditGrid.SrcLang = new Language(Document.TMGLobalInfo.LanguagePair.Source.LangCode);
			tmEditGrid.TrgLang = new Language(Document.TMGLobalInfo.LanguagePair.Target.LangCode);
                
			// The filter panel reuses the meta scheme given to the custom-property control, so
			// both work from the same scheme.
			tmCustomPropertyValuesControl.TMScheme = TMFunctions.GetMetaScheme(Document.TMGLobalInfo);
			tmCustomPropertyValuesControl.GUIMode = TMCustomPropertyValuesControlNew.GUIModes.Confirm;

			tmEditorFilterSortingControl1.TMMetaScheme = tmCustomPropertyValuesControl.TMScheme;
			tmEditorFilterSortingControl1.SourceExpression = join(this.Document.QueryFilter.SourceWords);
			tmEditorFilterSortingControl1.TargetExpression = join(this.Document.QueryFilter.TargetWords);
			tmEditorFilterSortingControl1.SetFilterControls(this.Document.QueryFilter, this.Document.SortDimension, this.Document.SortOrder);

			// The last active row is stored per document Guid, and 0 is used when no entry exists.
			lastActiveRow = LookupSettings.Instance.TMLastActiveRows.ContainsKey(this.Document.Guid) ? LookupSettings.Instance.TMLastActiveRows[this.Document.Guid]  : 0;

			this.Document.DoSetStatusStripItems(new ToolStripItem[] { 
				this.statusBarLabelTMData, this.statusBarLabelForDuplicates
			});

            createWindow();
            ((CommandBinding)commandBindingTable[AppCommands.TMReplaceMeta]).IsEnabled = lnkReplaceMeta.Enabled = lnkReplaceMeta.Visible = false;
            // The control always starts in normal mode, and entries tracked as new are cleared.
            disableDuplicateCommands();
            brandNewEntries.Clear();
            
            // Jumps to the first row only when rows exist, and sets the target column only when an
            // active row exists.
            if(tmEditGrid.RowCount > 0)
                tmEditGrid.JumpToRow(0);
            if(tmEditGrid.ActiveRow != null)
                tmEditGrid.ActiveRow.ActiveColumn = SourceOrTarget.Target;

            tmEditGrid.ActiveColumn = SourceOrTarget.Target;
            // The jump-back overlay appears only with more than 10 rows and a stored row above 0.
            // Example: 11 rows with stored row 5 shows it, while 10 rows does not. Its panel and
            // both labels share one click handler.
            if (tmEditGrid.RowCount>10 && lastActiveRow>0)
            {
                createOverLay();
                pnlJumpToLastEdited.Click += new EventHandler(jumpToLastEdited_Click);
                lblClickHere.Click += new EventHandler(jumpToLastEdited_Click);
                lblContinue.Click += new EventHandler(jumpToLastEdited_Click);
                startGlobalTimer();
            }
            updateNumberStatusBar();
            tmEditGrid.Focus();

            
        }
    }
}
