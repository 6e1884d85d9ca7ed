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
using Language = RentaZo.Languages.Language;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// One row of the monolingual reference document's grid (MonoLingGrid): the row number label and the edit box of the
	/// row's segment. Written for MonoLingDocumentControl (in no part of the first commit) after BiLingRow, without the
	/// target column and the status control. Edits go back into the row data when the grid reads it, and mark it dirty
	/// for the document's save.
	/// </summary>
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public class MonoLingRow : UserControl, IRow<MonoLingRowData>, ISB, ISelectableRow
	{
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
		public delegate void PosFormatChangedHandler();
		public delegate void SelectionChangedHandler();

		public event IRowItemSizeChangedHandler ItemSizeChanged;
		public event IRowKeyPressedHandler KeyPressed;
		public event IRowFlushEditedDataHandler FlushEditedData;
		public event DragDropHandler DragDropH;
		public event DragOverHandler DragOverH;
		public event HiddenCursorDelegate HiddenCursor;

		public event CaretRunOutAtTopHandler CaretRunOutAtTop;
		public event CaretRunOutAtBottomHandler CaretRunOutAtBottom;
		public event GridNavigationKeyHandler GridNavigationKey;
		public event PosFormatChangedHandler PosFormatChanged;
		public event SelectionChangedHandler SelectionChanged;

		private const int SepWidth = 1;

		private readonly SBH _SBH;
		private readonly Label lbl;
		private readonly IEditBox ebSource;
		private readonly bool sourceRTL;

		private MonoLingRowData data;
		private int rowNumber;
		private bool active;
		private bool selected;
		private bool blockItemSizeChanged;
		private bool lblClicked;

		public MonoLingRow(Language lang)
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			_SBH = new SBH(this);
			SuspendLayout();
			lbl = new Label { Name = "lbl", TextAlign = ContentAlignment.TopRight, Width = 30, Margin = new Padding(0) };
			Controls.Add(lbl);
			SBH.AddControlToSB(lbl);
			ebSource = EditBoxFactory.Create(lang, RentaZo.IMEStateHelper.GetCurrentIMEContext);
			ebSource.BGColor = EditBoxColors.FgColor;
			ebSource.Dirty = false;
			Control c = (Control)ebSource;
			c.Margin = new Padding(0);
			c.Name = "ebSource";
			c.TabIndex = 1;
			Controls.Add(c);
			SBH.AddControlToSB(ebSource);
			ebSource.ItemSizeChanged += () => { if (!blockItemSizeChanged) ItemSizeChanged?.Invoke(); };
			ebSource.KeyPressed += e => KeyPressed?.Invoke(this, e);
			ebSource.CaretRunOutAtTop += (sender, x) => CaretRunOutAtTop?.Invoke(this, x + sender.Left);
			ebSource.CaretRunOutAtBottom += (sender, x) => CaretRunOutAtBottom?.Invoke(this, x + sender.Left);
			ebSource.GridNavigationKey += (e, test) => GridNavigationKey != null && GridNavigationKey(e, test);
			ebSource.DragDropH += (sender, e, sink) => DragDropH?.Invoke(this, e, sink);
			ebSource.DragOverH += (sender, e, sink) => DragOverH?.Invoke(this, e, sink);
			ebSource.HiddenCursorPropHandler += val => HiddenCursor != null ? HiddenCursor(val) : null;
			// Caret, format and selection changes count only in the active row (they drive the toolbar).
			ebSource.PosFormatChanged += () => { if (active) PosFormatChanged?.Invoke(); };
			ebSource.SelectionChanged += () => { if (active) SelectionChanged?.Invoke(); };
			sourceRTL = lang != null && LanguageData.IsRTL(lang);
			Name = "MonoLingRow";
			ResumeLayout(false);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox SourceCell => ebSource;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider SrcGraphicsProvider { set { ebSource.GraphicsProvider = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAppearanceOptions AppearanceOptions { set { ebSource.AppearanceOptions = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ReadOnly
		{
			set { ebSource.ReadOnly = value; }
		}

		/// <summary>Whether the last press was on the row number label (the grid selects rows by it).</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LblClicked => lblClicked;

		#region IRow

		/// <summary>
		/// Setting shows the row; reading writes an edited box back into the row data first (and marks it dirty for the
		/// document's save), so the grid hands the binder what the view shows.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MonoLingRowData Data
		{
			get
			{
				if (data != null && ebSource.Dirty)
				{
					data.SourceSegment = SegmentConverter.Content2Segment(ebSource.Content);
					data.Dirty = true;
				}
				return data;
			}
			set
			{
				data = value;
				ebSource.SetContent(data?.SourceSegment != null ? SegmentConverter.Segment2Content(data.SourceSegment) : EditContent.EmptyContent, sourceRTL);
				ClearDirty();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Dirty => ebSource.Dirty;

		public void ClearDirty()
		{
			ebSource.Dirty = false;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SBH SBH => _SBH;

		public void FocusItem()
		{
			ebSource.SetFocus();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowNumber
		{
			get { return rowNumber; }
			set { rowNumber = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int OriginalNumber
		{
			set { lbl.Text = value.ToString(); }
		}

		/// <summary>The label is as wide as the largest number needs.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowCount
		{
			set { lbl.Width = TextRenderer.MeasureText(Math.Max(value, 1).ToString(), lbl.Font).Width + 6; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FocusSafeVisible
		{
			set
			{
				// The box is hidden before the row and shown after it, so focus never lands in a box of a hidden row.
				if (value)
					Visible = true;
				((Control)ebSource).Visible = value;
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
				lbl.BackColor = active ? SystemColors.ControlDark : SystemColors.Control;
				if (!active)
				{
					ebSource.ClearSelection();
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MinimumHeight => ebSource.LineHeight + 1;

		private int boxWidth(int width)
		{
			return Math.Max(width - lbl.Width - SepWidth, 20);
		}

		/// <summary>The height the row needs at this width, with one pixel for the separator.</summary>
		public int Measure(int width, int maxHeight)
		{
			// An empty box still takes one line.
			int height = ebSource.TextHeight(boxWidth(width), maxHeight - 1) + (ebSource.Empty ? ebSource.LineHeight : 0);
			height = Math.Max(height, MinimumHeight - 1);
			return Math.Min(height, Math.Max(maxHeight - 1, MinimumHeight - 1)) + 1;
		}

		public void SetSize(int width, int maxHeight)
		{
			blockItemSizeChanged = true;
			try
			{
				Width = width;
				int h = Measure(width, maxHeight);
				lbl.SetBounds(0, 0, lbl.Width, h - 1);
				ebSource.SetSize(boxWidth(width), h - 1);
				((Control)ebSource).Location = new Point(lbl.Right + SepWidth, 0);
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
			return false;
		}

		public void SimulateClick(int xp, int yp)
		{
			Control c = (Control)ebSource;
			if (c.Bounds.Contains(xp, yp))
			{
				ebSource.SimulateClick(xp - c.Left, yp - c.Top);
			}
		}

		#endregion

		#region ISelectableRow

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (selected == value) return;
				selected = value;
				ebSource.BGColor = selected ? EditBoxColors.PassiveSelection : EditBoxColors.FgColor;
				Invalidate();
			}
		}

		public void ClearTextSelection()
		{
			ebSource.ClearSelection();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionDragThreshold => ebSource.LineHeight;

		#endregion

		#region ISB

		/// <summary>Notes for the grid whether a press was on the row number label.</summary>
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			if (sink && m == Msg.Down)
			{
				lblClicked = sender == lbl;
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
