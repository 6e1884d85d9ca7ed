/*
 * | Usable when a lot of row controls are needed, and only a few
 * | are visible at the same time.
 * |
 * | Rows must implement IRow, they will be the children controls.
 * |
 * | Row rect is determined by the base (this class), and only Visible should
 * | be set when a row is unnecessary for the moment.
 * |
 * | Data is provided by a databinder, which must implement IGridDataBinder.
 */

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Security.Client;
using RentaZo.Utils.Gui;

using MouseSB;
using RentaZo.Controls.EditBox;

namespace RentaZo.Controls
{
	[NonLocalized]
	public abstract class GridContainer<TRowData, TRow> : UserControl, ISB where TRow : Control, IRow<TRowData>
	{
		protected List<TRow>		_items;
		private bool				_skipLayout;		// for preventing unnecessary redraws when the grid's size is being changed by the caller

		private int					_anchorIX;
		private AnchorModes			_anchorMode;
		private WheelLessVScrollBar	_sb;
		private int					_visStart	= -1, _visEnd = -1;
		private int					_visStartY;
		private int					_activeRowIX = -1;
		private bool				_scrollNeeded;

		protected IGridDataBinder<TRowData>	dataBinder;

		private SBH			_SBH;
		private Point		_lastMouseDown = new Point(-1, -1);
		private bool		_mouseRelocated;

		List<TRow>			_itemsCache = new List<TRow>();

		bool _disableAutoScroll;

		protected IContainer components;

		public GridContainer()
		{
			SetStyle(ControlStyles.UserPaint
					   | ControlStyles.AllPaintingInWmPaint
					   | ControlStyles.OptimizedDoubleBuffer,
					   true);

			_SBH = new SBH(this);

			_sb				 = new WheelLessVScrollBar();
			_sb.Dock		 = DockStyle.Right;
			_sb.Visible		 = AlwaysShowScrollBar;
			Controls.Add(_sb);
			_sb.Scroll		+= OnVScroll;
			Refresh();

			_anchorIX		= 0;
			_anchorMode		= AnchorModes.Top;

			InitializeComponent();

			InitEmpty();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		public bool SkipLayout			{ set		 { _skipLayout	= value; } }

		protected abstract TRow CreateRow();
		protected abstract void DisposeRow(TRow row);

		protected abstract void InitRowFromData(TRow row);
		protected virtual void DeInitRowFromData(TRow row)
		{
		}

		protected virtual void SetRowLayout(int ix) { }

		public delegate void RowEnterEventHandler(int oldRowNum);
		public event RowEnterEventHandler RowEnter;

		public delegate void ForceFlushFromDataHandler();
		public event ForceFlushFromDataHandler ForceFlushFromData;

		/// <summary>
		/// This class is derivable by a RowGridContainer
		/// </summary>
		protected AnchorModes AnchorMode
		{
			get { return this._anchorMode; }
			set { this._anchorMode = value; }
		}
		protected int AnchorIX
		{
			get { return this._anchorIX; }
			set { this._anchorIX = value; }
		}

		public virtual void InitEmpty()
		{
			this._items			= new List<TRow>();
			this._anchorIX		= 0;
			this._visStart		= this._visEnd = -1;
			this._activeRowIX	= -1;
			this._scrollNeeded	= false;
		}

		protected enum AnchorModes
		{
			Top,		// show the first of the rows from the top,
						//   so forward as much as possible
			Bottom,		// show the last row on the bottom,
						//   so backward as much as possible
			MiddleV,	// put the anchor row in the middle vertically
			MiddleH		// put every anchor row in the middle
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}

				if (_items != null) 
				{
					// first remove every item except the current
					for (int i = 0; i != _items.Count; i++)
					{
						if (_items[i] != null && i != _activeRowIX)
						{
							// can't Dispose dirty objects!
							if (_items[i].Dirty)
								throw new ArgumentException("Dirty row found, while calling GridContainer.Dispose()");
							else
								removeItem(i, true);
						}
					}
					// The active row is released last. The index is cleared before removeItem so
					// that the dispose path does not keep it.
					if ((int)_activeRowIX != -1)
					{
						// can't Dispose dirty objects!
						if (_items[_activeRowIX].Dirty)
							throw new ArgumentException("Dirty row found, while calling GridContainer.Dispose()");
						int ix = (int)_activeRowIX;
						_activeRowIX = -1;
						removeItem(ix, true);
					}
					
					foreach (TRow row in _itemsCache)
						row.Dispose();
					_itemsCache.Clear();
				}
			}
			base.Dispose(disposing);
		}

		protected override void WndProc(ref Message m)
		{
			// 0x14 is WM_ERASEBKGND. Skipping it avoids flicker, because the grid paints every
			// pixel itself.
			if (m.Msg == 0x14)
			{		
				// Don't draw background
				m.Result = (IntPtr)0;
				return;
			}

			// While the UI scope is disabled, only paint messages get through.
			if (!DisableThreadUIScope.IsInDisableThreadUIScope || m.Msg == 0x0F)
				base.WndProc(ref m);
		}

