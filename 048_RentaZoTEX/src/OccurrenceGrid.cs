/*
 * Displays occurrence rows that each have a source and a target side, and keeps one active side
 * shared by every row. Rows made in CreateRow get handlers that forward their Tab, navigation,
 * position-format and selection events to this grid's own events, and DisposeRow removes those
 * handlers before disposing the row. The active side flips on Tab, or when the mouse goes down on
 * the inactive side. Graphics providers are built from LP, so LanguagePair must be set before rows
 * are created or initialized and before graphics change.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Utils.Gui;
using RentaZo.TEX.Data;

namespace RentaZo.TEX
{
	[NonLocalized]
	[DesignerCategory("Component")]
	public class OccurrenceGrid : GridContainer<OccurrenceRowData, OccurrenceRow>
	{
		public delegate void ColumnChangedHandler();
		public event ColumnChangedHandler? ColumnChanged;
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
		public event GridNavigationKeyHandler? GridNavigationKey;
		public delegate void PosFormatChangedHandler();
		public event PosFormatChangedHandler? PosFormatChanged;
		public delegate void SelectionChangedHandler();
		public event SelectionChangedHandler? SelectionChanged;

		/// <summary>
		/// This is the single active side for all rows. Rows read it through their GetActiveColumn
		/// callback instead of keeping their own copy.
		/// </summary>
		private SourceOrTarget activeColumn = SourceOrTarget.Target;
		/// <summary>
		/// Written only through the LanguagePair setter. CreateRow, InitRowFromData and
		/// onGraphicsChanged all read it.
		/// </summary>
		private LanguagePair LP;

		public OccurrenceGrid()
		{
			InitializeComponent();
			activeColumn = SourceOrTarget.Target;

			// This handler is attached to the shared graphics provider and removed again in
			// Dispose.
			TheGridGraphicsProvider.GridGraphicsChanged += onGraphicsChanged;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			AutoScaleMode = AutoScaleMode.Font;
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
				TheGridGraphicsProvider.GridGraphicsChanged -= onGraphicsChanged;
			}
			base.Dispose(disposing);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SourceOrTarget ActiveColumn
		{
			get => activeColumn;
			set => activeColumn = value;
		}

		private void onGraphicsChanged()
		{
			// The update runs through InvokeHelper.SyncInvoke, because the provider's event can
			// arrive independently of this control's own message flow.
			InvokeHelper.SyncInvoke(this, () =>
			{
				for (int i = 0; i != RowCount; ++i)
				{
					if (null != GetRow(i))
					{
						// Any slot where GetRow returns null is skipped. The source provider takes
						// the pair as (Source, Target) and the target provider takes it reversed,
						// the same as in InitRowFromData.
						GetRow(i).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(LP.Source, LP.Target, TheGridGraphicsProvider.Targets.RegularTarget);
						GetRow(i).TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(LP.Target, LP.Source, TheGridGraphicsProvider.Targets.RegularTarget);
					}
				}
				// Layout is recalculated once, after every row has its new providers.
				_RecalcLayout();
			});
		}

		private void columnChanged(SourceOrTargetSide side)
		{
			// A press on the side that is already active changes nothing and raises no event;
			// None never switches.
			if (((side == SourceOrTargetSide.Source) && (activeColumn == SourceOrTarget.Target)) ||
				((side == SourceOrTargetSide.Target) && (activeColumn == SourceOrTarget.Source)))
			{
				// Only two states are possible, so toggling is enough. For example, a click on
				// Source while Target is active makes Source active.
				activeColumn = (activeColumn == SourceOrTarget.Source) ? SourceOrTarget.Target : SourceOrTarget.Source;
				if (ColumnChanged != null)
				{
					ColumnChanged();
				}
			}
		}

		private void row_TabPressed(Control sender)
		{
			// Tab toggles whichever side is active, with no check of the row. For example, Source
			// becomes Target, and ColumnChanged is raised whenever it has subscribers.
			activeColumn = (activeColumn == SourceOrTarget.Source) ? SourceOrTarget.Target : SourceOrTarget.Source;
			if (ColumnChanged != null)
			{
				ColumnChanged();
			}
		}

		private SourceOrTarget row_GetActiveColumn()
		{
			return activeColumn;
		}

		private bool row_GridNavigationKey(KeyEventArgs e, bool test)
		{
			// The base navigation handling gets the first try. This grid's GridNavigationKey
			// subscribers are asked only when the base did not handle the key, and they receive
			// the same test flag.
			bool handled = base.OnGridNavigationKey(e, test);
			if (handled) { return true; }
			if (GridNavigationKey != null) { handled = GridNavigationKey(e, test); }
			return handled;
		}

		private void row_PosFormatChanged()
		{
			if (PosFormatChanged != null) { PosFormatChanged(); }
		}

		private void row_SelectionChanged()
		{
			if (SelectionChanged != null) { SelectionChanged(); }
		}

		protected override OccurrenceRow CreateRow()
		{
			// Each row receives the current LP when it is constructed.
			var row = new OccurrenceRow(LP)
			{
				AppearanceOptions = TranslationGridAppearance.Instance
			};

			// Every subscription here has a matching removal in DisposeRow. Adding a handler in
			// one place means adding its removal in the other.
			row.TabPressed += row_TabPressed;
			row.GetActiveColumn += row_GetActiveColumn;
			row.GridNavigationKey += row_GridNavigationKey;
			row.CaretRunOutAtTop += OnCaretRunOutAtTop;
			row.CaretRunOutAtBottom += OnCaretRunOutAtBottom;
			row.PosFormatChanged += row_PosFormatChanged;
			row.SelectionChanged += row_SelectionChanged;

			return row;
		}

		protected override void InitRowFromData(OccurrenceRow row)
		{
			row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(LP.Source, LP.Target, TheGridGraphicsProvider.Targets.RegularTarget);
			row.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(LP.Target, LP.Source, TheGridGraphicsProvider.Targets.RegularTarget);
			row.AppearanceOptions = TranslationGridAppearance.Instance;
		}

		protected override void DisposeRow(OccurrenceRow row)
		{
			row.TabPressed -= row_TabPressed;
			row.GetActiveColumn -= row_GetActiveColumn;
			row.GridNavigationKey -= row_GridNavigationKey;
			row.CaretRunOutAtTop -= OnCaretRunOutAtTop;
			row.CaretRunOutAtBottom -= OnCaretRunOutAtBottom;
			row.PosFormatChanged -= row_PosFormatChanged;
			row.SelectionChanged -= row_SelectionChanged;

			row.Dispose();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LanguagePair LanguagePair
		{
			set => LP = value;
		}

		/// <summary>
		/// p is in this grid's client coordinates. The result is None when no row lies under p,
		/// either because ItemBelowIX returns -1 or because GetRow returns null.
		/// </summary>
		public SourceOrTargetSide SideBelow(Point p)
		{
			var sideResult = SourceOrTargetSide.None;
			OccurrenceRow? row = null;
			var rowBelowIX = base.ItemBelowIX(p);

			if (rowBelowIX != -1)
			{
				row = base.GetRow(rowBelowIX);
			}

			if (row != null)
			{
				// Converts from grid client coordinates to screen coordinates, then to the row's
				// client coordinates, so the row can test its own layout.
				var pointInRow = row.PointToClient(this.PointToScreen(p));
				sideResult = row.SideBelow(pointInRow);
			}
			return sideResult;
		}

		public override bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
		{
			OccurrenceRow? row = sender as OccurrenceRow;
			var side = this.SideBelow(e.Location);
			// A message whose sender is not an OccurrenceRow ends with true before the base
			// handler is called.
			if (row == null) { return true; }

			if (base.OnMouseMsg(sender, ref e, m, sink)) { return true; }
			// When SBH.SkipDerived is set, the handling below is bypassed and the method returns
			// false.
			if (SBH.SkipDerived) { return false; }
			if (IsDisposed) { return true; }

			// In the sink pass, a mouse down switches to the clicked side and a right-button up
			// opens the context menu at the cursor. In the other pass, a left-button down
			// activates the sender's row.
			if (sink)
			{
				if (m == MouseSB.Msg.Down)
				{
					columnChanged(side);
				}
				else if (m == MouseSB.Msg.Up)
				{
					if ((e.Button == MouseButtons.Right) &&
						(this.ContextMenuStrip != null))
					{
						this.ContextMenuStrip.Show(PointToScreen(e.Location));
					}
				}
			}
			else
			{
				if ((m == MouseSB.Msg.Down) && (e.Button == MouseButtons.Left))
				{
					ActivateRow(row.RowNumber);
				}
			}

			return false;
		}
	}
}
