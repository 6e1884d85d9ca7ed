using System;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.Import;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
	/// <summary>
	/// The part of the direct-edit control no partial holds, written from its partials (they use these members and call these
	/// handlers): the constructor, the command table (each command to the partials' on* handler), the wiring of the grid's and
	/// the filter bar's events, the status bar items and the small helpers the partials call.
	/// </summary>
	public partial class TMDirectEditControlEx
	{
		public TMDirectEditControlEx()
		{
			InitializeComponent();
			tmCustomPropertyValuesControl = new TMCustomPropertyValuesControlNew { Dock = DockStyle.Fill };
			pnlCustomFields.Controls.Add(tmCustomPropertyValuesControl);
			statusBarLabelTMData = new ToolStripStatusLabel { Name = "statusBarLabelTMData" };
			statusBarLabelForDuplicates = new ToolStripStatusLabel { Name = "statusBarLabelForDuplicates", Visible = false };

			InitCommandTable();

			tmEditGrid.UndoRedoEvent += tmEditGrid_undoRedoEvent;
			tmEditGrid.CommitNumberChanged += onCommitNumberChanged;
			tmEditGrid.RowEnter += oldRowNum => onActiveRowChanged();
			tmEditGrid.MultipleSelectionChanged += onMultipleSelectionChanged;
			tmEditGrid.RowDeleteClicked += (sender, rowIx) => { tmEditGrid.ActiveRowNum = rowIx; onDelete(); };
			tmEditGrid.RowRemoveTagsClicked += (sender, rowIx) => { tmEditGrid.ActiveRowNum = rowIx; onRemoveTags(); };
			tmEditGrid.RowFlagClicked += (rowIx, newFlag) => { tmEditGrid.ActiveRowNum = rowIx; onFlag(); };
			tmEditGrid.RowStatusDropDownClicked += onRowStatusDropDownClicked;
			tmEditorFilterSortingControl1.SearchStarted += tmEditorFilterSortingControl1_SearchStart;
		}

		protected override void InitCommandTable()
		{
			addCommandBindingWithHandler("TMNew", onNew, false);
			addCommandBindingWithHandler("TMDelete", onDelete, false);
			addCommandBindingWithHandler("TMCommit", onCommit, false);
			addCommandBindingWithHandler("TMProperties", () => { onSettings(); return true; }, false);
			addCommandBindingWithHandler("TMRemoveDuplicates", onDuplicates, false);
			addCommandBindingWithHandler(AppCommands.TMBackToNormalMode, onBackToEditMode, false);
			addCommandBindingWithHandler(AppCommands.RemoveAllTags, onRemoveTags, false);
			addCommandBindingWithHandler(AppCommands.TMRemoveTags, onRemoveTags, false);
			addCommandBindingWithHandler(AppCommands.TMRemoveAllTags, onRemoveTags, false);
			addCommandBindingWithHandler(AppCommands.TMRemoveInlineTags, onRemoveInlineTags, false);
			addCommandBindingWithHandler(AppCommands.TMRemoveFormatTags, onRemoveFormatTags, false);
			addCommandBindingWithHandler(AppCommands.TMRemoveSelectedTags, onRemoveSelectedTags, false);
			addCommandBindingWithHandler(AppCommands.TMReplaceMeta, onReplaceMeta, false);
			addCommandBindingWithHandler(AppCommands.TMFlag, onFlag, false);
			addCommandBindingWithHandler(AppCommands.TMFlagAll, onFlagAll, false);
			addCommandBindingWithHandler(AppCommands.TMClearFlags, onClearFlags, false);
			addCommandBindingWithHandler(AppCommands.TMJumpToNextFlag, onJumpToNextFlagged, false);
			addCommandBindingWithHandler(AppCommands.TMFilter, onFilterSort, false);
			addCommandBindingWithHandler(AppCommands.TMFilterInSourceOrTarget, onFilterInSourceOrTarget, false);
			addCommandBindingWithHandler(AppCommands.TMMergeCurrent, onMergeCurrent, false);
			addCommandBindingWithHandler(AppCommands.TMMergeSelection, onMergeSelection, false);
			addCommandBindingWithHandler(AppCommands.TMMarkMaster, onMarkAsMaster, false);
			addCommandBindingWithHandler(AppCommands.TMMarkMerge, onMarkForMerge, false);
			addCommandBindingWithHandler(AppCommands.TMMarkDelete, onMarkForDeletion, false);
			addCommandBindingWithHandler(AppCommands.TMMarkSkip, onMarkToSkip, false);
		}

		/// <summary>The details panel shows the metadata of the entry in the new active row.</summary>
		private void onActiveRowChanged()
		{
			if (tmEditGrid.ActiveRow != null && tmEditGrid.ActiveRow.Data != null && tmEditGrid.SelM.Count < 2)
				updateMetaControls(tmEditGrid.ActiveRow.Data);
			UpdateStatusBars();
		}

		/// <summary>A selection of several rows shows what the entries share (newEntry); without one the active row's entry.</summary>
		private void onMultipleSelectionChanged(EditedTMEntry newEntry)
		{
			if (newEntry != null)
			{
				enableCommandsMultipleSelection();
				displayMetaForMultipleSelection(newEntry);
			}
			else
			{
				disableCommandsMultipleSelection();
				onActiveRowChanged();
			}
		}

		/// <summary>The status chosen on a row's merge status button in the duplicate view.</summary>
		private void onRowStatusDropDownClicked(int rowIx, EditedTMEntry.MergeStatuses newStatus)
		{
			switch (newStatus)
			{
				case EditedTMEntry.MergeStatuses.Master:
					markAsMaster(rowIx);
					break;
				case EditedTMEntry.MergeStatuses.Merge:
					markForMerge(rowIx);
					break;
				case EditedTMEntry.MergeStatuses.Delete:
					markForDeletion(rowIx);
					break;
				case EditedTMEntry.MergeStatuses.Skip:
					markToSkip(rowIx);
					break;
			}
		}

		/// <summary>Filters the memory by the words typed in the filter bar's source or target box.</summary>
		private void tmEditorFilterSortingControl1_SearchStart(bool source)
		{
			if (source)
				Document.QueryFilter.SourceWords = split(tmEditorFilterSortingControl1.SourceExpression);
			else
				Document.QueryFilter.TargetWords = split(tmEditorFilterSortingControl1.TargetExpression);
			filterData();
		}

		private void jumpToLastEdited_Click(object sender, EventArgs e)
		{
			jumpToLastEdited();
		}

		/// <summary>Enables Commit after the number of changes to commit changed (isEdit: the change was an edit).</summary>
		private void onCommitNumberChanged(bool isEdit)
		{
			updateCommitButton(tmEditGrid.CountCommitNumber());
			updateNumberStatusBar();
		}

		/// <summary>
		/// Past the grid's commit limit the changes are committed before the user goes on (showMessageBox: ask first);
		/// isEdit tells whether an edit brought the count over the limit.
		/// </summary>
		private void onCommitLimitReached(bool showMessageBox, bool isEdit)
		{
			onCommit(showMessageBox, UserOperation.Other);
		}

		/// <summary>The status bar shows the number of entries the query shows.</summary>
		private void updateNumberStatusBar()
		{
			statusBarLabelTMData.Text = dataBinder == null ? string.Empty : dataBinder.RowCount.ToString();
		}

		/// <summary>In the duplicate view the status bar shows the active entry's merge status.</summary>
		private void updateDuplicateStatusBar()
		{
			bool show = tmEditGrid.DuplicateMode && tmEditGrid.ActiveRowNum != -1;
			if (show)
				statusBarLabelForDuplicates.Text = tmEditGrid.GetRowMergeStatus(tmEditGrid.ActiveRowNum).ToString();
			StatusbarHelper.UpdateStatusStripItemVisible(statusBarLabelForDuplicates, show);
		}

		/// <summary>Shows the document the entry came from (the label trims the path; its tooltip holds all of it).</summary>
		private void SetDocumentName(string document)
		{
			lblDocumentV.Text = document ?? string.Empty;
			toolTip.SetToolTip(lblDocumentV, document);
		}
	}
}
