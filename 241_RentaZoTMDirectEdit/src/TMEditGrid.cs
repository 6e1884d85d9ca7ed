/*
 * A grid of editable translation-memory rows built on GridContainer. Each row it creates is wired
 * to grid handlers that re-raise row events as grid events: insertion shortcuts, navigation keys,
 * position-format changes, selection changes and undo/redo. All rows share one active column, and
 * the caret moves to the neighbouring row when it runs off a row's top or bottom. The selection is
 * held as a base and an insertion index, both -1 when nothing is selected, and each row's Selected
 * flag is set from it when the row is initialised from data. Graphics and appearance changes from
 * two static notifiers are pushed to every existing row, followed by a layout recalculation.
 */
using System;
using System.ComponentModel;
using Bridarix.EditBox;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.TranslationMemory.Common;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Languages;

namespace RentaZo.TMDirectEdit
{
	/// <summary>
	/// Grid for editing translation memory entries directly.
	/// </summary>
	internal class TMEditGrid : GridContainer<EditedTMEntry, TMEditRow>
	{
		/// <summary>
		/// Raised by the grid whenever any of its rows reports an insertion shortcut, passing the
		/// row's shortcut number through unchanged.
		/// </summary>
		public delegate void InsertionShortcutPressedHandler(int shortcutNum);
		/// <summary>
		/// Event triggered if shortcut insert is pressed.
		/// </summary>
		public event InsertionShortcutPressedHandler InsertionShortcut;

		/// <summary>
		/// The test flag is passed through unchanged from the row to the base grid handler and then
		/// to subscribers.
		/// </summary>
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);

		/// <summary>
		/// If the key is one of navigation keys (up,down,pageup,pagedown,home,end) the event receives the key event in the event args
		/// and returns whether it has handled it (true) or not (false).
		/// </summary>
		public event GridNavigationKeyHandler GridNavigationKey;

		public delegate void PosFormatChangedHandler();
		public event PosFormatChangedHandler PosFormatChanged;

		public delegate void SelectionChangedHandler();
		public event SelectionChangedHandler SelectionChanged;

		public delegate void UndoRedoEventHandler(int rowNum, IRowUndoRedoItem ruri);
		public event UndoRedoEventHandler undoRedoEvent;

		/// <summary>
		/// Anchor end of the row selection, as a row number; -1 together with _selIns means no
		/// selection. SelectionStart and SelectionEnd take the min and max, so base and insertion
		/// point may be in either order.
		/// </summary>
		int _selBase = -1;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionBase
		{
			get { return _selBase; }
			set { _selBase = value; }
		}

