/*
 * Hosts the settings panel for cell-based termbase export: a grid listing every leaf export option
 * of a working copy of the entry options, a tri-state select-all checkbox laid over the grid's
 * first header cell, and a list that previews the first exported rows. Init clones the
 * configuration's entry options. Grid edits, checkbox clicks and the Check/UnCheck calls all
 * change that copy, and only FinalizeEntryOptions writes it back to the configuration. Nothing is
 * bound or previewed until FinishGUI sets the initialized flag. After that, each change rebuilds
 * the preview through a CellBasedPreview created from the stored termbase info, handler and
 * configuration.
 */
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Termbase.CellBased.Export;
using RentaZo.Termbase.CellBased.Export.Csv;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using CSVExportCompositeOptionsBase = RentaZo.Termbase.CSVExportCompositeOptionsBase;

namespace RentaZo.Termbase.GUI.Export
{
    /// <summary>
    /// Factory parameters for CellBasedPreview, whose Setup casts the params it receives to this
    /// type; they carry the termbase info and an optional export handler in addition to the base
    /// configuration.
    /// </summary>
    internal class CellBasedPreviewFactoryParams : CellBasedExporterFactoryParamsBase
    {
        public TBGlobalInfo TBGlobalInfo { get; set; }
        public ITBExportHandler ExportHandler { get; set; }
    }
    public class CellBasedExportSettingsControl : UserControl
    {
        /// <summary>
        /// Flat, bindable list of the leaf options of entryOptions and the grid's data source; it
        /// holds the same objects as the tree, so grid edits change entryOptions directly.
        /// </summary>
        private BindingList<CSVExportElementOptions> fieldOptions = new BindingList<CSVExportElementOptions>();
        private TermbaseExportFormat exportFormat;
        private TBGlobalInfo tbInfo;
        private ITBExportHandler handler;
        private CSVExportConfiguration configuration;
        /// <summary>
        /// When true, RefreshPreview stops after updating the select-all checkbox and leaves the
        /// preview list as it is.
        /// </summary>
        private bool suppressChangeEvents;
        private CSVExportEntryOptions entryOptions;
        /// <summary>
        /// Set while refreshSelectorCheckBox changes the select-all state, so
        /// cbFieldSelect_CheckedChanged ignores that change and does not check or uncheck every
        /// field.
        /// </summary>
        private bool disableFieldSelectTracking;
        /// <summary>
        /// False until FinishGUI; RefreshFieldOptions and RefreshPreview return at once while it is
        /// false.
        /// </summary>
        private bool initialized;

        public CSVExportEntryOptions EntryOptions
        {
            get
            {
                return entryOptions;
            }
            // Setting the options rebuilds the grid rows and the preview; both do nothing before
            // FinishGUI.
            set
            {
                this.entryOptions = value;
                RefreshFieldOptions();
                RefreshPreview();
            }
        }

        public CellBasedExportSettingsControl()
        {
            this.InitializeComponent();

            // In the designer the constructor stops after building the controls, so localization
            // and the checkbox placement run only at run time.
            if (Bridarix.Utils.DesignHelper.IsDesigning())
            {
                return;
            }

            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            fixHighDPI();
        }

        /// <summary>
        /// Centres the select-all checkbox over the export column's header. Horizontally it uses
        /// grid left plus half the column's minimum width, minus half the checkbox width, plus half
        /// the grid's left margin; with the designer's minimum width 30 and checkbox width 15 that
        /// is Left + 15 − 7 + margin/2. Vertically the half header height is scaled by scaleY, and
        /// half the top margin is subtracted on high-DPI screens but added otherwise.
        /// </summary>
        private void fixHighDPI()
        {
            var x = dgvExportFields.Location.X + dgvExportFields.Columns[0].MinimumWidth / 2 - cbFieldSelect.Width / 2 + dgvExportFields.Margin.Left / 2;
            var y = dgvExportFields.Location.Y + scaleY(dgvExportFields.ColumnHeadersHeight / 2) - cbFieldSelect.Height / 2 + (isHighDPI() ? -1 : +1) * dgvExportFields.Margin.Top / 2;
            cbFieldSelect.Location = new Point(x, y);
        }

