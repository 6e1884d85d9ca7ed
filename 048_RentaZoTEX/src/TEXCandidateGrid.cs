namespace RentaZo.TEX
{
using ApplicationFramework;
using Controls;
using Controls.Application.UserSettings;
using Controls.EditBox;
using Bridarix.Utils;
using Languages;
using Language = RentaZo.Languages.Language;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using RentaZo.TEX.Data;
using RentaZo.Common;
using TheGridGraphicsProvider = RentaZo.Controls.TheGridGraphicsProvider;
using System.Drawing;

using RentaZo.Utils.Gui;

/// <summary>Grid displaying the candidates of the currently active TEX session.</summary>
[NonLocalized]
[DesignerCategory("Component")]
public class TEXCandidateGrid : GridContainer<RentaZo.TEX.Data.Candidate, TEXCandidateRow>,
    ISelMPolicyHost<RentaZo.TEX.Data.Candidate, TEXCandidateRow>
{
    #region Private data
    private Language srcLang = null;
    private Language trgLang = null;
    private SourceOrTargetOrExamples activeColumn;
    private SelMPolicy<RentaZo.TEX.Data.Candidate, TEXCandidateRow> selm = null;
    private ActiveRowBehaviors activeRowBehavior = ActiveRowBehaviors.Centered;
    private bool readOnly = false;

    /// <summary>
    /// Row number to activate once the mouse message has finished bubbling; -1 means none.
    /// </summary>
    private int toActivate = -1;
    #endregion

    /// <summary>The selection policy of the grid.</summary>
    public SelMPolicy<RentaZo.TEX.Data.Candidate, TEXCandidateRow> SelM
    {
        get { return this.selm; }
    }

    /// <summary>Event related to navigation keys pressed.</summary>
    public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
    /// <summary>Event meaning a change in pos display.</summary>
    public delegate void PosFormatChangedHandler();
    /// <summary>Event meaning a change in selection.</summary>
    public delegate void SelectionChangedHandler();
    /// <summary>Event meaning a change in active column of candidate.</summary>
    public delegate void ColumnChangedHandler();
    /// <summary>Event telling Undo or Redo operation performed.</summary>
    public delegate void UndoRedoChangedHandler(Control sender, IUndoRedoItem urItem);
    /// <summary>Event meaning hide/unhide operation performed (currently only logging).</summary>
    public delegate void HideUnhideClickedHandler(TEXCandidateRow sender, bool check);

    /// <summary>Event meaning a navigation key was pressed that the grid did not handle.</summary>
    public event GridNavigationKeyHandler GridNavigationKey;
    /// <summary>Event meaning a change in pos display.</summary>
    public event PosFormatChangedHandler PosFormatChanged;
    /// <summary>Event meaning a change in selection.</summary>
    public event SelectionChangedHandler SelectionChanged;
    /// <summary>Event meaning the active column of a candidate changed.</summary>
    public event ColumnChangedHandler ColumnChanged;
    /// <summary>Event meaning Undo or Redo operation perfomred.</summary>
    public event UndoRedoChangedHandler UndoRedoChanged;
    /// <summary>Event meaning hide/unhide operation performed (currently only logging).</summary>
    public event HideUnhideClickedHandler HideUnhideClicked;

    #region Construction
    /// <summary>Constructor</summary>
    public TEXCandidateGrid()
    {
        this.InitializeComponent();

        // In the designer no selection policy is created, so SelM stays null there; InitEmpty
        // checks for that.
        if (Bridarix.Utils.DesignHelper.IsDesigning())
            return;

        this.selm = new SelMPolicy<RentaZo.TEX.Data.Candidate, TEXCandidateRow>(this);
        this.activeColumn = SourceOrTargetOrExamples.Source;
        this.AnchorMode = AnchorModes.Top;

        RentaZo.Controls.TheGridGraphicsProvider.GridGraphicsChanged += onGridGraphicsChanged;
    }
    #endregion

    #region Anchoring
    /// <summary>The row behavior when scrolling.</summary>
    public ActiveRowBehaviors ActiveRowBehavior
    {
        get { return this.activeRowBehavior; }
        set
        {
            // Centered is never stored: it is mapped to Pinned (this grid keeps the active row at the
            // top for both), so the field only holds Centered until the first assignment.
            if (value == ActiveRowBehaviors.Centered) value = ActiveRowBehaviors.Pinned;
            // The field's initial Centered forces the first assignment to apply the anchor
            // settings even if the value seems unchanged.
            if (this.activeRowBehavior == ActiveRowBehaviors.Centered || this.activeRowBehavior != value)
            {
                this.activeRowBehavior = value;
                switch (this.activeRowBehavior)
                {
                    case ActiveRowBehaviors.Stretching:
                        this.AnchorMode = AnchorModes.Top;
                        this.AnchorIX = this.FirstVisibleRow;
                        // If the first visible row is partly scrolled off the top, the anchor
                        // moves to the next row, the first one fully shown.
                        if (this.FirstVisibleRow != -1 && this.GetRow(this.FirstVisibleRow).Top < 0)
                            this.AnchorIX++;
                        break;
                    case ActiveRowBehaviors.Pinned:
                    case ActiveRowBehaviors.Centered:
                        this.AnchorMode = AnchorModes.Top;
                        this.AnchorIX = this.ActiveRowNum;
                        break;
                }

                // Let's resize and see what will be visible : )
                this.ActivateRow(this.ActiveRowNum);
                this._RecalcLayout();
            }
        }
    }
    #endregion

    /// <summary>Controls whether rows may be edited (that is, it's display-only).</summary>
    public bool ReadOnly
    { 
        get { return readOnly; }
        set 
        {
            if (readOnly != value)
            {
                readOnly = value;
                // Rows take ReadOnly when initialised from data, so the grid is rebuilt to push
                // the new value to the existing rows.
                this.Rebuild(this.ActiveRowNum);
            }
        } 
    }

    #region Implementation
    private void InitializeComponent()
    {
        this.AutoScaleMode = AutoScaleMode.Font;
    }
    /// <summary>Clean up any resources being used.</summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
                (selm as IDisposable)?.Dispose();
                // Unsubscribing from the static event matters: otherwise the static event keeps
                // this disposed grid alive and calls it later.
                RentaZo.Controls.TheGridGraphicsProvider.GridGraphicsChanged -= onGridGraphicsChanged;
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>The "current" column while editing cells.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SourceOrTargetOrExamples ActiveColumn
    {
        get { return this.activeColumn; }
        set { this.activeColumn = value; }
    }

    /// <summary>
    /// Maps the side under the pointer to the active column; Nothing leaves the column as it is,
    /// but ColumnChanged is still raised.
    /// </summary>
    private void columnChanged(SourceOrTargetOrExamplesSide side)
    {
        switch (side)
        {
            case SourceOrTargetOrExamplesSide.SourceSide:
                this.activeColumn = SourceOrTargetOrExamples.Source;
                break;
            case SourceOrTargetOrExamplesSide.TargetSide:
                this.activeColumn = SourceOrTargetOrExamples.Target;
                break;
            case SourceOrTargetOrExamplesSide.SourceExampleSide:
                this.activeColumn = SourceOrTargetOrExamples.SourceExample;
                break;
            case SourceOrTargetOrExamplesSide.TargetExampleSide:
                this.activeColumn = SourceOrTargetOrExamples.TargetExample;
                break;
        }
        if (this.ColumnChanged != null)
            this.ColumnChanged();
    }

    private void row_TabPressed(Control sender)
    {
        this.stepActiveColumn();
        if (this.ColumnChanged != null)
            this.ColumnChanged();
    }

    /// <summary>
    /// Tab cycles Source, Target, SourceExamples, TargetExamples, then back to Source.
    /// </summary>
    private void stepActiveColumn()
    {
        switch (this.activeColumn)
        {
            case SourceOrTargetOrExamples.Source:
                this.activeColumn = SourceOrTargetOrExamples.Target;
                break;
            case SourceOrTargetOrExamples.Target:
                this.activeColumn = SourceOrTargetOrExamples.SourceExample;
                break;
            case SourceOrTargetOrExamples.SourceExample:
                this.activeColumn = SourceOrTargetOrExamples.TargetExample;
                break;
            case SourceOrTargetOrExamples.TargetExample:
                this.activeColumn = SourceOrTargetOrExamples.Source;
                break;
        }
    }

    private SourceOrTargetOrExamples row_GetActiveColumn()
    {
        return this.activeColumn;
    }

    #region Geometry Functions
    /// <summary>Returns the side of the specified point.</summary>
    public SourceOrTargetOrExamplesSide SideBelow(Point p)
    {
        SourceOrTargetOrExamplesSide result = SourceOrTargetOrExamplesSide.None;
        TEXCandidateRow row = null;
        
        int rIX = this.ItemBelowIX(p);
        if (rIX != -1) row = this.GetRow(rIX);
        if (row != null)
        {
            // The point is turned from grid client coordinates into row client coordinates through
            // screen coordinates.
            Point relp = row.PointToClient(this.PointToScreen(p));
            result = row.SideBelow(relp);
        }
        return result;
    }
    #endregion

    /// <summary>Clears the controls to &quot;Nothing&quot;.</summary>
    public override void InitEmpty()
    {
        base.InitEmpty();
        if (this.SelM != null)
            this.SelM.InitEmpty();
    }


    private void onGridGraphicsChanged()
    {
        // The graphics-changed event may come from another thread, so row updates run on the UI
        // thread.
        InvokeHelper.SyncInvoke(this, delegate
            {
                for (int i = 0; i != this.RowCount; i++)
                {
                    if (this.GetRow(i) != null)
                    {
                        this.GetRow(i).SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(this.srcLang, this.trgLang, TheGridGraphicsProvider.Targets.SourceBox);
                        // Target boxes get a provider with the languages swapped but the same
                        // SourceBox target, as in InitRowFromData.
                        this.GetRow(i).TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(this.trgLang, this.srcLang, TheGridGraphicsProvider.Targets.SourceBox);
                    }
                }
                this._RecalcLayout();
            });
    }
    #endregion
    
    #region Private event handlers

    private bool row_GridNavigationKey(KeyEventArgs e, bool test)
    {
        // In test mode only whether the key would be handled is reported, so selection and events
        // are left alone.
        int oldRowNum = -1;
        if (!test) oldRowNum = this.ActiveRowNum;
        if (this.OnGridNavigationKey(e, test))
        {
            if (!test)
            {
                // Selection is extended from the row active before the move to the one active
                // after it.
                this.SelM.HandleKeyBoardSelection(oldRowNum, this.ActiveRowNum);
                if (this.SelectionChanged != null)
                    this.SelectionChanged();
            }
            return true;
        }
        else
        {
            // Keys the grid doesn't handle go to outside subscribers; with none subscribed the key
            // counts as unhandled.
            return (this.GridNavigationKey != null) && this.GridNavigationKey(e, test);
        }
    }

    private void row_PosFormatChanged()
    {
        if (this.PosFormatChanged != null) this.PosFormatChanged();
    }

    private void row_SelectionChanged()
    {
        if (this.SelectionChanged != null) this.SelectionChanged();
    }

    private void row_UndoRedoChanged(Control sender, IRowUndoRedoItem urItem)
    {
        if (this.UndoRedoChanged != null)
            this.UndoRedoChanged(sender, urItem);
    }
    #endregion

    #region Implementation of GridContainer

    /// <summary>Creates a grid row.</summary>
    protected override TEXCandidateRow CreateRow()
    {
        var row = new TEXCandidateRow(new LanguagePair(this.srcLang, this.trgLang)) {
            AppearanceOptions = TranslationGridAppearance.Instance
        };

        row.TabPressed += new TabPressedHandler(this.row_TabPressed);
        row.GetActiveColumn += new TEXCandidateRow.GetActiveColumnEventHandler(this.row_GetActiveColumn);
        row.GridNavigationKey += new TEXCandidateRow.GridNavigationKeyHandler(this.row_GridNavigationKey);
        row.CaretRunOutAtTop += new TEXCandidateRow.CaretRunOutAtTopHandler(this.OnCaretRunOutAtTop);
        row.CaretRunOutAtBottom += new TEXCandidateRow.CaretRunOutAtBottomHandler(this.OnCaretRunOutAtBottom);
        row.PosFormatChanged += new TEXCandidateRow.PosFormatChangedHandler(this.row_PosFormatChanged);
        row.SelectionChanged += new TEXCandidateRow.SelectionChangedHandler(this.row_SelectionChanged);
        row.UndoRedoChanged += new TEXCandidateRow.UndoRedoChangedHandler(this.row_UndoRedoChanged);
        row.HideUnhideClicked += row_HideUnhideClicked;
        row.OrigLblDoubleClick += new EventHandler(row_OrigLblDoubleClick);

        return row;
    }
    #region candidate row events bubling
    internal event EventHandler OrigLblDoubleClick;
    private void row_OrigLblDoubleClick(object sender, EventArgs e)
    {
        if (OrigLblDoubleClick != null)
            OrigLblDoubleClick(this, e);
    }

    #endregion

    /// <summary>Fills in a row control with data; the caller has to make sure that the data corresponding
    /// to the row is already in Data[row.RowNumber]; or row.rowData = ... should have been executed.</summary>
    protected override void InitRowFromData(TEXCandidateRow row)
    {
        row.ReadOnly = this.readOnly;
        row.SrcGraphicsProvider = RentaZo.Controls.TheGridGraphicsProvider.GetProvider(this.srcLang, this.trgLang, TheGridGraphicsProvider.Targets.SourceBox);
        row.TrgGraphicsProvider = RentaZo.Controls.TheGridGraphicsProvider.GetProvider(this.trgLang, this.srcLang, TheGridGraphicsProvider.Targets.SourceBox);
        row.AppearanceOptions = RentaZo.Controls.TranslationGridAppearance.Instance;
        // Selection is kept by row number in SelM, so a pooled row reused for another number gets
        // the right selected state.
        row.Selected = this.SelM.Selected(row.RowNumber);
    }

    /// <summary>Cleans up a row on removal from the pool.</summary>
    protected override void DisposeRow(TEXCandidateRow row)
    {
        // Each handler attached in CreateRow is removed here so a pooled row that is removed no
        // longer calls back into the grid.
        row.TabPressed -= new TabPressedHandler(this.row_TabPressed);
        row.GetActiveColumn -= new TEXCandidateRow.GetActiveColumnEventHandler(this.row_GetActiveColumn);
        row.GridNavigationKey -= new TEXCandidateRow.GridNavigationKeyHandler(this.row_GridNavigationKey);
        row.CaretRunOutAtTop -= new TEXCandidateRow.CaretRunOutAtTopHandler(this.OnCaretRunOutAtTop);
        row.CaretRunOutAtBottom -= new TEXCandidateRow.CaretRunOutAtBottomHandler(this.OnCaretRunOutAtBottom);
        row.PosFormatChanged -= new TEXCandidateRow.PosFormatChangedHandler(this.row_PosFormatChanged);
        row.SelectionChanged -= new TEXCandidateRow.SelectionChangedHandler(this.row_SelectionChanged);
        row.UndoRedoChanged -= new TEXCandidateRow.UndoRedoChangedHandler(this.row_UndoRedoChanged);
        row.HideUnhideClicked -= row_HideUnhideClicked;
        row.OrigLblDoubleClick -= new EventHandler(row_OrigLblDoubleClick);
        row.Dispose();
    }
    
    /// <summary>The source language of the actual term candidate data.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Language SrcLang
    {
        get { return this.srcLang; }
        set { this.srcLang = value; }
    }

    /// <summary>The target language of the actual term candidate data.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Language TrgLang
    {
        get { return this.trgLang; }
        set { this.trgLang = value; }
    }

    /// <summary>Handles the drag-and-drop functions.</summary>
    /// <param name="sender">The sender of the message; must be derived from EditBox (at least in name).</param>
    /// <param name="drgevent">Data.</param>
    /// <param name="sink">Decides whether we're in containment sink (true) or in source-message-propagation
    /// (false) state.</param>
    protected override void OnDragDrop(Object sender, DragEventArgs drgevent, bool sink)
    {
        TEXCandidateRow row = sender as TEXCandidateRow;

        // Drop position in our coordinates
        SourceOrTargetOrExamplesSide side = this.SideBelow(this.PointToClient(new Point(drgevent.X, drgevent.Y)));

        base.OnDragDrop(sender, drgevent, sink);
        this.columnChanged(side);
    }

    /// <summary>Handles the drag-and-over function.</summary>
    /// <param name="sender">The sender of the message; must be derived from EditBox (at least in name).</param>
    /// <param name="drgevent">Data.</param>
    /// <param name="sink">Decides whether we're in containment sink (true) or in source-message-propagation
    /// (false) state.</param>
    protected override void OnDragOver(Object sender, DragEventArgs drgevent, bool sink)
    {
        base.OnDragOver(sender, drgevent, sink);
    }

    /// <summary>Mouse escapes to parent controls if it's on a margin area</summary>
    /// <returns>False if processing should continue by our parent control; true otherwise.</returns>
    public override bool OnMouseMsg(Object sender, ref MouseEventArgs e, MouseSB.Msg m, bool sink)
    {
        TEXCandidateRow row = (sender as TEXCandidateRow);
        if (row == null) return true;

        // A pending activation is cleared on each sink-phase message; only a plain mouse-down in the sink
        // phase sets it.
        if (sink) this.toActivate = -1;

        bool eaten = base.OnMouseMsg(sender, ref e, m, sink);

        if (eaten) return true;

        // The base handler may ask derived grids to skip their own handling; returning false lets
        // the parent continue.
        if (this.SBH.SkipDerived) return false;

        if (this.IsDisposed) return true;

        if (sink)
        {
            bool shiftDown;
            bool ctrlDown;

            // An ongoing selection drag consumes the message before any click handling.
            if (SelM.SelectionDrag(row, e.Location, m)) return true;
            if (m == MouseSB.Msg.Down)
            {
                this.columnChanged(this.SideBelow(e.Location));

                shiftDown = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
                ctrlDown = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                
                if (shiftDown || ctrlDown)
                {
                    this.SelM.SelectionClick(row.RowNumber, shiftDown, ctrlDown);
                    // With Shift or Ctrl on a row that isn't active, the row captures the mouse
                    // and the message is consumed, so the active row does not change.
                    if (row.RowNumber != this.ActiveRowNum)
                    {
                        row.Capture = true;
                        return true;
                    }
                }
                else
                {
                    // if the row is already selected, we don't want to deselect the current range
                    if (e.Button == MouseButtons.Left || !this.SelM.Selected(row.RowNumber))
                        SelM.SetSelectedRange(row.RowNumber, row.RowNumber, false, true);
                    // The row is activated only later, when the message comes back in the
                    // propagation phase, not during the sink phase.
                    this.toActivate = row.RowNumber;
                }

            }
            else if (m == MouseSB.Msg.Up)
            {
                row.Capture = false;
                if (e.Button == MouseButtons.Right && this.ContextMenuStrip != null)
                    this.ContextMenuStrip.Show(this.PointToScreen(e.Location));
            }
        }
        else
        {
            if (this.toActivate != -1)
                this.ActivateRow(this.toActivate);
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Unhide or Hide a pair.
    /// </summary>
   public void row_HideUnhideClicked(TEXCandidateRow sender, bool check)
   {
       if (HideUnhideClicked != null)
           HideUnhideClicked(sender, check);
   }

    /// <summary>
    /// Return if at least one row is dirty
    /// </summary>
    public bool HasDirtyRow
    {
        get
        {
            // Empty pool slots are null and are skipped.
            return _items.Any(i => ((i != null) && i.Dirty));
        }
    }

    /// <summary>
    /// This function is implemented for completeness; you shouldn't call this one, you should use
    /// Rebuild() instead.
    /// </summary>
    public override void RefreshRow(TEXCandidateRow row)
    {
    }
}
}
