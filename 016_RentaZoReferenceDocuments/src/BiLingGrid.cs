using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.DocConverters.XLIFF;
using RentaZo.ReferenceDocuments.Common;
using Bridarix.EditBox;
using RentaZo.MTInterfaces;
using RentaZo.ApplicationFramework;
using RentaZo.CoreStructures;
using RentaZo.Controls.EditBox;
using RentaZo.ReferenceDocuments.GUI;
using Language = RentaZo.Languages.Language;

namespace RentaZo.ReferenceDocuments.Legacy
{
	[System.ComponentModel.DesignerCategory("Component")]
	public class BiLingGrid : GridContainer<BiLingRowData, BiLingRow>, ISel1PolicyHost<BiLingRowData, BiLingRow>, IPreviewPolicyHost
	{
		int _capture = -1;
		private bool _rowSelection = false;
		private Sel1Policy<BiLingRowData, BiLingRow> sel1;
		private Language srcLang;
		private Language trgLang;

		private SourceOrTarget activeColumn = SourceOrTarget.Target;

		private bool readOnly = true;

		public Sel1Policy<BiLingRowData, BiLingRow> Sel1
		{
			get { return sel1; }
		}

		/// <summary>
		/// When a key press is passed through a row (and wouldn't be handled by the grid itself), we can
		/// handle it by calling this delegate (if not null).
		/// </summary>
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);

		/// <summary>
		/// When a key press is passed through a row (and wouldn't be handled by the grid itself), we can
		/// handle it by calling this delegate (if not null).
		/// </summary>
		public event GridNavigationKeyHandler GridNavigationKey;

		/// <summary>
		/// When format has changed in source and target members.
		/// </summary>
		public delegate void PosFormatChangedHandler();

		/// <summary>
		/// When format has changed in source and target members.
		/// </summary>
		public event PosFormatChangedHandler PosFormatChanged;

		/// <summary>
		/// When the selection has changed in either source or target members.
		/// </summary>
		public delegate void SelectionChangedHandler();

		/// <summary>
		/// When the selection has changed in either source or target members.
		/// </summary>
		public event SelectionChangedHandler SelectionChanged;

		/// <summary>
		/// When the active column has changed.
		/// </summary>
		public delegate void ColumnChangedHandler();

		/// <summary>
		/// When the active column has changed.
		/// </summary>
		public event ColumnChangedHandler ColumnChanged;

		/// <summary>
		/// When the undo/redo stack has changed.
		/// </summary>
		public delegate void UndoRedoChangedHandler(Control sender, IUndoRedoItem urItem);

		/// <summary>
		/// When the undo/redo stack has changed.
		/// </summary>
		public event UndoRedoChangedHandler UndoRedoChanged;

		/// <summary>
		/// Basic constructor.
		/// </summary>
		public BiLingGrid()
		{        
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			sel1 = new Sel1Policy<BiLingRowData, BiLingRow>(this);
			this.activeColumn = SourceOrTarget.Target;
			TheGridGraphicsProvider.GridGraphicsChanged += new TheGridGraphicsProvider.GridGraphicsChangedHandler(onGridGraphicsChanged);
		}