        /// <summary>
        /// Scales a pixel value from 96 DPI to the control's vertical DPI; at 144 DPI, 10 becomes
        /// 15.
        /// </summary>
        private int scaleY(int x)
        {
            using (var graphics = CreateGraphics())
            {
                return Convert.ToInt32(x * graphics.DpiY / 96);
            }
        }

        /// <summary>
        /// Counts as high DPI when the horizontal resolution exceeds 96 DPI.
        /// </summary>
        private bool isHighDPI()
        {
            using (var graphics = CreateGraphics())
            {
                return graphics.DpiX > 96;
            }
        }

        /// <summary>
        /// Raised from the grid's RowsAdded with all rows of the grid, not only the added ones.
        /// </summary>
        public event ExportFieldsRowsAddedHandler ExportFieldsRowsAdded;

        /// <summary>
        /// Raised after CheckFields or UnCheckFields has changed the Export flags.
        /// </summary>
        public event AllFieldsCheckedChangedHandler AllFieldsCheckedChanged;

        /// <summary>
        /// Stores the context for later previews and works on a deep clone of the configuration's
        /// entry options, so the configuration keeps its options until FinalizeEntryOptions. With
        /// needPreview false the preview panel is collapsed and hidden. Before FinishGUI the
        /// refresh calls here do nothing.
        /// </summary>
        public void Init(TermbaseExportFormat exportFormat, TBGlobalInfo tbInfo, ITBExportHandler handler, CSVExportConfiguration configuration, bool needPreview = true)
        {
            if (!needPreview)
            {
                this.splitContainer.Panel2Collapsed = true;
                this.splitContainer.Panel2.Hide();
            }

            this.exportFormat = exportFormat;

            this.tbInfo = tbInfo;
            this.handler = handler;
            this.configuration = configuration;
            this.EntryOptions = (CSVExportEntryOptions)((CSVExportElementOptions)configuration.EntryOptions).Clone(withChildren: true);

            this.RefreshFieldOptions();
            this.RefreshPreview();
        }

        /// <summary>
        /// Moves the splitter to the full height and fixes it, so the fields panel fills the
        /// control and the preview panel is pushed out of view.
        /// </summary>
        public void PrepareAutomatedActionForm()
        {
            splitContainer.Panel2MinSize = 0;
            splitContainer.SplitterDistance = splitContainer.Height;
            splitContainer.IsSplitterFixed = true;
        }

        /// <summary>
        /// Hands the edited working copy to the configuration; until this call the configuration
        /// keeps the options it had at Init.
        /// </summary>
        public void FinalizeEntryOptions()
        {
            configuration.EntryOptions = entryOptions;
        }

        /// <summary>
        /// Sets Export on every leaf whose column header equals fieldHeader, which can be more than
        /// one leaf. Refresh repaints the grid so it shows the new values.
        /// </summary>
        public void SetExportFieldCheckedValue(string fieldHeader, bool value)
        {
            this.visitExportElementOptions(this.entryOptions, (CSVExportElementOptions e) =>
            {
                if (e.ColumnHeader == fieldHeader)
                {
                    e.Export = value;
                }
            });

            this.dgvExportFields.Refresh();
            this.RefreshPreview();
        }

        internal void SetSuppressChangeEvents(bool suppressEvents)
        {
            this.suppressChangeEvents = suppressEvents;
        }

        /// <summary>
        /// Raises an item-changed notification for each row so the grid rereads the values from the
        /// option objects.
        /// </summary>
        internal void ResetFieldOptions()
        {
            for (int i = 0; i < this.fieldOptions.Count; i++)
            {
                this.fieldOptions.ResetItem(i);
            }
        }

