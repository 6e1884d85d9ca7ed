using System;
using System.ComponentModel;
using System.Windows.Forms;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Utils.Gui;
using Language = RentaZo.Languages.Language;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The grid of the monolingual reference document (MonoLingDocumentControl): one edit box a row, rows selected
	/// through Sel1. The GUI form of 016's older RentaZo.ReferenceDocuments.MonoLingGrid, written after 158's BiLingGrid
	/// (in no part of the first commit).
	/// </summary>
	[NonLocalized, DesignerCategory("Component")]
	public class MonoLingGrid : GridContainer<MonoLingRowData, MonoLingRow>, ISel1PolicyHost<MonoLingRowData, MonoLingRow>
	{
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
		public delegate void PosFormatChangedHandler();
		public delegate void SelectionChangedHandler();

		public event GridNavigationKeyHandler GridNavigationKey;
		public event PosFormatChangedHandler PosFormatChanged;
		public event SelectionChangedHandler SelectionChanged;

		private readonly Sel1Policy<MonoLingRowData, MonoLingRow> sel1;
		private Language srcLang;
		private bool readOnly = true;

		public MonoLingGrid()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			sel1 = new Sel1Policy<MonoLingRowData, MonoLingRow>(this);
			TheGridGraphicsProvider.GridGraphicsChanged += onGridGraphicsChanged;
		}

		public Sel1Policy<MonoLingRowData, MonoLingRow> Sel1 { get { return sel1; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Language SrcLang { set { srcLang = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				if (readOnly != value)
				{
					readOnly = value;
					// Rows are rebuilt so that InitRowFromData copies the new flag onto every row.
					Rebuild(ActiveRowNum);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				TheGridGraphicsProvider.GridGraphicsChanged -= onGridGraphicsChanged;
			}
			base.Dispose(disposing);
		}

		private void onGridGraphicsChanged()
		{
			// Graphics changes can be raised off the UI thread, so the rows are updated on the control's thread.
			InvokeHelper.SyncInvoke(this, delegate ()
			{
				for (int ix = 0; ix < RowCount; ++ix)
				{
					if (GetRow(ix) != null)
					{
						GetRow(ix).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, srcLang, TheGridGraphicsProvider.Targets.DocumentProofing);
					}
				}
				_RecalcLayout();
			});
		}

		#region Row events

		private bool row_GridNavigationKey(KeyEventArgs e, bool test)
		{
			int oldActiveRowNum = test ? -1 : ActiveRowNum;
			// The grid's own navigation gets first chance; outside listeners are asked only when the grid does not
			// handle the key.
			if (OnGridNavigationKey(e, test))
			{
				if (!test)
				{
					Sel1.HandleKeyBoardSelection(oldActiveRowNum, ActiveRowNum);
				}
				return true;
			}
			return GridNavigationKey != null && GridNavigationKey(e, test);
		}

		private void row_PosFormatChanged()
		{
			// While the right button is down, a position change comes from opening the context menu, so the
			// selection is kept for the menu's commands.
			if ((Control.MouseButtons & MouseButtons.Right) != MouseButtons.Right)
			{
				Sel1.ClearSelection();
			}
			PosFormatChanged?.Invoke();
		}

		private void row_SelectionChanged()
		{
			SelectionChanged?.Invoke();
		}

		#endregion

		#region GridContainer overrides

		protected override MonoLingRow CreateRow()
		{
			MonoLingRow row = new MonoLingRow(srcLang);
			row.AppearanceOptions = TranslationGridAppearance.Instance;
			row.GridNavigationKey += row_GridNavigationKey;
			row.CaretRunOutAtTop += OnCaretRunOutAtTop;
			row.CaretRunOutAtBottom += OnCaretRunOutAtBottom;
			row.PosFormatChanged += row_PosFormatChanged;
			row.SelectionChanged += row_SelectionChanged;
			return row;
		}

		protected override void InitRowFromData(MonoLingRow row)
		{
			row.ReadOnly = readOnly;
			row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, srcLang, TheGridGraphicsProvider.Targets.DocumentProofing);
			row.AppearanceOptions = TranslationGridAppearance.Instance;
			// Selection is inclusive at both ends.
			row.Selected = row.RowNumber >= Sel1.SelectionStart && row.RowNumber <= Sel1.SelectionEnd;
		}

		protected override void DisposeRow(MonoLingRow row)
		{
			row.GridNavigationKey -= row_GridNavigationKey;
			row.CaretRunOutAtTop -= OnCaretRunOutAtTop;
			row.CaretRunOutAtBottom -= OnCaretRunOutAtBottom;
			row.PosFormatChanged -= row_PosFormatChanged;
			row.SelectionChanged -= row_SelectionChanged;
			row.Dispose();
		}

		/// <summary>
		/// A press on a row's number label selects rows (Shift extends); a press elsewhere activates the row; a right
		/// click outside the selection drops it and opens the context menu.
		/// </summary>
		public override bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
		{
			MonoLingRow row = sender as MonoLingRow;
			if (row == null)
			{
				return true;
			}
			if (base.OnMouseMsg(sender, ref e, m, sink))
			{
				return true;
			}
			if (SBH.SkipDerived)
			{
				return false;
			}
			if (IsDisposed)
			{
				return true;
			}
			if (sink)
			{
				if (Sel1.SelectionDrag(row, e.Location, m))
				{
					return true;
				}
				if (m == MouseSB.Msg.Up && e.Button == MouseButtons.Right)
				{
					if (!row.Selected)
					{
						Sel1.ClearSelection();
					}
					if (ContextMenuStrip != null)
						ContextMenuStrip.Show(PointToScreen(e.Location));
				}
			}
			else if (m == MouseSB.Msg.Down && e.Button == MouseButtons.Left)
			{
				if (row.LblClicked)
				{
					Sel1.SelectionClick(row.RowNumber, Control.ModifierKeys == Keys.Shift);
					if (ActiveRowNum < Sel1.SelectionStart || ActiveRowNum > Sel1.SelectionEnd)
					{
						ActivateRow(row.RowNumber);
					}
				}
				else
				{
					Sel1.ClearSelection();
					ActivateRow(row.RowNumber);
				}
			}
			return false;
		}

		#endregion
	}
}
