/*
 * Two row-selection policies for a GridContainer, both driven by click, shift/ctrl-click, mouse
 * drag and keyboard navigation. Sel1Policy keeps one contiguous range as an anchor (SelectionBase)
 * plus a moving end (SelectionIns), with -1/-1 meaning empty, and raises SelectionChanged.
 * SelMPolicy keeps an arbitrary set of selected rows in a dictionary and, after any range update,
 * never leaves that set empty. Drag selection follows the same Down/Move/Up sequence in both: Down
 * records the row under the mouse, Move turns into row selection once the pointer passes that
 * row's bounds by the row's SelectionDragThreshold, and Up ends it. Both policies refresh the host
 * and then push selection flags only to the visible rows plus one row on each side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	// *NOT* thread safe
	public class Sel1Policy<TRowData,TRow> where TRow : Control, IRow<TRowData>, ISelectableRow
	{
		GridContainer<TRowData,TRow> host;

		public Sel1Policy( GridContainer<TRowData,TRow> host )
		{
			this.host = host;
			InitEmpty();
		}


		/// <summary>
		/// This is the number of rows in the host, not the number of selected rows.
		/// </summary>
		public int Length
		{
			get
			{
				return host.RowCount;
			}
		}

		public event EventHandler SelectionChanged;


		/// <summary>
		/// With Shift held and nothing selected, the range is anchored at the active row; otherwise
		/// the existing anchor is kept. Example: active row 3 with an empty selection, shift-click
		/// 7 gives 3..7, and a later shift-click 5 gives 3..5.
		/// </summary>
		public void SelectionClick( int rowNum, bool shiftPressed )
		{
			host.ActiveRow.ClearTextSelection();
			if( shiftPressed )
			{
				if( EmptySelection )
					SetSelectedRange( host.ActiveRowNum, rowNum );
				else
					SetSelectedRange( SelectionBase, rowNum );
			}
			else
				SetSelectedRange( rowNum, rowNum );
		}

		public bool SelectionShiftClick( int rowNum )
		{
            // Returns false when the clicked row is the active row, without clearing the text
            // selection or changing the range.
            if( rowNum == host.ActiveRowNum ) return false;
 
			host.ActiveRow.ClearTextSelection();
			if( EmptySelection )
				SetSelectedRange( host.ActiveRowNum, rowNum );
			else
				SetSelectedRange( SelectionBase, rowNum );
			return true;
		}

        /// <summary>
        /// _capture holds the row number pressed on mouse Down, or -1 when no drag is active.
        /// _rowSelection stays true from the moment the threshold is crossed until Up, so moving
        /// back over the start row keeps extending the row range.
        /// </summary>
        int _capture = -1;
        bool _rowSelection = false;

        public bool SelectionDrag( TRow row, Point p, MouseSB.Msg m )
        {
            // Any held modifier makes the method return false without touching the capture state.
            if( Control.ModifierKeys != 0 )
            {
                return false;
            }

            if( m == MouseSB.Msg.Down )
            {
                _capture = row.RowNumber;
            }

            else if( m == MouseSB.Msg.Move )
            {
                // A Move reported by a different row than the one captured cancels the drag until
                // the next Down.
                if( row.RowNumber != _capture )
                {
                    _capture = -1;
                }
                if( _capture != -1 )
                {
                    // Autoscroll is re-enabled when the pointer is in the middle band or within 3
                    // px of either edge. For a short host the band collapses toward half the
                    // height; for example, Height 30 gives min(25,15)=15 and max(5,15)=15, so the
                    // band is only y=15.
                    if( ( p.Y >= Math.Min( 25, host.Height / 2 ) && p.Y <= Math.Max( host.Height - 25, host.Height / 2 ) ) || p.Y < 3 || p.Y > host.Height - 3 )
                    {
                        // allow autoscroll again if fixed scroll was done
                        host.DisableAutoScroll = false;
                    }

                    if( !host.DisableAutoScroll )
                    {
                        // The scroll zones are the top and bottom 10 px, capped at half the
                        // height. Each Move event inside a zone scrolls by a single row.
                        if( p.Y < Math.Min( 10, host.Height / 2 ) )
                            host.UpOne();
                        if( p.Y > Math.Max( host.Height - 10, host.Height / 2 ) )
                            host.DownOne();
                    }
                    // The index of the row under the pointer, or -1 when there is none.
                    int item = host.ItemBelowIX( p );
                    if( item != _capture )
                        host.Cursor = MouseSB.Data.Instance.selCursor;

                    if( item != -1 )
                    {
                        int dragThreshold = ((ISelectableRow)row).SelectionDragThreshold;
                        // The pointer must lie beyond the captured row by the threshold. Example:
                        // captured row Bottom 40 and threshold 5 require p.Y > 45 below it. The
                        // row passed in is the captured row, since any other row cleared _capture
                        // above.
                        bool longerThanSelectionDragThreshold = _capture != item &&
                            ( p.Y > host.GetRow( _capture ).Bounds.Bottom + dragThreshold
                              || p.Y < host.GetRow( _capture ).Bounds.Top - dragThreshold );
                        if( ( item != -1 && ( longerThanSelectionDragThreshold || _rowSelection ) ) )
                        {
                            _rowSelection = true;
                            row.ClearTextSelection();
                            // row.RowNumber equals _capture here, so the drag start stays the
                            // anchor and the row under the pointer becomes the moving end.
                            SetSelectedRange( row.RowNumber, item );
                            return true;
                        }
                    }
                }
            }

            else if( m == MouseSB.Msg.Up )
            {
                _capture = -1;
                _rowSelection = false;
            }

            // The method returns true only for a Move that has just updated the range.
            return false;
        }

		/// <summary>
		/// Only rows still inside the host are reset, because the range end is clamped to
		/// RowCount-1. SelectionChanged fires only when a selection existed.
		/// </summary>
		public void ClearSelection()
		{
			if( EmptySelection )
				return;
			int start = Math.Min( SelectionBase, SelectionIns );

            if ( start < host.RowCount )
            {
                int end = Math.Min( host.RowCount-1, Math.Max( SelectionBase, SelectionIns ) );
                for (int i = start; i <= end; i++)
                {
                    TRow row = host.GetRow( i );
                    if ( row != null )
                    {
                        row.Selected = false;
                    }
                }
            }
			SelectionBase = -1;
			SelectionIns = -1;

			if( SelectionChanged != null )
				SelectionChanged( this, new EventArgs() );
		}

		// will serve as a base for setting the anchor SelectionBase
		int _selBase = -1;
		int _selIns = -1;

		/// <summary>
		/// Sets the empty state without raising SelectionChanged or touching row flags.
		/// </summary>
		public void InitEmpty()
		{
			SelectionBase = -1;
			SelectionIns = -1;
		}

		// sb and si are row indexes parameters, not start-length	
		public void SetSelectedRange( int sb, int si )
		{

			// A -1 index or an empty host is ignored silently, while any other out-of-range index
			// throws.
			if( host.RowCount == 0 ) return;
			if( sb == -1 ) return;
			if( si == -1 ) return;

			int start = Math.Min( sb, si );
			int end = Math.Max( sb, si );

			if( start < 0 || start > host.RowCount - 1 )
				throw new ArgumentException( "Index start out of range", "start" );
			if( end < 0 || end > host.RowCount - 1 )
				throw new ArgumentException( "Selection end out of range", "length" );

            // The anchor keeps the caller's order; SelectionStart and SelectionEnd derive the
            // sorted bounds. The host is refreshed before the row flags are updated.
            SelectionBase = sb;
            SelectionIns = si;
            host.Refresh();

            refreshVisibleRows();

			// Raised on every successful call, even when the range did not change.
			if( SelectionChanged != null )
				SelectionChanged( this, new EventArgs() );			
		}

        void refreshVisibleRows()
        {
            // The window is the visible rows plus one on each side, clamped to existing rows. Rows
            // outside it do not get their Selected flag updated here.
            int first = Math.Max( 0, host.FirstVisibleRow - 1 );
            int last = Math.Min( host.LastVisibleRow + 1, host.RowCount - 1 );
            for( int i = first; i <= last; i++ )
            {
                TRow row = host.GetRow( i );
                if ( row != null )
                {
                    row.Selected = ( i >= SelectionStart && i <= SelectionEnd );
                }
            }
        }

		public void SelectAll()
		{
			// On an empty host this returns early through the RowCount check in SetSelectedRange.
			SetSelectedRange( 0, host.RowCount - 1 );
		}

		public bool EmptySelection
		{
			get
			{
				// SetSelectedRange, ClearSelection and InitEmpty always set both fields together,
				// so one being -1 means both are.
				return SelectionBase == -1 && SelectionIns == -1;
			}
		}

		int SelectionIns
		{
			get 
			{
				return _selIns;
			}
			set
			{
				_selIns = value;
			}
		}
		int SelectionBase
		{
			get 
			{
				return _selBase;
			}
			set
			{
				_selBase = value;
			}
		}

		public int SelectionStart
		{
			get
			{
				// Returns -1 when the selection is empty.
				return Math.Min( _selBase, _selIns );
			}
		}

		public int SelectionEnd
		{
			get
			{
				return Math.Max( _selBase,_selIns );
			}
		}

		public int SelectionLength
		{
			get
			{
				// Example: base 5 and ins 2 give |5-2|+1 = 4 rows.
				if( EmptySelection )
					return 0;
				else
					return Math.Abs( _selBase - _selIns ) + 1;
			}
		}

		/// <summary>
		/// Returns the consecutive indexes from SelectionStart, or an empty array when nothing is
		/// selected.
		/// </summary>
		public int[] SelectedRowIndexes()
		{
			int[] res = new int[ SelectionLength ];
			for( int i = 0 ; i < res.Length; i++ )
				res[ i ] = SelectionStart + i;
			return res;
		}

		public void HandleKeyBoardSelection( int oldRow, int newRow )
		{
			// Reads the live Shift state. Navigating without Shift clears the selection instead of
			// selecting newRow, and with Shift and an empty selection the range is anchored at
			// oldRow.
			bool shifted = ( Control.ModifierKeys & Keys.Shift ) == Keys.Shift;
			if( shifted )
			{
				if( EmptySelection )
					SetSelectedRange( oldRow, newRow );
				else
					SelectionClick( newRow, true );
			}
			else
				ClearSelection();
		}
	}

	public class SelMPolicy<TRowData,TRow> where TRow : Control, IRow<TRowData>, ISelectableRow
	{
		GridContainer<TRowData,TRow> host;
		/// <summary>
		/// Only key membership matters: each selected row is a key whose value is always true.
		/// </summary>
		Dictionary<int,bool> selections = new Dictionary<int,bool>();
		/// <summary>
		/// The anchor for shift ranges. It starts at 0 and is replaced by sb on every
		/// SetSelectedRange.
		/// </summary>
		int _selBase = 0;
		int _capture = -1;
		bool _rowSelection = false;

		public SelMPolicy( GridContainer<TRowData,TRow> host )
		{
			this.host = host;
			// On a non-empty host this leaves row 0 selected and anchored, so the selection does
			// not start empty.
			InitEmpty();
		}

		/// <summary>
		/// Pushes selection state through host.SelectRow rather than the row's Selected property.
		/// This uses the same window as Sel1Policy.
		/// </summary>
		void refreshVisibleRows()
		{
			if( host.Empty )
				return;

			int first = Math.Max( 0, host.FirstVisibleRow - 1 );
			int last = Math.Min( host.LastVisibleRow + 1, host.RowCount - 1 );
			for( int i = first; i <= last; i++ )
			{
                host.SelectRow( i, selections.ContainsKey( i ) );
			}
		}

        public bool SelectionDrag( TRow row, Point p, MouseSB.Msg m )
        {
            if( host.Empty )
                return false;

            // the ctrl key is allowed to handle control+shift selections too
            if( Control.ModifierKeys != 0 && Control.ModifierKeys != Keys.Control )
            {
                return false;
            }

            if( m == MouseSB.Msg.Down )
            {
                _capture = row.RowNumber;
                // Down only records the captured row and never reports a handled selection.
                return false;
            }

            if( m == MouseSB.Msg.Move )
            {
                if( row.RowNumber != _capture )
                {
                    _capture = -1;
                }
                if( _capture != -1 )
                {
                    if( ( p.Y >= Math.Min( 25, host.Height / 2 ) && p.Y <= Math.Max( host.Height - 25, host.Height / 2 ) ) || p.Y < 3 || p.Y > host.Height - 3 )
                    {
                        // allow autoscroll again if fixed scroll was done
                        host.DisableAutoScroll = false;
                    }

                    if( !host.DisableAutoScroll )
                    {
                        if( p.Y < Math.Min( 10, host.Height / 2 ) )
                            host.UpOne();
                        if( p.Y > Math.Max( host.Height - 10, host.Height / 2 ) )
                            host.DownOne();
                    }
                    int item = host.ItemBelowIX( p );
                    if( item != _capture )
                        host.Cursor = MouseSB.Data.Instance.selCursor;

                    if( item != -1 )
                    {
                        int dragThreshold = ((ISelectableRow)row).SelectionDragThreshold;
                        bool longerThanSelectionDragThreshold = _capture != item &&
                            ( p.Y > host.GetRow( _capture ).Bounds.Bottom + dragThreshold
                              || p.Y < host.GetRow( _capture ).Bounds.Top - dragThreshold );
                        if( ( item != -1 && ( longerThanSelectionDragThreshold || _rowSelection ) ) )
                        {
                            _rowSelection = true;
                            row.ClearTextSelection();
                            // Holding Ctrl appends to the selection. The captured row's state
                            // picks the action: starting on a selected row adds the range,
                            // starting on an unselected one removes it, and removal always keeps
                            // the rest of the selection.
                            SetSelectedRange( row.RowNumber, item,
                                Control.ModifierKeys == Keys.Control,
                                    Selected( _capture ) );

                            // if the clicked one was not selected, make it the active one so that it
                            // will be hopefully visible after the operation
                            if( !Selected( host.ActiveRowNum ) )
                                host.ActiveRowNum = SelectedRowIndexes[ 0 ];
                        }
                    }
                }
            }

            else if( m == MouseSB.Msg.Up )
            {
                _capture = -1;
                _rowSelection = false;
            }

            // Keeps returning true on every Move after the threshold was crossed, even when no row
            // lies under the pointer, until Up resets it.
            return _rowSelection;
        }

        public void SelectionClick( int rowNum, bool shiftPressed, bool ctrlPressed )
        {
            if( host.Empty)
	            return;

            host.ActiveRow.ClearTextSelection();

            // Ctrl+Shift applies the range from the anchor to rowNum, adding it when the anchor
            // row is selected and removing it when it is not.
            if( shiftPressed && ctrlPressed )
            {
                SetSelectedRange( _selBase, rowNum, true, selections.ContainsKey( _selBase ) );
            }
            else if( ctrlPressed == true )
            {
                // single toggle
                SetSelectedRange( rowNum, rowNum, true, !selections.ContainsKey( rowNum ) );
            }
            else if( shiftPressed == true )
            {
                // select a range
                if( !selections.ContainsKey( _selBase ) )
                {
                    // In case selection base turned out to be unselected, we move the base, so
                    // that the next range will start on the row above or the row below
                    if( rowNum < _selBase )
                        _selBase--;
                    if( rowNum > _selBase )
                        _selBase++;
                }
                // A plain shift-click replaces the whole selection with the range.
                SetSelectedRange( _selBase, rowNum, false, true );
            }
            else
            {
                SetSelectedRange( rowNum, rowNum, false, true );
            }

            // if the clicked one was not selected, make it the active one so that it
            // will be hopefully visible after the operation
            if( !Selected( host.ActiveRowNum ) )
                host.ActiveRowNum = SelectedRowIndexes[ 0 ];
        }

		public void InitEmpty()
		{
			if( host.Empty)
				return;
			SelectionBase = 0;
			selections[ SelectionBase ] = true;
		}

		/// <summary>
		/// sb and si are row indexes in either order. set=false removes rows, and append=false
		/// clears the set first. Unlike Sel1Policy, no event is raised.
		/// </summary>
		public void SetSelectedRange( int sb, int si, bool append, bool set )
		{
			if( host.Empty)
				return;

			if( ! set )
				append = true;

			int start = Math.Min( sb, si );
			int end = Math.Max( sb, si );

			if( start < 0 || start > host.RowCount - 1 )
				throw new ArgumentException( "Index start out of range", "start" );
			if( end < 0 || end > host.RowCount - 1 )
				throw new ArgumentException( "Selection end out of range", "length" );

			if( !append )
				selections.Clear();

			for( int i = start ; i <= end; i++ )
			{
				if( set )
					selections[ i ] = true;
				else
					selections.Remove( i );
			}

			// The set is never left empty. Example: ctrl-toggling off the only selected row, when
			// it is also the active row, removes it and then selects it again here.
			if( selections.Count == 0)
				selections[ host.ActiveRowNum ] = true;

			SelectionBase = sb;
			onHostRefresh();
	
			refreshVisibleRows();
		}

		/// <summary>
		/// Virtual so a subclass can replace the host refresh. It runs before the visible row flags
		/// are pushed.
		/// </summary>
		public virtual void onHostRefresh()
		{
			host.Refresh();
		}

		public void SelectAll()
		{
			if( host.Empty)
				return;
			SetSelectedRange( 0, host.RowCount - 1, true, true );
		}

		int SelectionBase
		{
			get 
			{
				return _selBase;
			}
			set
			{
				_selBase = value;
			}
		}

		public bool Selected( int rowIX )
		{
			return selections.ContainsKey( rowIX );
		}

		public int[] SelectedRowIndexes
		{
			get
			{
				// Builds a sorted copy on every read, so callers in loops should store the result.
				int[] res = new int[ selections.Count ];
				selections.Keys.CopyTo( res, 0 );
				Array.Sort( res );
				return res;
			}
		}

		public int Count
		{
			get { return selections.Count; }
		}

		public void HandleKeyBoardSelection( int oldRow, int newRow )
		{
			bool shifted = ( Control.ModifierKeys & Keys.Shift ) == Keys.Shift;
            // oldRow is ignored. Shift extends from the anchor; otherwise only newRow is selected.
            SelectionClick( newRow, shifted, false );
        }

		public void ActivateRow( int ix)
		{
			if( host.RowCount == 0 ) return;
			// The active row is set before selecting, so the empty-set fallback in
			// SetSelectedRange would pick the same row.
			host.ActiveRowNum = ix;
			SetSelectedRange( ix, ix, false, true );
		}

		/// <summary>
		/// Needs at least one selected row, because an empty array throws on indexing. Example:
		/// selected {2,5} with RowCount 6 gives 6, clamped to 5.
		/// </summary>
		public int ActivateNext()
		{
			int[] rowIXs = SelectedRowIndexes;
			int ix = rowIXs[ rowIXs.Length - 1 ] + 1;
			if ( ix >= host.RowCount ) ix = host.RowCount -1;
			host.ActiveRowNum = ix; 
			SetSelectedRange( ix, ix, false, true );
			return ix;			
		}	
	}
}