		public bool ReadOnly
		{
			get { return readOnly; }
			set 
			{
				if (readOnly != value)
				{
					readOnly = value;
					// A read-only change is applied by rebuilding the rows, with the active row
					// kept in place.
					Rebuild(ActiveRowNum);
				}
			}
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The static GridGraphicsChanged handler is removed whenever disposing, so the static
			// provider does not keep a reference to this grid.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			if( disposing )
			{
				TheGridGraphicsProvider.GridGraphicsChanged -= new TheGridGraphicsProvider.GridGraphicsChangedHandler(onGridGraphicsChanged);
			}
			base.Dispose( disposing );
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SourceOrTarget ActiveColumn
		{
			get { return this.activeColumn; }
			set { this.activeColumn = value; }
		}

		private void onGridGraphicsChanged()
		{
			for (int i = 0; i != RowCount; ++i)
			{
				if (this.GetRow(i) != null)
				{
					// Source text is drawn with a (srcLang, trgLang) provider and target text with
					// the reversed pair. InitRowFromData uses the same rule.
					this.GetRow(i).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(this.srcLang, this.trgLang, TheGridGraphicsProvider.Targets.DocumentProofing);
					this.GetRow(i).TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(this.trgLang, this.srcLang, TheGridGraphicsProvider.Targets.DocumentProofing);
				}
			}
			this._RecalcLayout();
		}

		/// <summary>
		/// Changes the active column when the user clicks on a column different from the active one.
		/// </summary>
		/// <param name="side">The side that was clicked.</param>
		private void columnChanged(SourceOrTargetSide side)
		{
			// Toggle only when the click lands on the inactive side. A None side, or a click on
			// the active side, leaves the column unchanged.
			if ( 
				(side == SourceOrTargetSide.Source && activeColumn == SourceOrTarget.Target) ||
				(side == SourceOrTargetSide.Target && activeColumn == SourceOrTarget.Source) )
			{
				activeColumn = (activeColumn == SourceOrTarget.Source) ? SourceOrTarget.Target : SourceOrTarget.Source;
				if (ColumnChanged != null)
				{
					ColumnChanged();
				}
			}
		}

		/// <summary>
		/// Handles the tabulator key being pressed by switching the active column.
		/// If the name of this method changes, remember to change it in the BiLingRow too.
		/// </summary>
		/// <param name="sender">The row that was sent the tabulator key.</param>
		private void row_TabPressed(Control sender)
		{
			activeColumn = (activeColumn == SourceOrTarget.Source) ? SourceOrTarget.Target : SourceOrTarget.Source;
			if (this.ColumnChanged != null)
			{
				this.ColumnChanged();
			}
		}

		/// <summary>
		/// Returns the column that's currently active.
		/// If the name of this method changes, remember to change it in the BiLingRow too.
		/// </summary>
		/// <returns>The active side (source or target).</returns>
		private SourceOrTarget row_GetActiveColumn()
		{
			return activeColumn;
		}

		/// <summary>
		/// When the row passes a grid navigation key to the grid, and the grid itself doesn't handle it.
		/// If the name of this method changes, remember to change it in the BiLingRow too.
		/// </summary>
		/// <param name="e">The key event parameters.</param>
		/// <returns>True if the event is handled.</returns>
		private bool row_GridNavigationKey(KeyEventArgs e, bool test)
		{
			int oldActiveRow = ActiveRowNum;
			bool res = OnGridNavigationKey(e, test);

			// Capture the active row before the grid moves it, so keyboard selection can extend
			// from the old row to the new one.
			Sel1.HandleKeyBoardSelection(oldActiveRow, ActiveRowNum);			

			// The GridNavigationKey event is raised only when the grid did not handle the key
			// itself.
			if (res) return true;
			else return (GridNavigationKey != null && GridNavigationKey(e, test));
		}

		/// <summary>
		/// When the position format changes in a row.
		/// </summary>
		private void row_PosFormatChanged()
		{
			// Keep the selection while the right button is held, so a context-menu click does not
			// clear it.
			if ((Control.MouseButtons & MouseButtons.Right) != MouseButtons.Right)
			{
				Sel1.ClearSelection();
			}

			if (PosFormatChanged != null)
			{
				PosFormatChanged();
			}
		}

		/// <summary>
		/// When the selection changes in a row.
		/// </summary>
		private void row_SelectionChanged()
		{
			if (SelectionChanged != null)
			{
				SelectionChanged();
			}
		}

        private void row_UndoRedoChanged(Control sender, BiLingUndoEBItem urItem)
        {
            if (this.UndoRedoChanged != null)
            {
                this.UndoRedoChanged(sender, urItem);
            }
        }

		protected override BiLingRow CreateRow()
		{
			// The row's graphics providers are set per language later, in InitRowFromData.
			BiLingRow result = new BiLingRow(new LanguagePair(this.srcLang, this.trgLang));
            result.AppearanceOptions = TranslationGridAppearance.Instance;
			result.TabPressed += row_TabPressed;
			result.GetActiveColumn += new BiLingRow.GetActiveColumnEventHandler(row_GetActiveColumn);
			result.GridNavigationKey += new BiLingRow.GridNavigationKeyHandler(row_GridNavigationKey);
			result.CaretRunOutAtTop += OnCaretRunOutAtTop;
			result.CaretRunOutAtBottom += OnCaretRunOutAtBottom;
			result.PosFormatChanged += new BiLingRow.PosFormatChangedHandler(row_PosFormatChanged);
			result.SelectionChanged += new BiLingRow.SelectionChangedHandler(row_SelectionChanged);
            result.UndoRedoChanged += new BiLingRow.UndoRedoChangedHandler(row_UndoRedoChanged);
			return result;
		}

		protected override void InitRowFromData(BiLingRow row)
		{
			row.ReadOnly = readOnly;

			row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(this.srcLang, this.trgLang, TheGridGraphicsProvider.Targets.DocumentProofing);
			row.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(this.trgLang, this.srcLang, TheGridGraphicsProvider.Targets.DocumentProofing);
			row.AppearanceOptions = TranslationGridAppearance.Instance;

			// Rows are rebuilt when reused, so their selected flag is re-derived from the
			// inclusive SelectionStart..SelectionEnd range.
			row.Selected = row.RowNumber >= Sel1.SelectionStart && row.RowNumber <= Sel1.SelectionEnd;
		}

		protected override void DisposeRow(BiLingRow row)
		{
			// Every handler attached in CreateRow must be detached here before the row is
			// disposed, or the grid keeps receiving events from it.
			row.TabPressed -= row_TabPressed;
			row.GetActiveColumn -= new BiLingRow.GetActiveColumnEventHandler(row_GetActiveColumn);
			row.GridNavigationKey -= new BiLingRow.GridNavigationKeyHandler(row_GridNavigationKey);
			row.CaretRunOutAtTop -= OnCaretRunOutAtTop;
			row.CaretRunOutAtBottom -= OnCaretRunOutAtBottom;
			row.PosFormatChanged -= new BiLingRow.PosFormatChangedHandler(row_PosFormatChanged);
			row.SelectionChanged -= new BiLingRow.SelectionChangedHandler(row_SelectionChanged);
            row.UndoRedoChanged -= this.row_UndoRedoChanged;
			row.Dispose();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Language SrcLang
		{
			set { this.srcLang = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Language TrgLang
		{
			set { this.trgLang = value; }
		}

		public SourceOrTargetSide SideBelow(System.Drawing.Point p)
		{
			SourceOrTargetSide so = SourceOrTargetSide.None;

			BiLingRow bur = null;
			int indx = ItemBelowIX(p);
			if (indx != -1)
			{
				bur = this.GetRow(indx);
			}

			if (bur != null)
			{
				System.Drawing.Point p1 = bur.PointToClient(this.PointToScreen(p));
				so = bur.SideBelow(p1);
			}
			return so;
		}


		public override bool OnMouseMsg(object sender, ref System.Windows.Forms.MouseEventArgs e, MouseSB.Msg m, bool sink)
		{
			BiLingRow bur = sender as BiLingRow;
			// The side is worked out from the pointer before the null check, but it is only used
			// on a sunk MouseDown.
			SourceOrTargetSide source = SideBelow(e.Location);

			if (bur == null)
			{
				return true;
			}

			if (m == MouseSB.Msg.Down)
			{
				if (sink && bur != null)
				{
					// Hide the caret in the clicked row's edit box before the base class processes
					// the press.
					bur.ActiveEB.SupressCaret = true;
				}
			}

			// When the base class consumes the message, stop here and report it as unhandled.
			if (base.OnMouseMsg(sender, ref e, m, sink))
			{
				return false;
			}

			// The base handling can dispose the grid, so the row logic below must not run after
			// that.
			if (this.IsDisposed) return true;

			if (sink)
			{
				if (m == MouseSB.Msg.Down)
				{      
					columnChanged(source);
					_capture = bur.RowNumber;
				}

				if (m == MouseSB.Msg.Move)
				{
					this.Cursor = (_capture != -1) ? MouseSB.Data.Instance.selCursor : Cursors.Arrow;

					// Capture is tied to the row that got MouseDown. Moves delivered by any other
					// row drop the capture, which ends the drag handling.
					if (bur.RowNumber != _capture)
					{
						_capture = -1;
					}

					if (_capture != -1)
					{
						System.Drawing.Point p = e.Location;

						// Reset the auto-scroll suppression once the pointer is well inside the
						// panel, more than 25 pixels from either edge, or right at an edge, within
						// 3 pixels. If the panel is shorter than 50 pixels, the midpoint is used
						// as the threshold instead. For example, with Top 0 and Bottom 40, the
						// band is the single line Y = 20.
						if ((p.Y >= System.Math.Min(ClientRectangle.Top + 25, (ClientRectangle.Top + ClientRectangle.Bottom) / 2) && p.Y <= System.Math.Max(ClientRectangle.Bottom - 25, (ClientRectangle.Top + ClientRectangle.Bottom) / 2))
							|| (p.Y < ClientRectangle.Top + 3 || p.Y > ClientRectangle.Bottom - 3))
						{
							this.DisableAutoScroll = false;
						}

						if (!DisableAutoScroll)
						{
							// Scroll one row per mouse-move message while dragging within 10
							// pixels of the top or bottom edge. The midpoint bound keeps the two
							// zones from overlapping on a short panel, so one move can never
							// scroll both ways.
							if (p.Y < System.Math.Min(ClientRectangle.Top + 10, (ClientRectangle.Top + ClientRectangle.Bottom) / 2))
							{
								this.UpOne();
							}

							if (p.Y > System.Math.Max(ClientRectangle.Bottom - 10, (ClientRectangle.Top + ClientRectangle.Bottom) / 2))
							{
								this.DownOne();
							}
						}

						int newRow = ItemBelowIX(p);
						if (newRow != -1)
						{
							int lineHeight = bur.SourceCell.LineHeight;
							// Switch from text selection to row selection only after the pointer
							// leaves the captured row by more than one text line height. This
							// keeps a small drift across the border from turning a text drag into
							// a row range.
							bool rowChange = ( (_capture != newRow) && ((p.Y > (GetRow(_capture).Bounds.Bottom + lineHeight)) || (p.Y < (GetRow(_capture).Bounds.Top - lineHeight))) );

							if (newRow != -1)
							{
								// Once row selection has started, _rowSelection keeps it going for
								// the rest of the drag, even if the pointer comes back to the
								// captured row. MouseUp resets it.
								if (rowChange || _rowSelection == true)
								{
									_rowSelection = true;
									bur.ClearTextSelection();

									Sel1.SetSelectedRange(bur.RowNumber, newRow);
									return true;
								}
							}
						}
					}
				}

				if (m == MouseSB.Msg.Up)
				{
					_capture = -1;
					_rowSelection = false;

					// A right-click keeps the current selection only when the clicked row is part
					// of it. Otherwise the selection is cleared before the context menu appears at
					// the click point.
					if (e.Button == MouseButtons.Right)
					{
						if (!bur.Selected)
						{
							Sel1.ClearSelection();
						}
						if (this.ContextMenuStrip != null)
						{
							this.ContextMenuStrip.Show(this.PointToScreen(e.Location));
						}
					}
					return false;
				}
			}
			else
			{
				if ((m == MouseSB.Msg.Down) && (e.Button == MouseButtons.Left))
				{
					// A click on the row label extends the selection with Shift, or else selects
					// that row. The active row moves only when it falls outside the resulting
					// range.
					if (bur.LblClicked)
					{
						Sel1.SelectionClick(bur.RowNumber, Control.ModifierKeys == Keys.Shift);
						if ((this.ActiveRowNum < this.Sel1.SelectionStart) || (this.ActiveRowNum > this.Sel1.SelectionEnd))
						{
							this.ActivateRow(bur.RowNumber);
						}
					}
					else
					{
						Sel1.ClearSelection();
						this.ActivateRow(bur.RowNumber);
					}
				}
			}
			return false;
		}

		public override void FocusActiveRow()
		{
			// Focus the active row only while it is visible. Otherwise the grid itself takes
			// focus.
			if (ActiveRowNum != -1 && RowCount > 0 && (ActiveRowNum >= FirstVisibleRow && ActiveRowNum <= LastVisibleRow))
			{
				ActiveRow.FocusItem();
			}
			else
			{
				this.Focus();
			}
		}

		public void OnCaretRunOutAtTop(Control sender, int x)
		{
			BiLingRow oldRow = sender as BiLingRow;
			int rowIndex = oldRow.RowNumber;
			// Row 0 has nothing above it, so the caret stays where it is.
			if (rowIndex != 0)
			{
				oldRow.ActiveEB.SupressCaret = true;
				// Scroll first, when the row is the top anchor or sits at the panel top, so that
				// the previous row exists before GetRow(..., true) is called.
				if (AnchorMode != AnchorModes.MiddleH && ((AnchorMode == AnchorModes.Top && rowIndex == AnchorIX) || oldRow.Top == 0))
				{
					UpOne();
				}

				BiLingRow newRow = GetRow(rowIndex - 1, true);
				newRow.ActiveEB.SupressCaret = true;
				// Place the caret on the last text line of the previous row, at the same x
				// position.
				newRow.SimulateClick(x, newRow.Height - newRow.ActiveEB.YBorder);

				this.ActiveRowNum = rowIndex - 1;
				Sel1.HandleKeyBoardSelection(rowIndex, rowIndex - 1);
			}
		}

		public void OnCaretRunOutAtBottom(Control sender, int x)
		{
			BiLingRow oldRow = sender as BiLingRow;
			int rowIndex = oldRow.RowNumber;
			// The last row has nothing below it, so the caret stays where it is.
			if (rowIndex != this.RowCount - 1)
			{
				oldRow.ActiveEB.SupressCaret = true;
				// Scroll first, when the row is the bottom anchor or touches the panel bottom, so
				// that the next row is materialised.
				if (AnchorMode != AnchorModes.MiddleH && ((AnchorMode != AnchorModes.Top && rowIndex == AnchorIX) || oldRow.Bottom == ClientRectangle.Height))
				{
					DownOne();
				}

				BiLingRow newRow = GetRow(rowIndex + 1, true);

				newRow.ActiveEB.SupressCaret = true;
				// Place the caret on the first text line of the next row, at the same x position.
				newRow.SimulateClick(x, newRow.ActiveEB.YBorder);
			
				this.ActiveRowNum = rowIndex + 1;
				Sel1.HandleKeyBoardSelection(rowIndex, rowIndex + 1);
			}
		}

		public void SetToPreviewSegment(int ix)
		{
			// Clear the selection before moving the active row, so the preview segment is not left
			// inside an old selection.
			this.Sel1.ClearSelection();
			this.ActiveRowNum = ix;
		}
	}

	/// <summary>
	/// Holds six integers, three for source and three for target, copied as given.
	/// </summary>
	public struct SelState
	{
		public int sa;
		public int sb;
		public int si;
		public int ta;
		public int tb;
		public int ti;

		public SelState(int sa, int sb, int si, int ta, int tb, int ti)
		{
			this.sa = sa;
			this.sb = sb;
			this.si = si;
			this.ta = ta;
			this.tb = tb;
			this.ti = ti;
		}
	}
}
