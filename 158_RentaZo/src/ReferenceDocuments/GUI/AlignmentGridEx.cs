/*
 * Implements a two-column alignment grid that shows source and target segments side by side, one
 * row per alignment pair, and draws the links between them. Visual rows come from the base
 * GridContainer through CreateRow, InitRowFromData and DisposeRow, and each row's events are
 * turned into grid behaviour or passed on as this control's own events. Shared state is the active
 * column plus a separate selection range, an anchor (base) index and an active index for each
 * column, and every change ends with refreshVisibleRows, which pushes the SelState snapshot to the
 * visible rows. Mouse handling in OnMouseMsg covers column switching, Shift-extend, drag selection
 * across rows with auto-scroll, and the context menu. OnPaint then overlays link lines coloured by
 * link type and confidence, plus section-break markers.
 */
using System;
using System.Windows.Forms;
using RentaZo.Utils.Gui;
using RentaZo.ApplicationFramework;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Languages;
using System.Drawing.Drawing2D;
using RentaZo.Controls;
using Bridarix.Utils;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using Language = RentaZo.Languages.Language;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;


namespace RentaZo.ReferenceDocuments.GUI
{
    /// <summary>
    /// Grid control whose rows are AlignmentRow controls bound to AlignmentGUIRowData, and whose
    /// selection is tracked separately for the source and target columns.
    /// </summary>
    [NonLocalized]
    [DesignerCategory("Component")]
    public class AlignmentGridEx : GridContainer<AlignmentGUIRowData, AlignmentRow>
    {
        /// <summary>
        /// Raised each time the active column flips between Source and Target, by a Tab press, a
        /// click or a drop on the other side.
        /// </summary>
        public delegate void ColumnChangedHandler();
        public event ColumnChangedHandler ColumnChanged;

        /// <summary>
        /// When test is true, a handler is only asked whether it would handle the key. When test is
        /// false, it performs the navigation and returns whether it did.
        /// </summary>
        public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
        public event GridNavigationKeyHandler GridNavigationKey;

        /// <summary>
        /// Passed on from the rows. The selection is reset to the active row first unless the right
        /// mouse button is held.
        /// </summary>
        public delegate void PosFormatChangedHandler();
        public event PosFormatChangedHandler PosFormatChanged;

        /// <summary>
        /// Passed on unchanged from every row's SelectionChanged event.
        /// </summary>
        public delegate void SelectionChangedHandler();
        public event SelectionChangedHandler SelectionChanged;

        /// <summary>
        /// Passed on from the rows with the originating row control as sender, so listeners can
        /// tell which row produced the undo item.
        /// </summary>
        public delegate void UndoRedoChangedHandler(Control sender, IUndoRedoItem urItem);
        public event UndoRedoChangedHandler UndoRedoChanged;

        /// <summary>
        /// Ten-bucket quantile used by drawLinks to pick the colour of automatic links from each
        /// row's Confidence value.
        /// </summary>
        public Quantile Decile { get { return decile; } }
        private Quantile decile = new Quantile(10);

        #region Init
        /// <summary>
        /// At design time the constructor returns before subscribing to the global graphics-change
        /// event. Dispose still unsubscribes, and removing a handler that was never added does
        /// nothing.
        /// </summary>
        public AlignmentGridEx()
        {
            InitializeComponent();

            if (DesignHelper.IsDesigning())
                return;

            TheGridGraphicsProvider.GridGraphicsChanged += onAlignmentGridGraphicsChanged;
            activeColumn = SourceOrTarget.Source;
        }

         #region Fields

        #region Capture

        /// <summary>
        /// Capture fields hold row numbers for a drag in progress, with -1 meaning none. captureS
        /// and captureT are the rows where a drag started in the source or target column. captureS2
        /// and captureT2 hold the first row reached in the opposite column, which becomes the
        /// anchor there. All four are reset on mouse up.
        /// </summary>
        private int captureS = -1;
        private int captureS2 = -1;
        private int captureT = -1;
        private int captureT2 = -1;

        #endregion

        /// <summary>
        /// Starts as true, so rows are read-only until a caller clears it.
        /// </summary>
        private bool readOnly = true;
        #endregion