        /// <summary>
        /// Rebuilds the flat list from the tree. List-change events are off while clearing and
        /// adding, so the grid sees one reset at the end instead of one event per item.
        /// AutoGenerateColumns is off, so only the designer columns, bound by DataPropertyName,
        /// appear. Null entry options leave the grid empty.
        /// </summary>
        public void RefreshFieldOptions()
        {
            if (!this.initialized)
            {
                return;
            }

            this.fieldOptions.RaiseListChangedEvents = false;
            this.fieldOptions.Clear();
            if (this.entryOptions != null)
            {
                this.addFields(this.entryOptions);
            }
            this.dgvExportFields.AutoGenerateColumns = false;
            this.dgvExportFields.DataSource = this.fieldOptions;
            this.fieldOptions.RaiseListChangedEvents = true;
            this.fieldOptions.ResetBindings();
        }

        /// <summary>
        /// Updates the select-all checkbox even when the preview itself is skipped because termbase
        /// info is missing or change events are suppressed. The preview asks for up to 21 entries.
        /// </summary>
        internal void RefreshPreview()
        {
            if (!this.initialized)
            {
                return;
            }

            this.refreshSelectorCheckBox();

            if (this.tbInfo == null)
            {
                return;
            }

            if (this.suppressChangeEvents)
            {
                return;
            }

            CellContent[] header;
            System.Collections.Generic.List<CellContent[]> rows;

            using (CellBasedPreview preview = CellBasedExporterFactory<CellBasedPreview>.CreateForPreview((CellBasedExporterFactoryParamsBase)new CellBasedPreviewFactoryParams { TBGlobalInfo = this.tbInfo, Configuration = configuration, ExportHandler = handler }))
                preview.Preview(entryOptions, 21, out header, out rows);

            int originalWidth;
            int newWidth;

            // Each header column starts at width 0 and is sized below; a last empty column as wide
            // as the list fills the remaining space.
            this.lstPreview.SuspendLayout();
            this.lstPreview.BeginUpdate();

            this.lstPreview.Columns.Clear();
            this.lstPreview.Items.Clear();

            for (int i = 0; i < header.Length; i++)
            {
                this.lstPreview.Columns.Add(header[i].Content, 0);
            }

            this.lstPreview.Columns.Add("", this.lstPreview.Width);

            for (int i = 0; i < rows.Count; i++)
            {
                this.lstPreview.Items.Add(new ListViewItem(rows[i].Select(r => r.Content).ToArray()));
            }

            // Each column gets the larger of its header width and its content width; a header
            // needing 80 pixels over content needing 50 keeps 80.
            for (int i = 0; i < header.Length; i++)
            {
                var column = this.lstPreview.Columns[i];
                column.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
                originalWidth = column.Width;
                column.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                newWidth = column.Width;
                column.Width = newWidth > originalWidth ? newWidth : originalWidth;
            }

            this.lstPreview.EndUpdate();
            this.lstPreview.ResumeLayout();
        }

        /// <summary>
        /// Only the first call sets the flag and performs the deferred binding and preview; later
        /// calls change nothing.
        /// </summary>
        internal void FinishGUI()
        {
            var firstFinish = !this.initialized;

            this.initialized = true;

            if (firstFinish)
            {
                this.RefreshFieldOptions();
                this.RefreshPreview();
            }
        }

        internal void ChangePreviewHeaderStyle(ColumnHeaderStyle style)
        {
            this.lstPreview.HeaderStyle = style;
        }

        /// <summary>
        /// Clears every leaf's Export flag and updates the select-all checkbox but not the preview;
        /// the select-all click handler refreshes the preview afterwards.
        /// </summary>
        internal void UnCheckFields()
        {
            this.visitExportElementOptions(entryOptions, (CSVExportElementOptions element) =>
            {
                element.Export = false;
            });

            AllFieldsCheckedChanged?.Invoke();

            refreshSelectorCheckBox();
        }

        /// <summary>
        /// Sets Export on leaves matching the predicate and leaves the others as they were, so it
        /// adds to the current selection. The preview refresh also updates the select-all checkbox.
        /// </summary>
        internal void CheckFields(Func<CSVExportElementOptions, bool> predicate)
        {
            this.visitExportElementOptions(entryOptions, (CSVExportElementOptions element) =>
            {
                if (predicate(element))
                {
                    element.Export = true;
                }
            });

            AllFieldsCheckedChanged?.Invoke();

            RefreshPreview();
        }

