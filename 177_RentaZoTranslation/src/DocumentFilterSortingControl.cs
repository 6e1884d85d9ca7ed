/*
 * Shows a one-row bar with source and target filter boxes, a case toggle, filter/apply/reset
 * buttons and a sort list, and reports changes through FilteringSettingsChanged and
 * SortingSettingsChanged. Typing only enables the apply button. Enter, apply or the dialog builds
 * a DocumentFilteringOptions from three parts: the boxes, the pane options last set from outside,
 * and the status settings from DynamicFilterForm. Owners push state back through the
 * FilteringOptions and SortingOptions setters, which reset the button states and keep the sort
 * change from being reported back. On each resize, controls are hidden in a fixed order as the
 * width shrinks, and the two filter boxes share the width that is left.
 */
namespace RentaZo.Translation
{
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;
    using RentaZo.Common;
    using RentaZo.Common.Localizer;
    using RentaZo.Controls.FancyControls;
    using RentaZo.ApplicationFramework;

    /// <summary>
    /// Filtering and sorting control for the work document.
    /// </summary>
    [RentaZoLocalized]
    public class DocumentFilterSortingControl : UserControl
    {
        /// <summary>
        /// Status filter settings from DynamicFilterForm, folded into every FilteringOptions
        /// result; btnReset_Click sets it to null, and ResetTextFilter treats null like a filter of
        /// all rows.
        /// </summary>
        private RowFilterOptions statusSettings = null;    
        /// <summary>
        /// True only while the SortingOptions setter changes the selection, so
        /// listSorting_SelectedIndexChanged does not report that change back to the owner who made
        /// it.
        /// </summary>
        private bool noSortingNotification = false;
        /// <summary>
        /// The search options of the filtering options pane (regex, comments, contexts, match type, highlight all):
        /// kept as the FilteringOptions setter gives them, handed back by the getter.
        /// </summary>
        private DocumentFilteringOptions paneOptions = new DocumentFilteringOptions(false);
        /// <summary>
        /// Handed to each DynamicFilterForm the filter button opens; stays null until
        /// EditingUserNames is set.
        /// </summary>
        private IDocumentEditingUsernamesProvider editingUserNames;
        private LanguagePair dictationLanguages;

        /// <summary>
        /// Owns imageList and toolTips, which InitializeComponent creates with it; Dispose releases
        /// it.
        /// </summary>
        private IContainer components;
        private ComboBox listSorting;
        private TextBox tbTarget;
        private TextBox tbSource;
        private CheckBox cbCaseSensitive;
        private Label label1;
        private Label label2;
        private ImageList imageList;
        private Label label3;
        private ToolTip toolTips;
        private ImageButton btnApply;
        private ImageButton btnReset;
        private ImageButton btnFilter;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DocumentFilterSortingControl()
        {
			InitializeComponent();
            
            // In the designer the resource strings and localizer are skipped: a placeholder item
            // is added and the constructor returns before any handlers are wired or layout runs.
            if (DesignHelper.IsDesigning())
            {
                listSorting.Items.Add("_dummy_");
                return;
            }
            else
            {
                // Positions in this list are cast straight to and from DocumentSortingOptions, so
                // the order has to match that enum's values; a new item needs its enum value at
                // the same position.
                listSorting.Items.AddRange(new object[] {
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.NoSorting"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.AlphabeticBySourceAsc"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.AlphabeticBySourceDesc"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.AlphabeticByTargetAsc"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.AlphabeticByTargetDesc"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.SourceTextLengthAsc"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.SourceTextLengthDesc"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.TargetTextLengthAsc"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.TargetTextLengthDesc"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.MatchRateDesc"), 
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.MatchRateAsc"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.FrequencyDesc"),
                RentaZoResourceManager.Instance.GetString("Translation.Sorting.FrequencyAsc")                
                });

                ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
                            
                // Setting the index raises SelectedIndexChanged, but no SortingSettingsChanged
                // subscriber can exist yet inside the constructor, so nothing is reported.
                listSorting.SelectedIndex = 0;