		protected virtual bool OnGridNavigationKey(KeyEventArgs e, bool test)
		{
			if ((this.RowCount == 0)) { return true; }

			if (e.KeyCode == Keys.Home && e.Control)
			{
				if (!test) 
				{
					ActivateRow(_AdjustToNextPossible(0, ActiveRowNum));
				}
				return true;
			}
			if (e.KeyCode == Keys.End && e.Control)
			{
				if (!test) 
				{
					ActivateRow(_AdjustToPrevPossible(this.RowCount - 1, ActiveRowNum));
				}
				return true;
			}
			if (e.KeyCode == Keys.PageUp && !e.Alt && !e.Control)
			{
				if (!test) 
				{
					this.ActiveRow.Active = false;
					UpPage();
					ActivateRow(AnchorIX);
				}
				return true;
			}
			if (e.KeyCode == Keys.PageDown && !e.Alt && !e.Control)
			{
				if (!test) 
				{
					this.ActiveRow.Active = false;
					DownPage();
					ActivateRow(AnchorIX);
				}
				return true;
			}

			return false;
		}

		public void OnMouseWheelEvent(MouseEventArgs e)
		{
			if (IsDisposed)
				return;
			Point p = PointToClient(e.Location);
			if (ClientRectangle.Contains(p))
			{
				int ix = ItemBelowIX(p);
				if (ix != -1)
				{
					TRow row = GetRow(ix);
					if (row.OnMouseWheelEvent(e))
						return;
				}
				OnGridMouseWheel(e);
			}

			if (DocumentGuid != Guid.Empty)
			{
				RentaZo.Controls.WPF.BalloonTip.BalloonTipManagerStore.RemoveObjectsWithId(DocumentGuid);
			}
		}

		private void clearOldBinder()
		{
			for (int i = 0; i != _items.Count; i++) {
				if (_items[i] != null && i != _activeRowIX) {
					if (_items[i].Dirty)
						throw new InvalidOperationException("Resetting databinder but old data is dirty");
					else
						removeItem(i, false);
				}
			}
			if ((int)_activeRowIX != -1) {
				if (_items[_activeRowIX].Dirty)
					throw new InvalidOperationException("Resetting databinder but old data is dirty");
				int ix = (int)_activeRowIX;
				_activeRowIX = -1;
				removeItem(ix, false);
			}

			InitEmpty();

			if (dataBinder != null)
				dataBinder.DataUpdated -= updateView;
		}
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGridDataBinder<TRowData> DataBinder {
			set {
				// The active row number survives the binder change and is clamped to the new row
				// count. An empty source gives -1.
				int rowNum = ActiveRowNum;
				clearOldBinder();
				this.dataBinder = value;
				// A null binder leaves the grid empty and unpositioned.
				if (dataBinder == null)			// no positioning, it's bad in a case when dataBinder is set to null somewhere else
					return;

				dataBinder.DataUpdated += updateView;

				// One null slot per data row. Controls are only created for rows that get laid
				// out.
				for (int i = 0, max = dataBinder.RowCount; i != max; i++)
					_items.Add(null);
				
				if (RowCount == 0)
					rowNum = -1;
				
				else if (rowNum < 0 || rowNum >= RowCount)
					rowNum = 0;
				
				ActivateRow(rowNum);
				_RecalcLayout();
			}
		}
		
		protected virtual bool ChangeItemCountAllowed(out string msg)
		{
			msg = "";
			return true;
		}

		public void Rebuild(int newActiveRowNum)
		{
			if (dataBinder == null)
				return;

			// Every row control is released first, and any dirty row throws. This means the caller
			// must flush edits before rebuilding.
			if ((_items.Count) != 0)
			{
				// first remove every item except the current
				for (int i = 0; i != _items.Count; i++)
					if (_items[i] != null && (i != _activeRowIX))
					{
						if (_items[i].Dirty)
							throw new ArgumentException("Dirty row found, while calling Rebuild()");
						removeItem(i, false);
					}

				if (_activeRowIX != -1)
				{
					// can't Dispose dirty objects!
					if (_items[_activeRowIX].Dirty)
						throw new ArgumentException("Dirty row found, while calling RemoveRowsAt()");
					
					int ix = _activeRowIX;
					_activeRowIX = -1;
					removeItem(ix, false);
				}
			}

			// then read the new ones
			int _diff = dataBinder.RowCount - _items.Count;

			// Only the count is changed, and slots are added or removed at the front. Since all
			// slots are null at this point, which ones move does not matter.
			if (_diff < 0) {
				_items.RemoveRange(0, -_diff);
			}
			else if (_diff > 0)
				for (int i = 0; i < _diff; i++)	// not using InsertRange, since it fills with the same Band() on multiple positions...
					_items.Insert(0, null);

			// The anchor is clamped into the new range. It stays -1 when there are no rows.
			_anchorIX = Math.Min(_anchorIX, _items.Count - 1);
			if (_anchorIX < 0 && _items.Count > 0)
				_anchorIX = 0;
			if (newActiveRowNum != -1)
			{
				// The layout runs first so the scrollbar and range match the new count before the
				// row is activated.
				_RecalcLayout();		// will ensure the active row's existance and visibility
				ActivateRow(newActiveRowNum);
			}
			else
				_RecalcLayout();				// to make it sure the scrollbar is kept updated
		}

		public void RemoveRowsAt(int ix, int num, int newActiveRowNum)
		{
			string msg;
			if (!this.ChangeItemCountAllowed(out msg))
				throw new InvalidOperationException(msg);

			// Both of these checks only validate the arguments. The actual change comes from the
			// binder's row count through Rebuild.
			if (ix < 0 || ix > _items.Count)
				throw new ArgumentException("Index out of range");
			if (ix + num > _items.Count)
				throw new ArgumentException("There are not as many rows in grid as caller attempts to remove");

			Rebuild(newActiveRowNum);
		}

