/*
 * Grid control that lists QA check results, each paired with an ignore flag, and lets the user
 * tick that flag. A caller sets Mode, which picks the visible columns, and IgnoreReadonly, then
 * assigns DataSource. When the binding completes, UpdateGrid walks every row to disable ignore
 * boxes where needed, clear the row number and set the status and type images. A user's tick goes
 * from CurrentCellDirtyStateChanged through an immediate commit to CellValueChanged, which marks
 * the control dirty and raises SegmentInfoIgnored. Selection changes are debounced by a 200 ms
 * timer before SelectedSegmentInfoChanged is raised, and blockChangeEvent silences both paths
 * while code, not the user, changes the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using RentaZo.TranslationMemory.Common;
using RentaZo.QA;
using System.Reflection;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls
{
    [DesignerCategory("UserControl")]
    public class ErrorsWarningsListControl : UserControl
    {
        /// <summary>
        /// Row item bound to the grid: the ignore column binds to Ignored, so a user's tick writes
        /// straight into this object, and the code and description columns bind to GeneratorAndCode
        /// and DisplayText.
        /// </summary>
        [Serializable]
        public class SCIWithIgnoredflag
        {
            public SegmentCheckInfo Sci;
            private bool ignored;

            public SCIWithIgnoredflag(SegmentCheckInfo sci, bool ignored)
            {
                this.Sci = sci;
                this.ignored = ignored;
            }

            public Boolean Ignored
            {
                get { return ignored; }
                set { ignored = value; }
            }

            public String DisplayText
            {
                get
                {
                    return LocalizationHelper.GetLocalizedShortText(this.Sci);
                }
            }

            public String GeneratorAndCode
            {
                get
                {
                    return Sci.GeneratorAndCode;
                }
            }
        }

        /// <summary>
        /// Each mode selects a column set in setMode: SimpleWithoutIgnore shows code and
        /// description, Simple adds the ignore box, and ResolveErrorsWarnings shows all seven
        /// columns. FindReplaceListing shows document, row number, code, description and status,
        /// without the type and ignore columns.
        /// </summary>
        public enum ErrorsWarningListMode
        {
            Simple,
            ResolveErrorsWarnings,
            FindReplaceListing,
            SimpleWithoutIgnore
        };

        private ErrorsWarningListMode mode = ErrorsWarningListMode.Simple;
        private List<SCIWithIgnoredflag> dataSource = new List<SCIWithIgnoredflag>();
        /// <summary>
        /// True while code refreshes the grid, so value and selection changes caused by that
        /// refresh raise no SegmentInfoIgnored and start no selection timer.
        /// </summary>
        private bool blockChangeEvent = false;
        /// <summary>
        /// Set by any change to an ignore cell and cleared whenever DataSource is assigned, so it
        /// tells whether the current list was edited.
        /// </summary>
        private bool dirty = false;

        private IContainer components;
        private DataGridView dgwListOfSegmentInfos;
        private BindingSource segmentInfoCollectionBindingSource;
        private ImageList images;
        private DataGridViewImageColumn segmentInfoTypeDataGridViewImageColumn;
        private DataGridViewTextBoxColumn translationDocNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn rowNumberDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn generatorAndCodeDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn displayTextDataGridViewTextBoxColumn;
        private DataGridViewImageColumn statusDataGridViewImageColumn;
        private DataGridViewDisableCheckBoxColumn ignoreDataGridViewCheckBoxColumn;

        /// <summary>
        /// Debounces selection changes; it is not part of components, so Dispose frees it
        /// separately.
        /// </summary>
        private Timer timer = new Timer();

        public ErrorsWarningsListControl()
        {
            InitializeComponent();
            this.dgwListOfSegmentInfos.ScrollBars = ScrollBars.Both;
            
            // In the designer the constructor stops here, which skips the timer wiring and the
            // resource lookups for localized texts.
            if (LicenseManager.
                UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }
            timer.Interval = 200;
            timer.Enabled = false;
            timer.Tick += new EventHandler(timer_Tick);
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // Header texts come from the QA resource strings and replace the empty designer
            // headers.
            rowNumberDataGridViewTextBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.RowNumber");
            generatorAndCodeDataGridViewTextBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Code");
            displayTextDataGridViewTextBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Description");
            statusDataGridViewImageColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Status");
            translationDocNameDataGridViewTextBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Document");
            this.ignoreDataGridViewCheckBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Ignore");
        }

        public List<SCIWithIgnoredflag> DataSource
        {
            get { return dataSource; }
            // Assigning null skips the rebinding but still clears Dirty; any other list is bound
            // to the grid at once.
            set
            {
                dataSource = value;
                
                if (dataSource != null)
                {
                    this.UpdateDataSource();
                }
                dirty = false;
            }
        }

        public bool IgnoreReadonly { get; set; }

        public Boolean Dirty
        {
            get
            {
                return dirty;
            }
        }

        /// <summary>
        /// Rebinding raises DataBindingComplete, whose handler runs UpdateGrid to restyle every
        /// row; the flag keeps changes made during the rebind from reaching listeners.
        /// </summary>
        public void UpdateDataSource()
        {
            blockChangeEvent = true;
            segmentInfoCollectionBindingSource.DataSource = this.dataSource;
            blockChangeEvent = false;
        }

        /// <summary>
        /// Display mode of grid 
        /// </summary>
        [
        Category("Appearance"),
        Description("Display mode of grid.")
        ]
        public ErrorsWarningListMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
                this.setMode();
            }
        }

        public event ResolveErrorsWarnigsList_SelectedChangedEventHandler SelectedSegmentInfoChanged;

        public event ResolveErrorsWarnigsList_DblClickEventHandler SegmentInfoDoubleClicked;

        /// <summary>
        /// The user ticked or cleared an entry's ignore checkbox (rowIndex: its grid row, which is its index in the list's
        /// data source); the entry's Ignored flag holds the new choice.
        /// </summary>
        public event ResolveErrorsWarnigsList_IgnoredOneSegmentInfo SegmentInfoIgnored;

        /// <summary>
        /// Measured from the control's right edge as width minus one border minus half the ignore
        /// column; for example, width 538, border 1 and column 60 give 538 - (1 + 30) = 507.
        /// </summary>
        public int IgnoreCheckBoxCenterX
        {
            get
            {
                return Width - (SystemInformation.BorderSize.Width + this.ignoreDataGridViewCheckBoxColumn.Width / 2);
            }
        }

        /// <summary>
        /// Columns are cleared and re-added from the same field instances, so their settings
        /// survive a mode switch, and the AddRange order is the order shown; a mode not named here
        /// falls to the last branch.
        /// </summary>
        private void setMode()
        {
            if (this.Mode == ErrorsWarningListMode.SimpleWithoutIgnore)
            {
                this.dgwListOfSegmentInfos.Columns.Clear();
                this.dgwListOfSegmentInfos.Columns.AddRange(
                    this.generatorAndCodeDataGridViewTextBoxColumn,
                    this.displayTextDataGridViewTextBoxColumn);
            }
            else if (this.Mode == ErrorsWarningListMode.Simple)
            {
                this.dgwListOfSegmentInfos.Columns.Clear();
                this.dgwListOfSegmentInfos.Columns.AddRange(
                    this.generatorAndCodeDataGridViewTextBoxColumn,
                    this.displayTextDataGridViewTextBoxColumn,
                    this.ignoreDataGridViewCheckBoxColumn);
            }
            else if (this.Mode == ErrorsWarningListMode.ResolveErrorsWarnings)
            {
                this.dgwListOfSegmentInfos.Columns.Clear();
                this.dgwListOfSegmentInfos.Columns.AddRange(
                    this.segmentInfoTypeDataGridViewImageColumn,
                    this.translationDocNameDataGridViewTextBoxColumn,
                    this.rowNumberDataGridViewTextBoxColumn,
                    this.generatorAndCodeDataGridViewTextBoxColumn,
                    this.displayTextDataGridViewTextBoxColumn,
                    this.ignoreDataGridViewCheckBoxColumn,
                    this.statusDataGridViewImageColumn);
            }
            else
            {
                this.dgwListOfSegmentInfos.Columns.Clear();
                this.dgwListOfSegmentInfos.Columns.AddRange(
                    this.translationDocNameDataGridViewTextBoxColumn,
                    this.rowNumberDataGridViewTextBoxColumn,
                    this.generatorAndCodeDataGridViewTextBoxColumn,
                    this.displayTextDataGridViewTextBoxColumn,
                    this.statusDataGridViewImageColumn);
            }
        }

        /// <summary>
        /// A checkbox edit stays pending until the cell loses focus; committing as soon as the cell
        /// turns dirty makes CellValueChanged fire on the click itself.
        /// </summary>
        private void dgwListOfSegmentInfos_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgwListOfSegmentInfos.IsCurrentCellDirty)
            {
                this.dgwListOfSegmentInfos.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void dgwListOfSegmentInfos_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only changes in the ignore column count, and RowIndex 0 or more leaves out the
            // header row.
            if (dgwListOfSegmentInfos.Columns[e.ColumnIndex].Name == "ignoreDataGridViewCheckBoxColumn" && e.RowIndex >= 0)
            {
                // Dirty is set even while events are blocked; only the event is withheld.
                this.dirty = true;
                if (this.SegmentInfoIgnored != null && !this.blockChangeEvent)
                    this.SegmentInfoIgnored(this, e.RowIndex);
            }
        }

        /// <summary>
        /// Cell settings such as Enabled and the images aren't bound, so they are reapplied after
        /// every binding; in the designer there is no real data to style.
        /// </summary>
        private void dgwListOfSegmentInfos_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            if (DesignHelper.IsDesigning())
            {
                return;
            }
            this.UpdateGrid();
        }

        /// <summary>
        /// Events stay blocked while every row is restyled, and the column's ReadOnly is reapplied
        /// first so that a changed IgnoreReadonly takes effect.
        /// </summary>
        public void UpdateGrid()
        {
            if (dataSource == null) { return; }
            this.blockChangeEvent = true;
            this.ignoreDataGridViewCheckBoxColumn.ReadOnly = IgnoreReadonly;
            for (int i = 0; i < dataSource.Count; i++)
            {
                UpdateGridAtRow(i);
            }
            this.blockChangeEvent = false;
        }

        public void UpdateGridAtRow(int index)
        {
            // The index is checked against the grid rows rather than the list, so list indexes
            // without a grid row are skipped.
            if (index < 0 || index >= this.dgwListOfSegmentInfos.Rows.Count) { return; }
            SegmentCheckInfo ew = this.dataSource[index].Sci;
            bool ignore = this.dataSource[index].Ignored;

            // Only the modes that show the ignore column touch its cells, since looking up a
            // missing column by name would fail.
            if (mode != ErrorsWarningListMode.FindReplaceListing && mode != ErrorsWarningListMode.SimpleWithoutIgnore)
            {
                // An entry that can't be ignored, or any entry when ignoring is switched off, gets
                // a greyed, read-only box with an explanatory tooltip.
                if (!ew.Ignorable || IgnoreReadonly)
                {
                    DataGridViewDisableCheckBoxCell cell = (DataGridViewDisableCheckBoxCell)this.dgwListOfSegmentInfos.Rows[index].Cells["ignoreDataGridViewCheckBoxColumn"];
                    cell.Enabled = false;
                    cell.ReadOnly = true;
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ToolTipDisabledIgnore");
                }
            }
            
            // Only the modes with row number and status columns get here, namely
            // ResolveErrorsWarnings and FindReplaceListing.
            if (mode != ErrorsWarningListMode.Simple && mode != ErrorsWarningListMode.SimpleWithoutIgnore)
            {
                DataGridViewTextBoxCell trow = (DataGridViewTextBoxCell)this.dgwListOfSegmentInfos.Rows[index].Cells["rowNumberDataGridViewTextBoxColumn"];
                // The row number column is unbound and is left empty.
                trow.Value = "";

                if (ignore)
                {
                    DataGridViewImageCell trowe = (DataGridViewImageCell)this.dgwListOfSegmentInfos.Rows[index].Cells["statusDataGridViewImageColumn"];
                    trowe.Value = this.images.Images["resolved"];
                }
                else
                {
                    // An empty status cell gets the unresolved image, but an image already there,
                    // such as one set by SetStatusResolved, is kept.
                    if (this.dgwListOfSegmentInfos.Rows[index].Cells["statusDataGridViewImageColumn"].Value == null)
                    {
                        DataGridViewImageCell trowe = (DataGridViewImageCell)this.dgwListOfSegmentInfos.Rows[index].Cells["statusDataGridViewImageColumn"];
                        trowe.Value = this.images.Images["unresolved"];
                    }
                }

                // The type column exists only in this mode and always shows the error image.
                if (mode == ErrorsWarningListMode.ResolveErrorsWarnings)
                {
                    DataGridViewImageCell trowe = (DataGridViewImageCell)this.dgwListOfSegmentInfos.Rows[index].Cells["segmentInfoTypeDataGridViewImageColumn"];
                    trowe.Value = this.images.Images["error"];
                }
            }
        }

        /// <summary>
        /// Requires a status column, so both Simple modes are left alone.
        /// </summary>
        public void SetStatusResolved(int index)
        {
            // Indexes at or beyond the row count are ignored.
            if (this.mode != ErrorsWarningListMode.Simple && this.mode != ErrorsWarningListMode.SimpleWithoutIgnore && index < this.dgwListOfSegmentInfos.Rows.Count)
            {
                DataGridViewImageCell trowe = (DataGridViewImageCell)this.dgwListOfSegmentInfos.Rows[index].Cells["statusDataGridViewImageColumn"];
                trowe.Value = this.images.Images["resolved"];
            }
        }

        /// <summary>
        /// With full-row selection and no multi-select, one row is normally selected; otherwise the
        /// row of the first selected cell is used, and null means nothing is selected.
        /// </summary>
        public SegmentCheckInfo SelectedSegmentInfo
        {
            get
            {
                if (this.dgwListOfSegmentInfos.SelectedRows.Count == 1)
                {
                    return (this.dgwListOfSegmentInfos.SelectedRows[0].DataBoundItem as SCIWithIgnoredflag).Sci;
                }
                else
                {
                    if (this.dgwListOfSegmentInfos.SelectedCells.Count > 0)
                    {
                        return (this.dgwListOfSegmentInfos.Rows[this.dgwListOfSegmentInfos.SelectedCells[0].RowIndex].DataBoundItem as SCIWithIgnoredflag).Sci;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same rules as SelectedSegmentInfo and gives -1 when nothing is selected.
        /// </summary>
        public int SelectedRowIndex
        {
            get
            {
                if (this.dgwListOfSegmentInfos.SelectedRows.Count == 1)
                {
                    return this.dgwListOfSegmentInfos.SelectedRows[0].Index;
                }
                else
                {
                    if (dgwListOfSegmentInfos.SelectedCells.Count > 0)
                    {
                        return this.dgwListOfSegmentInfos.SelectedCells[0].RowIndex;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }

        /// <summary>
        /// Get SegmentInfo by index,
        /// if index invalid then return null.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public SegmentCheckInfo GetRowByIndex(int rowIndex)
        {
            if (rowIndex >= 0 && rowIndex < this.dgwListOfSegmentInfos.Rows.Count)
            {
                return (this.dgwListOfSegmentInfos.Rows[rowIndex].DataBoundItem as SCIWithIgnoredflag).Sci;
            }
            return null;
        }

        /// <summary>
        /// Restarting the timer on every change means a quick run of changes, such as stepping
        /// through rows with the arrow keys, yields one notification 200 ms after the last one.
        /// </summary>
        private void dgwListOfSegmentInfos_SelectionChanged(object sender, EventArgs e)
        {
            if (this.SelectedSegmentInfoChanged != null && !this.blockChangeEvent)
            {
                if (timer.Enabled)
                    timer.Stop();
                timer.Start();
            }
        }

        /// <summary>
        /// The timer is stopped first so each burst raises the event once; the selection is read at
        /// tick time, and the timer is passed as sender.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (this.SelectedSegmentInfoChanged != null)
            {
                timer.Stop();
                this.SelectedSegmentInfoChanged(sender, this.SelectedSegmentInfo);
            }
        }

        private void dgwListOfSegmentInfos_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (this.SegmentInfoDoubleClicked != null)
            {
                this.SegmentInfoDoubleClicked(sender, e.RowIndex);
            }
        }

        /// <summary>
        /// RowIndex -1 is a double-click on a column header and is not reported.
        /// </summary>
        private void dgwListOfSegmentInfos_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (this.SegmentInfoDoubleClicked != null && e.RowIndex >= 0)
            {
                this.SegmentInfoDoubleClicked(sender, e.RowIndex);
            }
        }

        /// <summary>
        /// The description column takes the space left after the other columns shown in the mode,
        /// the vertical scroll bar and 4 pixels; for example, in Simple with client width 534,
        /// ignore 60, code 70 and a 17-pixel scroll bar, 534 - 60 - 70 - 17 - 4 = 383.
        /// </summary>
        private void ErrorsWarningsListControl_Resize(object sender, EventArgs e)
        {
            if (this.Mode == ErrorsWarningListMode.Simple)
            {
                this.displayTextDataGridViewTextBoxColumn.Width = this.dgwListOfSegmentInfos.ClientRectangle.Width
                        - this.ignoreDataGridViewCheckBoxColumn.Width
                        - this.generatorAndCodeDataGridViewTextBoxColumn.Width
                        - SystemInformation.VerticalScrollBarWidth
                        - 4;
            }
            else if (this.Mode == ErrorsWarningListMode.ResolveErrorsWarnings)
            {
                int nColumnWidth = 0;
                nColumnWidth += this.segmentInfoTypeDataGridViewImageColumn.Width;
                nColumnWidth += this.translationDocNameDataGridViewTextBoxColumn.Width;
                nColumnWidth += this.rowNumberDataGridViewTextBoxColumn.Width;
                nColumnWidth += this.generatorAndCodeDataGridViewTextBoxColumn.Width;
                nColumnWidth += this.ignoreDataGridViewCheckBoxColumn.Width;
                nColumnWidth += this.statusDataGridViewImageColumn.Width;

                this.displayTextDataGridViewTextBoxColumn.Width = this.dgwListOfSegmentInfos.ClientRectangle.Width
                    - nColumnWidth
                    - SystemInformation.VerticalScrollBarWidth
                    - 4;
            }
            else
            {
                // Every other mode subtracts the document, row number, code and status widths.
                int nColumnWidth = 0;
                nColumnWidth += this.translationDocNameDataGridViewTextBoxColumn.Width;
                nColumnWidth += this.rowNumberDataGridViewTextBoxColumn.Width;
                nColumnWidth += this.generatorAndCodeDataGridViewTextBoxColumn.Width;
                nColumnWidth += this.statusDataGridViewImageColumn.Width;
                this.displayTextDataGridViewTextBoxColumn.Width = this.dgwListOfSegmentInfos.ClientRectangle.Width
                    - nColumnWidth
                    - SystemInformation.VerticalScrollBarWidth
                    - 4;
            }
        }

        public bool IsSelectedInfoResolved()
        {
            int nRowIndex = this.SelectedRowIndex;

            return false;
        }

        /// <summary>
        /// Does nothing when no row is selected or when the last row is; otherwise it selects the
        /// next row, which in turn starts the debounced selection notification.
        /// </summary>
        public void SelectNextRow()
        {
            int rowIndex = SelectedRowIndex;
            if (rowIndex > -1 && rowIndex < this.dgwListOfSegmentInfos.Rows.Count - 1)
            {
                this.dgwListOfSegmentInfos.Rows[rowIndex + 1].Selected = true;
            }


        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All seven columns are added here and setMode later replaces them; AutoGenerateColumns is
        /// off so that only these columns appear, and the image keys set below are the names that
        /// UpdateGridAtRow and SetStatusResolved look up.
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
    }

    /// <summary>
    /// An entry's ignore checkbox of the QA list changed (rowIndex: its grid row, which is its index in the list's data
    /// source). Declared beside 147's older copy of ErrorsWarningsListControl, which stays out.
    /// </summary>
    public delegate void ResolveErrorsWarnigsList_IgnoredOneSegmentInfo(object sender, int rowIndex);
}
