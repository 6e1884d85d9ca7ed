using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MouseSB;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Utils.Gui;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.ImageLocalization
{
    /// <summary>
    /// One row of the image transcribing grid: the image's file name with its Locked box, the transcription cell and the
    /// instruction cell. Written from its callers (ImageTranscribingGrid, ImageLocalizationControl); no part holds it.
    /// Edits go back into the ImageItem when the grid reads the row's data.
    /// </summary>
    [NonLocalized]
    [DesignerCategory("UserControl")]
    class ImageTranscribingRowControl : UserControl, IRow<ImageItem>, ISB, ISelectableRow
    {
        public delegate SourceOrTarget GetActiveColumnEventHandler();
        public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
        public delegate void CaretRunOutAtTopHandler(Control sender, int x);
        public delegate void CaretRunOutAtBottomHandler(Control sender, int x);
        public delegate void PosFormatChangedHandler();
        public delegate void SelectionChangedHandler();
        public delegate void LockedChangedHandler(ImageItem sender, bool locked);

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
        /// <summary>
        /// The user clicked the Locked box; locked is the state asked for.
        /// </summary>
        public event LockedChangedHandler LockedChanged;

        private const int SepWidth = 1;
        /// <summary>
        /// The file name column, as wide as the control's header column (139) and its separator.
        /// </summary>
        private const int FileColumnWidth = 140;

        private readonly SBH _SBH;
        private readonly CheckBox cbLocked;
        private readonly Label lbl;
        private readonly IEditBox ebTranscript;
        private readonly IEditBox ebInstruction;
        private readonly bool rtl;

        private ImageItem data;
        private int rowNumber;
        private bool active;
        private bool selected;
        private bool blockItemSizeChanged;
        private bool lblClicked;

        public ImageTranscribingRowControl(string langCode)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            _SBH = new SBH(this);
            SuspendLayout();
            Language lang = new Language(langCode);
            // The box shows the item's state; the control toggles it (grid_LockedChanged), so it does not check itself.
            cbLocked = new CheckBox { Name = "cbLocked", AutoCheck = false, Width = 16, Margin = new Padding(0) };
            cbLocked.Click += cbLocked_Click;
            lbl = new Label { Name = "lbl", TextAlign = ContentAlignment.TopLeft, AutoEllipsis = true, Margin = new Padding(0) };
            Controls.Add(cbLocked);
            Controls.Add(lbl);
            // A press on the box activates the row first (the grid toggles the active row's image).
            SBH.AddControlToSB(cbLocked);
            SBH.AddControlToSB(lbl);
            ebTranscript = createEditBox(lang, "ebTranscript", 1);
            ebInstruction = createEditBox(lang, "ebInstruction", 2);
            rtl = LanguageData.IsRTL(lang);
            Name = "ImageTranscribingRowControl";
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
            return eb;
        }

        private void cbLocked_Click(object sender, EventArgs e)
        {
            if (data != null)
                LockedChanged?.Invoke(data, !data.Locked);
        }

        #region Cells

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEditBox TranscriptCell => ebTranscript;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEditBox InstructionCell => ebInstruction;

        /// <summary>The transcription is the grid's source column, the instruction its target column.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEditBox ActiveEB => GetActiveColumn != null && GetActiveColumn() == SourceOrTarget.Target ? ebInstruction : ebTranscript;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGraphicsProvider TranscriptGraphicsProvider { set { ebTranscript.GraphicsProvider = value; } }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGraphicsProvider InstructionGraphicsProvider { set { ebInstruction.GraphicsProvider = value; } }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAppearanceOptions AppearanceOptions
        {
            set
            {
                ebTranscript.AppearanceOptions = value;
                ebInstruction.AppearanceOptions = value;
            }
        }

        /// <summary>The width of the file name column (the control lines its header up with it).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FileNameColumnWidth => FileColumnWidth;

        /// <summary>The width of the transcription column with its separator; the instruction column is as wide.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TranscriptColumnWidth => boxWidth(Width) + SepWidth;

        /// <summary>Which cell lies under p (row coordinates): the transcription is Source, the instruction Target.</summary>
        public SourceOrTargetSide SideBelow(Point p)
        {
            if (((Control)ebTranscript).Bounds.Contains(p)) return SourceOrTargetSide.Source;
            if (((Control)ebInstruction).Bounds.Contains(p)) return SourceOrTargetSide.Target;
            return SourceOrTargetSide.None;
        }

        /// <summary>Whether the last press was on the file name label (the grid selects rows by it).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LblClicked => lblClicked;

        #endregion

        #region IRow

        /// <summary>
        /// Setting shows the image; reading writes edited cells back into the item first, so the grid hands the
        /// binder what the view shows.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImageItem Data
        {
            get
            {
                if (data != null)
                {
                    if (ebTranscript.Dirty)
                        data.Transcription = SegmentConverter.Content2Segment(ebTranscript.Content);
                    if (ebInstruction.Dirty)
                        data.Instruction = SegmentConverter.Content2Segment(ebInstruction.Content);
                }
                return data;
            }
            set
            {
                data = value;
                lbl.Text = data?.FileName ?? string.Empty;
                cbLocked.Checked = data != null && data.Locked;
                ebTranscript.SetContent(data?.Transcription != null ? SegmentConverter.Segment2Content(data.Transcription) : EditContent.EmptyContent, rtl);
                ebInstruction.SetContent(data?.Instruction != null ? SegmentConverter.Segment2Content(data.Instruction) : EditContent.EmptyContent, rtl);
                ClearDirty();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Dirty => ebTranscript.Dirty || ebInstruction.Dirty;

        public void ClearDirty()
        {
            ebTranscript.Dirty = false;
            ebInstruction.Dirty = false;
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

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int OriginalNumber
        {
            set { }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowCount
        {
            set { }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FocusSafeVisible
        {
            set
            {
                // The cells are hidden before the row and shown after it, so focus never lands in a cell of a hidden row.
                if (value)
                    Visible = true;
                ((Control)ebTranscript).Visible = value;
                ((Control)ebInstruction).Visible = value;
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
                    ebTranscript.ClearSelection();
                    ebInstruction.ClearSelection();
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MinimumHeight => ebTranscript.LineHeight + 1;

        /// <summary>The width of each cell: what the file name column leaves, halved.</summary>
        private int boxWidth(int width)
        {
            return Math.Max((width - FileColumnWidth - 2 * SepWidth) / 2, 20);
        }

        private static int boxHeight(IEditBox eb, int width, int maxHeight)
        {
            // An empty box still takes one line.
            return eb.TextHeight(width, maxHeight) + (eb.Empty ? eb.LineHeight : 0);
        }

        /// <summary>The height the row needs at this width, with one pixel for the separator.</summary>
        public int Measure(int width, int maxHeight)
        {
            int w = boxWidth(width);
            int height = Math.Max(boxHeight(ebTranscript, w, maxHeight - 1), boxHeight(ebInstruction, w, maxHeight - 1));
            height = Math.Max(height, MinimumHeight - 1);
            return Math.Min(height, Math.Max(maxHeight - 1, MinimumHeight - 1)) + 1;
        }

        public void SetSize(int width, int maxHeight)
        {
            blockItemSizeChanged = true;
            try
            {
                Width = width;
                int h = Measure(width, maxHeight), w = boxWidth(width);
                cbLocked.SetBounds(0, 0, cbLocked.Width, Math.Min(h - 1, 20));
                lbl.SetBounds(cbLocked.Right, 0, FileColumnWidth - cbLocked.Width - SepWidth, h - 1);
                ebTranscript.SetSize(w, h - 1);
                ((Control)ebTranscript).Location = new Point(FileColumnWidth, 0);
                ebInstruction.SetSize(w, h - 1);
                ((Control)ebInstruction).Location = new Point(((Control)ebTranscript).Right + SepWidth, 0);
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
            if (((Control)ebTranscript).Bounds.Contains(p)) return ebTranscript.HandleWheel(e);
            if (((Control)ebInstruction).Bounds.Contains(p)) return ebInstruction.HandleWheel(e);
            return false;
        }

        public void SimulateClick(int xp, int yp)
        {
            foreach (IEditBox eb in new[] { ebTranscript, ebInstruction })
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
                ebTranscript.BGColor = selected ? EditBoxColors.PassiveSelection : EditBoxColors.FgColor;
                ebInstruction.BGColor = selected ? EditBoxColors.PassiveSelection : EditBoxColors.FgColor;
                Invalidate();
            }
        }

        public void ClearTextSelection()
        {
            ebTranscript.ClearSelection();
            ebInstruction.ClearSelection();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionDragThreshold => ebTranscript.LineHeight;

        #endregion

        #region ISB

        /// <summary>Notes for the grid whether a press was on the file name label.</summary>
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
