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

namespace RentaZo.Translation
{
	/// <summary>
	/// One row of the translation grid (TranslationGridEx) and of the segment list's editor: the
	/// row number label, the source and target edit boxes and the status control. Written from its
	/// callers (TranslationGridEx, TranslationControl, 120's SegmentInfoListingControlEx): the edit
	/// boxes' events are passed on as the row's own, and the row keeps the editable copy of its
	/// data (TranslationGridData.EditableData) in step with what the view shows.
	/// </summary>
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public partial class TranslationRowControl : UserControl, IRow<TranslationGridData>, ISB, ISelectableRow
	{
		#region Delegates the grid and the hosts attach to

		public delegate SourceOrTarget GetActiveColumnEventHandler();
		public delegate void InsertionShortcutPressedHandler(int shortcutNum);
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
		public delegate void CaretRunOutAtTopHandler(Control sender, int x);
		public delegate void CaretRunOutAtBottomHandler(Control sender, int x);
		public delegate void PosFormatChangedHandler();
		public delegate void SelectionChangedHandler();
		public delegate void UndoRedoChangedHandler(Control sender, IRowUndoRedoItem urItem);
		public delegate void StateChangedToEditedHandler(Control sender);
		public delegate void TargetSpellingCompleteHandler(Control sender);
		public delegate void SignalHighlightDoubleClickHandler(Control sender, int HL, int combinedTextPos);
		public delegate void SignalCommentsChangedHandler();
		public delegate void KeySoundHandler();
		public delegate void ConflictResolutionPopupDelegate(Control sender, Point cursorLocation);

		#endregion

		#region Events

		public event IRowItemSizeChangedHandler ItemSizeChanged;
		public event IRowKeyPressedHandler KeyPressed;
		public event IRowFlushEditedDataHandler FlushEditedData;
		public event DragDropHandler DragDropH;
		public event DragOverHandler DragOverH;
		public event HiddenCursorDelegate HiddenCursor;

		public event TabPressedHandler TabPressed;
		public event Bridarix.Utils.Delegates.SimpleDelegate NotifyToggleLocked;
		public event GetActiveColumnEventHandler GetActiveColumn;
		public event InsertionShortcutPressedHandler InsertionShortcut;
		public event GridNavigationKeyHandler GridNavigationKey;
		public event CaretRunOutAtTopHandler CaretRunOutAtTop;
		public event CaretRunOutAtBottomHandler CaretRunOutAtBottom;
		public event PosFormatChangedHandler PosFormatChanged;
		public event SelectionChangedHandler SelectionChanged;
		public event UndoRedoChangedHandler UndoRedoChanged;
		public event StateChangedToEditedHandler StateChangedToEdited;
		public event Action EditSourceModeExited;
		public event TargetSpellingCompleteHandler TargetSpellingComplete;
		public event SignalHighlightDoubleClickHandler SignalHighlightDoubleClick;
		public event SignalCommentsChangedHandler SignalCommentsChanged;
		public event KeySoundHandler KeySound;
		public event HLMarkupDelegate HLMarkup;
		public event TagInsModeDelegate TagInsMode;
		public event TagInsertedOrRemovedDelegate TagInsertedOrRemoved;
		public event HLTooltipsForMarkedTextDelegate HLTooltipsForMarkedText;
		public event HLCursorIXDelegate HLCursorIX;
		public event ConflictResolutionPopupDelegate OnConflictResolutionPopup;

		#endregion

		private const int SepWidth = 1;
		private const int StatusWidth = 64;

		private readonly SBH _SBH;
		private readonly Label lblRowNumber;
		private readonly RowStatusControl statusCtrl;
		private readonly ToolTip toolTip;
		private IEditBox ebSource;
		private IEditBox ebTarget;
		private readonly bool sourceRTL;
		private readonly bool targetRTL;

		private TranslationGridData data;
		private int rowNumber;
		private bool active;
		private bool selected;
		private bool horizontal;
		private bool blockItemSizeChanged;
		private bool lblClicked;
		private bool disposed;

		public TranslationRowControl(LanguagePair lp)
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			_SBH = new SBH(this);
			SuspendLayout();

			lblRowNumber = new Label { Name = "lblRowNumber", TextAlign = ContentAlignment.TopRight, Location = new Point(0, 0), Width = 30, Margin = new Padding(0) };
			statusCtrl = new RowStatusControl { Name = "statusCtrl", Width = StatusWidth };
			toolTip = new ToolTip();
			Controls.Add(lblRowNumber);
			Controls.Add(statusCtrl);

			ebSource = createEditBox(lp.Source, "ebSource", 1);
			ebTarget = createEditBox(lp.Target, "ebTarget", 2);
			ebSource.ReadOnly = true;
			wireUp(ebSource);
			wireUp(ebTarget);
			ebTarget.FirstEdit += ebTarget_FirstEdit;
			ebTarget.SpellingComplete += ebTarget_SpellingComplete;

			SBH.AddControlToSB(lblRowNumber);
			SBH.AddControlToSB(statusCtrl);
			statusCtrl.Status_LockChanged += statusCtrl_LockChanged;

			sourceRTL = lp.Source != null && LanguageData.IsRTL(lp.Source);
			targetRTL = lp.Target != null && LanguageData.IsRTL(lp.Target);
			Name = "TranslationRowControl";
			ResumeLayout(false);
		}

