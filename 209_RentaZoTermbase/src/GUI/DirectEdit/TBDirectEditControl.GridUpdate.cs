/*
 * Keeps a data grid showing a sliding window of term-base entries in step with the edit handler,
 * formats its term cells, and applies batch edits and case changes to the selected entries. update
 * works out the window bounds firstPos..lastPos from the scroll state. It then either rebuilds
 * dataTableEntries from scratch or trims and extends it against the previous window
 * (prevFirstPos..prevLastPos), so that a grid row index plus offset is always an entry position.
 * Positions whose descriptor has no Entry get placeholder entries with negative IDs counted down
 * from reviewableDeletedEntryId. These are tracked in deletedEntryPositions (ID to position) and
 * in pendingDeletionEntryIds or deletedEntryIds (position to ID), and makeRow and update turn them
 * into labelled, styled rows. update does nothing while editing is false, and its first call runs
 * initGrid instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Timers;

using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using System.Text;
using Application = System.Windows.Forms.Application;
using RentaZo.Controls.Grids;
using RentaZo.TranslationEnvironment;
using Timer = System.Threading.Timer;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	public partial class TBDirectEditControl: DocumentControl
	{
		// Its fields, Document and editedEntryCount are declared once, in TBDirectEditControl.cs (this slice repeated an older set).

		private void dataGridViewEx1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// When disableCellFormatting is set, every cell shows its raw bound value.
			if (disableCellFormatting)
			{
				return;
			}

			// Only the two language columns are reformatted; all other columns keep the value
			// bound from dataTableEntries.
			if (e.ColumnIndex == lang1DataGridViewTextBoxColumn.Index || e.ColumnIndex == lang2DataGridViewTextBoxColumn.Index)
			{
				// Blank cells are left as they are, so an entry without the language keeps an
				// empty cell.
				if (!string.IsNullOrEmpty(e.Value.ToString()))
				{				
					DataGridViewCell cell = dataGridViewEx1.Rows[e.RowIndex].Cells[e.ColumnIndex];
					// A cell in edit mode keeps its value so the editor text is not replaced while
					// the user types.
					if (cell.IsInEditMode)
					{
						return;
					}
					// Grid row index plus offset gives the absolute entry position; for example
					// row 3 with offset 100 is position 103. Positions that fail
					// isValidEntryPosition are left unformatted.
					int pos = dataGridViewEx1.Rows[e.RowIndex].Index + offset;
					if (!isValidEntryPosition(pos))
					{
						return;
					}
					TBEntry entry = getEntryByPosition(pos);
					string lang = e.ColumnIndex == lang1DataGridViewTextBoxColumn.Index ? lang1 : lang2;
					if (entry.Languages.ContainsStrict(lang))
					{
						// Setting e.Value changes only what is painted; the DataTable keeps the
						// text makeRow wrote with listTerms(..., false).
						e.Value = listTerms(entry.Languages[lang].Terms, true);//remove formatting in cells
					}
				}

			}
		}

		/// <summary>
		/// Hands the property change to TBBatchEditJob for every selected position, passing
		/// getEntryByPosition and updateEntry as the callbacks it uses to read and write entries,
		/// together with deletedEntryIds. Afterwards the window is rebuilt with reinitialize set,
		/// because the cached rows hold the old values, and the grid selection is restored.
		/// </summary>
		private void editTBEntryControl_TBEntriesChanged(object sender, KeyValuePair<string, object> property, object param = null)
		{
			IEnumerable<int> selectedPositions = selectedPositionManager.GetSelectedPositions();
			TBBatchEditJob job = new TBBatchEditJob(selectedPositions, deletedEntryIds, property, param, lang1, lang2,
				getEntryByPosition, updateEntry);

			job.EditEntries(ParentForm);

			update(true);
			SetSelectedRowsInGrid();
		}

		/// <summary>
		/// Asks for a casing mode, then rewrites the text of every term in the given language
		/// across the selected positions that are not placeholders. Cancelling the dialog returns
		/// before anything changes, so no message appears. If no term was rewritten, including when
		/// no selected entry has the language, a warning is shown once the dialog is disposed.
		/// </summary>
		private void editTBEntryControl_TBBatchToggleCaseClicked(object sender, string language)
		{
			bool updated = false;
			using (TBBatchToggleCaseDialog dialog = new TBBatchToggleCaseDialog(language))
			{
				if (dialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				Cursor oldCurosr = this.Cursor;
				this.Cursor = Cursors.WaitCursor;
				// Positions that appear as values in deletedEntryPositions belong to placeholders
				// with no real entry, so they are skipped.
				foreach (int pos in selectedPositionManager.GetSelectedPositions())
				{
					if (!deletedEntryPositions.ContainsValue(pos))
					{
						TBEntry entry = getEntryByPosition(pos);

						if (entry.Languages.ContainsStrict(language))
						{
							foreach (TBTerm term in entry.Languages[language].Terms)
							{
								term.Text = CaseTransformer.TransformCasing(dialog.ToggleCase, term.Text, false);
								updated = true;
							}
							// updateEntry runs for every entry that has the language, even one
							// with zero terms, so its modification stamp changes too.
							updateEntry(pos, entry);
						}					
					}
				}
				
				this.Cursor = oldCurosr;

				// A full rebuild is needed because the changed texts sit in rows already cached in
				// dataTableEntries.
				update(true);
				SetSelectedRowsInGrid();
			}

			if (!updated)
			{
				string message = RentaZoResourceManager.Instance.GetString("TBDirectEdit.ToggleCaseNoTermFound");
				string caption = RentaZoResourceManager.Instance.GetString("TBDirectEdit.Caption");
				MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
		/// <summary>
		/// Stamps the entry with the current UTC time and the handler's user name before writing,
		/// so both paths below store the stamp. A non-reviewable document, or a position that needs
		/// no moderation, is written with UpdateItem; otherwise the entry goes through ApproveItem.
		/// </summary>
		private void updateEntry(int pos, TBEntry entry)
		{
			entry.LastModified = DateTime.Now.ToUniversalTime();
			entry.Modifier = Document.TBDirectEditHandler.UserName;

			if (!Document.Reviewable || !Document.TBDirectEditHandler.GetItemNeedsModeration(pos))
			{
				Document.TBDirectEditHandler.UpdateItem(pos, entry, true);
			}
			else
			{
				Document.TBDirectEditHandler.ApproveItem(pos, entry);
			}
		}

		/// <summary>
		/// Points curRow and the currency manager at curEntry's row within the current window,
		/// using a linear search on colID.
		/// </summary>
		private void selectRowForCurrentEntry()
		{
			if (curEntry == null)
			{
				curRow = null;
				return;
			}

			//search for the delete entry (if deleted) or in the visible part of grid:
			int idx = 0;
			while (idx < dataViewEntries.Count && (int)dataViewEntries[idx].Row[colID] != curEntry.ID)//see if curEntry is really in the entry window:
				idx++;
			// curEntry is not in the window. On an empty window the selection is cleared and
			// entryChanged is raised. Otherwise curRow and the currency position are left as they
			// were.
			if (idx == dataViewEntries.Count)
			{
				if (dataViewEntries.Count == 0)//fix a problem that happend when we search in an empty grid
				{
					curEntry = null;
					curRow = null;
					entryChanged();
					return;//it's safe to return here, because there is nothing to do
				}
				
				return;//no empty row as default even
			}
			else
			{
				curRow = dataViewEntries[idx].Row;
			}
			
			
			// The placeholder for an empty entry (ID -1) uses the found view index directly. Any
			// other entry converts its absolute position from getEntryPosition into a window row
			// by subtracting offset.
			if (curEntry.ID == -1)
			{//empty entry
				currencyManager.Position = idx;
			}
			else
			{
				currencyManager.Position = getEntryPosition(curEntry.ID) - offset;
			}
		}

		/// <summary>
		/// Selects window row idx after removing rows with ID -1, so idx counts rows after that
		/// removal. An out-of-range idx clears the selection. A row with a negative ID sets curRow
		/// but leaves curEntry null. entryChanged is raised before the currency position moves.
		/// </summary>
		private void selectRow(int idx)
		{
			RemoveEmptyRows();
			if (idx < 0 || idx >= dataViewEntries.Count)
			{
				curEntry = null;
				curRow = null;
				entryChanged();
				return;
			}

			curRow = dataViewEntries[idx].Row;
			int id = (int)curRow[colID];

			if (id < 0)
			{//empty row
				curEntry = null;
			}
			else
			{
				curEntry = getEntryByPosition(idx + offset);
			}

			entryChanged();
			currencyManager.Position = idx;
		}

		/// <summary>
		/// Removes the rows whose column 1 holds -1.
		/// </summary>
		private void RemoveEmptyRows()
		{
			for (int i = 0; i < dataTableEntries.Rows.Count; i++)
			{
				if ((int)dataTableEntries.Rows[i][1] == -1) //id is -1
				{
					dataTableEntries.Rows.RemoveAt(i);
					// Stepping back after a removal is needed because later rows shift up one
					// place; without it, the second of two adjacent -1 rows would be skipped.
					i--;
				}
			}
		}

		/// <summary>
		/// Returns curEntry's view index, or dataViewEntries.Count when it is not in the window;
		/// curEntry must not be null.
		/// </summary>
		private int rowIndexForCurrentEntry()
		{//call it only in an update block
			int idx = 0;
			while (idx < dataViewEntries.Count && (int)dataViewEntries[idx].Row[colID] != curEntry.ID)
				idx++;
			return idx;
		}

		/// <summary>
		/// reinitialize forces a full rebuild even when the new window overlaps the old one.
		/// </summary>
		private void update(bool reinitialize)
		{
			if (!editing)
			{
				return;
			}
			if (!initialized)
			{
				initialized = true;
				setCommandStates();
				initGrid();
				return;
			}

			// editing is cleared during the rebuild, so grid events that call update again return
			// at once; the saved value is restored at the end.
			bool saveEditing = editing;
			editing = false;

			// The ID of the top visible row is remembered so that row can be scrolled back to the
			// top after rebinding. A parse failure is ignored and leaves the previous
			// firstDisplayedEntryId.
			int oldFirstPos = dataGridViewEx1.FirstDisplayedScrollingRowIndex;
			if (oldFirstPos >= 0)
			{
				try
				{
					firstDisplayedEntryId = int.Parse(dataGridViewEx1.Rows[dataGridViewEx1.FirstDisplayedScrollingRowIndex].Cells[1].Value.ToString());
				}
				catch (Exception)
				{

				}
			}
			// After a scroll, the window is centred around the visible rows: top row 10, window
			// 100, 20 rows shown and offset 500 give 10 - 40 + 500 = 470. Otherwise the window
			// starts DisplayedRowCount rows before the last selected position.
			if (calculateFirstPosition)
			{
				if(wasScroll)
				{
					firstPos = dataGridViewEx1.FirstDisplayedScrollingRowIndex - (entryWindowSize - dataGridViewEx1.DisplayedRowCount(false)) / 2 + offset;
				}
				else
				{
					firstPos = selectedPositionManager.LastSelectedPosition - dataGridViewEx1.DisplayedRowCount(false);
				}
			}
			offset = firstPos;
			// A start past the last entry moves the window so that it ends on the last entry. For
			// example, a count of 50 and a window of 100 give -50, which the next check clamps to
			// 0.
			if (firstPos > editedEntryCount - 1)
			{
				firstPos = editedEntryCount - entryWindowSize;
				offset = firstPos;
			}
			if (firstPos < 0)
			{
				firstPos = 0;
				offset = 0;
			}
			// lastPos is min(firstPos + entryWindowSize - 1, editedEntryCount - 1).
			lastPos = firstPos + entryWindowSize - 1 > editedEntryCount - 1 ? editedEntryCount - 1 : firstPos + entryWindowSize - 1;

			// When the end was cut off, the start is pulled back so the window still holds
			// entryWindowSize entries where possible. For example, a count of 300, a window of 100
			// and firstPos 250 give lastPos 299 and firstPos 200.
			if (lastPos != firstPos + entryWindowSize - 1)//editedEntryCount is lower than entryWindowSize
			{
				firstPos = offset = (lastPos - (entryWindowSize - 1)) < 0 ? 0 : lastPos - (entryWindowSize - 1);
			}

			dataGridViewEx1.SuspendLayout();

			// The non-short-circuit | evaluates both sides, giving the same result as ||. A
			// disjoint window or reinitialize clears the table and loads every position from
			// firstPos to lastPos.
			if ((firstPos > prevLastPos || lastPos < prevFirstPos) | reinitialize)
			{
				//the new window is fully disjunct from the old one
				dataGridViewEx1.DataSource = null; //because dataGridView.RefreshData() is buggy: do not use it
				dataTableEntries.Clear();
				// For each position, any positive key in deletedEntryPositions that maps to it is
				// dropped, so only negative placeholder IDs stay registered for the position.
				for (int i = firstPos; i <= lastPos; i++)
				{
					int itemId = 0;
					foreach (KeyValuePair<int, int> item in deletedEntryPositions)
					{
						if (item.Value == i && item.Key > 0)
						{
							itemId = item.Key;
							break;
						}
					}

					if (itemId != 0)
					{
						deletedEntryPositions.Remove(itemId);
					}

					ItemDescriptor descriptor = getItem(i);
					TBEntry entry = descriptor.Entry;

					if (entry != null)
					{
						// An entry with ID -1 adds no row.
						if (entry.ID != -1)
						{
							dataTableEntries.Rows.Add(makeRow(descriptor));
						}
					}
					else
					{
						// When the Entry is null in a reviewable document, a last change-log
						// record that removes the entry makes a pending-deletion placeholder,
						// carrying that record's modifier and UTC time. Any other null entry makes
						// a deleted placeholder.
						if (Document.Reviewable)
						{
							TBEntryAtomicModificationEx[] log = descriptor.ChangeLog;

							if (log.Length > 0 && log[log.Length - 1].Action == TBModifAction.Removed && log[log.Length - 1].Target == TBModifTarget.Entry)
							{
								int newEntryId;
								// A position already registered reuses its placeholder ID from the
								// position map, so it keeps the same negative ID across rebuilds.
								// Otherwise a new ID is taken by decrementing
								// reviewableDeletedEntryId and is recorded in both maps.
								if (deletedEntryPositions.ContainsValue(i))
								{
									newEntryId = pendingDeletionEntryIds[i];
								}
								else
								{
									reviewableDeletedEntryId--;
									newEntryId = reviewableDeletedEntryId;
									if (!pendingDeletionEntryIds.ContainsKey(i)) pendingDeletionEntryIds.Add(i, reviewableDeletedEntryId);

									deletedEntryPositions.Add(reviewableDeletedEntryId, i);
								}

								// makeRow shows the marker and the pending or deleted label only
								// when this ID is below -1.
								TBEntry e = new TBEntry(newEntryId);
								e.Modifier = log[log.Length - 1].Modifier;
								e.LastModified = log[log.Length - 1].ModifTime.ToUniversalTime();
								descriptor.Entry = e;
								dataTableEntries.Rows.Add(makeRow(descriptor));
							}
							else
							{
								int newEntryId;
								if (deletedEntryPositions.ContainsValue(i))
								{
									newEntryId = deletedEntryIds[i];
								}
								else
								{
									reviewableDeletedEntryId--;
									newEntryId = reviewableDeletedEntryId;
									if (!deletedEntryIds.ContainsKey(i)) deletedEntryIds.Add(i, reviewableDeletedEntryId);

									deletedEntryPositions.Add(reviewableDeletedEntryId, i);
								}

								TBEntry e = new TBEntry(newEntryId);
								descriptor.Entry = e;
								dataTableEntries.Rows.Add(makeRow(descriptor));
							}
						}
						else
						{
							// In a non-reviewable document, every null entry becomes a deleted
							// placeholder.
							int newEntryId;
							if (deletedEntryPositions.ContainsValue(i))
							{
								newEntryId = deletedEntryIds[i];
							}
							else
							{
								reviewableDeletedEntryId--;
								newEntryId = reviewableDeletedEntryId;
								if (!deletedEntryIds.ContainsKey(i)) deletedEntryIds.Add(i, reviewableDeletedEntryId);

								deletedEntryPositions.Add(reviewableDeletedEntryId, i);
							}

							TBEntry e = new TBEntry(newEntryId);
							descriptor.Entry = e;
							dataTableEntries.Rows.Add(makeRow(descriptor));
						}
					}
				}
			}
			else
			{
				//the new window overlaps the old one
				//remove entries from the top and bottom that are not needed anymore
				for (int i = 0; i < firstPos - prevFirstPos; i++)
					dataTableEntries.Rows.RemoveAt(0);
				// Rows are trimmed from the bottom only when lastPos > 0. For example, moving from
				// 100..199 to 120..219 removes 20 rows from the top and appends positions 200..219
				// below.
				if (lastPos > 0)
				{
					for (int i = 0; i < prevLastPos - lastPos; i++)
						dataTableEntries.Rows.RemoveAt(dataTableEntries.Rows.Count - 1);
				}

				//add the new items to the end of the window first
				if (firstPos < prevFirstPos)
				{
					// insertPos puts the new earlier positions above the rows that were kept, in
					// ascending order.
					int insertPos = 0;
					for (int i = firstPos; i < prevFirstPos; i++)
					{
						int itemId = 0;
						foreach (KeyValuePair<int, int> item in deletedEntryPositions)
						{
							if (item.Value == i && item.Key > 0)
							{
								itemId = item.Key;
								break;
							}
						}

						if (itemId != 0)
						{
							deletedEntryPositions.Remove(itemId);
						}

						ItemDescriptor descriptor = getItem(i);
						TBEntry entry = descriptor.Entry;

						if (entry != null)
						{
							if (entry.ID != -1)
							{
								dataTableEntries.Rows.InsertAt(makeRow(descriptor), insertPos);
								insertPos++;
							}
						}
						else
						{
							if (Document.Reviewable)
							{
								TBEntryAtomicModificationEx[] log = descriptor.ChangeLog;

								if (log.Length > 0 && log[log.Length - 1].Action == TBModifAction.Removed && log[log.Length - 1].Target == TBModifTarget.Entry)
								{
									int newEntryId;
									if (deletedEntryPositions.ContainsValue(i))
									{
										newEntryId = pendingDeletionEntryIds[i];
									}
									else
									{
										reviewableDeletedEntryId--;
										newEntryId = reviewableDeletedEntryId;
										if (!pendingDeletionEntryIds.ContainsKey(i)) pendingDeletionEntryIds.Add(i, reviewableDeletedEntryId);

										deletedEntryPositions.Add(reviewableDeletedEntryId, i);
									}

									TBEntry e = new TBEntry(newEntryId);
									e.Modifier = log[log.Length - 1].Modifier;
									e.LastModified = log[log.Length - 1].ModifTime.ToUniversalTime();
									descriptor.Entry = e;
									dataTableEntries.Rows.InsertAt(makeRow(descriptor), insertPos);
									insertPos++;
								}
								else
								{
									int newEntryId;
									if (deletedEntryPositions.ContainsValue(i))
									{
										newEntryId = deletedEntryIds[i];
									}
									else
									{
										reviewableDeletedEntryId--;
										newEntryId = reviewableDeletedEntryId;
										if (!deletedEntryIds.ContainsKey(i)) deletedEntryIds.Add(i, reviewableDeletedEntryId);

										deletedEntryPositions.Add(reviewableDeletedEntryId, i);
									}

									TBEntry e = new TBEntry(newEntryId);
									descriptor.Entry = e;
									dataTableEntries.Rows.InsertAt(makeRow(descriptor), insertPos);
									insertPos++;
								}
							}
							else
							{
								int newEntryId;
								if (deletedEntryPositions.ContainsValue(i))
								{
									newEntryId = deletedEntryIds[i];
								}
								else
								{
									reviewableDeletedEntryId--;
									newEntryId = reviewableDeletedEntryId;
									if (!deletedEntryIds.ContainsKey(i)) deletedEntryIds.Add(i, reviewableDeletedEntryId);

									deletedEntryPositions.Add(reviewableDeletedEntryId, i);
								}

								TBEntry e = new TBEntry(newEntryId);
								descriptor.Entry = e;
								dataTableEntries.Rows.InsertAt(makeRow(descriptor), insertPos);
								insertPos++;
							}
						}
					}
				}
				// Positions after the previous end are appended below the rows that were kept.
				if (lastPos > prevLastPos)
				{
					for (int i = prevLastPos + 1; i <= lastPos; i++)
					{
						int itemId = 0;
						foreach (KeyValuePair<int, int> item in deletedEntryPositions)
						{
							if (item.Value == i && item.Key > 0)
							{
								itemId = item.Key;
								break;
							}
						}

						if (itemId != 0)
						{
							deletedEntryPositions.Remove(itemId);
						}

						ItemDescriptor descriptor = getItem(i);
						TBEntry entry = descriptor.Entry;
						if (entry != null)
						{
							if (entry.ID != -1)
							{
								// A position whose ID already ends the table is not appended
								// again, which prevents a duplicate row where the kept and new
								// ranges meet.
								if (dataTableEntries.Rows.Count > 0 && dataTableEntries.Rows[dataTableEntries.Rows.Count - 1][colID].ToString() == entry.ID.ToString())
								{
									continue;
								}
								dataTableEntries.Rows.Add(makeRow(descriptor));
							}
						}
						else
						{
							if (Document.Reviewable)
							{
								TBEntryAtomicModificationEx[] log = descriptor.ChangeLog;

								if (log.Length > 0 && log[log.Length - 1].Action == TBModifAction.Removed && log[log.Length - 1].Target == TBModifTarget.Entry)
								{
									int newEntryId;
									if (deletedEntryPositions.ContainsValue(i))
									{
										newEntryId = pendingDeletionEntryIds[i];
									}
									else
									{
										reviewableDeletedEntryId--;
										newEntryId = reviewableDeletedEntryId;
										if (!pendingDeletionEntryIds.ContainsKey(i)) pendingDeletionEntryIds.Add(i, reviewableDeletedEntryId);

										deletedEntryPositions.Add(reviewableDeletedEntryId, i);
									}

									TBEntry e = new TBEntry(newEntryId);
									e.Modifier = log[log.Length - 1].Modifier;
									e.LastModified = log[log.Length - 1].ModifTime.ToUniversalTime();
									descriptor.Entry = e;
									dataTableEntries.Rows.Add(makeRow(descriptor));
								}
								else
								{
									int newEntryId;
									if (deletedEntryPositions.ContainsValue(i))
									{
										newEntryId = deletedEntryIds[i];
									}
									else
									{
										reviewableDeletedEntryId--;
										newEntryId = reviewableDeletedEntryId;
										if (!deletedEntryIds.ContainsKey(i)) deletedEntryIds.Add(i, reviewableDeletedEntryId);

										deletedEntryPositions.Add(reviewableDeletedEntryId, i);
									}

									TBEntry e = new TBEntry(newEntryId);
									descriptor.Entry = e;
									dataTableEntries.Rows.Add(makeRow(descriptor));
								}
							}
							else
							{
								int newEntryId;
								if (deletedEntryPositions.ContainsValue(i))
								{
									newEntryId = deletedEntryIds[i];
								}
								else
								{
									reviewableDeletedEntryId--;
									newEntryId = reviewableDeletedEntryId;
									if (!deletedEntryIds.ContainsKey(i)) deletedEntryIds.Add(i, reviewableDeletedEntryId);

									deletedEntryPositions.Add(reviewableDeletedEntryId, i);
								}

								TBEntry e = new TBEntry(newEntryId);
								descriptor.Entry = e;
								dataTableEntries.Rows.Add(makeRow(descriptor));
							}
						}
					}
				}
			}

			// AcceptChanges marks every row unchanged before the view is bound to the grid again.
			dataViewEntries.Table.AcceptChanges();
			dataGridViewEx1.DataSource = dataViewEntries;
			
			// The previous bounds are updated only when the view has rows, so an empty result
			// leaves the old bounds for the next overlap check.
			if (dataViewEntries.Count > 0)
			{
				prevFirstPos = firstPos;
				prevLastPos = lastPos;

				if (canSelectRow)
				{
					selectRowForCurrentEntry();
				}
				// Restoring the top row and styling the rows happen only when the grid showed a
				// row before the rebuild.
				if (oldFirstPos >= 0)
				{
					foreach (DataGridViewRow row in dataGridViewEx1.Rows)
					{
						if (row.Cells[1].Value != null)
						{
							int entryId = int.Parse(row.Cells[1].Value.ToString());
							if (entryId == firstDisplayedEntryId)
							{
								dataGridViewEx1.FirstDisplayedScrollingRowIndex = row.Index;
							}
							// Pending-deletion rows get red text in a bold italic font on cells 1
							// to 5. The font is created once and cached in pendingDeletionFont;
							// deleted rows do the same with deletedFont.
							if (pendingDeletionEntryIds.ContainsValue(entryId))
							{
								// pending deleted (deleted only before approved)
								Font valueFont = pendingDeletionFont ?? (pendingDeletionFont = new Font(dataGridViewEx1.Font, FontStyle.Bold | FontStyle.Italic));
								row.Cells[1].Style.ForeColor = Color.Red;
								row.Cells[1].Style.Font = valueFont;
								row.Cells[2].Style.ForeColor = Color.Red;
								row.Cells[2].Style.Font = valueFont;
								row.Cells[3].Style.ForeColor = Color.Red;
								row.Cells[3].Style.Font = valueFont;
								row.Cells[4].Style.ForeColor = Color.Red;
								row.Cells[4].Style.Font = valueFont;
								row.Cells[5].Style.ForeColor = Color.Red;
								row.Cells[5].Style.Font = valueFont;
							}
							else if (deletedEntryIds.ContainsValue(entryId))
							{
								//deleted (approved)
								Font valueFont = deletedFont ?? (deletedFont = new Font(dataGridViewEx1.Font, FontStyle.Italic));
								row.Cells[1].Style.ForeColor = Color.LightGray;
								row.Cells[1].Style.Font = valueFont;
								row.Cells[2].Style.ForeColor = Color.LightGray;
								row.Cells[2].Style.Font = valueFont;
								row.Cells[3].Style.ForeColor = Color.LightGray;
								row.Cells[3].Style.Font = valueFont;
								row.Cells[4].Style.ForeColor = Color.LightGray;
								row.Cells[4].Style.Font = valueFont;
								row.Cells[5].Style.ForeColor = Color.LightGray;
								row.Cells[5].Style.Font = valueFont;
							}

							// In duplicate mode, each row's ID must have a wrapper in
							// duplicatedEntryList. That wrapper's action sets the background and
							// selection colours and the tooltip resource key, and its list index
							// decides the group separator.
							if (TBEditMode == TBEditControlMode.DuplicateMode)
							{
								DuplicatedTBEntryWrapper entryWrapper = duplicatedEntryList.First(w => w.EntryID == entryId);
								row.DefaultCellStyle.BackColor = 
									row.DefaultCellStyle.SelectionBackColor = 
									duplicatedEntryColorDictionary[entryWrapper.Action];
								row.DefaultCellStyle.SelectionForeColor = Color.Black;
								TBDataGridViewRow tbRow = (TBDataGridViewRow)row;
								tbRow.GroupSeparator = isLastEntryOfGroup(duplicatedEntryList.IndexOf(entryWrapper));
								DataGridViewCell entryIDCell = tbRow.Cells[1];
								DataGridViewCell modAtCell = tbRow.Cells[2];
								entryIDCell.ToolTipText = modAtCell.ToolTipText = tbRow.Cells[3].ToolTipText =
									RentaZoResourceManager.Instance.GetString(
										"TBDirectEdit." + entryWrapper.Action + "MarkedEntryHelp");

							}
						}
					}
				}

				
				// The scroll range covers all entries, not just the window: 500 entries with 20
				// visible give a maximum of 480, and the maximum never drops below 1.
				int max = editedEntryCount - dataGridViewEx1.DisplayedRowCount(false);
				vScrollBar.Maximum = max > 0 ? max : 1;
				// After a thumb drag, the grid's old top row index is restored.
				if (wasThumb)
				{
					dataGridViewEx1.FirstDisplayedScrollingRowIndex = oldFirstPos;
				}
				vScrollBar.Visible = dataGridViewEx1.DisplayedRowCount(false) < editedEntryCount;
				if (vScrollBar.Visible)
				{
					vScrollBar.SuspendLayout();
					DataGridViewRow fr = dataGridViewEx1.Rows[dataGridViewEx1.FirstDisplayedScrollingRowIndex];
					// The scrollbar value is the absolute position of the first visible row,
					// worked out from the last visible row and clamped to 0..Maximum. For example,
					// rows 10..29 shown with offset 470 give 29 + 470 - 20 + 1 = 480.
					if (fr.Index + offset == 0)
					{
						vScrollBarValue = 0;
						vScrollBar.Value = 0;
					}
					else
					{
						DataGridViewRow lr = dataGridViewEx1.Rows[dataGridViewEx1.FirstDisplayedScrollingRowIndex + dataGridViewEx1.DisplayedRowCount(false) - 1];
						vScrollBarValue = lr.Index + offset - dataGridViewEx1.DisplayedRowCount(false) + 1;
						if (vScrollBarValue > vScrollBar.Maximum) vScrollBarValue = vScrollBar.Maximum;
						if (vScrollBarValue < 0) vScrollBarValue = 0;
						vScrollBar.Value = vScrollBarValue;
					}
					vScrollBar.ResumeLayout();
				}
			}

			dataGridViewEx1.ResumeLayout();

			editing = saveEditing;
		}

		/// <summary>
		/// Loads positions 0 up to entryWindowSize - 1 (or the entry count) into an empty table,
		/// creating placeholders the same way update does. lastPos ends at the last position that
		/// produced a row.
		/// </summary>
		private void initGrid()
		{
			bool saveEditing = editing;
			editing = false;

			dataGridViewEx1.DataSource = null; //because dataGridView.RefreshData() is buggy: do not use it
			dataTableEntries.Clear();

			firstPos = lastPos = 0;
			for (int i = 0; i < entryWindowSize && i < editedEntryCount; i++)
			{
				ItemDescriptor descriptor = getItem(i);
				TBEntry entry = descriptor.Entry;

				if (entry != null)
				{
					if (entry.ID != -1)
					{
						dataTableEntries.Rows.Add(makeRow(descriptor));
						lastPos = i;
					}
				}
				else
				{
					if (Document.Reviewable)
					{
						TBEntryAtomicModificationEx[] log = descriptor.ChangeLog;

						if (log.Length > 0 && log[log.Length - 1].Action == TBModifAction.Removed && log[log.Length - 1].Target == TBModifTarget.Entry)
						{
							int newEntryId;
							if (deletedEntryPositions.ContainsValue(i))
							{
								newEntryId = pendingDeletionEntryIds[i];
							}
							else
							{
								reviewableDeletedEntryId--;
								newEntryId = reviewableDeletedEntryId;
								pendingDeletionEntryIds.Add(i, reviewableDeletedEntryId);
								deletedEntryPositions.Add(reviewableDeletedEntryId, i);
							}

							TBEntry e = new TBEntry(newEntryId);
							e.Modifier = log[log.Length - 1].Modifier;
							e.LastModified = log[log.Length - 1].ModifTime.ToUniversalTime();
							descriptor.Entry = e;
							dataTableEntries.Rows.Add(makeRow(descriptor));
							lastPos = i;
						}
						else
						{
							int newEntryId;
							if (deletedEntryPositions.ContainsValue(i))
							{
								newEntryId = deletedEntryIds[i];
							}
							else
							{
								reviewableDeletedEntryId--;
								newEntryId = reviewableDeletedEntryId;
								deletedEntryIds.Add(i, reviewableDeletedEntryId);
								deletedEntryPositions.Add(reviewableDeletedEntryId, i);
							}

							TBEntry e = new TBEntry(newEntryId);
							descriptor.Entry = e;
							dataTableEntries.Rows.Add(makeRow(descriptor));
							lastPos = i;
						}
					}
					else
					{
						int newEntryId;
						if (deletedEntryPositions.ContainsValue(i))
						{
							newEntryId = deletedEntryIds[i];
						}
						else
						{
							reviewableDeletedEntryId--;
							newEntryId = reviewableDeletedEntryId;
							deletedEntryIds.Add(i, reviewableDeletedEntryId);
							deletedEntryPositions.Add(reviewableDeletedEntryId, i);
						}

						TBEntry e = new TBEntry(newEntryId);
						descriptor.Entry = e;
						dataTableEntries.Rows.Add(makeRow(descriptor));
						lastPos = i;
					}
				}
			}
			// lastPos still 0 means nothing, or only position 0, was loaded. prevLastPos -1 then
			// makes the next update see the windows as disjoint and rebuild fully.
			if (firstPos == 0 && lastPos == 0)
			{
				prevFirstPos = firstPos;
				prevLastPos = -1;
			}
			else
			{
				prevFirstPos = firstPos;
				prevLastPos = lastPos;
			}
			dataViewEntries.Table.AcceptChanges();

			dataGridViewEx1.DataSource = dataViewEntries;
			selectRowForCurrentEntry();
			// offset is reset and calculateFirstPosition is set, so later updates work out the
			// window from the scroll and selection state.
			offset = 0;
			calculateFirstPosition = true;

			if (dataGridViewEx1.RowCount > 0)
			{
				dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
			}

			editing = saveEditing;
		}

		/// <summary>
		/// Copies a freshly built row's values into curRow in place, so the current grid row
		/// refreshes without rebuilding the window; the built row is never added to the table.
		/// </summary>
		private void updateCurrent()
		{
			if (curEntry == null)
				return;
			object[] items = makeRow(curEntry).ItemArray;
			curRow.ItemArray = items;
		}

		/// <summary>
		/// Builds a row that is not yet in the table. ID -1 leaves the marker and ID columns unset.
		/// Placeholder IDs (below -1) and entries needing moderation get the marker. The
		/// modification time is written in local time only when it is set.
		/// </summary>
		private DataRow makeRow(ItemDescriptor descriptor)
		{
			TBEntry entry = descriptor.Entry;
			DataRow row = dataTableEntries.NewRow();
			if (entry.ID != -1)
			{
				if (entry.ID < -1 || descriptor.NeedsModeration)
				{
					row[colM] = "●";
				}
				else
				{
					row[colM] = "";
				}
				row[colID] = entry.ID;
			}
			if (entry.LastModified != DateTime.MinValue) row[colModAt] = entry.LastModified.ToLocalTime();
			row[colModBy] = entry.Modifier;
			string pendingDeletion = RentaZoResourceManager.Instance.GetString("TBDirectEdit.EntryPendingDeletion");
			string deleted = RentaZoResourceManager.Instance.GetString("TBDirectEdit.EntryDeleted");

			// Placeholders show the pending-deletion or deleted label instead of terms; an ID in
			// neither map leaves the language cell empty.
			if (entry.ID < -1)
			{
				if (pendingDeletionEntryIds.ContainsValue(entry.ID))
				{
					row[colLang1] = pendingDeletion;
				}
				else if (deletedEntryIds.ContainsValue(entry.ID))
				{
					row[colLang1] = deleted;
				}
			}
			else
			{
				// Real entries list their terms only for a language they strictly contain;
				// otherwise the cell stays empty.
				if (entry.Languages.ContainsStrict(lang1))
				{
					row[colLang1] = listTerms(entry.Languages[lang1].Terms, false);
				}
			}

			if (entry.ID < -1)
			{
				if (pendingDeletionEntryIds.ContainsValue(entry.ID))
				{
					row[colLang2] = pendingDeletion;
				}
				else if (deletedEntryIds.ContainsValue(entry.ID))
				{
					row[colLang2] = deleted;
				}
			}
			else
			{
				if (entry.Languages.ContainsStrict(lang2))
				{
					row[colLang2] = listTerms(entry.Languages[lang2].Terms, false);
				}
			}

			return row;
		}

	}
}