        /// <summary>
        /// Changing the value rebuilds the rows around the active row, because rows only pick up
        /// ReadOnly in InitRowFromData. Setting the same value again does nothing.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    Rebuild(ActiveRowNum);
                }
            }
        }

        /// <summary>
        /// Unhooks the grid from the static graphics provider, so the provider holds no reference
        /// to a disposed control and no longer calls it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }

                TheGridGraphicsProvider.GridGraphicsChanged -= onAlignmentGridGraphicsChanged;
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            BackColor = Color.FromArgb(240, 240, 240);
        }

        #region IGridContainer members

        // Managing the visual rows (without subscribing the derived class to the events of the visual rows)

        protected override AlignmentRow CreateRow()
        {
            // The language pair is taken from srcLang and trgLang as they are when the row is
            // created, so those setters must be assigned before rows are built for the new
            // languages to take effect.
            AlignmentRow result = new AlignmentRow(new LanguagePair(srcLang, trgLang));

            // Every handler attached here is detached one-for-one in DisposeRow. A handler added
            // in one method must be removed in the other, or recycled rows would fire twice or
            // keep the grid alive.
            result.TabPressed += row_TabPressed;
            result.GetActiveColumn += row_GetActiveColumn;
            result.CaretRunOutAtTop += OnCaretRunOutAtTop;
            result.CaretRunOutAtBottom += OnCaretRunOutAtBottom;
            result.GridNavigationKey += row_GridNavigationKey;
            result.PosFormatChanged += row_PosFormatChanged;
            result.SelectionChanged += row_SelectionChanged;
            result.UndoRedoChanged += row_UndoRedoChanged;

            return result;
        }

        /// <summary>
        /// Called whenever a row is bound to data, so settings that live on the grid are copied
        /// onto the row here.
        /// </summary>
        protected override void InitRowFromData(AlignmentRow row)
        {
            row.ReadOnly = ReadOnly;

            // sometimes events are lost. Let's set graphics providers and appearance before set selection state
            row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, trgLang, TheGridGraphicsProvider.Targets.NonTranslatable);
            // The target provider is requested with the language arguments swapped relative to the
            // source provider, so each cell gets a provider for its own language first.
            row.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(trgLang, srcLang, TheGridGraphicsProvider.Targets.NonTranslatable);
            row.AppearanceOptions = TranslationGridAppearance.Instance;

            // The selection snapshot is applied last, after providers and appearance are in place,
            // as the comment above requires.
            row.SetSelState(SelState);
        }

        /// <summary>
        /// Unsubscribes before Dispose so that no row event reaches the grid while the row is being
        /// torn down.
        /// </summary>
        protected override void DisposeRow(AlignmentRow row)
        {
            row.TabPressed -= row_TabPressed;
            row.GetActiveColumn -= row_GetActiveColumn;
            row.CaretRunOutAtTop -= OnCaretRunOutAtTop;
            row.CaretRunOutAtBottom -= OnCaretRunOutAtBottom;
            row.GridNavigationKey -= row_GridNavigationKey;
            row.PosFormatChanged -= row_PosFormatChanged;
            row.SelectionChanged -= row_SelectionChanged;
            row.UndoRedoChanged -= row_UndoRedoChanged;
            row.Dispose();
        }

        /// <summary>
        /// Source and target languages are write-only through SrcLang and TrgLang. They feed row
        /// creation and every graphics provider lookup.
        /// </summary>
        private Language srcLang;
        private Language trgLang;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Language SrcLang { set { srcLang = value; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Language TrgLang { set { trgLang = value; } }

        /// <summary>
        /// Pushes the current SelState to the visible rows plus one extra row on each side, clamped
        /// to the valid range. For example, with visible rows 3 to 8 and 20 rows in all, rows 2 to
        /// 9 are refreshed. Rows that GetRow returns as null are skipped.
        /// </summary>
        private void refreshVisibleRows()
        {
            int minIX = Math.Max(0, FirstVisibleRow - 1), maxIX = Math.Min(LastVisibleRow + 1, RowCount - 1);
            for (int i = minIX; i <= maxIX; i++)
            {
                AlignmentRow row = GetRow(i);
                if (row != null)
                    row.SetSelState(SelState);
            }
        }

        /// <summary>
        /// Collapses the selection in the active column to the single row ix by setting its base,
        /// insertion point and active index together. The other column's selection is left
        /// unchanged.
        /// </summary>
        private void activateOneSegment(int ix)
        {
            if (ActiveColumn == SourceOrTarget.Source)
            {
                SelectionBaseS = SelectionInsS = activeSIX = ix;
            }
            else
            {
                SelectionBaseT = SelectionInsT = activeTIX = ix;
            }
        }

        /// <summary>
        /// The base class may dispose the grid while activating, so the method stops there rather
        /// than touching the selection of a disposed control.
        /// </summary>
        protected override void ActivateRow(int ix)
        {
            base.ActivateRow(ix);

            if (IsDisposed)
                return;

            activateOneSegment(ix);
            refreshVisibleRows();
        }
        #endregion

        #region Drag & Drop events

        /// <summary>
        /// After the base drop handling, the active column switches to the side the drop landed on
        /// and the selection collapses to the dragged row.
        /// </summary>
        protected override void OnDragDrop(object sender, DragEventArgs drgevent, bool sink)
        {
            // A drag & drop operation is ending
            AlignmentRow sourceRow = sender as AlignmentRow;
            // The side under the drop point is read before base.OnDragDrop runs, so it reflects
            // the pointer position at the moment of the drop.
            SourceOrTargetSide dropToTargetSide = SideBelow(PointToClient(new Point(drgevent.X, drgevent.Y)));
            base.OnDragDrop(sender, drgevent, sink);
            columnChanged(dropToTargetSide, sourceRow.RowNumber, false);
        }

        protected override void OnDragOver(object sender, DragEventArgs drgevent, bool sink)
        {
            base.OnDragOver(sender, drgevent, sink);
        }
        #endregion

        #region GridAlignment members

        /// <summary>
        /// The setter only stores the value. It raises no ColumnChanged event and refreshes no
        /// rows, unlike the internal switches.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SourceOrTarget ActiveColumn
        {
            get { return activeColumn; }
            set { activeColumn = value; }
        }

        /// <summary>
        /// Switches the active column only when the clicked side is the other column. A side of
        /// None, or the side already active, changes nothing. When it does switch, it raises
        /// ColumnChanged, collapses the selection to rowNumber unless keepSelection is set, and
        /// refreshes the rows.
        /// </summary>
        private void columnChanged(SourceOrTargetSide side, int rowNumber, bool keepSelection)
        {
            if (side == SourceOrTargetSide.Source && activeColumn == SourceOrTarget.Target ||
                side == SourceOrTargetSide.Target && activeColumn == SourceOrTarget.Source)
            {
                activeColumn = activeColumn == SourceOrTarget.Source ? SourceOrTarget.Target : SourceOrTarget.Source;

                if (ColumnChanged != null)
                    ColumnChanged();

                if (!keepSelection)
                    activateOneSegment(rowNumber);

                refreshVisibleRows();
            }
        }

        /// <summary>
        /// Tab always toggles the column, without checking the side under the pointer. The
        /// selection in the new column then collapses to the row where Tab was pressed.
        /// </summary>
        private void row_TabPressed(Control sender)
        {
            AlignmentRow row = sender as AlignmentRow;
            activeColumn = activeColumn == SourceOrTarget.Source ? SourceOrTarget.Target : SourceOrTarget.Source;

            if (ColumnChanged != null)
                ColumnChanged();

            activateOneSegment(row.RowNumber);
            refreshVisibleRows();
        }

        /// <summary>
        /// Rows call this to learn which of their two cells is currently active.
        /// </summary>
        private SourceOrTarget row_GetActiveColumn()
        {
            return activeColumn;
        }

        /// <summary>
        /// The base grid navigation is tried first, and the caller's GridNavigationKey handler only
        /// when the base does not take the key. A test call changes nothing and only returns
        /// whether the key would be handled.
        /// </summary>
        private bool row_GridNavigationKey(KeyEventArgs e, bool test)
        {
            int oldRow = -1;

            if (!test)
            {
                // Captured before navigation moves the active row, so a Shift key can extend the
                // selection from the old row to the new one.
                oldRow = ActiveRowNum;
            }

            if (OnGridNavigationKey(e, test))
            {
                if (!test)
                {
                    handleKeyBoardSelection(oldRow, ActiveRowNum);
                }

                return true;
            }

            if (GridNavigationKey != null)
                return GridNavigationKey(e, test);
            else
                return false;
        }

        private void row_PosFormatChanged()
        {
            // PosFormatChanged is fired by the row. GridAlignment KEEPS the current column if the right button is pressed
            if ((Control.MouseButtons & MouseButtons.Right) != MouseButtons.Right)
            {
                // When nothing is pressed or only the left button is pressed PosFormatChanged is caused but the current column SHOULD BE CHANGED to the edit bos which changes the pos format
                activateOneSegment(ActiveRowNum);
                refreshVisibleRows();
            }

            // Raised in every case, including when the right button held the current selection in
            // place.
            if (PosFormatChanged != null)
                PosFormatChanged();
        }

        private void row_SelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged();
        }

        private void row_UndoRedoChanged(Control sender, IUndoRedoItem urItem)
        {
            if (UndoRedoChanged != null)
                UndoRedoChanged(sender, urItem);
        }

        /// <summary>
        /// Runs through InvokeHelper.SyncInvoke on this control. It reassigns fresh source and
        /// target providers to every row that GetRow returns, then recalculates the layout because
        /// the new graphics may change row heights.
        /// </summary>
        private void onAlignmentGridGraphicsChanged()
        {
            InvokeHelper.SyncInvoke(this, () =>
            {
                for (int i = 0; i != RowCount; i++)
                {
                    if (GetRow(i) != null)
                    {
                        GetRow(i).SrcGraphicsProvider =
                           TheGridGraphicsProvider.GetProvider(srcLang, trgLang, TheGridGraphicsProvider.Targets.NonTranslatable);
                        GetRow(i).TrgGraphicsProvider =
                            TheGridGraphicsProvider.GetProvider(trgLang, srcLang, TheGridGraphicsProvider.Targets.NonTranslatable);
                    }
                }

                _RecalcLayout();
            });
        }
        #endregion

        /// <summary>
        /// A row counts as impossible when it has no segment in the active column (index -1). For
        /// example, with the Target column active and TIx equal to -1, the row is impossible.
        /// </summary>
        protected override bool ImpossibleRow(int rowIX)
        {
            AlignmentGUIRowData rowdata = dataBinder[rowIX];

            return (activeColumn == SourceOrTarget.Source ? rowdata.SIx : rowdata.TIx) == -1;
        }
        #endregion

        #region Mouse events

        /// <summary>
        /// Maps a grid-client point to the row under it and asks that row which cell the point
        /// falls in. Points that are not over any row give None.
        /// </summary>
        public SourceOrTargetSide SideBelow(Point p)
        {
            // returns the translation grid column we are over
            // returns SourceOrTargetSide.None if there is no column on that point
            SourceOrTargetSide result = SourceOrTargetSide.None;
            int ix = ItemBelowIX(p);
            if (ix != -1)
            {
                AlignmentRow row = GetRow(ix);
                // Converts through screen coordinates because each row has its own client
                // coordinate space.
                Point p2 = row.PointToClient(PointToScreen(p));
                result = row.SideBelow(p2);
            }

            return result;
        }

        /// <summary>
        /// The base handler runs first and can consume the message. Sink messages drive column
        /// switching, Shift-extend and drag selection. Non-sink mouse-up messages handle clicks on
        /// a row's S/T labels. A return of true stops delivery to the controls beneath.
        /// </summary>
        public override bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
        {
            // returns true to stop messages to controls beneath

            AlignmentRow row = sender as AlignmentRow;

            if (row == null)
                return true; // last change, shouldn't be here

            // Drag-select issue below
            SourceOrTargetSide sots = SideBelow(e.Location);
            // end Drag-select

            //
            // Common stuff
            //
            if (base.OnMouseMsg(sender, ref e, m, sink))
                return true;
            // When the base handler flags SkipDerived, the message is passed on without any of the
            // grid-specific handling below.
            if (this.SBH.SkipDerived)
                return false;

            if (this.IsDisposed)
                return true;

            if (sink)
            {
                if (m == MouseSB.Msg.Down)
                {
                    // The selection in the new column is kept when the press is not the left
                    // button or Shift is held. A plain left click collapses it to the clicked row.
                    columnChanged(sots, row.RowNumber, e.Button != MouseButtons.Left || ModifierKeys == Keys.Shift);

                    // A Shift-click extends the selection from the active column's base to the
                    // clicked row and ends handling, so no drag capture starts.
                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        int newRow = row.RowNumber;
                        int oldRow = SelectionBase;

                        ActivateRow(newRow);
                        handleKeyBoardSelection(oldRow, newRow);

                        return true;
                    }

                    // A drag capture in the source column starts only for an unmodified press
                    // while Source is active. Every other down message records the row in
                    // captureT.
                    if (activeColumn == SourceOrTarget.Source && ModifierKeys == Keys.None)
                        captureS = row.RowNumber;
                    else
                        captureT = row.RowNumber;
                }

                // Drag selection is tracked only while no modifier key is held.
                if (m == MouseSB.Msg.Move && ModifierKeys == Keys.None)
                {
                    // Shows the selection cursor as soon as either column holds a capture.
                    if (captureT != -1 || captureS != -1)
                    {
                        this.Cursor = MouseSB.Data.Instance.selCursor;
                    }

                    // The source capture is dropped when the move message comes from a row other
                    // than the one where the drag started.
                    if (row.RowNumber != captureS)
                        captureS = -1;

                    #region DragSelectSource

                    // Source-started drag. Once the pointer leaves the start row by more than one
                    // line height, the drag turns from text selection inside the cell into
                    // row-range selection.
                    if (captureS != -1)
                    {
                        Point ptNow = e.Location;

                        // Auto-scroll is re-enabled once the pointer is back in the middle band or
                        // right at the edge. For example, with Top 0 and Bottom 400 it is
                        // re-enabled for Y between 25 and 375, or below 3, or above 397. The min
                        // and max against the midpoint keep the band from inverting on a short
                        // grid.
                        if (ptNow.Y >= Math.Min(Top + 25, (Top + Bottom) / 2) && ptNow.Y <= Math.Max(Bottom - 25, (Top + Bottom) / 2)
                            || ptNow.Y < Top + 3 || ptNow.Y > Bottom - 3)
                            DisableAutoScroll = false;

                        // Auto Scroll
                        if (!DisableAutoScroll)
                        {
                            // Scrolls one row per move message while the pointer is within 10
                            // pixels of the top edge, or within 10 pixels of the bottom edge as
                            // checked next. For example, with Top 0 and Bottom 400, Y below 10
                            // scrolls up and Y above 390 scrolls down.
                            if (ptNow.Y < Math.Min(Top + 10, (Top + Bottom) / 2))
                                UpOne();

                            if (ptNow.Y > Math.Max(Bottom - 10, (Top + Bottom) / 2))
                                DownOne();
                        }
                        // End Auto Scroll

                        int ix = ItemBelowIX(ptNow);
                        // One line height of slack keeps small vertical jitter inside a cell from
                        // being taken as a row drag.
                        int lh = row.SourceCell.LineHeight;

                        // For example, with the captured row's bounds from 100 to 140 and a line
                        // height of 16, the drag counts as moved when the pointer is over a
                        // different row and Y is above 156 or below 84.
                        bool moved = captureS != ix && (ptNow.Y > GetRow(captureS).Bounds.Bottom + lh || ptNow.Y < GetRow(captureS).Bounds.Top - lh);

                        if (ix != -1)
                        {
                            // rowSelectionS stays true until mouse up, so after the first real
                            // move the drag keeps selecting rows even if the pointer returns to
                            // the start row.
                            if (moved || rowSelectionS)
                            {
                                rowSelectionS = true;

                                // Discards any character selection left in the start cell, so that
                                // only the row range remains selected.
                                row.SourceCell.ClearSelection();

                                AlignmentRow rowBelow = GetRow(ix);

                                if (rowBelow != null)
                                {
                                    Point pt = rowBelow.PointToClient(PointToScreen(e.Location));
                                    SourceOrTargetSide side = rowBelow.SideBelow(pt);

                                    if (side == SourceOrTargetSide.Source)
                                    {
                                        // Dragging within the source column selects source rows
                                        // from the start row to the row under the pointer.
                                        this.SetSelectedRange(SourceOrTarget.Source, row.RowNumber, ix);
                                        refreshVisibleRows();
                                    }
                                    else if (side == SourceOrTargetSide.Target)
                                    {
                                        // The first target row reached while dragging from the
                                        // source becomes the fixed anchor and the active target
                                        // row. Later moves extend the target range from that
                                        // anchor.
                                        if (captureT2 == -1)
                                        {
                                            activeTIX = ix;
                                            captureT2 = ix;
                                        }

                                        this.SetSelectedRange(SourceOrTarget.Target, captureT2, ix);
                                        refreshVisibleRows();
                                    }
                                }

                                // Returning true keeps the rows underneath from also treating the
                                // move as a text selection.
                                return true;
                            }
                        }
                    }
                    #endregion

                    #region DragSelectTarget

                    // Mirror of the source drag above, started from the target column. It fills
                    // captureS2 and activeSIX when the pointer crosses into the source column.
                    if (row.RowNumber != captureT)
                        captureT = -1;

                    if (captureT != -1)
                    {
                        Point ptNow = e.Location;

                        if (ptNow.Y >= Math.Min(Top + 25, (Top + Bottom) / 2) && ptNow.Y <= Math.Max(Bottom - 25, (Top + Bottom) / 2)
                            || ptNow.Y < Top + 3 || ptNow.Y > Bottom - 3)
                            DisableAutoScroll = false;

                        // Auto Scroll
                        if (!DisableAutoScroll)
                        {
                            if (ptNow.Y < Math.Min(Top + 10, (Top + Bottom) / 2))
                                UpOne();

                            if (ptNow.Y > Math.Max(Bottom - 10, (Top + Bottom) / 2))
                                DownOne();
                        }
                        // End Auto Scroll

                        int ix = ItemBelowIX(ptNow);
                        int lh = row.SourceCell.LineHeight;

                        // Same movement test as for the source drag, measured against the target
                        // capture row.
                        bool moved = captureT != ix && (ptNow.Y > GetRow(captureT).Bounds.Bottom + lh || ptNow.Y < GetRow(captureT).Bounds.Top - lh);

                        if (ix != -1)
                        {
                            if (moved || rowSelectionT)
                            {
                                rowSelectionT = true;

                                row.TargetCell.ClearSelection();

                                AlignmentRow rowBelow = GetRow(ix);

                                if (rowBelow != null)
                                {
                                    Point pt = rowBelow.PointToClient(PointToScreen(e.Location));
                                    SourceOrTargetSide side = rowBelow.SideBelow(pt);

                                    if (side == SourceOrTargetSide.Target)
                                    {
                                        SetSelectedRange(SourceOrTarget.Target, row.RowNumber, ix);
                                        refreshVisibleRows();
                                    }
                                    else if (side == SourceOrTargetSide.Source)
                                    {
                                        // The first source row reached becomes the anchor for the
                                        // source range, matching captureT2 in the source-started
                                        // case.
                                        if (captureS2 == -1)
                                        {
                                            activeSIX = ix;
                                            captureS2 = ix;
                                        }

                                        SetSelectedRange(SourceOrTarget.Source, captureS2, ix);
                                        refreshVisibleRows();
                                    }
                                }

                                return true;
                            }
                        }
                    }
                    #endregion
                }

                // Mouse up ends every drag: all four captures and both row-selection flags are
                // cleared before the right-click handling below.
                if (m == MouseSB.Msg.Up)
                {
                    captureS = -1;
                    captureT = -1;
                    captureS2 = -1;
                    captureT2 = -1;
                    rowSelectionS = false;
                    rowSelectionT = false;

                    if (e.Button == MouseButtons.Right)
                    {
                        // !!! Stop event if sourceSelection is done, seems that there is no way to invoke context menu
                        // (as it does with multiple selection in other controls)
                        // !!! However, there is a way !
                        // It seems that only starting a selection from the row being actually right-clicked causes the strange behaviour.

                        // Switch to the column that has the edit bar visible, if only the header was right clicked do not switch but show context menu anyway
                        if (sots != SourceOrTargetSide.None && (row.ActiveEB as Control).Visible && !row.Selected)
                        {
                            activateOneSegment(ActiveRowNum);
                            refreshVisibleRows();
                        }

                        // The context menu is shown at the pointer whenever one is assigned, even
                        // when only a header was right-clicked.
                        if (ContextMenuStrip != null)
                        {
                            ContextMenuStrip.Show(PointToScreen(e.Location));
                        }
                    }

                    return false;
                }
            }
            // ! (sink)
            else
            {
                #region not sink

                // This section handles selecting in the LblS label
                if (m == MouseSB.Msg.Up)
                {
                    // Label clicks set the range in the clicked column. A plain click then also
                    // activates the row, while Shift keeps the active row so the range extends
                    // from the existing base.
                    if (e.Button == MouseButtons.Left)
                    {
                        bool shift = (Control.ModifierKeys == Keys.Shift);

                        // LblClickedS is checked first, so a row reporting both label flags is
                        // treated as a source-label click.
                        if (row.LblClickedS)
                            SelectionClick(SourceOrTarget.Source, row.RowNumber, shift);
                        else if (row.LblClickedT)
                            SelectionClick(SourceOrTarget.Target, row.RowNumber, shift);

                        if (!shift)
                            ActivateRow((sender as AlignmentRow).RowNumber);
                    }
                }
                #endregion
            }

            return false;
        }

        /// <summary>
        /// Links are drawn after the base paint so they appear on top of the rows.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            drawLinks(e.Graphics);
        }

        /// <summary>
        /// Draws one mark per visible row according to its link type. Rows with only one segment
        /// are drawn only for CrossLink: a magenta curve when CrossPair points to another row, and
        /// a red stub ending in a small circle otherwise. Auto links are straight lines coloured by
        /// Decile, Confirmed links are dark blue, and any section head gets an orange break line.
        /// </summary>
        private void drawLinks(Graphics g)
        {
            const float curviness = 80;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The i != -1 test stops the loop at once when FirstVisibleRow reports -1, meaning
            // there are no visible rows.
            for (int i = FirstVisibleRow; i != -1 && i <= LastVisibleRow; i++)
            {
                AlignmentRow row = GetRow(i);

                if (row != null)
                {
                    // Rows that have both segments skip the CrossLink branch and fall through to
                    // the Auto or Confirmed cases.
                    if (row.Data.SIx == -1 || row.Data.TIx == -1)
                    {
                        if (row.Data.Type == AlignmentLinkType.CrossLink)
                        {
                            // CrossPair is the row index of the partner segment, with -1 meaning
                            // no partner.
                            if (row.Data.CrossPair != -1)
                            {
                                Point spt = new Point();
                                Point tpt = new Point();
                                int cix = row.Data.CrossPair;
                                if (row.Data.SIx != -1)
                                {
                                    spt = PointToClient(row.PointToScreen(row.LinkPointS));
                                    // When the partner row is visible, the curve ends at its
                                    // target link point. If that row is null, the row is skipped.
                                    if (cix >= FirstVisibleRow && cix <= LastVisibleRow)
                                    {
                                        AlignmentRow crow = GetRow(cix);
                                        if (crow == null)
                                            continue;
                                        tpt = PointToClient(crow.PointToScreen(crow.LinkPointT));
                                    }
                                    else
                                    {
                                        // When the partner is scrolled out of view, the curve ends
                                        // at the grid's top edge (partner above) or bottom edge
                                        // (partner below), at the horizontal middle, converted
                                        // from parent to grid coordinates.
                                        tpt.X = Left + row.Width / 2;
                                        tpt.Y = cix < FirstVisibleRow ? Top : Bottom;
                                        tpt = PointToClient(Parent.PointToScreen(tpt));
                                    }
                                } // other side.
                                else
                                {
                                    // For a row with only a target segment, a curve is prepared
                                    // only when the partner is off-screen. A visible partner row
                                    // draws that link from its own source side.
                                    if (row.Data.TIx != -1)
                                    {
                                        if (!(cix >= FirstVisibleRow && cix <= LastVisibleRow))
                                        {
                                            spt.X = Left + row.Width / 2;
                                            spt.Y = cix < FirstVisibleRow ? Top : Bottom;
                                            spt = PointToClient(Parent.PointToScreen(spt));
                                            tpt = PointToClient(row.PointToScreen(row.LinkPointT));
                                        }
                                    }
                                }


                                // Drawing is limited to the cases that set both endpoints above,
                                // so a target-only row with a visible partner draws nothing.
                                if (row.Data.SIx != -1 || (row.Data.TIx != -1 && !(cix >= FirstVisibleRow && cix <= LastVisibleRow)))
                                using (Pen pen = new Pen(Color.Magenta, 2))
                                {

                                    // The control points are pushed 32 pixels (80 × 0.4) to the
                                    // right of the source point and to the left of the target
                                    // point, which gives an S-shaped curve.
                                    Point sptminus = spt;
                                    sptminus.X += (int)(curviness * .4f);
                                    Point tptminus = tpt;
                                    tptminus.X -= (int)(curviness * .4f);
                                    g.DrawBezier(pen, spt, sptminus, tptminus, tpt);
                                }
                            }
                            else
                            {
                                // An unpaired segment is shown as a short red stub ending in a
                                // 6-pixel circle that points toward the missing side.
                                using (Pen pen = new Pen(Color.Red, 2))
                                {
                                    int rad = 3;

                                    if (row.Data.SIx == -1)
                                    {
                                        Point pt = PointToClient(row.PointToScreen(row.LinkPointT));
                                        Point ptmod = pt;
                                        // With curviness 80 and radius 3, the stub length is 80/4
                                        // − 6 = 14 pixels, and the circle sits just beyond its
                                        // end.
                                        ptmod.X -= (int)(curviness / 4) - 2 * rad;
                                        g.DrawLine(pen, pt, ptmod);
                                        Rectangle rct = new Rectangle(ptmod.X - 2 * rad, ptmod.Y - rad, 2 * rad, 2 * rad);
                                        g.DrawEllipse(pen, rct);
                                    }
                                    else
                                    {
                                        Point spt = PointToClient(row.PointToScreen(row.LinkPointS));
                                        Point sptmod = spt;
                                        sptmod.X += (int)(curviness / 4) - 2 * rad;
                                        g.DrawLine(pen, spt, sptmod);
                                        Rectangle crct = new Rectangle(sptmod.X, sptmod.Y - rad, 2 * rad, 2 * rad);
                                        g.DrawEllipse(pen, crct);
                                    }
                                }
                            }
                        }
                    }
                    else if (row.Data.Type == AlignmentLinkType.Auto)
                    {
                        // Automatic links are drawn only when the row has a link index, that is,
                        // when LIx is not -1.
                        if (row.Data.LIx != -1)
                        {
                            float lineWidth = 2f;

                            // Decile.Color maps the row's confidence to one of the ten quantile
                            // colours, and the Pen is disposed after each line.
                            using (Pen pen = new Pen(Decile.Color(row.Data.Confidence), lineWidth))
                            {
                                g.DrawLine(pen, PointToClient(row.PointToScreen(row.LinkPointS)), PointToClient(row.PointToScreen(row.LinkPointT)));
                            }
                        }
                    }
                    else if (row.Data.Type == AlignmentLinkType.Confirmed)
                    {
                        // Confirmed links use a fixed dark blue line of the same width as
                        // automatic links.
                        using (Pen pen = new Pen(Color.DarkBlue, 2))
                        {
                            g.DrawLine(pen, PointToClient(row.PointToScreen(row.LinkPointS)), PointToClient(row.PointToScreen(row.LinkPointT)));
                            
                        }                        
                    }
                    // Section heads are checked for every row, whatever the link type, so a break
                    // line can be drawn on top of a link.
                    if (row.Data.SectionHead)
                    {
                        using (Pen pen = new Pen(Color.Orange, 4))
                        {
                            // The 4-pixel orange line runs across the whole row, at the middle of
                            // the row's section-break area.
                            Point spt = new Point(row.Left, row.SectionBreakHeight / 2 - 1);
                            Point tpt = new Point(row.Right, row.SectionBreakHeight / 2 - 1);
                            g.DrawLine(pen, PointToClient(row.PointToScreen(spt)), PointToClient(row.PointToScreen(tpt)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only extends the selection when Shift is down. It sets the active column's range from
        /// oldRow to newRow, which SetSelectedRange trims to rows that have a segment in that
        /// column.
        /// </summary>
        private void handleKeyBoardSelection(int oldRow, int newRow)
        {
            bool shift = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            if (shift)
            {
                SetSelectedRange(activeColumn, oldRow, newRow);

                refreshVisibleRows();
            }
        }

        /// <summary>
        /// Moves the caret to the nearest row above that has a segment in the active column. It
        /// clicks near the bottom of that row's edit box so the caret lands on its last line, then
        /// activates the row and extends the selection if Shift is held. The top row, or a run with
        /// no usable row above, does nothing.
        /// </summary>
        public void OnCaretRunOutAtTop(Control sender, int x)
        {
            AlignmentRow row = sender as AlignmentRow;
            int rn = row.RowNumber;
            if (rn != 0)
            {
                AlignmentRow newrow = null;
                int ix = -1;
                // Walks upward past rows whose segment in the active column is -1. The loop stops
                // at row 0 even if that row is also empty.
                while (rn > 0)
                {
                    newrow = GetRow(--rn, true);
                    ix = activeColumn == SourceOrTarget.Source ? newrow.Data.SIx : newrow.Data.TIx;
                    if (ix != -1)
                        break;
                }
                if (newrow != null && ix != -1)
                {
                    // Clicking at the height minus the edit box border places the caret on the
                    // bottom line while keeping the x position it had.
                    newrow.SimulateClick(x, newrow.Height - newrow.ActiveEB.YBorder);
                    int oldRow = SelectionBase;
                    ActivateRow(rn);
                    handleKeyBoardSelection(oldRow, rn);
                }
            }
        }

        /// <summary>
        /// Mirror of OnCaretRunOutAtTop going downward. The caret goes to the top line of the next
        /// row that has a segment in the active column, and nothing happens from the last row.
        /// </summary>
        public void OnCaretRunOutAtBottom(Control sender, int x)
        {
            AlignmentRow row = sender as AlignmentRow;
            int rn = row.RowNumber;
            if (rn != RowCount - 1)
            {
                AlignmentRow newrow = null;
                int ix = -1;
                while (rn < RowCount - 1)
                {
                    newrow = GetRow(++rn, true);
                    ix = activeColumn == SourceOrTarget.Source ? newrow.Data.SIx : newrow.Data.TIx;
                    if (ix != -1)
                        break;
                }
                if (newrow != null && ix != -1)
                {
                    // A click at the top border places the caret on the first line of the row
                    // below, at the same x.
                    newrow.SimulateClick(x, newrow.ActiveEB.YBorder);
                    int oldRow = SelectionBase;
                    ActivateRow(rn);
                    handleKeyBoardSelection(oldRow, rn);
                }
            }
        }

        #endregion

        #region Selection
        public void ClearSelection()
        {
        }

        /// <summary>
        /// Clears any character selection inside the active cell of the active column, then selects
        /// either a single row or, with Shift, the range from that column's base to rowNum.
        /// </summary>
        private void SelectionClick(SourceOrTarget st, int rowNum, bool shiftPressed)
        {
            if (ActiveColumn == SourceOrTarget.Source)
            {
                if (ActiveSRow != null && ActiveSRow.SourceCell != null)
                    ActiveSRow.SourceCell.ClearSelection();
            }
            else if (ActiveTRow != null && ActiveTRow.TargetCell != null)
            {
                ActiveTRow.TargetCell.ClearSelection();
            }

            // With Shift, the clicked column's own base is used even when the active column is the
            // other one.
            if (shiftPressed)
                SetSelectedRange(st, st == SourceOrTarget.Source ? SelectionBaseS : SelectionBaseT, rowNum);
            else
                SetSelectedRange(st, rowNum, rowNum);

            refreshVisibleRows();
        }

        /// <summary>
        /// Trims the requested range to its first and last rows that have a segment in column st,
        /// and keeps the direction of the request. For example, sb 8 and si 2 with rows 2 and 8
        /// empty but rows 3 to 7 filled gives base 7 and insertion 3. When no row in the range has
        /// a segment, the selection is left unchanged.
        /// </summary>
        public void SetSelectedRange(SourceOrTarget st, int sb, int si)
        {
            int min = -1;
            int max = -1;

            // Every index from the lower to the higher bound must exist in dataBinder, because
            // this loop does not check the bounds.
            for (int i = Math.Min(sb, si); i <= Math.Max(sb, si); i++)
            {
                int ix = st == SourceOrTarget.Source ? dataBinder[i].SIx : dataBinder[i].TIx;

                if (ix != -1)
                {
                    if (min == -1)
                        min = i;

                    max = i;
                }
            }

            if (min == -1 || max == -1)
                return;

            // If the request ran downward, the base is the lowest filled row and the insertion
            // point the highest; if upward, the reverse. When sb was greater than si, the
            // reassigned sb can equal si only when min equals max, so the result stays consistent.
            sb = sb <= si ? min : max;
            si = sb <= si ? max : min;

            if (st == SourceOrTarget.Source)
            {
                SelectionBaseS = sb;
                SelectionInsS = si;
            }
            else
            {
                SelectionBaseT = sb;
                SelectionInsT = si;
            }
        }

        /// <summary>
        /// Selects every row in the active column, trimmed to the rows that have a segment. An
        /// empty grid does nothing.
        /// </summary>
        public void SelectAll()
        {
            if (dataBinder.RowCount > 0)
            {
                SetSelectedRange(ActiveColumn, 0, dataBinder.RowCount - 1);
                refreshVisibleRows();
            }
        }

        /// <summary>
        /// A column's selection counts as empty only when both its base and its insertion index are
        /// -1.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EmptySelectionS { get { return SelectionBaseS == -1 && SelectionInsS == -1; } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EmptySelectionT { get { return SelectionBaseT == -1 && SelectionInsT == -1; } }

        /// <summary>
        /// Insertion index is the moving end of the source selection. The base is the fixed end,
        /// and the two can be in either order.
        /// </summary>
        private int selInsS;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionInsS
        {
            get { return selInsS; }
            set { selInsS = value; }
        }

        private int selInsT;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionInsT
        {
            get { return selInsT; }
            set { selInsT = value; }
        }

        /// <summary>
        /// The S/T-free members (SelectionBase, SelectionStart, SelectionEnd and SelectionLength)
        /// report whichever column is currently active.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionBase { get { return ActiveColumn == SourceOrTarget.Source ? SelectionBaseS : SelectionBaseT; } }

        private int selBaseS;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionBaseS
        {
            get { return selBaseS; }
            set { selBaseS = value; }
        }

        private int selBaseT;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionBaseT
        {
            get { return selBaseT; }
            set { selBaseT = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStart { get { return ActiveColumn == SourceOrTarget.Source ? SelectionStartS : SelectionStartT; } }
        /// <summary>
        /// Start and end are ordered from base and insertion, so start is never greater than end,
        /// whichever way the selection was made.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStartS { get { return Math.Min(selBaseS, selInsS); } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStartT { get { return Math.Min(selBaseT, selInsT); } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionEnd { get { return ActiveColumn == SourceOrTarget.Source ? SelectionEndS : SelectionEndT; } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionEndS { get { return Math.Max(selBaseS, selInsS); } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionEndT { get { return Math.Max(selBaseT, selInsT); } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLength { get { return ActiveColumn == SourceOrTarget.Source ? SelectionLengthS : SelectionLengthT; } }
        /// <summary>
        /// Counts rows inclusively: base 3 and insertion 7 give 5. An empty selection gives 0.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLengthS { get { return (!EmptySelectionS) ? (Math.Abs(selBaseS - selInsS) + 1) : 0; } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLengthT { get { return (!EmptySelectionT) ? (Math.Abs(selBaseT - selInsT) + 1) : 0; } }
        #endregion
        #region selection changing
        #region join source with target
        /// <summary>
        /// Returns the range of segment indexes in the active column that a join covering rows
        /// startIdx to endIdx would use. When the range covers only one segment, it reaches forward
        /// to the next segment so that there is something to join with. Out values of -1 mean no
        /// segment was found.
        /// </summary>
        public void GetJoinableSegmentIdxRange(int startIdx, int endIdx, out int first, out int last)
        {
            AlignmentRow row = GetRow(startIdx);

            first = ActiveColumn == SourceOrTarget.Source ? dataBinder[startIdx].SIx : dataBinder[startIdx].TIx;
            last = ActiveColumn == SourceOrTarget.Source ? dataBinder[endIdx].SIx : dataBinder[endIdx].TIx;

            // When neither end row has a segment in the active column, the first row at or after
            // startIdx with a link index is used. Its segment index becomes both first and last.
            if (first == -1 && last == -1)
            {
                int i = startIdx;
                while (i < RowCount)
                {
                    if (dataBinder[i].LIx != -1)
                        break;
                    i++;
                }

                if (i < RowCount)
                {
                    first = ActiveColumn == SourceOrTarget.Source ? dataBinder[i].SIx : dataBinder[i].TIx;
                    last = first;
                }
            }

            // A single-segment range is widened to include the next row's segment. For example, if
            // row endIdx has SIx 7 and the next row has SIx 8, the range becomes 7 to 8.
            if (first == last && endIdx != RowCount - 1)
            {
                int newLast = ActiveColumn == SourceOrTarget.Source ? dataBinder[endIdx + 1].SIx : dataBinder[endIdx + 1].TIx;
                if (newLast == -1)
                {
                    // If the next row has neither a segment in this column nor a link, the scan
                    // goes on to the first later linked row and takes its index as last. A next
                    // row that is linked but empty in this column leaves last unchanged.
                    if (dataBinder[endIdx + 1].LIx == -1)
                    {
                        int i = endIdx + 1;
                        while (i < RowCount)
                        {
                            if (dataBinder[i].LIx != -1)
                                break;
                            i++;
                        }
                        if (i < RowCount)
                        {
                            last = ActiveColumn == SourceOrTarget.Source ? dataBinder[i].SIx : dataBinder[i].TIx;
                            return;
                        }
                    }
                }
                else
                    last = newLast;
            }
        }

        /// <summary>
        /// Applies the join range calculation to the active column's current ordered selection.
        /// </summary>
        public void GetJoinableSegmentIdxRangeForCurrentSelection(out int first, out int last)
        {
            GetJoinableSegmentIdxRange(this.SelectionStart, this.SelectionEnd, out first, out last);
        }
        #endregion
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActiveSIX { get { return activeSIX; } }

        /// <summary>
        /// Gives the row control for the active source index, or whatever GetRow returns when that
        /// row is not materialised.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AlignmentRow ActiveSRow { get { return GetRow(activeSIX, true); } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActiveTIX { get { return activeTIX; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AlignmentRow ActiveTRow { get { return GetRow(activeTIX, true); } }

        /// <summary>
        /// Snapshot of both columns' active index and ordered selection range, which is what rows
        /// receive through SetSelState. Assigning a snapshot runs each range through
        /// SetSelectedRange, then sets the active indexes and refreshes the visible rows.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SelState SelState
        {
            get
            {
                return new SelState(ActiveSIX,
                                             SelectionStartS,
                                             SelectionEndS,
                                             ActiveTIX,
                                             SelectionStartT,
                                             SelectionEndT);
            }
            set
            {
                // Because the range goes through SetSelectedRange, an assigned range can be
                // trimmed or ignored when its rows have no segments. The active index is stored
                // exactly as given.
                SetSelectedRange(SourceOrTarget.Source, value.sb, value.si);
                activeSIX = value.sa;

                SetSelectedRange(SourceOrTarget.Target, value.tb, value.ti);
                activeTIX = value.ta;

                refreshVisibleRows();
            }
        }

        #region data members
        /// <summary>
        /// Set while a drag has turned into row-range selection in the source or target column, and
        /// cleared on mouse up.
        /// </summary>
        private bool rowSelectionS;
        private bool rowSelectionT;

        /// <summary>
        /// Column that keyboard, caret and selection operations apply to. It is set to Source in
        /// the constructor.
        /// </summary>
        private SourceOrTarget activeColumn;

        /// <summary>
        /// Active source and target row indexes. They are moved together with the selection by
        /// activateOneSegment and the drag code, and are read by ActiveSRow and ActiveTRow.
        /// </summary>
        private int activeSIX;
        private int activeTIX;
        #endregion
        #endregion


    }
}