        /// <summary>
        /// Depth-first walk that calls action only on leaves; composite nodes are descended into
        /// but never passed to action. A null element is not composite, so it reaches action as
        /// null.
        /// </summary>
        private void visitExportElementOptions(CSVExportElementOptions elem, Action<CSVExportElementOptions> action)
        {
            if (elem is CSVExportCompositeOptionsBase)
            {
                foreach (var child in (elem as CSVExportCompositeOptionsBase).Children)
                {
                    visitExportElementOptions(child, action);
                }
            }
            else
            {
                action(elem);
            }
        }

        private void addFields(CSVExportElementOptions elem)
        {
            visitExportElementOptions(elem, element => { fieldOptions.Add(element); });
        }

        /// <summary>
        /// Checked when no leaf is unchecked, Unchecked when none is checked, and Indeterminate
        /// otherwise; with no leaves both tests pass and Checked wins.
        /// </summary>
        private void refreshSelectorCheckBox()
        {
            disableFieldSelectTracking = true;

            if (allChecked())
            {
                cbFieldSelect.CheckState = CheckState.Checked;
            }
            else if (allUnchecked())
            {
                cbFieldSelect.CheckState = CheckState.Unchecked;
            }
            else
            {
                cbFieldSelect.CheckState = CheckState.Indeterminate;
            }

            disableFieldSelectTracking = false;
        }

        /// <summary>
        /// Null elements are skipped, so null entry options, visited once as null, count as all
        /// checked.
        /// </summary>
        private bool allChecked()
        {
            bool allchecked = true;

            visitExportElementOptions(entryOptions, (CSVExportElementOptions element) =>
            {
                if (element is object && !element.Export)
                {
                    allchecked = false;
                }
            });

            return allchecked;
        }

        private bool allUnchecked()
        {
            bool allUnchecked = true;

            visitExportElementOptions(entryOptions, (CSVExportElementOptions element) =>
            {
                if (element is object && element.Export)
                {
                    allUnchecked = false;
                }
            });

            return allUnchecked;
        }

        private void dgvExportFields_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            RefreshPreview();
        }

        /// <summary>
        /// Commits checkbox edits as soon as the cell becomes dirty, so CellValueChanged and the
        /// preview refresh happen on the click rather than when the cell loses focus.
        /// </summary>
        private void dgvExportFields_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            this.dgvExportFields.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Handles a user click on select-all. Checking selects every leaf except the Entry_Image
        /// column when exporting XML, and unchecking clears all. Programmatic state changes are
        /// ignored through disableFieldSelectTracking.
        /// </summary>
        private void cbFieldSelect_CheckedChanged(object sender, EventArgs e)
        {
            if (disableFieldSelectTracking) return;

            if (cbFieldSelect.Checked)
            {
                this.CheckFields((element) =>
                {
                    return !(element.ColumnHeader == "Entry_Image" && this.exportFormat == TermbaseExportFormat.XML);
                });
            }
            else
            {
                this.UnCheckFields();
            }

            this.dgvExportFields.Refresh();
            RefreshPreview();
        }

