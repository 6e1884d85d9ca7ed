using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls
{
	/// <summary>
	/// A base class abstracting a grid.
	/// </summary>
	public class Grid : UserControl
	{
		#region Fields		
		public bool DocClosingMessDoNotMove = false;

		protected VScrollBar vScrollBar;
		private int vScrollShadow;

		protected System.ComponentModel.IContainer components;

		protected System.Windows.Forms.TextBox txtFocus;
		private static System.Drawing.Brush windowBrush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.Window);
		private static bool inVScrollBar_ValueChanged = false;

		/// <summary>
		/// This is static, so while it is true UpdateLayout does nothing in every grid.
		/// </summary>
		public static bool DuringInit = true;

		/// <summary>
		/// The array of rows we keep on the grid.
		/// </summary>
		protected GridRow[] rows;

		/// <summary>
		/// The index of the active row.
		/// </summary>
		protected int activeRow;
        protected int activeRow2;

		/// <summary>
		/// Tells, was DataSourcesFixed been called earlier or not.
		/// </summary>
		protected bool dataSourcesFixed;

		/// <summary>
		/// If true, the grid tries to keep active row on the window all the time.
		/// </summary>
		protected bool scrollToActiveRow;

		/// <summary>
		/// Tells if we are during scrolling.
		/// </summary>
		protected bool afterScrolling;

		public bool shiftPressed;

		/// <summary>
		/// The index of the currently first visible row.
		/// </summary>
		protected int firstVisibleRow;

		/// <summary>
		/// This field is needed to implement buffering when the grid must scroll.
		/// </summary>
		protected int newFirstVisibleRow;

		/// <summary>
		/// The index of the currently last visible row.
		/// </summary>
		protected int lastVisibleRow;

		/// <summary>
		/// This field is needed to implement buffering when the grid must scroll.
		/// </summary>
		protected int newLastVisibleRow;

		/// <summary>
		/// Stores how many rows are there to show on the grid.
		/// </summary>
		protected int numberOfRows;

		/// <summary>
		/// Stores how many rows are visible on the grid.
		/// </summary>
		protected int numberOfVisibleRows;

		/// <summary>
		/// Tells, whether are your rows displayed from the top to bottom or in
		/// reverse order.
		/// </summary>
		protected bool layoutFromTop;

		/// <summary>
		/// This field is needed to implement buffering when the grid must scroll.
		/// </summary>
		protected bool newLayoutFromTop;

		/// <summary>
		/// Stores the previously active row.
		/// </summary>
		protected int previousActiveRow;

		/// <summary>
		/// The index of the previously active row in the "second" grid of AlignmentGrid when scrolling.
		/// </summary>
		protected int previousActiveRow2;

		/// <summary>
		/// This flag is needed to prevent layout changes from occuring recursively
		/// while updating the grid layout. Some layout changes result in new layout
		/// update events, this flag prevents events from recursion.
		/// </summary>
		protected bool blockLayout;

		/// <summary>
		/// This flag is used to signal the end of layout changes that were initiated
		/// not by physically changing going from rows layout from top to layout
		/// from bottom but rather by scrolling (when the active
		/// row is the very last row). Normally we prefer to paint new data to the top
		/// row position, but this is altered when the last row is displayed at least partially
		/// (and the other rows also).
		/// If this flag is true when the row cache is full then the data source mapping is 
		/// changed in a direction viewed from bottom to top.
		/// </summary>
		protected bool changeLayoutDirection;

		protected int rowCacheInitSize;

		/// <summary>
		/// This flag prevents unwanted activation changes from taking place when they are
		/// caused by activation changes (which are caused by layout changes caused
		/// by activation changes and so on and so far... -- sorry for this weird construct).
		/// </summary>
		protected bool duringActivation;

		/// <summary>
		/// This flag prevents scrolling from recursion when scrolling causes layout changes and
		/// layout changes cause scrolling again, etc.
		/// </summary>
		protected bool duringScrolling;

		/// <summary>
		/// If this flag is true then layout is updated from the top row, no matter what.
		/// </summary>
		protected bool forceLayoutFromTop;

		public event ActiveRowChangedEventHandler ActiveRowChanged;

		public event RichTextBoxDblClkHandler RichTextBoxDblClk;

		/// <summary>
		/// This is needed from stopping row cache to be cleared,
		/// which results in loosing referenced to active row from VirtualGrid
		/// </summary>
		public bool					lockRowCache = false;
		protected bool scrollBarRequired;

		#endregion

		#region Properties
		public virtual int ActiveRow
		{
			get
			{
				// Reads -1 when the grid is empty, whatever activeRow holds.
				if (numberOfRows > 0)
					return activeRow;
				else
					return -1;
			}
			set
			{
				if (DesignHelper.IsDesigning())
					return;

				if (this is AlignmentGrid && (this as AlignmentGrid).SelectedRows1.Count > 0 && !shiftPressed)
					(this as AlignmentGrid).ClearSelection(1);
				
				// duringActivation stops scrolling and layout triggered from here from changing
				// the active row again.
				if (dataSourcesFixed && activeRow != value && !duringActivation)
				{
					duringActivation = true;
					int newVal = value;

					if (newVal > numberOfRows - 1)
						newVal = numberOfRows - 1;
					if (newVal < 0)
						newVal = 0;

					if (this is AlignmentGrid)
					{
						// An alignment row with no segment or no tags cannot be activated. The
						// guard flag is cleared before leaving.
						if ((this as AlignmentGrid).Segments1[newVal] == null || (this as AlignmentGrid).Segments1[newVal].Tags.Count == 0)
						{
							duringActivation = false;
							return;
						}
					}
					
					// Deactivate before activeRow changes, because GetActiveRow resolves through
					// activeRow.
					if (GetActiveRow() != null && GetActiveRow() != GetRowByIndex(newVal))
						GetActiveRow().SetInactive();

					activeRow = newVal;

					if (!ScrollToRow(activeRow, false))
						foreach (GridRow r in rows)
							r.UpdateLayout();

					CheckActiveRowChanged();

					if (this is AlignmentGrid && this.ContainsFocus && !GetActiveRow().ContainsFocus)
						(GetActiveRow() as AlignmentRow).txtText1.Focus();

					duringActivation = false;
				}
			}
		}

		public int FirstVisibleRow
		{
			get
			{
				return firstVisibleRow;
			}
		}

		public int NewFirstVisibleRow
		{
			get
			{
				return newFirstVisibleRow;
			}
			set
			{
				newFirstVisibleRow = value;
			}
		}

		public int FirstFullyVisibleRow
		{
			get
			{
				// The first row may start above the client area, in which case the next row is the
				// first complete one.
				if (GetRowByIndex(firstVisibleRow).Top < 0)
					return firstVisibleRow + 1;
				else
					return firstVisibleRow;
			}
		}

		public int LastVisibleRow
		{
			get
			{
				return lastVisibleRow;
			}
		}

		public int NewLastVisibleRow
		{
			get
			{
				return newLastVisibleRow;
			}
			set
			{
				newLastVisibleRow = value;
			}
		}

		public int LastFullyVisibleRow
		{
			get
			{
				// Same for the last row reaching below the bottom edge.
				if (GetRowByIndex(lastVisibleRow).Bottom > this.ClientSize.Height)
					return lastVisibleRow - 1;
				else
					return lastVisibleRow;
			}
		}

		public bool DataSourcesFixed
		{
			get
			{
				return dataSourcesFixed;
			}
		}

		public int NumberOfRows
		{
			get
			{
				return numberOfRows;
			}
		}

		public bool BlockLayout
		{
			get
			{
				return blockLayout;
			}
			set
			{
				blockLayout = value;
			}
		}

		public bool ForceLayoutFromTop
		{
			get
			{
				return forceLayoutFromTop;
			}
			set
			{
				forceLayoutFromTop = value;
			}
		}

		public bool ScrollToActiveRow
		{
			get
			{
				return scrollToActiveRow;
			}
			set
			{
				scrollToActiveRow = value;
			}
		}

		#endregion

		#region Ctors
		/// <summary>
		/// Ctor.
		/// </summary>
		public Grid()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();

			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				return;

			shiftPressed = false;

			// Double buffering, user paint please, etc...
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			// We need to cover a step about VirtualGrid derivates

			// whose instances get initialized in a different way later.
			if (this is TMDirectEditGrid)
			{
				vScrollBar.ValueChanged -= new System.EventHandler(this.vScrollBar_ValueChanged);
				vScrollBar.Scroll -= new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
				this.FontChanged -= new System.EventHandler(this.Grid_FontChanged);
				this.Layout -= new System.Windows.Forms.LayoutEventHandler(this.Grid_Layout);
				return;
			}

			activeRow = -1;
			activeRow2 = -1;
			dataSourcesFixed = false;
			// Starting with first = -1 and last = -2 gives last - first + 1 = 0 visible rows.
			firstVisibleRow = -1;
			newFirstVisibleRow = -1;
			lastVisibleRow = -2;
			newLastVisibleRow = -2;
			numberOfRows = 0;
			numberOfVisibleRows = 0;
			layoutFromTop = true;
			newLayoutFromTop = true;
			// This differs from the initial activeRow of -1, so the first CheckActiveRowChanged
			// raises ActiveRowChanged.
			previousActiveRow = -2;
            previousActiveRow2 = -2;
			blockLayout = false;
			afterScrolling = false;
			changeLayoutDirection = false;
			rowCacheInitSize = 10;
			duringActivation = false;
			scrollToActiveRow = false;
			forceLayoutFromTop = false;

			rows = new GridRow[rowCacheInitSize];

			for (int i = 0; i < rowCacheInitSize; i++)
			{
				// CreateRow is virtual and runs before a derived constructor's own body, so an
				// override must not rely on fields set there.
				rows[i] = CreateRow();
				this.Controls.Add(rows[i]);
			}
		}
		#endregion

		/// <summary>
		/// Releases all resources used by this component.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Private methods

		/// <summary>
		/// Initializes layout.
		/// </summary>
		private void InitializeComponent()
		{
			this.vScrollBar = new System.Windows.Forms.VScrollBar();
			vScrollShadow = vScrollBar.Value;
			this.txtFocus = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// vScrollBar
			// 
			this.vScrollBar.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.vScrollBar.LargeChange = 0;
			this.vScrollBar.Location = new System.Drawing.Point(264, 0);
			this.vScrollBar.Maximum = 0;
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Size = new System.Drawing.Size(16, 160);
			this.vScrollBar.SmallChange = 0;
			this.vScrollBar.TabIndex = 0;
			this.vScrollBar.Visible = false;

			this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
			this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
			this.vScrollBar.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
			
			this.txtFocus.AutoSize = false;
			this.txtFocus.Location = new System.Drawing.Point(-40, -40);
			this.txtFocus.Name = "txtFocus";
			this.txtFocus.ReadOnly = true;
			this.txtFocus.Size = new System.Drawing.Size(1, 1);
			this.txtFocus.TabIndex = 2;
			this.txtFocus.TabStop = false;
			this.txtFocus.Text = "";

			// 
			// Grid
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.txtFocus);
			this.Controls.Add(this.vScrollBar);
			this.Name = "Grid";
			this.Size = new System.Drawing.Size(280, 160);

			this.FontChanged += new System.EventHandler(this.Grid_FontChanged);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.Grid_Layout);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Rotates the given Rows array by n.
		/// </summary>
		/// <param name="rows">an array of rows</param>
		/// <param name="n">the value to rotate by</param>
		protected void RotateRows(GridRow[] rows, int n)
		{
			// Degenerate cases.
			if (rows == null || (rows.Length <= 1) || (n == 0))
				return;

			// Do the rotation itself.
			for (int i = 0; i < Math.Abs(n); i++)
			{
				// A positive n moves every row one slot toward the end, n times. For [A,B,C,D] and
				// n = 1 the result is [D,A,B,C]; a negative n shifts the other way.
				if (n > 0)
				{
					GridRow oldLastRow = rows[rows.Length - 1];
					for (int j = rows.Length - 1; j > 0; j--)
						rows[j] = rows[j - 1];
					rows[0] = oldLastRow;
				}
				else
				{
					GridRow oldFirstRow = rows[0];
					for (int j = 0; j < rows.Length - 1; j++)
						rows[j] = rows[j + 1];
					rows[rows.Length - 1] = oldFirstRow;
				}
			}
		}

		/// <summary>
		/// Changes row order for alignment rows:
		/// for one of the rows: 0, 1, ..., n-1
		/// other rows is n-1, n-2, ..., 0
		/// </summary>
		protected void ChangeRowOrder()
		{
			// Degenerate cases.
			if (rows == null || (rows.Length <= 1))
				return;

			// Reverses only the first numberOfVisibleRows slots, because top-down slot i means row
			// first + i and bottom-up means last - i. With 4 visible rows, [A,B,C,D] becomes
			// [D,C,B,A] and each control keeps its source row.
			GridRow tmp = rows[rows.Length - 1];

			for (int i = 0; i < numberOfVisibleRows / 2; i++)
			{
				tmp = rows[numberOfVisibleRows - 1 - i];
				rows[numberOfVisibleRows - 1 - i] = rows[i];
				rows[i] = tmp;
			}
		}

		public int GetScrollBarWidth()
		{
			if (this.scrollBarRequired)
				return this.vScrollBar.Width;
			return 0;
		}

		/// <summary>
		/// Updates visible rows, scroll bars, etc.
		/// </summary>
		public void UpdateLayout()
		{
			UpdateLayout(true);
		}

		/// <summary>
		/// Updates the layout of the grid.
		/// </summary>
		/// <param name="forceRefreshData">if this flag is true then data cache gets
		/// refreshed anyway; this has different uses; for example, during scrolling refreshing date
		/// is never desired to avoid redundancy; also useful for updating non-data linked elements.</param>
		public virtual void UpdateLayout(bool forceRefreshData)
		{
			if (DesignHelper.IsDesigning() || dataSourcesFixed == false || blockLayout || DuringInit)
				return;

			// Moving and resizing rows raises Layout again, so this stays set until the pass ends.
			// Every return below clears it, and it is cleared before each nested UpdateLayout call
			// so that call is not rejected.
			blockLayout = true;
			
			if (vScrollBar.Visible)
			{
				vScrollBar.Top = 0;
				vScrollBar.Left = this.ClientSize.Width - vScrollBar.Width;
				vScrollBar.Height = this.ClientSize.Height;
			}

		// Focus is parked on the off-screen 1x1 txtFocus before all rows are hidden, so hiding the
		// focused row does not move focus out of the grid.
		if (this.ContainsFocus)
                txtFocus.Focus(); 

			foreach (GridRow r in rows)
			{
				r.TabStop = false;
				r.Visible = false;
			}
			
			// Keeps the current window and direction instead of any pending new values.
			if (lockRowCache)
			{
				newLayoutFromTop = layoutFromTop;
				newFirstVisibleRow = firstVisibleRow;
				NewLastVisibleRow = lastVisibleRow;
			}

            int oldNumberOfRows = numberOfRows;
			RefreshNumberOfRows();

            // With no rows, the active indexes are reset to 0 while ActiveRow reads -1. Last -
            // first + 1 then gives 0 visible rows.
            if (numberOfRows == 0)
            {
                activeRow = 0;
                activeRow2 = 0;

                newFirstVisibleRow = -1;
                newLastVisibleRow = -2;

                vScrollBar.Visible = false;
                blockLayout = false;

                return;
            }

			if (activeRow > numberOfRows - 1)
				activeRow = numberOfRows - 1;

			if (this is AlignmentGrid)
			{
				if (activeRow == 0 &&
					((this as AlignmentGrid).Segments1[activeRow] == null ||
					(this as AlignmentGrid).Segments1[activeRow].Tags.Count == 0))
					activeRow = (this as AlignmentGrid).GetNextRowIndex(0, 1);

				if (activeRow2 == 0 &&
					((this as AlignmentGrid).Segments2[activeRow2] == null ||
					(this as AlignmentGrid).Segments2[activeRow2].Tags.Count == 0))
					activeRow2 = (this as AlignmentGrid).GetNextRowIndex(0, 2);
			}

			// The pending top row is past the end, so the layout switches to bottom-anchored at
			// the last row.
			if (newLayoutFromTop && newFirstVisibleRow > numberOfRows - 1)
			{
				newLastVisibleRow = numberOfRows - 1;
				newLayoutFromTop = false;
			}
			
			// This is a one-shot request. In an alignment grid the smaller of the two active rows
			// goes to the top.
			if (scrollToActiveRow)
			{
				newLayoutFromTop = true;

                if ((this is AlignmentGrid) && activeRow2 < activeRow)
                    newFirstVisibleRow = activeRow2;
                else
				    newFirstVisibleRow = activeRow;
				
				scrollToActiveRow = false;
			}
			
			if (newLayoutFromTop == false)
			{
				if (newLastVisibleRow > numberOfRows - 1 || newLastVisibleRow < 0)
					newLastVisibleRow = numberOfRows - 1;
			}
			
			if (activeRow < 0)
				activeRow = 0;
			if (activeRow2 < 0)
				activeRow2 = 0;
			if (newLayoutFromTop && newFirstVisibleRow < 0)
				newFirstVisibleRow = 0;
					
			// Maximum is the last row index, so the scroll value is always a row index.
			vScrollBar.Maximum = numberOfRows - 1;

			if (layoutFromTop != newLayoutFromTop)
				ChangeRowOrder();

			firstVisibleRow = newFirstVisibleRow;
			lastVisibleRow = newLastVisibleRow;
			layoutFromTop = newLayoutFromTop;

			if (layoutFromTop)
			{
				vScrollShadow = firstVisibleRow;
				vScrollBar.Value = firstVisibleRow;
				
				// Here we make sure that the rotation is really necessary.
				if (Math.Abs(rows[0].SourceIndex - firstVisibleRow) < rows.Length)
				{
					// Reuses cached rows instead of rebinding them. If rows[0] holds row 5 and the
					// new first row is 3, n is 2, so that control shifts to slot 2, which
					// GetRowCacheIndex maps to row 3 + 2 = 5.
					int n = rows[0].SourceIndex - firstVisibleRow;
					RotateRows(rows, n);
				}

				int row = 0;
				int currentTop = 0;
				lastVisibleRow = firstVisibleRow;
				while ((row + firstVisibleRow < numberOfRows) && (currentTop < this.ClientSize.Height))
				{
					lastVisibleRow = row + firstVisibleRow;

					// The cache grows one row at a time when the client area holds more rows than
					// are cached; it never shrinks.
					if (row > rows.Length - 1)
						ExtendRowCache(1);

					rows[row].Width = this.ClientSize.Width - ((vScrollBar.Visible) ? vScrollBar.Width : 0);

					if (this is ConcordanceGrid)
						if (forceRefreshData || oldNumberOfRows != numberOfRows)
							(this as ConcordanceGrid).RefreshMiddleWidth();

					// Rebind when forced, when the row count changed, or when the slot holds
					// another row. Otherwise only its layout is refreshed.
					if (forceRefreshData || oldNumberOfRows != numberOfRows
						|| rows[row].SourceIndex < 0 || rows[row].SourceIndex != row + firstVisibleRow)
						SetRowDataSources(rows[row], row + firstVisibleRow);
					else
						rows[row].UpdateLayout();

					rows[row].Top = currentTop;
					rows[row].TabStop = true;
					rows[row].TabIndex = row + 1;
					currentTop += rows[row].Height;
					row++;
				}
				
				// Slots past the window are marked unbound so they are refilled when reused.
				while (row < rows.Length)
				{
					rows[row].SourceIndex = -1;
					row++;
				}

				// The top-down pass reached the last row but left a gap at the bottom while rows
				// are scrolled off the top. Re-lay out bottom-anchored so the last row sits on the
				// bottom edge. changeLayoutDirection allows only one flip per pass and is reset at
				// the end.
				if (changeLayoutDirection == false)
					if (lastVisibleRow == numberOfRows - 1)
						if (GetRowByIndex(lastVisibleRow).Bottom < this.ClientSize.Height &&
							(this.FirstVisibleRow != 0 || GetRowByIndex(firstVisibleRow).Top != 0))
						{
							newLayoutFromTop = false;
							blockLayout = false;
							changeLayoutDirection = true;
							newLastVisibleRow = lastVisibleRow;
							UpdateLayout(false);
							return;
						}
			}
			else
			{
				vScrollShadow = lastVisibleRow;
				vScrollBar.Value = lastVisibleRow;
				
				// Here we make sure that the rotation is really necessary.
				if (Math.Abs(lastVisibleRow - rows[0].SourceIndex) < rows.Length)
				{
					// Bottom-up slot i holds row lastVisibleRow - i. If lastVisibleRow is 8 and
					// rows[0] holds row 6, n is 2 and the control lands in slot 2, which maps to
					// row 6.
					int n = lastVisibleRow - rows[0].SourceIndex;
					RotateRows(rows, n);
				}

				int row = 0;
				int currentBottom = this.ClientSize.Height;
				firstVisibleRow = lastVisibleRow;
				while ((lastVisibleRow - row >= 0) && (currentBottom > 0))
				{
					firstVisibleRow = lastVisibleRow - row;

					if (row > rows.Length - 1)
						ExtendRowCache(1);

					rows[row].Width = this.ClientSize.Width - ((vScrollBar.Visible) ? vScrollBar.Width : 0);
					
					if (forceRefreshData || 
						oldNumberOfRows != numberOfRows ||
						rows[row].SourceIndex < 0 ||
						rows[row].SourceIndex != lastVisibleRow - row)
						SetRowDataSources(rows[row], lastVisibleRow - row);
					else
						rows[row].UpdateLayout();

					rows[row].Top = currentBottom - rows[row].Height;
					rows[row].TabStop = true;
					// Tab order follows screen order. With 10 cached rows, slot 0 (the bottom row)
					// gets 11 and slot 3 gets 8.
					rows[row].TabIndex = rows.Length - row + 1;
					currentBottom -= rows[row].Height;
					row ++;
				}

				while (row < rows.Length)
				{
					rows[row].SourceIndex = -1;
					row++;
				}

				// This is the mirror case: the bottom-up pass reached row 0 with a gap above it,
				// so re-lay out from the top.
				if (changeLayoutDirection == false)
					if (firstVisibleRow == 0 && GetRowByIndex(firstVisibleRow).Top > 0)
					{
						newLayoutFromTop = true;
						blockLayout = false;
						changeLayoutDirection = true;
						newFirstVisibleRow = 0;
						UpdateLayout(false);
						return;
					}
			}
			
			numberOfVisibleRows = lastVisibleRow - firstVisibleRow + 1;

			// A scroll bar is needed when rows are cut off on either side or the edge rows are
			// partly clipped. Showing or hiding it changes the row width, hence the second pass.
			scrollBarRequired = firstVisibleRow > 0 ||
						lastVisibleRow < numberOfRows - 1 ||
						GetRowByIndex(firstVisibleRow).Top < 0 ||
						GetRowByIndex(lastVisibleRow).Bottom > this.ClientSize.Height;
			
			if (scrollBarRequired != vScrollBar.Visible)
			{
				vScrollBar.Visible = scrollBarRequired;
				
				// Visible reads false while the grid itself is not shown, so the re-layout only
				// runs when the change took effect. This keeps it from recursing.
				if (vScrollBar.Visible == scrollBarRequired)
				{
					blockLayout = false;
					UpdateLayout(false);
					return;
				}
			}

			for(int i = firstVisibleRow; i <= lastVisibleRow; i++)
			{
				GetRowByIndex(i).Visible = true;
				GetRowByIndex(i).Update();

			    if (!(this is AlignmentGrid) && this.ContainsFocus && i == activeRow && !(this is AlignmentGrid))
				    GetRowByIndex(i).FocusRow();

                if (this is AlignmentGrid && this.ContainsFocus)
                {
                    if (i == activeRow && (this as AlignmentGrid).ActiveColumn == 1
                        || i == activeRow2 && (this as AlignmentGrid).ActiveColumn == 2)
                        GetRowByIndex(i).FocusRow();
                }
			}

			blockLayout = false;

			if (this is AlignmentGrid)
			{
				(this as AlignmentGrid).panAlignmentArea.Left = (rows[0] as AlignmentRow).txtText1.Left + (rows[0] as AlignmentRow).txtText1.Width + 1;
				(this as AlignmentGrid).panAlignmentArea.Width = (rows[0] as AlignmentRow).lblAlignmentArea.Width;
				(this as AlignmentGrid).panAlignmentArea.Height = this.ClientSize.Height;

				// Alignment links are drawn in OnPaint, so the grid is repainted after rows move.
				this.Invalidate(false);
				this.Update();

			}			

			CheckActiveRowChanged();

			changeLayoutDirection = false;
		}

		protected virtual void vScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			if (numberOfRows == 0) return;

			switch (e.Type)
			{
				case ScrollEventType.SmallIncrement:
					
					if (lastVisibleRow < numberOfRows - 1 ||
						GetRowByIndex(lastVisibleRow).Bottom > this.ClientSize.Height)
					{
						if (GetRowByIndex(lastVisibleRow).Bottom > this.ClientSize.Height)
							ScrollToRow(lastVisibleRow, false);
						else
							ScrollToRow(lastVisibleRow + 1, false);
					}

					break;
				case ScrollEventType.LargeIncrement:
					
					if (lastVisibleRow < numberOfRows - 1 ||
						GetRowByIndex(lastVisibleRow).Bottom > this.ClientSize.Height)
					{
						if (GetRowByIndex(lastVisibleRow).Bottom > this.ClientSize.Height)
							ScrollToRow(lastVisibleRow, true);
						else
							ScrollToRow(lastVisibleRow + 1, true);
					}

					break;
				case ScrollEventType.SmallDecrement:
					
					if (firstVisibleRow > 0 ||
						GetRowByIndex(firstVisibleRow).Top < 0)
					{
						if (GetRowByIndex(firstVisibleRow).Top < 0)
							ScrollToRow(firstVisibleRow, false);
						else
							ScrollToRow(firstVisibleRow - 1, false);
					}

					break;
				case ScrollEventType.LargeDecrement:
					
					if (firstVisibleRow > 0 ||
						GetRowByIndex(firstVisibleRow).Top < 0)
					{
						if (GetRowByIndex(firstVisibleRow).Top < 0)
							ScrollToRow(firstVisibleRow, true);
						else
							ScrollToRow(firstVisibleRow - 1, true);
					}

					break;
				case ScrollEventType.ThumbPosition:
					
					ScrollToRow(e.NewValue, false);

					break;
			}
		}

		#endregion

		#region Virtual methods
		/// <summary>
		/// Determines row data sources are fixed.
		/// </summary>
		public virtual void FixDataSources()
		{
			dataSourcesFixed = true;
			InvalidateRowCache();
			UpdateLayout();
		}
		
		/// <summary>
		/// Determines row data sources are fixed.
		/// </summary>
		public virtual void FixDataSourcesWithoutInvalidateRowCache()
		{
			dataSourcesFixed = true;
			UpdateLayout();
		}

		/// <summary>
		/// Invalidates row cache.
		/// </summary>
		private void InvalidateRowCache()
		{
			// SourceIndex -1 forces every slot to be rebound on the next layout pass.
			for (int i = 0; i < rows.Length; i++)
				rows[i].SourceIndex = -1;
		}

		/// <summary>
		/// Creates a new Row instance and returns it.
		/// </summary>
		/// <returns>a new Row instance</returns>
		protected virtual GridRow CreateRow()
		{
			return null;
		}

		/// <summary>
		/// Sets the data source for a row - overriden by derivates!
		/// </summary>
		/// <param name="r">the row</param>
		/// <param name="index">the index for the row</param>
		protected virtual void SetRowDataSources(GridRow r, int index)
		{
			if (r == null) return;

			r.SourceIndex = index;
		}

		private void Grid_FontChanged(object sender, EventArgs e)
		{
			UpdateLayout(false);
		}

		public virtual bool SaveData()
		{
			if (GetActiveRow() != null)
				return GetActiveRow().SaveData();
			return false;
		}

		#endregion

		private void Grid_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// While DocClosingMessDoNotMove is set, layout and painting are skipped.
			if (!DocClosingMessDoNotMove)
				UpdateLayout(false);
		}

		public void UpdateGUIRow(int i)
		{
			GridRow tmp = GetRowByIndex(i);

			if (tmp != null)
			{
                SetRowDataSources(GetRowByIndex(i), i);

				tmp.needsCheckPoint = true;
			}
		} 

		public void UpdateGUIRowNoUndo(int i)
		{
			GridRow tmp = GetRowByIndex(i);

			if (tmp != null)
			{
				tmp.needsCheckPoint = false;
                SetRowDataSources(GetRowByIndex(i), i);
			}
		}

		protected virtual void RefreshNumberOfRows()
		{
		}

		protected void ExtendRowCache(int number)
		{
			GridRow[] newRows = new GridRow[(rows.Length + number)];

			for (int i = 0; i < rows.Length; i++)
				newRows[i] = rows[i];

			for (int i = 0; i < number; i++)
			{
				newRows[rows.Length + i] = CreateRow();
				this.Controls.Add(newRows[rows.Length + i]);
			}

			rows = newRows;
		}

		public virtual bool ScrollToRow(int index, bool largeScroll)
		{
			if (duringScrolling)
				return false;

			int newIndex = index;

			if (index < 0)
				newIndex = 0;

			if (index > numberOfRows - 1)
				newIndex = numberOfRows - 1;

			if (newIndex < 0)
				return false;

			// Scrolls only when the target is outside the window or partly clipped. It returns
			// true only when a layout pass ran, and the ActiveRow setter relies on that to refresh
			// rows itself otherwise.
			if (newIndex < firstVisibleRow ||
				newIndex > lastVisibleRow ||
				(GetRowByIndex(newIndex) != null &&
				(GetRowByIndex(newIndex).Top < 0 ||
				GetRowByIndex(newIndex).Bottom > this.ClientSize.Height)))
			{			
				// The active row's edits are saved before its control may be rebound to another
				// source row.
				SaveData();
				duringScrolling = true;

				// This picks the anchor. A small step up or a large step down puts the target at
				// the top, and anything else puts it at the bottom. A small increment to
				// lastVisibleRow + 1 scrolls one row, while a large one makes that row the new
				// top, which is a page.
				if (newIndex <= firstVisibleRow && largeScroll == false ||
					newIndex >= lastVisibleRow && largeScroll == true ||
					forceLayoutFromTop == true)
				{
					newLayoutFromTop = true;
					newFirstVisibleRow = newIndex;
					// The shadow is set before Value so that vScrollBar_ValueChanged keeps the new
					// position instead of reverting it.
					vScrollShadow = newFirstVisibleRow;
					vScrollBar.Value = newFirstVisibleRow;
					afterScrolling = true;
					UpdateLayout(false);
					afterScrolling = false;
					forceLayoutFromTop = false;
				}
				else
				{
					newLayoutFromTop = false;
					newLastVisibleRow = newIndex;
					vScrollShadow = newLastVisibleRow;
					vScrollBar.Value = newLastVisibleRow;
					afterScrolling = true;
					UpdateLayout(false);
					afterScrolling = false;
				}

				duringScrolling = false;

				return true;
			}

			return false;
		}

		private int GetRowCacheIndex(int index)
		{
			if (index < firstVisibleRow || index > lastVisibleRow)
				return -1;
			
			// Slot mapping for both directions. With rows 10 to 14 visible, row 11 is slot 1 from
			// the top or slot 3 from the bottom.
			if (layoutFromTop)
				return index - firstVisibleRow;
			else
				return lastVisibleRow - index;
		}

		public virtual GridRow GetRowByIndex(int index)
		{
			if (GetRowCacheIndex(index) >= 0 &&
				GetRowCacheIndex(index) < rows.Length)
				return rows[GetRowCacheIndex(index)];
			return null;
		}

		public GridRow GetActiveRow()
		{
			return GetRowByIndex(activeRow);
		}

		/// <summary>
		/// Snaps the thumb back to vScrollShadow, so only code that sets vScrollShadow first can
		/// move it; the flag stops the assignment inside from re-entering this handler.
		/// </summary>
		private void vScrollBar_ValueChanged(object sender, EventArgs e)
		{
			if (!inVScrollBar_ValueChanged)
			{
				inVScrollBar_ValueChanged = true;
				if (vScrollBar.Value != vScrollShadow)
					vScrollBar.Value = vScrollShadow;
				inVScrollBar_ValueChanged = false;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (DocClosingMessDoNotMove)
				return;

			// With UserPaint and AllPaintingInWmPaint the background is not erased for us, so it
			// is filled here.
			e.Graphics.FillRectangle(windowBrush, 0, 0, this.ClientSize.Width, this.ClientSize.Height);

			if (this is AlignmentGrid)
				(this as AlignmentGrid).DrawLinks(e.Graphics);
		}

		protected void CheckActiveRowChanged()
		{
			if (activeRow != previousActiveRow || activeRow2 != previousActiveRow2)
			{
				previousActiveRow = activeRow;
                previousActiveRow2 = activeRow2;
				raiseActiveRowChanged();
			}
		}

		protected void raiseActiveRowChanged()
		{
			// Raised with null event arguments, so handlers must read the grid's state directly.
			if (ActiveRowChanged != null)
				ActiveRowChanged(this, null);
		}

		public void SendRichTextBoxDblClk(RichTextBox rtb, int pos)
		{
			if (RichTextBoxDblClk != null)
				RichTextBoxDblClk(rtb, pos);
		}

		public virtual void SendRichTextBoxRightClk(RichTextBox rtb, int pos, Point p)
		{
			if (this.ContextMenuStrip != null)
			{
				// The click point is relative to the rich text box and is shifted into its
				// parent's coordinates for Show.
				Point richTextBoxPoint = new Point(rtb.Left + p.X, rtb.Top + p.Y);
				this.ContextMenuStrip.Show(rtb.Parent, richTextBoxPoint);
			}
			
			if (this.ContextMenu != null)
			{
				Point richTextBoxPoint = new Point(rtb.Left + p.X, rtb.Top + p.Y);
				this.ContextMenu.Show(rtb.Parent, richTextBoxPoint);
			}
		}

		public virtual void OnMouseWheelEvent(MouseEventArgs e)
		{
			// Each wheel event scrolls exactly one small step in its direction, whatever the size
			// of Delta.
			if (e.Delta > 0)
				this.vScrollBar_Scroll(this, new ScrollEventArgs(ScrollEventType.SmallDecrement, 0));
			else
				this.vScrollBar_Scroll(this, new ScrollEventArgs(ScrollEventType.SmallIncrement, 0));
		}
	}
}