		public void InsertRowsAt(int ix, int num, int newActiveRowNum)
		{
			string msg;
			if (!this.ChangeItemCountAllowed(out msg))
				throw new InvalidOperationException(msg);

			if (ix < 0 || ix > _items.Count)
				throw new ArgumentException("Index out of range");
			if (num <= 0)
				throw new ArgumentException("Number of rows to be inserted must be positive");
			
			Rebuild(newActiveRowNum);
		}

		public bool FlushRow(int ix)
		{
			if (ix == -1)
				return true;
			
			// Only dirty rows that have a control are written back. The return value tells whether
			// a write happened.
			if(_items[ix] != null && _items[ix].Dirty)
			{
				dataBinder[ix] = _items[ix].Data;
				_items[ix].ClearDirty();
				
				return true;
			}
			
			return false;
		}
		
		public void FlushAllEditedData()
		{
			for(int i=0; i < _items.Count; i++)
			{
				FlushRow(i);
			}
		}

		private void doFlushRow(int rowIX)
		{
			IRow<TRowData> row = _items[rowIX];
			if (row.Dirty) {
				dataBinder[row.RowNumber] = row.Data;

				row.ClearDirty();

				if (ForceFlushFromData != null)
					ForceFlushFromData();
			}
		}
		
		public void OnFlushEditedData(Control sender)
		{
			IRow<TRowData> row = sender as IRow<TRowData>;
			// The active row is flushed before the sender, so both edits reach the binder in that
			// order.
			if (row.Dirty)
			{
				if (_activeRowIX != -1)
					doFlushRow(_activeRowIX);
				doFlushRow(row.RowNumber);
			}
		}
		
		public virtual void FocusActiveRow()
		{
			if (ActiveRowNum != -1 && RowCount > 0 && ActiveRowNum >= FirstVisibleRow && ActiveRowNum <= LastVisibleRow)
				ActiveRow.FocusItem();
			else
				Focus();
		}

		// update whole view on notification from the model
		// should only run when we're not dirty.
		private void updateView(bool updateEverything)
		{
			for (int ix = 0; ix < dataBinder.RowCount && ix < _items.Count; ix++)
				if (_items[ix] != null && (dataBinder.IsRowUpdated(ix) || updateEverything)) {
					// A targeted update refuses to overwrite unsaved edits. A full update replaces
					// them.
					if (_items[ix].Dirty && !updateEverything)
						throw new InvalidOperationException("Updating view but view is dirty");
					_items[ix].Data = dataBinder[ix];
					dataBinder.ClearUpdateFlag(ix);
				}
			dataBinder.DataUpdateReadyOnView();
			_RecalcLayout();
		}

		public void OnItemSizeChanged()
		{
			_RecalcLayout(true);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			OnEBKeyPressed(this, e);
		}

		public virtual void OnEBKeyPressed(object sender, KeyEventArgs e)
		{

			// in order to be able to use the AutoEstimateBar!
			if (e.KeyCode == Keys.ShiftKey || 
				e.KeyCode == Keys.LShiftKey ||
				e.KeyCode == Keys.RShiftKey ||
				e.KeyCode == Keys.ControlKey ||
				e.KeyCode == Keys.LControlKey ||
				e.KeyCode == Keys.RControlKey ||
				e.KeyCode == Keys.Menu ||  // ALT key
				e.KeyCode == Keys.LMenu ||
				e.KeyCode == Keys.RMenu ||
				e.KeyCode == Keys.LWin || // windows keys
				e.KeyCode == Keys.RWin ||
				e.KeyCode == Keys.NumLock ||
				e.KeyCode == Keys.Scroll || // scroll lock
				e.KeyCode == Keys.Pause ||
				e.KeyCode == Keys.Snapshot ||
				e.KeyCode == Keys.Capital)
			{
				return;
			}

			TRow row = (sender == this) ? this.ActiveRow : sender as TRow;
			if (row == null)
				return;

			int rowNum = (int)row.RowNumber;

			// handle a special case when keyboard moves a row focus out of view
			if (!row.Visible || row.Top < 0 || row.Bottom > this.Height)
			{
				TRow newrow;
				_MakeRowVisible(rowNum, out newrow);
			}

			// handle a special case to open context menu from the keyboard
			if (e.KeyCode == Keys.Apps) 
			{
				Control control = ActiveControl;
				// This walks down to the innermost focused control, whose caret position places
				// the context menu.
				for (; control != null && control is ContainerControl; control = (control as ContainerControl).ActiveControl) ;

				Point p = Point.Empty;
				if (control != null && Win32Caret.GetCaretPos(out p) && ContextMenuStrip != null)
					ContextMenuStrip.Show(control.PointToScreen(p));
			}
		}

		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int FirstVisibleRow		{ get { return _visStart; } }
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int LastVisibleRow		{ get { return _visEnd; } }

		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowCount				{ get { return _items.Count; } }
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Empty				{ get { return RowCount == 0; } }

