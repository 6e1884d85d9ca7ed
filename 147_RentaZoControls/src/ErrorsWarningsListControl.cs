/*
 * A Windows Forms user control that lists segment check results, each wrapped with an ignore flag,
 * in a DataGridView fed through a BindingSource. The Mode property decides which columns the grid
 * holds, and after every data binding the rows are walked to lock the ignore checkbox where a
 * result cannot be ignored and to fill the status and type icons. Selection changes are held back
 * by a 200 ms timer before SelectedSegmentInfoChanged fires, and double clicks raise
 * SegmentInfoDoubleClicked with the row index. Toggling an ignore checkbox sets the Dirty flag,
 * and assigning DataSource clears it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;

namespace RentaZo.Controls
{
    /// <summary>
    /// The error warning list control
    /// </summary>
    /// <seealso cref="System.Windows.Forms.UserControl" />
    [DesignerCategory("UserControl")]
    [RentaZoLocalized]
    public class ErrorsWarningsListControl : UserControl
    {
        #region Public Types

        /// <summary>
        /// The display mode
        /// </summary>
        public enum ErrorsWarningListMode
        {
            /// <summary>
            /// The simple
            /// </summary>
            Simple,

            /// <summary>
            /// The resolve errors warnings
            /// </summary>
            ResolveErrorsWarnings,

            /// <summary>
            /// The find replace listing
            /// </summary>
            FindReplaceListing,

            /// <summary>
            /// The simple without ignore
            /// </summary>
            SimpleWithoutIgnore
        }

        /// <summary>
        /// Clone of SegmentCheckInfo, with ignored flag.
        /// </summary>
        public class SCIWithIgnoredflag
        {
            #region Public Fields

            /// <summary>
            /// The sci
            /// </summary>
            public SegmentCheckInfo Sci;

            #endregion Public Fields

            #region Public Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="SCIWithIgnoredflag"/> class.
            /// </summary>
            /// <param name="sci">The sci.</param>
            /// <param name="ignored">if set to <c>true</c> [ignored].</param>
            public SCIWithIgnoredflag(SegmentCheckInfo sci, bool ignored)
            {
                this.Sci = sci;
                this.ignored = ignored;
            }

            #endregion Public Constructors

            #region Backing data

            /// <summary>
            /// Backing field for Ignored; the ignore column binds to "Ignored" by DataPropertyName,
            /// so checkbox edits in the grid land here.
            /// </summary>
            private bool ignored;

            #endregion Backing data

            #region Public Properties

            /// <summary>
            /// Gets or sets a value indicating whether [ignored].
            /// </summary>
            /// <value>
            ///   <c>true</c> if [ignored]; otherwise, <c>false</c>.
            /// </value>
            public bool Ignored { get { return this.ignored; } set { this.ignored = value; } }

            /// <summary>
            /// Gets the display text.
            /// </summary>
            /// <value>
            /// The display text.
            /// </value>
            public string DisplayText
            {
                get
                {
                    // Forwarded from the wrapped info so the description column can bind to
                    // "DisplayText" on this wrapper.
                    return this.Sci.DisplayText;
                }
            }

            /// <summary>
            /// Gets the generator and code.
            /// </summary>
            /// <value>
            /// The generator and code.
            /// </value>
            public string GeneratorAndCode
            {
                get
                {
                    // Forwarded for the code column, which binds to "GeneratorAndCode".
                    return this.Sci.GeneratorAndCode;
                }
            }

            #endregion Public Properties
        }

        #endregion Public Types

        #region Backing data

        /// <summary>
        /// Read by UpdateGridAtRow, SetStatusResolved and the resize handler to know which columns
        /// exist in the grid.
        /// </summary>
        private ErrorsWarningListMode mode;
        /// <summary>
        /// Row i of the grid is taken to show item i of this list; UpdateGridAtRow reads the flag
        /// and info by that shared index.
        /// </summary>
        private List<SCIWithIgnoredflag> dataSource;
        /// <summary>
        /// True while the control itself rebinds or updates rows, so the resulting SelectionChanged
        /// events do not start the timer.
        /// </summary>
        private bool blockChangeEvent;
        /// <summary>
        /// Set when an ignore checkbox value changes in a data row, cleared whenever DataSource is
        /// assigned.
        /// </summary>
        private bool dirty;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and may touch the grid directly.
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        #endregion Backing data

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorsWarningsListControl"/> class.
        /// </summary>
        public ErrorsWarningsListControl()
        {
            // Starts with an empty list so UpdateGrid can loop over dataSource.Count before any
            // source is assigned.
            this.dataSource = new List<SCIWithIgnoredflag>();

            InitializeComponent();
            this.dgwListOfSegmentInfos.ScrollBars = ScrollBars.Both;

            // In the designer the constructor stops here, so the timer is not wired and no
            // resource strings are looked up.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            // 200 ms of quiet after the last selection change before the selection event is
            // raised.
            this.timer.Interval = 200;
            this.timer.Enabled = false;
            this.timer.Tick += this.timer_Tick;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // The designer leaves every header text empty; the real captions come from QA resource
            // strings looked up by key.
            this.rowNumberDataGridViewTextBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.RowNumber", null);
            this.generatorAndCodeDataGridViewTextBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Code", null);
            this.displayTextDataGridViewTextBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Description", null);
            this.statusDataGridViewImageColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Status", null);
            this.translationDocNameDataGridViewTextBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Document", null);
            this.ignoreDataGridViewCheckBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Ignore", null);
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Gets or sets the displayed segment infos.
        /// </summary>
        /// <value>
        /// The data source.
        /// </value>
        public List<SCIWithIgnoredflag> DataSource
        {
            get
            {
                return this.dataSource;
            }

            set
            {
                // A null value is stored but not handed to the binding source, so the grid keeps
                // showing the rows it had.
                this.dataSource = value;

                if (this.dataSource != null)
                {
                    this.UpdateDataSource();
                }

                // Any assignment, including null, counts as an unmodified list.
                this.dirty = false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ignore readonly].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [ignore readonly]; otherwise, <c>false</c>.
        /// </value>
        public bool IgnoreReadonly { get; set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ErrorsWarningsListControl"/> is dirty.
        /// </summary>
        /// <value>
        ///   <c>true</c> if dirty; otherwise, <c>false</c>.
        /// </value>
        public bool Dirty
        {
            get
            {
                return this.dirty;
            }
        }

        /// <summary>
        /// Updates the data source.
        /// </summary>
        public void UpdateDataSource()
        {
            // Rebinding resets the grid selection; the flag keeps those selection changes from
            // starting the debounce timer.
            this.blockChangeEvent = true;
            this.segmentInfoCollectionBindingSource.DataSource = this.dataSource;
            this.blockChangeEvent = false;
        }

        /// <summary>
        /// The display mode of grid.
        /// </summary>
        [Category("Appearance"), Description("Display mode of grid.")]
        public ErrorsWarningListMode Mode
        {
            get { return this.mode; }
            // The column set is rebuilt as soon as the mode is assigned, also in the designer.
            set { this.mode = value; this.setMode(); }
        }

        /// <summary>
        /// Set mode
        /// </summary>
        private void setMode()
        {
            // Each branch clears the grid's columns and adds only the ones its mode uses, in
            // display order: 2 for SimpleWithoutIgnore, 3 for Simple, 7 for ResolveErrorsWarnings
            // and 5 otherwise. UpdateGridAtRow looks cells up by column name, so it must only
            // touch columns that the current mode adds here.
            if (this.Mode == ErrorsWarningListMode.SimpleWithoutIgnore)
            {
                this.dgwListOfSegmentInfos.Columns.Clear();
                this.dgwListOfSegmentInfos.Columns.AddRange(
                    this.generatorAndCodeDataGridViewTextBoxColumn,
                    this.displayTextDataGridViewTextBoxColumn
                );

                return;
            }

            if (this.Mode == ErrorsWarningListMode.Simple)
            {
                this.dgwListOfSegmentInfos.Columns.Clear();
                this.dgwListOfSegmentInfos.Columns.AddRange(
                    this.generatorAndCodeDataGridViewTextBoxColumn,
                    this.displayTextDataGridViewTextBoxColumn,
                    this.ignoreDataGridViewCheckBoxColumn
                );

                return;
            }

            if (this.Mode == ErrorsWarningListMode.ResolveErrorsWarnings)
            {
                this.dgwListOfSegmentInfos.Columns.Clear();

                this.dgwListOfSegmentInfos.Columns.AddRange(
                    this.segmentInfoTypeDataGridViewImageColumn,
                    this.translationDocNameDataGridViewTextBoxColumn,
                    this.rowNumberDataGridViewTextBoxColumn,
                    this.generatorAndCodeDataGridViewTextBoxColumn,
                    this.displayTextDataGridViewTextBoxColumn,
                    this.ignoreDataGridViewCheckBoxColumn,
                    this.statusDataGridViewImageColumn
                );

                return;
            }

            // Reached by FindReplaceListing and any other value: document name, row number, code,
            // description and status, without the ignore and type columns.
            this.dgwListOfSegmentInfos.Columns.Clear();
            this.dgwListOfSegmentInfos.Columns.AddRange(
                this.translationDocNameDataGridViewTextBoxColumn,
                this.rowNumberDataGridViewTextBoxColumn,
                this.generatorAndCodeDataGridViewTextBoxColumn,
                this.displayTextDataGridViewTextBoxColumn,
                this.statusDataGridViewImageColumn
            );
        }

        #endregion Properties

        #region Events
        /// <summary>
        /// Occurs when [selected segment information changed].
        /// </summary>
        public event ResolveErrorsWarnigsList_SelectedChangedEventHandler SelectedSegmentInfoChanged;

        /// <summary>
        /// Occurs when [segment information double clicked].
        /// </summary>
        public event ResolveErrorsWarnigsList_DblClickEventHandler SegmentInfoDoubleClicked;
        #endregion Events

        #region Event handlers

        private void dgwListOfSegmentInfos_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // This saves the current editing value. Important i.e. when the ignoreDataGridViewCheckBoxColumn
            // checkbox is selected, and the user immediately starts scrolling the grid. Without this trick
            // the tick mark wouldn't be drawn into the control... Also see dgwListOfSegmentInfos_CellValueChanged
            // where we set the grid's dirty flag.
            if (this.dgwListOfSegmentInfos.IsCurrentCellDirty)
            {
                // Committing as soon as the cell turns dirty pushes the checkbox value into the
                // bound Ignored property and raises CellValueChanged at once, not only when the
                // cell loses focus.
                this.dgwListOfSegmentInfos.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void dgwListOfSegmentInfos_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // The column is matched by its Name, so renaming it in the designer stops the dirty
            // flag from being set; RowIndex -1 is the header row.
            if (this.dgwListOfSegmentInfos.Columns[e.ColumnIndex].Name == "ignoreDataGridViewCheckBoxColumn"
                && e.RowIndex >= 0)
            {
                // If the ignore checkbox has been toggled, set the control's dirty flag...
                this.dirty = true;
            }
        }

        private void dgwListOfSegmentInfos_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // This does something in the designer code that kills designer. Not much is
            // lost when it's not called in design mode...
            if (DesignHelper.IsDesigning())
            {
                return;
            }

            // Runs after every bind, so each rebind reapplies the per-row locking and icons to the
            // freshly built rows.
            this.UpdateGrid();
        }

        /// <summary>
        /// Updates the grid.
        /// </summary>
        public void UpdateGrid()
        {
            this.blockChangeEvent = true;
            // The whole ignore column follows IgnoreReadonly, and UpdateGridAtRow also locks each
            // cell when it is set.
            this.ignoreDataGridViewCheckBoxColumn.ReadOnly = IgnoreReadonly;
            // The loop runs over the list, not the grid; indexes past the grid's row count are
            // skipped by UpdateGridAtRow.
            for (int i = 0; i < this.dataSource.Count; i++)
            {
                this.UpdateGridAtRow(i);
            }

            this.blockChangeEvent = false;
        }

        /// <summary>
        /// Updates the grid at row.
        /// </summary>
        /// <param name="index">The index.</param>
        public void UpdateGridAtRow(int index)
        {
            // Out-of-range indexes are silently ignored rather than throwing.
            if (index < 0 || index >= this.dgwListOfSegmentInfos.Rows.Count)
            {
                return;
            }

            SegmentCheckInfo info = this.dataSource[index].Sci;
            bool ignoreFlagChecked = this.dataSource[index].Ignored;

            // Only Simple and ResolveErrorsWarnings have the ignore column, so the cell lookup
            // below is limited to them.
            if (this.mode != ErrorsWarningListMode.FindReplaceListing && this.mode != ErrorsWarningListMode.SimpleWithoutIgnore)
            {
                // If info is not ignorable (i.e., non-skippable warning), then
                // disable the ignore column...
                if (!info.Ignorable || this.IgnoreReadonly)
                {
                    // The cast relies on the ignore column being a
                    // DataGridViewDisableCheckBoxColumn. This method only switches the cell off
                    // and never back on; a rebind creates new cells.
                    DataGridViewDisableCheckBoxCell specialCell = (DataGridViewDisableCheckBoxCell)this.dgwListOfSegmentInfos.Rows[index].Cells["ignoreDataGridViewCheckBoxColumn"];
                    specialCell.Enabled = false;
                    specialCell.ReadOnly = true;
                    specialCell.ToolTipText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ToolTipDisabledIgnore", null);
                }
            }

            // The row number and status columns exist only in ResolveErrorsWarnings and
            // FindReplaceListing; the row number column has no bound property and is set to an
            // empty string here.
            if (this.mode != ErrorsWarningListMode.Simple && this.mode != ErrorsWarningListMode.SimpleWithoutIgnore)
            {
                // Add missing information to datagridview depending on mode
                (this.dgwListOfSegmentInfos.Rows[index].Cells["rowNumberDataGridViewTextBoxColumn"] as DataGridViewTextBoxCell).Value = "";

                #region StatusIcons

                // An ignored row always gets the resolved icon. A row that is not ignored only
                // gets the unresolved icon when its cell is still empty, so a resolved icon set
                // earlier through SetStatusResolved is kept when the grid is updated again.
                if (ignoreFlagChecked)
                {
                    (this.dgwListOfSegmentInfos.Rows[index].Cells["statusDataGridViewImageColumn"] as DataGridViewImageCell).Value = this.images.Images["resolved"];
                }
                else
                {
                    if ((this.dgwListOfSegmentInfos.Rows[index].Cells["statusDataGridViewImageColumn"] as DataGridViewImageCell).Value == null)
                    {
                        (this.dgwListOfSegmentInfos.Rows[index].Cells["statusDataGridViewImageColumn"] as DataGridViewImageCell).Value = this.images.Images["unresolved"];
                    }
                }

                #endregion StatusIcons

                // In this mode every row gets the "error" image, whatever the info holds.
                if (this.mode == ErrorsWarningListMode.ResolveErrorsWarnings)
                {
                    (this.dgwListOfSegmentInfos.Rows[index].Cells["segmentInfoTypeDataGridViewImageColumn"] as DataGridViewImageCell).Value =
                        this.images.Images["error"];
                }
            }
        }

        /// <summary>
        /// Sets the status resolved.
        /// </summary>
        /// <param name="index">The index.</param>
        public void SetStatusResolved(int index)
        {
            // The Simple modes are excluded here. The index must also be below the grid's row
            // count.
            if (this.mode != ErrorsWarningListMode.Simple
                && this.mode != ErrorsWarningListMode.SimpleWithoutIgnore
                && index < this.dgwListOfSegmentInfos.Rows.Count)
            {
                (this.dgwListOfSegmentInfos.Rows[index].Cells["statusDataGridViewImageColumn"] as DataGridViewImageCell).Value =
                    this.images.Images["resolved"];
            }
        }

        /// <summary>
        /// Gets the selected segment information.
        /// </summary>
        /// <value>
        /// The selected segment information.
        /// </value>
        public SegmentCheckInfo SelectedSegmentInfo
        {
            get
            {
                // With FullRowSelect and MultiSelect off, one selected row is the usual case; the
                // selected cell's row is the fallback, and null means nothing is selected.
                if (this.dgwListOfSegmentInfos.SelectedRows.Count == 1)
                {
                    // The cast relies on every bound item being a SCIWithIgnoredflag, which holds
                    // while dataSource feeds the binding source.
                    return ((SCIWithIgnoredflag)(this.dgwListOfSegmentInfos.SelectedRows[0].DataBoundItem)).Sci;
                }

                if (this.dgwListOfSegmentInfos.SelectedCells.Count > 0)
                {
                    return ((SCIWithIgnoredflag)(this.dgwListOfSegmentInfos.Rows[this.dgwListOfSegmentInfos.SelectedCells[0].RowIndex].DataBoundItem)).Sci;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the index of the selected row.
        /// </summary>
        /// <value>
        /// The index of the selected row.
        /// </value>
        public int SelectedRowIndex
        {
            get
            {
                // Same lookup order as SelectedSegmentInfo, with -1 when nothing is selected.
                if (this.dgwListOfSegmentInfos.SelectedRows.Count == 1)
                {
                    return this.dgwListOfSegmentInfos.SelectedRows[0].Index;
                }

                if (this.dgwListOfSegmentInfos.SelectedCells.Count > 0)
                {
                    return this.dgwListOfSegmentInfos.SelectedCells[0].RowIndex;
                }

                return -1;
            }
        }

        /// <summary>
        /// Gets the row by index.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <returns></returns>
        public SegmentCheckInfo GetRowByIndex(int rowIndex)
        {
            // Returns null for any index outside the grid's rows instead of throwing.
            if (rowIndex >= 0 && rowIndex < this.dgwListOfSegmentInfos.Rows.Count)
            {
                return ((SCIWithIgnoredflag)(this.dgwListOfSegmentInfos.Rows[rowIndex].DataBoundItem)).Sci;
            }

            return null;
        }

        private void dgwListOfSegmentInfos_SelectionChanged(object sender, EventArgs e)
        {
            // Nothing happens without a subscriber or while the control is rebinding. Restarting
            // the timer on each change means a burst yields one event: three arrow-key presses 100
            // ms apart raise the event once, 200 ms after the last press, for the final row.
            if (this.SelectedSegmentInfoChanged != null && !this.blockChangeEvent)
            {
                // Stopping before starting makes the 200 ms count from this change, not from an
                // earlier one.
                if (this.timer.Enabled)
                {
                    this.timer.Stop();
                }

                this.timer.Start();
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (this.SelectedSegmentInfoChanged != null)
            {
                // The timer is stopped first so each burst raises one event; the sender passed on
                // is the timer, and the selected info is read only now, so it can be null.
                this.timer.Stop();
                this.SelectedSegmentInfoChanged(sender, this.SelectedSegmentInfo);
            }
        }

        private void dgwListOfSegmentInfos_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (this.SegmentInfoDoubleClicked != null)
            {
                // RowHeadersVisible is false, so this only fires if row headers are shown again;
                // the row index is passed on unchecked.
                this.SegmentInfoDoubleClicked(sender, e.RowIndex);
            }
        }

        private void dgwListOfSegmentInfos_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // RowIndex -1 is a double click on a column header, which is not reported.
            if (this.SegmentInfoDoubleClicked != null && e.RowIndex >= 0)
            {
                this.SegmentInfoDoubleClicked(sender, e.RowIndex);
            }
        }

        private void ErrorsWarningsListControl_Resize(object sender, EventArgs e)
        {
            // The description column takes the width left after the fixed columns, the vertical
            // scroll bar and a 4-pixel margin. In Simple mode, with a client width of 406 and a
            // 17-pixel scroll bar: 406 - 60 - 70 - 17 - 4 = 255.
            if (this.Mode == ErrorsWarningListMode.Simple)
            {
                this.displayTextDataGridViewTextBoxColumn.Width =
                    this.dgwListOfSegmentInfos.ClientRectangle.Width
                    - this.ignoreDataGridViewCheckBoxColumn.Width
                    - this.generatorAndCodeDataGridViewTextBoxColumn.Width
                    - SystemInformation.VerticalScrollBarWidth
                    - 4;
            }
            else if (this.Mode == ErrorsWarningListMode.ResolveErrorsWarnings)
            {
                // With the designer widths the fixed columns here add up to 60 + 150 + 50 + 70 +
                // 60 + 60 = 450 pixels.
                int constantColumnsWidth = 0;
                constantColumnsWidth += this.segmentInfoTypeDataGridViewImageColumn.Width;
                constantColumnsWidth += this.translationDocNameDataGridViewTextBoxColumn.Width;
                constantColumnsWidth += this.rowNumberDataGridViewTextBoxColumn.Width;
                constantColumnsWidth += this.generatorAndCodeDataGridViewTextBoxColumn.Width;
                constantColumnsWidth += this.ignoreDataGridViewCheckBoxColumn.Width;
                constantColumnsWidth += this.statusDataGridViewImageColumn.Width;

                this.displayTextDataGridViewTextBoxColumn.Width =
                    this.dgwListOfSegmentInfos.ClientRectangle.Width
                    - constantColumnsWidth
                    - SystemInformation.VerticalScrollBarWidth
                    - 4;
            }
            else
            {
                // Here the fixed columns add up to 150 + 50 + 70 + 60 = 330 pixels with the
                // designer widths.
                int constantColumnsWidth = 0;
                constantColumnsWidth += this.translationDocNameDataGridViewTextBoxColumn.Width;
                constantColumnsWidth += this.rowNumberDataGridViewTextBoxColumn.Width;
                constantColumnsWidth += this.generatorAndCodeDataGridViewTextBoxColumn.Width;
                constantColumnsWidth += this.statusDataGridViewImageColumn.Width;

                this.displayTextDataGridViewTextBoxColumn.Width =
                    this.dgwListOfSegmentInfos.ClientRectangle.Width
                    - constantColumnsWidth
                    - SystemInformation.VerticalScrollBarWidth
                    - 4;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Determines whether [is selected information resolved].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is selected information resolved]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSelectedInfoResolved()
        {
            int selectedRow = this.SelectedRowIndex;

            return false;
        }

        /// <summary>
        /// Selects the next row.
        /// </summary>
        public void SelectNextRow()
        {
            // Moves only when a row is selected and it is not the last one; at the last row
            // nothing changes. Selecting the row raises SelectionChanged, which goes through the
            // debounce timer like a user click.
            int selectedRow = this.SelectedRowIndex;
            if (selectedRow > -1 && selectedRow < this.dgwListOfSegmentInfos.Rows.Count - 1)
            {
                this.dgwListOfSegmentInfos.Rows[selectedRow + 1].Selected = true;
            }
        }

        #endregion

        #region Resource management stuff for InitializeComponent

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is not in the components container, so it is stopped and disposed
                // here; stopping first keeps a pending Tick from reaching a disposed grid.
                this.timer.Stop();
                this.timer.Dispose();
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // The base class disposes the child controls, including the grid.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorsWarningsListControl));
            this.dgwListOfSegmentInfos = new System.Windows.Forms.DataGridView();
            this.segmentInfoCollectionBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.segmentInfoTypeDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.translationDocNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rowNumberDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.generatorAndCodeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.displayTextDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.ignoreDataGridViewCheckBoxColumn = new RentaZo.Controls.DataGridViewDisableCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgwListOfSegmentInfos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.segmentInfoCollectionBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // dgwListOfSegmentInfos
            // 
            this.dgwListOfSegmentInfos.AllowUserToAddRows = false;
            this.dgwListOfSegmentInfos.AllowUserToDeleteRows = false;
            this.dgwListOfSegmentInfos.AutoGenerateColumns = false;
            this.dgwListOfSegmentInfos.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgwListOfSegmentInfos.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgwListOfSegmentInfos.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.segmentInfoTypeDataGridViewImageColumn,
            this.translationDocNameDataGridViewTextBoxColumn,
            this.rowNumberDataGridViewTextBoxColumn,
            this.generatorAndCodeDataGridViewTextBoxColumn,
            this.displayTextDataGridViewTextBoxColumn,
            this.statusDataGridViewImageColumn,
            this.ignoreDataGridViewCheckBoxColumn});
            this.dgwListOfSegmentInfos.DataSource = this.segmentInfoCollectionBindingSource;
            this.dgwListOfSegmentInfos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgwListOfSegmentInfos.Location = new System.Drawing.Point(0, 0);
            this.dgwListOfSegmentInfos.MultiSelect = false;
            this.dgwListOfSegmentInfos.Name = "dgwListOfSegmentInfos";
            this.dgwListOfSegmentInfos.RowHeadersVisible = false;
            this.dgwListOfSegmentInfos.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgwListOfSegmentInfos.Size = new System.Drawing.Size(406, 327);
            this.dgwListOfSegmentInfos.TabIndex = 0;
            this.dgwListOfSegmentInfos.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgwListOfSegmentInfos_CellValueChanged);
            this.dgwListOfSegmentInfos.RowHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgwListOfSegmentInfos_RowHeaderMouseDoubleClick);
            this.dgwListOfSegmentInfos.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgwListOfSegmentInfos_CellMouseDoubleClick);
            this.dgwListOfSegmentInfos.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgwListOfSegmentInfos_CurrentCellDirtyStateChanged);
            this.dgwListOfSegmentInfos.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgwListOfSegmentInfos_DataBindingComplete);
            this.dgwListOfSegmentInfos.SelectionChanged += new System.EventHandler(this.dgwListOfSegmentInfos_SelectionChanged);
            // 
            // segmentInfoCollectionBindingSource
            // 
            this.segmentInfoCollectionBindingSource.DataSource = typeof(RentaZo.Controls.ErrorsWarningsListControl.SCIWithIgnoredflag);
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.White;
            this.images.Images.SetKeyName(0, "error");
            this.images.Images.SetKeyName(1, "warning");
            this.images.Images.SetKeyName(2, "resolved");
            this.images.Images.SetKeyName(3, "unresolved");
            // 
            // segmentInfoTypeDataGridViewImageColumn
            // 
            this.segmentInfoTypeDataGridViewImageColumn.FillWeight = 30F;
            this.segmentInfoTypeDataGridViewImageColumn.HeaderText = "";
            this.segmentInfoTypeDataGridViewImageColumn.Name = "segmentInfoTypeDataGridViewImageColumn";
            this.segmentInfoTypeDataGridViewImageColumn.ReadOnly = true;
            this.segmentInfoTypeDataGridViewImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.segmentInfoTypeDataGridViewImageColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.segmentInfoTypeDataGridViewImageColumn.Width = 60;
            // 
            // translationDocNameDataGridViewTextBoxColumn
            // 
            this.translationDocNameDataGridViewTextBoxColumn.DataPropertyName = "TranslationDocName";
            this.translationDocNameDataGridViewTextBoxColumn.HeaderText = "";
            this.translationDocNameDataGridViewTextBoxColumn.Name = "translationDocNameDataGridViewTextBoxColumn";
            this.translationDocNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.translationDocNameDataGridViewTextBoxColumn.Width = 150;
            // 
            // rowNumberDataGridViewTextBoxColumn
            // 
            this.rowNumberDataGridViewTextBoxColumn.HeaderText = "";
            this.rowNumberDataGridViewTextBoxColumn.Name = "rowNumberDataGridViewTextBoxColumn";
            this.rowNumberDataGridViewTextBoxColumn.ReadOnly = true;
            this.rowNumberDataGridViewTextBoxColumn.Width = 50;
            // 
            // generatorAndCodeDataGridViewTextBoxColumn
            // 
            this.generatorAndCodeDataGridViewTextBoxColumn.DataPropertyName = "GeneratorAndCode";
            this.generatorAndCodeDataGridViewTextBoxColumn.HeaderText = "";
            this.generatorAndCodeDataGridViewTextBoxColumn.Name = "generatorAndCodeDataGridViewTextBoxColumn";
            this.generatorAndCodeDataGridViewTextBoxColumn.ReadOnly = true;
            this.generatorAndCodeDataGridViewTextBoxColumn.Width = 70;
            // 
            // displayTextDataGridViewTextBoxColumn
            // 
            this.displayTextDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.displayTextDataGridViewTextBoxColumn.DataPropertyName = "DisplayText";
            this.displayTextDataGridViewTextBoxColumn.HeaderText = "";
            this.displayTextDataGridViewTextBoxColumn.Name = "displayTextDataGridViewTextBoxColumn";
            this.displayTextDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // statusDataGridViewImageColumn
            // 
            this.statusDataGridViewImageColumn.FillWeight = 30F;
            this.statusDataGridViewImageColumn.HeaderText = "";
            this.statusDataGridViewImageColumn.Name = "statusDataGridViewImageColumn";
            this.statusDataGridViewImageColumn.ReadOnly = true;
            this.statusDataGridViewImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.statusDataGridViewImageColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.statusDataGridViewImageColumn.Width = 60;
            // 
            // ignoreDataGridViewCheckBoxColumn
            // 
            this.ignoreDataGridViewCheckBoxColumn.DataPropertyName = "Ignored";
            this.ignoreDataGridViewCheckBoxColumn.HeaderText = "";
            this.ignoreDataGridViewCheckBoxColumn.Name = "ignoreDataGridViewCheckBoxColumn";
            this.ignoreDataGridViewCheckBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ignoreDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ignoreDataGridViewCheckBoxColumn.Width = 60;
            // 
            // ErrorsWarningsListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgwListOfSegmentInfos);
            this.Name = "ErrorsWarningsListControl";
            this.Size = new System.Drawing.Size(406, 327);
            this.Resize += new System.EventHandler(this.ErrorsWarningsListControl_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.dgwListOfSegmentInfos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.segmentInfoCollectionBindingSource)).EndInit();
            this.ResumeLayout(false);

        }
        #region generated gui bits

        private System.Windows.Forms.DataGridView dgwListOfSegmentInfos;
        /// <summary>
        /// Sits between dataSource and the grid; its designer-time type is SCIWithIgnoredflag, so
        /// columns bind by that class's property names.
        /// </summary>
        private System.Windows.Forms.BindingSource segmentInfoCollectionBindingSource;
        /// <summary>
        /// Images are looked up by the keys "error", "warning", "resolved" and "unresolved" that
        /// InitializeComponent assigns to positions 0 to 3.
        /// </summary>
        private System.Windows.Forms.ImageList images;
        private DataGridViewImageColumn segmentInfoTypeDataGridViewImageColumn;
        private DataGridViewTextBoxColumn translationDocNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn rowNumberDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn generatorAndCodeDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn displayTextDataGridViewTextBoxColumn;
        private DataGridViewImageColumn statusDataGridViewImageColumn;
        /// <summary>
        /// Declared with its own column type so the cells it creates can be cast to
        /// DataGridViewDisableCheckBoxCell in UpdateGridAtRow.
        /// </summary>
        private DataGridViewDisableCheckBoxColumn ignoreDataGridViewCheckBoxColumn;
        #endregion
        #endregion
    }

    #region Delegates
    /// <summary>
    /// Handler that forces the data to be saved.
    /// </summary>
    public delegate void IRowForceSaveDataHandler();

    /// <summary>
    /// Resolves the errors warnigs list SelectedChanged event handler.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="i">The i.</param>
    public delegate void ResolveErrorsWarnigsList_SelectedChangedEventHandler(Object sender, SegmentCheckInfo i);

    /// <summary>
    /// This delegate is for handling clicking on the row header. It may also be
    /// for action to resolve the problem the segment check info is describing...
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="rowIndex">Index of the row.</param>
    public delegate void ResolveErrorsWarnigsList_DblClickEventHandler(Object sender, int rowIndex);

    /// <summary>
    /// Resolves the errors warnigs list IgnoreOne segment information.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="rowIndex">Index of the row.</param>
    public delegate void ResolveErrorsWarnigsList_IgnoredOneSegmentInfo(Object sender, int rowIndex);
    #endregion
}
