using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	/// <summary>
	/// Members of TBDirectEditControl that its other slices and its designer call but that are in no
	/// slice of the first commit (mostly the duplicate-review mode), written from their callers.
	/// </summary>
	public partial class TBDirectEditControl
	{
		#region Command states and status bar

		/// <summary>
		/// Refreshes the enabled/hidden state of the commands (handleUpdateCommandUI).
		/// </summary>
		private void setCommandStates()
		{
			UpdateCommandUI();
		}

		/// <summary>
		/// The status label is shown only in duplicate mode; it tells what the current entry's mark means.
		/// </summary>
		private void updateStatusbar()
		{
			if (statusLabelForDuplicateMode == null) return;
			bool duplicateMode = TBEditMode == TBEditControlMode.DuplicateMode && duplicatedEntryList != null;
			statusLabelForDuplicateMode.Visible = duplicateMode;
			if (!duplicateMode) return;
			int pos = selectedPositionManager.SelectedRowCount > 0 ? selectedPositionManager.GetSelectedPosition(0) : -1;
			statusLabelForDuplicateMode.Text = (pos >= 0 && pos < duplicatedEntryList.Count)
				? RentaZoResourceManager.Instance.GetString("TBDirectEdit." + duplicatedEntryList[pos].Action + "MarkedEntryHelp")
				: "";
		}

		/// <summary>
		/// The duplicate command panel stands right of the entry editor; it is shown only if it fits.
		/// </summary>
		private bool isWindowSizeEnoughForCommandPanel()
		{
			return editTBEntryControl.Right + 2 + duplicateCommandPanel.Width <= ClientSize.Width;
		}

		private void TBDirectEditControl_Resize(object sender, EventArgs e)
		{
			// The history pane and the scroll bar are not anchored (see OnLoad): they are laid out again.
			fixHistory(true);
			duplicateCommandPanel.Visible = TBEditMode == TBEditControlMode.DuplicateMode && isWindowSizeEnoughForCommandPanel() &&
				UserApplicationData.Instance.RibbonShowLinks;
		}

		#endregion

		#region Grid events

		/// <summary>
		/// In duplicate mode a line under the last row of each group separates the groups.
		/// </summary>
		private void dataGridViewEx1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (TBEditMode != TBEditControlMode.DuplicateMode || e.RowIndex < 0 || e.RowIndex >= dataGridViewEx1.Rows.Count) return;
			TBDataGridViewRow row = dataGridViewEx1.Rows[e.RowIndex] as TBDataGridViewRow;
			if (row == null || !row.GroupSeparator) return;
			e.Paint(e.CellBounds, DataGridViewPaintParts.All);
			using (Pen pen = new Pen(Color.DimGray, 2))
			{
				e.Graphics.DrawLine(pen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right, e.CellBounds.Bottom - 1);
			}
			e.Handled = true;
		}

		/// <summary>
		/// The text boxes of the two language columns follow the reading direction of their language.
		/// </summary>
		private void dataGridViewEx1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			TextBox textBox = e.Control as TextBox;
			if (textBox == null || dataGridViewEx1.CurrentCell == null) return;
			int column = dataGridViewEx1.CurrentCell.ColumnIndex;
			bool rtl = (column == lang1DataGridViewTextBoxColumn.Index && isLang1RTL) ||
			           (column == lang2DataGridViewTextBoxColumn.Index && isLang2RTL);
			textBox.RightToLeft = rtl ? RightToLeft.Yes : RightToLeft.No;
		}

		/// <summary>
		/// In duplicate mode the status bar tells what the mark of the row under the mouse means.
		/// </summary>
		private void DataGridViewEx1_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (TBEditMode != TBEditControlMode.DuplicateMode || duplicatedEntryList == null || statusLabelForDuplicateMode == null) return;
			if (e.RowIndex < 0 || e.RowIndex >= dataGridViewEx1.Rows.Count) return;
			object id = dataGridViewEx1.Rows[e.RowIndex].Cells[1].Value;
			int entryId;
			if (id == null || !int.TryParse(id.ToString(), out entryId)) return;
			DuplicatedTBEntryWrapper wrapper = duplicatedEntryList.FirstOrDefault(w => w.EntryID == entryId);
			if (wrapper != null)
				statusLabelForDuplicateMode.Text = RentaZoResourceManager.Instance.GetString("TBDirectEdit." + wrapper.Action + "MarkedEntryHelp");
		}

		#endregion

		#region Duplicate mode

		/// <summary>
		/// Shows the duplicate list found by filterForDuplicates, from its first row.
		/// </summary>
		private void goToDuplicateMode()
		{
			TBEditMode = TBEditControlMode.DuplicateMode;
			selectedPositionManager.ClearSelectedPositions();
			vScrollBarValue = -1;
			firstDisplayedEntryId = -1;
			setCommandStates();
			updateStatusbar();
		}

		/// <summary>
		/// Leaves duplicate mode (marks not committed are dropped) and shows the termbase again.
		/// </summary>
		private bool onBackToNormalMode()
		{
			if (TBEditMode == TBEditControlMode.NormalMode) return true;
			TBEditMode = TBEditControlMode.NormalMode;
			duplicatedEntryList = null;
			entryGroupDict = null;
			prevCurEntry = null;
			curEntry = null;
			selectedPositionManager.ClearSelectedPositions();
			vScrollBarValue = -1;
			firstDisplayedEntryId = -1;
			setCommandStates();
			update(true);
			if (editedEntryCount > 0)
			{
				selectRow(0);
				selectedPositionManager.AddSelectedPosition(0);
				SetSelectedRowsInGrid();
			}
			updateStatusbar();
			return true;
		}

		/// <summary>
		/// The duplicate groups of the selected rows (each once, in list order).
		/// </summary>
		private List<DuplicatedTBEntryGroup> selectedDuplicateGroups()
		{
			var groups = new List<DuplicatedTBEntryGroup>();
			if (duplicatedEntryList == null) return groups;
			foreach (int pos in selectedPositionManager.GetSelectedPositions())
			{
				if (pos < 0 || pos >= duplicatedEntryList.Count) continue;
				DuplicatedTBEntryGroup group = duplicatedEntryList[pos].Group;
				if (group != null && !groups.Contains(group)) groups.Add(group);
			}
			return groups;
		}

		/// <summary>
		/// Merges the Merge-marked entries into the master and carries out the other marks of one group.
		/// A group whose Merge entries have no master is left as it is (false).
		/// </summary>
		private bool commitGroup(DuplicatedTBEntryGroup group)
		{
			TBEntry mergedEntry = null;
			if (group.MasterEntry != null)
			{
				mergedEntry = mergeDuplicates(group, keepLastModifyingInfoHistory, keepMetadataHistory);
			}
			else if (group.EntryWrappers.Any(w => w.Action == DuplicatedTBEntryAction.Merge))
			{
				return false;
			}
			commitGroupActions(mergedEntry, group, !keepLastModifyingInfoHistory);
			// A group left with at most its master has nothing more to review.
			if (group.EntryWrappers.Count <= 1)
			{
				group.EntryWrappers.ForEach(w => duplicatedEntryList.Remove(w));
			}
			return true;
		}

		private void afterCommit()
		{
			selectedPositionManager.ClearSelectedPositions();
			prevCurEntry = null;
			curEntry = null;
			update(true);
			if (editedEntryCount > 0)
			{
				selectRow(0);
				selectedPositionManager.AddSelectedPosition(0);
				SetSelectedRowsInGrid();
			}
			setCommandStates();
			updateStatusbar();
		}

		/// <summary>
		/// "Merge with current": commits the group(s) of the selected row(s).
		/// </summary>
		private bool commitCurrent()
		{
			if (TBEditMode != TBEditControlMode.DuplicateMode || duplicatedEntryList == null) return false;
			List<DuplicatedTBEntryGroup> groups = selectedDuplicateGroups();
			if (groups.Count == 0) return false;
			updateCurrent();
			foreach (DuplicatedTBEntryGroup group in groups) commitGroup(group);
			afterCommit();
			return true;
		}

		/// <summary>
		/// "Merge all": commits every group of the duplicate list.
		/// </summary>
		private bool commitAllDuplicates()
		{
			if (TBEditMode != TBEditControlMode.DuplicateMode || duplicatedEntryList == null) return false;
			updateCurrent();
			var groups = new List<DuplicatedTBEntryGroup>();
			foreach (DuplicatedTBEntryWrapper wrapper in duplicatedEntryList)
			{
				if (wrapper.Group != null && !groups.Contains(wrapper.Group)) groups.Add(wrapper.Group);
			}
			foreach (DuplicatedTBEntryGroup group in groups) commitGroup(group);
			afterCommit();
			return true;
		}

		/// <summary>
		/// Marks the selected rows (the wrapper keeps one master per group, and Merge needs a master).
		/// </summary>
		private bool markSelectedEntriesAs(DuplicatedTBEntryAction action)
		{
			if (TBEditMode != TBEditControlMode.DuplicateMode || duplicatedEntryList == null) return false;
			bool marked = false;
			foreach (int pos in selectedPositionManager.GetSelectedPositions().ToList())
			{
				if (pos < 0 || pos >= duplicatedEntryList.Count) continue;
				duplicatedEntryList[pos].Action = action;
				marked = true;
			}
			if (marked)
			{
				update(false);
				dataGridViewEx1.Invalidate();
				updateStatusbar();
			}
			return marked;
		}

		private bool markEntryAsMaster()
		{
			return markSelectedEntriesAs(DuplicatedTBEntryAction.Master);
		}

		private bool markEntryAsMerge()
		{
			return markSelectedEntriesAs(DuplicatedTBEntryAction.Merge);
		}

		private bool markEntryAsDelete()
		{
			return markSelectedEntriesAs(DuplicatedTBEntryAction.Delete);
		}

		private bool markEntryAsSkip()
		{
			return markSelectedEntriesAs(DuplicatedTBEntryAction.Skip);
		}

		/// <summary>
		/// Joins the values of a merged metadata field with commas, empty values left out.
		/// </summary>
		private string concatenateListOfString(List<string> values)
		{
			return string.Join(",", values.Where(v => !string.IsNullOrEmpty(v)));
		}

		#endregion

		#region Duplicate command panel links

		private void lnkBackToNormalMode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			onBackToNormalMode();
		}

		private void lnkMergeCurrent_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			commitCurrent();
		}

		private void lnkMergeAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			commitAllDuplicates();
		}

		private void lnkMarkAsMaster_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			markEntryAsMaster();
		}

		private void lnkMarkForMerge_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			markEntryAsMerge();
		}

		private void lnkMarkForDeletion_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			markEntryAsDelete();
		}

		private void lnkMarkToSkip_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			markEntryAsSkip();
		}

		#endregion
	}
}
