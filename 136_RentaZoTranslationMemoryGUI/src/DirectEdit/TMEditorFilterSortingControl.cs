/*
 * Runs the filter and sort bar that sits above the translation-memory editor grid. It has two
 * search boxes with grey prompt text, a case-sensitivity checkbox, flag, filter and reset image
 * buttons, a sort-field combo and an ascending/descending toggle. A user action updates the
 * matching button image and tooltip, logs a telemetry event through a logger that may be absent,
 * and then raises an event for the host. The host pushes state back with SetFilterControls, which
 * selects the sort field under blockEvents and writes a one-line summary of the active filter, and
 * with SetSearchFieldsWidth, which lines the search boxes up with grid columns. Whether a search
 * box shows a prompt is held only in its ForeColor, which SourceEmpty and TargetEmpty read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.IO;
using RentaZo.TranslationMemory.Common;
using RentaZo.Controls.FancyControls;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents;
using System.ComponentModel;
using RentaZo.Common.Telemetry.AppInsights;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    public partial class TMEditorFilterSortingControl : UserControl
    {
        #region TYPE DECLARATIONS

        /// <summary>
        /// Item type bound to cmbSort: it pairs each sort enum value with its localized caption.
        /// The constructor names these two properties as DisplayMember and ValueMember, so renaming
        /// either breaks the binding.
        /// </summary>
        private class SortDimension
        {
            public QueryWindowSortDimension Field { get; private set; }
            public string FieldName { get; private set; }

            public SortDimension(QueryWindowSortDimension field)
            {
                Field = field;
                // The resource key is the fixed prefix plus the enum member's name, so each member
                // of QueryWindowSortDimension needs its own localized entry.
                FieldName = RentaZoResourceManager.Instance.GetString("TranslationMemory.Sort." + field.ToString());
            }
        }
        /// <summary>
        /// In these handlers, true means the source search box and false means the target box.
        /// </summary>
        public delegate void SearchStartHandler(bool source);
        public delegate void SearchExprChangedHandler(bool source);
        public delegate void FilterResetHandler();
        public delegate void FilterOpenedHandler();
        public delegate void FilterFlaggedClickedHandler(bool onlyFlagged);
        public delegate void SortDimensionChangedHandler(QueryWindowSortDimension newSortDimension);
        public delegate void SortOrderChangedHandler(QueryWindowSortOrder newSortOrder);

        public event SearchStartHandler SearchStarted;
        public event SearchExprChangedHandler SearchExprChanged;
        public event FilterResetHandler FilterReset;
        public event FilterOpenedHandler FilterOpened;
        public event FilterFlaggedClickedHandler FilterFlaggedClicked;
        public event SortDimensionChangedHandler SortDimensionChanged;
        public event SortOrderChangedHandler SortOrderChanged;

        #endregion

        #region Fields

        private Image imgAsc;
        private Image imgDesc;
        private Image flagHoverImg;
        private Image flagActiveImg;
        private Image flagInactiveImg;
        private Image filterHoverImg;
        private Image filterActiveImg;
        private Image filterInactiveImg;
        private Image resetHoverImg;
        private Image resetActiveImg;
        private Image resetInactiveImg;

        /// <summary>
        /// Sort order that btnAscDesc currently shows. It starts ascending, btnAscDesc_Click flips
        /// it and SetFilterControls overwrites it.
        /// </summary>
        private bool ascSort = true;
        /// <summary>
        /// Starts false and is flipped on every flag click. SetFilterControls does not touch it, so
        /// it keeps its value across filter updates.
        /// </summary>
        private bool onlyFlagged;
        private List<SortDimension> sortFields;
        /// <summary>
        /// Set while code changes controls itself. Only cmbSort_SelectedIndexChanged reads it, so a
        /// sort field pushed in by SetFilterControls raises neither SortDimensionChanged nor
        /// telemetry.
        /// </summary>
        private bool blockEvents;
        /// <summary>
        /// Marks a search box as showing its prompt. SourceEmpty and TargetEmpty compare ForeColor
        /// against this value, so real text must be drawn in another colour
        /// (changeSearchTxtToSomething uses black).
        /// </summary>
        private Color emptyTxtColor = Color.Gray;
        private string emptyTxtTextSrc;
        private string emptyTxtTextTrg;

        /// <summary>
        /// Last combo index seen, kept so the sort telemetry can report both the old and the new
        /// field.
        /// </summary>
        private int cmbSortPreviousIndex;

        /// <summary>
        /// Maps combo indexes to telemetry names. Combo order follows Enum.GetValues, because
        /// sortFields is filled from it.
        /// </summary>
        private readonly Dictionary<int, string> cmbSortDimsStr;

        /// <summary>
        /// Resolved once in the constructor and may be null, which is why every call uses ?.
        /// </summary>
        IRentazoTelemetryLogger telemetryLogger;

        #endregion

        #region Properties

        /// <summary>
        /// Set to true by a filter click and to false by reset, then recomputed from the applied
        /// filter by SetFilterControls.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FilterActive { get; private set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TMMetaScheme TMMetaScheme { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SourceExpression
        {
            get
            {
                // Prompt text counts as empty, so callers get "" instead of the localized prompt.
                if (SourceEmpty)
                    return String.Empty;
                else
                    return this.txtSourceFilter.Text;
            }
            set
            {
                // Null or "" brings the grey prompt back; any other value is shown as real text in
                // black.
                if (String.IsNullOrEmpty(value))
                    changeSearchTxtToEmpty(true);
                else
                    changeSearchTxtToSomething(true, value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TargetExpression
        {
            get
            {
                if (TargetEmpty)
                    return String.Empty;
                else
                    return this.txtTargetFilter.Text;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                    changeSearchTxtToEmpty(false);
                else
                    changeSearchTxtToSomething(false, value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CaseSensitive
        {
            // Setting a different value raises CheckedChanged, so a change made in code is also
            // logged by cbCaseSensitive_CheckedChanged.
            get { return cbCaseSensitive.Checked; }
            set { cbCaseSensitive.Checked = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SourceEmpty
        {
            // Empty when the box has no text or still has the prompt colour.
            get { return String.IsNullOrEmpty(this.txtSourceFilter.Text) || this.txtSourceFilter.ForeColor == emptyTxtColor; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool TargetEmpty
        {
            get { return String.IsNullOrEmpty(this.txtTargetFilter.Text) || this.txtTargetFilter.ForeColor == emptyTxtColor; }
        }

        #endregion

        #region Constructors

        public TMEditorFilterSortingControl()
        {
            // Must run first, because every later step reads the controls it creates.
            this.InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // Images come from embedded manifest resources. GetManifestResourceStream returns null
            // for an unknown name, and then the Bitmap constructor throws, so a renamed resource
            // breaks construction.
            imgAsc = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.Ascending.png"));
            imgDesc = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.Descending.png"));
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.flag_hover_tmeditor16.png");
            this.flagActiveImg = new Bitmap(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.flag_disabled_tmeditor16.png");
            this.flagInactiveImg = new Bitmap(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.flag_hover_tmeditor16.png");
            this.flagHoverImg = new Bitmap(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.filter02_base.png");
            filterActiveImg = new Bitmap(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.filter02_inactive.png");
            filterInactiveImg = new Bitmap(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.filter02_hover.png");
            filterHoverImg = new Bitmap(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.filter03_base.png");
            resetActiveImg = new Bitmap(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.filter03_inactive.png");
            resetInactiveImg = new Bitmap(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TranslationMemory.GUI.Resources.filter03_hover.png");
            resetHoverImg = new Bitmap(s);

            // Prompt texts that changeSearchTxtToEmpty writes into each search box.
            emptyTxtTextSrc = RentaZoResourceManager.Instance.GetString("TranslationMemory.Filter.Source");
            emptyTxtTextTrg = RentaZoResourceManager.Instance.GetString("TranslationMemory.Filter.Target");

            this.btnFlag.ImageActiveHover = flagHoverImg;
            this.btnFilter.ImageActiveHover = filterHoverImg;
            this.btnReset.ImageActiveHover = resetHoverImg;
            // Starting look: flag inactive (onlyFlagged is false), filter in its active image,
            // reset inactive. These replace the images set in the designer.
            this.btnFlag.ImageActiveBase = flagInactiveImg;
            this.btnFilter.ImageActiveBase = filterActiveImg;
            this.btnReset.ImageActiveBase = resetInactiveImg;

            // These three clicks are wired here; btnAscDesc is wired in InitializeComponent.
            this.btnFilter.Click += new EventHandler(btnFilter_Click);
            this.btnFlag.Click += new EventHandler(btnFlag_Click);
            this.btnReset.Click += new EventHandler(btnReset_Click);
            
            #region Sort fields

            // One item per enum member, in Enum.GetValues order, which is ascending underlying
            // value.
            this.sortFields = new List<SortDimension>();
            foreach (QueryWindowSortDimension field in Enum.GetValues(typeof(QueryWindowSortDimension)))
                this.sortFields.Add(new SortDimension(field));

            this.cmbSort.DataSource = this.sortFields;
            this.cmbSort.DisplayMember = "FieldName";
            this.cmbSort.ValueMember = "Field";
            // Selected before the handler is attached below, so building the control raises no
            // SortDimensionChanged.
            this.cmbSort.SelectedIndex = 0;
            this.cmbSort.SelectedIndexChanged += new EventHandler(cmbSort_SelectedIndexChanged);

            this.cbCaseSensitive.CheckedChanged += new EventHandler(cbCaseSensitive_CheckedChanged);

            // Baseline for the first telemetry comparison.
            this.cmbSortPreviousIndex = this.cmbSort.SelectedIndex;

            this.cmbSortDimsStr = new Dictionary<int, string>() { 
                { 0, "ID"}, 
                { 1, "SourceText" }, 
                { 2, "TargetText" }, 
                { 3, "ModifiedAt" } };

            #endregion

            // Taken from the dependency-injection service provider. GetService returns null when
            // no logger is registered.
            this.telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Moving focus raises Enter, which clears the prompt in that box.
        /// </summary>
        public void SetFocus(bool isSource)
        {
            if (isSource)
                this.txtSourceFilter.Focus();
            else
                this.txtTargetFilter.Focus();
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Zeros pick the even-split branch of SetSearchFieldsWidth, so the boxes share the
            // whole control width until the host supplies column widths.
            positionControls();
            this.SetSearchFieldsWidth(0, 0, 0, this.Width, 0);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // label3 is anchored to the right, so narrowing the control moves it left. Once its
            // left edge passes the source box's left edge it is hidden.
            if (this.label3.Left < this.txtSourceFilter.Left)
                this.label3.Visible = false;
            else
                this.label3.Visible = true;
        }

        #region Private Methods

        #region Event Handlers

        private void cmbSort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips programmatic changes made while blockEvents is set. cmbSortPreviousIndex is
            // still updated on this path.
            if (blockEvents)
            {
                this.cmbSortPreviousIndex = cmbSort.SelectedIndex;
                return;
            }

            // Telemetry is logged only when the index really changed, but SortDimensionChanged is
            // raised either way. For example, going from index 0 to 2 logs "ID" then "TargetText".
            if (cmbSort.SelectedIndex != this.cmbSortPreviousIndex)
            {
                telemetryLogger?.TrackEvent(new SortDimensionChangedEvent() { PreviousValue = this.cmbSortDimsStr[this.cmbSortPreviousIndex], CurrentValue = this.cmbSortDimsStr[cmbSort.SelectedIndex] });
                this.cmbSortPreviousIndex = cmbSort.SelectedIndex;
            }
            
            // SelectedValue is the Field of the selected SortDimension, because ValueMember is
            // "Field".
            if (SortDimensionChanged != null)
                SortDimensionChanged((QueryWindowSortDimension)this.cmbSort.SelectedValue);
        }

        void btnReset_Click(object sender, EventArgs e)
        {
            // Only the flag and button looks change here; the host clears the actual filter in its
            // FilterReset handler.
            FilterActive = false;

            this.btnFilter.ImageActiveBase = this.filterInactiveImg;
            this.btnReset.ImageActiveBase = this.resetInactiveImg;
            
            telemetryLogger?.TrackEvent(new ShowAllButtonClickedEvent());
           
            if (FilterReset != null)
                FilterReset();
        }

        void btnFlag_Click(object sender, EventArgs e)
        {
            // Image and tooltip follow the new value, which is also passed to
            // FilterFlaggedClicked.
            onlyFlagged = !onlyFlagged;

            if (onlyFlagged)
            {
                this.btnFlag.ImageActiveBase = this.flagActiveImg;

                btnFlag.TooltipText = RentaZoResourceManager.Instance.GetString("TranslationMemory.OnlyUnflagged");
            }
            else
            {
                this.btnFlag.ImageActiveBase = this.flagInactiveImg;
                this.btnFlag.TooltipText = RentaZoResourceManager.Instance.GetString("TranslationMemory.OnlyFlagged");
            }

            telemetryLogger?.TrackEvent(new ShowOnlyFlaggedChangedEvent() { CurrentValue = onlyFlagged ? "ShowOnlyFlagged" : "ShowAll" });

            if (FilterFlaggedClicked != null)
                FilterFlaggedClicked(onlyFlagged);
        }

        void btnFilter_Click(object sender, EventArgs e)
        {
            // Marks the filter as active and lights both the filter and reset buttons before
            // asking the host to open its filter UI.
            FilterActive = true;

            this.btnFilter.ImageActiveBase = this.filterActiveImg;
            this.btnReset.ImageActiveBase = this.resetActiveImg;

            telemetryLogger?.TrackEvent(new FilterButtonClickedEvent());
            
            if (FilterOpened != null)
                FilterOpened();
        }

        void cbCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            // Only logs. The host reads the setting through CaseSensitive when it searches.
            telemetryLogger?.TrackEvent(new CaseSensitiveSearchChangedEvent() { CurrentValue = cbCaseSensitive.Checked ? "CaseSensitive" : "CaseInsensitive" });
        }

        #endregion

        /// <summary>
        /// Lines the search boxes up under grid columns. If sourceWidth, targetWidth or leftPos is
        /// zero, the boxes split wholeGridWidth evenly after the checkbox. For example, width 989
        /// with a 48-wide checkbox gives each box (989-48)/2-4 = 466; the source box sits at 51 and
        /// the target box at 519.
        /// </summary>
        public void SetSearchFieldsWidth(int sourceWidth, int targetWidth, int leftPos, int wholeGridWidth, int gridLeft)
        {
            this.cbCaseSensitive.Left = 3;

            if (sourceWidth == 0 || targetWidth == 0 || leftPos == 0)
            {
                // Uses the checkbox's current width, which the other branch may have changed on an
                // earlier call.
                txtSourceFilter.Width = (wholeGridWidth - this.cbCaseSensitive.Width) / 2 - 4;
                txtTargetFilter.Width = (wholeGridWidth - this.cbCaseSensitive.Width) / 2 - 4;
                txtSourceFilter.Left = this.cbCaseSensitive.Right;
                txtTargetFilter.Left = txtSourceFilter.Left + txtSourceFilter.Width + 2;
            }
            else
            {
                txtSourceFilter.Width = sourceWidth;

                // Caps the target box so it ends at the control's right edge, measured from the
                // source box's new position.
                int w = this.Width - leftPos - txtSourceFilter.Width;
                // For example, Width 989, leftPos 120 and sourceWidth 400 give w = 469: a
                // targetWidth of 500 becomes 469, while 300 stays 300.
                if (targetWidth > w)
                {
                    txtTargetFilter.Width = w;
                }
                else
                {
                    txtTargetFilter.Width = targetWidth;
                }

                txtSourceFilter.Left = leftPos;
                txtTargetFilter.Left = txtSourceFilter.Left + txtSourceFilter.Width + 2;

                // Stretches or shrinks the checkbox so its right edge meets the source box. With
                // leftPos 120 it becomes 117 wide.
                cbCaseSensitive.Width = txtSourceFilter.Left - cbCaseSensitive.Left;
            }
        }

        /// <summary>
        /// Lays out the top row from the left (flag, filter, reset, summary label) and from the
        /// right (sort toggle, combo, "Sort" label), all centred on the flag's midline. It then
        /// puts the checkbox and search boxes on a second row and sizes the control to fit.
        /// </summary>
        private void positionControls()
        {
            this.btnFlag.Width = this.btnFlag.Height = 16;
            this.btnFlag.Left = 4;
            this.btnFlag.Top = 10;

            this.btnFilter.Width = this.btnFilter.Height = 24;
            this.btnFilter.Left = this.btnFlag.Right + 8;
            // Centres the 24-pixel button on the 16-pixel flag: midline 10+8 = 18, so its top is
            // 18-12 = 6.
            this.btnFilter.Top = this.btnFlag.Top + this.btnFlag.Height / 2 - this.btnFilter.Height / 2;

            this.btnReset.Width = this.btnReset.Height = 24;
            this.btnReset.Left = this.btnFilter.Right + 6;
            this.btnReset.Top = this.btnFlag.Top + this.btnFlag.Height / 2 - this.btnReset.Height / 2;

            this.lblFilter.Left = this.btnReset.Right + 6;
            this.lblFilter.Top = this.btnFlag.Top + this.btnFlag.Height / 2 - lblFilter.Height / 2 - 1;

            // The chained assignment gives all three the same top, taken from label3's height:
            // 18-10-1 = 7 for a height of 21.
            this.btnAscDesc.Top = this.cmbSort.Top = this.label3.Top = this.btnFlag.Top + this.btnFlag.Height / 2 - this.label3.Height / 2 - 1;
            this.btnAscDesc.Left = this.Width - this.btnAscDesc.Width - 3;
            this.cmbSort.Left = this.btnAscDesc.Left - this.cmbSort.Width - 6;
            this.label3.Left = this.cmbSort.Left - this.label3.Width - 2;
            // The summary label fills the space between the reset button and label3, with a
            // 6-pixel gap.
            this.lblFilter.Width = this.label3.Left - 6 - this.lblFilter.Left;

            this.cbCaseSensitive.Left = this.btnFlag.Left;
            this.cbCaseSensitive.Top = this.btnFlag.Bottom + 10;

            this.txtSourceFilter.Top = this.txtTargetFilter.Top = this.cbCaseSensitive.Top;
            
            // Height ends 8 pixels below the search boxes.
            this.Height = this.txtSourceFilter.Bottom + 8;
        }

        /// <summary>
        /// Shows the host's current query in the controls: sort field, sort order and a summary
        /// line. Each criterion that is set adds "Caption: value, " and marks the filter active,
        /// and the trailing separator is cut at the end.
        /// </summary>
        public void SetFilterControls(QueryFilter filter, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder)
        {
            bool filterActive = false;

            TMFilter uiFilter = null;
            // 083's converter takes a filter: a query without a custom filter (a new TM's, a cleared one) has none to show.
            if (filter != null && filter.CustomFilter != null)
                uiFilter = TMFilterProjectMetaConverter.ConvertFilterForUI(filter.CustomFilter, null, null);

            this.btnFlag.TooltipText = RentaZoResourceManager.Instance.GetString("TranslationMemory.OnlyFlagged");

            // Must be set before SelectedValue changes, so the combo handler only records the new
            // index.
            this.blockEvents = true;

            this.cmbSort.SelectedValue = sortDimension;
            // Any order other than Descending is shown as ascending.
            if (sortOrder == QueryWindowSortOrder.Descending)
            {
                this.btnAscDesc.ImageActiveBase = this.imgDesc;
                this.ascSort = false;
                this.btnAscDesc.TooltipText = RentaZoResourceManager.Instance.GetString("TranslationMemory.SortDescending");
            }
            else
            {
                this.btnAscDesc.ImageActiveBase = this.imgAsc;
                this.ascSort = true;
                this.btnAscDesc.TooltipText = RentaZoResourceManager.Instance.GetString("TranslationMemory.SortAscending");
            }

            // With no filter, the summary says all segments and events are unblocked before
            // returning. FilterActive keeps its previous value on this path.
            if (filter == null)
            {
                this.lblFilter.Text = RentaZoResourceManager.Instance.GetString("TranslationMemory.Filter.AllSegments");
                this.blockEvents = false;
                return;
            }

            StringBuilder builder = new StringBuilder();
            builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.Filter.Filtering") + " ");

            // Only the first element of each list criterion is shown. An empty or null first
            // element counts as not set.
            if (filter.Authors != null && filter.Authors.Length > 0 && !String.IsNullOrEmpty(filter.Authors[0]))
            {
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.CreatedBy") + ": ");
                builder.Append(filter.Authors[0] + ", ");
                filterActive = true;
            }

            if (filter.Modifiers != null && filter.Modifiers.Length > 0 && !String.IsNullOrEmpty(filter.Modifiers[0]))
            {
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.ModifiedBy") + ": ");
                builder.Append(filter.Modifiers[0] + ", ");
                filterActive = true;
            }

            // DateTime.MinValue and MaxValue mean the range is open on that side. Exactly one open
            // side shows a single bound, neither open shows "between", and both open add nothing.
            if (filter.ModifiedAfter == DateTime.MinValue && filter.ModifiedBefore != DateTime.MaxValue)
            {
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.Filter.ModifiedBefore") + ": ");
                builder.Append(filter.ModifiedBefore.ToLocalTime().ToString() + ", ");
                filterActive = true;
            }
            else if (filter.ModifiedAfter != DateTime.MinValue && filter.ModifiedBefore == DateTime.MaxValue)
            {
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.Filter.ModifiedAfter") + ": ");
                builder.Append(filter.ModifiedAfter.ToLocalTime().ToString() + ", ");
                filterActive = true;
            }
            else if (filter.ModifiedAfter != DateTime.MinValue && filter.ModifiedBefore != DateTime.MaxValue)
            {
                builder.Append(String.Format(RentaZoResourceManager.Instance.GetString("TranslationMemory.Filter.ModifiedBetween"), filter.ModifiedAfter.ToLocalTime(), filter.ModifiedBefore.ToLocalTime()) + ", ");
                filterActive = true;
            }

            int roleCounter = 0;
            // The role caption is appended first; checkpoint records where it began so the whole
            // role part can be cut back out.
            int checkpoint = builder.Length;
            builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.Role") + ": ");
            if (RoleMask.IsRoleVisible(filter.RoleFilterMask, Roles.None))
            {
                builder.Append(TMRoleNames.RoleNames[Roles.None] + ", ");
                roleCounter++;
            }
            if (RoleMask.IsRoleVisible(filter.RoleFilterMask, Roles.Translator))
            {
                builder.Append(TMRoleNames.RoleNames[Roles.Translator] + ", ");
                roleCounter++;
            }
            if (RoleMask.IsRoleVisible(filter.RoleFilterMask, Roles.Reviewer1))
            {
                builder.Append(TMRoleNames.RoleNames[Roles.Reviewer1] + ", ");
                roleCounter++;
            }
            if (RoleMask.IsRoleVisible(filter.RoleFilterMask, Roles.Reviewer2))
            {
                builder.Append(TMRoleNames.RoleNames[Roles.Reviewer2] + ", ");
                roleCounter++;
            }

            // All four roles visible means no role restriction, so the role text is removed. Any
            // smaller count, including zero, keeps it and marks the filter active.
            if (roleCounter != 4)
                filterActive = true;
            else
                if (builder.Length > checkpoint)
                    builder.Remove(checkpoint, builder.Length - checkpoint);

            if (filter.Subject != null && filter.Subject.Length > 0 && !String.IsNullOrEmpty(filter.Subject[0]))
            {
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.Subject") + ": ");
                builder.Append(filter.Subject[0] + ", ");
                filterActive = true;
            }

            if (filter.Domain != null && filter.Domain.Length > 0 && !String.IsNullOrEmpty(filter.Domain[0]))
            {
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.Domain") + ": ");
                builder.Append(filter.Domain[0] + ", ");
                filterActive = true;
            }

            if (filter.ProjectID != null && filter.ProjectID.Length > 0 && !String.IsNullOrEmpty(filter.ProjectID[0]))
            {
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.Project") + ": ");
                builder.Append(filter.ProjectID[0] + ", ");
                filterActive = true;
            }

            if (filter.ClientID != null && filter.ClientID.Length > 0 && !String.IsNullOrEmpty(filter.ClientID[0]))
            {
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.Client") + ": ");
                builder.Append(filter.ClientID[0] + ", ");
                filterActive = true;
            }

            // Tag filter values other than these two add nothing.
            if (filter.Tags == TagFilterType.HasTags)
            {
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.Filter.Tags") + ", ");
                filterActive = true;
            }
            else if (filter.Tags == TagFilterType.NoTags)
            {
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.Filter.NoTags") + ", ");
                filterActive = true;
            }

            // uiFilter is non-null only when the query carried a CustomFilter. Each of its
            // conditions adds its own localized text.
            if (uiFilter != null)
            {
                foreach (TMFilterCondition condition in uiFilter.Conditions)
                {
                    builder.Append(condition.LocalizedFilterText + ", ");
                    filterActive = true;
                }
            }

            // Cuts the final ", ". When nothing was added, this trims the prefix instead, but the
            // next block replaces the whole text anyway.
            if (builder.Length > 1)
                builder.Remove(builder.Length - 2, 2);

            if (!filterActive)
            {
                builder.Clear();
                builder.Append(RentaZoResourceManager.Instance.GetString("TranslationMemory.Filter.AllSegments"));
            }

            this.lblFilter.Text = builder.ToString();
            // Unblocked only after the summary is built; FilterActive is then taken from what was
            // actually found.
            this.blockEvents = false;

            this.FilterActive = filterActive;
        }

        private void btnAscDesc_Click(object sender, EventArgs e)
        {
            // Same two branches as SetFilterControls, but here the change comes from the user, so
            // it is logged and SortOrderChanged is raised.
            if (ascSort)
            {
                this.btnAscDesc.ImageActiveBase = this.imgDesc;
                this.ascSort = false;
                this.btnAscDesc.TooltipText = RentaZoResourceManager.Instance.GetString("TranslationMemory.SortDescending");
            }
            else
            {
                this.btnAscDesc.ImageActiveBase = this.imgAsc;
                this.ascSort = true;
                this.btnAscDesc.TooltipText = RentaZoResourceManager.Instance.GetString("TranslationMemory.SortAscending");
            }

            telemetryLogger?.TrackEvent(new SortOrderChangedEvent() { CurrentValue = ascSort ? "Ascending" : "Descending" });

            if (SortOrderChanged != null)
                SortOrderChanged(ascSort ? QueryWindowSortOrder.Ascending : QueryWindowSortOrder.Descending);
        }

        /// <summary>
        /// Shows the prompt in emptyTxtColor. That colour is what makes SourceEmpty or TargetEmpty
        /// true afterwards.
        /// </summary>
        private void changeSearchTxtToEmpty(bool source)
        {
            blockEvents = true;
            String emptyTxt;
            TextBox txtSearch;
            if (source)
            {
                emptyTxt = emptyTxtTextSrc;
                txtSearch = this.txtSourceFilter;
            }
            else
            {
                emptyTxt = emptyTxtTextTrg;
                txtSearch = this.txtTargetFilter;
            }

            txtSearch.Text = emptyTxt;
            txtSearch.ForeColor = emptyTxtColor;
            blockEvents = false;
        }

        private void changeSearchTxtToSomething(bool source, String text)
        {
            // Black text makes the Empty property false unless the box has no text.
            var txtSearch = source ? this.txtSourceFilter : this.txtTargetFilter;

            txtSearch.Text = text;
            txtSearch.ForeColor = Color.Black;
        }

        private void txtSourceFilter_Enter(object sender, EventArgs e)
        {
            // On entering, the prompt is swapped for an empty black box so typing starts clean.
            if (SourceEmpty)
                changeSearchTxtToSomething(true, "");
        }

        private void txtSourceFilter_Leave(object sender, EventArgs e)
        {
            // Leaving with no text restores the prompt. SearchExprChanged is raised on every
            // leave, whether or not the text changed.
            if (String.IsNullOrEmpty(((TextBox)sender).Text)) 
                changeSearchTxtToEmpty(true);

            if (SearchExprChanged != null)
                SearchExprChanged(true);
        }

        private void txtTargetFilter_Enter(object sender, EventArgs e)
        {
            if (TargetEmpty)
                changeSearchTxtToSomething(false, "");
        }

        private void txtTargetFilter_Leave(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(((TextBox)sender).Text)) 
                changeSearchTxtToEmpty(false);

            if (SearchExprChanged != null)
                SearchExprChanged(false);
        }

        private void txtSourceFilter_KeyDown(object sender, KeyEventArgs e)
        {
            // Return starts a search; only the key code is checked, so modifier keys make no
            // difference.
            if (e.KeyCode == Keys.Return && SearchStarted != null)
                SearchStarted(true);
        }

        private void txtTargetFilter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && SearchStarted != null)
                SearchStarted(false);
        }

        #endregion
    }
}
