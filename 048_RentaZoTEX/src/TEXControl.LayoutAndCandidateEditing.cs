/*
 * Lays out the term-extraction candidate view and runs its editing commands. On resize, stored
 * splitter ratios are reapplied, column widths are recomputed, and the header buttons and command
 * links are placed from those widths; dragging a splitter writes its ratio back to options. The
 * command handlers follow one pattern: flush edited grid text, change Candidate objects through
 * DataBinder, call ForceSaveData, and stop if the control was disposed meanwhile. Only then do
 * they refresh the view, or reinitialise the binder and rebuild the grid at a candidate found
 * again by ID. The minimized flags and Document.TEXSessionInfo are state shared between handlers.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Model;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.TEX.Data;
using RentaZo.Common.ResFx;
using RentaZo.TEX.Gui;
using RentaZo.TEX.Stopwords;
using RentaZo.Utils.Gui;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.TEX
{
	public partial class TEXControl : DocumentControl,
		IUndoable,
		ISegmentPairExampleSourceControlEx,
		ISegmentPairSourceControlEx,
		IEditableControlEx,
		MouseSB.ISB
	{
		#region Layout and widget control functions

		/// <summary>
		/// The minimize state is captured before anything else so the SplitterMoved handlers, which
		/// may run while the distances are reassigned, can tell a minimize or restore from a user
		/// drag. Ratios become pixels with round-half-up, e.g. ratio 0.3 and height 455 give 136.5
		/// + 0.5 = 137.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			// The previous state is kept as well, so the first resize after restoring from
			// minimized is also ignored by the splitter handlers, which require both flags to be
			// false.
			prevMinimized = minimized;
			minimized = ThreadParentFormHelper.CurrentThreadsParentForm.WindowState == FormWindowState.Minimized;

			base.OnSizeChanged(e);

			splitterWholePage.SplitterDistance = (int)(options.TEXControlTopPanelRatio * splitterWholePage.Height + 0.5f);
			splitterBottom.SplitterDistance = (int)(options.TEXControlOccurrencesPanelRatio * splitterBottom.Width + 0.5f);

			if(DataBinder != null)
			{
				// Fixed column widths are measured from the binder's label objects using the
				// lblWidthTest label; flex columns then share what remains of the grid client
				// width. Header layout reads the resulting ColumnWidths.
				TEXCandidateRow.CalculateFixedWidths(DataBinder.MaxLabelObjects, lblWidthTest);
				TEXCandidateRow.CalculateFlexWidths(grid.ClientWidth);
				doArrangeHeaderButtons(); // must come after widths are set!
			}

			// The bottom splitter fills the lower panel except for the strip taken by the middle
			// command panel.
			splitterBottom.Size = new Size(splitterWholePage.Panel2.Width, splitterWholePage.Panel2.Height - panelMiddleCommands.Height);
			doArrangeTopCommandPanel();
			doArrangeMiddleCommandPanel();
		}

		/// <summary>
		/// Stores the occurrences splitter position as a fraction of its width, e.g. distance 300
		/// of 1200 gives 0.25, and saves options on every move.
		/// </summary>
		private void splitterBottom_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if(!minimized && !prevMinimized)
			{
				options.TEXControlOccurrencesPanelRatio = (float)splitterBottom.SplitterDistance / (float)splitterBottom.Width;
				options.Save();
				doArrangeMiddleCommandPanel();
			}
		}

		/// <summary>
		/// Stores the top splitter position as a fraction of height; the bottom splitter is resized
		/// because the lower panel has just changed size.
		/// </summary>
		private void splitterWholePage_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if(!minimized && !prevMinimized)
			{
				options.TEXControlTopPanelRatio = (float)splitterWholePage.SplitterDistance / (float)splitterWholePage.Height;
				options.Save();
				splitterBottom.Size = new Size(splitterWholePage.Panel2.Width, splitterWholePage.Panel2.Height - panelMiddleCommands.Height);
			}
		}

		/// <summary>
		/// Places the header buttons left to right with a 1 pixel gap, each starting at the
		/// previous button's Right, so the assignments must stay in this order. The Left values
		/// only line up with the grid cells if ColumnWidths matches the grid's own columns.
		/// </summary>
		private void doArrangeHeaderButtons()
		{
			headerStatus.Width = TEXCandidateRow.ColumnWidths[TEXCandidateRow.HeaderColumn.Status];
			headerStatus.Left = header.Left;

			headerScore.Width = TEXCandidateRow.ColumnWidths[TEXCandidateRow.HeaderColumn.Score];
			headerScore.Left = headerStatus.Right + 1;

			headerCount.Width = TEXCandidateRow.ColumnWidths[TEXCandidateRow.HeaderColumn.Count];
			headerCount.Left = headerScore.Right + 1;

			headerLength.Width = TEXCandidateRow.ColumnWidths[TEXCandidateRow.HeaderColumn.Length];
			headerLength.Left = headerCount.Right + 1;

			headerHides.Width = TEXCandidateRow.ColumnWidths[TEXCandidateRow.HeaderColumn.Hides];
			headerHides.Left = headerLength.Right + 1;

			headerSource.Width = TEXCandidateRow.ColumnWidths[TEXCandidateRow.HeaderColumn.Source];
			headerSource.Left = headerHides.Right + 1;

			headerSourceExample.Width = TEXCandidateRow.ColumnWidths[TEXCandidateRow.HeaderColumn.SourceExample];
			headerSourceExample.Left = headerSource.Right + 1;

			headerTarget.Width = TEXCandidateRow.ColumnWidths[TEXCandidateRow.HeaderColumn.Target];
			headerTarget.Left = headerSourceExample.Right + 1;

			headerTargetExample.Width = TEXCandidateRow.ColumnWidths[TEXCandidateRow.HeaderColumn.TargetExample];
			headerTargetExample.Left = headerTarget.Right + 1;
		}

		/// <summary>
		/// Arranges the top command links as three columns of link plus shortcut label, each label
		/// sitting just right of its link. The second column starts 20 pixels past the widest right
		/// edge of the first, e.g. rights 180, 210 and 195 give 230; the third column starts 20
		/// pixels past the second. lnkToggleOccurrenceTBResults keeps its Left and only has its
		/// width set.
		/// </summary>
		private void doArrangeTopCommandPanel()
		{
			lnkSelectAllRows.Width = lnkSelectAllRows.PreferredWidth;
			lblShortcutSelectAllRows.Left = lnkSelectAllRows.Right;
			lblShortcutSelectAllRows.Width = lblShortcutSelectAllRows.PreferredWidth;

			lnkAcceptAsTerm.Width = lnkAcceptAsTerm.PreferredWidth;
			lblShortcutAcceptAsTerm.Left = lnkAcceptAsTerm.Right;
			lblShortcutAcceptAsTerm.Width = lblShortcutAcceptAsTerm.PreferredWidth;

			lnkDrop.Width = lnkDrop.PreferredWidth;
			lblShortcutDrop.Left = lnkDrop.Right;
			lblShortcutDrop.Width = lblShortcutDrop.PreferredWidth;

			var drop = Math.Max(Math.Max(lblShortcutDrop.Right, lblShortcutAcceptAsTerm.Right), lblShortcutSelectAllRows.Right);
			drop += 20;

			lnkHideUnhideShorter.Left = drop;
			lnkHideUnhideShorter.Width = lnkHideUnhideShorter.PreferredWidth;
			lblShortcutHideUnhideShorter.Left = lnkHideUnhideShorter.Right;
			lblShortcutHideUnhideShorter.Width = lblShortcutHideUnhideShorter.PreferredWidth;

			lnkMergeCandidates.Left = drop;
			lnkMergeCandidates.Width = lnkMergeCandidates.PreferredWidth;
			lblShortcutMergeCandidates.Left = lnkMergeCandidates.Right;
			lblShortcutMergeCandidates.Width = lblShortcutMergeCandidates.PreferredWidth;

			lnkUnmerge.Left = drop;
			lnkUnmerge.Width = lnkUnmerge.PreferredWidth;
			lblShortcutUnmerge.Left = lnkUnmerge.Right;
			lblShortcutUnmerge.Width = lblShortcutUnmerge.PreferredWidth;

			var stoplist = Math.Max(Math.Max(lblShortcutHideUnhideShorter.Right, lblShortcutMergeCandidates.Right), lblShortcutUnmerge.Right);
			stoplist += 20;

			lnkPrefixMergeHide.Left = stoplist;
			lnkPrefixMergeHide.Width = lnkPrefixMergeHide.PreferredWidth;
			lblShortcutPrefixMergeHide.Left = lnkPrefixMergeHide.Right;
			lblShortcutPrefixMergeHide.Width = lblShortcutPrefixMergeHide.PreferredWidth;

			lnkAddAsStopword.Left = stoplist;
			lnkAddAsStopword.Width = lnkAddAsStopword.PreferredWidth;
			lblShortcutAddAsStopword.Left = lnkAddAsStopword.Right;
			lblShortcutAddAsStopword.Width = lblShortcutAddAsStopword.PreferredWidth;

			lnkToggleOccurrenceTBResults.Width = lnkToggleOccurrenceTBResults.PreferredWidth;
			lblShortcutToggleOccurrenceTB.Left = lnkToggleOccurrenceTBResults.Right;
			lblShortcutToggleOccurrenceTB.Width = lblShortcutToggleOccurrenceTB.PreferredWidth;

			// With ribbon links hidden, the filter host moves up, and the top panel and grid are
			// sized to end just below the accepted-items checkbox.
			if(!UserApplicationData.Instance.RibbonShowLinks)
			{
				filterHost.Top = lnkSelectAllRows.Top - 5;
				panelTopCommand.Height = chkAcceptedItemsLookup.Bottom + 3;
				pnlGrid.Top = chkAcceptedItemsLookup.Bottom + 3;
			}
		}

		/// <summary>
		/// The right area takes the width right of the splitter. Shortcut labels are shown only if
		/// all four left areas can hold their contents plus 5 pixels; if any one falls short, the
		/// GoTo, source-example and target-example shortcut labels are hidden together.
		/// </summary>
		private void doArrangeMiddleCommandPanel()
		{
			rightMiddleCommands.Width = splitterBottom.Width - splitterBottom.SplitterDistance;
			const int space = 5;

			bool doesLeft1NotFit = leftCommands1.Width < lblOccurrences.Width + lnkGoTo.Width + lblShortcutGoTo.Width + space;
			bool doesLeft2NotFit = leftCommands2.Width < lnkAddSourceAsExample.Width + lblShortcutAddSourceAsExample.Width + space;
			bool doesLeft3NotFit = leftCommands3.Width < lblOccurrencesNavigation.Width + space;
			bool doesLeft4NotFit = leftCommands4.Width < lnkAddTargetAsExample.Width + lblShortcutAddTargetAsExample.Width + space;
			displayMiddleCommandPanelShortcuts(!(doesLeft1NotFit || doesLeft2NotFit || doesLeft3NotFit || doesLeft4NotFit));
		}

		private void displayMiddleCommandPanelShortcuts(bool display)
		{
			lblShortcutGoTo.Visible = lblShortcutAddSourceAsExample.Visible = lblShortcutAddTargetAsExample.Visible = display;
		}
		#endregion

		#region Event handlers

		/// <summary>
		/// Acts only when sink is true: a button press records the control to scroll, a release
		/// over the candidate grid while the filter panel has focus adds the current filter to its
		/// history, and gaining focus refreshes the command UI. This method and OnMouseLeft always
		/// return false.
		/// </summary>
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
		{
			if(sink)
			{
				if(m == MouseSB.Msg.Down)
				{
					controlToScroll = sender as Control;
				}
				else if(m == MouseSB.Msg.Up)
				{
					if(filterPanelControl.IsFocused && sender is TEXCandidateGrid)
						filterPanelControl.AddCurrentToFilterHistory();
				}
				else if(m == MouseSB.Msg.GotFocus)
				{
					UpdateCommandUI();
				}
			}

			return false;
		}

		public bool OnMouseLeft(object sender)
		{
			return false;
		}

		/// <summary>
		/// Does nothing once the grid is gone or disposed, so it can be called during teardown.
		/// </summary>
		public void FlushAllEditedData()
		{
			if(grid == null || grid.IsDisposed)
			{
				return;
			}
			grid.FlushAllEditedData();
		}

		/// <summary>
		/// oldRowNum is the previously active row, -1 when there was none. Re-entering the same row
		/// does nothing. Leaving a row flushes it and saves only if the flush reported changes. The
		/// view is then updated and undo/redo cleared, with a stop if the control was disposed on
		/// the way.
		/// </summary>
		private void onRowEnter(int oldRowNum)
		{
			if(oldRowNum == grid.ActiveRowNum)
			{
				return;
			}

			if(oldRowNum != -1 && oldRowNum != grid.ActiveRowNum)
			{
				if(grid.FlushRow(oldRowNum))
				{
					dataBinder.ForceSaveData();
					if(IsDisposed)
						return;
				}
				dataBinder.UpdateView();
				doClearUndoRedo();
				if(IsDisposed)
					return;
			}

			if(ActiveEditBox != null)
				ActiveEditBox.Overwrite = overwriteMode;

			// Both result panes are fed from the new active candidate; the lists are null when
			// there are no rows.
			tbResultsControl.UpdateResultsControl(Document, RegularTBHits);
			occurrenceControl.UpdateResultsControl(Document, ManualItems);

			grid.FocusActiveRow();

			// The active candidate ID, or -1 without rows, is kept in session info rather than the
			// row index.
			Document.TEXSessionInfo.ActiveRowID = (ActiveItem != null) ? ActiveItem.ID : -1;
			updateStatusBarEditorFields();
			UpdateCommandUI();
		}

		/// <summary>
		/// Maps a column to its header button. Status has no case and leaves the button null, as
		/// does any unlisted value.
		/// </summary>
		private void SetHeaderSortInfo(TEXCandidateRow.HeaderColumn column, bool ascending)
		{
			Button button = null;
			switch(column)
			{
				case TEXCandidateRow.HeaderColumn.Count:
					button = headerCount;
					break;
				case TEXCandidateRow.HeaderColumn.Score:
					button = headerScore;
					break;
				case TEXCandidateRow.HeaderColumn.Length:
					button = headerLength;
					break;
				case TEXCandidateRow.HeaderColumn.Hides:
					button = headerHides;
					break;
				case TEXCandidateRow.HeaderColumn.Source:
					button = headerSource;
					break;
				case TEXCandidateRow.HeaderColumn.SourceExample:
					button = headerSourceExample;
					break;
				case TEXCandidateRow.HeaderColumn.Target:
					button = headerTarget;
					break;
				case TEXCandidateRow.HeaderColumn.TargetExample:
					button = headerTargetExample;
					break;
				default:
					break;
			}
			SetHeaderSortInfo(button, ascending);
		}

		/// <summary>
		/// Reads the old button from Document.TEXSessionInfo.SortColumn and does not update it, so
		/// SortColumn must still hold the previous column when this runs. The new button shows
		/// image 1 for ascending and 0 for descending, and its text is right-aligned; the cleared
		/// button loses its image and is centered again.
		/// </summary>
		private void SetHeaderSortInfo(Button button, bool ascending)
		{
			// reset prev ordering
			Button prevButton = null;
			switch(Document.TEXSessionInfo.SortColumn)
			{
				case TEXCandidateRow.HeaderColumn.Count:
					prevButton = headerCount;
					break;
				case TEXCandidateRow.HeaderColumn.Score:
					prevButton = headerScore;
					break;
				case TEXCandidateRow.HeaderColumn.Length:
					prevButton = headerLength;
					break;
				case TEXCandidateRow.HeaderColumn.Hides:
					prevButton = headerHides;
					break;
				case TEXCandidateRow.HeaderColumn.Source:
					prevButton = headerSource;
					break;
				case TEXCandidateRow.HeaderColumn.SourceExample:
					prevButton = headerSourceExample;
					break;
				case TEXCandidateRow.HeaderColumn.Target:
					prevButton = headerTarget;
					break;
				case TEXCandidateRow.HeaderColumn.TargetExample:
					prevButton = headerTargetExample;
					break;
				default:
					break;
			}
			prevButton.ImageIndex = -1;
			prevButton.TextAlign = ContentAlignment.MiddleCenter;

			// set new ordering
			button.ImageIndex = ascending ? 1 : 0;
			button.TextAlign = ContentAlignment.MiddleRight;
		}

		/// <summary>
		/// Text comes from resource keys for insert and overwrite. A new font is created only when
		/// the current boldness disagrees with the mode, so repeated calls don't allocate fonts.
		/// </summary>
		private void updateStatusBarEditorFields()
		{
			string insert = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ins");
			string overwrite = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ovr");
			statusStripItemInsOvr.Text = overwriteMode ? overwrite : insert;

			if (statusStripItemInsOvr.Font.Bold && !overwriteMode)
			{
				statusStripItemInsOvr.Font = new System.Drawing.Font(statusStripItemInsOvr.Font, FontStyle.Regular);
			}
			else if (!statusStripItemInsOvr.Font.Bold && overwriteMode)
			{
				statusStripItemInsOvr.Font = new System.Drawing.Font(statusStripItemInsOvr.Font, FontStyle.Bold);
			}

		}

		#endregion

		#region Data methods

		//---------------------------------------------------------------------
		internal List<TBOccurrenceHit> RegularTBHits
		{
			// Both lists are null when the binder has no rows.
			get { return ActiveItem == null ? null : ActiveItem.tbRegularHits; }
		}
		internal List<CandidateOccurrenceItem> ManualItems
		{
			get { return ActiveItem == null ? null : ActiveItem.manualItems; }
		}
		//---------------------------------------------------------------------
		private bool OccurrenceActive
		{
			get
			{
				return occurrenceActive;
			}
			set
			{
				occurrenceActive = value;
				if(occurrenceActive)
				{
					lblOccurrences.ForeColor = SystemColors.WindowText;
					lblTBResults.ForeColor = SystemColors.GrayText;
					lblOccurrencesNavigation.Visible = true;
					lblTBNavigation.Visible = false;
				}
				else
				{
					lblOccurrences.ForeColor = SystemColors.GrayText;
					lblTBResults.ForeColor = SystemColors.WindowText;
					lblOccurrencesNavigation.Visible = false;
					lblTBNavigation.Visible = true;
				}
			}
		}
		//---------------------------------------------------------------------
		private Candidate ActiveItem
		{
			// Null when the binder is empty; otherwise the candidate at the grid's active row
			// index.
			get { return DataBinder.RowCount == 0 ? null : DataBinder[grid.ActiveRowNum]; }
		}
		//---------------------------------------------------------------------
		private string SelectedText
		{
			// An empty string when the grid has no rows; otherwise the plain text selected in the
			// active row's edit box.
			get { return grid.Empty ? "" : grid.ActiveRow.ActiveEB.SelectedContent.Text; }
		}
		//---------------------------------------------------------------------
		private void updateOnTargetLangChanged()
		{
			// Both the grid and the static Candidate.ActualTargetLanguage get the new language
			// before anything is saved.
			grid.TrgLang = new Languages.Language(currentTargetLang);
			Candidate.ActualTargetLanguage = new Languages.Language(currentTargetLang);
			if(DataBinder != null && ActiveItem != null)
			{
				int activeCandidateID = ActiveItem.ID;
				FlushAllEditedData(); //we have to flush before saving because if trg lang changes, default trg for new notes is hard linked to trg lang.
				DataBinder.ForceSaveData();
				if(IsDisposed)
					return;

				// The active row is found again by candidate ID, because its index after the save
				// and rebuild can differ.
				int restoredActiveIndex = DataBinder.IXFromID(activeCandidateID);
				grid.Rebuild(restoredActiveIndex);
				grid.SelM.ActivateRow(restoredActiveIndex);
			}
		}
		//---------------------------------------------------------------------
		private void hideUnhideShorter(Candidate item, bool hide)
		{
			if(hide)
			{
				for(int i = 0; i < DataBinder.RowCount; i++)
				{
					Candidate current = DataBinder[i];
					if(current != item
						&& current.Status != CandidateStatus.Accepted
						&& current.Status != CandidateStatus.Dropped)
					{
						bool stop = false;
						foreach(Term itemTerm in item.SourceTerms)
						{
							foreach(Term curTerm in current.SourceTerms)
							{
								// IndexOf with InvariantCulture is a culture-aware match, not
								// ordinal; an empty term string counts as contained.
								if(itemTerm.AsString(MQApp.Instance.CurrentProject.SourceLangCode).IndexOf(curTerm.AsString(MQApp.Instance.CurrentProject.SourceLangCode), StringComparison.InvariantCulture) != -1)
								{
									current.Hide(item);
									stop = true;
									break;
								}
							}
							if(stop) break;
						}
					}
				}
			}
			else
			{
				item.UnhideShorter();
			}
			texStatusBarInfo.UpdateStatistics();
		}

		/// <summary>
		/// Each command binding and its matching link get the same enabled value. Merge needs more
		/// than one selected row, PrefixMergeHide exactly one, and CopySelectionToTarget a
		/// non-empty selection in the source column. AddAsStopword needs selected text or a
		/// non-empty source cell. The selection and candidate variants are split by whether text is
		/// selected, and both require a writable stopword list.
		/// </summary>
		private void updateCommandStates()
		{
			// let it throw, if null
			commandBindingTable["MergeCandidates"].IsEnabled =
				lnkMergeCandidates.Enabled = grid != null && grid.SelM.Count > 1;
			commandBindingTable["Unmerge"].IsEnabled =
				lnkUnmerge.Enabled = grid != null && !grid.Empty && grid.ActiveRow.Data.HasMerged();
			commandBindingTable["PrefixMergeHide"].IsEnabled =
				lnkPrefixMergeHide.Enabled = grid != null && grid.ActiveRow != null && grid.SelM.Count == 1;
			commandBindingTable["CopySelectionToTarget"].IsEnabled = grid != null && grid.ActiveColumn == SourceOrTargetOrExamples.Source
				&& grid.ActiveRow != null && !grid.ActiveRow.ActiveEB.SelectedContent.Empty;
			commandBindingTable[AppCommands.AddAsStopword].IsEnabled = lnkAddAsStopword.Enabled = isThereSelectedCandidate()
				&& (isTextSelected() || isThereCandidateSelectedWithSource());
			commandBindingTable[AppCommands.AddSelectionAsStopword].IsEnabled = isThereSelectedCandidate()
				&& isTextSelected() && !isSelectedStopwordListReadOnly();
			commandBindingTable[AppCommands.AddCandidateAsStopword].IsEnabled = isThereSelectedCandidate()
				&& !isTextSelected() && !isSelectedStopwordListReadOnly();
			commandBindingTable[AppCommands.AddDroppedAsStopword].IsEnabled = areThereDroppedCandidates();
		}

		/// <summary>
		/// With no current stopword resource, the list counts as not read-only.
		/// </summary>
		private bool isSelectedStopwordListReadOnly()
		{
			ResourceInfo res = getCurrentStopwordsResourceOrNull();
			return res?.IsReadonly ?? false;
		}

		private bool isThereCandidateSelectedWithSource()
		{
			// Assumes an active row; in updateCommandStates it is only reached after
			// isThereSelectedCandidate succeeded.
			return !grid.ActiveRow.SourceCell.Empty;
		}

		private bool areThereDroppedCandidates()
		{
			// Scans every candidate in the document, not only the rows currently shown.
			return Document.Data.Candidates.Any(c => (c.Status == CandidateStatus.Dropped));
		}

		private bool isTextSelected()
		{
			return !String.IsNullOrEmpty(SelectedText);
		}

		private bool isThereSelectedCandidate()
		{
			return grid != null && grid.ActiveRow != null;
		}

		/// <summary>
		/// Switching column within a row flushes that row, saves only if something changed, and
		/// clears undo/redo.
		/// </summary>
		private void onColumnChanged()
		{
			if(grid.Empty)
				return;

			if(grid.FlushRow(grid.ActiveRowNum))
			{
				dataBinder.ForceSaveData();
				if(IsDisposed)
					return;
			}
			doClearUndoRedo();
			UpdateCommandUI();
		}

		private void onSelectionChanged()
		{
			UpdateCommandUI();
		}

		/// <summary>
		/// Flushes first so edits in the current row are stored before the selection spans all
		/// rows.
		/// </summary>
		private bool onSelectAllRows()
		{
			FlushAllEditedData();
			grid.SelM.SelectAll();
			onSelectionChanged();
			return true;
		}

		/// <summary>
		/// Overwrites the target in the current target language with the source string for every
		/// selected row, including rows that already have a target. Like the other handlers that
		/// save, it returns false only when the control was disposed during the save.
		/// </summary>
		private bool onCopySourceToTarget()
		{
			if(!grid.Empty)
			{
				FlushAllEditedData();
				int[] indexes = grid.SelM.SelectedRowIndexes;
				foreach(int index in indexes)
				{
					Candidate candidate = DataBinder[index];
					candidate.SetTargetString(currentTargetLang, candidate.GetSourceString(MQApp.Instance.CurrentProject.SourceLangCode));
				}

				dataBinder.ForceSaveData();
				if(IsDisposed)
					return false;

				UpdateView();
			}
			return true;
		}

		/// <summary>
		/// Replaces the target cell's selection with the selected source content as EditContent
		/// rather than plain text, then moves focus to the target column. Returns true even when
		/// nothing was selected.
		/// </summary>
		private bool onCopySelectionToTarget()
		{
			if(grid.Empty || grid.ActiveRowNum == -1)
				return true;
			IEditBox sourceCell = grid.ActiveRow.SourceCell;
			IEditBox translationCell = grid.ActiveRow.TargetCell;
			if(!sourceCell.HasSelection)
				return true;
			EditContent selec = sourceCell.SelectedContent;
			translationCell.ReplaceSel(selec);
			grid.ActiveColumn = SourceOrTargetOrExamples.Target;
			grid.ActiveRow.FocusItem();
			this.UpdateFormatMenuStates();
			return true;
		}

		/// <summary>
		/// Each selected row is accepted only if checkAlreadyAcceptedSource allows it. If none was
		/// accepted, nothing is saved and the view stays as it is; otherwise the next row becomes
		/// active.
		/// </summary>
		private bool onAcceptAsTerm()
		{
			if(!grid.Empty)
			{
				FlushAllEditedData();
				int[] indexes = grid.SelM.SelectedRowIndexes;

				bool someoneWasAccepted = false;
				foreach(int index in indexes)
				{
					if(checkAlreadyAcceptedSource(index))
					{
						DataBinder[index].Accept();
						someoneWasAccepted = true;
					}
				}
				if(!someoneWasAccepted)
					return true;

				dataBinder.ForceSaveData();
				if(IsDisposed)
					return false;

				UpdateView();
				grid.SelM.ActivateNext();
				texStatusBarInfo.UpdateStatistics();
			}
			return true;
		}

		/// <summary>
		/// Returns true when the row may be accepted. An already accepted candidate always passes.
		/// Otherwise, if an accepted candidate has exactly the same source string, the duplicate
		/// dialog decides, with OK meaning accept. Without duplicates, it passes.
		/// </summary>
		private bool checkAlreadyAcceptedSource(int rowIndex)
		{
			var candidate = DataBinder[rowIndex];
			var projectSourceLngCode = MQApp.Instance.CurrentProject.SourceLangCode;
			var duplicates = getAcceptedCandidates()
				.Where(c => c.GetSourceString(projectSourceLngCode) == candidate.GetSourceString(projectSourceLngCode))
				.ToArray();

			if(candidate.Status == CandidateStatus.Accepted)
				return true;

			if(duplicates.Count() > 0)
			{
				using(var dialog = new DuplicateSourceDialog(projectSourceLngCode, currentTargetLang, duplicates, candidate))
					return dialog.ShowDialog() == DialogResult.OK;
			}

			return true;
		}

		/// <summary>
		/// Drops every selected row without asking, then saves and moves to the next row.
		/// </summary>
		private bool onDrop()
		{
			if(!grid.Empty)
			{
				FlushAllEditedData();
				int[] indexes = grid.SelM.SelectedRowIndexes;
				foreach(int index in indexes)
				{
					DataBinder[index].Drop();
				}

				dataBinder.ForceSaveData();
				if(IsDisposed)
					return false;

				UpdateView();
				grid.SelM.ActivateNext();
				texStatusBarInfo.UpdateStatistics();
			}
			return true;
		}

		private bool onHideUnhideShorter()
		{
			if(grid.Empty)
				return true;

			using(new CursorChanger(Cursors.WaitCursor))
			{
				FlushAllEditedData();
				int selectedCount = grid.SelM.Count;

				// The action is taken from the first selected row: hide if it is not yet hiding
				// shorter candidates. The loop flags a mixed selection as soon as another row's
				// HidingShorter equals hide, meaning its state differs from the first row's.
				bool hide = !DataBinder[grid.SelM.SelectedRowIndexes[0]].HidingShorter;
				bool reloadKeep = false; //1. if all selected are already hiding shorters -> action: hide? no, unhide
				if(selectedCount > 1) //2. if (at least one hidden and at least one not is hiding shorter) -> represent select(all/none) if keep the same, and ask
				{ //3. if all selected are not hiding shorters -> action: hide? yes, unhide
					for(int i = 1; !reloadKeep && i < selectedCount; i++)
					{
						Candidate cur = DataBinder[grid.SelM.SelectedRowIndexes[i]];
						reloadKeep = hide == cur.HidingShorter;
					}
				}

				// For a mixed selection, Yes means hide, No means unhide and Cancel leaves
				// everything unchanged.
				if(reloadKeep) //have to prompt
				{
					DialogResult res;
					using(MixedHidingStatusDialog d = new MixedHidingStatusDialog())
						res = d.ShowDialog();
					if(res == DialogResult.Cancel)
						return true;
					else
						hide = res == DialogResult.Yes;
				}

				foreach(int index in grid.SelM.SelectedRowIndexes)
				{
					Candidate c = DataBinder[index];
					hideUnhideShorter(c, hide);
				}

				// The first selected candidate whose status is not New becomes active after the
				// rebuild, falling back to the first selected one, and is looked up by ID because
				// DataBinder.Init re-creates the row order.
				int restoredID = -1;
				foreach(int index in grid.SelM.SelectedRowIndexes)
				{
					Candidate c = DataBinder[index];
					if(c.Status != CandidateStatus.New)
					{
						restoredID = c.ID;
						break;
					}
				}

				if(restoredID == -1)
					restoredID = DataBinder[grid.SelM.SelectedRowIndexes[0]].ID;

				DataBinder.Init();
				int activeIndex = DataBinder.IXFromID(restoredID);
				grid.Rebuild(activeIndex);
				grid.SelM.ActivateRow(activeIndex);
				// Unlike the other handlers, this one saves after the grid has been rebuilt.
				DataBinder.ForceSaveData();
				if(IsDisposed)
					return false;
				UpdateCommandUI();
			}

			return true;
		}

		private bool onShowStatistics()
		{
			StatisticsReportHelper.Show(this, Document);
			return true;
		}

		/// <summary>
		/// The active candidate absorbs every other selected row. With a single selection nothing
		/// is merged, but the binder is still reinitialised and saved. The grid is then rebuilt at
		/// the kept candidate's new index.
		/// </summary>
		private bool onMergeCandidates()
		{
			if(ActiveItem == null)
				return true;

			Candidate held = ActiveItem;
			FlushAllEditedData();

			foreach(int i in grid.SelM.SelectedRowIndexes)
			{
				if(i != grid.ActiveRowNum)
				{
					held.MergeWith(DataBinder[i]);
				}
			}
			DataBinder.Init();
			DataBinder.ForceSaveData();
			if(IsDisposed)
				return false;

			int activeIndex = DataBinder.IXFromID(held.ID);
			grid.Rebuild(activeIndex);
			grid.SelM.ActivateRow(activeIndex);
			UpdateCommandUI();
			texStatusBarInfo.UpdateStatistics();
			return true;
		}

		private bool onUnmerge()
		{
			if(ActiveItem == null)
				return true;

			// Only a candidate with merged items is changed; otherwise the handler returns true
			// without saving.
			if(ActiveItem.HasMerged())
			{
				int activeID = ActiveItem.ID;
				FlushAllEditedData();
				ActiveItem.Unmerge();
				DataBinder.Init();
				DataBinder.ForceSaveData();
				if(IsDisposed)
					return false;

				int activeIndex = DataBinder.IXFromID(activeID);
				grid.Rebuild(activeIndex);
				grid.SelM.ActivateRow(activeIndex);
				UpdateCommandUI();
				texStatusBarInfo.UpdateStatistics();
			}
			return true;
		}

		/// <summary>
		/// With no selected text the selected candidates' source strings are added; otherwise only
		/// the selected text.
		/// </summary>
		private bool onAddAsStopword()
		{
			if(String.IsNullOrEmpty(SelectedText))
			{
				return onAddCandidateAsStopword();
			}
			else
			{
				return onAddSelectionAsStopword();
			}
		}

		private bool onAddSelectionAsStopword()
		{
			return addAsStopword(StopwordsPhrases.AddedStopwordSource.TEXSelected, getStopwordListInfo(), new string[] { SelectedText });
		}

		private bool onAddCandidateAsStopword()
		{
			return addAsStopword(StopwordsPhrases.AddedStopwordSource.TEXSelected, getStopwordListInfo(), GetSelectedCandidateSourceTexts());
		}

		/// <summary>
		/// The dialog chooses between the current stopword resource and a created one. Cancelling
		/// returns true without adding anything.
		/// </summary>
		private bool onAddDroppedAsStopword()
		{
			using(var dlg = new AddDroppedAsStopWordsForm()
			{
				StopwordsResource = getCurrentStopwordsResourceOrNull(),
				CreatedStopwordsResource = getCreatedStopwordsResourceOrNull()
			})
			{
				if(dlg.ShowDialog() != DialogResult.OK)
					return true;

				addDroppedToStopwordsList(dlg.Result, true);
			}

			return true;
		}

		/// <summary>
		/// Returns early when no candidate is dropped; storeIfCreated is passed on to the list
		/// lookup.
		/// </summary>
		private void addDroppedToStopwordsList(StopwordListSource source, bool storeIfCreated)
		{
			string[] stopwordlines = getDroppedCandidateSources();
			if(stopwordlines == null || stopwordlines.Length == 0)
				return;

			addAsStopword(StopwordsPhrases.AddedStopwordSource.TEXDropped,
				getStopwordListInfoBasedOnSource(source, storeIfCreated),
				stopwordlines);
		}

		/// <summary>
		/// Collects the non-empty source strings of the selected rows; an empty array when there is
		/// no grid or no rows.
		/// </summary>
		private string[] GetSelectedCandidateSourceTexts()
		{
			List<string> cellSource = new List<string>();
			if(grid == null || grid.Empty)
				return cellSource.ToArray();

			foreach(int index in grid.SelM.SelectedRowIndexes)
			{
				Candidate candidate = DataBinder[index];
				string str = candidate.GetSourceString(MQApp.Instance.CurrentProject.SourceLangCode);
				if(!String.IsNullOrEmpty(str))
					cellSource.Add(str);
			}

			return cellSource.ToArray();
		}

		/// <summary>
		/// Source strings of every dropped candidate, in the order of Document.Data.Candidates.
		/// </summary>
		private string[] getDroppedCandidateSources()
		{
			return Document.Data.Candidates
				.Where(c => (c.Status == CandidateStatus.Dropped))
				.Select(c => c.GetSourceString(MQApp.Instance.CurrentProject.SourceLangCode))
				.ToArray();
		}

		#endregion
	}
}