                // Nothing has been typed or filtered yet, so apply and reset start disabled
                // although the designer enables them.
                btnApply.SmoothEnabled = false;
                btnReset.SmoothEnabled = false;
                toolTips.SetToolTip(label1, RentaZoResourceManager.Instance.GetString("DocumentFilterSortingControl.label1.Tooltip"));
                toolTips.SetToolTip(label2, RentaZoResourceManager.Instance.GetString("DocumentFilterSortingControl.label2.Tooltip"));
                toolTips.SetToolTip(cbCaseSensitive, RentaZoResourceManager.Instance.GetString("DocumentFilterSortingControl.cbCaseSensitive.Tooltip"));
                btnFilter.TooltipText = RentaZoResourceManager.Instance.GetString("DocumentFilterSortingControl.btnFilter.Tooltip");
                btnReset.TooltipText = RentaZoResourceManager.Instance.GetString("DocumentFilterSortingControl.btnReset.Tooltip");
                toolTips.SetToolTip(label3, RentaZoResourceManager.Instance.GetString("DocumentFilterSortingControl.label3.Tooltip"));
            }
            
            // Sets the apply tooltip from the shortcut currently bound to the DynamicFilter
            // command.
            updateApplyTooltip();

            btnApply.Click += new EventHandler(btnApply_Click);
            btnFilter.Click += new EventHandler(btnFilter_Click);
            btnReset.Click += new EventHandler(btnReset_Click);

