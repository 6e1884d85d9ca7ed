/*
 * Handles find and replace on translation memory entries, tag-removal menu states, showing search
 * matches, access to the active edit boxes, undo and redo, and a fading overlay that offers a jump
 * back to the last edited row. Replace works on a single position by rebuilding the segment, or
 * hands the stored replaceData positions to Document.ReplaceInTM for a replace-all. Grid edit
 * events feed undoList and redoList, and UndoLast and RedoLast move items between them. After
 * createOverLay sets overlayExists, startGlobalTimer waits 5 seconds and then starts a 100 ms
 * timer that fades and hides the overlay.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.FindReplace;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.Import;
using RentaZo.Utils.Gui;
using Microsoft.Extensions.DependencyInjection;
using DialogResult = System.Windows.Forms.DialogResult;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory.GUI.DirectEdit;

public partial class TMDirectEditControlEx : AddTermEnabledControl, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IUndoable
{
	/// <summary>
	/// Side 1 means the source segment and any other value means the target. When ReplaceAll is set
	/// and replaceData is present, the whole operation goes to the document. Otherwise only the
	/// range at pos is rebuilt, and the method returns true only if that segment was actually
	/// replaced.
	/// </summary>
	public bool Replace(DocumentEditPosition pos, ReplaceOptions replaceOptions, out bool formattingSpoiled)
	{
		formattingSpoiled = false;
		int row = pos.Row;
		EditedTMEntry editedTMEntry = dataBinder[row];
		Segment segment = ((pos.Side == 1) ? editedTMEntry.Entry.SourceSegment : editedTMEntry.Entry.TargetSegment);
		// Replace-all path: the stored positions, search text and settings are used, and only the
		// replacement text comes from replaceOptions.
		if (ReplaceAll && replaceData != null)
		{
			if (!replaceOptions.AllowReplacementsInSource)
			{
				// Only the first stored position is checked. Side 0 is turned into 2 so the
				// replace covers the target only, and a source-only start (side 1) refuses the
				// replace.
				DocumentEditPosition documentEditPosition = replaceData.Positions.FirstOrDefault();
				if (documentEditPosition != null && documentEditPosition.Side == 0)
				{
					documentEditPosition.Side = 2;
				}
				if (documentEditPosition != null && documentEditPosition.Side == 1)
				{
					return false;
				}
			}
			replaceData.Replacement = replaceOptions.Replacement;
			Document.ReplaceInTM(replaceData.Positions, replaceData.WhatToReplace, replaceData.Replacement, replaceData.SearchSettings, replaceData.StartPos, ReplaceAll, replaceData.WrapAround, tmEditGrid.RowCount);
			// Passes null rather than one row index, because a replace-all can touch many rows.
			Bridarix.Utils.InvokeHelper.SyncInvoke(this, delegate
			{
				refreshDataFromWindowOnEdits(null);
			});
			formattingSpoiled = false;
			return true;
		}
		// Single-position path: a source position is refused unless replacements in the source are
		// allowed.
		if (!replaceOptions.AllowReplacementsInSource && pos.Side == 1)
		{
			return false;
		}
		// ReplaceSubstring returns null when the replacement cannot be made. This first try keeps
		// formatting when SaveFormatting is set.
		Segment segment2 = SegmentBuilder.ReplaceSubstring(segment, replaceOptions.Replacement, pos.Range, replaceOptions.MatchCase, replaceOptions.SaveFormatting, out formattingSpoiled);
		bool flag = segment2 != null;
		// On failure, the user is asked only when AskOrWarnIfProblem is set. Yes retries without
		// keeping formatting and No gives up. Without that option a null result simply fails with
		// no prompt.
		if (!flag && replaceOptions.AskOrWarnIfProblem)
		{
			if (System.Windows.Forms.MessageBox.Show(((ContainerControl)this).ParentForm, RentaZoResourceManager.Instance.GetString("FindReplace.SpoilFormattingQuestion"), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				segment2 = SegmentBuilder.ReplaceSubstring(segment, replaceOptions.Replacement, pos.Range, replaceOptions.MatchCase, false, out formattingSpoiled);
				flag = segment2 != null;
			}
			else
			{
				flag = false;
			}
		}
		if (flag)
		{
			if (pos.Side == 1)
			{
				editedTMEntry.Entry.SourceSegment = segment2;
			}
			else
			{
				editedTMEntry.Entry.TargetSegment = segment2;
			}
			// NeedsCommit marks the entry for saving, and SourceChanged is set only for
			// source-side edits.
			editedTMEntry.NeedsCommit = true;
			if (pos.Side == 1)
			{
				editedTMEntry.SourceChanged = true;
			}
			// The document is updated before the view is refreshed, and only the edited row is
			// redrawn.
			Document.ModifyEntry(editedTMEntry, row, true);
			Bridarix.Utils.InvokeHelper.SyncInvoke(this, delegate
			{
				refreshDataFromWindowOnEdits(new int[] { row });
			});
			IEditBox eb = ActiveEditBox;
			// Maps the grid's active column onto the same 1 (source) and 2 (target) numbering as
			// pos.Side so the two can be compared.
			int sourceOrTarget2 = ((tmEditGrid.ActiveColumn == SourceOrTarget.Source) ? 1 : 2);
			if (ActiveRowIndex == pos.Row && sourceOrTarget2 == pos.Side && eb != null)
			{
				Bridarix.Utils.InvokeHelper.SyncInvoke(this, delegate
				{
					// Puts the caret just after the inserted text. For example, CharPos 5 with the
					// replacement "abc" gives caret 8.
					eb.TrackedSetCaret(pos.CharPos + replaceOptions.Replacement.Length);
				});
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rebinds the grid row to the current entry in dataBinder. If the grid returns no row for the
	/// index, only the menu states are refreshed.
	/// </summary>
	private void UpdateGui(int rowIx)
	{
		TMEditRow row = tmEditGrid.GetRow(rowIx);
		if (row != null)
		{
			EditedTMEntry editedTMEntry = dataBinder[rowIx];
			row.Data = editedTMEntry;
			row.OriginalNumber = editedTMEntry.Entry.Key;
		}
		UpdateTMMenuStates();
	}

	public void StartSearch()
	{
		// Flushes the active row's pending edits before a search starts.
		SaveActiveRow();
	}

	public void EndOfFindReplaceOperation()
	{
		// With replaceData cleared, the next Replace takes the single-position path.
		replaceData = null;
	}

	private void createContextMenu()
	{
		// RemoveAllTags is enabled here only when no row is active. The other tag commands are
		// always enabled.
		if (tmEditGrid.ActiveRow == null)
		{
			commandBindingTable[AppCommands.RemoveAllTags].IsEnabled = true;
		}
		commandBindingTable[AppCommands.TMFlag].IsEnabled = true;
		commandBindingTable[AppCommands.TMRemoveSelectedTags].IsEnabled = true;
		commandBindingTable[AppCommands.TMRemoveFormatTags].IsEnabled = true;
		commandBindingTable[AppCommands.TMRemoveInlineTags].IsEnabled = true;
	}

	private void m_TMRemoveAllTags_Click(object sender, EventArgs e)
	{
		// For mouse clicks only a left click removes tags; other activations always remove them.
		if (!(e is MouseEventArgs mouseEventArgs) || mouseEventArgs.Button == MouseButtons.Left)
		{
			onRemoveTags();
		}
	}

	/// <summary>
	/// With fewer than two selected rows, each command is enabled from the tag counts of both
	/// segments combined. For example, 0 inline tags in the source and 2 in the target enables
	/// RemoveInlineTags. With several rows selected, only TMRemoveTags is forced on and the others
	/// keep their state. Returns the TMRemoveTags state.
	/// </summary>
	private bool enableRemoveTagsMenuForOneRow(TMEntry entry)
	{
		if (tmEditGrid.SelM.Count < 2)
		{
			if (entry.SourceSegment.FinalView.NumberOfTags + entry.TargetSegment.FinalView.NumberOfTags > 0)
			{
				commandBindingTable[AppCommands.TMRemoveAllTags].IsEnabled = true;
				commandBindingTable[AppCommands.TMRemoveTags].IsEnabled = true;
			}
			else
			{
				commandBindingTable[AppCommands.TMRemoveAllTags].IsEnabled = false;
				commandBindingTable[AppCommands.TMRemoveTags].IsEnabled = false;
			}
			if (entry.SourceSegment.FinalView.NumberOfInlineTags + entry.TargetSegment.FinalView.NumberOfInlineTags > 0)
			{
				commandBindingTable[AppCommands.TMRemoveInlineTags].IsEnabled = true;
			}
			else
			{
				commandBindingTable[AppCommands.TMRemoveInlineTags].IsEnabled = false;
			}
			if (entry.SourceSegment.FinalView.NumberOfStructuralTags + entry.TargetSegment.FinalView.NumberOfStructuralTags > 0)
			{
				commandBindingTable[AppCommands.TMRemoveFormatTags].IsEnabled = true;
			}
			else
			{
				commandBindingTable[AppCommands.TMRemoveFormatTags].IsEnabled = false;
			}
		}
		else
		{
			commandBindingTable[AppCommands.TMRemoveTags].IsEnabled = true;
		}
		return commandBindingTable[AppCommands.TMRemoveTags].IsEnabled;
	}

	public void ShowMatch(FindResult result)
	{
		// Does nothing for a null or not-found result.
		if (result == null || result.IsNotFound)
		{
			return;
		}
		try
		{
			// The flag applies only while the active row is changed here, and the finally block
			// resets it even if selecting the match throws.
			tmEditGrid.KeepSelectionIfNewRowIsInRange = true;
			tmEditGrid.ActiveRowNum = result.Range.RowIx;
			TMEditRow activeRow = tmEditGrid.ActiveRow;
			activeRow.ActiveColumn = ((result.Origin.Type == FindWhereScope.Source) ? SourceOrTarget.Source : SourceOrTarget.Target);
			CharRange charRange = result.Range.CharRange;
			activeRow.ActiveEB.SetSelection(charRange.Start.Value, charRange.End.Value);
			// Clears the selection in the other cell so that only the match stays selected.
			if (activeRow.ActiveColumn == SourceOrTarget.Source)
			{
				activeRow.TargetCell.ClearSelection();
			}
			else
			{
				activeRow.SourceCell.ClearSelection();
			}
		}
		finally
		{
			tmEditGrid.KeepSelectionIfNewRowIsInRange = false;
		}
	}

	public Point GetGridTopRightInScreenPosition()
	{
		// Converts the point at panelGrid.Right on the top edge from panelGrid's client
		// coordinates to screen coordinates.
		return panelGrid.PointToScreen(new Point(panelGrid.Right, 0));
	}

	public string SelectedText
	{
		get
		{
			// An ActiveRowNum of -1 means no active row, so an empty string is returned.
			if (tmEditGrid.ActiveRowNum == -1)
			{
				return "";
			}
			return tmEditGrid.ActiveRow.ActiveEB.SelectedContent.Text;
		}
	}

	public void SaveActiveRow()
	{
		if (tmEditGrid.ActiveRowNum != -1)
		{
			flushRow(tmEditGrid.ActiveRowNum);
		}
	}

	public override bool SupportsAddTerm => true;

	public IEditBox ActiveEditBox
	{
		get
		{
			if (tmEditGrid.ActiveRow == null)
			{
				return null;
			}
			return tmEditGrid.ActiveRow.ActiveEB;
		}
	}

	/// <summary>
	/// Overwrite mode is not supported: the getter always returns false and the setter ignores the
	/// value.
	/// </summary>
	public bool OverwriteMode
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	public IEditBox FocusedActiveEditBox
	{
		get
		{
			// Returns the active edit box only while it has keyboard focus, otherwise null.
			if (tmEditGrid.ActiveRow != null && tmEditGrid.ActiveRow.ActiveEB != null && (tmEditGrid.ActiveRow.ActiveEB as Control).Focused)
			{
				return tmEditGrid.ActiveRow.ActiveEB;
			}
			return null;
		}
	}

	public ReadOnlyCollection<TagDefinitionElement> SupportedInlineTags => null;

	public IEditBox EbSource
	{
		get
		{
			// With no active row there is no cell to return.
			if (tmEditGrid.ActiveRowNum == -1)
			{
				return null;
			}
			return tmEditGrid.ActiveRow.SourceCell;
		}
	}

	public IEditBox EbTarget
	{
		get
		{
			if (tmEditGrid.ActiveRowNum == -1)
			{
				return null;
			}
			return tmEditGrid.ActiveRow.TargetCell;
		}
	}

	public SourceOrTarget ActiveColumn
	{
		set
		{
			// Does nothing while there is no grid or no active row. Otherwise it switches the
			// column, focuses it and updates the format menus.
			if (tmEditGrid != null && tmEditGrid.ActiveRow != null)
			{
				tmEditGrid.ActiveColumn = value;
				tmEditGrid.ActiveRow.FocusItem();
				UpdateFormatMenuStates();
			}
		}
	}

	public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;

	public int UndoListLength => undoList.Count;

	public IUndoRedoItem GetUndoListItem(int ix)
	{
		return undoList[ix];
	}

	/// <summary>
	/// Expects maintainUndoRedo to be set and undoList to be non-empty. For a TMUREditItem, it
	/// switches the recorded row to the recorded column and replays the undo in that edit box. Any
	/// other item type is only moved from undoList to redoList.
	/// </summary>
	public void UndoLast()
	{
		if (!maintainUndoRedo)
		{
			throw new InvalidCastException("UndoLast called but no Undo/Redo info maintained");
		}
		IUndoRedoItem undoRedoItem = undoList[undoList.Count - 1];
		if (undoRedoItem is TMUREditItem)
		{
			TMUREditItem tMUREditItem = undoRedoItem as TMUREditItem;
			int rowNum = tMUREditItem.RowNum;
			SourceOrTarget sourceOrTarget = tMUREditItem.SourceOrTarget;
			TMEditRow row = tmEditGrid.GetRow(rowNum);
			row.ActiveColumn = sourceOrTarget;
			IEditBox active = tmEditGrid.GetRow(rowNum).ActiveEB;
			active.Undo(tMUREditItem.RowUndoRedoItem.EbUndoRedoList);
		}
		undoList.RemoveAt(undoList.Count - 1);
		redoList.Add(undoRedoItem);
		if (this.UndoRedoListChanged != null)
		{
			this.UndoRedoListChanged();
		}
	}

	public int RedoListLength => redoList.Count;

	/// <summary>
	/// Segments come back in the order given by GetSelectedRowIndexes.
	/// </summary>
	public List<Segment> GetSelectedSourceSegments()
	{
		return (from i in GetSelectedRowIndexes()
			select dataBinder[i].Entry.SourceSegment).ToList();
	}

	public List<Segment> GetSelectedTargetSegments()
	{
		return (from i in GetSelectedRowIndexes()
			select dataBinder[i].Entry.TargetSegment).ToList();
	}

	/// <summary>
	/// A null grid makes the lifted comparison false.
	/// </summary>
	public bool HasSelectedRows => tmEditGrid?.SelectionLength > 0;

	public IUndoRedoItem GetRedoListItem(int ix)
	{
		return redoList[ix];
	}

	/// <summary>
	/// Mirror of UndoLast: it takes the last redo item, replays it in the recorded row and column,
	/// and moves it back onto undoList.
	/// </summary>
	public void RedoLast()
	{
		if (!maintainUndoRedo)
		{
			throw new InvalidCastException("RedoLast called but no Undo/Redo info maintained");
		}
		IUndoRedoItem undoRedoItem = redoList[redoList.Count - 1];
		if (undoRedoItem is TMUREditItem)
		{
			TMUREditItem tMUREditItem = undoRedoItem as TMUREditItem;
			int rowNum = tMUREditItem.RowNum;
			SourceOrTarget sourceOrTarget = tMUREditItem.SourceOrTarget;
			TMEditRow row = tmEditGrid.GetRow(rowNum);
			row.ActiveColumn = sourceOrTarget;
			IEditBox active = tmEditGrid.GetRow(rowNum).ActiveEB;
			active.Redo(tMUREditItem.RowUndoRedoItem.EbUndoRedoList);
		}
		redoList.RemoveAt(redoList.Count - 1);
		undoList.Add(undoRedoItem);
		if (this.UndoRedoListChanged != null)
		{
			this.UndoRedoListChanged();
		}
	}

	/// <summary>
	/// Freezing the undo UI is not supported here; the call does nothing.
	/// </summary>
	public void SetUndoUIFreeze(bool freezUpdate)
	{
	}

	/// <summary>
	/// Every row edit enables Commit and New (unless the grid is in duplicate mode), bumps
	/// CommitNumber and reports the change, even when no undo history is kept. Only
	/// TMDirectEditRowUndoRedoItem instances are recorded.
	/// </summary>
	private void tmEditGrid_undoRedoEvent(int rowNum, IRowUndoRedoItem ruri)
	{
		commandBindingTable["TMCommit"].IsEnabled = true;
		newAllowed = true;
		commandBindingTable["TMNew"].IsEnabled = !tmEditGrid.DuplicateMode && newAllowed;
		Document.CommitNumber++;
		onCommitNumberChanged(true);
		if (!maintainUndoRedo)
		{
			return;
		}
		TMDirectEditRowUndoRedoItem tMDirectEditRowUndoRedoItem = ruri as TMDirectEditRowUndoRedoItem;
		if (tMDirectEditRowUndoRedoItem == null)
		{
			return;
		}
		// A new edit makes the redo history invalid.
		redoList.Clear();
		bool flag;
		TMUREditItem tMUREditItem = null;
		// Merges into the last undo item only if it is for the same row and the row item agrees.
		// For example, two edits in row 3 can become one undo step, while a following edit in row
		// 4 starts a new item.
		if (undoList.Count == 0)
		{
			flag = false;
		}
		else
		{
			tMUREditItem = undoList[undoList.Count - 1] as TMUREditItem;
			if (tMUREditItem == null || tMUREditItem.RowNum != rowNum)
			{
				flag = false;
			}
			else
			{
				flag = ruri.CanMergeWithPrevious(tMUREditItem.RowUndoRedoItem);
			}
		}
		if (flag)
		{
			tMUREditItem.RowUndoRedoItem.MergeIntoMe(ruri);
		}
		else
		{
			undoList.Add(new TMUREditItem(rowNum, tMDirectEditRowUndoRedoItem.SourceOrTarget, tMDirectEditRowUndoRedoItem));
		}
		if (this.UndoRedoListChanged != null)
		{
			this.UndoRedoListChanged();
		}
	}

	/// <summary>
	/// Builds a 200×100 panel at the grid's top-right corner, shifted left by the scroll-bar width.
	/// The top half holds lblContinue (docked, 50 px) and the bottom half holds lblClickHere (top
	/// 50, height 50). overlayExists lets the timer methods act.
	/// </summary>
	private void createOverLay()
	{
		pnlJumpToLastEdited = new Panel();
		pnlJumpToLastEdited.Width = 200;
		pnlJumpToLastEdited.Height = 100;
		pnlJumpToLastEdited.BorderStyle = BorderStyle.FixedSingle;
		panelGrid.Controls.Add(pnlJumpToLastEdited);
		pnlJumpToLastEdited.Top = tmEditGrid.Top;
		pnlJumpToLastEdited.Left = tmEditGrid.Width - pnlJumpToLastEdited.Width - SystemInformation.VerticalScrollBarWidth;
		pnlJumpToLastEdited.BackColor = Color.White;
		lblContinue = new Label();
		lblContinue.AutoSize = false;
		lblContinue.Dock = DockStyle.Top;
		lblContinue.BorderStyle = BorderStyle.None;
		lblContinue.Text = RentaZoResourceManager.Instance.GetString("TranslationMemory.DirectEdit.ContinueWork");
		lblContinue.Font = new Font("Segoe UI Semibold", 12f, FontStyle.Bold);
		lblContinue.Height = pnlJumpToLastEdited.Height / 2;
		lblContinue.Padding = new Padding(10, 10, 0, 0);
		lblClickHere = new Label();
		lblClickHere.AutoSize = false;
		lblClickHere.Top = lblContinue.Height;
		lblClickHere.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		lblClickHere.BorderStyle = BorderStyle.None;
		lblClickHere.Text = RentaZoResourceManager.Instance.GetString("TranslationMemory.DirectEdit.JumpToLastEdited");
		lblClickHere.Font = new Font("Segoe UI Semibold", 9f, FontStyle.Regular);
		lblClickHere.Padding = new Padding(10, 10, 0, 0);
		lblClickHere.BorderStyle = BorderStyle.None;
		lblClickHere.BringToFront();
		lblClickHere.Width = pnlJumpToLastEdited.Width;
		lblClickHere.Height = pnlJumpToLastEdited.Height - lblContinue.Height;
		lblContinue.BackColor = Color.White;
		lblClickHere.BackColor = Color.White;
		pnlJumpToLastEdited.Controls.Add(lblContinue);
		pnlJumpToLastEdited.Controls.Add(lblClickHere);
		pnlJumpToLastEdited.BringToFront();
		pnlJumpToLastEdited.Visible = true;
		overlayExists = true;
	}

	private void jumpToLastEdited()
	{
		// Jumps only when lastActiveRow is a valid row index, and then activates the target
		// column.
		if (lastActiveRow != -1 && tmEditGrid.RowCount > lastActiveRow)
		{
			tmEditGrid.JumpToRow(lastActiveRow);
			tmEditGrid.ActiveRow.ActiveColumn = SourceOrTarget.Target;
		}
	}

	/// <summary>
	/// Starts the fade timer: each 100 ms tick lightens the label text.
	/// </summary>
	private void hideOverLay()
	{
		if (overlayExists)
		{
			hideOverlayTimer = new Timer();
			hideOverlayTimer.Tick += hideOverlayTimer_Tick;
			hideOverlayTimer.Interval = 100;
			hideOverlayTimer.Enabled = true;
			hideOverlayTimer.Start();
		}
	}

	/// <summary>
	/// Waits 5 seconds before starting the fade. The timer stops and unhooks itself on its first
	/// tick, so it fires once.
	/// </summary>
	private void startGlobalTimer()
	{
		if (overlayExists)
		{
			globalTimer = new Timer();
			globalTimer.Tick += globalTimer_Tick;
			globalTimer.Interval = 5000;
			globalTimer.Enabled = true;
			globalTimer.Start();
		}
	}

	private void globalTimer_Tick(object sender, EventArgs e)
	{
		if (overlayExists)
		{
			globalTimer.Stop();
			globalTimer.Tick -= globalTimer_Tick;
			globalTimer = null;
			hideOverLay();
		}
	}

	private void hideOverlayTimer_Tick(object sender, EventArgs e)
	{
		if (overlayExists)
		{
			// Each tick adds 10 to the R, G and B of both labels' text colour. It stops once
			// lblClickHere's red value plus 10 would pass 255. For example, starting from 0, the
			// values reach 250 after 25 ticks, and the next tick hides the panel and detaches the
			// jump click handlers.
			int num = 10;
			if ((int)lblClickHere.ForeColor.R + num > Color.White.R)
			{
				hideOverlayTimer.Stop();
				pnlJumpToLastEdited.Visible = false;
				hideOverlayTimer.Tick -= hideOverlayTimer_Tick;
				hideOverlayTimer = null;
				pnlJumpToLastEdited.Click -= jumpToLastEdited_Click;
				lblClickHere.Click -= jumpToLastEdited_Click;
				lblContinue.Click -= jumpToLastEdited_Click;
			}
			else
			{
				lblClickHere.ForeColor = Color.FromArgb(lblClickHere.ForeColor.R + num, lblClickHere.ForeColor.G + num, lblClickHere.ForeColor.B + num);
				lblContinue.ForeColor = Color.FromArgb(lblContinue.ForeColor.R + num, lblContinue.ForeColor.G + num, lblContinue.ForeColor.B + num);
			}
		}
	}

	private void deActivateTexBox(TextBox txt)
	{
		// Shifts the box by one pixel only when it still has a 3D border, so repeated calls do not
		// move it again.
		if (txt.BorderStyle == BorderStyle.Fixed3D)
		{
			txt.Top++;
			txt.Left++;
		}
		txt.BackColor = pnlDetails.BackColor;
		txt.BorderStyle = BorderStyle.None;
	}

	private void lnkAddCustomField_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		telemetryLogger?.TrackEvent(new TelemetryEvents.AddCustomFieldLinkClickedEvent());
		using TMEditCustomFieldForm tMEditCustomFieldForm = new TMEditCustomFieldForm();
		tMEditCustomFieldForm.EditOnly = false;
		tMEditCustomFieldForm.InitData(TMFunctions.GetMetaScheme(Document.TMGLobalInfo), new TMPropertyType(), true);
		if (tMEditCustomFieldForm.ShowDialog(this) == DialogResult.OK)
		{
			TMMetaScheme metaScheme = TMFunctions.GetMetaScheme(Document.TMGLobalInfo);
			metaScheme.Add(tMEditCustomFieldForm.myProperty);
			TMFunctions.SetMetaScheme(Document.TMGLobalInfo, metaScheme);
			tmCustomPropertyValuesControl.TMScheme = TMFunctions.GetMetaScheme(Document.TMGLobalInfo);
			tmEditorFilterSortingControl1.TMMetaScheme = tmCustomPropertyValuesControl.TMScheme;
		}
	}

	private void lnkReplaceMeta_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		onReplaceMeta();
	}

	/// <summary>
	/// A whole text in double or single quotes that contains a space becomes one token without its
	/// quotes. Otherwise single quotes become double quotes and the text is split on spaces, commas
	/// and semicolons, dropping empty pieces. For example, "a, b;c" gives a, b and c. Returns null
	/// when no token remains, such as for " ,;".
	/// </summary>
	private string[] split(string text)
	{
		if ((text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\"") && text.Contains(" ")) || (text.StartsWith("'") && text.EndsWith("'") && text.Contains(" ")))
		{
			return new string[1] { text.Substring(1, text.Length - 2) };
		}
		text = text.Replace('\'', '"');
		List<string> list = new List<string>();
		string text2 = "";
		for (int i = 0; i != text.Length; i++)
		{
			switch (text[i])
			{
			case ' ':
			case ',':
			case ';':
				if (text2.Length != 0)
				{
					list.Add(text2);
				}
				text2 = "";
				break;
			default:
				text2 += text[i];
				break;
			}
		}
		if (text2.Length != 0)
		{
			list.Add(text2);
		}
		string[] array = new string[list.Count];
		for (int j = 0; j != list.Count; j++)
		{
			array[j] = list[j];
		}
		if (array.Length != 0)
		{
			return array;
		}
		return null;
	}

	/// <summary>
	/// Returns an empty string for null or no elements. A single element containing a space is
	/// wrapped in double quotes in the caller's array, so that split reads it back as one token.
	/// Elements are separated by joiner.
	/// </summary>
	private string join(string[] elements)
	{
		string text = "";
		if (elements == null || elements.Length == 0)
		{
			return text;
		}
		if (elements.Length == 1 && elements[0].Contains(" "))
		{
			elements[0] = "\"" + elements[0] + "\"";
		}
		for (int i = 0; i != elements.Length; i++)
		{
			if (text.Length != 0)
			{
				text += joiner;
			}
			text += elements[i];
		}
		return text;
	}

	private void lbl_TextChanged(object sender, EventArgs e)
	{
		Label label = sender as Label;
		// Shows the full text as a tooltip only when the label is too narrow for it, and clears
		// the tooltip otherwise.
		if (label.Width < label.PreferredWidth)
		{
			toolTip.SetToolTip(label, label.Text);
		}
		else
		{
			toolTip.SetToolTip(label, string.Empty);
		}
	}
}
