/*
 * Shows one candidate term pair as a row of labels and four edit boxes: source, source example,
 * target and target example. The row's column widths come from a static table shared by all rows,
 * and CalculateFixedWidths must fill it before Measure and SetSize run. Setting Data loads the
 * candidate into the boxes and labels, and reading Data writes trimmed edits from dirty boxes back
 * into the same candidate. Edit-box events such as keys, tabs, caret overflow, drag and drop,
 * undo/redo and selection are passed up as row events with the row as sender. Focus and the active
 * box follow whatever column the GetActiveColumn subscriber reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.ApplicationFramework;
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
	/// A grid row control for one Candidate. Layout uses the static ColumnWidths table, and visual
	/// state comes from Selected, Active, ReadOnly and the invalid markers that are recomputed
	/// whenever position or format changes.
	/// </summary>
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public class TEXCandidateRow : UserControl, RentaZo.Controls.IRow<Candidate>, ISB, ISelectableRow
	{
        /// <summary>
        /// Column keys for the shared width table. The declared order is not the on-screen order:
        /// SetSize places Status, Score, Count, Length and Hides from left to right, then the four
        /// text columns.
        /// </summary>
        public enum HeaderColumn { Count, Score, Length, Hides, Status, Source, SourceExample, Target, TargetExample};
        /// <summary>
        /// Shared by every row. The five fixed keys must be present before CalculateFlexWidths or
        /// SetSize runs, otherwise the dictionary lookups throw.
        /// </summary>
        internal static Dictionary<HeaderColumn, int> ColumnWidths = new Dictionary<HeaderColumn, int>();
        /// <summary>
        /// Rebuilds the width table from scratch, so any earlier flexible widths are dropped until
        /// the next Measure. Entries whose value is neither a string nor an int are skipped.
        /// </summary>
        internal static void CalculateFixedWidths(Dictionary<HeaderColumn, object> maxLabelObjects, Label widthTest)
        {
            // widthTest: for everything which initially is a string.
            ColumnWidths = new Dictionary<HeaderColumn, int>();
            foreach (KeyValuePair<HeaderColumn, object> kvp in maxLabelObjects)
            {
                if (kvp.Value is string)
                {
                    // The shared hidden label measures the sample text. It gets the text's
                    // preferred width plus one pixel per character plus 10, so "100.00" measured
                    // at 40 gives 40 + 6 + 10 = 56.
                    widthTest.Text = (string)kvp.Value;
                    int w = widthTest.PreferredWidth + widthTest.Text.Length + 10;
                    ColumnWidths[kvp.Key] = w;
                }
                else if (kvp.Value is int)
                {
                    // An int is taken as a ready pixel width, with no padding added.
                    int w = (int)kvp.Value;
                    ColumnWidths[kvp.Key] = w;
                }
            }
        }

        internal static void CalculateFlexWidths(int width)
        {
            // Whatever width is left after the fixed columns and eight pixels of separators is
            // shared by the four text columns. Example: width 1000 with fixed columns summing to
            // 294 gives forflex 698, source and target 157 each, the two examples 192 each.
            int forflex = width - ColumnWidths[HeaderColumn.Count] - ColumnWidths[HeaderColumn.Score] - ColumnWidths[HeaderColumn.Length] - ColumnWidths[HeaderColumn.Hides] - ColumnWidths[HeaderColumn.Status] - 8;
            // forflex is halved with integer division before the percentage, so an odd remainder
            // loses one pixel. Convert.ToInt32 rounds the double to the nearest integer.
            int forsource = Convert.ToInt32((forflex / 2) * 0.45);
            int fortarget = Convert.ToInt32((forflex / 2) * 0.55);
            // Source and Target both get the 45% share and both example columns get the 55% share,
            // whatever the local names suggest.
            ColumnWidths[HeaderColumn.Source] = ColumnWidths[HeaderColumn.Target] = forsource;
            ColumnWidths[HeaderColumn.SourceExample] = ColumnWidths[HeaderColumn.TargetExample] = fortarget;
        }

        public delegate SourceOrTargetOrExamples GetActiveColumnEventHandler();
		public event GetActiveColumnEventHandler GetActiveColumn;

        /// <summary>
        /// The getter reports only the source box. The setter returns early when the source box
        /// already has the value, so the four boxes stay in step only while they are changed
        /// through this property.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return ebSource.ReadOnly;
            }
            set
            {
                if (ebSource.ReadOnly == value)
                {
                    return;
                }
                ebSource.ReadOnly = value;
                ebSourceExample.ReadOnly = value;
                ebTarget.ReadOnly = value;
                ebTargetExample.ReadOnly = value;
            }
        }
        
		public MouseSB.SBH SBH
		{
			get
			{
				return _SBH;
			}
		}

        /// <summary>
        /// Order matters here: InitializeComponent must create the labels before StatusWidth
        /// measures with lblWidthTest, and the edit boxes must exist before events are wired and
        /// graphics providers are assigned.
        /// </summary>
        public TEXCandidateRow(LanguagePair lp)
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            _SBH = new SBH(this);
            // Keeps only the language codes, and a missing source or target language becomes a
            // null code.
            this.lp = new LangCodePair(lp.Source == null ? null : lp.Source.LangCode, lp.Target == null ? null : lp.Target.LangCode);

            InitializeComponent();

            new ToolTip(this.components).SetToolTip(pictureHideUnhide, Common.RentaZoResourceManager.Instance.GetString("TEXCandidateRow.Hides.Tooltip"));
            // Provisional width that fits the widest localized status name. SetSize later replaces
            // it with the Status column width.
            lblStatus.Width = StatusWidth();

            initializeEditBoxes(lp);

            SBH.AddControlToSB(lblScore);
            SBH.AddControlToSB(lblCount);
            SBH.AddControlToSB(lblLength);
            SBH.AddControlToSB(pictureHideUnhide);
            SBH.AddControlToSB(lblStatus);
            SBH.AddControlToSB(lblAlso);
            SBH.AddControlToSB(lblOrig);

            // Every box gets the same handlers, so each forwarding method below sees events from
            // any of the four columns.
            IEditBox[] ebs = { this.ebSource, this.ebSourceExample, this.ebTarget, this.ebTargetExample };
            foreach (IEditBox eb in ebs)
            {
                eb.TextProvider = EditBoxTextProvider.Instance;
                eb.ItemSizeChanged += OnItemSizeChanged;
                eb.KeyPressed += OnEBKeyPressed;
                eb.CaretRunOutAtTop += onCaretRunOutAtTop;
                eb.CaretRunOutAtBottom += onCaretRunOutAtBottom;
                eb.TabPressed += eb_TabPressed;
                SBH.AddControlToSB(eb);   // this is fundamental
                eb.DragDropH += OnDragDrop;
                eb.DragOverH += OnDragOver;
                eb.GridNavigationKey += eb_GridNavigationKey;
                eb.PosFormatChanged += eb_PosFormatChanged;
                eb.SelectionChanged += eb_SelectionChanged;
                eb.UndoRedoChanged += eb_UndoRedoChanged;
            }

            // Source boxes get a provider built for source-to-target and target boxes one for
            // target-to-source. The setters below push each provider into both boxes of that side.
            SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.nothing);
            TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Target, lp.Source, TheGridGraphicsProvider.Targets.nothing);
            // The RTL flags are worked out once from the constructor's language pair and reused on
            // every Data assignment.
            sourceRTL = LanguageData.IsRTL(this.lp.SourceLangCode);
            targetRTL = LanguageData.IsRTL(this.lp.TargetLangCode);
        }

        private void dummy()
        {
            Veri.Fy(false, "??");
            DragDropH(null, null, false);
            DragOverH(null, null, false);
            FlushEditedData(null);
        }

        #region initializing edit boxes

        /// <summary>
        /// Creates the four boxes from the side's language. Source and source example use
        /// lp.Source, and the two target boxes use lp.Target. Each box starts clean, editable, at
        /// vertical position 0, and is added to this row's Controls.
        /// </summary>
        private void initializeEditBoxes(LanguagePair lp)
        {
            ebSource = EditBoxFactory.Create(lp.Source, IMEStateHelper.GetCurrentIMEContext);
            ebSourceExample = EditBoxFactory.Create(lp.Source, IMEStateHelper.GetCurrentIMEContext);
            ebTarget = EditBoxFactory.Create(lp.Target, IMEStateHelper.GetCurrentIMEContext);
            ebTargetExample = EditBoxFactory.Create(lp.Target, IMEStateHelper.GetCurrentIMEContext);

            IEditBox[] ebs = { ebSource, ebSourceExample, ebTarget, ebTargetExample };
            foreach (IEditBox eb in ebs)
            {
                eb.BGColor = EditBoxColors.FgColor;
                eb.Dirty = false;
                eb.MaxHeight = 10;
                eb.ReadOnly = false;
                eb.Test = false;
                eb.VPos = 0;
                // Subscribes the invalid-marker recomputation, which dispose later detaches.
                eb.PosFormatChanged += editBox_PosFormatChanged;
                var c = eb as Control;
                c.AllowDrop = true;
                c.AutoSize = true;
                c.BackColor = SystemColors.Window;
                c.Margin = new Padding(0);
                this.Controls.Add(c);
            }
        }
        
        /// <summary>
        /// A term box counts as invalid when it is empty but its example box is not. For example,
        /// an empty target with a target example of "foo" sets markedTargetAsInvalid. The flags
        /// only affect colours the next time updateBgColor runs.
        /// </summary>
        private void editBox_PosFormatChanged()
        {
            markedSourceAsInvalid = ebSource.Empty && !ebSourceExample.Empty;
            markedTargetAsInvalid = ebTarget.Empty && !ebTargetExample.Empty;
        }

        public IGraphicsProvider SrcGraphicsProvider
        {
            set
            {
                ebSource.GraphicsProvider = ebSourceExample.GraphicsProvider = value;
            }
        }

        public IGraphicsProvider TrgGraphicsProvider
        {
            set
            {
                ebTarget.GraphicsProvider = ebTargetExample.GraphicsProvider = value;
            }
        }

        public IAppearanceOptions AppearanceOptions
        {
            set
            {
                ebSource.AppearanceOptions = ebSourceExample.AppearanceOptions = ebTarget.AppearanceOptions = ebTargetExample.AppearanceOptions = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Maps the column reported by the GetActiveColumn subscriber to its edit box, and gives
        /// null for any other enum value. Focus methods such as FocusItem, eb_TabPressed and
        /// OnDragDrop rely on it.
        /// </summary>
        public IEditBox ActiveEB
		{
			get
			{
				IEditBox ret = null;
                switch (GetActiveColumn.Invoke())
                {
                    case SourceOrTargetOrExamples.Source:
                        ret = ebSource;
                        break;
                    case SourceOrTargetOrExamples.SourceExample:
                        ret = ebSourceExample;
                        break;
                    case SourceOrTargetOrExamples.Target:
                        ret = ebTarget;
                        break;
                    case SourceOrTargetOrExamples.TargetExample:
                        ret = ebTargetExample;
                        break;
                }
                return ret;
			}
		}

		public void ClearTextSelection()  // clears only source selection!
		{
            SourceCell.ClearSelection();
		}

		/// <summary>
		/// One line of the source box is the distance a drag must travel before it counts as a
		/// selection drag.
		/// </summary>
		public int SelectionDragThreshold
		{
			get
			{
				return SourceCell.LineHeight;
            }
		}

        #endregion

        #region disposal

        private bool disposed;

        /// <summary>
        /// The disposed flag makes repeat calls do nothing. The handler removal and component
        /// disposal run only on the managed path, and only when components was created.
        /// </summary>
        private void dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing && this.components != null)
            {
                IEditBox[] ebs = { this.ebSource, this.ebSourceExample, this.ebTarget, this.ebTargetExample };
                foreach (IEditBox eb in ebs)
                {
                    eb.PosFormatChanged -= editBox_PosFormatChanged;
                }

                this.components.Dispose();
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
            disposed = true;
        }

        /// <summary>
        /// Always passes true on to the shared routine, whatever disposing value it receives.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            dispose(true);
        }

        ~TEXCandidateRow()
        {
            dispose(false);
        }

        #endregion

        #region props
        public IEditBox SourceCell
        {
            get
            {
                return ebSource;
            }
        }
        public IEditBox SourceExampleCell
        {
            get
            {
                return ebSourceExample;
            }
        }
        public IEditBox TargetCell
        {
            get
            {
                return ebTarget;
            }
        }
        public IEditBox TargetExampleCell
        {
            get
            {
                return ebTargetExample;
            }
        }
        #endregion

        /// <summary>
        /// Chooses a background colour key for one box. Source-side boxes follow
        /// markedSourceAsInvalid and target-side boxes follow markedTargetAsInvalid. For example, a
        /// selected target box with the target marked invalid gets InvalidSelected. Any other box
        /// gets FgColor or PassiveSelection.
        /// </summary>
        EditBoxColors getCorrectColor(bool selected, IEditBox editBox)
        {
            EditBoxColors normalBGColor = EditBoxColors.FgColor;
            EditBoxColors selectedBGColor = EditBoxColors.PassiveSelection;

            if (editBox == ebSource || editBox == ebSourceExample)
            {
                normalBGColor = markedSourceAsInvalid ? EditBoxColors.Invalid : EditBoxColors.FgColor;
                selectedBGColor = markedSourceAsInvalid ? EditBoxColors.InvalidSelected : EditBoxColors.PassiveSelection;
            }

            if (editBox == ebTarget || editBox == ebTargetExample)
            {
                normalBGColor = markedTargetAsInvalid ? EditBoxColors.Invalid : EditBoxColors.FgColor;
                selectedBGColor = markedTargetAsInvalid ? EditBoxColors.InvalidSelected : EditBoxColors.PassiveSelection;
            }

            return selected ? selectedBGColor : normalBGColor;
        }

        /// <summary>
        /// Repaints nothing while ReadOnly. Otherwise the panel and the also/original labels take
        /// the source box's colour, so the stacked area under the source reads as part of that
        /// cell.
        /// </summary>
        private void updateBgColor()
        {
            if (!ReadOnly)
            {
                panel1.BackColor = TranslationGridAppearance.Instance.GetColor(getCorrectColor(Selected, ebSource));
                IEditBox[] ebs = { ebSource, ebSourceExample, ebTarget, ebTargetExample };
                foreach (IEditBox eb in ebs)
                {
                    eb.BGColor = getCorrectColor(Selected, eb);
                }
                Label[] lbls1 = { lblScore, lblCount, lblLength };
                foreach (Label lbl in lbls1)
                {
                    // The numeric labels never show the invalid colours, only plain or selected.
                    lbl.BackColor = Selected ? TranslationGridAppearance.Instance.GetColor(EditBoxColors.PassiveSelection) : TranslationGridAppearance.Instance.GetColor(EditBoxColors.FgColor);
                }
                Label[] lbls2 = { lblAlso, lblOrig };
                foreach (Label lbl in lbls2)
                {
                    lbl.BackColor = TranslationGridAppearance.Instance.GetColor(getCorrectColor(Selected, ebSource));
                }

                // status and hiding are special
                switch (data.Status)
                {
                    case CandidateStatus.Accepted:
                        lblStatus.BackColor = TEXColors.AcceptedBkg;
                        lblStatus.ForeColor = TEXColors.AcceptedTxt;
                        break;
                    case CandidateStatus.Candidate:
                        lblStatus.BackColor = Selected ? TranslationGridAppearance.Instance.GetColor(EditBoxColors.PassiveSelection) : TEXColors.CandidateBkg;
                        lblStatus.ForeColor = TEXColors.CandidateTxt;
                        break;
                    case CandidateStatus.Dropped:
                        lblStatus.BackColor = TEXColors.DroppedBkg;
                        lblStatus.ForeColor = TEXColors.DroppedTxt;
                        break;
                    case CandidateStatus.Hidden:
                        lblStatus.BackColor = TEXColors.HiddenBkg;
                        lblStatus.ForeColor = TEXColors.HiddenTxt;
                        break;
                }
                pictureHideUnhide.BackColor = Selected ? TranslationGridAppearance.Instance.GetColor(EditBoxColors.PassiveSelection) : TranslationGridAppearance.Instance.GetColor(EditBoxColors.FgColor);
            }
        }

        //
        // Implementation of external contracts
        //
        #region MouseSB impl
        public bool OnMouseWheelEvent(MouseEventArgs e)
        {
            // e.Location is treated as a screen point and turned into row coordinates. Only the
            // source box takes the wheel, and HandleWheel is not called when the pointer is
            // elsewhere.
            return (SourceCell as Control).Bounds.Contains(this.PointToClient(e.Location)) && SourceCell.HandleWheel(e);
        }
        #endregion

        #region KeyboardHandling
        public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
        public event GridNavigationKeyHandler GridNavigationKey;

        public event TabPressedHandler TabPressed;
        public event HiddenCursorDelegate HiddenCursor;

        /// <summary>
        /// Reports false when no one subscribes, so the box carries on with its own key handling.
        /// </summary>
        private bool eb_GridNavigationKey(KeyEventArgs e, bool test)
        {
            bool res = false;
            if( GridNavigationKey != null )
            {
                res = GridNavigationKey(e, test);
            }
            return res;
        }

        /// <summary>
        /// Subscribers see the row as sender, not the box. Focus is then put back on whichever box
        /// ActiveEB reports afterwards, which may be a different column if the handler changed it.
        /// </summary>
        private void eb_TabPressed(Control sender)
        {
            if (TabPressed != null)
            {
                TabPressed(this);
            }
            ActiveEB.SetFocus();
        }
        #endregion

        #region UndoRedos + EventInvocations
        public delegate void UndoRedoChangedHandler(Control sender, IRowUndoRedoItem urItem);
        public event UndoRedoChangedHandler UndoRedoChanged;

        /// <summary>
        /// Keeps the original-term label and the source highlighting in step with source text that
        /// undo or redo has changed, then passes the item on wrapped in a RowEditUndoRedoItem.
        /// </summary>
        private void eb_UndoRedoChanged(IUndoRedo urItem)
        {
            try
            {
                // Reading HasOrigRow goes through Data, which writes dirty box text back into the
                // candidate before the comparison.
                if (HasOrigRow)
                {
                    lblOrig.Text = "Original: " + this.data.OriginalSourceTerm.AsString(lp.SourceLangCode);
                }
                // This condition might have really changed if the underline character ( _ ) was typed into the source eb or removed from there through undo/redo
                if (lblOrig.Visible != HasOrigRow || lblAlso.Visible != HasAlsoRow)
                {
                    // Term-hit highlighting is only shown while the source text matches the
                    // original term, the same rule the Data setter applies. Highlights are removed
                    // when the texts now differ and rebuilt when they match again.
                    ebSource.ExternalItemSizeRequest = true;
                    if (HasOrigRow)
                    {
                        ebSource.RemoveHL(0);
                    }
                    else
                    {
                        SetHLFromData();
                    }
                }

                if (UndoRedoChanged != null)
                {
                    UndoRedoChanged(this, new RowEditUndoRedoItem(urItem));
                }
            }
            catch (Exception ex)
            {
                // Any failure is handed to the application exception handler, so an undo or redo
                // never throws out of the edit box.
                ExceptionHandler.Instance.ProcessException(ex, true);
            }
        }
        #endregion

        #region DragDropHandling
        public event MouseSB.DragDropHandler DragDropH;
        public event MouseSB.DragOverHandler DragOverH;

        /// <summary>
        /// Both phases pass the drop on with the row as sender. The sink phase then also puts focus
        /// back on the active box.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs drgevent, bool sink)
        {
            if (sink)
            {
                if (DragDropH != null) DragDropH(this, drgevent, sink);
                this.ActiveEB.SetFocus();
                return;
            };
            if (DragDropH != null) DragDropH(this, drgevent, sink);
        }

        private void OnDragOver(object sender, DragEventArgs drgevent, bool sink)
        {
            if (DragOverH != null) DragOverH(this, drgevent, sink);
        }
        #endregion

        #region MouseCallbacks
        private bool lblClicked;
        /// <summary>
        /// Read-and-reset: a read returns the flag and clears it, so a second read gives false.
        /// </summary>
        public bool LblClicked
        {
            get
            {
                bool ret = lblClicked;
                lblClicked = false;
                return ret;
            }
        }
        /// <summary>
        /// Acts only in the sink phase. On a move, the row takes the cursor of the edit box under
        /// the pointer, or the arrow elsewhere. A press on the hide picture toggles hiding and
        /// returns true to mark the message handled.
        /// </summary>
        public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
        {
            if (sink)
            {
                if (m == Msg.Move)
                {
                    if (senderIsEditBox(sender))
                    {
                        this.Cursor = (sender as Control).Cursor;
                    }
                    else
                    {
                        this.Cursor = Cursors.Arrow;
                    }
                }
                if (m == Msg.Down)
                {
                    if (sender == pictureHideUnhide)
                    {
                        pictureHideUnhide_Clicked();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Never handles leaving.
        /// </summary>
        public bool OnMouseLeft(object sender)
        {
            return false;
        }

        #endregion

        #region Position format and selection
        public delegate void SelectionChangedHandler();
        public event SelectionChangedHandler SelectionChanged;

        /// <summary>
        /// Position, format and selection changes are passed on only while the row is active, so
        /// inactive rows stay silent.
        /// </summary>
        private void eb_PosFormatChanged()
        {
            if (active && PosFormatChanged != null)
            {
                PosFormatChanged();
            }
        }

        private void eb_SelectionChanged()
        {
            if (active && SelectionChanged != null)
            {
                SelectionChanged();
            }
        }
        #endregion

        //
        // BEGIN: Events that this row can raise..
        //
        public event RentaZo.Controls.IRowItemSizeChangedHandler ItemSizeChanged;
        public event RentaZo.Controls.IRowKeyPressedHandler KeyPressed;
        public event RentaZo.Controls.IRowFlushEditedDataHandler FlushEditedData;

		//
		// ISelectable related
		//
		public bool Selected
		{
			get
			{
				return selected;
			}
			// Returns early on an unchanged value, which avoids needless recolouring and
			// refreshing. UpDownLeaves on the source box follows selection.
			set
			{
				if (selected == value)
				{
					return;
				}
				selected = value;
                SourceCell.UpDownLeaves = value;
                updateBgColor();
                this.Refresh();
			}
		}
		private bool selected;

        #region Drawing
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0014)
            { // Trap WM_ERASEBKGND
                m.Result = (IntPtr)0;    // tell Windows that erasing was done
            }
            else
            {
                base.WndProc(ref m);
            }
        }
        #endregion

        #region Methods
        public void FocusItem()
		{
            ActiveEB.SetFocus();
		}

		private bool blockItemSizeChanged;

        /// <summary>
        /// Lays the row out left to right with a one-pixel gap after each control, starting from
        /// Status at x = 0. Measure runs inside, so it also recomputes the flexible widths for this
        /// width. blockItemSizeChanged stops the boxes' own resize events from being passed on
        /// while they are being sized.
        /// </summary>
        public void SetSize(int width, int maxHeight)
		{
            var srcEB = ebSource as Control;
            var trgEB = ebTarget as Control;
            var srcExampleEB = ebSourceExample as Control;
            var trgExampleEB = ebTargetExample as Control;

            blockItemSizeChanged = true;
            this.Width = width;

            lblLength.Width = ColumnWidths[HeaderColumn.Length];
            lblCount.Width = ColumnWidths[HeaderColumn.Count];
            lblScore.Width = ColumnWidths[HeaderColumn.Score];
            pictureHideUnhide.Width = ColumnWidths[HeaderColumn.Hides];
            lblStatus.Width = ColumnWidths[HeaderColumn.Status];

            lblStatus.Location = new Point(0, 0);
            lblScore.Location = new Point(lblStatus.Right + 1, 0);
            lblCount.Location = new Point(lblScore.Right + 1, 0);
            lblLength.Location = new Point(lblCount.Right + 1, 0);
            pictureHideUnhide.Location = new Point(lblLength.Right + 1, 0);
            // Example: h = 60 with an also label of 20 and no original label gives a 39-pixel
            // source box and 59-pixel other boxes, with the also label placed at y = 39.
            int h = Measure(this.Width, maxHeight);
            int alsoHeight = HasAlsoRow ? lblAlso.Height : 0;
            int origHeight = HasOrigRow ? lblOrig.Height : 0;
            ebSource.SetSize(ColumnWidths[HeaderColumn.Source], (h - alsoHeight - origHeight) - 1);
            ebSourceExample.SetSize(ColumnWidths[HeaderColumn.SourceExample], h - 1);
            ebTarget.SetSize(ColumnWidths[HeaderColumn.Target], h - 1);
            ebTargetExample.SetSize(ColumnWidths[HeaderColumn.TargetExample], h - 1);
            srcEB.Location = new Point(pictureHideUnhide.Right + 1, 0);
            srcExampleEB.Location = new Point(srcEB.Right + 1, 0);
            trgEB.Location = new Point(srcExampleEB.Right + 1, 0);
            trgExampleEB.Location = new Point(trgEB.Right + 1, 0);

            // uggly patch due to the definition of the boundary box and field width getting messed up....
            lblScore.Height = h - 1;
            lblCount.Height = h - 1;
            lblLength.Height = h - 1;
            pictureHideUnhide.Height = h - 1;
            lblStatus.Height = h - 1;

            // The also and original labels stack directly under the source box and match its
            // width, with the original label below the also label.
            if (HasAlsoRow)
            {
                lblAlso.Location = new Point(srcEB.Left, srcEB.Bottom);
                lblAlso.Width = srcEB.Width;
            }

			if (HasOrigRow)
			{
                lblOrig.Location = new Point(srcEB.Left, srcEB.Bottom + alsoHeight);
                lblOrig.Width = srcEB.Width;
			}

			// panel1 fills the strip under the source box behind the labels and is hidden when
			// neither label is shown.
			if (alsoHeight + origHeight > 0)
			{
                panel1.Visible = true;
				panel1.Location = new Point(srcEB.Left, srcEB.Bottom);
				panel1.Size = new Size(srcEB.Width, alsoHeight + origHeight);
				panel1.SendToBack();
            }
            else
            {
                panel1.Visible = false;
            }
            // The row is h tall while the children are at most h - 1, which leaves a one-pixel
            // line at the bottom.
            this.Height = h;
			blockItemSizeChanged = false;
		}

		public int MinimumHeight
		{
			get
			{
				return minimumHeight;
			}
		}

		private int minimumHeight;

		/// <summary>
		/// Height cap for the also and original labels. Longer text is cut off with an ellipsis,
		/// because both labels have AutoEllipsis set.
		/// </summary>
		const int MaximumAlsoOrigHeightInPixels = 140; // must not be a magic number...

		/// <summary>
		/// Returns the row height for a width without moving controls. It updates the flexible
		/// column widths and the label visibility. The source column must also fit the also and
		/// original labels under it.
		/// </summary>
		public int Measure(int width, int maxHeight)
		{
            CalculateFlexWidths(width);

            lblAlso.Visible = HasAlsoRow;
            if (HasAlsoRow)
            {
                // With AutoSize on, the label height read next wraps to the source column width,
                // capped at MaximumAlsoOrigHeightInPixels.
                lblAlso.MaximumSize = new Size(ColumnWidths[HeaderColumn.Source], MaximumAlsoOrigHeightInPixels);
            }
            int alsoHeight = HasAlsoRow ? lblAlso.Height : 0;

            lblOrig.Visible = HasOrigRow;
            if (HasOrigRow)
            {
                lblOrig.MaximumSize = new Size(ColumnWidths[HeaderColumn.Source], MaximumAlsoOrigHeightInPixels);
            }
            int origHeight = HasOrigRow ? lblOrig.Height : 0;

            // Each box is measured at its column width and limited to maxHeight - 1, which keeps
            // room for the separator pixel.
            int srcEB = ebSource.TextHeight(ColumnWidths[HeaderColumn.Source], maxHeight - 1);
            int trgEB = ebTarget.TextHeight(ColumnWidths[HeaderColumn.Target], maxHeight - 1);
            int srcExampleEB = ebSourceExample.TextHeight(ColumnWidths[HeaderColumn.SourceExample], maxHeight - 1);
            int trgExampleEB = ebTargetExample.TextHeight(ColumnWidths[HeaderColumn.TargetExample], maxHeight - 1);

			int h;
            
            // Example: source 30 + also 20 + original 0 = 50, against a target of 45 and examples
            // of 40 and 35, gives h = 50 and a return of 51. The minimumHeight - 1 floor applies
            // before the separator pixel is added.
            h = (new[] { srcEB + alsoHeight + origHeight, trgEB, srcExampleEB, trgExampleEB }).Max();
            h = Math.Max(h, minimumHeight - 1);
            return h + 1;
		}

		/// <summary>
		/// Passes a box's size change up to the grid unless SetSize is the one resizing the boxes.
		/// </summary>
		public void OnItemSizeChanged()
		{
			if (blockItemSizeChanged)
			{
				return;
			}
			if (ItemSizeChanged != null)
			{
				ItemSizeChanged();
			}
		}

        public void OnEBKeyPressed(KeyEventArgs e)
		{
			if (KeyPressed != null)
			{
				KeyPressed(this, e);
			}
		}

        bool senderIsEditBox(object sender)
        {
            return sender == ebSource || sender == ebSourceExample || sender == ebTarget || sender == ebTargetExample;
        }

        public delegate void CaretRunOutAtTopHandler(Control sender, int x);
		public event CaretRunOutAtTopHandler CaretRunOutAtTop;

        /// <summary>
        /// The x from the box is shifted by the box's Left, so subscribers get a position in row
        /// coordinates. Events from senders that are not one of the four boxes are dropped.
        /// </summary>
        private void onCaretRunOutAtTop(Control sender, int x)
		{
			if( senderIsEditBox(sender) )
			{
				if( CaretRunOutAtTop != null )
				{
					CaretRunOutAtTop(this, x + sender.Left);
				}
			}
		}
        public delegate void CaretRunOutAtBottomHandler(Control sender, int x);
		public event CaretRunOutAtBottomHandler CaretRunOutAtBottom;

        private void onCaretRunOutAtBottom(Control sender, int x)
		{
			if( senderIsEditBox(sender) )
			{
				if( CaretRunOutAtBottom != null )
				{
					CaretRunOutAtBottom(this, x + sender.Left);
				}
			}
		}

		/// <summary>
		/// Any box whose bounds contain the point gets the click, translated into that box's own
		/// coordinates.
		/// </summary>
		public void SimulateClick(int xp, int yp) // xp, yp are coordinates in the grid here...
		{
            var ebs = new IEditBox[] { ebSource, ebSourceExample, ebTarget, ebTargetExample };
            foreach (IEditBox eb in ebs)
			{
				if ((eb as Control).Bounds.Contains(xp, yp))
				{
					eb.SimulateClick(xp - (eb as Control).Left, yp - (eb as Control).Top);
				}
			}
		}
			
		#endregion

		#region BL calls

        /// <summary>
        /// Writes back only the boxes marked dirty, with text trimmed. An empty source after
        /// trimming leaves the candidate's source untouched, while empty examples or targets are
        /// stored. Dirty flags stay set until ClearDirty.
        /// </summary>
        private Candidate getData(bool exitEditSourceIfNeeded)
        {
            if (ebSource.Dirty)
            {
                string sourceString = ebSource.Content.Text;
                sourceString = sourceString.Trim();

                if (!string.IsNullOrEmpty(sourceString))
                {
                    data.SetSourceString(sourceString, lp.SourceLangCode);
                }
            }

            if (ebSourceExample.Dirty)
            {
                string sourceExampleString = ebSourceExample.Content.Text;
                sourceExampleString = sourceExampleString.Trim();

                data.SetSourceExampleString(sourceExampleString);
            }

            if (ebTarget.Dirty)
            {
                string targetString = ebTarget.Content.Text;
                targetString = targetString.Trim();

                data.SetTargetString(lp.TargetLangCode, targetString);
            }

            if (ebTargetExample.Dirty)
            {
                string targetExampleString = ebTargetExample.Content.Text;
                targetExampleString = targetExampleString.Trim();

                data.SetTargetExampleString(lp.TargetLangCode, targetExampleString);
            }

            return data;
        }

        /// <summary>
        /// Builds one highlight slot per source character. Each character covered by a regular term
        /// hit gets highlight item 1, and uncovered characters stay null.
        /// </summary>
        private void SetHLFromData()
        {
            // HighLighting
            HLObject[] HL = new HLObject[ebSource.ContentSize]; // +1 HLObject per character
            foreach (TBOccurrenceHit hit in this.data.tbRegularHits)
            {
                for (int i = 0; i < hit.LengthInSource; i++)
                {
                    if (HL[hit.PositionInSource + i] == null)
                        HL[hit.PositionInSource + i] = new HLObject();
                    HL[hit.PositionInSource + i].AddItem(1); // the term hit highlight type (as 022's TranslationRowControl marks term hits)
                }
            }

            ebSource.AppendHLList(HL);
        }

        public delegate void PosFormatChangedHandler();
        public event PosFormatChangedHandler PosFormatChanged;

        /// <summary>
        /// The getter is not a plain read, because it flushes dirty edits into the candidate first.
        /// </summary>
        public Candidate Data
        {
            get
            {
                return getData(true);
            }
            set
            {
                data = value;
                // The target code is re-read from Candidate.ActualTargetLanguage on every
                // assignment, while the source code is kept.
                lp = new LangCodePair(lp.SourceLangCode, Candidate.ActualTargetLanguage.LangCode); // it could have changed
                EditContent srcEditContent = new EditContent(data.GetSourceString(lp.SourceLangCode), null, null, null);
                // The source box must be filled before HasOrigRow is checked, because that check
                // compares the original term with the box's current text.
                ebSource.SetContent(srcEditContent, sourceRTL, false, false, false);
                if (!HasOrigRow)
                {
                    SetHLFromData();
                }

                EditContent trgEditContent = new EditContent(data.GetTargetString(lp.TargetLangCode), null, null, null);
                ebTarget.SetContent(trgEditContent, targetRTL, false, false, false);

                EditContent srcExampleEditContent = new EditContent(data.GetSourceExampleString(), null, null, null);
                ebSourceExample.SetContent(srcExampleEditContent, sourceRTL, false, false, false);

                EditContent trgExampleEditContent = new EditContent(data.GetTargetExampleString(lp.TargetLangCode), null, null, null);
                ebTargetExample.SetContent(trgExampleEditContent, targetRTL, false, false, false);

                lblLength.Text = data.SourceLength.ToString();
                lblCount.Text = data.CountWithChildren.ToString();
                // Two decimals, so a score of 3.14159 shows as "3.14".
                lblScore.Text = data.Score.ToString("F2");
                lblStatus.Text = data.StatusString;

                switch (data.Status)
                {
                    case CandidateStatus.Accepted:
                        lblStatus.BackColor = TEXColors.AcceptedBkg;
                        lblStatus.ForeColor = TEXColors.AcceptedTxt;
                        break;
                    case CandidateStatus.Candidate:
                        lblStatus.BackColor = Selected ? TranslationGridAppearance.Instance.GetColor(EditBoxColors.PassiveSelection) : TEXColors.CandidateBkg;
                        lblStatus.ForeColor = TEXColors.CandidateTxt;
                        break;
                    case CandidateStatus.Dropped:
                        lblStatus.BackColor = TEXColors.DroppedBkg;
                        lblStatus.ForeColor = TEXColors.DroppedTxt;
                        break;
                    case CandidateStatus.Hidden:
                        lblStatus.BackColor = TEXColors.HiddenBkg;
                        lblStatus.ForeColor = TEXColors.HiddenTxt;
                        break;
                }

                hides = data.HidingShorter;
                // Image 0 stands for hiding shorter terms and image 1 for not hiding.
                pictureHideUnhide.Image = imageHideUnhide.Images[hides ? 0 : 1];

                if (HasOrigRow)
                {
                    lblOrig.Text = string.Format(Common.RentaZoResourceManager.Instance.GetString("TEX.CandidateRow.Original"), this.data.OriginalSourceTerm.AsString(lp.SourceLangCode));
                }
                if (HasAlsoRow)
                {
                    lblAlso.Text = string.Format(Common.RentaZoResourceManager.Instance.GetString("TEX.CandidateRow.Also"), this.data.MergedString(lp.SourceLangCode));
                }

                editBox_PosFormatChanged(); // to clear the error flags
            }
        }
        #endregion.

        #region RL calls 
		
		/// <summary>
		/// True when any of the four boxes has unsaved edits.
		/// </summary>
		public bool Dirty
		{
			get
			{
				bool ret = ebSource.Dirty || ebTarget.Dirty || ebSourceExample.Dirty || ebTargetExample.Dirty;
				return ret;
			}
		}

		public void ClearDirty()
		{
			ebSource.Dirty = false;
            ebSourceExample.Dirty = false;
            ebTarget.Dirty = false;
            ebTargetExample.Dirty = false;
        }
		#endregion

		#region IActive
		public bool Active
		{
			get
			{
				return active;
			}
			// Deactivating clears the source selection. Any change triggers a repaint.
			set
			{
				if( active != value )
				{
					active = value;
					if( !active )
					{
						ClearTextSelection();
					}
					this.Refresh();
				}
			}
		}
		private bool active;
		#endregion

		#region IRow TB specific impl
		//
		// Implementation of IRow...
		//
		public int RowNumber
		{
			get
			{
				return rowNumber;
			}
			set
			{
				rowNumber = value;
			}
		}
		private int rowNumber;

        /// <summary>
        /// Puts a run of nines with as many digits as the value into the hidden measuring label.
        /// 250 gives Log10 = 2.39, cut to 2, so the text is "999". A value of 0 or below gives "9".
        /// </summary>
        public int RowCount
        {
            set
            {
                int numberOfRows = value > 0 ? (int)Math.Log10(value) : 0;
                string sampleText1 = "";
                for (int i = 0; i != numberOfRows + 1; ++i)
                {
                    sampleText1 += "9";
                }

                lblWidthTest.Text = sampleText1;
            }
        }

        /// <summary>
        /// Ignores the assigned value.
        /// </summary>
        public int OriginalNumber
        {
            set { }
        }
        /// <summary>
        /// The row's own visibility always follows the value, but the four boxes are switched too
        /// only when a GetActiveColumn subscriber exists.
        /// </summary>
        public bool FocusSafeVisible
		{
			set
			{
				if( this.Visible == value )
				{
					return;
				}
				this.Visible = value;
                if (GetActiveColumn != null)
                {
                    IEditBox[] ebs = { SourceCell, SourceExampleCell, TargetCell, TargetExampleCell };
                    foreach (IEditBox eb in ebs)
                    {
                        (eb as Control).Visible = value;
                    }
                }
            }
		}
		#endregion
        /// <summary>
        /// p is in row coordinates. The source side also covers the also and original labels while
        /// they are shown. Points outside all four boxes give None.
        /// </summary>
        public SourceOrTargetOrExamplesSide SideBelow(Point p)
        {
            SourceOrTargetOrExamplesSide ret = SourceOrTargetOrExamplesSide.None;
            if( (SourceCell as Control).Bounds.Contains(p) || (HasAlsoRow && lblAlso.Bounds.Contains(p)) || (HasOrigRow && lblOrig.Bounds.Contains(p)) )
            {
                ret = SourceOrTargetOrExamplesSide.SourceSide;
            }
            else if( (TargetCell as Control).Bounds.Contains(p) )
            {
                ret = SourceOrTargetOrExamplesSide.TargetSide;
            }
            else if ( (SourceExampleCell as Control).Bounds.Contains(p) )
            {
                ret = SourceOrTargetOrExamplesSide.SourceExampleSide;
            }
            else if( (TargetExampleCell as Control).Bounds.Contains(p) )
            {
                ret = SourceOrTargetOrExamplesSide.TargetExampleSide;
            }
            return ret;
        }

        /// <summary>
        /// Widest of the four localized status names plus 4 pixels. It reuses lblWidthTest, whose
        /// text is left as the last name measured.
        /// </summary>
        private int StatusWidth()
        {
            int w = 0;
            lblWidthTest.Text = Common.RentaZoResourceManager.Instance.GetString("TEX.CandidateStatus.Candidate");
            w = Math.Max(w, lblWidthTest.PreferredWidth);
            lblWidthTest.Text = Common.RentaZoResourceManager.Instance.GetString("TEX.CandidateStatus.Accepted");
            w = Math.Max(w, lblWidthTest.PreferredWidth);
            lblWidthTest.Text = Common.RentaZoResourceManager.Instance.GetString("TEX.CandidateStatus.Dropped");
            w = Math.Max(w, lblWidthTest.PreferredWidth);
            lblWidthTest.Text = Common.RentaZoResourceManager.Instance.GetString("TEX.CandidateStatus.Hidden");
            w = Math.Max(w, lblWidthTest.PreferredWidth);
            return w + 4;
        }

        /// <summary>
        /// Goes through Data, so each check first flushes dirty edits into the candidate.
        /// </summary>
        private bool HasAlsoRow
        {
            get
            {
                return (this.Data != null && this.Data.HasMerged());
            }
        }
        
        /// <summary>
        /// True when the candidate's original source term differs from the source box's current
        /// text, for example after the user edits the term.
        /// </summary>
        private bool HasOrigRow
        {
            get
            {
                return this.Data != null && this.Data.OriginalSourceTerm.AsString(lp.SourceLangCode) != ebSource.Content.Text;
            }
        }

        #region event lblOrig_DoubleClick
        internal event EventHandler OrigLblDoubleClick;

        private void lblOrig_DoubleClick(object sender, EventArgs e)
        {
            if (OrigLblDoubleClick != null)
                OrigLblDoubleClick(this, e);
        }
        #endregion

        #region hide toggler

        /// <summary>
        /// Flips only the cached flag and the image. The candidate itself is left to the
        /// HideUnhideClicked subscriber, which receives the new value.
        /// </summary>
        private void pictureHideUnhide_Clicked()
        {
            hides = !hides;
            if (HideUnhideClicked != null)
            {
                HideUnhideClicked(this, hides);
            }
            pictureHideUnhide.Image = imageHideUnhide.Images[hides ? 0 : 1];
        }

        public delegate void HideUnhideClickedHandler(TEXCandidateRow sender, bool check);
        public event HideUnhideClickedHandler HideUnhideClicked;

        bool hides; // a cached value for speed optimization that needs to remain * internally * consistent

        #endregion

        #region internal data
        public const int SepWidth = 1;

        private bool markedSourceAsInvalid = false;
        private bool markedTargetAsInvalid = false;

        private static Color lblClrInactive = Color.FromArgb(230, 230, 230);
        private static Color lblClrActive = Color.FromArgb(250, 100, 25);

        /// <summary>
        /// The candidate shown by this row. The Data setter replaces it, and reading Data updates
        /// it in place from dirty boxes.
        /// </summary>
        private Candidate data;

        private System.ComponentModel.IContainer components;
        private Label lblWidthTest;
        private Label lblScore;
        private Label lblCount;
        private Label lblLength;
        private Label lblStatus;
        private Label lblAlso;
        private Label lblOrig;
        private Panel panel1;
        private ImageList imageHideUnhide;
        private PictureBox pictureHideUnhide;

        private MouseSB.SBH _SBH;

        private IEditBox ebSource, ebSourceExample, ebTarget, ebTargetExample;

        private bool sourceRTL, targetRTL;

        /// <summary>
        /// Language codes used for reading and writing the candidate's strings. The Data setter
        /// refreshes the target code.
        /// </summary>
        Bridarix.Utils.LangCodePair lp;
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Designer layout. The positions and sizes of the status, score, count, length, picture
        /// and also/original controls are placeholders that SetSize replaces. lblWidthTest stays
        /// hidden and is used only for text measuring. Image list slots 0 and 1 are the hide-state
        /// images chosen by the hides flag. lblOrig's double click is wired here to raise
        /// OrigLblDoubleClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TEXCandidateRow));
            this.lblWidthTest = new System.Windows.Forms.Label();
            this.lblScore = new System.Windows.Forms.Label();
            this.lblCount = new System.Windows.Forms.Label();
            this.lblLength = new System.Windows.Forms.Label();
            this.pictureHideUnhide = new System.Windows.Forms.PictureBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblAlso = new System.Windows.Forms.Label();
            this.lblOrig = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.imageHideUnhide = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureHideUnhide)).BeginInit();
            this.SuspendLayout();
            // 
            // lblWidthTest
            // 
            this.lblWidthTest.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.lblWidthTest.Location = new System.Drawing.Point(3, 47);
            this.lblWidthTest.Name = "lblWidthTest";
            this.lblWidthTest.Size = new System.Drawing.Size(28, 36);
            this.lblWidthTest.TabIndex = 4;
            this.lblWidthTest.Text = "0.";
            this.lblWidthTest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblWidthTest.Visible = false;
            // 
            // lblScore
            // 
            this.lblScore.BackColor = System.Drawing.SystemColors.Window;
            this.lblScore.Location = new System.Drawing.Point(37, 4);
            this.lblScore.Name = "lblScore";
            this.lblScore.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblScore.Size = new System.Drawing.Size(53, 36);
            this.lblScore.TabIndex = 5;
            this.lblScore.Text = "100.00";
            this.lblScore.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblCount
            // 
            this.lblCount.BackColor = System.Drawing.SystemColors.Window;
            this.lblCount.Location = new System.Drawing.Point(105, -2);
            this.lblCount.Name = "lblCount";
            this.lblCount.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblCount.Size = new System.Drawing.Size(46, 36);
            this.lblCount.TabIndex = 6;
            this.lblCount.Text = "1000";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblLength
            // 
            this.lblLength.BackColor = System.Drawing.SystemColors.Window;
            this.lblLength.Location = new System.Drawing.Point(105, -2);
            this.lblLength.Name = "lblLength";
            this.lblLength.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblLength.Size = new System.Drawing.Size(46, 36);
            this.lblLength.TabIndex = 7;
            this.lblLength.Text = "1000";
            this.lblLength.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pictureHideUnhide
            // 
            this.pictureHideUnhide.BackColor = System.Drawing.Color.White;
            this.pictureHideUnhide.Location = new System.Drawing.Point(153, 3);
            this.pictureHideUnhide.Name = "pictureHideUnhide";
            this.pictureHideUnhide.Size = new System.Drawing.Size(17, 19);
            this.pictureHideUnhide.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureHideUnhide.TabIndex = 8;
            this.pictureHideUnhide.TabStop = false;
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.lblStatus.Location = new System.Drawing.Point(182, 3);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(28, 36);
            this.lblStatus.TabIndex = 8;
            this.lblStatus.Text = "C";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblAlso
            // 
            this.lblAlso.AutoEllipsis = true;
            this.lblAlso.AutoSize = true;
            this.lblAlso.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.lblAlso.Location = new System.Drawing.Point(226, 52);
            this.lblAlso.MaximumSize = new System.Drawing.Size(28, MaximumAlsoOrigHeightInPixels);
            this.lblAlso.Name = "lblAlso";
            this.lblAlso.Size = new System.Drawing.Size(27, 26);
            this.lblAlso.TabIndex = 9;
            this.lblAlso.Text = "Also: ";
            this.lblAlso.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAlso.Visible = false;
            // 
            // lblOrig
            // 
            this.lblOrig.AutoEllipsis = true;
            this.lblOrig.AutoSize = true;
            this.lblOrig.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.lblOrig.Location = new System.Drawing.Point(226, 23);
            this.lblOrig.MaximumSize = new System.Drawing.Size(28, MaximumAlsoOrigHeightInPixels);
            this.lblOrig.Name = "lblOrig";
            this.lblOrig.Size = new System.Drawing.Size(28, 26);
            this.lblOrig.TabIndex = 10;
            this.lblOrig.Text = "Original: ";
            this.lblOrig.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblOrig.Visible = false;
            this.lblOrig.DoubleClick += new System.EventHandler(this.lblOrig_DoubleClick);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Location = new System.Drawing.Point(6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(520, 74);
            this.panel1.TabIndex = 11;
            // 
            // imageHideUnhide
            // 
            this.imageHideUnhide.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageHideUnhide.ImageStream")));
            this.imageHideUnhide.TransparentColor = System.Drawing.Color.Transparent;
            this.imageHideUnhide.Images.SetKeyName(0, "Tex_Hide_BASE.png");
            this.imageHideUnhide.Images.SetKeyName(1, "Tex_Hide_DISABLE.png");
            // 
            // TEXCandidateRow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.lblWidthTest);
            this.Controls.Add(this.lblScore);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.pictureHideUnhide);
            this.Controls.Add(this.lblLength);
            this.Controls.Add(this.lblOrig);
            this.Controls.Add(this.lblAlso);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.panel1);
            this.Name = "TEXCandidateRow";
            this.Size = new System.Drawing.Size(529, 83);
            ((System.ComponentModel.ISupportInitialize)(this.pictureHideUnhide)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