		private IEditBox createEditBox(Language lang, string name, int tabIX)
		{
			IEditBox eb = EditBoxFactory.Create(lang, RentaZo.IMEStateHelper.GetCurrentIMEContext);
			eb.BGColor = EditBoxColors.FgColor;
			eb.Dirty = false;
			eb.MaxHeight = 10;
			eb.Test = false;
			eb.VPos = 0;
			// eb.TextProvider = EditBoxTextProvider.Instance; (147 EditBoxTextProvider is out: waits for 130 Texts.TrackChanges_Compare_AllVersions; the box names its undo steps by Texts value meanwhile)
			Control c = (Control)eb;
			c.AllowDrop = true;
			c.Margin = new Padding(0);
			c.Name = name;
			c.TabIndex = tabIX;
			Controls.Add(c);
			return eb;
		}

		private void wireUp(IEditBox eb)
		{
			SBH.AddControlToSB(eb);
			eb.ItemSizeChanged += eb_ItemSizeChanged;
			eb.KeyPressed += eb_KeyPressed;
			eb.KeySound += eb_KeySound;
			eb.CaretRunOutAtTop += eb_CaretRunOutAtTop;
			eb.CaretRunOutAtBottom += eb_CaretRunOutAtBottom;
			eb.TabPressed += eb_TabPressed;
			eb.InsertionShortcut += eb_InsertionShortcut;
			eb.GridNavigationKey += eb_GridNavigationKey;
			eb.DragDropH += eb_DragDrop;
			eb.DragOverH += eb_DragOver;
			eb.PosFormatChanged += eb_PosFormatChanged;
			eb.SelectionChanged += eb_SelectionChanged;
			eb.UndoRedoChanged += eb_UndoRedoChanged;
			eb.TrackedSignalHighlightDoubleClick += eb_TrackedSignalHighlightDoubleClick;
			eb.TagInsertedOrRemoved += eb_TagInsertedOrRemoved;
			eb.HiddenCursorPropHandler += eb_HiddenCursor;
			eb.HLCursorIXGetter += eb_HLCursorIX;
			eb.HLMarkupGetter += eb_HLMarkup;
			eb.TagInsModeGetter += eb_TagInsMode;
			eb.HLTooltipsForMarkedTextGetter += eb_HLTooltipsForMarkedText;
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				disposed = true;
				if (disposing)
				{
					statusCtrl.Status_LockChanged -= statusCtrl_LockChanged;
					toolTip.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Cells

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox SourceCell => ebSource;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox TargetCell => ebTarget;

		/// <summary>The box of the column the host reports active (target when no host answers).</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox ActiveEB
		{
			get
			{
				SourceOrTarget column = GetActiveColumn != null ? GetActiveColumn() : SourceOrTarget.Target;
				return column == SourceOrTarget.Source ? ebSource : ebTarget;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider SrcGraphicsProvider { set { ebSource.GraphicsProvider = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider TrgGraphicsProvider { set { ebTarget.GraphicsProvider = value; } }

		private IAppearanceOptions appearanceOptions;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAppearanceOptions AppearanceOptions
		{
			set
			{
				appearanceOptions = value;
				ebSource.AppearanceOptions = value;
				ebTarget.AppearanceOptions = value;
				updateBgColor();
				Invalidate();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public global::EditBox.IAutoCorrectEnvironment AutoCorrectEnvironment { set { ebTarget.AutoCorrectEnvironment = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITranslationContext TranslationContext { get; set; }

		/// <summary>Which box lies under p (row coordinates); None over the label and the status.</summary>
		public SourceOrTargetSide SideBelow(Point p)
		{
			if (((Control)ebSource).Bounds.Contains(p)) return SourceOrTargetSide.Source;
			if (((Control)ebTarget).Bounds.Contains(p)) return SourceOrTargetSide.Target;
			return SourceOrTargetSide.None;
		}

		#endregion

		#region IRow

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SBH SBH => _SBH;

		public void FocusItem()
		{
			ActiveEB?.SetFocus();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowNumber
		{
			get { return rowNumber; }
			set { rowNumber = value; }
		}

		/// <summary>The number shown in the label: the row's place in the unfiltered document.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int OriginalNumber
		{
			set { lblRowNumber.Text = value < 0 ? string.Empty : (value + 1).ToString(); }
		}

		/// <summary>The label is as wide as the largest row number needs.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowCount
		{
			set { lblRowNumber.Width = TextRenderer.MeasureText(Math.Max(value, 1).ToString(), lblRowNumber.Font).Width + 6; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FocusSafeVisible
		{
			set
			{
				// The edit boxes are hidden before the row and shown after it, so focus never lands
				// in a box of a hidden row.
				if (value)
				{
					Visible = true;
					((Control)ebSource).Visible = true;
					((Control)ebTarget).Visible = true;
				}
				else
				{
					((Control)ebSource).Visible = false;
					((Control)ebTarget).Visible = false;
					Visible = false;
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active
		{
			get { return active; }
			set
			{
				if (active == value) return;
				active = value;
				if (!active)
				{
					ClearTextSelection();
					ExitEditSourceMode();
				}
				updateBgColor();
				Invalidate();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MinimumHeight => Math.Max(statusCtrl.GetMinimalHeight(), ebTarget.LineHeight) + 1;

		/// <summary>
		/// Pinned active row: source above target, each as wide as both columns. The grid sets it
		/// while it lays the rows out, so the next Measure and SetSize take it.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Horizontal
		{
			get { return horizontal; }
			set { horizontal = value; }
		}

		private int textWidth(int width)
		{
			return Math.Max(width - lblRowNumber.Width - statusCtrl.Width - 3 * SepWidth, 20);
		}

		private static int boxHeight(IEditBox eb, int width, int maxHeight)
		{
			// An empty box still takes one line, so an empty target never collapses the row.
			return eb.TextHeight(width, maxHeight) + (eb.Empty ? eb.LineHeight : 0);
		}

		/// <summary>
		/// The height the row needs at this width, with one pixel for the separator line below;
		/// never less than MinimumHeight.
		/// </summary>
		public int Measure(int width, int maxHeight)
		{
			int w = textWidth(width);
			int height;
			if (horizontal)
				height = boxHeight(ebSource, w, maxHeight - 1) + SepWidth + boxHeight(ebTarget, w, maxHeight - 1);
			else
			{
				int half = (w - SepWidth) / 2;
				height = Math.Max(boxHeight(ebSource, half, maxHeight - 1), boxHeight(ebTarget, w - SepWidth - half, maxHeight - 1));
			}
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
				int w = textWidth(width);
				Control src = (Control)ebSource, trg = (Control)ebTarget;
				lblRowNumber.Location = new Point(0, 0);
				lblRowNumber.Height = h - 1;
				int left = lblRowNumber.Right + SepWidth;
				if (horizontal)
				{
					int srcH = boxHeight(ebSource, w, h - 1);
					ebSource.SetSize(w, srcH);
					ebTarget.SetSize(w, h - 1 - srcH - SepWidth);
					src.Location = new Point(left, 0);
					trg.Location = new Point(left, src.Bottom + SepWidth);
				}
				else
				{
					int half = (w - SepWidth) / 2;
					ebSource.SetSize(half, h - 1);
					ebTarget.SetSize(w - SepWidth - half, h - 1);
					// A right-to-left pair is not mirrored: the source column stays on the left,
					// as the column headers of the grid show it.
					src.Location = new Point(left, 0);
					trg.Location = new Point(src.Right + SepWidth, 0);
				}
				statusCtrl.Location = new Point(left + w + SepWidth, 0);
				statusCtrl.Height = h - 1;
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

		#region ISelectableRow

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (selected == value) return;
				selected = value;
				updateBgColor();
				Invalidate();
			}
		}

		public void ClearTextSelection()
		{
			ebSource.ClearSelection();
			ebTarget.ClearSelection();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionDragThreshold => ebSource.LineHeight;

		private void updateBgColor()
		{
			EditBoxColors normal = selected ? EditBoxColors.PassiveSelection : EditBoxColors.FgColor;
			ebSource.BGColor = normal;
			ebTarget.BGColor = !selected && data != null && data.ReadOnly ? EditBoxColors.TrTargetDisabled : normal;
			Color back = appearanceOptions != null ? appearanceOptions.GetColor(selected ? EditBoxColors.PassiveSelection : EditBoxColors.Fixed) : Color.Transparent;
			BackColor = back == Color.Transparent ? SystemColors.Control : back;
			lblRowNumber.BackColor = active ? SystemColors.ControlDark : BackColor;
		}

		#endregion

		#region Mouse

		/// <summary>
		/// Whether the last press on the row was on its row number label (the grid selects rows by
		/// their label); the grid reads it for the press and again for the release.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LblClicked => lblClicked;

		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			if (!sink) return false;
			if (m == Msg.Move)
				Cursor = sender is IEditBox ? ((Control)sender).Cursor : Cursors.Arrow;
			else if (m == Msg.Down)
			{
				lblClicked = sender == lblRowNumber;
				// A right press on the label of a row with a document sync conflict asks the host for
				// the conflict resolution menu.
				if (lblClicked && e.Button == MouseButtons.Right && data != null && isConflict(data.Decoration.ChangeMark))
				{
					OnConflictResolutionPopup?.Invoke(this, Cursor.Position);
					return true;
				}
			}
			return false;
		}

		private static bool isConflict(RowDecorationImpl.RowChangeMarks mark)
		{
			return mark != RowDecorationImpl.RowChangeMarks.None && mark != RowDecorationImpl.RowChangeMarks.Changed;
		}

		public bool OnMouseLeft(object sender)
		{
			return false;
		}

		#endregion

		#region Edit box events passed on

		private void eb_ItemSizeChanged()
		{
			if (!blockItemSizeChanged) ItemSizeChanged?.Invoke();
		}

		private void eb_KeyPressed(KeyEventArgs e)
		{
			KeyPressed?.Invoke(this, e);
		}

		private void eb_KeySound()
		{
			KeySound?.Invoke();
		}

		private void eb_CaretRunOutAtTop(Control sender, int x)
		{
			CaretRunOutAtTop?.Invoke(this, x + sender.Left);
		}

		private void eb_CaretRunOutAtBottom(Control sender, int x)
		{
			CaretRunOutAtBottom?.Invoke(this, x + sender.Left);
		}

		private void eb_TabPressed(Control sender)
		{
			TabPressed?.Invoke(this);
			// The host switches the column; focus follows it.
			ActiveEB.SetFocus();
		}

		private void eb_InsertionShortcut(int shortcutNum)
		{
			InsertionShortcut?.Invoke(shortcutNum);
		}

		private bool eb_GridNavigationKey(KeyEventArgs e, bool test)
		{
			return GridNavigationKey != null && GridNavigationKey(e, test);
		}

		private void eb_DragDrop(object sender, DragEventArgs drgevent, bool sink)
		{
			DragDropH?.Invoke(this, drgevent, sink);
			if (sink) ActiveEB.SetFocus();
		}

		private void eb_DragOver(object sender, DragEventArgs drgevent, bool sink)
		{
			DragOverH?.Invoke(this, drgevent, sink);
		}

		/// <summary>Caret and format changes count only in the active row (they drive the toolbar).</summary>
		private void eb_PosFormatChanged()
		{
			if (active) PosFormatChanged?.Invoke();
		}

		private void eb_SelectionChanged()
		{
			if (active) SelectionChanged?.Invoke();
		}

		/// <summary>Each edit of a box becomes a row-level undo item (consecutive edits merge there).</summary>
		private void eb_UndoRedoChanged(IUndoRedo urItem)
		{
			UndoRedoChanged?.Invoke(this, new RowEditUndoRedoItem(urItem));
		}

		private void eb_TrackedSignalHighlightDoubleClick(int HLType, int trackedPos)
		{
			SignalHighlightDoubleClick?.Invoke(this, HLType, trackedPos);
		}

		private void eb_TagInsertedOrRemoved()
		{
			TagInsertedOrRemoved?.Invoke();
		}

		private bool? eb_HiddenCursor(bool? val)
		{
			return HiddenCursor != null ? HiddenCursor(val) : null;
		}

		private int eb_HLCursorIX()
		{
			return HLCursorIX != null ? HLCursorIX() : 0;
		}

		private bool eb_HLMarkup()
		{
			return HLMarkup != null && HLMarkup();
		}

		private bool eb_TagInsMode()
		{
			return TagInsMode != null && TagInsMode();
		}

		private bool eb_HLTooltipsForMarkedText()
		{
			return HLTooltipsForMarkedText != null && HLTooltipsForMarkedText();
		}

		private void ebTarget_SpellingComplete(Control sender)
		{
			TargetSpellingComplete?.Invoke(this);
		}

		#endregion
	}
}