        private void dgvExportFields_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            ExportFieldsRowsAdded?.Invoke(dgvExportFields.Rows.OfType<DataGridViewRow>().AsEnumerable());
        }
        /// <summary>
        /// Header cells (index −1) keep default painting. A read-only checkbox cell with a value
        /// gets a disabled glyph centred in the cell, and Handled stops the grid from drawing its
        /// own. In a 30-pixel cell with a 13-pixel glyph, the glyph starts 15 − 7 = 8 pixels from
        /// the left.
        /// </summary>
        private void dgvExportFields_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }

            DataGridViewCell cell = this.dgvExportFields[e.ColumnIndex, e.RowIndex] as DataGridViewCheckBoxCell;
            if (cell != null && e.Value != null && cell.ReadOnly)
            {
                //Draw a disabled checkbox within the Export column of a disabled element.
                Size glyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, CheckBoxState.CheckedNormal);
                e.PaintBackground(e.CellBounds, true);
                CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.CellBounds.X + e.CellBounds.Width / 2 - (int)Math.Ceiling(glyphSize.Width / 2.0), e.CellBounds.Y + e.CellBounds.Height / 2 - glyphSize.Height / 2), (((bool)e.Value) ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled));
                e.Handled = true;
            }
        }

        public delegate void ExportFieldsRowsAddedHandler(IEnumerable<DataGridViewRow> rows);

        public delegate void AllFieldsCheckedChangedHandler();

        private IContainer components;
        private SplitContainer splitContainer;
        private GroupBox gbFields;
        private DataGridView dgvExportFields;
        private DataGridViewCheckBoxColumn colExport;
        private DataGridViewTextBoxColumn colFieldName;
        private DataGridViewTextBoxColumn colFieldHeader;
        private GroupBox gbPreview;
        private ListView lstPreview;
        private CheckBox cbFieldSelect;
        private ToolTip toolTip1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a fields group above a preview group in a horizontal split. The select-all
        /// checkbox is added to the fields group before the grid, which puts it in front of the
        /// grid, and fixHighDPI replaces its location here. The grid columns bind to the Export,
        /// Title and ColumnHeader properties of the listed options, and only the Export column is
        /// not marked read-only.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.splitContainer = new SplitContainer();
            this.gbFields = new GroupBox();
            this.cbFieldSelect = new CheckBox();
            this.dgvExportFields = new DataGridView();
            this.colExport = new DataGridViewCheckBoxColumn();
            this.colFieldName = new DataGridViewTextBoxColumn();
            this.colFieldHeader = new DataGridViewTextBoxColumn();
            this.gbPreview = new GroupBox();
            this.lstPreview = new ListView();
            this.toolTip1 = new ToolTip(this.components);
            ((ISupportInitialize)this.splitContainer).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.gbFields.SuspendLayout();
            ((ISupportInitialize)this.dgvExportFields).BeginInit();
            this.gbPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Location = new Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.gbFields);
            this.splitContainer.Panel1MinSize = 0;
            this.splitContainer.Panel2.Controls.Add(this.gbPreview);
            this.splitContainer.Panel2MinSize = 0;
            this.splitContainer.Size = new Size(555, 260);
            this.splitContainer.SplitterDistance = 149;
            this.splitContainer.TabIndex = 1;
            // 
            // gbFields
            // 
            this.gbFields.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gbFields.AutoSize = true;
            this.gbFields.Controls.Add(this.cbFieldSelect);
            this.gbFields.Controls.Add(this.dgvExportFields);
            this.gbFields.Dock = DockStyle.Fill;
            this.gbFields.Location = new Point(0, 0);
            this.gbFields.Name = "gbFields";
            this.gbFields.Size = new Size(555, 149);
            this.gbFields.TabIndex = 2;
            this.gbFields.TabStop = false;
            this.gbFields.Text = "Fields";
            // 
            // cbFieldSelect
            // 
            this.cbFieldSelect.AutoSize = true;
            this.cbFieldSelect.Checked = true;
            this.cbFieldSelect.CheckState = CheckState.Indeterminate;
            this.cbFieldSelect.Location = new Point(12, 21);
            this.cbFieldSelect.Margin = new Padding(0);
            this.cbFieldSelect.Name = "cbFieldSelect";
            this.cbFieldSelect.Size = new Size(15, 14);
            this.cbFieldSelect.TabIndex = 2;
            this.toolTip1.SetToolTip(this.cbFieldSelect, "Select/deselect all");
            this.cbFieldSelect.UseVisualStyleBackColor = true;
            this.cbFieldSelect.CheckedChanged += new EventHandler(this.cbFieldSelect_CheckedChanged);
            // 
            // dgvExportFields
            // 
            this.dgvExportFields.AllowUserToAddRows = false;
            this.dgvExportFields.AllowUserToDeleteRows = false;
            this.dgvExportFields.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dgvExportFields.BackgroundColor = SystemColors.Window;
            this.dgvExportFields.BorderStyle = BorderStyle.Fixed3D;
            this.dgvExportFields.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dgvExportFields.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvExportFields.Columns.AddRange(new DataGridViewColumn[] { this.colExport, this.colFieldName, this.colFieldHeader });
            this.dgvExportFields.Dock = DockStyle.Fill;
            this.dgvExportFields.EditMode = DataGridViewEditMode.EditOnKeystroke;
            this.dgvExportFields.Location = new Point(3, 16);
            this.dgvExportFields.MultiSelect = false;
            this.dgvExportFields.Name = "dgvExportFields";
            this.dgvExportFields.RowHeadersVisible = false;
            this.dgvExportFields.RowHeadersWidth = 4;
            this.dgvExportFields.RowTemplate.Height = 19;
            this.dgvExportFields.RowTemplate.Resizable = DataGridViewTriState.False;
            this.dgvExportFields.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvExportFields.Size = new Size(549, 130);
            this.dgvExportFields.TabIndex = 1;
            this.dgvExportFields.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgvExportFields_CellPainting);
            this.dgvExportFields.CellValueChanged += new DataGridViewCellEventHandler(this.dgvExportFields_CellValueChanged);
            this.dgvExportFields.CurrentCellDirtyStateChanged += new EventHandler(this.dgvExportFields_CurrentCellDirtyStateChanged);
            this.dgvExportFields.RowsAdded += new DataGridViewRowsAddedEventHandler(this.dgvExportFields_RowsAdded);
            // 
            // colExport
            // 
            this.colExport.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.colExport.DataPropertyName = "Export";
            this.colExport.HeaderText = " ";
            this.colExport.MinimumWidth = 30;
            this.colExport.Name = "colExport";
            this.colExport.Resizable = DataGridViewTriState.False;
            this.colExport.Width = 30;
            // 
            // colFieldName
            // 
            this.colFieldName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.colFieldName.DataPropertyName = "Title";
            this.colFieldName.HeaderText = "Field name";
            this.colFieldName.MinimumWidth = 200;
            this.colFieldName.Name = "colFieldName";
            this.colFieldName.ReadOnly = true;
            this.colFieldName.Resizable = DataGridViewTriState.False;
            this.colFieldName.Width = 200;
            // 
            // colFieldHeader
            // 
            this.colFieldHeader.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colFieldHeader.DataPropertyName = "ColumnHeader";
            this.colFieldHeader.HeaderText = "Column header in file";
            this.colFieldHeader.Name = "colFieldHeader";
            this.colFieldHeader.ReadOnly = true;
            // 
            // gbPreview
            // 
            this.gbPreview.Controls.Add(this.lstPreview);
            this.gbPreview.Dock = DockStyle.Fill;
            this.gbPreview.Location = new Point(0, 0);
            this.gbPreview.Name = "gbPreview";
            this.gbPreview.Size = new Size(555, 107);
            this.gbPreview.TabIndex = 1;
            this.gbPreview.TabStop = false;
            this.gbPreview.Text = "Preview";
            // 
            // lstPreview
            // 
            this.lstPreview.Dock = DockStyle.Fill;
            this.lstPreview.FullRowSelect = true;
            this.lstPreview.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lstPreview.Location = new Point(3, 16);
            this.lstPreview.Name = "lstPreview";
            this.lstPreview.ShowGroups = false;
            this.lstPreview.Size = new Size(549, 88);
            this.lstPreview.TabIndex = 2;
            this.lstPreview.UseCompatibleStateImageBehavior = false;
            this.lstPreview.View = View.Details;
            // 
            // CellBasedExportSettingsControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "CellBasedExportSettingsControl";
            this.Size = new Size(555, 260);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.gbFields.ResumeLayout(false);
            this.gbFields.PerformLayout();
            ((ISupportInitialize)this.dgvExportFields).EndInit();
            this.gbPreview.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
