/*
 * Grid of ImageTranscribingRowControl rows over ImageItem data, built on GridContainer and acting
 * as host for a Sel1Policy that tracks a row selection range. It keeps one active column, Source
 * or Target, that every row reads back through a callback; Tab in a row or mouse movement over the
 * other side flips it and raises ColumnChanged. Row events for navigation keys, POS format, text
 * selection and lock changes are forwarded as the grid's own events. Rows get graphics providers
 * built from srcLang when initialized and again whenever the shared graphics provider reports a
 * change, so SrcLang must be set before any row is created. Mouse handling shows the context menu,
 * turns label clicks into row selection, and in pinned mode moves the cursor after a click.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Web;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using Settings = RentaZo.Controls.Application.UserSettings.LookupSettings;
using ImmSettings = RentaZo.Translation.ImmersiveEditorSettings;
using ActiveRowBehaviors = RentaZo.Controls.Application.UserSettings.ActiveRowBehaviors;
using RentaZo.Controls.EditBox;
using RentaZo.Languages;
using System.ComponentModel;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.ImageLocalization
{
    /// <summary>
    /// A grid in which the user transcribes the text of images.
    /// </summary>
    [NonLocalized]
    [DesignerCategory("Component")]
    class ImageTranscribingGrid : GridContainer<ImageItem, ImageTranscribingRowControl>, ISel1PolicyHost<ImageItem, ImageTranscribingRowControl>
    {
        #region Fields

        /// <summary>
        /// Side that currently takes edits in every row; rows query it through row_GetActiveColumn
        /// rather than keeping their own copy.
        /// </summary>
        private SourceOrTarget activeColumn = SourceOrTarget.Target;

        /// <summary>
        /// Language of the transcript; CreateRow reads its LangCode and every graphics provider
        /// request passes it as both languages.
        /// </summary>
        private Languages.Language srcLang;

        /// <summary>
        /// Selection range policy created with this grid as host; InitRowFromData and the mouse and
        /// key handlers read and change its range.
        /// </summary>
        private Sel1Policy<ImageItem, ImageTranscribingRowControl> sel1;

        /// <summary>
        /// Mouse position inside the row it moved over in pinned mode, in that row's coordinates;
        /// Point.Empty means no position is stored, and a left-button up on neither side uses and
        /// then resets it.
        /// </summary>
        private Point rowOffset = Point.Empty;

        private RentaZo.Controls.Application.UserSettings.ActiveRowBehaviors activeRowBehavior;
        /// <summary>
        /// Set when the mouse moves over an inactive row in pinned mode with no modifier keys held;
        /// cleared by the next left-button up that is not a label click.
        /// </summary>
        private bool pinnedRelocated;

        #endregion

        public Sel1Policy<ImageItem, ImageTranscribingRowControl> Sel1
        {
            get
            {
                return sel1;
            }
        }
        #region Initialize

        public ImageTranscribingGrid()
        {
            InitializeComponent();

            // Created after InitializeComponent and before any rows exist, since InitRowFromData
            // reads its selection range.
            sel1 = new Sel1Policy<ImageItem, ImageTranscribingRowControl>(this);
            activeColumn = SourceOrTarget.Target;
            // While subscribed, the shared provider's event keeps a reference to this grid;
            // Dispose removes the handler.
            TheGridGraphicsProvider.GridGraphicsChanged += new TheGridGraphicsProvider.GridGraphicsChangedHandler(onTranslationGridGraphicsChanged);
        }
        
        private void InitializeComponent()
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Performs custom resource freeing.
        /// </summary>
        /// Unsubscribes from static events.
        /// <param name="disposing">Indicates that the object is being disposed of by the GC or by <c>.Dispose()</c>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();

                TheGridGraphicsProvider.GridGraphicsChanged -= new TheGridGraphicsProvider.GridGraphicsChangedHandler(onTranslationGridGraphicsChanged);
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Public members

        /// <summary>
        /// Represents a method that handles grid navigation key events.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        /// <param name="test">If <c>true</c> only <see cref="KeyEventArgs.Handled"/> should be set if the event is handled, don't represent navigation.</param>
        /// <returns><c>true</c> if the keystroke has been handled.</returns>
        public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
        /// <summary>
        /// Navigation key notifier.
        /// </summary>
        public event GridNavigationKeyHandler GridNavigationKey;
        /// <summary>
        /// Force save active row requested.
        /// </summary>
        public event Bridarix.Utils.Delegates.SimpleDelegate ForceSaveActiveRow;
        /// <summary>
        /// POS/morph analysis format or POS count request change.
        /// </summary>
        public event Bridarix.Utils.Delegates.SimpleDelegate PosFormatChanged;
        /// <summary>
        /// Text selection changes.
        /// </summary>
        public event Bridarix.Utils.Delegates.SimpleDelegate SelectionChanged;

        public event Bridarix.Utils.Delegates.SimpleDelegate ColumnChanged;

        public delegate void LockedChangedHandler(ImageItem sender, bool locked);
        /// <summary>
        /// Event is raised when somebody changes the 'Locked' column of an image.
        /// </summary>
        public event LockedChangedHandler LockedChanged;

        /// <summary>
        /// Returns a reference to the active row's active edit box.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEditBox ActiveEditBox
        {
            get
            {
                // No active row means no edit box, so callers must handle null.
                if (base.ActiveRow == null)
                    return null;
                return base.ActiveRow.ActiveEB;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SourceOrTarget ActiveColumn
        {
            get { return activeColumn; }
            set { activeColumn = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Languages.Language SrcLang
        {
            set
            {
                this.srcLang = value;
            }
        }

        #endregion

        #region ActiveRow - Anchor rules

        public RentaZo.Controls.Application.UserSettings.ActiveRowBehaviors ActiveRowBehavior
        {
            get { return activeRowBehavior; }
            // Each behavior picks an anchor mode and anchor row; the current row is then
            // reactivated and layout recalculated so the view follows the new rule at once.
            // Assigning the current value does nothing.
            set
            {
                if (activeRowBehavior == value)
                    return;

                activeRowBehavior = value;
                switch (activeRowBehavior)
                {
                    case ActiveRowBehaviors.Stretching:
                        AnchorMode = AnchorModes.Top;
                        // Example: if row 4 is the first visible row but its Top is -10, the
                        // anchor becomes row 5, the first row shown whole. A FirstVisibleRow of -1
                        // is left as the anchor unchanged.
                        AnchorIX = FirstVisibleRow;
                        //if the first row is missing then pass through to the next
                        if (FirstVisibleRow != -1 && GetRow(FirstVisibleRow).Top < 0)
                            AnchorIX++;
                        break;
                    case ActiveRowBehaviors.Pinned:
                        AnchorMode = AnchorModes.Bottom;
                        // Pinned keeps the active row at the bottom anchor, Centered keeps it in
                        // the vertical middle; both anchor on the active row rather than the first
                        // visible row.
                        AnchorIX = ActiveRowNum;
                        break;
                    case ActiveRowBehaviors.Centered:
                        AnchorMode = AnchorModes.MiddleV;
                        AnchorIX = ActiveRowNum;
                        break;
                }

                ActivateRow(ActiveRowNum);
                _RecalcLayout();
            }
        }

        #endregion

        #region implement GridContainer methods

        /// <summary>
        /// Create a row control.
        /// </summary>
        /// <returns>Returns the new view object.</returns>
        protected override ImageTranscribingRowControl CreateRow()
        {
            // srcLang is dereferenced here, so creating a row before SrcLang is set throws. Each
            // new row shares the single appearance instance and has its events routed to this
            // grid's handlers.
            ImageTranscribingRowControl v = new ImageTranscribingRowControl(srcLang.LangCode)
            {
                AppearanceOptions = TranslationGridAppearance.Instance
            };
            v.TabPressed += new TabPressedHandler(row_TabPressed);
            v.GetActiveColumn += new ImageTranscribingRowControl.GetActiveColumnEventHandler(row_GetActiveColumn);
            v.GridNavigationKey += new ImageTranscribingRowControl.GridNavigationKeyHandler(row_GridNavigationKey);
            v.CaretRunOutAtTop += new ImageTranscribingRowControl.CaretRunOutAtTopHandler(this.OnCaretRunOutAtTop);
            v.CaretRunOutAtBottom += new ImageTranscribingRowControl.CaretRunOutAtBottomHandler(this.OnCaretRunOutAtBottom);
            v.PosFormatChanged += new ImageTranscribingRowControl.PosFormatChangedHandler(this.row_PosFormatChanged);
            v.SelectionChanged += new ImageTranscribingRowControl.SelectionChangedHandler(this.row_SelectionChanged);
      v.LockedChanged += new ImageTranscribingRowControl.LockedChangedHandler(row_LockedChanged);

            return v;
        }

        /// <summary>
        /// Free resources of this object, then tell the row to free resources.
        /// </summary>
        /// <param name="row">The row to be freed.</param>
        protected override void DisposeRow(ImageTranscribingRowControl row)
        {
            // C# removes a delegate that matches by target and method, so these new delegate
            // instances detach the handlers added in CreateRow; the transcript cell's spelling
            // provider is then cleared and the row disposed.
            row.TabPressed -= new TabPressedHandler(row_TabPressed);
            row.GetActiveColumn -= new ImageTranscribingRowControl.GetActiveColumnEventHandler(row_GetActiveColumn);
            row.GridNavigationKey -= new ImageTranscribingRowControl.GridNavigationKeyHandler(row_GridNavigationKey);
            row.CaretRunOutAtTop -= new ImageTranscribingRowControl.CaretRunOutAtTopHandler(this.OnCaretRunOutAtTop);
            row.CaretRunOutAtBottom -= new ImageTranscribingRowControl.CaretRunOutAtBottomHandler(this.OnCaretRunOutAtBottom);
            row.PosFormatChanged -= new ImageTranscribingRowControl.PosFormatChangedHandler(this.row_PosFormatChanged);
            row.SelectionChanged -= new ImageTranscribingRowControl.SelectionChangedHandler(this.row_SelectionChanged);

            ((IEditSpellingSink)row.TranscriptCell).SpellingProvider = null;
            row.Dispose();
        }

        /// <summary>
        /// Initialize a view with data.
        /// </summary>
        /// <param name="row">View object to initialize.</param>
        protected override void InitRowFromData(ImageTranscribingRowControl row)
        {
            // Transcript and instruction cells get providers requested with the same arguments:
            // srcLang for both languages and the Source target.
            row.TranscriptGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, srcLang, TheGridGraphicsProvider.Targets.Source);
            row.InstructionGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, srcLang, TheGridGraphicsProvider.Targets.Source);
            row.AppearanceOptions = RentaZo.Controls.TranslationGridAppearance.Instance;

            // A row is marked selected when its number lies in the inclusive selection range; with
            // start 2 and end 4, rows 2, 3 and 4 are selected.
            row.Selected= (row.RowNumber>=Sel1.SelectionStart) &&
                (row.RowNumber<=Sel1.SelectionEnd);

            Settings lukSettings = Settings.Instance;
            ImmSettings immSetts = ImmSettings.Instance;
        }

        #endregion

        #region TranslationGridRow Midiators

        private SourceOrTarget row_GetActiveColumn()
        {
            // One shared value answers every row, so a single toggle changes the active column in
            // all of them.
            return activeColumn;
        }

        private void row_ForceSaveData()
        {
            ForceSaveActiveRow.Invoke();
        }

        private void row_TabPressed(Control sender)
        {
            // Tab always flips between Source and Target, whichever side the mouse is on.
            activeColumn = (activeColumn == SourceOrTarget.Source) ? SourceOrTarget.Target : SourceOrTarget.Source;

            if (ColumnChanged != null)
                ColumnChanged();

            // This is a hack to refresh the rows in the current document...
            this.ActiveRow.Refresh();
        }//row_TabPressed()

        private bool row_GridNavigationKey(System.Windows.Forms.KeyEventArgs e, bool test)
        {
            // The old row number is only captured for a real keystroke; in test mode it stays -1
            // and is never passed on.
            int oldRowNum = -1;
            if (!test)
            {
                oldRowNum = ActiveRowNum;
            }
            // The base grid gets the key first; only when it handles it and this is not a test is
            // the selection extended from the old active row to the new one.
            if (base.OnGridNavigationKey(e, test))
            {

                if (!test)
                {
                    Sel1.HandleKeyBoardSelection(oldRowNum, ActiveRowNum);
                }
                return true;
            }

            // Keys the base grid does not handle go to GridNavigationKey subscribers; with none
            // subscribed the key is reported as not handled.
            return GridNavigationKey != null && GridNavigationKey(e, test);
        }//row_GridNavigationKey()

        void row_PosFormatChanged()
        {
            if (PosFormatChanged != null)
                PosFormatChanged();
        }

        void row_SelectionChanged()
        {
            if (this.SelectionChanged != null)
                this.SelectionChanged();
        }
        #endregion

        #region Event handlers

        void columnChanged(SourceOrTargetSide side)
        {
            // The column flips only when the mouse is over the side that is not active; a side of
            // None never flips it. Example: mouse over Source while Target is active makes Source
            // active.
            if (((side == SourceOrTargetSide.Source) && (activeColumn == SourceOrTarget.Target))
                || ((side == SourceOrTargetSide.Target) && (activeColumn == SourceOrTarget.Source)))
            {
                activeColumn = activeColumn == SourceOrTarget.Source ? SourceOrTarget.Target : SourceOrTarget.Source;

                if (ColumnChanged != null)
                    ColumnChanged();

                // This is a hack to refresh the rows in the current document...
                this.ActiveRow.Refresh();
            }
        }

        private void onTranslationGridGraphicsChanged()
        {
            // The update runs through InvokeHelper.SyncInvoke with this control, giving every
            // existing row fresh providers and recalculating layout once after the loop.
            InvokeHelper.SyncInvoke(this, new Action(() =>
            {
                for (int i = 0; i != base.RowCount; ++i)
                {
                    // An index with no row control is skipped.
                    if (GetRow(i) != null)
                    {
                        GetRow(i).TranscriptGraphicsProvider = TheGridGraphicsProvider.GetProvider(
                                                            srcLang,
                                                            srcLang,
                                                            TheGridGraphicsProvider.Targets.Source);

                        GetRow(i).InstructionGraphicsProvider = TheGridGraphicsProvider.GetProvider(
                                                           srcLang,
                                                           srcLang,
                                                           TheGridGraphicsProvider.Targets.Source);
                    }
                }
                _RecalcLayout();
            }));
        }//onTranslationGridGraphicsChanged()

        void row_LockedChanged(ImageItem img, bool locked)
        {
          // Changes made to the cell are still editable until we save them
          FlushRow(this.ActiveRowNum);

          if (LockedChanged != null)
          {
            // Subscribers are told only after FlushRow has run on the active row.
            LockedChanged(img, locked);
          }
        }
        #endregion

        #region Utility functions

        /// <summary>
        /// Identifies side below a mouse location.
        /// </summary>
        /// <seealso cref="ImageTranscribingRowControl.SideBelow"/>
        public SourceOrTargetSide SideBelow(Point p)
        {
            // Returns None when no item lies under the point or no row control exists for it;
            // otherwise the point goes from grid coordinates through screen coordinates into the
            // row's own coordinates.
            SourceOrTargetSide ret = SourceOrTargetSide.None;
            ImageTranscribingRowControl row = null;
            int ix = ItemBelowIX(p);
            if (ix != -1)
                row = GetRow(ix);
            if (row != null)
            {
                Point c = row.PointToClient(PointToScreen(p));
                ret = row.SideBelow(c);
            }
            return ret;
        }

        #endregion

        #region Mouse handling

        public override bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
        {
            // The side under the mouse is worked out before the early checks and reused by the
            // Move and Up branches.
            var row = sender as ImageTranscribingRowControl;
            SourceOrTargetSide sideBelow = SideBelow(e.Location);

            // Messages from anything other than a row are reported handled, then the base grid
            // gets its turn; SBH.SkipDerived makes this return false without the handling below,
            // and a disposed grid reports handled.
            if (row == null)
                return true;

            if (base.OnMouseMsg(sender, ref e, m, sink))
                return true;

            if (SBH.SkipDerived)
                return false;

            if (IsDisposed)
                return true;

            switch (m)
            {
                case MouseSB.Msg.Move:
                    if (sink)
                    {
                        // During a sunk move the active column follows the side under the mouse.
                        columnChanged(sideBelow);

                        // A middle-button move with the left button up only puts focus back in the
                        // active edit box.
                        if ((e.Button == MouseButtons.Middle) && ((Control.MouseButtons & MouseButtons.Left) == 0))
                        {
                            if (ActiveEditBox != null)
                                ActiveEditBox.SetFocus();
                            return true;
                        }

                        // Records where in an inactive row the mouse moved, so the next
                        // left-button up can put the cursor back there.
                        if ((Control.ModifierKeys == Keys.None)
                            && ActiveRowBehavior == ActiveRowBehaviors.Pinned
                            && !row.Active)
                        {
                            pinnedRelocated = true;
                            rowOffset = row.PointToClient(PointToScreen(e.Location));
                        }
                    }

                    break;
                case MouseSB.Msg.Down:
                    if (sink)
                    {
                        if (e.Button == MouseButtons.Right)
                        {
                            // Right-clicking outside the selection clears it; right-clicking a
                            // selected row keeps it, and the context menu opens at the mouse.
                            if (!row.Selected)
                            {
                                Sel1.ClearSelection();
                            }
                            if (ContextMenuStrip != null)
                            {
                                ContextMenuStrip.Show(PointToScreen(e.Location));
                            }
                        }
                    }
                    break;
                case MouseSB.Msg.Up:
                    if (!sink)
                    {
                        if (e.Button == MouseButtons.Left)
                        {
                            if (row.LblClicked)
                            {
                                // Holding Shift extends the selection to the clicked row;
                                // otherwise the click sets a new selection.
                                Sel1.SelectionClick(row.RowNumber, ModifierKeys == Keys.Shift);

                                // Example: with the selection on rows 3 to 5 and row 7 active, the
                                // clicked row is activated so the active row is not left outside
                                // the selection.
                                if ((ActiveRowNum < Sel1.SelectionStart) ||
                                    (ActiveRowNum > Sel1.SelectionEnd))
                                {
                                    ActivateRow(row.RowNumber);
                                }
                            }
                            else
                            {
                                Sel1.ClearSelection();
                                if (pinnedRelocated)
                                {
                                    if (sideBelow != SourceOrTargetSide.None)
                                    {
                                        Point p = new Point();

                                        // Over a side, the cursor is moved to the active edit
                                        // box's caret: the caret position is taken in the edit
                                        // box's coordinates, turned into screen coordinates for
                                        // the cursor, then into grid coordinates for the rewritten
                                        // event.
                                        Win32Caret.GetCaretPos(out p);

                                        p = ((Control)row.ActiveEB).PointToScreen(p);
                                        Cursor.Position = p;
                                        p = PointToClient(p);

                                        e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
                                    }
                                    else
                                    {
                                        if (rowOffset != Point.Empty)
                                        {
                                            // Since e is passed by ref, the caller receives this
                                            // rewritten event; the stored offset is used once and
                                            // then cleared.
                                            e = new MouseEventArgs(e.Button, e.Clicks, rowOffset.X, rowOffset.Y, e.Delta);
                                            Cursor.Position = row.PointToScreen(e.Location);
                                            rowOffset = Point.Empty;
                                        }
                                    }

                                    pinnedRelocated = false;
                                    // Reports the click handled only when a pinned relocation was
                                    // pending; it is cleared in both branches.
                                    return true;
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            return false;
        }

        protected override bool OnGridMouseWheel(MouseEventArgs e)
        {
            // Returns the base grid's result and handles the wheel no further.
            if (base.OnGridMouseWheel(e))
                return true;

            return false;
        }

        #endregion
    }
}
