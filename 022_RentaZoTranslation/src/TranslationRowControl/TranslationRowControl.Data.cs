using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.QA;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Translation
{
	/// <summary>
	/// The row's data: what the grid hands in (Data), what the view changed since (Dirty), and the
	/// changes the hosts make through the row, each reported as a row-level undo item.
	/// </summary>
	public partial class TranslationRowControl
	{
		private bool dirty;
		private bool sourceEditMode;

		/// <summary>
		/// Setting shows the row's data afresh (and forgets the auto-pick hits and highlights of the
		/// row shown before); reading writes the edited boxes back into EditableData first, so the grid
		/// hands the binder what the view shows.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TranslationGridData Data
		{
			get
			{
				if (data != null)
				{
					if (ebTarget.Dirty)
						data.EditableData.Target = SegmentConverter.Content2Segment(ebTarget.TrackedContent);
					if (sourceEditMode && ebSource.Dirty)
						data.EditableData.EditedSource = SegmentConverter.Content2Segment(ebSource.TrackedContent);
				}
				return data;
			}
			set
			{
				data = value;
				sourceEditMode = false;
				apStoredHits.Clear();
				// The new data's decoration holds the highlights stored so far.
				sourceHilites.Clear();
				targetHilites = null;
				showData();
			}
		}

		private void showData()
		{
			ebSource.ReadOnly = true;
			if (data == null)
			{
				ebSource.SetContent(EditContent.EmptyContent, sourceRTL);
				ebTarget.SetContent(EditContent.EmptyContent, targetRTL);
			}
			else
			{
				RowDecoration decoration = data.Decoration;
				ebSource.SetContent(SegmentConverter.Segment2Content(data.Source, data.UserIndices), sourceRTL);
				ebTarget.SetContent(SegmentConverter.Segment2Content(data.EditableData.Target, data.UserIndices), targetRTL,
					false, false, decoration.GrammarIgnoreOnce);
				ebTarget.ReadOnly = data.ReadOnly;
				if (data.SpellingEnabled)
				{
					ebTarget.SpellingErrors = decoration.SpellingErrors;
					ebTarget.GrammarErrors = decoration.GrammarErrors == null ? null : new List<RentaZo.CoreStructures.RowDecorations.GrammarErrorWithIgnoreOnce>(decoration.GrammarErrors);
				}
				refreshAllHilites();
			}
			ebSource.Dirty = false;
			ebTarget.Dirty = false;
			dirty = false;
			updateBgColor();
			UpdateStatusCtrl();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Dirty => dirty || ebTarget.Dirty || (sourceEditMode && ebSource.Dirty);

		public void ClearDirty()
		{
			dirty = false;
			ebTarget.Dirty = false;
			ebSource.Dirty = false;
		}

		/// <summary>After an undo that names the row: the editable data is taken again from the stored row, then nothing is dirty.</summary>
		public void ClearDirty(TranslationRow stored)
		{
			if (data != null && stored != null)
			{
				EditableRowData from = new EditableRowData(stored), ed = data.EditableData;
				ed.EditedSource = from.EditedSource; ed.SourceRanges = from.SourceRanges; ed.InvalidSourceRanges = from.InvalidSourceRanges;
				ed.Target = from.Target; ed.TargetRanges = from.TargetRanges; ed.InvalidTargetRanges = from.InvalidTargetRanges;
				ed.Comments = from.Comments; ed.Locked = from.Locked; ed.TranslationState = from.TranslationState;
				ed.InsertedMatch = from.InsertedMatch; ed.AutoPropagateDisabled = from.AutoPropagateDisabled;
			}
			ClearDirty();
			UpdateStatusCtrl();
		}

		/// <summary>The row's state as the view has it: partially edited since the first edit.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsPartiallyEditedInView => data != null && data.EditableData.TranslationState == TranslationStates.PartiallyEdited;

		private void changed(IRowUndoRedoItem urItem)
		{
			dirty = true;
			UpdateStatusCtrl();
			UndoRedoChanged?.Invoke(this, urItem);
		}

		/// <summary>The first keystroke in the target makes the row partially edited.</summary>
		private void ebTarget_FirstEdit()
		{
			if (data == null || data.EditableData.TranslationState == TranslationStates.PartiallyEdited)
				return;
			data.EditableData.TranslationState = TranslationStates.PartiallyEdited;
			dirty = true;
			UpdateStatusCtrl();
			StateChangedToEdited?.Invoke(this);
		}

		#region Target changes from the hosts

		/// <summary>Replaces the whole target; setDirty marks it for saving, caretAtStart places the caret.</summary>
		public void ReplaceTarget(Segment target, bool setDirty, bool caretAtStart)
		{
			ReplaceTarget(SegmentConverter.Segment2Content(target, data?.UserIndices), setDirty, caretAtStart);
		}

		public void ReplaceTarget(EditContent target, bool setDirty, bool caretAtStart)
		{
			bool wasDirty = ebTarget.Dirty;
			ebTarget.ReplaceAll(target, caretAtStart);
			ebTarget.Dirty = wasDirty || setDirty;
		}

		/// <summary>Inserts at the caret of the target, over its selection.</summary>
		public void ReplaceInTarget(string text)
		{
			ebTarget.ReplaceSel(text);
		}

		public void ReplaceInTarget(Segment segment)
		{
			ebTarget.ReplaceSel(SegmentConverter.Segment2Content(segment, data?.UserIndices));
		}

		public void SetTranslationStateInView(ushort translationState)
		{
			if (data == null || data.EditableData.TranslationState == translationState) return;
			ushort before = data.EditableData.TranslationState;
			data.EditableData.TranslationState = translationState;
			changed(new RowStateUndoRedoItem(before, translationState));
		}

		public void SetInsertedMatchInView(InsertedMatch insertedMatch)
		{
			if (data == null) return;
			InsertedMatch before = data.EditableData.InsertedMatch;
			data.EditableData.InsertedMatch = insertedMatch;
			changed(new RowMatchRateUndoRedoItem(before, insertedMatch));
		}

		public void ToggleAutoPropagateEnable()
		{
			if (data == null) return;
			bool before = data.EditableData.AutoPropagateDisabled;
			data.EditableData.AutoPropagateDisabled = !before;
			changed(new RowAutoPropagateEnableItem(before));
		}

		/// <summary>The lock icon of the status control toggles the row's lock.</summary>
		private void statusCtrl_LockChanged(object sender, bool newLock)
		{
			if (data == null || data.EditableData.Locked == newLock) return;
			if (!data.CanLockSegments)
			{
				UpdateStatusCtrl();
				return;
			}
			data.EditableData.Locked = newLock;
			changed(new RowLockedUndoRedoItem(!newLock));
			ebTarget.ReadOnly = data.ReadOnly;
			updateBgColor();
			NotifyToggleLocked?.Invoke();
		}

		#endregion

		#region Row-level undo

		public void RowLevelUndo(IRowUndoRedoItem item)
		{
			applyRowLevel(item, true);
		}

		public void RowLevelRedo(IRowUndoRedoItem item)
		{
			applyRowLevel(item, false);
		}

		/// <summary>
		/// Puts back the state before (undo) or after (redo) the item. Text edits go back through the
		/// box they were made in; the rest is the row's editable data.
		/// </summary>
		private void applyRowLevel(IRowUndoRedoItem item, bool undo)
		{
			if (item is RowEditUndoRedoItem edit)
			{
				IEditBox eb = sourceEditMode ? ebSource : ebTarget;
				if (undo) eb.Undo(edit.EbUndoRedoList);
				else eb.Redo(edit.EbUndoRedoList);
				return;
			}
			if (data == null) return;
			EditableRowData ed = data.EditableData;
			switch (item)
			{
				case RowStateUndoRedoItem state:
					ed.TranslationState = undo ? state.StateBefore : state.StateAfter;
					break;
				case RowMatchRateUndoRedoItem match:
					ed.InsertedMatch = undo ? match.MatchBefore : match.MatchAfter;
					break;
				case RowLockedUndoRedoItem locked:
					ed.Locked = undo ? locked.Before : locked.After;
					ebTarget.ReadOnly = data.ReadOnly;
					break;
				case RowAutoPropagateEnableItem autoPropagate:
					ed.AutoPropagateDisabled = undo ? autoPropagate.Before : autoPropagate.After;
					break;
				case RowCommentUndoRedoItem comment:
					Comment[] comments = undo ? comment.CommentBefore : comment.CommentAfter;
					ed.Comments = comments == null ? new List<Comment>() : new List<Comment>(comments);
					(comment.IsSourceOrTarget == SourceOrTarget.Source ? ebSource : ebTarget).HLList = undo ? comment.HLBefore : comment.HLAfter;
					SignalCommentsChanged?.Invoke();
					break;
			}
			dirty = true;
			updateBgColor();
			UpdateStatusCtrl();
		}

		#endregion

		#region Editing the source

		/// <summary>The source box becomes editable; its text is saved as EditedSource when the mode ends.</summary>
		public void EnterEditSourceMode()
		{
			if (data == null || sourceEditMode) return;
			sourceEditMode = true;
			ebSource.Dirty = false;
			ebSource.ReadOnly = false;
			ebSource.SetFocus();
		}

		public void ExitEditSourceMode()
		{
			if (!sourceEditMode) return;
			if (ebSource.Dirty && data != null)
			{
				data.EditableData.EditedSource = SegmentConverter.Content2Segment(ebSource.TrackedContent);
				dirty = true;
			}
			sourceEditMode = false;
			ebSource.Dirty = false;
			ebSource.ReadOnly = true;
			EditSourceModeExited?.Invoke();
		}

		#endregion

		/// <summary>The QA unit of the row as the view shows it (unsaved edits included).</summary>
		public CheckableUnit GetQACheckableUnitFromView(TagDefinition tagDefinition, Segment precedingSegment, Segment followingSegment, string contextId)
		{
			TranslationGridData d = Data;
			Segment source = d.EditableData.EditedSource ?? d.Source;
			return new CheckableUnit(source, d.EditableData.Target, new ReadOnlyCollection<Comment>(d.EditableData.Comments),
				d.Decoration.GetLooselyDefinedMaxCharLength(), d.ID, d.Decoration.TargetSubSegmentLookupInfos, tagDefinition,
				rowNumber, CheckableUnit.UnitSources.Document, precedingSegment, followingSegment, contextId);
		}

		#region Status control

		/// <summary>Shows the row's current state, match rate, lock and notes in the status control.</summary>
		public void UpdateStatusCtrl()
		{
			if (data == null)
			{
				statusCtrl.DataSource = null;
				return;
			}
			EditableRowData ed = data.EditableData;
			TranslationSegmentStatus status = new TranslationSegmentStatus();
			status.TranslationState = toStatusState(ed.TranslationState);
			status.MachineTranslated = ed.TranslationState == TranslationStates.MachineTranslated;
			status.MatchRate = ed.InsertedMatch != null ? ed.InsertedMatch.MatchRate : data.Decoration.MatchRate;
			status.MultipleExactMatches = ed.InsertedMatch != null ? ed.InsertedMatch.MultipleExactMatches : data.Decoration.MultipleExactMatches;
			status.Locked = ed.Locked;
			status.Repetition = data.Repetition;
			status.Propagated = data.Decoration.Propagated;
			List<string> notes = new List<string>();
			foreach (Comment c in ed.Comments)
				if (!c.IsDeleted) notes.Add(c.Text);
			status.Note = string.Join("\n", notes);
			statusCtrl.DataSource = status;
		}

		private static RentaZo.Common.TranslationState toStatusState(ushort state)
		{
			switch (state)
			{
				case TranslationStates.PreTranslated: return RentaZo.Common.TranslationState.PreTranslated;
				case TranslationStates.PartiallyEdited: return RentaZo.Common.TranslationState.PartiallyEdited;
				case TranslationStates.ManuallyConfirmed: return RentaZo.Common.TranslationState.ManuallyConfirmed;
				case TranslationStates.Reviewer1Confirmed: return RentaZo.Common.TranslationState.Reviewer1Confirmed;
				case TranslationStates.AssembledFromFragments: return RentaZo.Common.TranslationState.AssembledFromFragments;
				case TranslationStates.Proofread: return RentaZo.Common.TranslationState.Proofread;
				case TranslationStates.MachineTranslated: return RentaZo.Common.TranslationState.MachineTranslated;
				case TranslationStates.Rejected: return RentaZo.Common.TranslationState.Rejected;
				default: return RentaZo.Common.TranslationState.NotStarted;
			}
		}

		#endregion
	}
}
