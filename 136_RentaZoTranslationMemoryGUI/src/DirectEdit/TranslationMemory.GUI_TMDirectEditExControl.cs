/*
 * This partial class carries out the editing commands of a translation-memory grid. The commands
 * add a new entry, delete rows, commit pending changes to the store, strip tags, set or clear
 * flags, apply saved filter and sort settings and, in duplicate mode, set the merge status of rows
 * in a duplicate group and apply a merge. Most handlers return at once when no row is active. They
 * push pending grid edits with flushRow, flushNewEntries or flushAllRows, ask Document to change
 * entries by row index, and then refresh those rows through refreshDataFromWindowOnEdit,
 * refreshDataFromWindowOnEdits or refreshDataFromWindowOnDelete. Document.CommitNumber counts
 * pending changes and is checked against tmEditGrid.CommitLimit. Switching between normal and
 * duplicate mode first runs onCommit with a confirmation, so the mode change sees committed data.
 */
using DevExpress.XtraBars;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    /// <summary>
    /// Smart TM Editor document control
    /// </summary>
    public partial class TMDirectEditControlEx : AddTermEnabledControl, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IUndoable
    {
#region Grid Events

        /// <summary>
        /// Appends one empty entry at the end of the grid and focuses its source cell. The entry
        /// takes the TM's default subject, domain, client and project, the current user and role,
        /// the current UTC time and the project's custom field values. It is wrapped as an
        /// EditedTMEntry numbered Document.NewEntryNumber + 1 and marked NeedsCommit. The new row
        /// counts both as a new entry and as a pending change.
        /// </summary>
        private bool onNew()
        {
            // The dirty active row is flushed before the new row takes focus, so its edits reach
            // the document first.
            if (tmEditGrid.ActiveRowNum != -1 && tmEditGrid.ActiveRow.Dirty)
            {
                flushRow(tmEditGrid.ActiveRowNum);
            }

            TMGlobalInfo ginfo = Document.TMGLobalInfo;
            TMEntryInfo tInfo = new TMEntryInfo(ginfo.DefaultSubject, ginfo.DefaultDomain, ginfo.ClientID, ginfo.ProjectID, Document.TMDirectEditHandler.UserName, ProjectTMManager.Instance.EntryInfo.CustomFieldValues);
            TMEntry actual = new TMEntry(
                Segment.Empty
                , Segment.Empty
                , false, true
                , Document.TMDirectEditHandler.RoleToUse
                , DateTime.UtcNow
                , null
                , tInfo
                , null
                , null
                , null);

            EditedTMEntry ety = new EditedTMEntry(actual, false, Document.NewEntryNumber + 1, EditedTMEntry.MergeStatuses.None, false);
            ety.NeedsCommit = true;

            dataBinder.NumberOfNewEntries++;
            Document.CommitNumber++;

            // The new row's index is the current row count, e.g. with 10 rows it goes at index 10.
            // brandNewEntries keeps that index for the later flushNewEntries and commit steps.
            brandNewEntries.Add(tmEditGrid.RowCount);
            dataBinder[tmEditGrid.RowCount] = ety;

            // A grid with rows gets one inserted row at its end. An empty grid has nothing to
            // insert after, so its binder is cleared and set again to make the grid rebuild from
            // dataBinder.
            if (tmEditGrid.RowCount > 0)
            {
                tmEditGrid.InsertRowsAt(tmEditGrid.RowCount, 1, tmEditGrid.RowCount);
            }
            else
            {
                tmEditGrid.DataBinder = null;
                tmEditGrid.DataBinder = dataBinder;
            }

            // RowCount now includes the new row, so RowCount - 1 is the new entry. The source
            // column is made active because the new entry starts with both segments empty.
            tmEditGrid.JumpToRow(tmEditGrid.RowCount - 1);
            tmEditGrid.ActiveRow.ActiveColumn = SourceOrTarget.Source;

            base.UpdateCommandUI();
            onCommitNumberChanged(false);

            // After one new entry, newAllowed is cleared and the TMNew command is disabled, so
            // this handler cannot add a second empty row straight away.
            newAllowed = false;
            commandBindingTable["TMNew"].IsEnabled = false;

            return true;
        }

        /// <summary>
        /// Deletes the active row, or every selected row when two or more are selected, after a
        /// Yes/No warning. Answering No leaves everything unchanged.
        /// </summary>
        private bool onDelete()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }

            // With no selection the active row alone counts, so n is never below 1. The count
            // picks the singular or plural warning text and is formatted into it.
            int n = tmEditGrid.SelM.Count < 1 ? 1 : tmEditGrid.SelM.Count;
            string warning;
            if (n > 1)
            {
                warning = string.Format(
                    RentaZoResourceManager.Instance.GetString("TranslationMemory.Selection.MultipleDelete")
                    , n
                    );
            }
            else
            {
                warning = string.Format(
                    RentaZoResourceManager.Instance.GetString("TranslationMemory.Selection.OneDelete")
                    , n
                    );
            }
            string caption = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");
            DialogResult dr = MessageBox.Show(ParentForm, warning, caption, MessageBoxButtons.YesNo);

            if (dr == DialogResult.No)
            {
                return true;
            }

            // The active row is flushed before deletion so pending edits are part of the document
            // state that DeleteEntries works on.
            flushRow(tmEditGrid.ActiveRowNum);

            if (tmEditGrid.SelM.Count < 2)
            {
                deleteEntries(new int[] { tmEditGrid.ActiveRowNum });
            }
            else
            {
                deleteEntries(tmEditGrid.SelM.SelectedRowIndexes);
            }
            // The selection is cleared down to the active row so the deleted rows' indexes don't
            // stay selected.
            tmEditGrid.ClearSelection(tmEditGrid.ActiveRowNum); ;

            // A delete adds pending changes. Once CommitNumber exceeds the grid's CommitLimit,
            // onCommitLimitReached is called.
            if (Document.CommitNumber > tmEditGrid.CommitLimit)
            {
                onCommitLimitReached(true, false);
            }

            return true;
        }

        /// <summary>
        /// Deletes the given row indexes from the document and keeps the cursor at the same row
        /// position where possible. Pending new entries are flushed first, so the document holds
        /// them before it deletes by index.
        /// </summary>
        private void deleteEntries(int[] ixs)
        {
            flushNewEntries();

            // The active index is read before deletion. If rows remain after it, the cursor
            // returns to the same position, now showing the next entry. Deleting the last of 5
            // rows leaves index 4 with only 4 rows, so no jump is made.
            int activeIx = tmEditGrid.ActiveRowNum;
            Document.DeleteEntries(ixs, dataBinder.RowCount);

            refreshDataFromWindowOnDelete(activeIx);
            if (activeIx > -1 && activeIx < tmEditGrid.RowCount)
            {
                tmEditGrid.JumpToRow(activeIx);
                tmEditGrid.ActiveRow.ActiveColumn = SourceOrTarget.Target;
            }
            base.UpdateCommandUI();

            onCommitNumberChanged(false);
        }

        /// <summary>
        /// Commit command handler: commits without a confirmation dialog and then updates the
        /// status bar that shows the entry count.
        /// </summary>
        private bool onCommit()
        {
            onCommit(false, UserOperation.Other);
            updateNumberStatusBar();
            return true;
        }

        /// <summary>
        /// Shows the confirm messagebox for saving all the changes back to the durable srore.
        /// If showMessageBox is false, we don't ask the user and immediately return OK.
        /// </summary>
        /// <param name="showMessageBox">if false then we don't show a message box, just return OK</param>
        /// <param name="whatHasUserDone">Type of the operation the user is currently doing.
        /// It does matter if the type of user operation is CloseApp, ToNormalEditMode or ToDuplicates in which case the messagebox shows a variant of the general commit confirmation message.
        /// In other cases any value given is meaningless</param>
        private DialogResult confirmCommit(bool showMessageBox, UserOperation whatHasUserDone)
        {
            // Without a dialog, OK is returned. Callers treat that like Yes and go on to commit.
            if (!showMessageBox)
            {
                return DialogResult.OK;
            }
            string caption, message;
            MessageBoxButtons messageBoxButtons = MessageBoxButtons.YesNoCancel;

            // Closing the application offers only Yes or No, so the commit prompt cannot cancel a
            // close. Every other operation also offers Cancel.
            if (whatHasUserDone == UserOperation.CloseApp)
            {
                messageBoxButtons = MessageBoxButtons.YesNo;
            }
            if (whatHasUserDone == UserOperation.ChangeToNormalEdit)
            {
                caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.CommitBeforeNormal.Caption");
                message = RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.CommitBeforeNormal.Message");
            }
            else if (whatHasUserDone == UserOperation.ChangeToDuplicates)
            {
                caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.CommitBeforeDuplicates.Caption");
                message = RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.CommitBeforeDuplicates.Message");
            }
            else if (whatHasUserDone == UserOperation.CommitManual || whatHasUserDone == UserOperation.CloseApp)
            {
                caption = RentaZoResourceManager.Instance.GetString("TMDirectEdit.Caption");
                message = RentaZoResourceManager.Instance.GetString("TMDirectEdit.CommitChanges");
            }
            else
            {
                caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.DirectEdit.CommitBeforeOther.Caption");
                message = RentaZoResourceManager.Instance.GetString("TranslationMemory.DirectEdit.CommitBeforeOther.Message");
            }
            DialogResult dr = MessageBox.Show(ParentForm, message, caption, messageBoxButtons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            // When the user declines to save, all rows are flushed before No is returned.
            if (dr == DialogResult.No)
            {
                flushAllRows();
            }

            return dr;
        }

        /// <summary>
        /// Commit changes back to the durable store. 
        /// </summary>
        /// <param name="showMessageBox">Show the "are you sure you want to save changes back" message. Is true when invoked by the menu's Commit command.</param>
        /// <param name="whatTheUserHasDone">What is the context type in which onCommit is called.</param>
        private bool onCommit(bool showMessageBox, UserOperation whatTheUserHasDone)
        {
            // Without a direct-edit handler nothing can be saved. A message is shown if
            // showNoConnectionMessageBox is set, and true is returned so the caller carries on.
            if (tmDirectEditHandler == null)
            {
                if (showNoConnectionMessageBox)
                {
                    string message = RentaZoResourceManager.Instance.GetString("TMDirectEdit.NoConnection");
                    string caption = RentaZoResourceManager.Instance.GetString("TMDirectEdit.Caption");
                    MessageBox.Show(ParentForm, message, caption);
                }
                return true;
            }
            // The active row is flushed first so its unsaved edits count towards
            // Document.CommitNeeded.
            if (tmEditGrid.ActiveRowNum != -1)
            {
                flushRow(tmEditGrid.ActiveRowNum);
            }

            if (!Document.CommitNeeded)
            {
                return true;
            }

            flushAllRows();

            bool readOnly = Document.TMGLobalInfo.ReadOnly;
            // For a server TM the read-only state is fetched again from the server, because it may
            // differ from the stored global info. If that lookup returns null, the local flag is
            // used.
            if (Document.TMGLobalInfo.Type == ResourceType.ServerTM)
            {
                TMGlobalInfo gi2 = TMFunctions.GetInfo(Document.TMGLobalInfo.Url, Document.TMGLobalInfo.Guid);
                if (gi2 != null)
                {
                    readOnly = gi2.ReadOnly;
                }
            }
            // A read-only TM returns true without committing. The pending changes stay in the
            // document and the caller proceeds.
            if (readOnly)
            {
                return true;
            }

            DialogResult dr = confirmCommit(showMessageBox, whatTheUserHasDone);

            // No returns true, so the caller goes ahead without saving. Cancel returns false,
            // which callers such as onDuplicates and onBackToEditMode take as an abort.
            if (dr == DialogResult.No)
            {
                return true;
            }
            if (dr == DialogResult.Cancel)
            {
                return false;
            }

            // After CommitOperations the pending count goes back to zero. The brand-new row list
            // is cleared because those entries are now part of the committed data. The binder is
            // then rebuilt and every row refreshed.
            int activeIx = tmEditGrid.ActiveRowNum;
            Document.CommitOperations(tmEditGrid.DuplicateMode);
            Document.CommitNumber = 0;
            brandNewEntries.Clear();

            reInitDataBinder();
            refreshDataFromWindowOnEdits(null);

            // The old active index is clamped to the new row count, e.g. index 7 with 5 remaining
            // rows becomes 4. With no rows left it becomes -1.
            if (dataBinder.RowCount <= activeIx)
            {
                activeIx = dataBinder.RowCount - 1;
            }
            tmEditGrid.ActiveRowNum = activeIx;
            updateCommitButton(Document.CommitNumber);

            return true;
        }


        /// <summary>
        /// Switches into duplicate mode, first committing with a confirmation. Cancel keeps normal
        /// mode. An exception while saving is reported through the exception handler, and the
        /// switch to duplicate mode still goes ahead.
        /// </summary>
        private bool onDuplicates()
        {
            if (!tmEditGrid.DuplicateMode)
            {
                try
                {
                    flushAllRows();
                    if (!onCommit(true, UserOperation.ChangeToDuplicates))
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(TMIdentifiedException.CreateFromTM(Document.Name, "Saving back to the translation memory failed.", e), true);
                }
                duplicates();
            }

            return true;
        }

        /// <summary>
        /// Removes all tags from the active row or from the selection. For a single row whose
        /// source and target have no tags, nothing is sent to the document. A single row is
        /// refreshed on its own, a selection as a batch.
        /// </summary>
        private bool onRemoveTags()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            flushNewEntries();
            if (tmEditGrid.SelM.Count < 2)
            {
                TMEntry actEntry = tmEditGrid.ActiveRow.Data.Entry;
                if (actEntry.SourceSegment.FinalView.NumberOfTags + actEntry.TargetSegment.FinalView.NumberOfTags == 0)
                {
                    return true;
                }
                Document.RemoveTags(new int[] { tmEditGrid.ActiveRowNum }, TMOperation.TagTypesToRemove.All, null, tmEditGrid.RowCount);
                refreshDataFromWindowOnEdit(tmEditGrid.ActiveRowNum);
            }
            else
            {
                Document.RemoveTags(tmEditGrid.SelM.SelectedRowIndexes, TMOperation.TagTypesToRemove.All, null, tmEditGrid.RowCount);
                refreshDataFromWindowOnEdits(tmEditGrid.SelM.SelectedRowIndexes);
            }

            return true;
        }

        /// <summary>
        /// Removes all tags from one given row, skipping rows for which the data binder reports no
        /// tags. The guard tests the active row, not the given row.
        /// </summary>
        private void removeTagsFromRow(int row)
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return;
            }
            flushNewEntries();
            bool hasTagsMismatch;
            string[] entries = dataBinder.GetTagsFromRow(row, out hasTagsMismatch);
            if(entries.Length == 0)
            {
                return;
            }
            int[] rows = new int[] { row };
            Document.RemoveTags(rows, TMOperation.TagTypesToRemove.All, null, tmEditGrid.RowCount);
            refreshDataFromWindowOnEdits(rows);
        }

        /// <summary>
        /// Same flow as onRemoveTags, but only inline tags are removed.
        /// </summary>
        private bool onRemoveInlineTags()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            flushNewEntries();

            if (tmEditGrid.SelM.Count < 2)
            {
                TMEntry actEntry = tmEditGrid.ActiveRow.Data.Entry;
                if (actEntry.SourceSegment.FinalView.NumberOfTags + actEntry.TargetSegment.FinalView.NumberOfTags == 0)
                {
                    return true;
                }
                Document.RemoveTags(new int[] { tmEditGrid.ActiveRowNum }, TMOperation.TagTypesToRemove.Inline, null, tmEditGrid.RowCount);
                refreshDataFromWindowOnEdit(tmEditGrid.ActiveRowNum);
            }
            else
            {
                Document.RemoveTags(tmEditGrid.SelM.SelectedRowIndexes, TMOperation.TagTypesToRemove.Inline, null, tmEditGrid.RowCount);
                refreshDataFromWindowOnEdits(tmEditGrid.SelM.SelectedRowIndexes);
            }

            return true;
        }

        /// <summary>
        /// Same flow as onRemoveTags, restricted to the TagTypesToRemove.RentaZo tag type.
        /// </summary>
        private bool onRemoveFormatTags()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            flushNewEntries();

            if (tmEditGrid.SelM.Count < 2)
            {
                TMEntry actEntry = tmEditGrid.ActiveRow.Data.Entry;
                if (actEntry.SourceSegment.FinalView.NumberOfTags + actEntry.TargetSegment.FinalView.NumberOfTags == 0)
                {
                    return true;
                }
                Document.RemoveTags(new int[] { tmEditGrid.ActiveRowNum }, TMOperation.TagTypesToRemove.RentaZo, null, tmEditGrid.RowCount);
                refreshDataFromWindowOnEdit(tmEditGrid.ActiveRowNum);
            }
            else
            {
                Document.RemoveTags(tmEditGrid.SelM.SelectedRowIndexes, TMOperation.TagTypesToRemove.RentaZo, null, tmEditGrid.RowCount);
                refreshDataFromWindowOnEdits(tmEditGrid.SelM.SelectedRowIndexes);
            }

            return true;
        }

        /// <summary>
        /// Asks for a tag name at the context menu's position and removes only tags with that name
        /// from the active row or the selection.
        /// </summary>
        private bool onRemoveSelectedTags()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            flushNewEntries();

            // With exactly one selected row and no tags, the dialog is skipped. With an empty
            // selection the dialog still appears, and the tag check runs again after it.
            if (tmEditGrid.SelM.Count == 1)
            {
                if (tmEditGrid.ActiveRow.Data.Entry.SourceSegment.FinalView.NumberOfTags + tmEditGrid.ActiveRow.Data.Entry.TargetSegment.FinalView.NumberOfTags == 0)
                {
                    return true;
                }
            }

            using (SelectedTagNameForm form = new SelectedTagNameForm(ContextMenuStrip.Left, ContextMenuStrip.Top))
            {
                int temp = tmEditGrid.ActiveRowNum;

                if (form.ShowDialog() != DialogResult.OK)
                {
                    return true;
                }

                if (tmEditGrid.SelM.Count < 2)
                {
                    TMEntry actEntry = tmEditGrid.ActiveRow.Data.Entry;
                    if (actEntry.SourceSegment.FinalView.NumberOfTags + actEntry.TargetSegment.FinalView.NumberOfTags == 0)
                    {
                        return true;
                    }
                    Document.RemoveTags(new int[] { tmEditGrid.ActiveRowNum }, TMOperation.TagTypesToRemove.Individual, form.TagName, tmEditGrid.RowCount);
                    refreshDataFromWindowOnEdit(tmEditGrid.ActiveRowNum);
                    return true;
                }
                Document.RemoveTags(tmEditGrid.SelM.SelectedRowIndexes, TMOperation.TagTypesToRemove.Individual, form.TagName, tmEditGrid.RowCount);
                refreshDataFromWindowOnEdits(tmEditGrid.SelM.SelectedRowIndexes);
            }
            return true;
        }

        /// <summary>
        /// Replaces metadata on a multi-row selection only. A single row or an empty selection
        /// returns without action. The confirmation text includes the number of selected rows.
        /// </summary>
        private bool onReplaceMeta()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            flushNewEntries();

            if (tmEditGrid.SelM.Count < 2)
            {
                return true;
            }

            string txt = string.Format(
                RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.ReplaceMessage")
                , tmEditGrid.SelM.Count
                );
            string caption = lnkReplaceMeta.Text;

            if (MessageBox.Show(ParentForm, txt, caption, MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return true;
            }

            changeMeta(tmEditGrid.SelM.SelectedRowIndexes);

            if (tmEditGrid.SelM.Count > 1)
            {
                refreshDataFromWindowOnEdits(tmEditGrid.SelM.SelectedRowIndexes);
            }

            return true;
        }

        /// <summary>
        /// Flags every row in the grid. The index array covers 0 to RowCount - 1, e.g. {0, 1, 2}
        /// for three rows.
        /// </summary>
        private bool onFlagAll()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            flushNewEntries();

            int[] rows = Enumerable.Range(0, tmEditGrid.RowCount).ToArray();
            Document.SetFlags(rows, tmEditGrid.RowCount, true);
            refreshDataFromWindowOnEdits(rows);
            return true;
        }

        /// <summary>
        /// Loads the saved filter and sort settings for this TM's Guid and applies them to the
        /// document. The current source and target word filters are kept, and are null when no
        /// filter exists yet. Returns false in duplicate mode, where filtering is not applied.
        /// </summary>
        private bool onFilterSort()
        {
            if (tmEditGrid.DuplicateMode)
            {
                return false;
            }
            TMQueryFilterSettings s = TMAllQueryFilterSettings.Instance.GetSettings(Document.TMGLobalInfo.Guid);

            Document.QueryFilter = new QueryFilter(s, Document.QueryFilter?.SourceWords, Document.QueryFilter?.TargetWords);
            Document.SortDimension = s.SortDimension;
            Document.SortOrder = s.SortOrder;
            tmEditorFilterSortingControl1.SetFilterControls(Document.QueryFilter, Document.SortDimension, Document.SortOrder);

            // onSettings runs after the document and the filter controls have been updated, so it
            // sees the new filter and sort order.
            onSettings();

            return true;
        }

        private bool onClearFlags()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            flushNewEntries();

            // With one row or none selected, only the active row changes, and only that row is
            // refreshed.
            if (tmEditGrid.SelM.Count < 2)
            {
                Document.SetFlags(new int[] { tmEditGrid.ActiveRowNum }, tmEditGrid.RowCount, false);
            }
            else
            {
                Document.SetFlags(tmEditGrid.SelM.SelectedRowIndexes, tmEditGrid.RowCount, false);
            }
            refreshDataFromWindowOnEdits(tmEditGrid.SelM.Count < 2 ? new int[] { tmEditGrid.ActiveRowNum } : tmEditGrid.SelM.SelectedRowIndexes);
            return true;
        }

        /// <summary>
        /// Flags the active row, or every selected row when two or more are selected, and refreshes
        /// the same set of rows.
        /// </summary>
        private bool onFlag()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            flushNewEntries();

            if (tmEditGrid.SelM.Count < 2)
            {
                Document.SetFlags(new int[] { tmEditGrid.ActiveRowNum }, tmEditGrid.RowCount, true);
            }
            else
            { 
                Document.SetFlags(tmEditGrid.SelM.SelectedRowIndexes, tmEditGrid.RowCount, true);
            }
            refreshDataFromWindowOnEdits(tmEditGrid.SelM.Count < 2 ? new int[] { tmEditGrid.ActiveRowNum } : tmEditGrid.SelM.SelectedRowIndexes);
            return true;
        }

        /// <summary>
        /// Moves the cursor to the next flagged row after the active one, as found by the data
        /// binder, and focuses the target column.
        /// </summary>
        private bool onJumpToNextFlagged()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            flushNewEntries();

            int row = dataBinder.GetNextFlaggedRow(tmEditGrid.ActiveRowNum);
            tmEditGrid.JumpToRow(row);
            tmEditGrid.ActiveRow.ActiveColumn = SourceOrTarget.Target;

            return true;
        }

        /// <summary>
        /// Leaves duplicate mode after committing with a confirmation. Cancel stays in duplicate
        /// mode. A save exception is reported and the return to normal mode still happens, after
        /// which the back-to-normal command is disabled.
        /// </summary>
        private bool onBackToEditMode()
        {
            if (tmEditGrid.DuplicateMode)
            {
                try
                {
                    flushAllRows();
                    if (!onCommit(true, UserOperation.ChangeToNormalEdit))
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(TMIdentifiedException.CreateFromTM(Document.Name, "Saving back to the translation memory failed.", e), true);
                }

                returnToNormalEdit();
                commandBindingTable["TMBackToNormalMode"].IsEnabled = false;
            }

            return true;
        }

        /// <summary>
        /// Opens the merge dialog for the duplicate group that contains the active row. Works only
        /// in duplicate mode.
        /// </summary>
        private bool onMergeCurrent()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            if (!tmEditGrid.DuplicateMode)
            {
                return true;
            }

            List<EditedTMEntry> oneEntryGroupToMerge = getGroup(tmEditGrid.ActiveRowNum);
            int count = oneEntryGroupToMerge.Count;

            // The commit limit is checked and all rows are flushed before the dialog, so the group
            // entries reflect the current edits.
            if (Document.CommitNumber > tmEditGrid.CommitLimit)
            {
                onCommitLimitReached(true, false);
            }

            flushAllRows();

            // The project info for the dialog is built from the TM's global info and the
            // document's target language, with empty name fields.
            TMProjectInfo pInfo = TMProjectInfo.CreateNewBasedOnGlobalInfo(string.Empty, string.Empty, Document.TMGLobalInfo, Document.GetTargetLanguageCode());
            using (MergeTMEntryForm form = new MergeTMEntryForm())
            {
                // The dialog is shown only when Init succeeds. onMergedTMEntryChangeCommitted is
                // passed as the callback through which the dialog hands back the edited group.
                if (form.Init(oneEntryGroupToMerge, pInfo, onMergedTMEntryChangeCommitted, Document.TMDirectEditHandler.UserName))
                {
                    form.ShowDialog();
                }
            }
            tmEditGrid.ClearSelection(tmEditGrid.ActiveRowNum);

            return true;
        }

        /// <summary>
        /// Applies an edited merge group to the document. Each group entry at position i belongs to
        /// grid row startIx + i. Entries with status None are modified, entries with Delete or
        /// Merge are deleted, and all others are left alone.
        /// </summary>
        private void onMergedTMEntryChangeCommitted(List<EditedTMEntry> oneEntryGroupToMerge)
        {
            int gSize, startIx;
            List<int> deleteEntries = new List<int>(), modifyEntriesGPoss = new List<int>();
            List<EditedTMEntry> modifyEntries = new List<EditedTMEntry>();
            tmEditGrid.GetMergeGroup(tmEditGrid.ActiveRowNum, out startIx, out gSize);

            // The returned group must match the grid's group size for the position mapping to
            // hold, so a mismatch throws.
            if (oneEntryGroupToMerge.Count != gSize)
            {
                throw new InvalidOperationException("The 2 entry groups are different.");
            }

            for (int i = 0; i < oneEntryGroupToMerge.Count; i++)
            {
                EditedTMEntry oneEntry = oneEntryGroupToMerge[i];
                if (oneEntry.MergeStatus == EditedTMEntry.MergeStatuses.None)
                {
                    modifyEntriesGPoss.Add(i + startIx);
                    modifyEntries.Add(oneEntry);
                }
                else if (oneEntry.MergeStatus == EditedTMEntry.MergeStatuses.Delete
                    || oneEntry.MergeStatus == EditedTMEntry.MergeStatuses.Merge)
                {
                    deleteEntries.Add(i + startIx);
                    // When a deleted entry is the cluster head and not the group's last entry, the
                    // next row is made head so the group keeps one. Example: start 10, statuses
                    // [Merge (head), None, Delete] give deletions {10, 12}, a modification at 11,
                    // and row 11 as the new head.
                    if(oneEntry.DupClusterHead && i < oneEntryGroupToMerge.Count - 1)
                    {
                        changeRowMergeData(i + startIx + 1, true);
                    }
                }
            }

            bool dupUpdateDateMaster = RentaZo.Controls.Application.UserSettings.LookupSettings.Instance.TMDUplDateMasterOrCurrent == 2;
            // Modifications are applied before deletions, both using grid positions computed from
            // the group as it was. A setting value of 2 is passed to ModifyEntries as the
            // date-update choice.
            Document.ModifyEntries(modifyEntriesGPoss.ToArray(), modifyEntries.ToArray(), dupUpdateDateMaster);
            Document.DeleteEntries(deleteEntries.ToArray(), dataBinder.RowCount);

            tmEditGrid.ClearSelection(tmEditGrid.ActiveRowNum);

            onCommitNumberChanged(false);
            // The deletion refresh runs after the pending count is updated. The metadata panel is
            // refreshed only if a row is still active.
            refreshDataFromWindowOnDelete(tmEditGrid.ActiveRowNum);
            if (tmEditGrid.ActiveRowNum != -1)
            {
                updateMetaControls(tmEditGrid.ActiveRow.Data);
            }
        }

        /// <summary>
        /// Marks the active row as the master of its duplicate group. With more than one row
        /// selected, a warning is shown instead, so only one row can be chosen.
        /// </summary>
        private bool onMarkAsMaster()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            if (!tmEditGrid.DuplicateMode)
            {
                return true;
            }

            if (tmEditGrid.SelM.Count > 1)
            {
                string txt = RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.Selection.OneMaster");
                string caption = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");
                MessageBox.Show(ParentForm, txt, caption);
            }
            else
            {
                markAsMaster(tmEditGrid.ActiveRowNum);
            }

            return true;
        }

        /// <summary>
        /// Makes row ix the master of its group. In this scheme the master carries
        /// MergeStatuses.None.
        /// </summary>
        private void markAsMaster(int ix)
        {
            if (!tmEditGrid.DuplicateMode)
            {
                return;
            }
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return;
            }

            int startIx;
            List<EditedTMEntry> groupToSwitch = tmEditGrid.GetMergeGroupEntriesFromGrid(ix, out startIx);

            int nIx;
            // GetMasterEntryIx gives an offset within the group, or -1 when there is no master.
            // The old master is demoted to Delete when the TMDuplDeleteOrMerge setting is 1, and
            // to Merge otherwise. Example: a group at row 20 with its master at offset 2 changes
            // row 22.
            if ((nIx = TMDuplicateHelper.GetMasterEntryIx(groupToSwitch)) != -1)
            {
                if (RentaZo.Controls.Application.UserSettings.LookupSettings.Instance.TMDuplDeleteOrMerge == 1)
                {
                    changeRowMergeData(startIx + nIx, EditedTMEntry.MergeStatuses.Delete);
                }
                else
                {
                    changeRowMergeData(startIx + nIx, EditedTMEntry.MergeStatuses.Merge);
                }
                updateRowBgColor(nIx + startIx);
            }
            // The chosen row gets None after any old master is demoted. The active row's look is
            // then updated, which assumes ix is the active row as passed by onMarkAsMaster.
            changeRowMergeData(ix, EditedTMEntry.MergeStatuses.None);
            tmEditGrid.ActiveRow.UpdateMergeStatusAppearance();
            ((ApplicationFramework.DocumentControl)this).UpdateStatusBars();
        }

        /// <summary>
        /// Marks the active row, or each selected row, for deletion. A multi-row selection is
        /// cleared afterwards, down to the active row.
        /// </summary>
        private bool onMarkForDeletion()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            if (!tmEditGrid.DuplicateMode)
            {
                return true;
            }

            if (tmEditGrid.SelM.Count > 1)
            {
                markMultipleSelection(EditedTMEntry.MergeStatuses.Delete);
                tmEditGrid.ClearSelection(tmEditGrid.ActiveRowNum);
            }
            else
            {
                markForDeletion(tmEditGrid.ActiveRowNum);
            }

            return true;
        }

        /// <summary>
        /// Sets row ix to Delete. A row with status None, the master in this scheme, whose group
        /// has merges in range is not changed here. markMergedToSkip is called with Delete and the
        /// method returns.
        /// </summary>
        private void markForDeletion(int ix)
        {
            if (!tmEditGrid.DuplicateMode)
            {
                return;
            }
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return;
            }

            if (tmEditGrid.GetRowMergeStatus(ix) == EditedTMEntry.MergeStatuses.None)
            {
                if (groupContainsMergeInRange(ix) == true)
                {
                    markMergedToSkip(EditedTMEntry.MergeStatuses.Delete);
                    return;
                }
            }

            changeRowMergeData(ix, EditedTMEntry.MergeStatuses.Delete);
            updateRowBgColor(ix);
            ((ApplicationFramework.DocumentControl)this).UpdateStatusBars();
        }

        /// <summary>
        /// Merges the selected rows in duplicate mode. Does nothing without an active row.
        /// </summary>
        private bool onMergeSelection()
        {
            if (!tmEditGrid.DuplicateMode)
            {
                return true;
            }
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }

            mergeMultipleSelection();

            return true;
        }

        /// <summary>
        /// Marks rows for merge. In a multi-row selection each row gets Merge directly, without the
        /// master-and-merge check that markForMerge applies to a single row.
        /// </summary>
        private bool onMarkForMerge()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            if (!tmEditGrid.DuplicateMode)
            {
                return true;
            }

            if (tmEditGrid.SelM.Count > 1)
            {
                foreach (int row in tmEditGrid.SelM.SelectedRowIndexes)
                {
                    changeRowMergeData(row, EditedTMEntry.MergeStatuses.Merge);
                    updateRowBgColor(row);
                }
                tmEditGrid.ClearSelection(tmEditGrid.ActiveRowNum);
            }
            else
            {
                markForMerge(tmEditGrid.ActiveRowNum);
            }

            return true;
        }

        /// <summary>
        /// Sets row ix to Merge. A row with status None whose group has merges in range is passed
        /// to markMergedToSkip with Merge.
        /// </summary>
        private void markForMerge(int ix)
        {
            if (!tmEditGrid.DuplicateMode)
            {
                return;
            }
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return;
            }

            if (tmEditGrid.GetRowMergeStatus(ix) == EditedTMEntry.MergeStatuses.None)
            {
                if (groupContainsMergeInRange(ix) == true)
                {
                    markMergedToSkip(EditedTMEntry.MergeStatuses.Merge);
                    return;
                }
            }

            changeRowMergeData(ix, EditedTMEntry.MergeStatuses.Merge);
            updateRowBgColor(ix);
            ((ApplicationFramework.DocumentControl)this).UpdateStatusBars();
        }

        /// <summary>
        /// Marks the active row, or each selected row, to be skipped during the merge.
        /// </summary>
        private bool onMarkToSkip()
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return true;
            }
            if (!tmEditGrid.DuplicateMode)
            {
                return true;
            }

            if (tmEditGrid.SelM.Count > 1)
            {
                markMultipleSelection(EditedTMEntry.MergeStatuses.Skip);
                tmEditGrid.ClearSelection(tmEditGrid.ActiveRowNum);
            }
            else
            {
                markToSkip(tmEditGrid.ActiveRowNum);
            }

            return true;
        }

        /// <summary>
        /// Sets row ix to Skip, with the same handling of a None row as markForDeletion. This one
        /// checks only duplicate mode, not whether a row is active.
        /// </summary>
        private void markToSkip(int ix)
        {
            if (!tmEditGrid.DuplicateMode)
            {
                return;
            }
            if (tmEditGrid.GetRowMergeStatus(ix) == EditedTMEntry.MergeStatuses.None)
            {
                if (groupContainsMergeInRange(ix) == true)
                {
                    markMergedToSkip(EditedTMEntry.MergeStatuses.Skip);
                    return;
                }
            }

            changeRowMergeData(ix, EditedTMEntry.MergeStatuses.Skip);
            updateRowBgColor(ix);
            ((ApplicationFramework.DocumentControl)this).UpdateStatusBars();
        }

