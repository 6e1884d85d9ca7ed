using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls
{
	/// <summary>
	/// Raised by TMDirectEditGrid before it lays out rows from layoutStartIndex (downwards when layoutFromTop, else
	/// upwards), and when it is to show a row its window does not hold: the handler hands the rows in with SetWindow
	/// or AddRows.
	/// </summary>
	public delegate void UpdatingEventHandler(object sender, int layoutStartIndex, bool layoutFromTop);

	/// <summary>
	/// Raised by TMDirectEditGrid when an entry's segments are edited: the row (virtual index), the new source and
	/// target (null for a side not changed) and the time of the edit.
	/// </summary>
	public delegate void SegmentChangedEventHandler(object sender, int sourceIndex, Segment newSourceSegment, Segment newTargetSegment, DateTime modified);

	/// <summary>
	/// The old grid of the translation memory's direct edit: rows of TMDirectEditRow, columns 1
	/// (source) and 2 (target), over VirtualSize entries (rows 0 to VirtualSize - 1) of which it holds
	/// a window (WindowBeginIndex, WindowSize): each held row's segments, the index it shows and
	/// the caller's tag. The caller fills the window when the grid raises Updating (SetWindow,
	/// AddRows) and hears of the edits the rows hand in through SegmentChanged. The active row
	/// stays held while a new window leaves it out. Written from its callers (Grid,
	/// RentaZoRichTextBox, TMDirectEditRow; 241's TMDirectEditControl; no part holds it): only the
	/// members they call.
	/// </summary>
	public class TMDirectEditGrid : Grid, IEditableControl
	{
		private int activeColumn = 1;
		private int virtualSize;

		/// <summary>
		/// A held row: its segments, the index the caller handed in and the caller's tag.
		/// </summary>
		private class HeldRow
		{
			public Segment Source;
			public Segment Target;
			public int DisplayedIndex;
			public object Tag;
		}

		// The window: the held rows from windowBegin on, in row order.
		private int windowBegin;
		private readonly List<HeldRow> window = new List<HeldRow>();

		// The active row, kept when a new window left it out (keptIndex -1: none).
		private int keptIndex = -1;
		private HeldRow keptRow;

		/// <summary>
		/// True while the Updating handlers run: the window they hand in is laid out by the layout
		/// that raised the event.
		/// </summary>
		private bool duringUpdating;

		/// <summary>
		/// Asks for the rows to be laid out (see UpdatingEventHandler).
		/// </summary>
		public event UpdatingEventHandler Updating;

		/// <summary>
		/// An entry's segments were edited (see SegmentChangedEventHandler).
		/// </summary>
		public event SegmentChangedEventHandler SegmentChanged;

		/// <summary>
		/// The caret or selection moved in a row's box, a box was entered, or the active column changed.
		/// </summary>
		public event TextboxActionEventHandler TextboxAction;

		/// <summary>
		/// Grid's constructor leaves this grid's set-up (the row cache, the layout and scroll
		/// handlers) to it.
		/// </summary>
		public TMDirectEditGrid()
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				return;

			this.activeRow = this.activeRow2 = -1;
			this.firstVisibleRow = this.newFirstVisibleRow = -1;
			this.lastVisibleRow = this.newLastVisibleRow = -2;
			this.layoutFromTop = this.newLayoutFromTop = true;
			this.previousActiveRow = this.previousActiveRow2 = -2;
			this.rowCacheInitSize = 10;

			this.rows = new GridRow[this.rowCacheInitSize];
			for (int i = 0; i < this.rows.Length; i++)
			{
				this.rows[i] = this.CreateRow();
				this.Controls.Add(this.rows[i]);
			}

			this.vScrollBar.Scroll += new ScrollEventHandler(this.vScrollBar_Scroll);
			this.FontChanged += new EventHandler(this.tmDirectEditGrid_LayoutChanged);
			this.Layout += new LayoutEventHandler(this.tmDirectEditGrid_LayoutChanged);
		}

		private void tmDirectEditGrid_LayoutChanged(object sender, EventArgs e)
		{
			if (!this.DocClosingMessDoNotMove)
				this.UpdateLayout(false);
		}

		/// <summary>
		/// The number of entries the grid scrolls over (not all of them are held). Setting it
		/// drops the held rows past the new end; the rows are laid out again by the next layout.
		/// </summary>
		public int VirtualSize
		{
			get => this.virtualSize;
			set
			{
				this.virtualSize = Math.Max(0, value);
				int keep = Math.Max(0, this.virtualSize - this.windowBegin);
				if (this.window.Count > keep)
					this.window.RemoveRange(keep, this.window.Count - keep);
				if (this.keptIndex >= this.virtualSize)
					this.keptIndex = -1;
				this.RefreshNumberOfRows();
			}
		}

		/// <summary>
		/// The row the window starts with.
		/// </summary>
		public int WindowBeginIndex => this.windowBegin;

		/// <summary>
		/// The number of rows the window holds.
		/// </summary>
		public int WindowSize => this.window.Count;

		private bool inWindow(int index)
		{
			return index >= this.windowBegin && index < this.windowBegin + this.window.Count;
		}

		/// <summary>
		/// The held row of the index (the window's, else the kept active row), or null.
		/// </summary>
		private HeldRow heldRow(int index)
		{
			if (this.inWindow(index))
				return this.window[index - this.windowBegin];
			return index >= 0 && index == this.keptIndex ? this.keptRow : null;
		}

		public Segment GetSourceSegment(int index)
		{
			return this.heldRow(index)?.Source;
		}

		public Segment GetTargetSegment(int index)
		{
			return this.heldRow(index)?.Target;
		}

		/// <summary>
		/// The tag the caller handed in with the row, or null for a row the grid does not hold.
		/// </summary>
		public object GetTag(int row)
		{
			return this.heldRow(row)?.Tag;
		}

		/// <summary>
		/// The index the caller handed in with the row (the row shows it counted from 1), or -1 for
		/// a row the grid does not hold.
		/// </summary>
		public int GetDisplayedIndex(int row)
		{
			HeldRow held = this.heldRow(row);
			return held == null ? -1 : held.DisplayedIndex;
		}

		/// <summary>
		/// Keeps an entry's edited segments (the row keeps its own modification time); a null
		/// side keeps the one held. SegmentChanged tells the caller.
		/// </summary>
		public void SetSegments(int index, Segment source, Segment target, DateTime modified)
		{
			HeldRow held = this.heldRow(index);
			if (held == null)
				return;
			if (source != null)
				held.Source = source;
			if (target != null)
				held.Target = target;
			this.SegmentChanged?.Invoke(this, index, source, target, modified);
		}

		/// <summary>
		/// The window becomes the rows from begin on (size of them) with their segments, indices
		/// and tags, in row order; the rows are laid out again. The active row is kept if the new
		/// window leaves it out.
		/// </summary>
		public void SetWindow(int begin, int size, SegmentCollection sourceSegments, SegmentCollection targetSegments, ArrayList indices, ArrayList tags)
		{
			if (this.inWindow(this.activeRow))
			{
				this.keptIndex = this.activeRow;
				this.keptRow = this.window[this.activeRow - this.windowBegin];
			}
			else if (this.keptIndex != this.activeRow)
			{
				this.keptIndex = -1;
			}
			this.window.Clear();
			this.windowBegin = Math.Max(0, begin);
			this.addWindowRows(0, size, sourceSegments, targetSegments, indices, tags);
			this.windowChanged();
		}

		/// <summary>
		/// Adds count rows after the window's last row (atEnd) or before its first: their segments,
		/// indices and tags in row order.
		/// </summary>
		public void AddRows(bool atEnd, int count, SegmentCollection sourceSegments, SegmentCollection targetSegments, ArrayList indices, ArrayList tags)
		{
			int added = this.addWindowRows(atEnd ? this.window.Count : 0, count, sourceSegments, targetSegments, indices, tags);
			if (!atEnd)
				this.windowBegin -= added;
			this.windowChanged();
		}

		private int addWindowRows(int at, int count, SegmentCollection sources, SegmentCollection targets, ArrayList indices, ArrayList tags)
		{
			int n = Math.Min(count, Math.Min(sources.Count, Math.Min(targets.Count, Math.Min(indices.Count, tags.Count))));
			for (int i = 0; i < n; i++)
				this.window.Insert(at + i, new HeldRow { Source = sources[i], Target = targets[i], DisplayedIndex = (int)indices[i], Tag = tags[i] });
			return n;
		}

		/// <summary>
		/// The rows show the new window (the caller's rows hold the kept row's edits too: it is
		/// dropped once the window holds it again); inside an Updating handler the layout that
		/// raised it does.
		/// </summary>
		private void windowChanged()
		{
			if (this.inWindow(this.keptIndex))
				this.keptIndex = -1;
			if (this.duringUpdating)
			{
				this.dataSourcesFixed = true;
				this.RefreshNumberOfRows();
			}
			else
			{
				this.FixDataSources();
			}
		}

		/// <summary>
		/// Empties the window (VirtualSize and the active row stay); the rows are shown again once a
		/// window is set, and ActiveRowChanged is raised then, as the active row's entry may be
		/// another.
		/// </summary>
		public void Clear()
		{
			this.window.Clear();
			this.windowBegin = 0;
			this.keptIndex = -1;
			this.previousActiveRow = -2;
			foreach (GridRow r in this.rows)
			{
				r.SourceIndex = -1;
				r.Visible = false;
			}
		}

		/// <summary>
		/// The shown rows show their held segments again (after an edit of the held rows from outside).
		/// </summary>
		public void UpdateRows()
		{
			this.SaveData();
			for (int i = this.firstVisibleRow; i <= this.lastVisibleRow; i++)
				this.UpdateGUIRowNoUndo(i);
			this.UpdateLayout(false);
		}

		/// <summary>
		/// Removes the row: the rows after it move up one, VirtualSize is one less. The row's unsaved
		/// text is dropped, the other rows' is kept first.
		/// </summary>
		public void DeleteRow(int row)
		{
			if (row < 0 || row >= this.virtualSize)
				return;

			foreach (GridRow r in this.rows)
			{
				if (r.SourceIndex >= 0 && r.SourceIndex != row && this.heldRow(r.SourceIndex) != null)
					r.SaveData();
			}
			GridRow deleted = this.GetRowByIndex(row);
			if (deleted != null)
				deleted.UpdateActiveGUIRow();

			if (this.inWindow(row))
				this.window.RemoveAt(row - this.windowBegin);
			else if (row < this.windowBegin)
				this.windowBegin--;
			if (this.keptIndex == row)
				this.keptIndex = -1;
			else if (this.keptIndex > row)
				this.keptIndex--;
			this.VirtualSize = this.virtualSize - 1;
			if (this.activeRow > this.virtualSize - 1)
				this.activeRow = this.virtualSize - 1;

			// The active row shows another entry now: ActiveRowChanged is raised (once, by the
			// layout or here).
			this.previousActiveRow = -2;
			this.FixDataSources();
			this.CheckActiveRowChanged();
		}

		/// <summary>
		/// The active row takes the segments (a null side keeps its own) as an edit, and shows them.
		/// </summary>
		public void SetActualRowSegments(Segment source, Segment target)
		{
			int index = this.ActiveRow;
			if (this.heldRow(index) == null)
				return;
			this.GetActiveRow()?.SaveData();
			this.SetSegments(index, source, target, DateTime.Now);
			this.UpdateGUIRowNoUndo(index);
			this.UpdateLayout(false);
		}

		public Segment ActiveSourceSegment => this.GetSourceSegment(this.ActiveRow);

		public Segment ActiveTargetSegment => this.GetTargetSegment(this.ActiveRow);

		/// <summary>
		/// The colour of the active row's index (all the old grids' rows share it).
		/// </summary>
		public Color ColorIndexActive
		{
			get => SegmentPairRowBase.ColorIndexActive;
			set => SegmentPairRowBase.ColorIndexActive = value;
		}

		/// <summary>
		/// The colour of the other rows' index (all TM direct edit rows share it).
		/// </summary>
		public Color ColorIndexInactive
		{
			get => TMDirectEditRow.ColorIndexInactive;
			set => TMDirectEditRow.ColorIndexInactive = value;
		}

		/// <summary>
		/// The active column, 1 (source) or 2 (target); setting it focuses that box of the active row.
		/// </summary>
		public int ActiveColumn
		{
			get => this.activeColumn;
			set
			{
				bool changed = this.activeColumn != value;
				this.activeColumn = value;
				this.ActiveTextBox?.Focus();
				if (changed)
					this.TextboxAction?.Invoke(this, null);
			}
		}

		/// <summary>
		/// The box of the active column in the active row, or null when there is no active row.
		/// </summary>
		public RichTextBox ActiveTextBox
		{
			get
			{
				TMDirectEditRow row = this.GetActiveRow() as TMDirectEditRow;
				if (row == null)
					return null;
				return this.activeColumn == 1 ? (RichTextBox)row.TxtSource : row.TxtTarget;
			}
		}

		/// <summary>
		/// The other box of the active row, or null when there is no active row.
		/// </summary>
		public RichTextBox InactiveTextBox => (this.GetActiveRow() as TMDirectEditRow)?.InactiveTextBox;

		public bool HasCurrentItem => this.ActiveRow >= 0;

		public void UpdateActiveGUIRow()
		{
			this.UpdateGUIRowNoUndo(this.ActiveRow);
		}

		/// <summary>
		/// Raises Updating first, so the caller can hand in the rows from where the layout starts.
		/// </summary>
		public override void UpdateLayout(bool forceRefreshData)
		{
			if (this.dataSourcesFixed && !this.blockLayout && !Grid.DuringInit && !this.duringUpdating && this.virtualSize > 0 && !DesignHelper.IsDesigning())
			{
				int start = this.newLayoutFromTop ? this.newFirstVisibleRow : this.newLastVisibleRow;
				this.raiseUpdating(Math.Max(0, Math.Min(start, this.virtualSize - 1)), this.newLayoutFromTop);
			}
			base.UpdateLayout(forceRefreshData);
		}

		private void raiseUpdating(int layoutStartIndex, bool layoutFromTop)
		{
			if (this.Updating == null)
				return;
			this.duringUpdating = true;
			try
			{
				this.Updating(this, layoutStartIndex, layoutFromTop);
			}
			finally
			{
				this.duringUpdating = false;
			}
		}

		protected override void RefreshNumberOfRows()
		{
			this.numberOfRows = this.dataSourcesFixed ? this.virtualSize : 0;
		}

		protected override GridRow CreateRow()
		{
			TMDirectEditRow r = new TMDirectEditRow();
			r.Visible = false;
			r.Row_TextboxAction += new Row_TextboxActionEventHandler(this.row_TextboxAction);
			return r;
		}

		private void row_TextboxAction(object sender, EventArgs e)
		{
			this.TextboxAction?.Invoke(sender, null);
		}

		/// <summary>
		/// A row the window does not hold is asked for (Updating) before the row shows it; a row
		/// taking another entry hands in its unsaved text first.
		/// </summary>
		protected override void SetRowDataSources(GridRow r, int index)
		{
			if (!this.dataSourcesFixed || r == null)
				return;

			if (r.SourceIndex >= 0 && r.SourceIndex != index && this.heldRow(r.SourceIndex) != null)
				r.SaveData();
			if (!this.inWindow(index) && !this.duringUpdating)
				this.raiseUpdating(index, this.layoutFromTop);

			base.SetRowDataSources(r, index);
			HeldRow held = this.heldRow(index);
			((TMDirectEditRow)r).DisplayedIndex = (held == null ? index : held.DisplayedIndex) + 1;
			r.UpdateActiveGUIRow();
		}
	}
}
