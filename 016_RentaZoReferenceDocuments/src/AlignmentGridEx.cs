/*
 * A Windows Forms grid that shows alignment rows, each with a source cell and a target cell, keeps
 * a separate row-range selection for each of the two columns, and paints link lines between the
 * columns. Rows built by CreateRow send their events to private handlers here, which switch the
 * active column, move the selection and raise the grid's own events. Each side stores an anchor
 * (base) and an insertion row; SetSelectedRange snaps both to rows that have a segment on that
 * side. After each change, refreshVisibleRows pushes the combined SelState into the rows near the
 * visible area. OnMouseMsg extends selections while dragging and auto-scrolls near the edges, and
 * OnPaint calls drawLinks to draw one link figure per visible row, chosen by its link type.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.ApplicationFramework;
using Bridarix.EditBox;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.GUI;
using Language = RentaZo.Languages.Language;
using AlignmentRow = RentaZo.ReferenceDocuments.GUI.AlignmentRow;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;

namespace RentaZo.ReferenceDocuments.Legacy
{
	[System.ComponentModel.DesignerCategory("Component")]
	public class AlignmentGridEx : GridContainer<AlignmentGUIRowData, AlignmentRow>
	{
		/// <summary>
		/// Source-side selection: selBaseS is the anchor row and selInsS the moving end, both row
		/// indices. activeSIX is the active source row. rowSelectionS becomes true once a drag has
		/// left its starting row, and it stays true until mouse-up.
		/// </summary>
		private int						selBaseS				= 0;
		private int						selInsS					= 0;
		private int						activeSIX;
		private bool					rowSelectionS			= false;

		/// <summary>
		/// Target-side counterparts of the source selection fields above, with the same meaning.
		/// </summary>
		private int						selBaseT				= 0;
		private int						selInsT					= 0;
		private int						activeTIX;
		private bool					rowSelectionT			= false;

		/// <summary>
		/// Decides which column keyboard, Tab, caret and selection commands act on. columnChanged
		/// and row_TabPressed toggle it.
		/// </summary>
		private SourceOrTarget			activeColumn;

		private Language				srcLang;
		private Language				trgLang;

#region Events and delegates
		public event PosFormatChangedHandler PosFormatChanged;
		public event SelectionChangedHandler SelectionChanged;
		public event GridNavigationKeyHandler GridNavigationKey;
		public event ColumnChangedHandler ColumnChanged;
		public event UndoRedoChangedHandler	UndoRedoChanged;

		public delegate void PosFormatChangedHandler();
		public delegate void SelectionChangedHandler();
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
		public delegate void ColumnChangedHandler();
		public delegate void UndoRedoChangedHandler(Control sender, IUndoRedoItem urItem);
#endregion

		/// <summary>
		/// Ten-bucket quantile; drawLinks uses Decile.Color(confidence) to colour automatic links.
		/// </summary>
		private Quantile				decile					= new Quantile(10);
		public Quantile					Decile		{ get { return decile; } }

		/// <summary>
		/// Drag state, with -1 meaning none. captureS and captureT hold the row where a mouse-down
		/// started a drag in that column. captureS2 and captureT2 hold the first row of the
		/// opposite side reached during that drag, and that row anchors the opposite side's range.
		/// Mouse-up resets all four.
		/// </summary>
		private int						captureS				= -1;
		private int						captureS2				= -1;
		private int						captureT				= -1;
		private int						captureT2				= -1;

		/// <summary>
		/// Starts true, so rows are read-only until a caller clears it.
		/// </summary>
		private bool					readOnly				= true;

		public AlignmentGridEx()
		{
			InitializeComponent();

			// This subscription is made even in the designer. Only the run-time path sets
			// activeColumn to Source.
			TheGridGraphicsProvider.GridGraphicsChanged += new RentaZo.Controls.TheGridGraphicsProvider.GridGraphicsChangedHandler(onAlignmentGridGraphicsChanged);

			if (DesignHelper.IsDesigning())
				return ;

			activeColumn = SourceOrTarget.Source;
		}

		public bool ReadOnly
		{
			get { 
				return readOnly; 
			}
			set {
				// Rebuilds only on a real change; InitRowFromData copies this value onto each row.
				if (readOnly != value)
				{
					readOnly = value;
					this.Rebuild(this.ActiveRowNum);
				}
			}
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) {
					components.Dispose();
					TheGridGraphicsProvider.GridGraphicsChanged -= new TheGridGraphicsProvider.GridGraphicsChangedHandler(onAlignmentGridGraphicsChanged);
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			BackColor = Color.FromArgb(240,240,240);
			// (the older rows' panel, Panel1, was made transparent here; the rows now sit on the grid itself)
		}
		#endregion

		/// <summary>
		/// Each row gets the language pair that is current when it is built, so SrcLang and TrgLang
		/// must be set before rows are created. DisposeRow must detach exactly the handlers
		/// attached here.
		/// </summary>
		protected override AlignmentRow CreateRow() {
			AlignmentRow row = new AlignmentRow(new LanguagePair(this.srcLang, this.trgLang));

			row.TabPressed				+= row_TabPressed;
			row.GetActiveColumn			+= new AlignmentRow.GetActiveColumnEventHandler(row_GetActiveColumn);
			row.CaretRunOutAtTop		+= OnCaretRunOutAtTop;
			row.CaretRunOutAtBottom		+= OnCaretRunOutAtBottom;
			row.GridNavigationKey		+= new AlignmentRow.GridNavigationKeyHandler(row_GridNavigationKey);
			row.PosFormatChanged		+= new AlignmentRow.PosFormatChangedHandler(row_PosFormatChanged);
			row.SelectionChanged		+= new AlignmentRow.SelectionChangedHandler(row_SelectionChanged);
			row.UndoRedoChanged			+= new AlignmentRow.UndoRedoChangedHandler(row_UndoRedoChanged);
			
			return row;
		}

		protected override void InitRowFromData(AlignmentRow row) {
			row.ReadOnly = this.ReadOnly;
			// The source provider takes (src, trg) and the target provider takes (trg, src);
			// onAlignmentGridGraphicsChanged uses the same order.
			row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, trgLang, TheGridGraphicsProvider.Targets.NonTranslatable);
			row.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(trgLang, srcLang, TheGridGraphicsProvider.Targets.NonTranslatable);
			row.AppearanceOptions = TranslationGridAppearance.Instance;
			// Each newly initialised row starts with the grid's current selection snapshot.
			row.SetSelState(this.SelState);
		}

		/// <summary>
		/// Detaches every handler CreateRow attached before disposing, so a disposed row no longer
		/// calls into the grid. Removing a freshly built delegate works because delegate equality
		/// compares the target and the method.
		/// </summary>
		protected override void DisposeRow(AlignmentRow row) {
			row.TabPressed				-= row_TabPressed;
			row.GetActiveColumn		-= new AlignmentRow.GetActiveColumnEventHandler(row_GetActiveColumn);
			row.CaretRunOutAtTop		-= OnCaretRunOutAtTop;
			row.CaretRunOutAtBottom	-= OnCaretRunOutAtBottom;
			row.GridNavigationKey		-= new AlignmentRow.GridNavigationKeyHandler(row_GridNavigationKey);
			row.PosFormatChanged		-= new AlignmentRow.PosFormatChangedHandler(row_PosFormatChanged);
			row.SelectionChanged		-= new AlignmentRow.SelectionChangedHandler(row_SelectionChanged);
			row.UndoRedoChanged			-= new AlignmentRow.UndoRedoChangedHandler(row_UndoRedoChanged);
			row.Dispose();
		}

		/// <summary>
		/// Write-only; it affects rows initialised afterwards and the next graphics refresh.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Language SrcLang {
			set { srcLang = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Language TrgLang {
			set { trgLang = value; }
		}

		/// <summary>
		/// Covers one row beyond each end of the visible range, clamped to 0..RowCount-1. For
		/// example, visible rows 5..12 in a 30-row grid refresh rows 4..13. Rows for which GetRow
		/// returns null are skipped.
		/// </summary>
		private void refreshVisibleRows() {
			int begin = Math.Max(0, this.FirstVisibleRow - 1);
			int end = Math.Min(this.LastVisibleRow + 1, this.RowCount - 1);
			for (int i = begin; i <= end; i++) {
				AlignmentRow row = this.GetRow(i);
				if (row != null) {
					row.SetSelState(this.SelState);
				}
			}
		}

		/// <summary>
		/// Collapses only the active column's selection onto row ix, making it the active row, the
		/// anchor and the insertion end. The other column's selection is left as it is.
		/// </summary>
		private void activateOneSegment(int ix) {
			if (this.ActiveColumn == SourceOrTarget.Source)
				this.activeSIX = this.SelectionBaseS = this.SelectionInsS = ix;
			else
				this.activeTIX = this.SelectionBaseT = this.SelectionInsT = ix;
		}
		
		protected override void ActivateRow(int ix)
		{
			base.ActivateRow(ix);
			// The base call runs first; this check stops the state updates below if the control
			// has been disposed by then.
			if (this.IsDisposed)
				return ;

			this.activateOneSegment(ix);
			this.refreshVisibleRows();
		}

		protected override void OnDragDrop(object sender, DragEventArgs drgevent, bool sink) {
			AlignmentRow row = sender as AlignmentRow;
			// The side under the drop point is read before the base drop handling runs.
			SourceOrTargetSide side = this.SideBelow(this.PointToClient(new Point(drgevent.X, drgevent.Y)));

			base.OnDragDrop(sender, drgevent, sink);

			// keepSelection is false, so if the drop lands on the other column, that column's
			// selection collapses onto the drop row.
			this.columnChanged(side, row.RowNumber, false);
		}

		protected override void OnDragOver(object sender, DragEventArgs drgevent, bool sink)
		{
			base.OnDragOver(sender, drgevent, sink);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public SourceOrTarget ActiveColumn
		{
			get { 
				return activeColumn; 
			}
			set {
				activeColumn = value;
			}
		}

		/// <summary>
		/// Acts only when the given side is the opposite of the active column, so a side of None,
		/// or the same side, changes nothing. On a switch it toggles the column, raises
		/// ColumnChanged, collapses the new column's selection onto rowNumber unless keepSelection
		/// is set, and refreshes the rows.
		/// </summary>
		private void columnChanged(SourceOrTargetSide side, int rowNumber, bool keepSelection) {
			if ((side == SourceOrTargetSide.Source && this.activeColumn == SourceOrTarget.Target) || 
				(side == SourceOrTargetSide.Target && this.activeColumn == SourceOrTarget.Source)) {
					this.activeColumn = this.activeColumn == SourceOrTarget.Source ? SourceOrTarget.Target : SourceOrTarget.Source;
					if (this.ColumnChanged != null)
						this.ColumnChanged();

					// if user only clicked on previously unselected side, do not change selection
					if (!keepSelection) {
						this.activateOneSegment(rowNumber);
					}
					this.refreshVisibleRows();
				}
		}

		/// <summary>
		/// Unlike columnChanged, Tab always toggles the column and always collapses the new
		/// column's selection onto the sender's row.
		/// </summary>
		private void row_TabPressed(Control sender) {
			this.activeColumn = this.activeColumn == SourceOrTarget.Source ? SourceOrTarget.Target : SourceOrTarget.Source;
			if (this.ColumnChanged != null)
				this.ColumnChanged();

			this.activateOneSegment(((object)sender as AlignmentRow).RowNumber);
		
			this.refreshVisibleRows();
		}		

		private SourceOrTarget row_GetActiveColumn() {
			return this.activeColumn;
		}

		private bool row_GridNavigationKey(KeyEventArgs e, bool test)
		{
			// The old row is saved before navigation so that, with Shift held,
			// handleKeyBoardSelection can extend the selection from the old row to the new one.
			int oldRow = ActiveRowNum;
			bool res = this.OnGridNavigationKey(e, test);
			handleKeyBoardSelection(oldRow, this.ActiveRowNum);
			// The grid's own navigation has priority. Only when it declines is the key offered to
			// outside GridNavigationKey subscribers, and false is returned when there are none.
			if (res)
				return true;

			if (GridNavigationKey != null)
				return GridNavigationKey(e, test);
			
			return false;
		}

		private void row_PosFormatChanged() {
			// don't need to refresh when the right mouse button is pressed
			if ((Control.MouseButtons & MouseButtons.Right) != MouseButtons.Right)
			{
				this.activateOneSegment(this.ActiveRowNum);
				this.refreshVisibleRows();
			}

			if (PosFormatChanged != null)
				PosFormatChanged();
		}

		private void row_SelectionChanged() {
			if (SelectionChanged != null)
				SelectionChanged();
		}

		private void row_UndoRedoChanged(Control sender, IUndoRedoItem urItem) {
            if (UndoRedoChanged != null)
                UndoRedoChanged(sender, urItem);
        }

		private void onAlignmentGridGraphicsChanged() {
			// Reassigns both graphics providers on every row that exists and then recalculates the
			// layout, because a provider change can change row sizes.
			for (int i = 0; i != this.RowCount; i++) {
				if (GetRow(i) != null) {
					GetRow(i).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, trgLang, TheGridGraphicsProvider.Targets.NonTranslatable);
					GetRow(i).TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(trgLang, srcLang, TheGridGraphicsProvider.Targets.NonTranslatable);
				}
			}
			_RecalcLayout();
		}

		public override void FocusActiveRow() {
			// Focuses the active row's item only when there is an active row inside the visible
			// range; otherwise it focuses the grid itself.
			if (ActiveRowNum != -1 && RowCount > 0 && ActiveRowNum >= FirstVisibleRow && ActiveRowNum <= LastVisibleRow) {
				ActiveRow.FocusItem();
			} else {
				Focus();
			}
		}

		protected override bool ImpossibleRow(int rowIX) {
			AlignmentRow row = GetRow(rowIX, true);
			// A row counts as impossible when it has no segment (index -1) in the active column.
			int ix = (this.activeColumn == SourceOrTarget.Source) ? row.Data.SIx : row.Data.TIx;
			return ix == -1;
		}

		public SourceOrTargetSide SideBelow(Point p) {
			SourceOrTargetSide res = SourceOrTargetSide.None;
			int hitTestIX = ItemBelowIX(p);

			if (hitTestIX != -1) {
				AlignmentRow row = GetRow(hitTestIX);

				// The grid point is mapped through screen coordinates into the row's own
				// coordinates before the row hit-tests it. The result stays None when no row is
				// under the point.
				Point rowPoint = row.PointToClient(this.PointToScreen(p));
				res = row.SideBelow(rowPoint);
			}
			return res;
		}

		/// <summary>
		/// Returns true without further handling when the sender is not an AlignmentRow, when the
		/// control is disposed, or while a drag row-selection is in progress. The sink branch
		/// handles presses in a cell; the other branch handles left clicks on a row's labels or
		/// elsewhere on the row.
		/// </summary>
		public override bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink) {
			AlignmentRow srow = sender as AlignmentRow;
			if (srow == null)
				return true;
			SourceOrTargetSide side = this.SideBelow(e.Location);

			if (m == MouseSB.Msg.Down) {
				// do not let control put the caret at the mouse cursor's position
				if (sink) {
					// Set before the base handling so the editor does not move the caret to the
					// click point.
					srow.ActiveEB.SupressCaret = true;
				}
			}
			if (base.OnMouseMsg(sender, ref e, m, sink))
				return false;

			if (this.IsDisposed)
				return true;

			if (sink) {
				// User clicks into a cell
				if (m == MouseSB.Msg.Down) {
					// Right clicks, and Shift plus left click, switch the column but keep its
					// selection. The drag then starts in whichever column is active after the
					// switch.
					this.columnChanged(side, srow.RowNumber, e.Button != MouseButtons.Left || Control.ModifierKeys == Keys.Shift);
					if (this.activeColumn == SourceOrTarget.Source)
						this.captureS = srow.RowNumber;
					else
						this.captureT = srow.RowNumber;
				}
				if (m == MouseSB.Msg.Move) {
					this.Cursor = (this.captureT != -1 || this.captureS != -1) ? MouseSB.Data.Instance.selCursor : Cursors.Arrow;

					// Only the row that began the drag can continue it; a move reported by any
					// other row cancels the source drag.
					if (srow.RowNumber != this.captureS)
						this.captureS = -1;

					// Selection of what is above
					if (this.captureS != -1) {
						Point p = e.Location;
						// Auto-scroll is turned back on when the pointer is inside the middle
						// band, or within 3 px of the top or bottom edge. With Top 0 and Bottom
						// 400, the band is 25..375. The midpoint terms keep the tests usable for
						// short grids: with a height of 30, both band limits become 15.
						if (p.Y >= Math.Min(this.ClientRectangle.Top + 25, (this.ClientRectangle.Top + this.ClientRectangle.Bottom) / 2) &&
							p.Y <= Math.Max(this.ClientRectangle.Bottom - 25, (this.ClientRectangle.Top + this.ClientRectangle.Bottom) / 2) ||
							(p.Y < this.ClientRectangle.Top + 3 || p.Y > this.ClientRectangle.Bottom - 3)
							)
						{
							DisableAutoScroll = false;
						}

						if (!DisableAutoScroll)
						{
							// Scrolls one row when the pointer is within 10 px of an edge. With
							// Top 0 and Bottom 400, that means y < 10 scrolls up and y > 390
							// scrolls down.
							if (p.Y < Math.Min(this.ClientRectangle.Top + 10, (this.ClientRectangle.Top + this.ClientRectangle.Bottom) / 2)) 
								this.UpOne();
							if (p.Y > Math.Max(this.ClientRectangle.Bottom - 10, (this.ClientRectangle.Top + this.ClientRectangle.Bottom) / 2)) 
								this.DownOne();
						}

						int hitTestIX = this.ItemBelowIX(p);
						int offset = srow.SourceCell.LineHeight;
						// Row mode starts only when the pointer is over another row and at least
						// one line height beyond the start row's bounds. For bounds 100..140 with
						// a line height of 16, that means y > 156 or y < 84. Once in row mode, the
						// mode persists until mouse-up.
						bool hitOutside = this.captureS != hitTestIX && (p.Y > this.GetRow(this.captureS).Bounds.Bottom + offset || p.Y < this.GetRow(this.captureS).Bounds.Top - offset);
						if(hitTestIX != -1 && (hitOutside || this.rowSelectionS))
						{
							
							this.rowSelectionS = true;

							// clear selection in this segment
							srow.SourceCell.ClearSelection();

							AlignmentRow hitRow = this.GetRow(hitTestIX);
							if(hitRow != null)
							{
								Point rowPoint = hitRow.PointToClient(this.PointToScreen(e.Location));
								SourceOrTargetSide hitSide = hitRow.SideBelow(rowPoint);
								if (hitSide == SourceOrTargetSide.Source)
								{
									// Over the source side, the source range runs from the start
									// row to the hovered row.
									this.SetSelectedRange(SourceOrTarget.Source, srow.RowNumber, hitTestIX);
									this.refreshVisibleRows();
								}
								else if (hitSide == SourceOrTargetSide.Target)
								{
									// Over the target side, the first target row reached becomes
									// both the active target row and the fixed anchor of the
									// target range for the rest of the drag.
									if (this.captureT2 == -1) 
									{
										this.activeTIX = hitTestIX;
										this.captureT2 = hitTestIX;
									}
									
									this.SetSelectedRange(SourceOrTarget.Target, captureT2, hitTestIX);

									this.refreshVisibleRows();
								}
							}
							return true;	// no osb sink
						}
					}
			

					if (srow.RowNumber != this.captureT)
						this.captureT = -1;
					// Selection of what is below
					if (this.captureT != -1) {
						Point p = e.Location;
						if (p.Y >= Math.Min(this.ClientRectangle.Top + 25, (this.ClientRectangle.Top + this.ClientRectangle.Bottom) / 2) &&
							p.Y <= Math.Max(this.ClientRectangle.Bottom - 25, (this.ClientRectangle.Top + this.ClientRectangle.Bottom) / 2) ||
							(p.Y < this.ClientRectangle.Top + 3 || p.Y > this.ClientRectangle.Bottom - 3)
							)
						{
							DisableAutoScroll = false;	
						}
						if (!DisableAutoScroll)
						{
							if (p.Y < Math.Min(this.ClientRectangle.Top + 10, (this.ClientRectangle.Top + this.ClientRectangle.Bottom) / 2)) 
								this.UpOne();
							if (p.Y > Math.Max(this.ClientRectangle.Bottom - 10, (this.ClientRectangle.Top + this.ClientRectangle.Bottom) / 2)) 
								this.DownOne();
						}

						int hitTestIX = this.ItemBelowIX(p);
						int offset = srow.SourceCell.LineHeight;
						// Mirrors the source-drag test for a drag started in the target column;
						// the offset is again the source cell's line height.
						bool hitOutside = this.captureT != hitTestIX && (p.Y > this.GetRow(this.captureT).Bounds.Bottom + offset || p.Y < this.GetRow(this.captureT).Bounds.Top - offset);
						if(hitTestIX != -1 && (hitOutside || this.rowSelectionT))
						{

							this.rowSelectionT = true;

							// clear selection in this segment
							srow.TargetCell.ClearSelection();

							AlignmentRow hitRow = this.GetRow(hitTestIX);
							if(hitRow != null)
							{
								Point rowPoint = hitRow.PointToClient(this.PointToScreen(e.Location));
								SourceOrTargetSide hitSide = hitRow.SideBelow(rowPoint);
								// Mirrors the source case: the same side extends from the start
								// row, and the other side anchors on the first row reached.
								if (hitSide == SourceOrTargetSide.Target)
								{
									this.SetSelectedRange(SourceOrTarget.Target, srow.RowNumber, hitTestIX);
									this.refreshVisibleRows();
								}
								else if (hitSide == SourceOrTargetSide.Source)
								{
									if (this.captureS2 == -1) 
									{
										this.activeSIX = hitTestIX;
										this.captureS2 = hitTestIX;
									}
									this.SetSelectedRange(SourceOrTarget.Source, captureS2, hitTestIX);

									this.refreshVisibleRows();
								}
							}
							return true;	// no osb sink
						}
					}
				}
				if (m == MouseSB.Msg.Up) {
					// Mouse-up ends every drag and clears both row-mode flags.
					captureS = captureT = -1;
					captureS2 = captureT2 = -1;
					this.rowSelectionS = this.rowSelectionT = false;
					if (e.Button == MouseButtons.Right) {
						// A right-click on a side of a row that is not selected, with its editor
						// visible, collapses the selection onto the active row before the context
						// menu opens.
						if (side != SourceOrTargetSide.None && 
							((object)(srow.ActiveEB) as Control).Visible && !srow.Selected) {

							this.activateOneSegment(ActiveRowNum);
							this.refreshVisibleRows();
						} 

						if (this.ContextMenuStrip != null)
							this.ContextMenuStrip.Show(PointToScreen(e.Location));
					}
					return false;
				}
			} else {
				if (m == MouseSB.Msg.Down && e.Button == MouseButtons.Left)
				{
					// Exact equality with Shift means Shift combined with Ctrl or Alt does not
					// extend the selection.
					bool shiftPressed = Control.ModifierKeys == Keys.Shift;
					// A click on a source or target label selects rows in that column; a click
					// anywhere else just activates the row.
					if (srow.LblClickedS)
						this.SelectionClick(SourceOrTarget.Source, srow.RowNumber, shiftPressed);
					else if (srow.LblClickedT)
						this.SelectionClick(SourceOrTarget.Target, srow.RowNumber, shiftPressed);
					else
						ActivateRow((sender as AlignmentRow).RowNumber);
				}
			}
			return false;
		}

		private void SelectionClick(SourceOrTarget st, int rowNum, bool shiftPressed) {

			// Clears any text selection inside the active cell first, so text selection and row
			// selection do not coexist.
			if (this.ActiveColumn == SourceOrTarget.Source)
				this.ActiveSRow.SourceCell.ClearSelection();
			else
				this.ActiveTRow.TargetCell.ClearSelection();

			// Shift extends the range from that side's existing anchor; a plain click selects only
			// this row. Both go through SetSelectedRange, so a row with no segment on that side
			// leaves the selection unchanged.
			if (shiftPressed) {
				this.SetSelectedRange(
					st,
					st == SourceOrTarget.Source ? this.SelectionBaseS : this.SelectionBaseT,
					rowNum);
			} else {
				this.SetSelectedRange(st, rowNum, rowNum);
			}
			this.refreshVisibleRows();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			this.drawLinks(e.Graphics);
		}

		private void drawLinks(Graphics g) {
			// Horizontal scale for link figures: curve control points sit 32 px (80 * 0.40)
			// inward, and red stubs are 80 / 4 - 6 = 14 px long.
			float X = 80;
 			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			// The -1 test stops the loop when FirstVisibleRow reports no rows.
			for (int i = this.FirstVisibleRow; i != -1 && i <= this.LastVisibleRow; i++) {
				AlignmentRow row = this.GetRow(i);
				if (row == null)
					continue;

				// Rows missing one side are drawn only for CrossLink rows. CrossPair is the row
				// index of the counterpart; -1 means there is none, and the row gets a red stub
				// instead of a curve.
				if (row.Data.SIx == -1 || row.Data.TIx == -1) {
					if (row.Data.Type == AlignmentLinkType.CrossLink) {
						if (row.Data.CrossPair != -1) {
							Point s = new Point();
							Point t = new Point();
							int al = row.Data.CrossPair;
							if (row.Data.SIx != -1) {
								s = this.PointToClient(row.PointToScreen(row.LinkPointS));
								// The magenta curve ends at the counterpart's target link point
								// when that row is visible. Otherwise it ends at the horizontal
								// middle of the top or bottom edge, depending on which way the
								// counterpart lies.
								if (al >= this.FirstVisibleRow && al <= this.LastVisibleRow) {
									AlignmentRow row2 = this.GetRow(al);
									t = this.PointToClient(row2.PointToScreen(row2.LinkPointT));
								} else {
									t.X = this.ClientRectangle.Left + row.Width / 2;
									t.Y = al < this.FirstVisibleRow ? this.ClientRectangle.Top : this.ClientRectangle.Bottom;
								}
							} else if (row.Data.TIx != -1) {
								// A target-only row with a visible counterpart draws nothing, so
								// the curve is not drawn twice.
								if (al >= this.FirstVisibleRow && al <= this.LastVisibleRow) {
									// line should be drawn for the source counterpart, when it is to be drawn
								} else {
									s.X = this.ClientRectangle.Left + row.Width / 2;
									s.Y = al < this.FirstVisibleRow ? this.ClientRectangle.Top : this.ClientRectangle.Bottom;
									t = this.PointToClient(row.PointToScreen(row.LinkPointT));
								}
							}
							if (row.Data.SIx != -1 || (row.Data.TIx != -1 && !(al >= this.FirstVisibleRow && al <= this.LastVisibleRow)))
							using (Pen p = new Pen(Color.Magenta, 2)) {
								Point sCont = s;
								sCont.X += (int) (X * 0.40F);
								Point tCont = t;
								tCont.X -= (int) (X * 0.40F);
								g.DrawBezier(p, s, sCont, tCont, t);
							}
						} else {
							using (Pen p = new Pen(Color.Red, 2)) {
								int d = 3;
								// A row missing its source gets a stub running left from its
								// target link point; a row missing its target gets one running
								// right from its source link point. Each stub ends in a 6 px
								// circle (d = 3).
								if (row.Data.SIx == -1) {
									Point s = this.PointToClient(row.PointToScreen(row.LinkPointT));
									Point sMiddle = s; 
									sMiddle.X -= (int)(X / 4) - 2 * d;
									g.DrawLine(p, s, sMiddle);
									Rectangle rectangle = new Rectangle(sMiddle.X - 2 * d, sMiddle.Y - d, 2 * d, 2 * d);
									g.DrawEllipse(p, rectangle);
								} else {
									Point t = this.PointToClient(row.PointToScreen(row.LinkPointS));
									Point tMiddle = t;
									tMiddle.X += (int)(X / 4) - 2 * d;
									g.DrawLine(p, t, tMiddle);
									Rectangle rectangle = new Rectangle(tMiddle.X, tMiddle.Y - d, 2 * d, 2 * d);
									g.DrawEllipse(p, rectangle);
								}
							}
						}
					}
				} else if (row.Data.Type == AlignmentLinkType.Auto) {
					// Automatic links are drawn only when LIx is set, and they are coloured by the
					// confidence's decile.
					if (row.Data.LIx != -1) {
						float lineWidth = 2.0F;
						using (Pen p = new Pen(this.Decile.Color(row.Data.Confidence), lineWidth)) {
							g.DrawLine(p, 
								this.PointToClient(row.PointToScreen(row.LinkPointS)), 
								this.PointToClient(row.PointToScreen(row.LinkPointT)));
						}
					}
				} else if (row.Data.Type == AlignmentLinkType.Confirmed) {
					using (Pen p = new Pen(Color.DarkBlue, 2)) {
						g.DrawLine(p, 
							this.PointToClient(row.PointToScreen(row.LinkPointS)), 
							this.PointToClient(row.PointToScreen(row.LinkPointT)));
					}
				}
				// A section head gets a 4 px orange rule across the row, placed in the middle of
				// its section-break strip.
				if (row.Data.SectionHead) {
					using (Pen p = new Pen(Color.Orange, 4)) {
						Point s = new Point(row.Left, row.SectionBreakHeight / 2 - 1);
						Point t = new Point(row.Right, row.SectionBreakHeight / 2 - 1);
						g.DrawLine(p, 
							this.PointToClient(row.PointToScreen(s)), 
							this.PointToClient(row.PointToScreen(t)));
					}
				}
			}
		}

		private void handleKeyBoardSelection(int oldRow, int newRow) {
			// Acts only with Shift alone held; it sets the active column's range from the old row
			// to the new one, snapped by SetSelectedRange.
			bool shiftPressed = Control.ModifierKeys == Keys.Shift;
			if (shiftPressed) {
				this.SetSelectedRange(this.activeColumn, oldRow, newRow);
				this.refreshVisibleRows();
			}
		}

		/// <summary>
		/// When the caret leaves the top of a cell, this walks upward to the nearest row with a
		/// segment in the active column. It clicks near that row's bottom at the same x so the
		/// caret lands on its last line, then activates the row. Row 0 returns at once, and if no
		/// earlier row has a segment, only the caret suppression on the current row remains.
		/// </summary>
		public void OnCaretRunOutAtTop(Control sender, int x) {
			AlignmentRow row = sender as AlignmentRow;
			int r = row.RowNumber;
			if (r == 0)
				return ;

			// stop text in editbox from being selected
			row.ActiveEB.SupressCaret = true;

			AlignmentRow lastAlignedRow = null;	// last aligned row
			int ix = -1;
			while (r > 0) {
				lastAlignedRow = this.GetRow(--r, true);
				ix = (this.activeColumn == SourceOrTarget.Source) ? lastAlignedRow.Data.SIx : lastAlignedRow.Data.TIx;
				if (ix != -1)
					break;
			}

			if (lastAlignedRow != null && ix != -1) {
				lastAlignedRow.ActiveEB.SupressCaret = true;
				lastAlignedRow.SimulateClick(x, lastAlignedRow.Height - lastAlignedRow.ActiveEB.YBorder);

				// The anchor is read before ActivateRow, because ActivateRow collapses the
				// selection; the saved anchor lets Shift extend from it.
				int selbase = this.SelectionBase;
				this.ActivateRow(r);
				this.handleKeyBoardSelection(selbase, r);
			}
		}

		/// <summary>
		/// Mirror of OnCaretRunOutAtTop going downward. The click is placed at the top border so
		/// the caret lands on the first line, and the last row returns at once.
		/// </summary>
		public void OnCaretRunOutAtBottom(Control sender, int x) {
			AlignmentRow row = sender as AlignmentRow;
			int r = row.RowNumber;
			if (r == this.RowCount - 1)
				return ;

			// stop text in editbox from being selected
			row.ActiveEB.SupressCaret = true;

			AlignmentRow lastAlignedRow = null;	// last aligned row
			int ix = -1;
			while (r < this.RowCount - 1) {
				lastAlignedRow = this.GetRow(++r, true);
				ix = (this.activeColumn == SourceOrTarget.Source) ? lastAlignedRow.Data.SIx : lastAlignedRow.Data.TIx;
				if (ix != -1)
					break;
			}			

			if (lastAlignedRow != null && ix != -1) {
				lastAlignedRow.ActiveEB.SupressCaret = true;
				lastAlignedRow.SimulateClick(x, lastAlignedRow.ActiveEB.YBorder);

				int selbase = this.SelectionBase;
				this.ActivateRow(r);
				this.handleKeyBoardSelection(selbase, r);
			}
		}

		public void ClearSelection() {
		}
		
		/// <summary>
		/// Scans every row between sb and si inclusive and keeps the first and last rows that have
		/// a segment on side st. If none has one, the selection is left unchanged. Direction is
		/// kept: with sb = 7 and si = 3, where only rows 4..6 have segments, the result is base 6
		/// and insertion 4. Every row in the range must exist in dataBinder.
		/// </summary>
		public void SetSelectedRange(SourceOrTarget st, int sb, int si) {
			int minI = -1;
			int maxI = -1;
			for (int i = Math.Min(sb, si); i <= Math.Max(sb, si); i++) {
				int num = st == SourceOrTarget.Source ? this.dataBinder[i].SIx : this.dataBinder[i].TIx;
				if (num != -1) {
					if (minI == -1)
						minI = i;
					maxI = i;
				}
			}
			
			if (minI == -1 || maxI == -1)
				return ;

			sb = sb <= si ? minI : maxI;
			si = sb <= si ? maxI : minI;

			if (st == SourceOrTarget.Source) {
				this.SelectionBaseS = sb;
				this.SelectionInsS = si;
			}
			else {
				this.SelectionBaseT = sb;
				this.SelectionInsT = si;
			}
		}

		public void SelectAll() {
			// Selects every row of the active column, which is snapped to its first and last rows
			// that have segments.
			if (this.dataBinder.RowCount > 0) {
				this.SetSelectedRange(this.ActiveColumn, 0, this.dataBinder.RowCount - 1);
				this.refreshVisibleRows();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EmptySelectionS {
			// Only both ends being -1 counts as empty; the fields start at 0, not -1.
			get { return this.SelectionBaseS == -1 && this.SelectionInsS == -1; }
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EmptySelectionT {
			get { return this.SelectionBaseT == -1 && this.SelectionInsT == -1; }
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionInsS {
			get { return selInsS; }
			set { selInsS = value; }
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionInsT {
			get { return selInsT; }
			set { selInsT = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionBase {
			// The active column's anchor; the caret run-out handlers save it before activating a
			// row.
			get { return this.ActiveColumn == SourceOrTarget.Source ? this.SelectionBaseS : this.SelectionBaseT; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionBaseS {
			get { return selBaseS; }
			set { selBaseS = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionBaseT {
			get { return selBaseT; }
			set { selBaseT = value; }
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionStart {
			get { return this.ActiveColumn == SourceOrTarget.Source ? this.SelectionStartS : this.SelectionStartT; }
		}		
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionStartS {
			// Start and end are the smaller and larger of anchor and insertion, whichever way the
			// selection was made.
			get { return Math.Min(this.selBaseS, this.selInsS); }
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionStartT {
			get { return Math.Min(this.selBaseT, this.selInsT); }
		}		
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionEnd {
			get { return this.ActiveColumn == SourceOrTarget.Source ? this.SelectionEndS : this.SelectionEndT; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionEndS {
			get { return Math.Max(this.selBaseS, this.selInsS); }
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionEndT {
			get { return Math.Max(this.selBaseT, this.selInsT); }
		}			
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionLength {
			get { return this.ActiveColumn == SourceOrTarget.Source ? this.SelectionLengthS : this.SelectionLengthT; }
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionLengthS {
			get { 
				if (this.EmptySelectionS)
					return 0;
				// Inclusive row count, so base 4 and insertion 2 give 3. Rows between them without
				// a segment on this side are counted too.
				return Math.Abs(this.selBaseS - this.selInsS) + 1;
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionLengthT {
			get { 
				if (this.EmptySelectionT)
					return 0;
				return Math.Abs(this.selBaseT - this.selInsT) + 1;
			}
		}
		
		/// <summary>
		/// Returns the segment indices of the first and last selected rows in the active column.
		/// When these are equal, for example for a single selected row, and the selection does not
		/// end on the last row, last moves to the next row's segment if that row has one. For
		/// example, SIx values of 8 at rows 5..5 and 9 at row 6 give first 8 and last 9.
		/// </summary>
		public void AdjustJoinableSegmentRange(out int first, out int last) {
			first = this.ActiveColumn == SourceOrTarget.Source ? this.dataBinder[this.SelectionStart].SIx : this.dataBinder[this.SelectionStart].TIx;
			last = this.ActiveColumn == SourceOrTarget.Source ? this.dataBinder[this.SelectionEnd].SIx : this.dataBinder[this.SelectionEnd].TIx;

			if (first == last && this.SelectionEnd != this.RowCount - 1) {
				int trialLast = this.ActiveColumn == SourceOrTarget.Source ? this.dataBinder[this.SelectionEnd + 1].SIx : this.dataBinder[this.SelectionEnd + 1].TIx;
				if (trialLast != -1)
					last = trialLast;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ActiveSIX {
			get { return this.activeSIX; }
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AlignmentRow ActiveSRow {
			// Looks up the row by the stored active source row index.
			get { return this.GetRow(this.ActiveSIX); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ActiveTIX {
			get { return this.activeTIX; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AlignmentRow ActiveTRow {
			get { return this.GetRow(this.ActiveTIX); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GUI.SelState SelState {
			// A snapshot of the active row and the start and end of each side, which
			// InitRowFromData and refreshVisibleRows hand to each row.
			get {
				return new GUI.SelState(
					this.ActiveSIX, this.SelectionStartS, this.SelectionEndS,
					this.ActiveTIX, this.SelectionStartT, this.SelectionEndT);
			}
			set {
				// Ranges pass through SetSelectedRange, so each is snapped or ignored, while the
				// active indices are stored exactly as given; the visible rows are refreshed after
				// both sides are set.
				this.SetSelectedRange(SourceOrTarget.Source, value.sb, value.si);
				this.activeSIX = value.sa;
				this.SetSelectedRange(SourceOrTarget.Target, value.tb, value.ti);
				this.activeTIX = value.ta;
				this.refreshVisibleRows();
			}
		}
	}
}