		int _selIns = -1;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionIns
		{
			get { return _selIns; }
			set { _selIns = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EmptySelection
		{
			get { return SelectionBase == -1 && SelectionIns == -1; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionStart { get { return Math.Min(_selBase, _selIns); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionEnd { get { return Math.Max(_selBase, _selIns); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionLength { get { return (EmptySelection) ? 0 : Math.Abs(_selBase - _selIns) + 1; } }

		/// <summary>
		/// Both notifiers are static, so the grid stays subscribed until Dispose removes these
		/// handlers.
		/// </summary>
		public TMEditGrid()
		{
			TheGridGraphicsProvider.GridGraphicsChanged += onGridGraphicsChanged;
			TranslationGridAppearance.TranslationGridAppearanceChanged += onGridAppearanceChanged;
		}

		private void onGridAppearanceChanged()
		{
			// Rows not currently materialised are null and are skipped.
			for (int i = 0; i != RowCount; ++i)
				if (GetRow(i) != null)
					GetRow(i).AppearanceOptions = TranslationGridAppearance.Instance;

			if (HorizontalEdit)
				HorizontalRow.AppearanceOptions = TranslationGridAppearance.Instance;

			// Recalculates layout so row sizes and positions follow the new appearance.
			this._RecalcLayout();
		}

		private void onGridGraphicsChanged()
		{
			for (int i = 0; i != RowCount; ++i)
			{
				if (GetRow(i) != null)
				{
					// The same providers InitRowFromData assigns, so refreshed rows match newly
					// initialised ones.
					GetRow(i).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, trgLang, TheGridGraphicsProvider.Targets.Source);
					GetRow(i).TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(trgLang, srcLang, TheGridGraphicsProvider.Targets.Source);
				}
			}

			if (HorizontalEdit)
			{
				HorizontalRow.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, trgLang, TheGridGraphicsProvider.Targets.Source);
				HorizontalRow.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(trgLang, srcLang, TheGridGraphicsProvider.Targets.Source);
			}

			this._RecalcLayout();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				TheGridGraphicsProvider.GridGraphicsChanged -= onGridGraphicsChanged;
				TranslationGridAppearance.TranslationGridAppearanceChanged -= onGridAppearanceChanged;
			}

			base.Dispose(disposing);
		}

		#region Required Overrides

		protected override TMEditRow CreateRow() => CreateRow(false);

		/// <summary>
		/// Only the vertical layout is supported; the parameterless override always passes false.
		/// </summary>
		protected TMEditRow CreateRow(bool hLayout)
		{
			if (hLayout)
				throw new InvalidOperationException("TMEditGrid does not support horizontal layout");

			TMEditRow newRow = new TMEditRow(new LanguagePair(srcLang, trgLang));
			// The row's request that the binder save its data (the older ForceSaveData) is the current row's
			// FlushEditedData, which GridContainer.WireUpItem hands to the data binder for every row (OnFlushEditedData).
			newRow.AppearanceOptions = TMEditAppearance.Instance;

			// New rows start in the column last active in any row. ActiveColumnChanged stores a
			// change in the grid's field and GetActiveColumn reads it back, so switching columns
			// in one row carries over to the others.
			newRow.ActiveColumn = activeColumn;
			newRow.ActiveColumnChanged += row_ActiveColumnChanged;
			newRow.GetActiveColumn += row_GetActiveColumn;
			newRow.InsertionShortcut += row_InsertionShortcut;
			newRow.GridNavigationKey += row_GridNavigationKey;
			newRow.CaretRunOutAtTop += OnCaretRunOutAtTop;
			newRow.CaretRunOutAtBottom += OnCaretRunOutAtBottom;
			newRow.PosFormatChanged += row_PosFormatChanged;
			newRow.SelectionChanged += row_SelectionChanged;
			newRow.UndoRedoChanged += row_UndoRedoChanged;

			return newRow;
		}

		/// <summary>
		/// Adds the sending row's number so subscribers know which row the undo/redo item belongs
		/// to.
		/// </summary>
		private void row_UndoRedoChanged(Control sender, IRowUndoRedoItem urItem) {
			var _row = sender as TMEditRow;
			if (this.undoRedoEvent != null) this.undoRedoEvent(_row.RowNumber, urItem);
		}
		
		/// <summary>
		/// Column shared by all rows, updated by row_ActiveColumnChanged.
		/// </summary>
		private SourceOrTarget activeColumn;
		private Language srcLang;
		private Language trgLang;

		void row_ActiveColumnChanged(Control sender, SourceOrTarget activeColumn)
		{
			this.activeColumn = activeColumn;
		}

		SourceOrTarget row_GetActiveColumn()
		{
			return this.activeColumn;
		}

		void row_InsertionShortcut(int shortcutNum)
		{
			if (InsertionShortcut != null)
			{
				InsertionShortcut(shortcutNum);
			}
		}

		bool row_GridNavigationKey(KeyEventArgs e, bool test)
		{
			// The base grid handles the key first; external subscribers are asked only if it
			// declines, and with no subscribers the key counts as unhandled.
			if (base.OnGridNavigationKey(e, test))
			{
				return true;
			}
			return GridNavigationKey != null ? GridNavigationKey(e, test) : false;
		}

		void row_PosFormatChanged()
		{
			if (this.PosFormatChanged != null)
			{
				PosFormatChanged();
			}
		}

		void row_SelectionChanged()
		{
			if (this.SelectionChanged != null)
			{
				SelectionChanged();
			}
		}

		/// <summary>
		/// x is the caret's horizontal position, reused so the caret lands at the same column in
		/// the row above.
		/// </summary>
		public void OnCaretRunOutAtTop(Control sender, int x)
		{
			TMEditRow row = sender as TMEditRow;

			int rowNum = row.RowNumber;

			if (rowNum == 0)
			{
				return; // Nothing to do, there is nowhere to go.
			}

			row.ActiveEB.SupressCaret = true;
			// The grid scrolls up one row when this row is the top anchor or sits at the top edge,
			// so the target row is brought into view before it is clicked.
			if ((AnchorMode == AnchorModes.Top && rowNum == AnchorIX) || row.Top == 0)
			{
				UpOne(); // Make this row visible.
			}

			// Focus & go
			TMEditRow newActiveRow = this.GetRow(rowNum - 1);
			newActiveRow.ActiveEB.SupressCaret = true;
			// Clicking just above the lower border (height minus YBorder) puts the caret on the
			// last line of the previous row.
			newActiveRow.SimulateClick(x, newActiveRow.Height - newActiveRow.ActiveEB.YBorder);
			this.ActiveRowNum = rowNum - 1;
		}

		public void OnCaretRunOutAtBottom(Control sender, int x)
		{
			TMEditRow row = sender as TMEditRow;

			int rowNum = row.RowNumber;

			if (rowNum == RowCount - 1)
			{
				return; // Nothing to do, there is nowhere to go.
			}

			row.ActiveEB.SupressCaret = true;
			// Mirror of the top case: scroll down when this row is the anchor in a non-top anchor
			// mode or touches the bottom of the client area.
			if ((AnchorMode != AnchorModes.Top && rowNum == AnchorIX) || row.Bottom == ClientRectangle.Height)
			{
				DownOne(); // Make this row visible.
			}

			// Focus & go
			TMEditRow newActiveRow = this.GetRow(rowNum + 1);
			newActiveRow.ActiveEB.SupressCaret = true;
			// Clicking at YBorder puts the caret on the first line of the next row.
			newActiveRow.SimulateClick(x, newActiveRow.ActiveEB.YBorder);
			this.ActiveRowNum = rowNum + 1;
		}

		/// <summary>
		/// Removes every handler CreateRow attached before disposing, so the row no longer calls
		/// back into the grid.
		/// </summary>
		protected override void DisposeRow(TMEditRow row)
		{
			// FlushEditedData (the older ForceSaveData) is unwired by GridContainer.WireDownItem.
			row.ActiveColumnChanged -= row_ActiveColumnChanged;
			row.GetActiveColumn -= row_GetActiveColumn;
			row.InsertionShortcut -= row_InsertionShortcut;
			row.GridNavigationKey -= row_GridNavigationKey;
			row.CaretRunOutAtTop -= OnCaretRunOutAtTop;
			row.CaretRunOutAtBottom -= OnCaretRunOutAtBottom;
			row.PosFormatChanged -= row_PosFormatChanged;
			row.SelectionChanged -= row_SelectionChanged;
			row.UndoRedoChanged -= this.row_UndoRedoChanged;
			row.Dispose();
		}

		protected override void InitRowFromData(TMEditRow row)
		{
			row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(this.srcLang, this.trgLang, TheGridGraphicsProvider.Targets.Source);
			row.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(this.trgLang, this.srcLang, TheGridGraphicsProvider.Targets.Source);
			row.AppearanceOptions = TranslationGridAppearance.Instance;

			// Selection handling
			row.Selected = row.RowNumber >= SelectionStart && row.RowNumber <= SelectionEnd;
		}

		#endregion
		#region Public Interface

		// prepare this row to be handled by the active row picker, focus it.
		public override void FocusActiveRow()
		{
			// The active row gets focus only when one exists and lies within the visible range;
			// otherwise focus goes to the grid itself.
			if (ActiveRowNum != -1 && RowCount > 0 && ActiveRowNum >= FirstVisibleRow && ActiveRowNum <= LastVisibleRow)
			{
				ActiveRow.FocusItem();
			}
			else
			{
				Focus();
			}
		}
		#endregion
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Language SrcLang
		{
			// Write-only; the value is read when rows are created, initialised and refreshed for
			// graphics changes.
			set { this.srcLang = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Language TrgLang
		{
			set { this.trgLang = value; }
		}
	}
}
