/*
 * A grid control that shows one source-language row per item, with row-range selection kept in a
 * Sel1Policy. Rows built in CreateRow are wired to the grid's handlers, which relay their
 * navigation-key, position/format, selection and undo/redo events as grid events. DisposeRow
 * unwires the same handlers. Mouse messages from rows go through OnMouseMsg: it tracks the row the
 * button went down on, drag-selects row ranges and auto-scrolls near the edges. When the caret
 * runs past a row's top or bottom, activation and the caret move to the neighbouring row. A static
 * graphics-changed event is subscribed in the constructor and removed in Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using System.ComponentModel;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using Bridarix.EditBox;
using RentaZo.Controls.EditBox;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Translation;
using Language = RentaZo.Languages.Language;

namespace RentaZo.ReferenceDocuments.Legacy
{
	[DesignerCategory("Component")]
    public class MonoLingGrid : GridContainer<MonoLingRowData, MonoLingRow>, ISel1PolicyHost<MonoLingRowData, MonoLingRow>, IPreviewPolicyHost
	{
		/// <summary>
		/// Set once a mouse drag switches into row-range selection. While it is true, later moves
		/// keep extending the range even when the pointer comes back near the captured row. Mouse
		/// up clears it.
		/// </summary>
		private bool _rowSelection;

		/// <summary>
		/// Set only through the write-only SrcLang property. CreateRow and InitRowFromData read it,
		/// so rows built before it is set get whatever value it holds at that time.
		/// </summary>
		private Language srcLang;

		/// <summary>
		/// Holds the selection start and end that InitRowFromData, the mouse handling and the caret
		/// handlers read and update.
		/// </summary>
		private Sel1Policy<MonoLingRowData, MonoLingRow> sel1;
		public Sel1Policy<MonoLingRowData, MonoLingRow> Sel1
		{
			get { return sel1; }
		}

        #region overriden events

        #region GridNavigationKey
        /// <summary>
        /// Returns true when the key was handled. The test flag is passed through unchanged by the
        /// grid.
        /// </summary>
        public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
		public event GridNavigationKeyHandler GridNavigationKey;

		#endregion

		#region PosFormatChanged
		public delegate void PosFormatChangedHandler();
		public event PosFormatChangedHandler PosFormatChanged;

		#endregion

        #region SelectionChanged
        public delegate void SelectionChangedHandler();
        public event SelectionChangedHandler SelectionChanged;

        #endregion

        #region UndoRedoChanged
        public delegate void UndoRedoChangedHandler(Control sender, IUndoRedoItem urItem);
        public event UndoRedoChangedHandler UndoRedoChanged;

        #endregion

        #endregion

		/// <summary>
		/// Number of the row the mouse went down on in a sink message, or -1 when nothing is
		/// captured. A move reported by any other row resets it to -1.
		/// </summary>
		private int _capture = -1;

        public MonoLingGrid()
        {
            InitializeComponent();
            sel1 = new Sel1Policy<MonoLingRowData, MonoLingRow>(this);
            // This handler is detached in Dispose, so the static event does not keep a reference
            // to this grid.
            TheGridGraphicsProvider.GridGraphicsChanged += new TheGridGraphicsProvider.GridGraphicsChangedHandler(onGridGraphicsChanged);
        }

        /// <summary>
        /// Starts as true. Rows copy it in InitRowFromData, so a change only reaches them through
        /// the Rebuild below.
        /// </summary>
        private bool readOnly = true;
        public bool ReadOnly {
            get
            {
                return readOnly;
            }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    // Rebuilds from the active row so each row picks up the new flag in
                    // InitRowFromData.
                    Rebuild(ActiveRowNum);
                }
            }
        }

		private void InitializeComponent()
		{
			// 
			// MonoLingGrid
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			if( disposing )
			{
                // A new delegate for the same target and method compares equal to the one added in
                // the constructor, so this removes the subscription.
                TheGridGraphicsProvider.GridGraphicsChanged -= new TheGridGraphicsProvider.GridGraphicsChangedHandler(onGridGraphicsChanged);

			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Only rows that currently exist (GetRow not null) get a fresh provider. The layout is
		/// then recalculated because the new graphics can change row metrics.
		/// </summary>
		private void onGridGraphicsChanged()
		{
			for (int i = 0; i != RowCount; ++i)
            {
                if (GetRow(i) != null)
                {
                    GetRow(i).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, srcLang, TheGridGraphicsProvider.Targets.DocumentProofing);
                }
			}

			this._RecalcLayout();
		}

		/// <summary>
		/// Remembers the active row, lets the grid handle the key, then extends the keyboard
		/// selection from the old active row to the new one. The grid's own event is raised only
		/// when the grid did not handle the key; with no subscriber the result is false.
		/// </summary>
		private bool row_GridNavigationKey(KeyEventArgs e, bool test)
		{
            int newAnchorIndex = ActiveRowNum;
            bool ok = OnGridNavigationKey(e, test);
            
            Sel1.HandleKeyBoardSelection(newAnchorIndex, ActiveRowNum);
            
            if (ok) return true;
			return this.GridNavigationKey != null && this.GridNavigationKey(e, test);
		}

		private void row_PosFormatChanged()
		{
			// A right button that is still held keeps the selection, so a right-click for the
			// context menu does not lose it.
			if ((Control.MouseButtons & MouseButtons.Right) != MouseButtons.Right)
			{
				this.Sel1.ClearSelection();
			}
			if (this.PosFormatChanged != null) this.PosFormatChanged();
		}

		private void row_SelectionChanged()
		{
			if (this.SelectionChanged != null) this.SelectionChanged();
		}

        /// <summary>
        /// Wraps the edit box's undo step so listeners get the active row as sender.
        /// </summary>
        private void row_UndoRedoChanged(RentaZo.Controls.EditBox.IUndoRedo urItem) // the row's edit box's step: edits are made in the active row
        {
            if (this.UndoRedoChanged != null)
            {
                this.UndoRedoChanged(ActiveRow, new RowEditUndoRedoItem(urItem));
            }
        }

		/// <summary>
		/// Every handler attached here is detached in DisposeRow; the two lists must stay matched
		/// or disposed rows keep calling into the grid.
		/// </summary>
		protected override MonoLingRow CreateRow()
		{
            var mnl = new MonoLingRow(this.srcLang);
            mnl.AppearanceOptions = TranslationGridAppearance.Instance;
            mnl.GridNavigationKey += new MonoLingRow.GridNavigationKeyHandler(this.row_GridNavigationKey);
            mnl.CaretRunOutAtTop += OnCaretRunOutAtTop;
            mnl.CaretRunOutAtBottom += OnCaretRunOutAtBottom;
            mnl.PosFormatChanged += new MonoLingRow.PosFormatChangedHandler(this.row_PosFormatChanged);
            mnl.SelectionChanged += new MonoLingRow.SelectionChangedHandler(this.row_SelectionChanged);
            mnl.SourceCell.UndoRedoChanged += this.row_UndoRedoChanged;
            return mnl;
		}

		protected override void InitRowFromData(MonoLingRow row)
		{
            row.ReadOnly = this.readOnly;
			row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(this.srcLang, this.srcLang, TheGridGraphicsProvider.Targets.DocumentProofing);
			row.AppearanceOptions = TranslationGridAppearance.Instance;
            // Range test is inclusive. For example, with selection 3..5, rows 3, 4 and 5 are drawn
            // selected.
            row.Selected = row.RowNumber >= Sel1.SelectionStart && row.RowNumber <= Sel1.SelectionEnd;
		}

		protected override void DisposeRow(MonoLingRow row)
		{
			row.GridNavigationKey -= new MonoLingRow.GridNavigationKeyHandler(this.row_GridNavigationKey);
			row.CaretRunOutAtTop -= OnCaretRunOutAtTop;
			row.CaretRunOutAtBottom -= OnCaretRunOutAtBottom;
			row.PosFormatChanged -= new MonoLingRow.PosFormatChangedHandler(this.row_PosFormatChanged);
			row.SelectionChanged -= new MonoLingRow.SelectionChangedHandler(this.row_SelectionChanged);
			row.SourceCell.UndoRedoChanged -= this.row_UndoRedoChanged;
			row.Dispose();
		}

		#region exposed settings

		#region Resurces

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Language SrcLang
		{
			set { this.srcLang = value; }
		}

        #endregion

        #endregion

        #region IController3 Members


        /// <summary>
        /// A sender that is not a MonoLingRow returns true at once. Sink messages drive capture,
        /// drag selection and the right-click menu. Non-sink left-button downs handle click
        /// selection.
        /// </summary>
        public override bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
        {
            MonoLingRow r = sender as MonoLingRow;
            if (r == null) return true;

            if (m == MouseSB.Msg.Down)
            {
                if (sink && r != null) r.SourceCell.SupressCaret = true; // no caret
            }

            // When the base class handles the message, nothing more is done here.
            if (base.OnMouseMsg(sender, ref e, m, sink))// => sink
            {
                return false; // ready
            }

            // Checked after the base call, so no further work is done on a disposed grid.
            if (this.IsDisposed)
            {
                return true;
            }

            if (sink)
            {
                if (m == MouseSB.Msg.Down)
                {
                    this._capture = r.RowNumber;
                }

                if (m == MouseSB.Msg.Move)
                {
                    this.Cursor = _capture != -1 ? MouseSB.Data.Instance.selCursor : Cursors.Arrow;
                    if (r.RowNumber != _capture) _capture = -1;

                    if (_capture != -1) //mouse down
                    {
                        Point pt = e.Location;

                        // Auto-scroll is re-enabled when the pointer is in the middle band or
                        // within 3 pixels of either edge. The band starts 25 pixels in from each
                        // edge, or at the midpoint for short grids. Example: with a client height
                        // of 200, the band is y 25..175, and y 1 also qualifies.
                        if (pt.Y >= Math.Min(ClientRectangle.Top + 25, (ClientRectangle.Top + ClientRectangle.Bottom) / 2) &&
                            pt.Y <= Math.Max(ClientRectangle.Bottom - 25, (ClientRectangle.Top + ClientRectangle.Bottom) / 2)
                            ||
                            pt.Y < ClientRectangle.Top + 3 || pt.Y > ClientRectangle.Bottom - 3)
                        {
                            this.DisableAutoScroll = false; // restore autoscrolling
                        }

                        if (!DisableAutoScroll)
                        {
                            // one step : next/prev
                            if (pt.Y < Math.Min(ClientRectangle.Top + 10, (ClientRectangle.Top + ClientRectangle.Bottom) / 2))
                            {
                                UpOne();
                            }
                            if (pt.Y > Math.Max(ClientRectangle.Bottom - 10, (ClientRectangle.Top + ClientRectangle.Bottom) / 2))
                            {
                                DownOne();
                            }
                        }

                        int hover = this.ItemBelowIX(pt);
                        if (hover != -1)
                        {
                            int H = r.SourceCell.LineHeight;
                            // True when the pointer is over another row and more than one line
                            // height beyond the captured row's bounds. Example: with a line height
                            // of 16 and the captured row's bottom at 100, y 117 qualifies.
                            bool higher =
                                this._capture != hover &&
                                (pt.Y > GetRow(_capture).Bounds.Bottom + H || pt.Y < GetRow(_capture).Bounds.Top - H);
                            if (hover != -1)
                            {
                                if (higher || _rowSelection)
                                {
                                    _rowSelection = true;
                                    r.ClearTextSelection();
                                    // Row selection replaces any text selection. The range runs
                                    // from the sender row to the hovered row.
                                    Sel1.SetSelectedRange(r.RowNumber, hover);
                                    return true;
                                }
                            }
                        }
                    }
                }

                if (m == (MouseSB.Msg.Up))
                {
                    _capture = -1;
                    _rowSelection = false;

                    // On a right-button release, an already selected row keeps the selection;
                    // otherwise it is cleared before the context menu opens at the pointer.
                    if (e.Button == MouseButtons.Right)
                    {
                        if (!r.Selected)
                        {
                            Sel1.ClearSelection();
                        }
                        if (this.ContextMenuStrip != null) this.ContextMenuStrip.Show(this.PointToScreen(e.Location));
                    }

                    return false;
                }
            }
            else
            {
                if (m == MouseSB.Msg.Down && e.Button == MouseButtons.Left)
                {
                    // A label click goes through SelectionClick, with Shift extending the
                    // selection. The clicked row is activated only when the active row falls
                    // outside the new selection. A click elsewhere clears the selection and
                    // activates the row.
                    if (r.LblClicked)
                    {
                        Sel1.SelectionClick(r.RowNumber, ModifierKeys == Keys.Shift);
                        if (this.ActiveRowNum < Sel1.SelectionStart || this.ActiveRowNum > Sel1.SelectionEnd)
                        {
                            ActivateRow(r.RowNumber);
                        }
                    }
                    else
                    {
                        Sel1.ClearSelection();
                        ActivateRow(r.RowNumber);
                    }
                }
            }

            return false; // full process with base
        }

        
        public override void FocusActiveRow()
        {
            // The active row's item gets focus only when that row is within the visible range;
            // otherwise the grid itself takes focus.
            if (this.ActiveRowNum != -1 && this.RowCount > 0 && this.ActiveRowNum >= this.FirstVisibleRow && this.ActiveRowNum <= this.LastVisibleRow)
                this.ActiveRow.FocusItem();
            else
                this.Focus();
        }

        public void OnCaretRunOutAtTop(Control sender, int x)
        {
            MonoLingRow r = sender as MonoLingRow;
            int rowNo = r.RowNumber;

            // The first row has no row above it, so the caret stays put.
            if (rowNo == 0) return;

            {
                r.SourceCell.SupressCaret = true;

                if (this.AnchorMode != AnchorModes.MiddleH)
                {
                    // Because && binds tighter than ||, this scrolls when in Top anchor mode and
                    // this row is the anchor, or when the row touches the top edge. MiddleH mode
                    // never scrolls here.
                    if (this.AnchorMode == AnchorModes.Top && rowNo == this.AnchorIX || r.Top == 0)
                    {
                        this.UpOne();
                    }
                }

                MonoLingRow transRow = this.GetRow(rowNo - 1, true);
                transRow.SourceCell.SupressCaret = true;
                // Clicking near the row's bottom, inside its border, puts the caret on the
                // previous row's last line at the same x.
                transRow.SimulateClick(x, transRow.Height - transRow.SourceCell.YBorder); //end
                this.ActiveRowNum = rowNo - 1;
                // Extends the keyboard selection from the row left to the row entered.
                Sel1.HandleKeyBoardSelection(rowNo, rowNo - 1);
            }
        }

        public void OnCaretRunOutAtBottom(Control sender, int x)
        {
            MonoLingRow r = sender as MonoLingRow;
            int rowNo = r.RowNumber;
            // The last row has no row below it.
            if (rowNo == this.RowCount - 1) return;

            {
                r.SourceCell.SupressCaret = true;

                if (this.AnchorMode != AnchorModes.MiddleH)
                {
                    // Parsed as (not Top mode and this row is the anchor) or the row touching the
                    // client bottom.
                    if (this.AnchorMode != AnchorModes.Top && rowNo == this.AnchorIX || r.Bottom == this.ClientRectangle.Height)
                    {
                        this.DownOne();
                    }
                }
                MonoLingRow transRow = this.GetRow(rowNo + 1, true);
                transRow.SourceCell.SupressCaret = true;
                // Clicking just inside the top border puts the caret on the next row's first line
                // at the same x.
                transRow.SimulateClick(x, transRow.SourceCell.YBorder); //start
                this.ActiveRowNum = rowNo + 1;
                Sel1.HandleKeyBoardSelection(rowNo, rowNo + 1);
            }
        }
        #endregion

        public void SetToPreviewSegment(int ix)
        {
            // The selection is cleared before the active row moves, so it cannot stay on rows
            // unrelated to the previewed segment.
            Sel1.ClearSelection();
                this.ActiveRowNum = ix;
        }
	}
}