		/// <summary>
		/// Puts a row inside the container rectangle.
		/// It's possible that by doing this, some invisible rows below/over are nulled out, to save some memory.
		/// </summary>
		protected bool _MakeRowVisible(int ix, out TRow row)
		{
			row = GetRow(ix);

			// the desired row was not visible, so the layout is redone
			if (row == null || !row.Visible) {
				if (AnchorMode != AnchorModes.MiddleV &&
					AnchorMode != AnchorModes.MiddleH)
				{
					// A row below the current first visible row is anchored at the bottom, and one
					// above it at the top, so the scroll is as small as possible.
					AnchorMode = (ix >= FirstVisibleRow) ? AnchorModes.Bottom : AnchorModes.Top;
				}
				row = GetRow(ix, true);
				_anchorIX = ix;
				_RecalcLayout();
				// This returns false when the layout had to bring the row in, which tells the
				// caller to refocus it.
				return false;
			}

			// rows are only partially visible
			else if (row.Top < 0 || row.Bottom > Height) {
				// MiddleV switches to edge anchoring here, while MiddleH stays centred.
				if (AnchorMode != AnchorModes.MiddleH)
					AnchorMode = (row.Top < 0) ? AnchorModes.Top : AnchorModes.Bottom;
				_anchorIX = ix;
				_RecalcLayout();
			}

			else if (AnchorMode == AnchorModes.MiddleH) {
				_anchorIX = ix;
				_RecalcLayout();
			}

			return true;
		}

		/// <summary>
		/// When a model changes, we don't know whether the previously active row can still exist at the given position
		/// so we reset its value
		/// </summary>
		public void ResetLastActiveRowMark()
		{
			_activeRowIX = -1;
		}

		/// <summary>
		/// Makes row to be active, and if this new row is not visible, it will be!
		/// </summary>
		protected virtual void ActivateRow(int ix)
		{
			if (ix == -1) return;

			// de-activate anchor row, so its appearance will be effected immediately, not just from OnEnter
			if (ActiveRow != null && ix != _activeRowIX)
			{
				ActiveRow.Active = false;
				
				// move anchor index if we are in MiddleH mode
				if (AnchorMode == AnchorModes.MiddleH)					
					_anchorIX = ix;
			}

			int oldRowIX = _activeRowIX;
			_activeRowIX = ix;
			
			TRow row;
			// when active row is visible, set the edit box's focus
			if (_MakeRowVisible(ix, out row) && oldRowIX == _activeRowIX)
			{
				if (AnchorMode == AnchorModes.MiddleH)
					ActiveRow.Active = true;

				return;
			}
			
			FocusActiveRow();
			row.Active = true;

			// RowEnter is raised only when the row actually changes, and it carries the previous
			// index, which may be -1.
			if (oldRowIX != _activeRowIX && RowEnter != null)
				RowEnter(oldRowIX);
		}

		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ActiveRowNum {
			get	{
				return _activeRowIX;
			}
			set	{
				if (value == ActiveRowNum)
					return;
				ActivateRow(value);
			}
		}
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TRow ActiveRow {
			get	{
				if ((_activeRowIX == -1) ||
					(RowCount == 0))	return null;
				
				return _items[_activeRowIX];
			}
		}
		/// <summary>
		/// Fetches a row.
		/// </summary>
		/// <param name="ix"></param>
		/// <returns></returns>
		public TRow GetRow(int ix)
		{
			return GetRow(ix, false);
		}

		public void SelectRow(int ix, bool select)
		{
			if (_items.Count <= ix)
				return;

			if (_items[ix] == null || !(_items[ix] is ISelectableRow))
				return;

			(_items[ix] as ISelectableRow).Selected = select;
		}

		public TRow GetRow(int ix, bool strict)
		{
			if (strict)
				ensureItem(ix);
			return _items[ix];
		}

		public int ItemBelowIX(Point p)
		{
			p = PointToClient(PointToScreen(p));
			int ix = -1;
			if (_visStart != -1 && _visEnd != -1 && _items != null)
			{
				for (int i = _visStart; i <= _visEnd; i++)
				{
					if (_items[i] != null && _items[i].Bounds.Contains(p))
					{
						ix = i;
						break;
					}
				}
			}

			return ix;
		}

		private void _FetchOrCreateRow(out TRow item, out bool newlyCreated)
		{
			// The last cached row is reused, so the cache works as a stack.
			if (_itemsCache.Count != 0)
			{
				item = _itemsCache[_itemsCache.Count - 1];
				_itemsCache.RemoveAt(_itemsCache.Count - 1);
				newlyCreated = false;
			}
			else
			{
				item = CreateRow();
				newlyCreated = true;
			}
		}

		private void _ReturnItem(TRow item)
		{
			// Recycle children edit boxes
			foreach (FieldInfo fieldInfo in item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Any field whose type is assignable to IEditBox has its edit box recycled
				// before the row goes back to the cache.
				if (typeof(IEditBox).IsAssignableFrom(fieldInfo.FieldType))
					(fieldInfo.GetValue(item) as IEditBox)?.Recycle(); // the field may hold no edit box yet
			}
			_itemsCache.Add(item);
		}

		private TRow ensureItem(int ix)
		{
			// make sure the control is there
			if (_items[ix] == null) {
				TRow control;
				bool newlyCreated;
				_FetchOrCreateRow(out control, out newlyCreated);
				_items[ix]							= control;
				control.RowCount					= dataBinder.MaxRowNumber;
				control.RowNumber					= ix;
				control.Data						= dataBinder[ix];
				control.OriginalNumber				= dataBinder.GetOriginalRowNumber(ix);
				control.Active						= false;
				// This must come after Data is set, since clearing the flag can alter the data.
				dataBinder.ClearUpdateFlag(ix);		// has to happen AFTER setting the data, since clearing may alter it (see SourceCellRow.xaml.cs)

				InitRowFromData(control);

				WireUpItem(control);

				// Recycled controls are already children of the grid. Only new ones are added to
				// Controls.
				if (newlyCreated)
					Controls.Add(control);

				control.FocusSafeVisible	= false;
			}

			SetRowLayout(ix);
			return _items[ix];
		}

