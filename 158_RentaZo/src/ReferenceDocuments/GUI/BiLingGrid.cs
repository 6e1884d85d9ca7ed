/*
 * Hosts a Windows Forms grid of bilingual rows, each showing a source and a target side. When the
 * grid creates and initializes rows it wires their events to handlers here. Those handlers track
 * which column is active, keep a row-range selection through a Sel1Policy, and re-raise row events
 * as the grid's own events. The source and target languages are set through write-only properties
 * and read whenever a row is created or given graphics providers. Mouse messages from rows pass
 * through OnMouseMsg to drive selection, column switching and row activation. The data binder at
 * the end adapts a BiLingDocument to the grid's binding interface, passing row reads, writes and
 * update flags straight through to the document.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;
using RentaZo.Controls.EditBox;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;

namespace RentaZo.ReferenceDocuments.GUI
{
    [NonLocalized, DesignerCategory("Component")]
    public partial class BiLingGrid : GridContainer<BiLingRowData, BiLingRow>, ISel1PolicyHost<BiLingRowData, BiLingRow>
    {
        /// <summary>
        /// Set only through the write-only SrcLang and TrgLang properties; read when a row is
        /// created, to build its LanguagePair, and whenever graphics providers are assigned.
        /// </summary>
        private Language srcLang;
        private Language trgLang;
        /// <summary>
        /// Built in the constructor with this grid as host; its range decides which rows are marked
        /// Selected and whether a position change clears the selection.
        /// </summary>
        private Sel1Policy<BiLingRowData, BiLingRow> sel1;
        public Sel1Policy<BiLingRowData, BiLingRow> Sel1 { get { return sel1; } }

        public delegate void ColumnChangedHandler();
        /// <summary>
        /// When test is true, row_GridNavigationKey neither records the old active row nor updates
        /// the selection; it only returns whether the key was handled.
        /// </summary>
        public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
        public delegate void PosFormatChangedHandler();

        // actions on the control
        public delegate void SelectionChangedHandler();
        public delegate void UndoRedoEBChangedHandler(Control sender, BiLingUndoRedoItem urItem);
        public delegate void UndoRedoStatusCtrlChangedHandler(BiLingUndoComment commentUri);
        public event GridNavigationKeyHandler GridNavigationKey;
        public event PosFormatChangedHandler PosFormatChanged;
        public event SelectionChangedHandler SelectionChanged;
        public event ColumnChangedHandler ColumnChanged;
        public event UndoRedoEBChangedHandler UndoRedoEBChanged;
        public event UndoRedoStatusCtrlChangedHandler UndoRedoStatusCtrlChanged;

        /// <summary>
        /// Read only in row_PosFormatChanged; when true, a position change keeps a non-empty
        /// selection as long as the new active row lies inside it.
        /// </summary>
        internal bool KeepSelectionIfNewRowIsInRange { get; set; }

        /// <summary>
        /// Starts as Target; Tab toggles it, and a mouse-down on the other side switches it; rows
        /// read it back through their GetActiveColumn event.
        /// </summary>
        private SourceOrTarget activeColumn = SourceOrTarget.Target;

        #region Constuctor
        public BiLingGrid()
        {
            InitializeComponent();

            sel1 = new Sel1Policy<BiLingRowData, BiLingRow>(this);
            activeColumn = SourceOrTarget.Target;

            // Subscribes to a static event; Dispose removes the handler again.
            TheGridGraphicsProvider.GridGraphicsChanged += onGridGraphicsChanged;
        }
        #endregion
        #region Private props
        private bool readOnly = true;
        #endregion
        #region Public props
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    // Rebuilds around the active row because InitRowFromData copies readOnly into
                    // each row, so existing rows would otherwise keep the old value.
                    Rebuild(ActiveRowNum);
                }
            }
        }
        #endregion
        #region Utility methods
        private void InitializeComponent()
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {

                components.Dispose();
            }
            // The handler is removed whenever disposing, so the static provider does not keep
            // a reference to this grid.
            if (disposing)
            {
                TheGridGraphicsProvider.GridGraphicsChanged -= onGridGraphicsChanged;
            }
            base.Dispose(disposing);
        }
        #region Column property
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SourceOrTarget ActiveColumn
        {
            get { return activeColumn; }
            set { activeColumn = value; }
        }
        #endregion
        #region Event handling

        private void onGridGraphicsChanged()
        {
            InvokeHelper.SyncInvoke(this, delegate ()
            {
                // Visits every row index; GetRow can yield null, and those entries are skipped;
                // they receive providers when InitRowFromData runs for them.
                for (int ix = 0; ix != RowCount; ix++)
                {
                    if (GetRow(ix) != null)
                    {
                        // The source side asks for (srcLang, trgLang) and the target side for
                        // (trgLang, srcLang), so each side's own language comes first.
                        GetRow(ix).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, trgLang, TheGridGraphicsProvider.Targets.DocumentProofing);
                        GetRow(ix).TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(trgLang, srcLang, TheGridGraphicsProvider.Targets.DocumentProofing);
                    }
                }

                // Lays the grid out once, after every row has its new providers.
                _RecalcLayout();
            });
        }

        /// <summary>
        /// Switches only when the side clicked differs from the active column. Example:
        /// activeColumn is Target and side is Source, so it becomes Source and ColumnChanged fires.
        /// A click on the active side, or side None, changes nothing.
        /// </summary>
        private void columnChanged(SourceOrTargetSide side)
        {
            if ((side == SourceOrTargetSide.Source && activeColumn == SourceOrTarget.Target)
                || (side == SourceOrTargetSide.Target && activeColumn == SourceOrTarget.Source))
            {
                activeColumn = (activeColumn == SourceOrTarget.Source) ? SourceOrTarget.Target : SourceOrTarget.Source;

                if (ColumnChanged != null)
                {
                    ColumnChanged();
                }
            }
        }

        private void row_TabPressed(Control sender)
        {
            // Unlike columnChanged, Tab always toggles and always raises ColumnChanged.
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

        /// <summary>
        /// The base grid gets the key first; if it handles the key outside test mode, the selection
        /// follows the move from the old active row to the new one. Otherwise the key goes to the
        /// external GridNavigationKey subscribers, and the result is false if there are none.
        /// </summary>
        private bool row_GridNavigationKey(KeyEventArgs e, bool test)
        {
            // Stays -1 in test mode, where the selection is not touched.
            int oldActiveRowNum = -1;
            if (!test)
            {
                oldActiveRowNum = ActiveRowNum;
            }

            if (OnGridNavigationKey(e, test))
            {
                if (!test)
                {
                    Sel1.HandleKeyBoardSelection(oldActiveRowNum, ActiveRowNum);
                }
                return true;
            }

            if (GridNavigationKey != null)
            {
                return GridNavigationKey(e, test);
            }
            return false;
        }

        private void row_PosFormatChanged()
        {
            // Skipped while the right button is held, so a right click, which opens the context
            // menu in OnMouseMsg, leaves the selection as it is.
            if ((Control.MouseButtons & System.Windows.Forms.MouseButtons.Right) != System.Windows.Forms.MouseButtons.Right)
            {
                // Example: start 5 and length 3 give a range over rows 5 to 7; an active row of 6
                // keeps the selection, while row 9 clears it.
                bool keepSelection = KeepSelectionIfNewRowIsInRange && !Sel1.EmptySelection && IntRange.CreateFromStartLength(Sel1.SelectionStart, Sel1.SelectionLength).Contains(ActiveRowNum);

                if (!keepSelection)
                    Sel1.ClearSelection();
            }

            if (PosFormatChanged != null)
            {
                PosFormatChanged();
            }
        }

        private void row_SelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged();
        }

        #endregion
        #region GridContainer overrides

        /// <summary>
        /// Re-raises a row's undo/redo change as the grid's UndoRedoEBChanged; nothing happens
        /// without subscribers.
        /// </summary>
        private void row_UndoRedoChanged(Control sender, BiLingUndoEBItem urItem)
        {
            if (UndoRedoEBChanged != null)
            {
                UndoRedoEBChanged(sender, urItem);
            }
        }
        /// <summary>
        /// Re-raises a row's status-control edit as UndoRedoStatusCtrlChanged.
        /// </summary>
        public void row_AfterStatusCtrlEdit(BiLingUndoComment commentUri)
        {
            if (UndoRedoStatusCtrlChanged != null)
            {
                UndoRedoStatusCtrlChanged(commentUri);
            }
        }

        /// <summary>
        /// Hooks every row event here, and DisposeRow removes the same set. TagDefinition is
        /// different: InitRowFromData adds it and DeInitRowFromData removes it, so it follows each
        /// data binding rather than the row's lifetime.
        /// </summary>
        protected override BiLingRow CreateRow()
        {
            // The LanguagePair is fixed at creation, so later changes to SrcLang or TrgLang reach
            // existing rows only through their graphics providers.
            BiLingRow row = new BiLingRow(new LanguagePair(srcLang, trgLang));
                row.AppearanceOptions = TranslationGridAppearance.Instance;
                row.TabPressed += row_TabPressed;
                row.GetActiveColumn += row_GetActiveColumn;
                row.GridNavigationKey += row_GridNavigationKey;
                row.CaretRunOutAtTop += OnCaretRunOutAtTop;
                row.CaretRunOutAtBottom += OnCaretRunOutAtBottom;
                row.PosFormatChanged += row_PosFormatChanged;
                row.SelectionChanged += row_SelectionChanged;
                row.UndoRedoChanged += row_UndoRedoChanged;
                row.AfterStatusCtrlEdit += row_AfterStatusCtrlEdit;


                return row;
        }

        protected override void InitRowFromData(BiLingRow row)
        {
            row.ReadOnly = readOnly;
            row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(srcLang, trgLang, TheGridGraphicsProvider.Targets.DocumentProofing);
            row.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(trgLang, srcLang, TheGridGraphicsProvider.Targets.DocumentProofing);
            row.AppearanceOptions = TranslationGridAppearance.Instance;
            // The range is inclusive at both ends. Example: start 3 and end 5 mark rows 3, 4 and 5
            // as selected.
            row.Selected = ((row.RowNumber >= Sel1.SelectionStart) && (row.RowNumber <= Sel1.SelectionEnd));
            row.TagDefinition += row_TagDefinition;



        }

        protected override void DisposeRow(BiLingRow row)
        {
            row.TabPressed -= row_TabPressed;
            row.GetActiveColumn -= row_GetActiveColumn;
            row.GridNavigationKey -= row_GridNavigationKey;
            row.CaretRunOutAtTop -= OnCaretRunOutAtTop;
            row.CaretRunOutAtBottom -= OnCaretRunOutAtBottom;

            row.PosFormatChanged -= row_PosFormatChanged;
            row.SelectionChanged -= row_SelectionChanged;
            row.UndoRedoChanged -= row_UndoRedoChanged;
            row.AfterStatusCtrlEdit -= row_AfterStatusCtrlEdit;
            // The row is disposed only after all grid handlers are removed.
            row.Dispose();
        }

        protected override void DeInitRowFromData(BiLingRow row)
        {
            // The base de-initialization runs first; then the TagDefinition handler added in
            // InitRowFromData is removed.
            base.DeInitRowFromData(row);

            row.TagDefinition -= row_TagDefinition;
        }
        #endregion
        #region Language properties
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Language SrcLang { set { srcLang = value; } }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Language TrgLang { set { trgLang = value; } }
        #endregion
        #region IEditedGrid Members
        /// <summary>
        /// Finds the row under a point in grid coordinates, converts the point to that row's
        /// coordinates by way of the screen, and asks the row for its side. The result is None when
        /// no row is there.
        /// </summary>
        public SourceOrTargetSide SideBelow(Point p)
        {
            SourceOrTargetSide value = SourceOrTargetSide.None;

            BiLingRow row = null;
            int rowIX = ItemBelowIX(p);
            if (rowIX != -1)
            {
                row = GetRow(rowIX);
            }

            if (row != null)
            {
                Point rowP = row.PointToClient(PointToScreen(p));
                value = row.SideBelow(rowP);
            }

            return value;
        }

        /// <summary>
        /// Tries to handle a mouse message. 
        /// 
        /// In case this is called through the sink, e.g. from
        /// another grid if that grid does not know about
        /// this grid, then the item properties are for
        /// the row on which the message happened, in that
        /// other grid. (See: EventPropagator Class, sink parameter.)
        /// </summary>
        /// <param name="sender">Who sent (== was the target of) the mouse event.</param>
        /// <param name="e">Mouse event arguments.</param>
        /// <param name="m">Which event the mouse sent.</param>
        /// <param name="sink">Where the message came from: direct (by 'Listen'), or from sink (that is, a sigle event sender was used for all the rows.)</param>
        /// <returns></returns>
        public override bool OnMouseMsg(object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
        {
            BiLingRow row = sender as BiLingRow;
            // Computed from e.Location in this grid's coordinates, before the sender is checked.
            SourceOrTargetSide side = SideBelow(e.Location);

            // A sender that is not a BiLingRow is reported as handled, so no further processing
            // happens.
            if (row == null)
            {
                return true;
            }

            // The base grid gets the first chance at the message; if it handles it, nothing below
            // runs.
            if (base.OnMouseMsg(sender, ref e, m, sink))
            {
                return true;
            }

            if (SBH.SkipDerived)
            {
                return false;
            }
            if (IsDisposed)
            {
                return true;
            }

            // Sink path: a selection drag takes priority. Otherwise a mouse-down switches the
            // column toward the side under the pointer, and a right-button release clears the
            // selection unless this row is selected, then shows the context menu at the pointer.
            if (sink)
            {
                if (Sel1.SelectionDrag(row, e.Location, m))
                {
                    return true;
                }
                else if (m == MouseSB.Msg.Down)
                {
                    columnChanged(side);
                }
                else if (m == MouseSB.Msg.Up && e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    if (!row.Selected)
                    {
                        Sel1.ClearSelection();
                    }
                    if (ContextMenuStrip != null)
                        ContextMenuStrip.Show(PointToScreen(e.Location));
                }
            }
            else
            {
                // Direct path: a left-down on the row's label starts or extends the selection,
                // extending it when Shift is held. A left-down anywhere else in the row clears the
                // selection and activates that row.
                if (m == MouseSB.Msg.Down && e.Button == MouseButtons.Left)
                {
                    if (row.LblClicked)
                    {
                        Sel1.SelectionClick(row.RowNumber, Control.ModifierKeys == Keys.Shift);
                        // if we have a single segment selected, it should set it active (it can happen if we selected it by dragging the mouse)
                        if (ActiveRowNum < Sel1.SelectionStart || ActiveRowNum > Sel1.SelectionEnd)
                        {
                            ActivateRow(row.RowNumber);
                        }
                    }
                    else
                    {
                        Sel1.ClearSelection();
                        ActivateRow(row.RowNumber);
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Follows binder, then document, then storage service, and returns null as soon as any
        /// link is missing.
        /// </summary>
        private TagDefinition row_TagDefinition()
        {
            BiLingGridDataBinder dg = dataBinder as BiLingGridDataBinder;
            if (dg == null) return null;
            if (dg.doc == null) return null;
            if (dg.doc.DocumentStorageService == null) return null;
            return dg.doc.DocumentStorageService.TagDefinition;
        }

        /// <summary>
        /// Clears the selection before moving the active row, and sets ActiveRowNum directly
        /// instead of calling ActivateRow.
        /// </summary>
        public void SetToPreviewSegment(int ix)
        {
            Sel1.ClearSelection();
            ActiveRowNum = ix;
        }
    }

    /// <summary>
    /// Exposes a BiLingDocument through IGridDataBinder; every member passes straight through to
    /// the document with no caching of its own.
    /// </summary>
    public class BiLingGridDataBinder : IGridDataBinder<BiLingRowData>
    {
        internal BiLingDocument doc;

        #region IGridDataBinder Members
        public event IGridDataBinderDataUpdatedHandler DataUpdated;
        #endregion

        #region Constructor
        public BiLingGridDataBinder(BiLingDocument doc)
        {
            this.doc = doc;
        }
        #endregion

        #region IGridDataBinder Members

        public int RowCount { get { return doc.RowCount; } }
        /// <summary>
        /// One more than RowCount; for example, 10 rows give 11.
        /// </summary>
        public int MaxRowNumber { get { return doc.RowCount + 1; } }
        /// <summary>
        /// Identity mapping: the grid's row index is the document's row index, for example 4 maps
        /// to 4.
        /// </summary>
        public int GetOriginalRowNumber(int row)
        {
            return row;
        }

        #region indexer

        public BiLingRowData this[int rowIX]
        {
            get { return doc.GetDataRow(rowIX); }
            set { doc.SetDataRow(rowIX, value); }
        }

        #endregion

        #region cache management

        /// <summary>
        /// Saves the whole document, passing true to SaveDocument.
        /// </summary>
        public void ForceSaveData()
        {
            doc.SaveDocument(true);
        }
        
        /// <summary>
        /// Reports the document's per-row update flag; ClearUpdateFlag resets it to false for one
        /// row.
        /// </summary>
        public bool IsRowUpdated(int row)
        {
            return doc.GetRowUpdated(row);
        }

        public void ClearUpdateFlag(int row)
        {
            doc.SetRowUpdated(row, false);
        }
        public void DataUpdateReadyOnView()
        {
            // we do not display new matches in grids
        }


        /// <summary>
        /// Raises DataUpdated with false; nothing happens if no one is subscribed.
        /// </summary>
        public void UpdateView()
        {
            if (DataUpdated != null)
            {
                DataUpdated(false);
            }
        }
        #endregion

        #endregion
    }
}