#endregion

        /// <summary>
        /// Returns the merge group entries for rowIndex, or null when no row is active.
        /// </summary>
        private List<EditedTMEntry> getGroup(int rowIndex)
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return null;
            }

            return tmEditGrid.GetMergeGroupEntriesFromGrid(rowIndex);
        }

        /// <summary>
        /// Writes newMaster back to the row at originalIx with status Skip, then refreshes the row
        /// that was active before the write. An index outside the grid's rows throws.
        /// </summary>
        private void updateForMerge(EditedTMEntry newMaster, int originalIx)
        {
            if (originalIx < 0 || originalIx >= tmEditGrid.RowCount)
            {
                throw new ArgumentException("This row doesn't exist.");
            }

            int tmp = tmEditGrid.ActiveRowNum;
            newMaster.MergeStatus = EditedTMEntry.MergeStatuses.Skip;
            bool dupUpdateDOM = RentaZo.Controls.Application.UserSettings.LookupSettings.Instance.TMDUplDateMasterOrCurrent == 2;
            Document.ModifyEntry(newMaster, originalIx, dupUpdateDOM);

            refreshDataFromWindowOnEdit(tmp);
        }

        /// <summary>
        /// Marks duplicate entries across the whole grid when both bounds are -1, or between fromIx
        /// and lastIx when both are given. Giving only one bound throws. With no active row nothing
        /// is marked.
        /// </summary>
        private void markEntriesForDuplicates(int fromIx = -1, int lastIx = -1)
        {
            if (tmEditGrid.ActiveRowNum == -1)
            {
                return;
            }

            if (fromIx == -1 && lastIx == -1)
            {
                tmEditGrid.MarkEntriesForDuplicates();
            }
            else
            {
                if (fromIx == -1 || lastIx == -1)
                {
                    throw new ArgumentOutOfRangeException("Either both parameters have to be -1 or none of them.");
                }
                tmEditGrid.MarkEntriesForDuplicates(fromIx, lastIx);
            }
        }
    }

}