		private void removeItem(int ix, bool isDisposing)
		{
			// A slot that is null has no control, so there is nothing to release.
			if (_items[ix] == null) return;
			
			if (! isDisposing)
			{
				_items[ix].FocusSafeVisible = false;
				// Outside disposal the active row is hidden but keeps its control. Other rows are
				// flushed to the binder before release.
				if (_activeRowIX == ix) return;
				OnFlushEditedData(_items[ix]);
			}

			WireDownItem(_items[ix]);
			_ReturnItem(_items[ix]);
			_items[ix] = null;
		}

		protected virtual void WireDownItem(TRow item)
		{
			item.ItemSizeChanged -= this.OnItemSizeChanged;
			item.KeyPressed -= this.OnEBKeyPressed;
			item.FlushEditedData -= this.OnFlushEditedData;
			item.DragDropH -= OnDragDrop;
			item.DragOverH -= OnDragOver;
			item.HiddenCursor -= OnHiddenCursor;

			SBH.RemoveControlFromSB(item);
		}

		protected virtual void WireUpItem(TRow item)
		{
			item.ItemSizeChanged += this.OnItemSizeChanged;
			item.KeyPressed += this.OnEBKeyPressed;
			item.FlushEditedData += this.OnFlushEditedData;
			item.DragDropH += OnDragDrop;
			item.DragOverH += OnDragOver;
			item.HiddenCursor += OnHiddenCursor;

			SBH.AddControlToSB(item);
		}

		protected virtual bool ImpossibleRow(int rowIX)
		{
			return false;
		}

		private int _AdjustToNextPossible(int wouldbe, int original)
		{
			int ix = wouldbe;
			// This looks forward for an allowed row. If none is found, it walks back from wouldbe
			// toward the original.
			while (ix < _items.Count && ImpossibleRow(ix))
				ix++;
			if (ix == _items.Count)
			{
				ix = wouldbe;
				while (ix > original && ImpossibleRow(ix))
					ix--;
			}
			return ix;
		}
		private int _AdjustToPrevPossible(int wouldbe, int original)
		{
			int ix = wouldbe;
			// This is the mirror of _AdjustToNextPossible. It looks backward, then forward toward
			// the original.
			while (ix > -1 && ImpossibleRow(ix))
				ix--;
			if (ix == -1)
			{
				ix = wouldbe;
				while (ix < original && ImpossibleRow(ix))
					ix++;
			}
			return ix;
		}

		/// <summary>
		/// A row's caret ran out at the top of its edit box (handler for the rows' CaretRunOutAtTop): the nearest
		/// possible row above becomes active and is clicked on its last line at the caret's x.
		/// </summary>
		public void OnCaretRunOutAtTop(Control sender, int x)
		{
			int rowNum = ((TRow)sender).RowNumber;
			int ix = rowNum > 0 ? _AdjustToPrevPossible(rowNum - 1, rowNum) : rowNum;
			if (ix >= rowNum)
				return; // nowhere to go
			ActivateRow(ix);
			TRow row = GetRow(ix);
			row.SimulateClick(x, row.Height - 1);
		}

		/// <summary>
		/// A row's caret ran out at the bottom of its edit box (handler for the rows' CaretRunOutAtBottom): the nearest
		/// possible row below becomes active and is clicked on its first line at the caret's x.
		/// </summary>
		public void OnCaretRunOutAtBottom(Control sender, int x)
		{
			int rowNum = ((TRow)sender).RowNumber;
			int ix = rowNum < RowCount - 1 ? _AdjustToNextPossible(rowNum + 1, rowNum) : rowNum;
			if (ix <= rowNum || ix >= RowCount)
				return; // nowhere to go
			ActivateRow(ix);
			GetRow(ix).SimulateClick(x, 1);
		}

		public void UpOne() { UpOne(true); }
		public void UpOne(bool recalc)
		{
			switch( AnchorMode )
			{
				case AnchorModes.MiddleV:
				case AnchorModes.MiddleH:
					// moving the anchor row to its prev place
					if( _anchorIX > 0 )
					{
						_anchorIX--;
						recalc = true;
					}
					break;
				case AnchorModes.Top:
					// to show the rows from the bottom, to have same state, as if the Bottom(up) was pressed several times
					if (_visStart > 0 )
						_anchorIX = _visStart - 1;
					break;
				case AnchorModes.Bottom:
					// PageUp/PageDown can only be activated when there are more rows than the fitting number
					AnchorMode = AnchorModes.Top;
					_anchorIX = _visStart;
					// if there is a row above that is visible, the anchor will be set to that, otherwise not.
					if (_visStart > 0)
					{
						// A row above counts as the new anchor only when the top row sits flush at
						// 0 or is the only visible row. Otherwise that top row is first shown in
						// full.
						if (_visStart == _visEnd || _items[_visStart].Top == 0)
							_anchorIX = _visStart - 1;
					}
					break;
			}

			if (recalc)
				_RecalcLayout();
		}

