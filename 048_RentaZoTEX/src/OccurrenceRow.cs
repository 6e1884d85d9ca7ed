using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TEX.Data;
using RentaZo.Utils.Gui;

using MouseSB;

namespace RentaZo.TEX
{
	/// <summary>
	/// One row of the occurrence grid (in no part; written from OccurrenceGrid, its only caller, after TBResultsRow and
	/// TEXCandidateRow): the source and the target of one occurrence of a candidate, side by side and read-only; for a
	/// termbase hit the terms of its entry, otherwise the segment pair it was found in.
	/// </summary>
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public class OccurrenceRow : UserControl, IRow<OccurrenceRowData>, ISB
	{
		private const int SepWidth = 1;
		private const int MaxLines = 4, MinLines = 1;

		private readonly SBH _SBH;
		private readonly LanguagePair lp;
		private IEditBox ebSource;
		private IEditBox ebTarget;
		private OccurrenceRowData data;
		private bool active;
		private int rowNumber;
		private int colWidth;

		public event IRowFlushEditedDataHandler FlushEditedData;
		public event IRowItemSizeChangedHandler ItemSizeChanged;
		public event IRowKeyPressedHandler KeyPressed;
		public event DragDropHandler DragDropH;
		public event DragOverHandler DragOverH;
		public event HiddenCursorDelegate HiddenCursor;

		public event TabPressedHandler TabPressed;
		public delegate SourceOrTarget GetActiveColumnEventHandler();
		public event GetActiveColumnEventHandler GetActiveColumn;
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
		public event GridNavigationKeyHandler GridNavigationKey;
		public delegate void CaretRunOutAtTopHandler(Control sender, int x);
		public event CaretRunOutAtTopHandler CaretRunOutAtTop;
		public delegate void CaretRunOutAtBottomHandler(Control sender, int x);
		public event CaretRunOutAtBottomHandler CaretRunOutAtBottom;
		public delegate void PosFormatChangedHandler();
		public event PosFormatChangedHandler PosFormatChanged;
		public delegate void SelectionChangedHandler();
		public event SelectionChangedHandler SelectionChanged;

		public OccurrenceRow(LanguagePair lp)
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			_SBH = new SBH(this);
			this.lp = lp;
			BackColor = Color.Silver;
			Name = "OccurrenceRow";

			ebSource = createEditBox(lp.Source);
			ebTarget = createEditBox(lp.Target);

			SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.RegularTarget);
			TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Target, lp.Source, TheGridGraphicsProvider.Targets.RegularTarget);
		}

		private IEditBox createEditBox(RentaZo.Languages.Language lang)
		{
			IEditBox eb = EditBoxFactory.Create(lang, IMEStateHelper.GetCurrentIMEContext);
			eb.MaxHeight = 60;
			eb.XBorder = 1;
			eb.YBorder = 1;
			// Occurrences are shown, not edited.
			eb.ReadOnly = true;
			eb.DoubleClickEnabled = false;
			var c = (Control)eb;
			c.AutoSize = true;
			c.BackColor = SystemColors.Window;
			c.Margin = new Padding(0);
			Controls.Add(c);

			eb.ItemSizeChanged += OnItemSizeChanged;
			eb.CaretRunOutAtTop += (sender, x) => { if (CaretRunOutAtTop != null) CaretRunOutAtTop(this, x + sender.Left); };
			eb.CaretRunOutAtBottom += (sender, x) => { if (CaretRunOutAtBottom != null) CaretRunOutAtBottom(this, x + sender.Left); };
			eb.TabPressed += sender => { if (TabPressed != null) TabPressed(this); ActiveEB.SetFocus(); };
			eb.GridNavigationKey += (e, test) => GridNavigationKey != null && GridNavigationKey(e, test);
			// Format and selection changes are passed on only from the active row.
			eb.PosFormatChanged += () => { if (active && PosFormatChanged != null) PosFormatChanged(); };
			eb.SelectionChanged += () => { if (active && SelectionChanged != null) SelectionChanged(); };
			SBH.AddControlToSB(eb);
			return eb;
		}

		public SBH SBH
		{
			get { return _SBH; }
		}

		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			return true;
		}

		public bool OnMouseLeft(object sender)
		{
			return false;
		}

		public IGraphicsProvider SrcGraphicsProvider
		{
			set { ebSource.GraphicsProvider = value; }
		}

		public IGraphicsProvider TrgGraphicsProvider
		{
			set { ebTarget.GraphicsProvider = value; }
		}

		public IAppearanceOptions AppearanceOptions
		{
			set
			{
				ebSource.AppearanceOptions = value;
				ebTarget.AppearanceOptions = value;
			}
		}

		public IEditBox SourceCell
		{
			get { return ebSource; }
		}

		public IEditBox TargetCell
		{
			get { return ebTarget; }
		}

		/// <summary>
		/// The box of the grid's active column (the target when the grid does not tell).
		/// </summary>
		public IEditBox ActiveEB
		{
			get { return GetActiveColumn != null && GetActiveColumn() == SourceOrTarget.Source ? ebSource : ebTarget; }
		}

		public SourceOrTargetSide SideBelow(Point p)
		{
			if (((Control)ebSource).Bounds.Contains(p))
				return SourceOrTargetSide.Source;
			if (((Control)ebTarget).Bounds.Contains(p))
				return SourceOrTargetSide.Target;
			return SourceOrTargetSide.None;
		}

		public OccurrenceRowData Data
		{
			get { return data; }
			set
			{
				data = value;
				string src, trg;
				if (data.IsTBMatch)
				{
					var item = data.item;
					src = data.tbo!.Entry.Languages[item.SourceLanguage].Terms[item.SourceTermIndex].Text;
					trg = item.TargetTermIndex < 0 ? "" : data.tbo.Entry.Languages[item.TargetLanguage].Terms[item.TargetTermIndex].Text;
				}
				else
				{
					SegmentPairData pair = data.co!.SegmentPair;
					src = pair == null || pair.Source == null ? "" : pair.Source.FinalText.ToString();
					trg = pair == null || pair.Target == null ? "" : pair.Target.FinalText.ToString();
				}
				ebSource.SetContent(new EditContent(src, null, null, null), LanguageData.IsRTL(lp.Source), false, false, false);
				ebTarget.SetContent(new EditContent(trg, null, null, null), LanguageData.IsRTL(lp.Target), false, false, false);
				updateBgColor();
			}
		}

		public bool Dirty
		{
			get { return false; }
		}

		public void ClearDirty()
		{
		}

		public int RowNumber
		{
			get { return rowNumber; }
			set { rowNumber = value; }
		}

		public int RowCount
		{
			set { }
		}

		public int OriginalNumber
		{
			set { }
		}

		public bool FocusSafeVisible
		{
			set { Visible = value; }
		}

		public bool Active
		{
			get { return active; }
			set
			{
				if (active != value)
				{
					active = value;
					updateBgColor();
				}
			}
		}

		private void updateBgColor()
		{
			ebSource.BGColor = active ? EditBoxColors.ActiveBackground : EditBoxColors.Background;
			ebTarget.BGColor = active ? EditBoxColors.ActiveBackground : EditBoxColors.Background;
		}

		private int rowHeightFromLines(int lines)
		{
			return lines * TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.RegularTarget).BasicFontHeight
				+ 2 * ebSource.YBorder + SepWidth;
		}

		public int MinimumHeight
		{
			get { return rowHeightFromLines(MinLines); }
		}

		public int Measure(int width, int maxHeight)
		{
			maxHeight = Math.Min(rowHeightFromLines(MaxLines), maxHeight);
			// The two columns share the width, a separator between them.
			colWidth = Math.Max(0, (width - SepWidth) / 2);
			int h = Math.Max(ebSource.TextHeight(colWidth, maxHeight - SepWidth), ebTarget.TextHeight(colWidth, maxHeight - SepWidth));
			h = Math.Max(h, rowHeightFromLines(MinLines) - SepWidth);
			return h + SepWidth;
		}

		public void SetSize(int width, int maxHeight)
		{
			Width = width;
			int h = Measure(width, maxHeight);
			ebSource.SetSize(colWidth, h - SepWidth);
			ebTarget.SetSize(width - colWidth - SepWidth, h - SepWidth);
			((Control)ebSource).Location = new Point(0, 0);
			((Control)ebTarget).Location = new Point(colWidth + SepWidth, 0);
			Height = h;
		}

		public void OnItemSizeChanged()
		{
			if (ItemSizeChanged != null)
				ItemSizeChanged();
		}

		public bool OnMouseWheelEvent(MouseEventArgs e)
		{
			return false;
		}

		public void SimulateClick(int xp, int yp)
		{
		}

		public void FocusItem()
		{
			ActiveEB.SetFocus();
		}

		private void dummy()
		{
			FlushEditedData(null);
			KeyPressed(null, null);
			DragDropH(null, null, false);
			DragOverH(null, null, false);
			HiddenCursor(null);
		}
	}
}
