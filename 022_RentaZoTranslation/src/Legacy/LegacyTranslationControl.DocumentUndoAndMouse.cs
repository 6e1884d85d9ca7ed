using System.Collections.ObjectModel;
using System.Windows.Forms;
using MouseSB;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;

namespace RentaZo.Translation.Legacy
{
	/// <summary>
	/// The members of 177's older TranslationControl that stand in none of its files (the part that held its document,
	/// its undo and its mouse buddy members is not in the first commit), written from its calls and from the interfaces
	/// it declares (147's IUndoable, ISegmentPairSourceControlEx, IEditableControlEx, 130's ISB). Its document is the
	/// older in-memory document (177's TranslationDocument, built as a part of 022's), whose undo lists are those of its
	/// DataAccessor (242's CollectionAccessor).
	/// </summary>
	public partial class TranslationControl : ISpellingHostControl
	{
		/// <summary>The grid position of the active row, -1 if there is none (the spelling controller starts there).</summary>
		public int ActiveRowNum => tgrid.ActiveRowNum;

		RentaZo.Controls.EditBox.IEditBox ISpellingHostControl.ActiveTargetCell => ActiveTargetCell;

		/// <summary>The spelling page selects the word found, in the segment positions this control's own selection takes.</summary>
		void ISpellingHostControl.SelectCorrectableWord(int segmentPos, Bridarix.Utils.IntRange wordRange, out System.Drawing.Point scstart, out System.Drawing.Point scend)
			=> SelectCorrectableWord(segmentPos, wordRange.Start, wordRange.Length, out scstart, out scend);

		/// <summary>The attached document as the translation document the control works on.</summary>
		public new TranslationDocument Document
		{
			get { return base.Document as TranslationDocument; }
		}

		/// <summary>The active row's source segment in the older document's model (null when no row is active), which the
		/// results pane compares its hits with.</summary>
		public RentaZo.Common.Segment ActiveSourceSegment
		{
			get { return tgrid.ActiveRowNum < 0 ? null : Document.DataAccessor.GetSource(tgrid.ActiveRowNum); }
		}

		/// <summary>Set when the control is closed after a failure: its close then drops the grid binder without saving
		/// through it.</summary>
		public bool EmergencyClose { get; set; }

		#region ISB
		public SBH SBH
		{
			get { return _SBH; }
		}

		// The control itself takes no mouse messages: its grid, preview and results panes are the buddies that do.
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			return false;
		}

		public bool OnMouseLeft(object sender)
		{
			return false;
		}
		#endregion

		#region ISegmentPairSourceControlEx, IEditableControlEx
		/// <summary>The column the grid edits in (its active column).</summary>
		public SourceOrTarget ActiveColumn
		{
			set { tgrid.ActiveColumn = value; }
		}

		/// <summary>The inline tags the document's first row defines (the older form returns the XML filter's tags).</summary>
		ReadOnlyCollection<TagDefinitionElement> IEditableControlEx.SupportedInlineTags
		{
			get { return Document.Accessor.GetTagDefinitionForRow(0).TagList; }
		}
		#endregion

		#region IUndoable
		/// <summary>Raised when the document's undo or redo list changes, unless the notifications are suppressed.</summary>
		public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged
		{
			add { az += value; }
			remove { az -= value; }
		}

		private void onUndoRedoListChanged()
		{
			if (!undoListNotificationsSuppressed && az != null)
				az();
		}

		public int UndoListLength
		{
			get { return Document == null || Document.DataAccessor == null ? 0 : Document.DataAccessor.UndoListLength; }
		}

		public int RedoListLength
		{
			get { return Document == null || Document.DataAccessor == null ? 0 : Document.DataAccessor.RedoListLength; }
		}

		public IUndoRedoItem GetUndoListItem(int ix)
		{
			return Document.DataAccessor.GetUndoListItem(ix);
		}

		public IUndoRedoItem GetRedoListItem(int ix)
		{
			return Document.DataAccessor.GetRedoListItem(ix);
		}

		/// <summary>Undoes the document's last change (a row edit or a document-level change), then redraws the grid.</summary>
		public void UndoLast()
		{
			stepUndoRedo(false);
		}

		/// <summary>Redoes the last undone change, then redraws the grid.</summary>
		public void RedoLast()
		{
			stepUndoRedo(true);
		}

		// One step back (undo) or forward (redo) on the DataAccessor's lists: a row edit on top is taken back at row
		// level, anything else at document level.
		private void stepUndoRedo(bool redo)
		{
			CollectionAccessor accessor = Document.DataAccessor;
			if ((redo ? accessor.RedoListLength : accessor.UndoListLength) == 0)
				return;
			int rowIX, rowCountChange;
			IRowUndoRedoItem rowItem;
			bool boundaryItem;
			InfoProvisionType providersToRun;
			object undoTag;
			if (redo && accessor.IsTopRedoRowLevel)
				accessor.RedoLastRowLevel(out rowIX, out rowItem, out boundaryItem);
			else if (redo)
				accessor.RedoLast(out rowIX, out providersToRun, out rowCountChange, out undoTag);
			else if (accessor.IsTopUndoRowLevel)
				accessor.UndoLastRowLevel(out rowIX, out rowItem, out boundaryItem);
			else
				accessor.UndoLast(out rowIX, out providersToRun, out rowCountChange, out undoTag);
			if (!undoUIUpdateFrozen)
				ForceUpdateView();
			onUndoRedoListChanged();
		}

		/// <summary>While frozen, undo and redo do not redraw the grid; the view is redrawn when the freeze is lifted.</summary>
		public void SetUndoUIFreeze(bool freezeUpdate)
		{
			undoUIUpdateFrozen = freezeUpdate;
			if (!freezeUpdate)
				ForceUpdateView();
		}
		#endregion
	}
}