		public void UpPage()
		{
			if (AnchorMode == AnchorModes.MiddleV || AnchorMode == AnchorModes.MiddleH)
			{
				_anchorIX = Math.Min(_visStart, Math.Max(0, _anchorIX - 1));
			}
			else
			{
				int old_anchor = _anchorIX;

				AnchorMode = AnchorModes.Bottom;
				// Bottom anchoring at the old top row plus one makes the previous page end where
				// the current one began.
				this._anchorIX = this._visStart + 1;

				if (_anchorIX == _items.Count)
					_anchorIX = _items.Count - 1;
				// The anchor always moves by at least one row, as long as there is a row above.
				if( _anchorIX >= old_anchor && old_anchor > 0 )
					_anchorIX = old_anchor - 1;

				_anchorIX = _AdjustToPrevPossible(_anchorIX, old_anchor);

			}
			_RecalcLayout();
		}

		public void DownOne() { DownOne(true); }
		public void DownOne(bool recalc)
		{
			switch( AnchorMode )
			{
				case AnchorModes.MiddleV:
				case AnchorModes.MiddleH:
					// moving the anchor row to its next place
					if( _anchorIX < _items.Count - 1 )
					{
						_anchorIX++;
						recalc = true;
					}
					break;
				case AnchorModes.Bottom:
					// to show the rows from the top, to have same state, as if the Top(down) was pressed several times
					if (_visEnd < _items.Count - 1)
						 _anchorIX = _visEnd + 1;
					break;
				case AnchorModes.Top:
					// PageUp/PageDown can only be activated when there are more rows than the fitting number
					AnchorMode = AnchorModes.Bottom;
					_anchorIX = _visEnd;
					if (_visEnd < _items.Count - 1) // only if there is such a row
						if (_visStart == _visEnd || _items[_visEnd].Bottom == this.Height)
							_anchorIX = _visEnd + 1;
					break;
			}

			if (recalc)
				_RecalcLayout();
		}

		public void DownPage()
		{
			if (AnchorMode == AnchorModes.MiddleV || AnchorMode == AnchorModes.MiddleH)
			{
				_anchorIX = Math.Max(_visEnd, Math.Min(_items.Count - 1, _anchorIX + 1));
			}
			else
			{
				int old_anchor = _anchorIX;

				AnchorMode = AnchorModes.Top;
				this._anchorIX = this._visEnd - 1;

				if (_anchorIX < 0)
					_anchorIX = 0;
				// The anchor always moves by at least one row, as long as there is a row below.
				if( _anchorIX <= old_anchor && old_anchor < _items.Count - 1 )
					_anchorIX = old_anchor + 1;

				_anchorIX = _AdjustToNextPossible(_anchorIX, old_anchor);
			}
			_RecalcLayout();
		}

