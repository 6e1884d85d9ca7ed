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
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// One editable translation memory entry: its source and target segment in two edit boxes side
	/// by side, with the entry number on the left. Written from its callers (120's
	/// SegmentInfoListingControlEx and ResolveErrorWarningControlEx, which show one entry of a TM
	/// check) and the direct-edit grid (TMEditGrid, TMDirectEditControlEx: grid row events, selection,
	/// flag, duplicate-mode merge status); no part holds it.
	/// </summary>
	public class TMEditRow : UserControl, IRow<EditedTMEntry>, ISelectableRow
	{
		public delegate void PosFormatChangedHandler();
		public delegate void SelectionChangedHandler();
		public delegate void UndoRedoChangedHandler(Control sender, IRowUndoRedoItem urItem);
		public delegate TMEngineType GetTMEngineTypeDelegate();
		public delegate void ActiveColumnChangedHandler(Control sender, SourceOrTarget activeColumn);
		public delegate SourceOrTarget GetActiveColumnHandler();
		public delegate void DirtyChangedHandler();
		public delegate void RowClickedHandler(Control sender, int rowIx);
		public delegate void FlagClickedHandler(int rowIx, bool newFlag);
		public delegate void StatusButtonClickedHandler(int rowIx, EditedTMEntry.MergeStatuses newStatus);

		public event IRowItemSizeChangedHandler ItemSizeChanged;
		public event IRowKeyPressedHandler KeyPressed;
		public event IRowFlushEditedDataHandler FlushEditedData;
		public event DragDropHandler DragDropH;
		public event DragOverHandler DragOverH;
		public event HiddenCursorDelegate HiddenCursor;
		public event ActiveColumnChangedHandler ActiveColumnChanged;
		public event GetActiveColumnHandler GetActiveColumn;
		public event InsertionShortcutPressedHandler InsertionShortcut;
		public event GridNavigationKeyHandler GridNavigationKey;
		public event CaretRunOutAtTopHandler CaretRunOutAtTop;
		public event CaretRunOutAtBottomHandler CaretRunOutAtBottom;
		/// <summary>In duplicate mode: the entry was edited, so its group's merge statuses are worked out again.</summary>
		public event EventHandler RowNeedsDuplicateStatusRefresh;
		/// <summary>The row became dirty (one more entry to commit).</summary>
		public event DirtyChangedHandler DirtyChanged;
		public event RowClickedHandler DeleteClicked;
		public event RowClickedHandler RemoveTagsClicked;
		public event FlagClickedHandler FlagClicked;
		public event StatusButtonClickedHandler StatusButtonClicked;

		public event PosFormatChangedHandler PosFormatChanged;
		public event SelectionChangedHandler SelectionChanged;
		public event UndoRedoChangedHandler UndoRedoChanged;
		/// <summary>Asked for the engine of the entry's memory (the host knows the memory).</summary>
		public event GetTMEngineTypeDelegate GetTMEngineType;

		private const int SepWidth = 2;
		private const int ButtonWidth = 18;
		/// <summary>The gap above the first row of a duplicate group, where the grid draws the group's line.</summary>
		private const int GroupBreakHeight = 6;

		private readonly Label lblRowNumber;
		private readonly IEditBox ebSource;
		private readonly IEditBox ebTarget;
		private readonly bool sourceRTL;
		private readonly bool targetRTL;

		private EditedTMEntry data;
		private SourceOrTarget activeColumn = SourceOrTarget.Target;
		private bool active;
		private int minimumHeight;
		private readonly SBH _SBH;
		private readonly Label lblFlag;
		private readonly Label lblStatus;
		private readonly Label lblDelete;
		private readonly Label lblRemoveTags;
		private readonly ContextMenuStrip statusMenu;
		private int rowNumber = -1;
		private bool selected;
		private bool duplicateMode;
		private bool lblClicked;
		private bool wasDirty;
		private bool blockItemSizeChanged;
		/// <summary>Only a row of the direct-edit grid shows the flag, remove-tags and delete buttons (a row shown alone does not).</summary>
		private bool inGrid;

		/// <summary>A row of the direct-edit grid: in duplicate mode it shows the entry's merge status button.</summary>
		public TMEditRow(LanguagePair lp, bool duplicateMode) : this(lp)
		{
			inGrid = true;
			lblFlag.Visible = lblRemoveTags.Visible = lblDelete.Visible = true;
			DuplicateMode = duplicateMode;
		}

		public TMEditRow(LanguagePair lp)
		{
			_SBH = new SBH(this);
			SuspendLayout();
			lblRowNumber = new Label { Name = "lblRowNumber", TextAlign = ContentAlignment.TopRight, Location = new Point(0, 0), Width = 30, Margin = new Padding(0) };
			Controls.Add(lblRowNumber);
			SBH.AddControlToSB(lblRowNumber);
			lblFlag = createButton("lblFlag", string.Empty, (s, e) => { if (data != null) FlagClicked?.Invoke(rowNumber, !data.IsFlagged); });
			lblDelete = createButton("lblDelete", "\u2715", (s, e) => DeleteClicked?.Invoke(this, rowNumber));
			lblRemoveTags = createButton("lblRemoveTags", "<>", (s, e) => RemoveTagsClicked?.Invoke(this, rowNumber));
			statusMenu = new ContextMenuStrip();
			foreach (EditedTMEntry.MergeStatuses status in new[] { EditedTMEntry.MergeStatuses.Master, EditedTMEntry.MergeStatuses.Merge, EditedTMEntry.MergeStatuses.Delete, EditedTMEntry.MergeStatuses.Skip })
			{
				EditedTMEntry.MergeStatuses st = status;
				statusMenu.Items.Add(st.ToString(), null, (s, e) => StatusButtonClicked?.Invoke(rowNumber, st));
			}
			lblStatus = createButton("lblStatus", string.Empty, (s, e) => { if (data != null) statusMenu.Show(lblStatusScreenPoint()); });
			lblStatus.Visible = false;
			ebSource = createEditBox(lp.Source, "ebSource", 1);
			ebTarget = createEditBox(lp.Target, "ebTarget", 2);
			sourceRTL = lp.Source != null && LanguageData.IsRTL(lp.Source);
			targetRTL = lp.Target != null && LanguageData.IsRTL(lp.Target);
			Name = "TMEditRow";
			ResumeLayout(false);
		}

		private Label createButton(string name, string text, EventHandler click)
		{
			Label lbl = new Label { Name = name, Text = text, TextAlign = ContentAlignment.TopCenter, Width = ButtonWidth, Margin = new Padding(0), Cursor = Cursors.Hand, Visible = false };
			lbl.Click += click;
			Controls.Add(lbl);
			return lbl;
		}

		private Point lblStatusScreenPoint()
		{
			return lblStatus.PointToScreen(new Point(0, lblStatus.Height));
		}

		private IEditBox createEditBox(Language lang, string name, int tabIX)
		{
			IEditBox eb = EditBoxFactory.Create(lang, RentaZo.IMEStateHelper.GetCurrentIMEContext);
			eb.BGColor = EditBoxColors.FgColor;
			eb.Dirty = false;
			eb.MaxHeight = 10;
			eb.VPos = 0;
			Control c = (Control)eb;
			c.Margin = new Padding(0);
			c.Name = name;
			c.TabIndex = tabIX;
			Controls.Add(c);
			SBH.AddControlToSB(eb);
			SourceOrTarget side = tabIX == 1 ? SourceOrTarget.Source : SourceOrTarget.Target;
			eb.KeyPressed += e => KeyPressed?.Invoke(this, e);
			eb.CaretRunOutAtTop += (sender, x) => CaretRunOutAtTop?.Invoke(this, x + sender.Left);
			eb.CaretRunOutAtBottom += (sender, x) => CaretRunOutAtBottom?.Invoke(this, x + sender.Left);
			eb.InsertionShortcut += n => InsertionShortcut?.Invoke(n);
			eb.GridNavigationKey += (e, test) => GridNavigationKey != null && GridNavigationKey(e, test);
			eb.DragDropH += (sender, e, sink) => DragDropH?.Invoke(this, e, sink);
			eb.DragOverH += (sender, e, sink) => DragOverH?.Invoke(this, e, sink);
			eb.HiddenCursorPropHandler += val => HiddenCursor != null ? HiddenCursor(val) : null;
			eb.GotFocus += () => setActiveColumn(side);
			eb.FirstEdit += onFirstEdit;
			eb.PosFormatChanged += () => { if (active) PosFormatChanged?.Invoke(); };
			eb.SelectionChanged += () => { if (active) SelectionChanged?.Invoke(); };
			// Each edit becomes an undo step that remembers its box, so the host can undo it there.
			eb.UndoRedoChanged += ur => UndoRedoChanged?.Invoke(this, ur == null ? null : new TMDirectEditRowUndoRedoItem((IUndoRedo)ur.Clone(), side));
			eb.ItemSizeChanged += eb_ItemSizeChanged;
			return eb;
		}

		private void eb_ItemSizeChanged()
		{
			if (blockItemSizeChanged) return;
			// In a grid the grid lays the row out again; alone the row does it itself.
			if (ItemSizeChanged != null) ItemSizeChanged();
			else if (Parent != null) SetSize(Width, Parent.ClientSize.Height);
		}

		private void setActiveColumn(SourceOrTarget side)
		{
			if (ActiveColumn != side) ActiveColumn = side;
		}

		/// <summary>The first edit of a clean row makes one more entry to commit; in duplicate mode its group is marked again.</summary>
		private void onFirstEdit()
		{
			if (wasDirty) return;
			wasDirty = true;
			DirtyChanged?.Invoke();
			if (duplicateMode) RowNeedsDuplicateStatusRefresh?.Invoke(this, EventArgs.Empty);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox SourceCell => ebSource;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox TargetCell => ebTarget;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SourceOrTarget ActiveColumn
		{
			get { return GetActiveColumn != null ? GetActiveColumn() : activeColumn; }
			set { activeColumn = value; ActiveColumnChanged?.Invoke(this, value); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox ActiveEB => ActiveColumn == SourceOrTarget.Source ? ebSource : ebTarget;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAppearanceOptions AppearanceOptions
		{
			set
			{
				ebSource.AppearanceOptions = value;
				ebTarget.AppearanceOptions = value;
				Invalidate();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider SrcGraphicsProvider { set { ebSource.GraphicsProvider = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider TrgGraphicsProvider { set { ebTarget.GraphicsProvider = value; } }

		/// <summary>
		/// The entry shown. Reading it after an edit writes the boxes' segments back into the entry
		/// first, so a dirty row hands out what the user typed.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EditedTMEntry Data
		{
			get
			{
				if (data != null && Dirty)
				{
					if (ebSource.Dirty) data.Entry.SourceSegment = SegmentConverter.Content2Segment(ebSource.TrackedContent);
					if (ebTarget.Dirty) data.Entry.TargetSegment = SegmentConverter.Content2Segment(ebTarget.TrackedContent);
				}
				return data;
			}
			set
			{
				data = value;
				if (data == null)
				{
					ebSource.SetContent(EditContent.EmptyContent, sourceRTL);
					ebTarget.SetContent(EditContent.EmptyContent, targetRTL);
				}
				else
				{
					ebSource.SetContent(SegmentConverter.Segment2Content(data.Entry.SourceSegment), sourceRTL);
					ebTarget.SetContent(SegmentConverter.Segment2Content(data.Entry.TargetSegment), targetRTL);
				}
				ClearDirty();
				UpdateMergeStatusAppearance();
			}
		}

		public bool Dirty => ebSource.Dirty || ebTarget.Dirty;

		public void ClearDirty()
		{
			ebSource.Dirty = false;
			ebTarget.Dirty = false;
			wasDirty = false;
		}

		/// <summary>The number shown in the label: the entry's number, counted from one.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int OriginalNumber
		{
			set { lblRowNumber.Text = value < 0 ? string.Empty : (value + 1).ToString(); }
		}

		/// <summary>The label is as wide as the largest number needs.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowCount
		{
			set { lblRowNumber.Width = TextRenderer.MeasureText(Math.Max(value, 1).ToString(), lblRowNumber.Font).Width + 6; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active
		{
			get { return active; }
			set
			{
				if (active == value) return;
				active = value;
				// A row that stops being active drops its text selections.
				if (!active)
				{
					ebSource.ClearSelection();
					ebTarget.ClearSelection();
				}
				Invalidate();
			}
		}

		public void FocusItem()
		{
			ActiveEB.SetFocus();
		}

		public void SetMinimumHeight(int height)
		{
			minimumHeight = height;
		}

		/// <summary>The buttons right of the boxes: flag, remove tags, delete, and in duplicate mode the merge status.</summary>
		private int buttonsWidth => inGrid ? (duplicateMode ? 4 : 3) * ButtonWidth : 0;

		private int boxesWidth(int width) => Math.Max(width - lblRowNumber.Width - 3 * SepWidth - buttonsWidth, 20);

		/// <summary>The height the row needs at this width (with the group break above it), never lower than its minimum height.</summary>
		public int Measure(int width, int maxHeight)
		{
			int w = boxesWidth(width);
			int half = (w - SepWidth) / 2;
			int h = Math.Max(boxHeight(ebSource, half, maxHeight), boxHeight(ebTarget, w - SepWidth - half, maxHeight));
			return Math.Max(h, Math.Max(minimumHeight, MinimumHeight)) + SectionBreakHeight;
		}

		/// <summary>Lays the boxes out side by side, below the group break; the row is never lower than its minimum height.</summary>
		public void SetSize(int width, int maxHeight)
		{
			blockItemSizeChanged = true;
			try
			{
				Width = width;
				int top = SectionBreakHeight;
				int w = boxesWidth(width);
				int half = (w - SepWidth) / 2;
				int h = Measure(width, maxHeight) - top;
				Control src = (Control)ebSource, trg = (Control)ebTarget;
				lblRowNumber.Location = new Point(0, top);
				lblRowNumber.Height = h;
				ebSource.SetSize(half, h);
				ebTarget.SetSize(w - SepWidth - half, h);
				src.Location = new Point(lblRowNumber.Right + SepWidth, top);
				trg.Location = new Point(src.Right + SepWidth, top);
				int x = trg.Right + SepWidth;
				foreach (Label lbl in new[] { lblFlag, lblRemoveTags, lblDelete, lblStatus })
				{
					if (!inGrid || (lbl == lblStatus && !duplicateMode)) continue;
					lbl.SetBounds(x, top, ButtonWidth, h);
					x += ButtonWidth;
				}
				Height = h + top;
			}
			finally
			{
				blockItemSizeChanged = false;
			}
		}

		private static int boxHeight(IEditBox eb, int width, int maxHeight)
		{
			// An empty box still takes one line.
			return eb.TextHeight(width, maxHeight) + (eb.Empty ? eb.LineHeight : 0);
		}

		#region Grid row

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SBH SBH => _SBH;

		/// <summary>The row's index in the grid's data binder.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowNumber
		{
			get { return rowNumber; }
			set { rowNumber = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FocusSafeVisible
		{
			set
			{
				// The boxes are hidden before the row and shown after it, so focus never lands in a box of a hidden row.
				if (value)
					Visible = true;
				((Control)ebSource).Visible = value;
				((Control)ebTarget).Visible = value;
				if (!value)
					Visible = false;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MinimumHeight => ebSource.LineHeight + 1;

		/// <summary>The gap above the row: in duplicate mode the first entry of each group is set apart from the group above.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SectionBreakHeight => duplicateMode && data != null && data.DupClusterHead && rowNumber > 0 ? GroupBreakHeight : 0;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SourceWidth => ((Control)ebSource).Width;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int TargetWidth => ((Control)ebTarget).Width;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SourceLeft => ((Control)ebSource).Left;

		/// <summary>Which box lies under p (row coordinates); None elsewhere.</summary>
		public SourceOrTargetSide SideBelow(Point p)
		{
			if (((Control)ebSource).Bounds.Contains(p)) return SourceOrTargetSide.Source;
			if (((Control)ebTarget).Bounds.Contains(p)) return SourceOrTargetSide.Target;
			return SourceOrTargetSide.None;
		}

		/// <summary>Whether the last press was on the row number label (the grid selects rows by it).</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LblClicked => lblClicked;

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

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (selected == value) return;
				selected = value;
				UpdateMergeStatusAppearance();
			}
		}

		public void ClearTextSelection()
		{
			ebSource.ClearSelection();
			ebTarget.ClearSelection();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionDragThreshold => ebSource.LineHeight;

		/// <summary>Notes for the grid whether a press was on the row number label.</summary>
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			if (sink && m == Msg.Down)
			{
				lblClicked = sender == lblRowNumber;
			}
			return false;
		}

		public bool OnMouseLeft(object sender)
		{
			return false;
		}

		/// <summary>
		/// Called by the grid for rows it deactivates. The row shows no metadata of its own (the window's details panel shows the
		/// active entry's), so its layout stays as it is.
		/// </summary>
		public void ChangeMetaControlLayout(bool expanded)
		{
		}

		#endregion

		#region Duplicate mode

		/// <summary>In duplicate mode the row shows the merge status button and the group break.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DuplicateMode
		{
			get { return duplicateMode; }
			set
			{
				duplicateMode = value;
				lblStatus.Visible = value && inGrid;
				UpdateMergeStatusAppearance();
				ItemSizeChanged?.Invoke();
			}
		}

		public void ChangeMergeStatus(EditedTMEntry.MergeStatuses newStatus)
		{
			if (data == null) return;
			data.MergeStatus = newStatus;
			UpdateMergeStatusAppearance();
		}

		public void ChangeClusterHead(bool dupClusterHead)
		{
			if (data == null) return;
			bool changed = data.DupClusterHead != dupClusterHead;
			data.DupClusterHead = dupClusterHead;
			if (changed) ItemSizeChanged?.Invoke();
		}

		/// <summary>
		/// Colours the boxes after the selection and, in duplicate mode, after the entry's merge status (an entry to delete
		/// is marked invalid); the flag and status buttons show the entry's state.
		/// </summary>
		public void UpdateMergeStatusAppearance()
		{
			bool toDelete = duplicateMode && data != null && data.MergeStatus == EditedTMEntry.MergeStatuses.Delete;
			EditBoxColors bg = toDelete ? (selected ? EditBoxColors.InvalidSelected : EditBoxColors.Invalid) : (selected ? EditBoxColors.PassiveSelection : EditBoxColors.FgColor);
			ebSource.BGColor = bg;
			ebTarget.BGColor = bg;
			lblFlag.Text = data != null && data.IsFlagged ? "\u2691" : string.Empty;
			lblStatus.Text = duplicateMode && data != null ? data.MergeStatus.ToString().Substring(0, 1) : string.Empty;
			Invalidate();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				statusMenu.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