            // Raises Resize through the base class so the width-dependent layout runs once for the
            // initial size.
            OnResize(null);
        }

        /// <summary>
        /// Gets/sets text filters and case-sensitivity.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DocumentFilteringOptions FilteringOptions
        {
            get
            {
                // An empty box yields null in the options, not an empty string.
                string sourceFilter = tbSource.Text != "" ? tbSource.Text : null;
                string targetFilter = tbTarget.Text != "" ? tbTarget.Text : null;
                bool caseSensitiveContent = cbCaseSensitive.Checked;
                // Only the two boxes and the case toggle come from this bar; regex, comments,
                // contexts, exclusion, match type and highlight-all come from paneOptions as last
                // set, and the status part from statusSettings.
                return new DocumentFilteringOptions(sourceFilter, targetFilter, caseSensitiveContent, paneOptions.UseRegex, paneOptions.SearchComments, paneOptions.SearchContexts, paneOptions.ExcludeSourceAndTarget, paneOptions.MatchType, paneOptions.HighlightAll, statusSettings);
            }
            set
            {
                tbSource.Text = value.SourceContent == null ? "" : value.SourceContent;
                tbTarget.Text = value.TargetContent == null ? "" : value.TargetContent;
                cbCaseSensitive.Checked = value.CaseSensitiveContent;
                this.statusSettings = value.StatusSettingsEx;
                // The whole object is kept so the getter can later return its pane search options
                // together with whatever the boxes then contain.
                this.paneOptions = value;

                // Reset is enabled only when the incoming options filter something.
                if (value.IsNoFiltering())
                {
                    btnReset.SmoothEnabled = false;
                }
                else
                {
                    btnReset.SmoothEnabled = true;
                }

                // Setting the texts and checkbox above can fire the change handlers that enable
                // apply; disabling it last marks the shown values as already applied.
                btnApply.SmoothEnabled = false;
            }
        }

        /// <summary>
        /// Gets/sets sorting.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DocumentSortingOptions SortingOptions
        {
            get { return (DocumentSortingOptions)listSorting.SelectedIndex; }
            set
            {
                // Suppresses the sort event for this change made in code; the flag is cleared
                // right after, so later selections by the user are reported again.
                noSortingNotification = true;
                listSorting.SelectedIndex = (int)value;
                noSortingNotification = false;
            }
        }

        /// <summary>
        /// Event gets fired when filter settings change.
        /// </summary>
        public event FilterSettingsChangedDelegate FilteringSettingsChanged = null;

        /// <summary>
        /// Event gets fired when sorting settings change.
        /// </summary>
        public event SortingSettingsChangedDelegate SortingSettingsChanged = null;

        /// <summary>
        /// Event gets fired when the user presses Escape in a filter box.
        /// </summary>
        public event Action FilterEscape;

        /// <summary>
        /// Gives the screen position of the top right corner of the filtering options pane.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<Point> CalculateOptionsPanePosition { get; set; }

        /// <summary>
        /// The users who edited the document, offered by the status filter dialog.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDocumentEditingUsernamesProvider EditingUserNames
        {
            set { editingUserNames = value; }
        }

        /// <summary>
        /// The languages spoken into the source and target boxes.
        /// </summary>
        public void InitializeForDictation(LanguagePair lp)
        {
            dictationLanguages = lp;
        }

        /// <summary>
        /// Enables reset without touching any filter value; elsewhere this button is driven by the
        /// FilteringOptions setter, applyTextFilter, btnReset_Click and ResetTextFilter.
        /// </summary>
        public void EnableResetFilter()
        {
            btnReset.SmoothEnabled = true;
        }

        /// <summary>
        /// Focuses the source box if isSource is true, else the target box.
        /// </summary>
        public void SetFocus(bool isSource)
        {
            (isSource ? tbSource : tbTarget).Focus();
        }

        /// <summary>
        /// Focuses the source or target box with its text selected, to edit the phrase in it.
        /// </summary>
        public void ActivateTextBox(bool isSource)
        {
            TextBox tb = isSource ? tbSource : tbTarget;
            tb.Focus();
            tb.SelectAll();
        }

        /// <summary>
        /// Apply text filter to the source if isSource is true, else to the target; quoted, the text is searched as
        /// one phrase.
        /// </summary>
        public void ApplyTextFilter(string text, bool isSource, bool quoted)
        {
            // Example: the text foo bar with quoted true becomes "foo bar", quote characters
            // included.
            if (quoted)
                text = "\"" + text + "\"";
            if (isSource)
            {
                // The other box keeps its content.
                tbSource.Text = text;
            }
            else
            {
                tbTarget.Text = text;
            }
            // Goes through the same path as the apply button, so if the result filters nothing at
            // all, no event is raised.
            this.applyTextFilter();
        }

        /// <summary>
        /// Resets all filters, except the status filter. 
        /// </summary>
        public void ResetTextFilter()
        {
            // The status settings are captured so the status filter outlives the cleared text.
            RowFilterOptions oldStatusSettings = this.statusSettings;

            tbTarget.Text = "";
            tbSource.Text = "";

            // Owners receive options with empty text but the same status settings and pane
            // options.
            if (FilteringSettingsChanged != null)
            {
                FilteringSettingsChanged(FilteringOptions);
            }
            
            btnReset.SmoothEnabled = false;

            // With a status filter other than all rows, owners are notified a second time and
            // reset stays enabled because rows are still filtered; with null or all-rows settings
            // reset ends disabled.
            bool isStatusFilterApplied = statusSettings != null && statusSettings.GetCommonType() != CommonRowFilters.AllRows;
            if (isStatusFilterApplied)
            {
                this.statusSettings = oldStatusSettings;
                if (FilteringSettingsChanged != null)
                {
                    FilteringSettingsChanged(FilteringOptions);
                }

                btnReset.SmoothEnabled = true;
            }
        }
        
        #region Form event handlers
        /// <summary>
        /// An edit only arms the apply button; filtering waits for Enter, the apply button or the
        /// filter dialog.
        /// </summary>
        private void tbSource_TextChanged(object sender, EventArgs e)
        {
            btnApply.SmoothEnabled = true;
        }

        private void tbTarget_TextChanged(object sender, EventArgs e)
        {
            btnApply.SmoothEnabled = true;
        }

        /// <summary>
        /// Toggling case does not refilter on its own either.
        /// </summary>
        private void cbCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            btnApply.SmoothEnabled = true;
        }

        private void listSorting_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while the SortingOptions setter runs, so only selections made by the user
            // are reported.
            if (SortingSettingsChanged != null && !this.noSortingNotification)
            {
                SortingSettingsChanged(SortingOptions);
            }
        }

        /// <summary>
        /// Handles Enter key presses. Runs the filter when these were pressed.
        /// </summary>
        private void tbSource_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter is marked handled so the text box does not process it further, then runs the
            // same apply path as the button.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                btnApply_Click(this, null);
            }
        }

        private void tb_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape is only consumed when a FilterEscape subscriber exists; otherwise the key
            // goes on as usual.
            if (e.KeyCode == Keys.Escape && FilterEscape != null)
            {
                e.Handled = true;
                FilterEscape();
            }
        }

        private void tbTarget_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                this.btnApply_Click(this, null);
            }
        }

        private void DocumentFilterSortingControl_Resize(object sender, EventArgs e)
        {
            // The buttons are aligned with the target box each time, since only horizontal
            // positions are computed below.
            btnApply.Top = tbTarget.Top;
            btnReset.Top = tbTarget.Top;
            btnFilter.Top = tbTarget.Top;

            // Each threshold is the width needed to keep one more group of controls. Labels size
            // to their text, so localized texts change these values. With the designer sizes
            // (labels 41, 38 and 26, checkbox 48, buttons 20, sort list 198), the thresholds are
            // 761, 703, 479, 453 and 401.
            int necessaryWidthWithTooltips = 50 + this.label1.Width + this.label2.Width + 300
                + this.cbCaseSensitive.Width + 3 * this.btnReset.Width + this.label3.Width + this.listSorting.Width;

            int necessaryWidthWithoutTooltips = 40 + this.label1.Width + this.label2.Width + 300
                + 3 * this.btnReset.Width + this.label3.Width + this.listSorting.Width;

            int necessaryWidthWithoutLists = 40 + this.label1.Width + this.label2.Width + 300 + 3 * this.btnReset.Width;

            int necessaryWidthWithoutCasesNLists = 34 + this.label1.Width + this.label2.Width + 300 + 2 * this.btnReset.Width;

            int necessaryWidthTextboxes = 22 + this.label1.Width + this.label2.Width + 300;

            // The thresholds fall in the order listed. As the bar narrows, the case toggle goes
            // first, then the sort list with its label, then the filter button, then apply and
            // reset, and finally the filter boxes with their labels.
            bool wideEnoughForCases = this.Width >= necessaryWidthWithTooltips;
            bool wideEnoughForLists = this.Width >= necessaryWidthWithoutTooltips;
            bool wideEnoughForTooltip = this.Width >= necessaryWidthWithoutLists;
            bool wideEnoughForButtons = this.Width >= necessaryWidthWithoutCasesNLists;
            bool wideEnoughForBasicTextBoxes = this.Width >= necessaryWidthTextboxes;


            label1.Visible = wideEnoughForBasicTextBoxes;
            label2.Visible = wideEnoughForBasicTextBoxes;
            tbSource.Visible = wideEnoughForBasicTextBoxes;
            tbTarget.Visible = wideEnoughForBasicTextBoxes;

            cbCaseSensitive.Visible = wideEnoughForCases;

            btnFilter.Visible = wideEnoughForTooltip;
            btnApply.Visible = wideEnoughForButtons;
            btnReset.Visible = wideEnoughForButtons;

            label3.Visible = wideEnoughForLists;
            listSorting.Visible = wideEnoughForLists;

            // Every other threshold is larger than this one, so all controls are already hidden
            // and there is nothing to place.
            if (!wideEnoughForBasicTextBoxes)
            {
                return;
            }

            // Sums the width and gaps of each visible group to the right of the boxes.
            int widthUsedUpBySecondColumnControls = 0;
            if (wideEnoughForCases)
            {
                widthUsedUpBySecondColumnControls += cbCaseSensitive.Width + 10;
            }
            if (wideEnoughForLists)
            {
                widthUsedUpBySecondColumnControls += this.label3.Width + this.listSorting.Width + 30;
            }
            if (wideEnoughForTooltip)
            {
                widthUsedUpBySecondColumnControls += this.btnFilter.Width + 7;
            }
            if (wideEnoughForButtons)
            {
                widthUsedUpBySecondColumnControls += this.btnApply.Width + this.btnReset.Width + 12 + 12;                
            }

            label1.Left = 6;
            tbSource.Left = label1.Right + 6;

            // Both boxes share the rest equally. Example at the designer width 840 with all groups
            // visible: the used width is 58 + 254 + 27 + 64 = 403, so each box gets (840 - 403 -
            // 41 - 38 - 22) / 2 = 168 pixels.
            tbSource.Width = tbTarget.Width = (Width - widthUsedUpBySecondColumnControls - label1.Width - label2.Width - 22) / 2;

            label2.Left = tbSource.Right + 10;
            tbTarget.Left = label2.Right + 6;

            if (wideEnoughForCases)
            {
                 this.cbCaseSensitive.Left = this.tbTarget.Right + 10;
            }

            if (wideEnoughForTooltip)
            {
                // The filter button follows the case toggle when that is shown, otherwise the
                // target box; apply below falls back the same way.
                btnFilter.Left = wideEnoughForCases ? this.cbCaseSensitive.Right + 10 : tbTarget.Right + 10;
            }

            if (wideEnoughForButtons)
            {
                this.btnApply.Left = wideEnoughForTooltip ? btnFilter.Right + 6 : tbTarget.Right + 10;
                this.btnReset.Left = btnApply.Right + 6;
            }

            if (wideEnoughForLists)
            {
                // The sort list is right-aligned to the control's edge, and its label sits 6
                // pixels to its left.
                this.listSorting.Left = Width - listSorting.Width;
                this.label3.Left = this.listSorting.Left - this.label3.Width - 6;
            }
        }

        /// <summary>
        /// Event handler for btnFilter_Click : open filter settings dialog.
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            // The dialog starts from the current status settings; only OK stores its result and
            // reapplies, while any other result leaves everything as it was.
            DynamicFilterForm form = new DynamicFilterForm(editingUserNames);
            
			form.Settings = statusSettings;
            if (form.ShowDialog() == DialogResult.OK)
            {
                statusSettings = form.Settings;
                // Reapplying builds options that include the new status settings; if nothing at
                // all filters, applyTextFilter raises no event.
                btnApply_Click(this, null);
            }
            form.Dispose();
        }

        /// <summary>
        /// Applies the text filter.
        /// </summary>
        private void applyTextFilter()
        {
            DocumentFilteringOptions opts = FilteringOptions;
            // With nothing to filter it returns without raising the event or changing either
            // button.
            if (opts.IsNoFiltering())
            {
                return;
            }
            if (FilteringSettingsChanged != null)
            {
                FilteringSettingsChanged(opts);
            }

            // After an apply, the shown values match what was reported, so apply is disabled and
            // reset enabled.
            btnApply.SmoothEnabled = false;
            btnReset.SmoothEnabled = true;
        }

        /// <summary>
        /// Event handler, called when user clicks "Apply" for whichever reason. 
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            applyTextFilter();
        }

        /// <summary>
        /// Event handler, called when user clicks "Reset" for whichever reason. 
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            // Unlike ResetTextFilter, this also drops the status filter, and it notifies owners
            // even if nothing was filtered before.
            statusSettings = null;
            tbTarget.Text = "";
            tbSource.Text = "";
            if (FilteringSettingsChanged != null)
            {
                FilteringSettingsChanged(FilteringOptions);
            }
            // Clearing non-empty boxes above re-enables apply through TextChanged; only reset is
            // turned off here.
            btnReset.SmoothEnabled = false;
        }
        #endregion

        /// <summary>
        /// Changes the apply button's tooltip depending on whether the shortcut is defined
        /// in rentaZo settings or not.
        /// </summary>
        public void updateApplyTooltip()
        {
            // In the designer the command manager is not consulted.
            if (DesignHelper.IsDesigning())
            {
                return;
            }

            RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey dynamicFilter = CommandManager.Instance.CommandShortcutManager.GetShortcutForCommand("DynamicFilter");

            // A CombinedKeys value of 0 selects the tooltip without a shortcut; otherwise the
            // shortcut's text fills the placeholder of the second resource string.
            if (dynamicFilter.CombinedKeys == 0)
            {
                btnApply.TooltipText = RentaZoResourceManager.Instance.GetString("DocumentFilterSortingControl.btnApply.Tooltip1");
                return;
            }
            string tooltipString = RentaZoResourceManager.Instance.GetString("DocumentFilterSortingControl.btnApply.Tooltip2");
            tooltipString = string.Format(tooltipString, RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey.ShortCutKeyToString(dynamicFilter, true));
            btnApply.TooltipText = tooltipString;
        }

        /// <summary>
        /// Paint the line at the bottom.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
			// The line runs along the last pixel row, Height - 1, across the full width; the pen
			// is disposed after drawing.
			Pen p = new Pen(Color.FromArgb(175, 190, 205));
            e.Graphics.DrawLine(p, new Point(0, this.Height - 1), new Point(this.Width, this.Height - 1));
            p.Dispose();
        }

        /// <summary>
        /// Returns the preferred pretty height.
        /// </summary>
        public int GetPrettyHeight()
        {
            // With the designer's 20-pixel buttons this gives 23.
            return btnApply.Height + 3;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here; the base class disposes the child
            // controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates the child controls, loads their images from the resource file and wires the
        /// handlers the constructor relies on; the positions set here are replaced by the resize
        /// layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DocumentFilterSortingControl));
            this.listSorting = new ComboBox();
            this.tbTarget = new TextBox();
            this.tbSource = new TextBox();
            this.cbCaseSensitive = new CheckBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.imageList = new ImageList(this.components);
            this.label3 = new Label();
            this.toolTips = new ToolTip(this.components);
            this.btnApply = new ImageButton();
            this.btnReset = new ImageButton();
            this.btnFilter = new ImageButton();
            this.SuspendLayout();
            // 
            // listSorting
            // 
            this.listSorting.Anchor = AnchorStyles.Top;
            this.listSorting.DropDownHeight = 182;
            this.listSorting.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listSorting.DropDownWidth = 270;
            this.listSorting.FormattingEnabled = true;
            this.listSorting.IntegralHeight = false;
            this.listSorting.Location = new Point(640, 3);
            this.listSorting.Name = "listSorting";
            this.listSorting.Size = new Size(198, 21);
            this.listSorting.TabIndex = 9;
            this.listSorting.SelectedIndexChanged += new EventHandler(this.listSorting_SelectedIndexChanged);
            // 
            // tbTarget
            // 
            this.tbTarget.Anchor = AnchorStyles.Top;
            this.tbTarget.Location = new Point(264, 3);
            this.tbTarget.Name = "tbTarget";
            this.tbTarget.Size = new Size(150, 20);
            this.tbTarget.TabIndex = 3;
            this.tbTarget.TextChanged += new EventHandler(this.tbTarget_TextChanged);
            this.tbTarget.KeyPress += new KeyPressEventHandler(this.tbTarget_KeyPress);
            this.tbTarget.KeyDown += new KeyEventHandler(this.tb_KeyDown);
            // 
            // tbSource
            // 
            this.tbSource.Anchor = AnchorStyles.Top;
            this.tbSource.Location = new Point(56, 3);
            this.tbSource.Name = "tbSource";
            this.tbSource.Size = new Size(150, 20);
            this.tbSource.TabIndex = 1;
            this.tbSource.TextChanged += new EventHandler(this.tbSource_TextChanged);
            this.tbSource.KeyPress += new KeyPressEventHandler(this.tbSource_KeyPress);
            this.tbSource.KeyDown += new KeyEventHandler(this.tb_KeyDown);
            // 
            // cbCaseSensitive
            // 
            this.cbCaseSensitive.Anchor = AnchorStyles.Top;
            this.cbCaseSensitive.AutoSize = true;
            this.cbCaseSensitive.Font = new Font("Times New Roman", 13F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.cbCaseSensitive.Location = new Point(418, 2);
            this.cbCaseSensitive.Name = "cbCaseSensitive";
            this.cbCaseSensitive.Size = new Size(48, 24);
            this.cbCaseSensitive.TabIndex = 4;
            this.cbCaseSensitive.Text = "aA";
            this.cbCaseSensitive.UseVisualStyleBackColor = true;
            this.cbCaseSensitive.CheckedChanged += new EventHandler(this.cbCaseSensitive_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Top;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Source";
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Top;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(212, 6);
            this.label2.Name = "label2";
            this.label2.Size = new Size(38, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Target";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = Color.FromArgb(254, 254, 254);
            this.imageList.Images.SetKeyName(0, "btnViewbarFilter.bmp");
            this.imageList.Images.SetKeyName(1, "btnViewbarApply.gif");
            this.imageList.Images.SetKeyName(2, "btnViewbarReset.gif");
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Top;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(608, 7);
            this.label3.Name = "label3";
            this.label3.Size = new Size(26, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Sort";
            // 
            // toolTips
            // 
            this.toolTips.AutoPopDelay = 8000;
            this.toolTips.InitialDelay = 500;
            this.toolTips.ReshowDelay = 100;
            // 
            // btnApply
            // 
            this.btnApply.BackColor = Color.Transparent;
            this.btnApply.DisabledTooltipText = "";
            this.btnApply.ImageActiveBase = ((Image)(resources.GetObject("btnApply.ImageActiveBase")));
            this.btnApply.ImageActiveHover = ((Image)(resources.GetObject("btnApply.ImageActiveHover")));
            this.btnApply.ImageInactive = ((Image)(resources.GetObject("btnApply.ImageInactive")));
            this.btnApply.ImagePressed = null;
            this.btnApply.Location = new Point(516, 4);
            this.btnApply.Name = "btnApply";
            this.btnApply.ShowDifferentDisabledTooltip = false;
            this.btnApply.ShowLinkCursor = true;
            this.btnApply.Size = new Size(20, 20);
            this.btnApply.SmoothEnabled = true;
            this.btnApply.TabIndex = 6;
            this.btnApply.TooltipText = "";
            // 
            // btnReset
            // 
            this.btnReset.BackColor = Color.Transparent;
            this.btnReset.DisabledTooltipText = "";
            this.btnReset.ImageActiveBase = ((Image)(resources.GetObject("btnReset.ImageActiveBase")));
            this.btnReset.ImageActiveHover = ((Image)(resources.GetObject("btnReset.ImageActiveHover")));
            this.btnReset.ImageInactive = ((Image)(resources.GetObject("btnReset.ImageInactive")));
            this.btnReset.ImagePressed = null;
            this.btnReset.Location = new Point(540, 4);
            this.btnReset.Name = "btnReset";
            this.btnReset.ShowDifferentDisabledTooltip = false;
            this.btnReset.ShowLinkCursor = true;
            this.btnReset.Size = new Size(20, 20);
            this.btnReset.SmoothEnabled = true;
            this.btnReset.TabIndex = 7;
            this.btnReset.TooltipText = "";
            // 
            // btnFilter
            // 
            this.btnFilter.BackColor = Color.Transparent;
            this.btnFilter.DisabledTooltipText = "";
            this.btnFilter.ImageActiveBase = ((Image)(resources.GetObject("btnFilter.ImageActiveBase")));
            this.btnFilter.ImageActiveHover = ((Image)(resources.GetObject("btnFilter.ImageActiveHover")));
            this.btnFilter.ImageInactive = ((Image)(resources.GetObject("btnFilter.ImageInactive")));
            this.btnFilter.ImagePressed = null;
            this.btnFilter.Location = new Point(492, 4);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.ShowDifferentDisabledTooltip = false;
            this.btnFilter.ShowLinkCursor = true;
            this.btnFilter.Size = new Size(20, 20);
            this.btnFilter.SmoothEnabled = true;
            this.btnFilter.TabIndex = 5;
            this.btnFilter.TooltipText = "";
            // 
            // DocumentFilterSortingControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(240, 240, 240);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listSorting);
            this.Controls.Add(this.tbTarget);
            this.Controls.Add(this.tbSource);
            this.Controls.Add(this.cbCaseSensitive);
            this.Name = "DocumentFilterSortingControl";
            this.Size = new Size(840, 28);
            this.Resize += new EventHandler(this.DocumentFilterSortingControl_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
