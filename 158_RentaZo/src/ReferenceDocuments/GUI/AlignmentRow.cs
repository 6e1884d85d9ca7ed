using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MouseSB;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Utils.Gui;
using RowEditUndoRedoItem = RentaZo.Translation.RowEditUndoRedoItem;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// One row of the alignment grid (AlignmentGridEx): the source unit's number label and edit box, the
	/// area the grid draws the links across, then the target unit's label and box. Written from its
	/// callers (AlignmentGridEx, AlignmentControlBase, 113's MRControl): the boxes' events are passed on
	/// as the row's own, and edits go back into the document's units when the grid flushes the row.
	/// </summary>
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public class AlignmentRow : UserControl, IRow<AlignmentGUIRowData>, ISB
	{
		public delegate SourceOrTarget GetActiveColumnEventHandler();
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
		public delegate void PosFormatChangedHandler();
		public delegate void SelectionChangedHandler();
		public delegate void UndoRedoChangedHandler(Control sender, IUndoRedoItem urItem);

		public event IRowItemSizeChangedHandler ItemSizeChanged;
		public event IRowKeyPressedHandler KeyPressed;
		public event IRowFlushEditedDataHandler FlushEditedData;
		public event DragDropHandler DragDropH;
		public event DragOverHandler DragOverH;
		public event HiddenCursorDelegate HiddenCursor;

		public event TabPressedHandler TabPressed;
		public event GetActiveColumnEventHandler GetActiveColumn;
		public event CaretRunOutAtTopHandler CaretRunOutAtTop;
		public event CaretRunOutAtBottomHandler CaretRunOutAtBottom;
		public event GridNavigationKeyHandler GridNavigationKey;
		public event PosFormatChangedHandler PosFormatChanged;
		public event SelectionChangedHandler SelectionChanged;
		public event UndoRedoChangedHandler UndoRedoChanged;

		/// <summary>The width of the area between the columns where the links are drawn.</summary>
		private const int LinkAreaWidth = 80;
		private const int SepWidth = 1;
		private const int SectionBreak = 6;

		private readonly SBH _SBH;
		private readonly Label lblS;
		private readonly Label lblT;
		private readonly IEditBox ebSource;
		private readonly IEditBox ebTarget;
		private readonly bool sourceRTL;
		private readonly bool targetRTL;

		private AlignmentGUIRowData data;
		private int rowNumber;
		private bool active;
		private bool selected;
		private bool blockItemSizeChanged;
		private bool lblClickedS;
		private bool lblClickedT;

		public AlignmentRow(LanguagePair lp)
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			_SBH = new SBH(this);
			SuspendLayout();
			lblS = new Label { Name = "lblS", TextAlign = ContentAlignment.TopRight, Width = 30, Margin = new Padding(0) };
			lblT = new Label { Name = "lblT", TextAlign = ContentAlignment.TopRight, Width = 30, Margin = new Padding(0) };
			Controls.Add(lblS);
			Controls.Add(lblT);
			SBH.AddControlToSB(lblS);
			SBH.AddControlToSB(lblT);
			ebSource = createEditBox(lp.Source, "ebSource", 1);
			ebTarget = createEditBox(lp.Target, "ebTarget", 2);
			sourceRTL = lp.Source != null && LanguageData.IsRTL(lp.Source);
			targetRTL = lp.Target != null && LanguageData.IsRTL(lp.Target);
			Name = "AlignmentRow";
			ResumeLayout(false);
		}

		private IEditBox createEditBox(Language lang, string name, int tabIX)
		{
			IEditBox eb = EditBoxFactory.Create(lang, RentaZo.IMEStateHelper.GetCurrentIMEContext);
			eb.BGColor = EditBoxColors.FgColor;
			eb.Dirty = false;
			Control c = (Control)eb;
			c.Margin = new Padding(0);
			c.Name = name;
			c.TabIndex = tabIX;
			Controls.Add(c);
			SBH.AddControlToSB(eb);
			eb.ItemSizeChanged += () => { if (!blockItemSizeChanged) ItemSizeChanged?.Invoke(); };
			eb.KeyPressed += e => KeyPressed?.Invoke(this, e);
			eb.CaretRunOutAtTop += (sender, x) => CaretRunOutAtTop?.Invoke(this, x + sender.Left);
			eb.CaretRunOutAtBottom += (sender, x) => CaretRunOutAtBottom?.Invoke(this, x + sender.Left);
			eb.TabPressed += sender => TabPressed?.Invoke(this);
			eb.GridNavigationKey += (e, test) => GridNavigationKey != null && GridNavigationKey(e, test);
			eb.DragDropH += (sender, e, sink) => DragDropH?.Invoke(this, e, sink);
			eb.DragOverH += (sender, e, sink) => DragOverH?.Invoke(this, e, sink);
			eb.HiddenCursorPropHandler += val => HiddenCursor != null ? HiddenCursor(val) : null;
			// Caret, format and selection changes count only in the active row (they drive the toolbar).
			eb.PosFormatChanged += () => { if (active) PosFormatChanged?.Invoke(); };
			eb.SelectionChanged += () => { if (active) SelectionChanged?.Invoke(); };
			eb.UndoRedoChanged += urItem => UndoRedoChanged?.Invoke(this, new RowEditUndoRedoItem(urItem));
			return eb;
		}

		#region Cells

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox SourceCell => ebSource;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox TargetCell => ebTarget;

		/// <summary>The box of the column the grid reports active.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox ActiveEB => GetActiveColumn != null && GetActiveColumn() == SourceOrTarget.Target ? ebTarget : ebSource;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider SrcGraphicsProvider { set { ebSource.GraphicsProvider = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider TrgGraphicsProvider { set { ebTarget.GraphicsProvider = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAppearanceOptions AppearanceOptions
		{
			set
			{
				ebSource.AppearanceOptions = value;
				ebTarget.AppearanceOptions = value;
			}
		}

		private bool readOnly;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ReadOnly
		{
			set
			{
				readOnly = value;
				showReadOnly();
			}
		}

		/// <summary>A side without a unit in this row cannot be edited either.</summary>
		private void showReadOnly()
		{
			ebSource.ReadOnly = readOnly || data == null || data.SIx == -1;
			ebTarget.ReadOnly = readOnly || data == null || data.TIx == -1;
		}

		/// <summary>Which box lies under p (row coordinates); NoSide elsewhere.</summary>
		public SourceOrTargetSide SideBelow(Point p)
		{
			if (((Control)ebSource).Bounds.Contains(p)) return SourceOrTargetSide.Source;
			if (((Control)ebTarget).Bounds.Contains(p)) return SourceOrTargetSide.Target;
			return SourceOrTargetSide.None;
		}

		/// <summary>Where the links start on the source side: the middle of the source box's right edge.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point LinkPointS
		{
			get { Control c = (Control)ebSource; return new Point(c.Right, c.Top + c.Height / 2); }
		}

		/// <summary>Where the links end on the target side: the middle of the target label's left edge.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point LinkPointT
		{
			get { return new Point(lblT.Left, lblT.Top + lblT.Height / 2); }
		}

		/// <summary>The band above a section head row where the grid draws the section mark; 0 in other rows.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SectionBreakHeight => data != null && data.SectionHead ? SectionBreak : 0;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LblClickedS => lblClickedS;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LblClickedT => lblClickedT;

		/// <summary>Whether a unit of this row is in the grid's selection of its column.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected => selected;

		/// <summary>
		/// Colours the two sides from the grid's selection: a side is selected when the row lies
		/// between its column's base and insertion end, and marked active on its column's active row.
		/// </summary>
		public void SetSelState(SelState ss)
		{
			bool inS = rowNumber >= Math.Min(ss.sb, ss.si) && rowNumber <= Math.Max(ss.sb, ss.si);
			bool inT = rowNumber >= Math.Min(ss.tb, ss.ti) && rowNumber <= Math.Max(ss.tb, ss.ti);
			selected = inS || inT;
			ebSource.BGColor = inS ? EditBoxColors.PassiveSelection : EditBoxColors.FgColor;
			ebTarget.BGColor = inT ? EditBoxColors.PassiveSelection : EditBoxColors.FgColor;
			lblS.BackColor = rowNumber == ss.sa ? SystemColors.ControlDark : SystemColors.Control;
			lblT.BackColor = rowNumber == ss.ta ? SystemColors.ControlDark : SystemColors.Control;
			Invalidate();
		}

		/// <summary>Writes the boxes' edits (an undo, say) into the document now, through the grid's flush.</summary>
		public void FlushRowToStorage()
		{
			FlushEditedData?.Invoke(this);
		}

		#endregion

		#region IRow

		/// <summary>
		/// Setting shows the row's units; reading writes an edited box back into its document unit
		/// first, so the grid hands the binder what the view shows.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AlignmentGUIRowData Data
		{
			get
			{
				if (data != null)
				{
					if (ebSource.Dirty && data.SIx != -1)
						data.SourceSegment = SegmentConverter.Content2Segment(ebSource.Content);
					if (ebTarget.Dirty && data.TIx != -1)
						data.TargetSegment = SegmentConverter.Content2Segment(ebTarget.Content);
				}
				return data;
			}
			set
			{
				data = value;
				ebSource.SetContent(data?.SourceSegment != null ? SegmentConverter.Segment2Content(data.SourceSegment) : EditContent.EmptyContent, sourceRTL);
				ebTarget.SetContent(data?.TargetSegment != null ? SegmentConverter.Segment2Content(data.TargetSegment) : EditContent.EmptyContent, targetRTL);
				lblS.Text = data == null || data.SIx == -1 ? string.Empty : (data.SIx + 1).ToString();
				lblT.Text = data == null || data.TIx == -1 ? string.Empty : (data.TIx + 1).ToString();
				showReadOnly();
				ClearDirty();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Dirty => ebSource.Dirty || ebTarget.Dirty;

		public void ClearDirty()
		{
			ebSource.Dirty = false;
			ebTarget.Dirty = false;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SBH SBH => _SBH;

		public void FocusItem()
		{
			ActiveEB.SetFocus();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowNumber
		{
			get { return rowNumber; }
			set { rowNumber = value; }
		}

		/// <summary>The labels show the units' own numbers (see Data), not the grid row's.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int OriginalNumber { set { } }

		/// <summary>The labels are as wide as the largest number needs.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowCount
		{
			set { lblS.Width = lblT.Width = TextRenderer.MeasureText(Math.Max(value, 1).ToString(), lblS.Font).Width + 6; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FocusSafeVisible
		{
			set
			{
				// The boxes are hidden before the row and shown after it, so focus never lands in a
				// box of a hidden row.
				if (value)
					Visible = true;
				((Control)ebSource).Visible = value;
				((Control)ebTarget).Visible = value;
				if (!value)
					Visible = false;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active
		{
			get { return active; }
			set
			{
				active = value;
				if (!active)
				{
					ebSource.ClearSelection();
					ebTarget.ClearSelection();
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MinimumHeight => ebSource.LineHeight + SectionBreakHeight + 1;

		/// <summary>The width of each box: what the labels and the link area leave, halved.</summary>
		private int boxWidth(int width)
		{
			return Math.Max((width - 2 * lblS.Width - LinkAreaWidth - 3 * SepWidth) / 2, 20);
		}

		private static int boxHeight(IEditBox eb, int width, int maxHeight)
		{
			// An empty box still takes one line.
			return eb.TextHeight(width, maxHeight) + (eb.Empty ? eb.LineHeight : 0);
		}

		/// <summary>The height the row needs at this width, with the section band and one pixel for the separator.</summary>
		public int Measure(int width, int maxHeight)
		{
			int w = boxWidth(width), band = SectionBreakHeight;
			int height = Math.Max(boxHeight(ebSource, w, maxHeight - band - 1), boxHeight(ebTarget, w, maxHeight - band - 1)) + band;
			height = Math.Max(height, MinimumHeight - 1);
			return Math.Min(height, Math.Max(maxHeight - 1, MinimumHeight - 1)) + 1;
		}

		public void SetSize(int width, int maxHeight)
		{
			blockItemSizeChanged = true;
			try
			{
				Width = width;
				int h = Measure(width, maxHeight), w = boxWidth(width), band = SectionBreakHeight;
				lblS.SetBounds(0, band, lblS.Width, h - band - 1);
				ebSource.SetSize(w, h - band - 1);
				((Control)ebSource).Location = new Point(lblS.Right + SepWidth, band);
				lblT.SetBounds(((Control)ebSource).Right + LinkAreaWidth, band, lblT.Width, h - band - 1);
				ebTarget.SetSize(w, h - band - 1);
				((Control)ebTarget).Location = new Point(lblT.Right + SepWidth, band);
				Height = h;
			}
			finally
			{
				blockItemSizeChanged = false;
			}
		}

		public bool OnMouseWheelEvent(MouseEventArgs e)
		{
			Point p = PointToClient(e.Location);
			if (((Control)ebSource).Bounds.Contains(p)) return ebSource.HandleWheel(e);
			if (((Control)ebTarget).Bounds.Contains(p)) return ebTarget.HandleWheel(e);
			return false;
		}

		public void SimulateClick(int xp, int yp)
		{
			foreach (IEditBox eb in new[] { ebSource, ebTarget })
			{
				Control c = (Control)eb;
				if (c.Bounds.Contains(xp, yp))
				{
					eb.SimulateClick(xp - c.Left, yp - c.Top);
					return;
				}
			}
		}

		#endregion

		#region ISB

		/// <summary>Notes for the grid whether a press was on a side's number label (the grid selects units by their label).</summary>
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			if (sink && m == Msg.Down)
			{
				lblClickedS = sender == lblS;
				lblClickedT = sender == lblT;
			}
			return false;
		}

		public bool OnMouseLeft(object sender)
		{
			return false;
		}

		#endregion
	}
}
