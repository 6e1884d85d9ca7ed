/*
 * Handles the entry actions of the direct-edit termbase grid: building grid rows from entries,
 * recording edits made in the entry editor, switching the two displayed languages, and running the
 * new, delete, properties, import, export and concordance commands. Most methods clear the shared
 * editing flag while they change the grid or the editor themselves, so that the event handlers
 * this triggers return early, and then restore it. Entries are addressed by their position in the
 * direct-edit handler, and grid rows by that position minus offset. The current entry (curEntry)
 * and the previously edited one (prevCurEntry) are kept in step by entryChanged, which asks
 * whether to approve a changed entry that needs moderation before moving on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Grids;
using RentaZo.Languages;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.Export;
using RentaZo.Termbase.GUI.Import;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	using TBExporter = RentaZo.Termbase.GUI.Export.TBExporter; // 044's older RentaZo.Termbase.TBExporter is built too
	public partial class TBDirectEditControl : DocumentControl
	{
		/// <summary>
		/// Builds a detached grid row for an entry, holding the moderation marker, ID, local
		/// modification time, modifier and the terms for the two selected languages. An ID of -1 is
		/// a new entry not yet added to the handler, so it gets no marker and no ID; IDs below -1
		/// always get the marker and show a pending-deletion or deleted text instead of terms.
		/// </summary>
		private DataRow makeRow(TBEntry tbEntry)
		{
			DataRow row = dataTableEntries.NewRow();

			if (tbEntry.ID != -1)
            {
				// Other IDs are marked only when the handler reports that the entry at their
				// position needs moderation.
				if (tbEntry.ID < -1 || Document.TBDirectEditHandler.GetItemNeedsModeration(getEntryPosition(tbEntry.ID)))
				{
					row[colM] = "●";
				}
				else
				{
					row[colM] = "";
				}

				row[colID] = tbEntry.ID;
			}
			// DateTime.MinValue means no modification time, so the cell is left empty; stored
			// times are UTC and are shown in local time.
			if (tbEntry.LastModified != DateTime.MinValue)
			{
				row[colModAt] = tbEntry.LastModified.ToLocalTime();
			}

			row[colModBy] = tbEntry.Modifier;

			string pendingDeletion = RentaZoResourceManager.Instance.GetString("TBDirectEdit.EntryPendingDeletion");
			string deleted = RentaZoResourceManager.Instance.GetString("TBDirectEdit.EntryDeleted");

			// Pending deletion is checked before deleted; an ID below -1 that is in neither map
			// leaves the language cell empty.
			if (tbEntry.ID < -1)
            {
				if (pendingDeletionEntryIds.ContainsValue(tbEntry.ID))
				{
					row[colLang1] = pendingDeletion;
				}
				else if (deletedEntryIds.ContainsValue(tbEntry.ID))
				{
					row[colLang1] = deleted;
				}
			}
			else if (tbEntry.Languages.ContainsStrict(lang1))
			{
				row[colLang1] = listTerms(tbEntry.Languages[lang1].Terms, false);
			}

			if (tbEntry.ID < -1)
			{
				if (pendingDeletionEntryIds.ContainsValue(tbEntry.ID))
				{
					row[colLang2] = pendingDeletion;
				}
				else if (deletedEntryIds.ContainsValue(tbEntry.ID))
				{
					row[colLang2] = deleted;
				}
			}
			else if (tbEntry.Languages.ContainsStrict(lang2))
			{
				row[colLang2] = listTerms(tbEntry.Languages[lang2].Terms, false);
			}

			return row;
		}

		/// <summary>
		/// Joins term texts with the current culture's list separator plus a space. With
		/// separateForbidden, forbidden terms are moved into one bracketed group at the end,
		/// labelled with the localized forbidden text; for terms A and B where B is forbidden and
		/// the separator is ",", the result is "A [label: B]".
		/// </summary>
		private string listTerms(List<TBTerm> termList, bool separateForbidden)
		{
			string sep = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
			if (!separateForbidden)
				return string.Join(sep, termList.Select(t => t.WildText));

			IEnumerable<string> normalTerms
				= termList.Where(t => !t.IsForbidden).Select(t => t.WildText);
			IEnumerable<string> forbiddenTerms
				= termList.Where(t => t.IsForbidden).Select(t => t.WildText);
			string forbidden
				= RentaZoResourceManager.Instance.GetString("TBDirectEdit.TBDirectEditControl.Forbidden");
			string result = string.Join(sep, normalTerms);
			// The group is added only when there is at least one forbidden term, and the leading
			// space only when there are normal terms, so an all-forbidden list starts with "[".
			if (forbiddenTerms.Count() != 0)
			{
				if (!string.IsNullOrEmpty(result))
					result += " ";
				result += "[" + forbidden + ": " + string.Join(sep, forbiddenTerms) + "]";
			}
			return result;
		}

		/// <summary>
		/// Reloads both language pickers with the termbase's current languages and reselects the
		/// languages chosen before.
		/// </summary>
		private void initLanguageControls()
		{
			string oldLang1 = this.lang1;
			string oldLang2 = this.lang2;

			this.editing = false;

			// The flag mutes SelectedLanguageChanged during Initialize. For each reselection it
			// stays set only if the old language still exists, so an existing language is
			// reselected silently, while one that no longer exists goes through the handler, which
			// updates the language fields, columns and editor.
			this.stopLangChanging = true;
			this.languageControl1.Initialize(
				Document.TBInfo.Languages.Cast<string>().ToArray(),
				false);
			this.languageControl2.Initialize(
				Document.TBInfo.Languages.Cast<string>().ToArray(),
				false);
			this.stopLangChanging =
				Document.TBInfo.Languages.Contains(oldLang1);
			this.languageControl1.SelectedLanguage = new Language(oldLang1);
			this.stopLangChanging =
				Document.TBInfo.Languages.Contains(oldLang2);
			this.languageControl2.SelectedLanguage = new Language(oldLang2);
			this.stopLangChanging = false;

			this.editing = true;

			// The grid is refilled only if the handler actually changed a language.
			if (lang1 != oldLang1 || lang2 != oldLang2)
				update(false);
		}

		/// <summary>
		/// Clean-up work when there is a change in the entry.
		/// 
		/// Asks for confirmation if the previously edited entry needs moderation and was changed,
		/// asking whether to approve it.
		/// </summary>
		private void entryChanged()
		{
			// With no edited entries there is nothing to reconcile.
			if (editedEntryCount == 0)
				return;

			bool oldEditing = editing;
			editing = false;

			// The approval prompt is considered only for reviewable documents, and only when the
			// selection moved to another entry or the control is closing or filtering.
			if (curEntry != null && prevCurEntry != null && Document.Reviewable && (prevCurEntry.ID != curEntry.ID || closing || filtering))
			{
				int prevCurEntryPosition = getEntryPosition(prevCurEntry.ID);
				if (Document.TBDirectEditHandler.GetItemNeedsModeration(prevCurEntryPosition) && prevCurEntryChanged)
				{
					string saveChanges = RentaZoResourceManager.Instance.GetString("TBDirectEdit.WantApproveEntry");
					DialogResult dialogResult = MessageBox.Show(
						this.ParentForm, saveChanges, AppDefines.AppName,
						MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question
						);
					// Yes stamps the previous entry with the user and UTC time, approves it and
					// rewrites its grid row in place. No and Cancel are handled the same way: the
					// change is dropped, the row is rebuilt from the stored entry and the grid is
					// refreshed. Every answer allows closing.
					switch (dialogResult)
					{
						case DialogResult.Yes:
							{
								if (closing)
								{
									this.canClose = true;
								}
								prevCurEntry.Modifier = Document.TBDirectEditHandler.UserName;
								prevCurEntry.LastModified = DateTime.Now.ToUniversalTime();

								Document.TBDirectEditHandler.ApproveItem(prevCurEntryPosition, prevCurEntry);
								dataViewEntries[prevCurEntryPosition - offset].Row.ItemArray = makeRow(prevCurEntry).ItemArray;

								prevCurEntry = curEntry;
								prevCurEntryChanged = false;
								editTBEntryControl.Entry = curEntry;
								break;
							}
						case DialogResult.Cancel:
						case DialogResult.No:
							{
								if (closing)
								{
									this.canClose = true;
								}
								editTBEntryControl.EntryChanged = false;
								TBEntry entry = getEntryByPosition(prevCurEntryPosition);
								prevCurEntry = curEntry;
								prevCurEntryChanged = false;
								dataTableEntries.Rows.RemoveAt(prevCurEntryPosition - offset);
								dataTableEntries.Rows.InsertAt(makeRow(entry), prevCurEntryPosition - offset);
								this.update(false);
								break;
							}
					}
					// The selection handler is run with editing set so that it acts on the
					// reselected row, then editing is cleared again until it is restored at the
					// end.
					selectRowForCurrentEntry();
					editing = true;
					dataGridViewEx1_SelectionChanged(null, null);
					editing = false;
				}
				else
				{
					// The changed flag belongs to the entry it was set on, so it is cleared when
					// another entry becomes current; in multi-select the editor keeps what it
					// shows.
					if (prevCurEntry.ID != curEntry.ID) prevCurEntryChanged = false;
					prevCurEntry = curEntry;
					if (!this.selectedPositionManager.MultiSelect)
					{
						editTBEntryControl.Entry = curEntry;
					}
				}
			}
			else
			{
				if (curEntry != null && prevCurEntry != null && prevCurEntry.ID != curEntry.ID) prevCurEntryChanged = false;
				prevCurEntry = curEntry;
				if (!this.selectedPositionManager.MultiSelect)
				{
					editTBEntryControl.Entry = curEntry;
				}
			}

			editing = oldEditing;
		}
	
		/// <summary>
		/// Records an edit made in the entry editor. A new entry (ID -1) is stamped with the user
		/// and UTC times, added to the handler, read back as the current entry from the last
		/// position, and that position is added to the selection. An existing entry is written to
		/// the handler unless the document is reviewable and the entry still needs moderation; then
		/// the change is only flagged, so that entryChanged can ask for approval later.
		/// </summary>
		private void editTBEntryControl_TBEntryChanged(object sender, TBEntry entry)
		{
			// if we are in the middle of changing editTBEntryControl.Entry, we don't have
			// to record the change.
			if (!editing || Document.TBDirectEditHandler == null)
				return;

			bool oldEditing = editing;
			editing = false;

			if (entry.ID == -1)
			{
				entry.Created = DateTime.UtcNow;
				entry.LastModified = DateTime.UtcNow;
				entry.Creator = Document.TBDirectEditHandler.UserName;
				entry.Modifier = Document.TBDirectEditHandler.UserName;

				Document.TBDirectEditHandler.AddItem(entry);
				// One more item now exists in the handler.
				prevLastPos++;
				curEntry = getEntryByPosition(editedEntryCount - 1);
				prevCurEntry = curEntry;
				int curInd = editedEntryCount - 1;
				if (!selectedPositionManager.SelectedPositionContainsPosition(curInd))
				{
					selectedPositionManager.AddSelectedPosition(curInd);
				}
			}
			else
			{
				// if review is enabled, then the changes are only saved to the cache if the item has already been approved once
				int excelPos = getEntryPosition(entry.ID);
				if ((!Document.Reviewable) || (!Document.TBDirectEditHandler.GetItemNeedsModeration(excelPos)))
				{
					entry.LastModified = DateTime.UtcNow;
					entry.Modifier = Document.TBDirectEditHandler.UserName;

					// When the entry has image data, ReturnImages is off for the update and the
					// read-back, and the image is then reloaded from its original file path into
					// the re-read entry.
					bool returnImages = Document.TBDirectEditHandler.ReturnImages;
					string imgPath = null;

					if ((entry.Image != null) && (entry.Image.Data != null))
					{
						Document.TBDirectEditHandler.ReturnImages = false;
						imgPath = entry.Image.Data.OriginalPath;
					}

					Document.TBDirectEditHandler.UpdateItem(excelPos, entry, true);

					// In duplicate mode updateItem is also called for the changed entry.
					if (TBEditMode == TBEditControlMode.DuplicateMode)
						updateItem(entry, excelPos);

					curEntry = getEntryByPosition(excelPos);

					if (imgPath != null)
					{
						curEntry.Image.LoadResource(TBImage.FromFile(imgPath));
					}
					// ReturnImages is restored whether or not it was turned off.
					Document.TBDirectEditHandler.ReturnImages = returnImages;
				}

				else
				{
					// The change stays only in the editor's entry; the handler copy is left as it
					// was.
					editTBEntryControl.EntryChanged = true;
					prevCurEntryChanged = true;
					curEntry = editTBEntryControl.Entry;
				}
			}

			// entryChanged runs before updateCurrent, with editing still cleared.
			entryChanged();
			updateCurrent();

			editing = oldEditing;
		}

		/// <summary>
		/// Applies a language choice made by the user. A null language is stored as an empty code,
		/// makes its column read-only and uses the generic language header. The first picker drives
		/// column 2 and the source language; the second drives column 3 and the target language.
		/// </summary>
		private void languageControl_SelectedLanguageChanged(object sender, Language newLanguage)
		{
			// When we announce the new languages using SelectedLanguage=,
			// this event is fired. We only look at the event if we're not
			// setting the values, but actually the user made the change.

			if (stopLangChanging)
				return;

			string langCode = newLanguage == null ? null : newLanguage.LangCode;
			string langName = newLanguage == null ?
				RentaZoResourceManager.Instance.GetString("TBDirectEdit.Language") :
				newLanguage.DisplayName;

			int colCount = dataTableEntries.Columns.Count;
			int colNum;
			if (sender == languageControl1)
			{
				this.lang1 = langCode == null ? "" : langCode;

				editTBEntryControl.SourceLanguage = langCode;
				dataGridViewEx1.Columns[2].ReadOnly = (langCode == null);
				colNum = 2;

				isLang1RTL = LanguageData.IsRTL(lang1);
			}
			else if (sender == languageControl2)
			{
				this.lang2 = langCode == null ? "" : langCode;

				editTBEntryControl.TargetLanguage = langCode;
				dataGridViewEx1.Columns[3].ReadOnly = (langCode == null);
				colNum = 3;
				langName += " ";

				isLang2RTL = LanguageData.IsRTL(lang2);
			}
			else return;

			// TBNew stays enabled while at least one of the two languages is selected.
			if (string.IsNullOrEmpty(lang1) && string.IsNullOrEmpty(lang2))
				this.commandBindingTable["TBNew"].IsEnabled = false;
			else
				this.commandBindingTable["TBNew"].IsEnabled = true;

			dataGridViewEx1.Columns[colNum].HeaderText = langName;
			dataGridViewEx1.Columns[4].HeaderText = RentaZoResourceManager.Instance.GetString("TBDirectEdit.Header.ModifiedBy");
			dataGridViewEx1.Columns[5].HeaderText = RentaZoResourceManager.Instance.GetString("TBDirectEdit.Header.ModifiedAt");

			// The grid is reloaded only while editing; callers that clear editing refresh it
			// themselves.
			if (editing)
				update(true);

			SetSelectedRowsInGrid();
		}


		/// <summary>
		/// Starts a new entry at the end of the termbase. A current entry with no languages is an
		/// unsaved blank whose row is removed first; otherwise pending editor changes are saved.
		/// </summary>
		private bool newentry()
		{
			if (!editing) return true;
			if (curEntry != null && curEntry.Languages.Count < 1)
			{
				if (dataTableEntries.Rows.Count > 0 && curRow.RowState != DataRowState.Detached)
					dataTableEntries.Rows.Remove(curRow);
			}
			else
			{
				editTBEntryControl.SaveChangesIfWasModification();
			}
			editing = false;

			this.controlPressed = false;

			int lastPos = Document.TBDirectEditHandler.ItemCount;
			// Moves the window so that the new entry's position is its last row: with ItemCount
			// 100 and entryWindowSize 20, firstPos is 81 and position 100 is selected.
			firstPos = lastPos - (entryWindowSize - 1);
			calculateFirstPosition = false;

			this.selectedPositionManager.ClearSelectedPositions();
			this.selectedPositionManager.AddSelectedPosition(lastPos);

			editing = true;

			bool oldCanSelectRow = canSelectRow;
			// Row selection is turned off during the refresh, so the refresh does not select a
			// row.
			canSelectRow = false;

			update(false);

			canSelectRow = oldCanSelectRow;
			editing = false;

			calculateFirstPosition = true;

			// The blank entry gets ID -1 and the termbase's client, project, default subject and
			// default domain; AcceptChanges marks its added row as unchanged.
			curEntry = new TBEntry(-1);
			curEntry.ClientID = Document.TBInfo.ClientID;
			curEntry.ProjectID = Document.TBInfo.ProjectID;
			curEntry.Subject = Document.TBInfo.DefaultSubject;
			curEntry.Domain = Document.TBInfo.DefaultDomain;
			curEntry.Note = "";
			dataTableEntries.Rows.Add(makeRow(curEntry));
			dataViewEntries.Table.AcceptChanges();

			UpdateGridStyle();
			selectRowForCurrentEntry();
			// Scrolls to the bottom so that the new row is visible.
			this.vScrollBarValue = vScrollBar.Maximum;
			vScrollBar.Value = vScrollBarValue;

			entryChanged();
			editing = true;

			editTBEntryControl.Entry = curEntry;
			editTBEntryControl.FocusTerm(/* scrollToEnd */ true);
			this.controlPressed = false;

			return true;
		}

		private bool quickAddTerm()
		{
			editTBEntryControl.QuickAddTerm();

			return true;
		}

		/// <summary>
		/// Confirms, then deletes the selected positions. Positions outside the loaded rows are
		/// recorded in deletedEntryPositions under increasing tempDeletedId keys, and recorded
		/// positions are skipped. Entries that need moderation in reviewable documents go to
		/// ApproveItem with null instead of DeleteItem.
		/// </summary>
		private bool delete()
		{
			if (!editing) return true;

			if (selectedPositionManager.SelectedRowCount == 0)
			{
				string msg = RentaZoResourceManager.Instance.GetString("TBDirectEdit.SelectRow");
				MessageBox.Show(this.ParentForm, msg, AppDefines.AppName);

				return true;
			}

			editing = false;
			bool lastSelectedRow = false;
			string confirmMessage = "";
			if (selectedPositionManager.SelectedRowCount == 1)
				confirmMessage = RentaZoResourceManager.Instance.GetString("TBDirectEdit.WantDelete");
			else
				confirmMessage = RentaZoResourceManager.Instance.GetString("TBDirectEdit.WantDeleteSelectedEntries");
			string captionSave = RentaZoResourceManager.Instance.GetString("TBDirectEdit.Caption");
			if (MessageBox.Show(this.ParentForm, confirmMessage, captionSave, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				if (dataGridViewEx1.EditingControl != null)
				{
					dataGridViewEx1.EndEdit();
				}

				List<int> newEntryPositionsList = new List<int>();

				foreach (int selRow in this.selectedPositionManager.GetSelectedPositions())
				{
					if (deletedEntryPositions.ContainsValue(selRow))
						continue;

					if (selRow - offset < dataGridViewEx1.Rows.Count && selRow - offset >= 0)
					{
						// Column 1 holds the ID; "-1" is an unsaved new entry, which is not sent
						// to the handler.
						if (dataGridViewEx1.Rows[selRow - offset].Cells[1].Value.ToString() != "-1")
						{
							if (!Document.TBDirectEditHandler.GetItemNeedsModeration(selRow))
								Document.TBDirectEditHandler.DeleteItem(selRow, Document.TBDirectEditHandler.UserName);
							else
							{
								if (Document.Reviewable)
									Document.TBDirectEditHandler.ApproveItem(selRow, null);
								else
									Document.TBDirectEditHandler.DeleteItem(selRow, Document.TBDirectEditHandler.UserName);
							}
						}
						else
						{
							newEntryPositionsList.Add(selRow);
							lastSelectedRow = selectedPositionManager.SelectedRowCount == 1;
						}
					}
					else
					{
						tempDeletedId++;
						deletedEntryPositions.Add(tempDeletedId, selRow);
						if (!Document.TBDirectEditHandler.GetItemNeedsModeration(selRow))
							Document.TBDirectEditHandler.DeleteItem(selRow, Document.TBDirectEditHandler.UserName);
						else
						{
							if (Document.Reviewable)
								Document.TBDirectEditHandler.ApproveItem(selRow, null);
							else
								Document.TBDirectEditHandler.DeleteItem(selRow, Document.TBDirectEditHandler.UserName);
						}
					}
				}
				// Unsaved entries are only dropped from the selection; if one was the only
				// selected row, the position before it is selected instead.
				if (newEntryPositionsList.Any())
				{
					foreach (int entryPos in newEntryPositionsList)
					{
						this.selectedPositionManager.RemoveSelectedPosition(entryPos);
					}
					if (lastSelectedRow)
					{
						int nextRow = newEntryPositionsList[0];
						if (nextRow > 0)
							this.selectedPositionManager.AddSelectedPosition(nextRow - 1);
					}
				}
				// The current entry is cleared before the refresh, so that no deleted entry stays
				// in the editor.
				editTBEntryControl.Entry = null;
				prevCurEntry = null;
				curEntry = null;

				editing = true;
				update(true);
				editing = false;

				SetSelectedRowsInGrid();
			}

			// Focus and editing are restored whether or not the deletion was confirmed.
			dataGridViewEx1.Focus();
			editing = true;
			return true;
		}

		/// <summary>
		/// Makes the grid's current row the current entry. With no curRow, the position comes from
		/// the last selected position minus offset.
		/// </summary>
		private void dataGridViewEx1_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (!editing) return;
			editing = false;
			if (curRow != ((DataRowView)currencyManager.Current).Row)
			{
				int curPos = currencyManager.Position;
				if (curRow == null)
				{
					curPos = selectedPositionManager.LastSelectedPosition - offset;
					currencyManager.Position = curPos;
				}
				// A blank entry with no languages is dropped first; if its row was above the
				// target, the target index moves up by one to stay on the same row.
				if (curEntry != null && curEntry.Languages.Count == 0)
				{
					if (rowIndexForCurrentEntry() < curPos) curPos--;
					if (curRow.RowState != DataRowState.Detached)
						dataTableEntries.Rows.Remove(curRow);
				}
				if (!this.selectedPositionManager.MultiSelect)
				{
					this.selectedPositionManager.ClearSelectedPositions();
				}

				// In single-select mode the selection is replaced; the absolute position is added
				// only when it is not negative.
				if (curPos + offset >= 0)
					this.selectedPositionManager.AddSelectedPosition(curPos + offset);

				selectRow(curPos);

				if (!this.selectedPositionManager.MultiSelect)
				{
					editTBEntryControl.Entry = this.curEntry;
				}
			}
			editing = true;
		}

		private void dataGridViewEx1_Resize(object sender, System.EventArgs e)
		{
			setColumnSizes();
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			fixHistory(true);
		}

		/// <summary>
		/// Lays out the grid and the history panel. History is shown when the user setting is on
		/// and the document is reviewable, or when there is no document. The grid fills the height
		/// above the editor with a 3-pixel gap, and the rest is laid out again only when the
		/// visibility changes or forceFix is set.
		/// </summary>
		private void fixHistory(bool forceFix)
		{
			bool showHistory = (UserApplicationData.Instance.ShowEntryHistory
				&& ((Document != null) ? (this.Document.Reviewable) : true));

			dataGridViewEx1.Height = editTBEntryControl.Top - dataGridViewEx1.Top - 3;

			if (showHistory)
			{ // normal
				if (forceFix || historyVisible == false)
				{
					rtbHistory.Visible = true;
					lblHistory.Visible = true;
					dataGridViewEx1.Width = this.Width - rtbHistory.Width - 8;

					// Basic positions
					lblHistory.Top = dataGridViewEx1.Top;
					rtbHistory.Top = lblHistory.Bottom;
					rtbHistory.Height = dataGridViewEx1.Bottom - rtbHistory.Top;

					// New left
					rtbHistory.Left = dataGridViewEx1.Right + 4;
					lblHistory.Left = rtbHistory.Left;
				}
			}

			if (!showHistory)
			{ // w/o history
				if (forceFix || historyVisible == true)
				{
					dataGridViewEx1.Width = this.Width;
					rtbHistory.Visible = false;
					lblHistory.Visible = false;
				}
			}
			historyVisible = showHistory;
		}

		/// <summary>
		/// Places the scrollbar at the grid's right edge, left of the history panel when it is
		/// shown, and splits the free width equally between the language columns 2 and 3 after
		/// columns 0, 1 and 4 onward; with width 601 and fixed columns of 200, each gets 200 and
		/// the odd pixel is dropped.
		/// </summary>
		private void setColumnSizes()
		{
			if (this.Document == null || this.Document.TBDirectEditHandler == null)
				return;

			bool showHistory = (UserApplicationData.Instance.ShowEntryHistory
				&& ((Document != null) ? (this.Document.Reviewable) : true));

			vScrollBar.Left = this.ClientSize.Width - vScrollBar.Width - (showHistory ? rtbHistory.Width + 5 : 0);
			vScrollBar.Top = dataGridViewEx1.Top;
			vScrollBar.Height = dataGridViewEx1.Height;

			int colCount = dataGridViewEx1.Columns.Count;

			int width = dataGridViewEx1.Size.Width - (vScrollBar.Visible ? vScrollBar.Width : 0) - 3;

			int fixedColumnsWidth = dataGridViewEx1.Columns[0].Width + dataGridViewEx1.Columns[1].Width;
			for (int colNum = 4; colNum < colCount; colNum++)
				fixedColumnsWidth += dataGridViewEx1.Columns[colNum].Width;

			dataGridViewEx1.Columns[2].Width = (width - fixedColumnsWidth) / 2;
			dataGridViewEx1.Columns[3].Width = (width - fixedColumnsWidth) / 2;
		}
		
		/// <summary>
		/// After a list change, reselects the current entry's row, or the first row if there is no
		/// current entry.
		/// </summary>
		private void dataViewEntries_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (!editing) return;
			editing = false;
			if (curEntry != null)
			{
				selectRowForCurrentEntry();
			}
			else
			{
				if (dataViewEntries.Count > 0)
					selectRow(0);
			}
			editing = true;
		}

		/// <summary>
		/// Shows the termbase properties dialog between BeginImport and EndImport on the handler,
		/// and closes the document if either of them fails. The dialog gets a clone of the termbase
		/// info with a refreshed entry count. On OK the properties are written, and exclusion
		/// exceptions are reported without stopping. The finally block always ends the import; if
		/// it succeeded, the pickers and grid are reloaded, since the languages may have changed.
		/// </summary>
		private bool properties()
		{
			if (!editing) return true;
			editTBEntryControl.SaveChangesIfWasModification();

			ITBImportHandler importHandler;
			if (!Document.TBDirectEditHandler.BeginImport(out importHandler))
			{
				MainWindowManager.Instance.OnCloseDocument(this.Document, false);
				return true;
			}

			disableCellFormatting = true;
			bool importEnded = true;
			try
			{
				using (TBCreateForm createForm = TBCreateForm.CreateExclusiveReadOnly())
				{
					TBGlobalInfo outdatedTBInfo = Document.TBInfo.Clone();
					createForm.ServerUrl = outdatedTBInfo.Url;
					outdatedTBInfo.NumberOfEntries = getUpToDateNumberOfTBEntries(outdatedTBInfo);

					if (createForm.ShowDialog(true, true, outdatedTBInfo, supportedLanguages.Cast<string>().ToArray(), null) == DialogResult.OK)
					{
						try
						{
							TBFunctions.UpdateProperties(createForm.Info);
						}
						catch (TBExclusionException ex)
						{
							ExceptionHandler.Instance.ProcessException(ex, false);
						}
					}
				}
			}
			finally
			{
				disableCellFormatting = false;
				importEnded = Document.TBDirectEditHandler.EndImport(ref importHandler);
				if (!importEnded)
				{
					MainWindowManager.Instance.OnCloseDocument(this.Document, false);
				}
			}

			if (!importEnded)
			{
				return true;
			}

			initLanguageControls();
			update(true);
			selectRowForCurrentEntry();
			return true;
		}

		/// <summary>
		/// A local termbase reads its count from the handler and a remote one from the server by
		/// URL and Guid; any exception falls back to the count in the clone.
		/// </summary>
		private int getUpToDateNumberOfTBEntries(TBGlobalInfo outdatedTBInfo)
		{
			try
			{                
				if (!outdatedTBInfo.IsRemote())
				{
					return Document.TBDirectEditHandler.Info.NumberOfEntries;
				}
				else
				{
					return TBFunctions.GetInfo(outdatedTBInfo.Url, outdatedTBInfo.Guid).NumberOfEntries;
				}
			}
			catch (Exception)
			{
			}
			return outdatedTBInfo.NumberOfEntries;
		}

		/// <summary>
		/// Asks a yes/no question when more than one row is selected, and also when one row is
		/// selected in a filtered view; No cancels. A multi-selection is exported through
		/// SelectionExportHandler over the selected positions, and anything else through the whole
		/// handler. AsyncResources is off during the export; afterwards it is set back on and
		/// ReturnImages follows the editor's image display setting.
		/// </summary>
		private bool export()
		{
			if (selectedPositionManager.SelectedRowCount > 1)
			{
				string appName = AppDefines.AppName;
				string exportMsg = RentaZoResourceManager.Instance.GetString("TBDirectEdit.ExportMultiSelectMessage");
				if (MessageBox.Show(
					this.ParentForm, exportMsg, appName,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question
					) == DialogResult.No)
				{
					return true;
				}
			}
			if (selectedPositionManager.SelectedRowCount == 1 && filtered)
			{
				string appName = AppDefines.AppName;
				string exportMsg = RentaZoResourceManager.Instance.GetString("TBDirectEdit.FilteredViewExportMessage");
				if (MessageBox.Show(
					this.ParentForm, exportMsg, appName,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question
					) == DialogResult.No)
				{
					return true;
				}
			}

			editTBEntryControl.SaveChangesIfWasModification();
			Document.TBDirectEditHandler.AsyncResources = false;
			try
			{
				this.disableCellFormatting = true;
				if (selectedPositionManager.SelectedRowCount > 1)
				{
					ITBExportHandler exportHandler =
						new SelectionExportHandler(
							Document.TBDirectEditHandler,
							selectedPositionManager.GetSelectedPositions().ToList());
					TBExporter.ExportTB(
						this.ParentForm, Document.TBInfo, exportHandler, true);
				}
				else
				{
					TBExporter.ExportTB(
						this.ParentForm, Document.TBInfo, Document.TBDirectEditHandler, true);
				}
			}
			finally
			{
				this.disableCellFormatting = false;
				Document.TBDirectEditHandler.AsyncResources = true;
				Document.TBDirectEditHandler.ReturnImages = editTBEntryControl.DisplayImages;
			}

			return true;
		}

		/// <summary>
		/// Runs the import wizard between BeginImport and EndImport, closing the document if either
		/// fails; the pickers and grid are then reloaded so that new languages and entries appear.
		/// </summary>
		private bool import()
		{
			if (!editing)
			{
				return true;
			}

			editTBEntryControl.SaveChangesIfWasModification();

			ITBImportHandler importHandler;
			if (!Document.TBDirectEditHandler.BeginImport(out importHandler))
			{
				MainWindowManager.Instance.OnCloseDocument(this.Document, false);
				return true;
			}

			disableCellFormatting = true;
			try
			{
				TBImporter.Import(this.ParentForm, Document.TBInfo, importHandler);
			}
			finally
			{
				if (!Document.TBDirectEditHandler.EndImport(ref importHandler))
				{
					MainWindowManager.Instance.OnCloseDocument(this.Document, false);
				}
				disableCellFormatting = false;
			}

			initLanguageControls();
			update(true);
			selectRowForCurrentEntry();
			return true;
		}

		private bool concordance()
		{
			return concordance(AppCommands.Concordance);
		}

		private bool concordanceSource()
		{
			return concordance(AppCommands.ConcordanceSource);
		}

		private bool concordanceTarget()
		{
			return concordance(AppCommands.ConcordanceTarget);
		}

		/// <summary>
		/// Runs the given concordance command with the selected source term, and does nothing when
		/// no term is selected.
		/// </summary>
		private bool concordance(string command)
		{
			if (selectedSourceTerm != null)
				DefaultCommandHandler.Instance.ExecuteCommand(this, command, selectedSourceTerm);          
			return true;
		}
	}
}