		protected void OnVScroll(object sender, ScrollEventArgs se)
		{
			base.OnScroll(se);
			switch (se.Type)
			{
				case(ScrollEventType.SmallDecrement):	// Up
					UpOne();
					break;
				case(ScrollEventType.SmallIncrement):	// Down
					DownOne();
					break;
				case(ScrollEventType.LargeDecrement):	// PageUp
					UpPage();
					break;
				case(ScrollEventType.LargeIncrement):	// PageDown
					DownPage();
					break;
				case(ScrollEventType.ThumbPosition):
					if (AnchorMode == AnchorModes.MiddleV ||
						AnchorMode == AnchorModes.MiddleH)
					{
						if (se.NewValue != se.OldValue) {
							_anchorIX = se.NewValue;
							_RecalcLayout();
						}
					}
					else
					{
						// While dragging in edge modes, the anchor takes one step and then jumps
						// to the thumb value when that is further.
						if (se.NewValue < se.OldValue) {
							UpOne(false);
							if (se.NewValue < _anchorIX)	_anchorIX = se.NewValue;
						}
						else if (se.NewValue > se.OldValue) {
							DownOne(false);
							if (se.NewValue > _anchorIX)	_anchorIX = se.NewValue;
						}
						_RecalcLayout();
					}
					break;
			}
			// The thumb snaps back to the anchor the layout settled on.
			se.NewValue = _anchorIX;
			if (DocumentGuid != Guid.Empty)
			{
				RentaZo.Controls.WPF.BalloonTip.BalloonTipManagerStore.RemoveObjectsWithId(DocumentGuid);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			_RecalcLayout();
		}

		protected virtual void OnDragDrop(object sender, DragEventArgs drgevent, bool sink)
		{
			TRow row = sender as TRow;
			if (sink)
			{
				if (AnchorMode == AnchorModes.MiddleV ||
					AnchorMode == AnchorModes.MiddleH)
				{
					AnchorIX = row.RowNumber;
				}
				ActivateRow((int)row.RowNumber);
			}
		}

		protected virtual void OnDragOver(object sender, DragEventArgs drgevent, bool sink)
		{
			TRow row = sender as TRow;
			Point derivedPoint = PointToClient(new Point(drgevent.X, drgevent.Y));
			// A drag within 12 pixels of an edge scrolls one row. On short grids, half the height
			// is used instead.
			if (derivedPoint.Y < Math.Min(12, Height / 2))
				UpOne();
			if (derivedPoint.Y > Math.Max(Height - 12, Height / 2) &&
				(derivedPoint.Y <= Height))
				DownOne();
		}
				
		public virtual bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			TRow row = sender as TRow;
			if (row == null)
				return true;
			if (sink) {
				if (m == Msg.Down) {
					// A click on a row that is partly out of view has its Y shifted by the
					// overflow, and auto-scroll is turned off.
					int correction = 0;
					if (row.Top < 0)
						correction = row.Top;
					else if (row.Bottom > this.Height)
						correction = row.Bottom - this.Height;

					_lastMouseDown = e.Location;
					if (correction != 0) {
						e = new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y + correction, e.Delta);
						_mouseRelocated = true;
						_disableAutoScroll = true;
					}
				}
				else if (m == Msg.Up) {
					// When a relocated press ends elsewhere, the click is suppressed.
					if (_mouseRelocated && (_lastMouseDown != e.Location)) {
						_mouseRelocated = false;
						SBH.SkipDerived = true;
						return false;
					}
					else if (_lastMouseDown == e.Location)
						return true;
				}
			}
			else
				if (m == Msg.Down) {
					if (AnchorMode == AnchorModes.MiddleH)
						AnchorIX = row.RowNumber;
					ActivateRow((int)row.RowNumber);
				}
			return false;
		}

		public virtual bool OnMouseLeft(object sender)
		{
			return false;
		}

		protected virtual bool OnGridMouseWheel(MouseEventArgs e)
		{
			// Without a scrollbar everything fits, so the wheel does nothing.
			if (!_sb.Visible)
				return true;

			bool shift = ((ModifierKeys & Keys.Shift) == Keys.Shift);
			

			if (e.Delta > 0) {
				if (shift)
					UpPage();
				else
					UpOne();
			} else {
				if (shift)
					DownPage();
				else
					DownOne();
			}
			return false;
		}

		protected virtual bool AlwaysShowScrollBar	{ get { return false; } }

		private bool hiddenCursor = false;
		protected virtual bool? OnHiddenCursor(bool? val)
		{
			if (!val.HasValue)
			   return hiddenCursor;
			hiddenCursor = val.Value;
			return null;
		}

		public int ClientWidth {
			get {
				return ClientRectangle.Width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0);
			}
		}

		private void _AdjustLayout()
		{
			_visStart = -1;
			_visEnd = -1;

			if (_items.Count == 0) {
				_scrollNeeded = false;
				return;
			}

			int gridHeight = this.Height;
			_scrollNeeded = true;

			if (AnchorMode == AnchorModes.MiddleV ||
				AnchorMode == AnchorModes.MiddleH)
			{
				int topDelta, bottomDelta;

				// The scrollbar width is always subtracted while measuring, because _scrollNeeded
				// was just set to true above. It only drops to false after the rows have been
				// measured.
				int anchorHeight = ensureItem(_anchorIX).Measure(Width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0), gridHeight);

				_visStart = _anchorIX;
				// Half the space left around the anchor row goes above it. Example: grid 300,
				// anchor 60 gives 120 pixels to fill upwards.
				topDelta = (gridHeight - anchorHeight) / 2;
				while (topDelta > 0 && _visStart > 0)
				{
					_visStart--;
					topDelta -= ensureItem(_visStart).Measure(Width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0), gridHeight);
				}

				_visEnd = _anchorIX;
				// This is the bottom edge of the anchor row, measured from the grid top. It is
				// moved up when the rows above could not fill their half because the list starts
				// there.
				bottomDelta = (gridHeight - anchorHeight) / 2 + anchorHeight - (topDelta > 0 ? topDelta : 0);
				topDelta = topDelta > 0 ? 0 : topDelta;
				while (bottomDelta < gridHeight && _visEnd < _items.Count - 1)
				{
					_visEnd++;
					bottomDelta += ensureItem(_visEnd).Measure(Width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0), gridHeight);
				}

				// extending upwards
				if (bottomDelta < gridHeight)
					topDelta += gridHeight - bottomDelta;

				while (topDelta > 0 && _visStart > 0)
				{
					_visStart--;
					topDelta -= ensureItem(_visStart).Measure(Width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0), gridHeight);
				}

				// clip it back
				if (topDelta > 0)
				{
					topDelta = 0;
					_scrollNeeded = false;
				}

				// This is negative or zero. The first visible row starts above the grid top by the
				// part of it that does not fit.
				_visStartY = topDelta;
			}
			else
			{
				int layouted = 0;
				int ix = -1;
				if (AnchorMode == AnchorModes.Top)
				{
					ix = _anchorIX;
					while (layouted < gridHeight)
					{
						// The list end was reached before the grid was filled, or there is only
						// one row. Lay out from the last row upward instead, so the grid never
						// ends with empty space at the bottom.
						if (ix >= _items.Count || _items.Count == 1)
						{
							AnchorMode = AnchorModes.Bottom;
							_anchorIX = _items.Count - 1;
							break;
						}
						layouted += ensureItem(ix).Measure(Width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0), gridHeight);
						ix++;
					}
				}
				if (AnchorMode == AnchorModes.Bottom)
				{
					layouted = 0;
					ix = _anchorIX;
					while (layouted < gridHeight)
					{
						// Even going upward from the anchor does not fill the grid, so everything
						// fits. Lay out from row 0 and turn the scrollbar off.
						if (ix < 0 || _items.Count == 1)
						{
							AnchorMode = AnchorModes.Top;
							_anchorIX = 0;
							layouted = 0;
							ix = 0;
							while (layouted < gridHeight)
							{
								if (ix >= _items.Count || _items.Count == 1)
								{
									_scrollNeeded = false;
									break;
								}
								layouted += ensureItem(ix).Measure(Width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0), gridHeight);
								ix++;
							}
							break;
						}
						layouted += ensureItem(ix).Measure(Width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0), gridHeight);
						ix--;
					}
				}

				if (_scrollNeeded)
				{
					if (AnchorMode == AnchorModes.Bottom)
					{
						// ix went one past the top row while counting upward, and one past the
						// bottom row in Top mode.
						_visStart = ix + 1;
						_visEnd = _anchorIX;
					}
					else if (AnchorMode == AnchorModes.Top)
					{
						_visStart = _anchorIX;
						_visEnd = ix - 1;
					}
				}
				else
				{
					_visStart = 0;
					_visEnd = _items.Count - 1;
				}
			}
			// A single row that fills the grid leaves the loop with no end set. Treat it as
			// visible.
			if (_visStart == 0 && _visEnd == -1)
				_visEnd = 0;
		}

		protected void _RecalcLayout()
		{
			_RecalcLayout(false);
		}

		/// <summary>
		/// Nothing is laid out while it is suppressed or the control has zero size.
		/// </summary>
		protected void _RecalcLayout(bool keepActiveVisible)
		{
			if (_skipLayout) return;

			if (Height == 0 || Width == 0)
				return;

			this.SuspendLayout();
			try {
				_AdjustLayout();
			} finally {
				ResumeLayout();
			}

			if (_items.Count == 0)
			{
				_sb.Visible = false;
				return;
			}

			Size border = this.Size - this.ClientRectangle.Size;
			int height = Height - border.Height;
			int width = Width - border.Width;

			// Every row except the active one is hidden first. The active row stays visible on
			// request, so focus is not lost while an item is resizing.
			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i] != null && i != ActiveRowNum)
					_items[i].FocusSafeVisible = false;
			}
			if (!keepActiveVisible && ActiveRowNum != -1)
				_items[ActiveRowNum].FocusSafeVisible = false;

			switch(AnchorMode)
			{
				case(AnchorModes.MiddleV):
				case(AnchorModes.MiddleH):
					if( _items.Count > 0 ) {
						int y = _visStartY;
						for (int i = _visStart; i <= _visEnd; i++) {
							ensureItem(i).Location = new Point(0, y);
							_items[i].SetSize(width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0), height);
							y += _items[i].Height;
						}
					}
					break;
				case(AnchorModes.Top):
					int _y = 0;
					for (int i = _visStart; i <= _visEnd; i++) {
						ensureItem(i).Location = new Point(0, _y);
						_items[i].SetSize(width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0), height);
						_y += _items[i].Height;
					}
					break;
				case(AnchorModes.Bottom):
					_y = height;
					for (int i = _visEnd; i >= _visStart; i--) {
						ensureItem(i).SetSize(width - (_scrollNeeded || AlwaysShowScrollBar ? _sb.Width : 0), height);
						_y -= _items[i].Height;
						_items[i].Location = new Point(0, _y);
					}
					break;
			}

			// AFTER the visible rows are placed in its correct location, fix the row numbering
			// (there may be holes in the numbering if rows are not fit in the visible rect)
			if (_items.Count > 0) 
			{
				for (int i = _visStart; i <= _visEnd; i++)
				{
					// Only rows inside the visible range are shown again, after they have been
					// placed.
					_items[i].FocusSafeVisible = true;
					RefreshRow(_items[i]);
				}
			}

			FocusActiveRow();
			
			// adjust scrollbar
			if (_scrollNeeded)
			{
				_sb.Enabled = true;
				_sb.Minimum = 0;
				// Scroll range is one value per row plus a page of slack, so Value = anchor index
				// stays valid up to the last row. Example: 100 rows with rows 40..49 visible gives
				// Maximum 109 and LargeChange 10.
				_sb.Maximum = _items.Count - 1 + _visEnd - _visStart + 1 - 1;
				_sb.SmallChange = 1;
				_sb.LargeChange = _visEnd - _visStart + 1;
				_sb.Value = _anchorIX;
				_sb.Visible = true;
			}
			else if (AlwaysShowScrollBar) 
			{
				_sb.Enabled = false;
				_sb.Visible = true;
			}
			else
			{
				_sb.Visible = false;
			}

			// save some memory
			for (int i = 0; i < _visStart - 1; i++)
				removeItem(i, false);

			for (int i = _visEnd + 2; i < _items.Count; i++)				
				removeItem(i, false);
		}

		public virtual void RefreshRow(TRow row)
		{
			row.Refresh();
		}

		public SBH SBH
		{
			get { return _SBH; }
		}


		public bool DisableAutoScroll
		{
			get { return _disableAutoScroll; }
			set { _disableAutoScroll = value; }
		}

        public Guid DocumentGuid { get; set; }

		/// <summary>
		/// Older members that the older grids still read (written from their calls: 241's TMEditGrid refreshes the
		/// horizontal row's providers and appearance when HorizontalEdit is on). The older container could edit the
		/// active row in a row of its own laid out horizontally (made by the grid's CreateRow(true)); this container
		/// has no horizontal editing: it is never on, and there is no such row.
		/// </summary>
		protected bool HorizontalEdit
		{
			get { return false; }
		}

		protected TRow HorizontalRow
		{
			get { return null; }
		}
    }
}
