/*
 * Shows a modal WinForms dialog for editing a translation-memory query filter together with a sort
 * dimension and sort order. Values go from the held QueryFilter into the controls through
 * updateUIFromValues, which the property setters and OnLoad call. They come back from the controls
 * into the same filter object through setValuesFromUI, which runs on OK and on Clear. While code
 * fills controls, the blockControlChanged flag is raised so change handlers leave hasChanged
 * alone, and only user edits set it. OK also sends a telemetry event summarising the filter, and
 * custom-field conditions are edited in a nested TMEditFilterForm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using RentaZo.TranslationMemory.Common;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents;
using RentaZo.Utils.Gui.CommonControls;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    /// <summary>
    /// Callers read QueryFilter, SortDimension, SortOrder and HasChanged after the dialog closes.
    /// DialogResult.OK is set only by btnOK_Click, while the Cancel button and Escape close with
    /// DialogResult.Cancel without copying the controls back.
    /// </summary>
    public class TMQuerySettingsDialog : Form
    {
        #region Controls

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;

        private System.Windows.Forms.GroupBox grpOther;
        private System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.TextBox txtDomain;
        private System.Windows.Forms.TextBox txtClientID;
        private System.Windows.Forms.TextBox txtProjectID;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.Label lblDomain;
        private System.Windows.Forms.Label lblClientID;
        private System.Windows.Forms.Label lblProjectID;
        private System.Windows.Forms.TextBox txtAuthor;
        private System.Windows.Forms.Label lblAuthor;
        private System.Windows.Forms.GroupBox grpOrder;
        private System.Windows.Forms.RadioButton radDESC;
        private System.Windows.Forms.RadioButton radASC;
        private System.Windows.Forms.GroupBox grpDimension;
        private System.Windows.Forms.RadioButton radNone;
        private System.Windows.Forms.RadioButton radModifiedDate;
        private System.Windows.Forms.RadioButton radTargetText;
        private System.Windows.Forms.RadioButton radSourceText;
        private System.Windows.Forms.GroupBox grpModification;
        private System.Windows.Forms.DateTimePicker dateTo;
        private System.Windows.Forms.DateTimePicker dateFrom;
        private System.Windows.Forms.CheckBox chkTo;
        private System.Windows.Forms.CheckBox chkFrom;
        private System.Windows.Forms.GroupBox grpContent;
        private System.Windows.Forms.TextBox txtTargetWords;
        private System.Windows.Forms.Label lblTargetWords;
        private System.Windows.Forms.TextBox txtSourceWords;
        private System.Windows.Forms.Label lblSourceWords;
        /// <summary>
        /// Resets every text, date and sort control and writes the result into the filter at once;
        /// see lnkClear_LinkClicked.
        /// </summary>
        private LinkLabelEx lnkClear;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Opens the custom-field condition editor. Its visibility is controlled through
        /// ShowCustomFilterLink.
        /// </summary>
        private LinkLabelEx lnkCustomFilter;

        /// <summary>
        /// Filter being edited. It is null until a setter or OnLoad runs, after which
        /// updateUIFromValues replaces null with a new QueryFilter.
        /// </summary>
        private QueryFilter queryFilter;
        
        /// <summary>
        /// Sort settings live outside the filter object and are only mapped to and from the two
        /// radio groups.
        /// </summary>
        private QueryWindowSortDimension sortDimension;
        private QueryWindowSortOrder sortOrder;

        private Label label1;
        /// <summary>
        /// Four role checkboxes, each tied to one Roles value: None to NonSpecific, Tr to
        /// Translator, R1 to Proofreader, R2 to Reviewer.
        /// </summary>
        private CheckBox chkRoleNone;
        private CheckBox chkRoleR2;
        private CheckBox chkRoleR1;
        private CheckBox chkRoleTr;
        private TextBox txtModifier;
        private Label label2;
        private Label label3;
        /// <summary>
        /// Tag radios map to QueryFilter.Tags: rbAll is 0, rbWithTags is 1, rbWithoutTags is 2.
        /// </summary>
        private RadioButton rbWithoutTags;
        private RadioButton rbWithTags;
        private RadioButton rbAll;

        // this is true if the user changed any setting.
        private bool hasChanged;

        // this is a smelly hack for correct operation with the event handlers.
        // During the initial updateUIfromValues(), many event handlers are called,
        // and we don't want that. This is used to mask them.
        private bool blockControlChanged;

        /// <summary>
        /// Project metadata is only passed on to TMEditFilterForm and TMFilterDefaultMetaHelper. It
        /// stays null when the parameterless constructor is used alone.
        /// </summary>
        private TMMetaScheme[] tmCustomMetaSchemes;
        private TMEntryMetadata projectCustomMetaValues;
        private GeneralMetaValues projectGeneralMeta;

        /// <summary>
        /// Resolved through GetService, which yields null when no logger is registered, so every
        /// use goes through the null-conditional operator.
        /// </summary>
        IRentazoTelemetryLogger telemetryLogger;
        #endregion

        #region Fields / Properties
        /// <summary>
        /// Hidden from the designer so the form designer does not try to serialise runtime state.
        /// </summary>
        [System.ComponentModel.Browsable(false),
         System.ComponentModel.DesignerSerializationVisibility(
             System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public QueryFilter QueryFilter
        {
            // Can return null if read before any setter call or OnLoad.
            get
            {
                return this.queryFilter;
            }
            set
            {
                // Assigning null is allowed, because the refresh that follows creates an empty
                // QueryFilter in its place.
                this.queryFilter = value;
                this.updateUIFromValues();
            }
        }

        [System.ComponentModel.Browsable(false),
         System.ComponentModel.DesignerSerializationVisibility(
         System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public QueryWindowSortDimension SortDimension
        {
            get
            {
                return this.sortDimension;
            }
            set
            {
                // Every setter refreshes all controls, not just the related radio group, so
                // setting the three properties calls updateUIFromValues three times.
                this.sortDimension = value;
                this.updateUIFromValues();
            }
        }

        [System.ComponentModel.Browsable(false),
         System.ComponentModel.DesignerSerializationVisibility(
         System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public QueryWindowSortOrder SortOrder
        {
            get
            {
                return this.sortOrder;
            }
            set
            {
                this.sortOrder = value;
                this.updateUIFromValues();
            }
        }

        [System.ComponentModel.Browsable(false),
         System.ComponentModel.DesignerSerializationVisibility(
         System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public string SourceExpression {
            // Raw text box content, not the split word list stored in the filter.
            get { return this.txtSourceWords.Text; }
        }

        [System.ComponentModel.Browsable(false),
         System.ComponentModel.DesignerSerializationVisibility(
         System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public string TargeExpression {
            get { return this.txtTargetWords.Text; }
        }

        [System.ComponentModel.Browsable(false),
         System.ComponentModel.DesignerSerializationVisibility(
         System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool HasChanged {
            // True only after the user changes a control or uses Clear or custom fields while
            // change tracking is not blocked.
            get { return this.hasChanged; }
        }
        #endregion

        #region ControlFunctions
        // for the tooltips
        ToolTip toolTip = new ToolTip();

        public TMQuerySettingsDialog()
        {
            // Raised before InitializeComponent because designer setup, localisation and the
            // date-picker assignments below all fire change events that must not count as user
            // edits.
            this.blockControlChanged = true;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            ((Bridarix.Utils.GUI.ControlLocalizerBase)ControlLocalizer.Instance).SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // These two handlers are wired here rather than in the designer code. Besides tracking
            // changes, they enable or disable the matching date picker.
            this.chkFrom.CheckedChanged += new EventHandler(chkFrom_CheckedChanged);
            this.chkTo.CheckedChanged += new EventHandler(chkTo_CheckedChanged);
            
            // fix the date format - use the OS format, and not the Communicator...
            string dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

            this.dateFrom.CustomFormat = dateFormat;
            this.dateTo.CustomFormat = dateFormat;

            // queryFilter is not yet assigned in a new instance, so both date checks take the
            // current-time branch here. The stored values are applied later by updateUIFromValues.
            if (this.queryFilter == null || this.queryFilter.ModifiedAfter == DateTime.MinValue)
            {
                this.dateFrom.Value = DateTime.UtcNow.ToLocalTime();
            }
            else
            {
                this.dateFrom.Value = this.queryFilter.ModifiedAfter.ToLocalTime();
            }

            if (this.queryFilter == null || this.queryFilter.ModifiedBefore == DateTime.MaxValue)
            {
                this.dateTo.Value = DateTime.UtcNow.ToLocalTime();
            }
            else
            {
                this.dateTo.Value = this.queryFilter.ModifiedBefore.ToLocalTime();
            }

            // Tooltips show the full role name behind each abbreviated checkbox caption.
            toolTip.SetToolTip(this.chkRoleNone, TMRoleNames.RoleNames[Roles.NonSpecific]);
            toolTip.SetToolTip(this.chkRoleTr, TMRoleNames.RoleNames[Roles.Translator]);
            toolTip.SetToolTip(this.chkRoleR1, TMRoleNames.RoleNames[Roles.Proofreader]);
            toolTip.SetToolTip(this.chkRoleR2, TMRoleNames.RoleNames[Roles.Reviewer]);

            // Change tracking starts only after all construction-time assignments are done.
            this.blockControlChanged = false;

            telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
        }

        /// <summary>
        /// Runs the parameterless constructor first, then keeps the metadata for the custom-field
        /// editor. The params array may be empty.
        /// </summary>
        public TMQuerySettingsDialog(TMEntryMetadata projectCustomMetaValues, GeneralMetaValues projectGeneralMeta,
            params TMMetaScheme[] tmCustomMetaSchemes)
            : this()
        {
            this.tmCustomMetaSchemes = tmCustomMetaSchemes;
            this.projectCustomMetaValues = projectCustomMetaValues;
            this.projectGeneralMeta = projectGeneralMeta;
        }

        /// <summary>
        /// Write-only switch, so callers can hide the custom-field link when it does not apply.
        /// </summary>
        public bool ShowCustomFilterLink
        {
            set { this.lnkCustomFilter.Visible = value; }
        }

        /// <summary>
        /// With no filter yet, a fixed default mask is returned. Otherwise the filter's own mask is
        /// returned.
        /// </summary>
        public ulong RoleFilterMask
        {
            get { return (this.queryFilter == null) ? 0x7F00000000000000ul : queryFilter.RoleFilterMask; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Refreshing on load guarantees queryFilter is non-null before any button handler
            // calls setValuesFromUI.
            this.updateUIFromValues();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus is placed on OK once the dialog is visible, rather than on the first text box.
            this.btnOK.Focus();
        }
        /// <summary>
        /// Turns a word field into the array stored in the filter. "\"red car\"" becomes one
        /// element, "red car", while "a, b;c" becomes "a", "b", "c".
        /// </summary>
        private string[] split(string text)
        {
            // Quotes are stripped only when the whole text is quoted and contains a space, so
            // "\"red\"" falls through and keeps its quote marks as part of the word.
            if (text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\"") && text.Contains(" "))
            {
                return new string[] { text.Substring(1, text.Length - 2) };
            }

            List<string> list = new List<string>();

            string acc = "";
            for (int i = 0; i != text.Length; i++)
            {
                char c = text[i];
                switch (c)
                {
                    // Space, semicolon and comma all end a word. Runs of separators such as ", "
                    // produce no empty entries because empty accumulators are dropped.
                    case ' ':
                    case ';':
                    case ',':
                        if (acc.Length > 0)
                        {
                            list.Add(acc);
                        }
                        acc = "";
                        break;
                    default:
                        acc += c.ToString();
                        break;
                }
            }
            if (acc.Length > 0)
            {
                list.Add(acc);
            }

            string[] rv = new string[list.Count];
            for (int i = 0; i != list.Count; i++)
            {
                rv[i] = list[i];
            }
            // Text with no words, such as "" or " ;,", yields null rather than an empty array, and
            // null is stored in the filter as "no word filter".
            return (rv.Length == 0) ? null : rv;
        }

        /// <summary>
        /// Separator used when showing word lists. split accepts it back because both comma and
        /// space are separators.
        /// </summary>
        static string joiner = ", ";

        /// <summary>
        /// Inverse of split for display: "a","b" becomes "a, b", and null or empty becomes "".
        /// </summary>
        private string join(string[] elements)
        {
            string rv = "";

            if (elements == null || elements.Length == 0) {
                return rv;
            }

            // A single phrase containing spaces is re-quoted, so split returns it as one element
            // again. "red car" becomes "\"red car\"".
            if (elements.Length == 1 && elements[0].Contains(" "))
            {
                return "\"" + elements[0] + "\"";
            }

            for (int i = 0; i != elements.Length; i++)
            {
                if (rv.Length != 0) { rv += joiner; }
                rv += elements[i];
            }
            return rv;
        }

        /// <summary>
        /// Copies the filter and sort fields into every control. It creates an empty filter when
        /// none is set, so it also serves as the point where queryFilter becomes non-null.
        /// </summary>
        private void updateUIFromValues()
        {
            if (this.queryFilter == null)
            {
                this.queryFilter = new QueryFilter();
            }

            // Masks the change handlers that each assignment below would trigger, so a refresh
            // does not mark the dialog as changed.
            this.blockControlChanged = true;

            this.txtSourceWords.Text = this.join(this.queryFilter.SourceWords);
            this.txtTargetWords.Text = this.join(this.queryFilter.TargetWords);

            // The MinValue sentinel written by setValuesFromUI for "no lower bound" is below the
            // picker's MinDate, so it leaves the box unchecked.
            this.chkFrom.Checked = this.queryFilter.ModifiedAfter > this.dateFrom.MinDate;
            if (this.chkFrom.Checked)
            {
                // Filter dates are stored in UTC by setValuesFromUI and shown here in local time.
                this.dateFrom.Value = this.queryFilter.ModifiedAfter.ToLocalTime();
            }
            else
            {
                this.dateFrom.Value = DateTime.UtcNow.ToLocalTime();
            }

            // Likewise, the MaxValue sentinel is above the picker's MaxDate and means no upper
            // bound.
            this.chkTo.Checked = this.queryFilter.ModifiedBefore < this.dateTo.MaxDate;
            if (this.chkTo.Checked)
            {
                this.dateTo.Value = this.queryFilter.ModifiedBefore.ToLocalTime();
            }
            else
            {
                this.dateTo.Value = DateTime.UtcNow.ToLocalTime();
            }


            // Only the first entry of each array is shown. Because setValuesFromUI writes back a
            // one-element array, any further entries are replaced when OK or Clear runs.
            this.txtAuthor.Text = (this.queryFilter.Authors == null ||
                this.queryFilter.Authors.Length == 0) ? "" : this.queryFilter.Authors[0];

            this.txtModifier.Text = (this.queryFilter.Modifiers == null ||
                this.queryFilter.Modifiers.Length == 0) ? "" : this.queryFilter.Modifiers[0];

            this.txtDomain.Text = (this.queryFilter.Domain == null ||
                this.queryFilter.Domain.Length == 0) ? "" : this.queryFilter.Domain[0];

            this.txtSubject.Text = (this.queryFilter.Subject == null ||
                this.queryFilter.Subject.Length == 0) ? "" : this.queryFilter.Subject[0];

            this.txtClientID.Text = (this.queryFilter.ClientID == null ||
                this.queryFilter.ClientID.Length == 0) ? "" : this.queryFilter.ClientID[0];

            this.txtProjectID.Text = (this.queryFilter.ProjectID == null ||
                this.queryFilter.ProjectID.Length == 0) ? "" : this.queryFilter.ProjectID[0];

            // Any dimension other than Source, Target or Modified, including EntryId, selects the
            // ID radio button.
            if (this.sortDimension == QueryWindowSortDimension.Source)
            {
                this.radSourceText.Checked = true;
            }
            else if (this.sortDimension == QueryWindowSortDimension.Target)
            {
                this.radTargetText.Checked = true;
            }
            else if (this.sortDimension == QueryWindowSortDimension.Modified)
            {
                this.radModifiedDate.Checked = true;
            }
            else
            {
                this.radNone.Checked = true;
            }

            if (this.sortOrder == QueryWindowSortOrder.Descending)
            {
                this.radDESC.Checked = true;
            }
            else
            {
                this.radASC.Checked = true;
            }

            // All three tag radios are cleared first, so a Tags value outside 0 to 2 leaves none
            // of them selected.
            this.rbAll.Checked = false;
            this.rbWithoutTags.Checked = false;
            this.rbWithTags.Checked = false;
            if (this.queryFilter.Tags == 0)
            {
                this.rbAll.Checked = true;
            }
            else if (this.queryFilter.Tags == 1)
            {
                this.rbWithTags.Checked = true;
            }
            else if (this.queryFilter.Tags == 2)
            {
                this.rbWithoutTags.Checked = true;
            }
            
            // Each checkbox reflects whether its role's bit is visible in the mask.
            this.chkRoleNone.Checked = RoleMask.IsRoleVisible(this.queryFilter.RoleFilterMask, Roles.NonSpecific);
            this.chkRoleTr.Checked = RoleMask.IsRoleVisible(this.queryFilter.RoleFilterMask, Roles.Translator);
            this.chkRoleR1.Checked = RoleMask.IsRoleVisible(this.queryFilter.RoleFilterMask, Roles.Proofreader);
            this.chkRoleR2.Checked = RoleMask.IsRoleVisible(this.queryFilter.RoleFilterMask, Roles.Reviewer);

            this.blockControlChanged = false;
        }

        /// <summary>
        /// Writes the controls back into the held filter object and the sort fields. It needs
        /// queryFilter to be non-null, which OnLoad or a property setter ensures.
        /// </summary>
        private void setValuesFromUI()
        {
            this.queryFilter.SourceWords = this.split(this.txtSourceWords.Text);
            this.queryFilter.TargetWords = this.split(this.txtTargetWords.Text);

            // Unchecked bounds are stored as DateTime.MinValue and MaxValue sentinels.
            // updateUIFromValues and the OK telemetry both test for these exact values.
            this.queryFilter.ModifiedAfter = chkFrom.Checked ?
                this.dateFrom.Value.ToUniversalTime() : DateTime.MinValue;
            this.queryFilter.ModifiedBefore = chkTo.Checked ?
                this.dateTo.Value.ToUniversalTime() : DateTime.MaxValue;

            // An empty box stores null. Otherwise a single-element array holds the whole text,
            // which is not split.
            this.queryFilter.Authors = string.IsNullOrEmpty(this.txtAuthor.Text) ?
                null : new string[] { this.txtAuthor.Text };
            this.queryFilter.Modifiers = string.IsNullOrEmpty(this.txtModifier.Text) ?
                null : new string[] { this.txtModifier.Text };

            this.queryFilter.Domain = string.IsNullOrEmpty(this.txtDomain.Text) ?
                null : new string[] { this.txtDomain.Text };
            this.queryFilter.Subject = string.IsNullOrEmpty(this.txtSubject.Text) ?
                null : new string[] { this.txtSubject.Text };
            this.queryFilter.ClientID = string.IsNullOrEmpty(this.txtClientID.Text) ?
                null : new string[] { this.txtClientID.Text };
            this.queryFilter.ProjectID = string.IsNullOrEmpty(this.txtProjectID.Text) ?
                null : new string[] { this.txtProjectID.Text };

            // The ID radio (radNone) maps to EntryId, the dimension used when nothing else is
            // selected.
            if (this.radSourceText.Checked)
            {
                this.sortDimension = QueryWindowSortDimension.Source;
            }
            else if (this.radTargetText.Checked)
            {
                this.sortDimension = QueryWindowSortDimension.Target;
            }
            else if (this.radModifiedDate.Checked)
            {
                this.sortDimension = QueryWindowSortDimension.Modified;
            }
            else
            {
                this.sortDimension = QueryWindowSortDimension.EntryId;
            }

            if (this.radDESC.Checked)
            {
                this.sortOrder = QueryWindowSortOrder.Descending;
            }
            else
            {
                this.sortOrder = QueryWindowSortOrder.Ascending;
            }

            // An unchecked box passes true, masking that role. Only the four role bits are touched
            // through the ref, and other bits of the mask keep their values.
            RoleMask.MaskRole(ref this.queryFilter.RoleFilterMask, Roles.NonSpecific, !this.chkRoleNone.Checked);
            RoleMask.MaskRole(ref this.queryFilter.RoleFilterMask, Roles.Translator, !this.chkRoleTr.Checked);
            RoleMask.MaskRole(ref this.queryFilter.RoleFilterMask, Roles.Proofreader, !this.chkRoleR1.Checked);
            RoleMask.MaskRole(ref this.queryFilter.RoleFilterMask, Roles.Reviewer, !this.chkRoleR2.Checked);

            // Each branch returns at once. If no tag radio is checked, Tags keeps its previous
            // value.
            if (this.rbAll.Checked)
            {
                this.queryFilter.Tags = 0;
                return;
            }
            if (this.rbWithTags.Checked)
            {
                this.queryFilter.Tags = 1;
                return;
            }
            if (this.rbWithoutTags.Checked)
            {
                this.queryFilter.Tags = 2;
                return;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            telemetryLogger?.TrackEvent(new TMEditorFilterWindowHelpClickedEvent());
            RentaZo.Controls.HelpHelper.ShowHelp("Filtering-and-sorting-TM.html");
        }

        /// <summary>
        /// KeyPreview is set on the form, so F1 reaches this handler whichever control has focus.
        /// </summary>
        private void TMQuerySettingsDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

        /// <summary>
        /// Keeps the picker enabled state in step with its checkbox even while change tracking is
        /// blocked.
        /// </summary>
        private void chkFrom_CheckedChanged(object sender, EventArgs e)
        {
            this.dateFrom.Enabled = this.chkFrom.Checked;
            if (!this.blockControlChanged)
            {
                this.hasChanged = true;
            }
        }

        private void chkTo_CheckedChanged(object sender, EventArgs e)
        {
            this.dateTo.Enabled = this.chkTo.Checked;
            if (!this.blockControlChanged)
            {
                this.hasChanged = true;
            }
        }

        /// <summary>
        /// Shared handler for the text boxes, date pickers, role checkboxes and most radios.
        /// radNone is not wired, but choosing it unchecks a wired radio in the same group, which
        /// still fires.
        /// </summary>
        private void controlChanged(object sender, EventArgs e)
        {
            if (!this.blockControlChanged)
            {
                this.hasChanged = true;
            }
        }

        /// <summary>
        /// Resets words, dates, meta-info text and sorting, but not the role checkboxes or tag
        /// radios. It then commits the result to the filter, so the cleared filter remains even if
        /// the dialog is then cancelled.
        /// </summary>
        private void lnkClear_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            telemetryLogger?.TrackEvent(new TMEditorFilterWindowClearClickedEvent());
            this.txtSourceWords.Text = "";
            this.txtTargetWords.Text = "";

            this.chkFrom.Checked = false;
            this.dateFrom.Value = DateTime.UtcNow.ToLocalTime();

            this.chkTo.Checked = false;
            this.dateTo.Value = DateTime.UtcNow.ToLocalTime();

            this.txtAuthor.Text = "";
            this.txtModifier.Text = "";
            this.txtDomain.Text = "";
            this.txtSubject.Text = "";
            this.txtClientID.Text = "";
            this.txtProjectID.Text = "";

            this.radNone.Checked = true;
            this.radASC.Checked = true;

            // The custom filter has no control, so it is cleared directly on the filter object.
            this.queryFilter.CustomFilter = null;

            this.setValuesFromUI();

            if (!this.blockControlChanged)
            {
                this.hasChanged = true;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits the controls before building telemetry, so the event reflects exactly what
            // is returned to the caller.
            this.setValuesFromUI();

            // Telemetry form of a list: comma-joined without spaces, and "" for null or empty.
            Func<string[],string> joinArray = (string[] list) => {
                return list != null && list.Length > 0 ? string.Join(",", list) : "";
            };

            // Lists the visible roles by enum name, in the fixed order Translator, Proofreader,
            // Reviewer, NonSpecific. Zero visible roles gives "".
            Func<ulong,string> joinRoles = (ulong mask) => {
                List<string> roleStrings = new List<string>();

                if (RoleMask.IsRoleVisible(mask, Roles.Translator))
                {
                    roleStrings.Add(Roles.Translator.ToString());
                }
                if (RoleMask.IsRoleVisible(mask, Roles.Proofreader))
                {
                    roleStrings.Add(Roles.Proofreader.ToString());
                }
                if (RoleMask.IsRoleVisible(mask, Roles.Reviewer))
                {
                    roleStrings.Add(Roles.Reviewer.ToString());
                }

                if (RoleMask.IsRoleVisible(mask, Roles.NonSpecific))
                {
                    roleStrings.Add(Roles.NonSpecific.ToString());
                }

                return string.Join(",", roleStrings);
            };

            // Indexed by QueryFilter.Tags, matching the 0, 1, 2 values written by setValuesFromUI.
            string[] tagsEnum = new string[]{ "All", "WithTags", "WithoutTags"};

            // Date bounds at their MinValue or MaxValue sentinels are reported as "", and others
            // as the DateTime string of the stored UTC value.
            TMEditorFilterWindowOKClickedEvent ev = new TMEditorFilterWindowOKClickedEvent
            {
                SourceWords = joinArray(queryFilter.SourceWords),
                TargetWords = joinArray(queryFilter.TargetWords),
                ModifiedAfter = queryFilter.ModifiedAfter != DateTime.MinValue ? queryFilter.ModifiedAfter.ToString() : "",
                ModifiedBefore = queryFilter.ModifiedBefore != DateTime.MaxValue ? queryFilter.ModifiedBefore.ToString() : "",
                Authors = joinArray(queryFilter.Authors),
                Modifiers = joinArray(queryFilter.Modifiers),
                Domain = joinArray(queryFilter.Domain),
                Subject = joinArray(queryFilter.Subject),
                ClientID = joinArray(queryFilter.ClientID),
                ProjectID = joinArray(queryFilter.ProjectID),
                SortDimension = sortDimension.ToString(),
                SortOrder = sortOrder.ToString(),
                RoleFilterMask = joinRoles(queryFilter.RoleFilterMask),
                Tags = tagsEnum[queryFilter.Tags]
            };
            telemetryLogger?.TrackEvent(ev);

            // Setting DialogResult before Close makes ShowDialog return OK. It is the only place
            // the dialog reports success.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The returned DialogResult comes from the button's DialogResult property set in the
            // designer code, not from this handler.
            this.Close();
        }

        private void lnkCustomFilter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            telemetryLogger?.TrackEvent(new TMEditorFilterWindowCustomFieldsClickedEvent());
            // The nested editor gets the same project metadata that was passed to the constructor,
            // which may be null.
            using (TMEditFilterForm form = new TMEditFilterForm(true,
                this.tmCustomMetaSchemes, this.projectCustomMetaValues, this.projectGeneralMeta))
            {
                if (this.queryFilter.CustomFilter != null)
                {
                    // The editor works on a clone, so cancelling the nested dialog leaves the
                    // current custom filter untouched.
                    form.MyFilter = this.queryFilter.CustomFilter.Clone();
                }
                else
                {
                    form.MyFilter = new TMFilter(new List<TMFilterCondition>());
                }

                // Only an OK result replaces the custom filter. A null result from the editor
                // becomes an empty condition list rather than null.
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    if (form.MyFilter != null)
                    {
                        // Conditions are passed through TMFilterDefaultMetaHelper with the
                        // project's general and custom metadata before being stored.
                        this.queryFilter.CustomFilter = TMFilterDefaultMetaHelper.AddActualProjectValues(
                            form.MyFilter, this.projectGeneralMeta, this.projectCustomMetaValues);
                    }
                    else
                    {
                        this.queryFilter.CustomFilter = new TMFilter(new List<TMFilterCondition>());
                    }

                    if (!this.blockControlChanged)
                    {
                        this.hasChanged = true;
                    }
                }
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Standard designer disposal: the components container is disposed only on an explicit
            // Dispose, not during finalisation.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.grpOther = new System.Windows.Forms.GroupBox();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.rbWithoutTags = new System.Windows.Forms.RadioButton();
            this.rbWithTags = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.txtModifier = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chkRoleNone = new System.Windows.Forms.CheckBox();
            this.chkRoleR2 = new System.Windows.Forms.CheckBox();
            this.chkRoleR1 = new System.Windows.Forms.CheckBox();
            this.chkRoleTr = new System.Windows.Forms.CheckBox();
            this.lnkCustomFilter = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.txtDomain = new System.Windows.Forms.TextBox();
            this.txtClientID = new System.Windows.Forms.TextBox();
            this.txtProjectID = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.lblDomain = new System.Windows.Forms.Label();
            this.lblClientID = new System.Windows.Forms.Label();
            this.lblProjectID = new System.Windows.Forms.Label();
            this.txtAuthor = new System.Windows.Forms.TextBox();
            this.lblAuthor = new System.Windows.Forms.Label();
            this.grpOrder = new System.Windows.Forms.GroupBox();
            this.radDESC = new System.Windows.Forms.RadioButton();
            this.radASC = new System.Windows.Forms.RadioButton();
            this.grpDimension = new System.Windows.Forms.GroupBox();
            this.radNone = new System.Windows.Forms.RadioButton();
            this.radModifiedDate = new System.Windows.Forms.RadioButton();
            this.radTargetText = new System.Windows.Forms.RadioButton();
            this.radSourceText = new System.Windows.Forms.RadioButton();
            this.grpModification = new System.Windows.Forms.GroupBox();
            this.dateTo = new System.Windows.Forms.DateTimePicker();
            this.dateFrom = new System.Windows.Forms.DateTimePicker();
            this.chkTo = new System.Windows.Forms.CheckBox();
            this.chkFrom = new System.Windows.Forms.CheckBox();
            this.grpContent = new System.Windows.Forms.GroupBox();
            this.txtTargetWords = new System.Windows.Forms.TextBox();
            this.lblTargetWords = new System.Windows.Forms.Label();
            this.txtSourceWords = new System.Windows.Forms.TextBox();
            this.lblSourceWords = new System.Windows.Forms.Label();
            this.lnkClear = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.grpOther.SuspendLayout();
            this.grpOrder.SuspendLayout();
            this.grpDimension.SuspendLayout();
            this.grpModification.SuspendLayout();
            this.grpContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(492, 280);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(144, 22);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(492, 308);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(144, 22);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(492, 335);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(144, 22);
            this.btnHelp.TabIndex = 8;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // grpOther
            // 
            this.grpOther.Controls.Add(this.rbAll);
            this.grpOther.Controls.Add(this.rbWithoutTags);
            this.grpOther.Controls.Add(this.rbWithTags);
            this.grpOther.Controls.Add(this.label3);
            this.grpOther.Controls.Add(this.txtModifier);
            this.grpOther.Controls.Add(this.label2);
            this.grpOther.Controls.Add(this.label1);
            this.grpOther.Controls.Add(this.chkRoleNone);
            this.grpOther.Controls.Add(this.chkRoleR2);
            this.grpOther.Controls.Add(this.chkRoleR1);
            this.grpOther.Controls.Add(this.chkRoleTr);
            this.grpOther.Controls.Add(this.lnkCustomFilter);
            this.grpOther.Controls.Add(this.txtSubject);
            this.grpOther.Controls.Add(this.txtDomain);
            this.grpOther.Controls.Add(this.txtClientID);
            this.grpOther.Controls.Add(this.txtProjectID);
            this.grpOther.Controls.Add(this.lblSubject);
            this.grpOther.Controls.Add(this.lblDomain);
            this.grpOther.Controls.Add(this.lblClientID);
            this.grpOther.Controls.Add(this.lblProjectID);
            this.grpOther.Controls.Add(this.txtAuthor);
            this.grpOther.Controls.Add(this.lblAuthor);
            this.grpOther.Location = new System.Drawing.Point(6, 180);
            this.grpOther.Name = "grpOther";
            this.grpOther.Size = new System.Drawing.Size(480, 177);
            this.grpOther.TabIndex = 2;
            this.grpOther.TabStop = false;
            this.grpOther.Text = "Filter - Meta-info";
            // 
            // rbAll
            // 
            this.rbAll.Checked = true;
            this.rbAll.Location = new System.Drawing.Point(353, 119);
            this.rbAll.Name = "rbAll";
            this.rbAll.Size = new System.Drawing.Size(123, 24);
            this.rbAll.TabIndex = 18;
            this.rbAll.TabStop = true;
            this.rbAll.Text = "All";
            this.rbAll.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // rbWithoutTags
            // 
            this.rbWithoutTags.Location = new System.Drawing.Point(229, 119);
            this.rbWithoutTags.Name = "rbWithoutTags";
            this.rbWithoutTags.Size = new System.Drawing.Size(118, 24);
            this.rbWithoutTags.TabIndex = 17;
            this.rbWithoutTags.Text = "Without ta&gs";
            this.rbWithoutTags.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // rbWithTags
            // 
            this.rbWithTags.Location = new System.Drawing.Point(100, 120);
            this.rbWithTags.Name = "rbWithTags";
            this.rbWithTags.Size = new System.Drawing.Size(123, 24);
            this.rbWithTags.TabIndex = 16;
            this.rbWithTags.Text = "&With tags";
            this.rbWithTags.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 120);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(92, 23);
            this.label3.TabIndex = 18;
            this.label3.Text = "&Entries";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtModifier
            // 
            this.txtModifier.Location = new System.Drawing.Point(336, 72);
            this.txtModifier.Name = "txtModifier";
            this.txtModifier.Size = new System.Drawing.Size(140, 20);
            this.txtModifier.TabIndex = 11;
            this.txtModifier.TextChanged += new System.EventHandler(this.controlChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(244, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(92, 23);
            this.label2.TabIndex = 16;
            this.label2.Text = "&Modified by";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 97);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 23);
            this.label1.TabIndex = 10;
            this.label1.Text = "Roles";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkRoleNone
            // 
            this.chkRoleNone.Checked = true;
            this.chkRoleNone.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRoleNone.Location = new System.Drawing.Point(295, 96);
            this.chkRoleNone.Name = "chkRoleNone";
            this.chkRoleNone.Size = new System.Drawing.Size(177, 24);
            this.chkRoleNone.TabIndex = 15;
            this.chkRoleNone.Text = "No &role";
            this.chkRoleNone.UseVisualStyleBackColor = true;
            this.chkRoleNone.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // chkRoleR2
            // 
            this.chkRoleR2.Checked = true;
            this.chkRoleR2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRoleR2.Location = new System.Drawing.Point(229, 96);
            this.chkRoleR2.Name = "chkRoleR2";
            this.chkRoleR2.Size = new System.Drawing.Size(60, 24);
            this.chkRoleR2.TabIndex = 14;
            this.chkRoleR2.Text = "R&2";
            this.chkRoleR2.UseVisualStyleBackColor = true;
            this.chkRoleR2.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // chkRoleR1
            // 
            this.chkRoleR1.Checked = true;
            this.chkRoleR1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRoleR1.Location = new System.Drawing.Point(163, 96);
            this.chkRoleR1.Name = "chkRoleR1";
            this.chkRoleR1.Size = new System.Drawing.Size(60, 24);
            this.chkRoleR1.TabIndex = 13;
            this.chkRoleR1.Text = "R&1";
            this.chkRoleR1.UseVisualStyleBackColor = true;
            this.chkRoleR1.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // chkRoleTr
            // 
            this.chkRoleTr.Checked = true;
            this.chkRoleTr.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRoleTr.Location = new System.Drawing.Point(100, 96);
            this.chkRoleTr.Margin = new System.Windows.Forms.Padding(0);
            this.chkRoleTr.Name = "chkRoleTr";
            this.chkRoleTr.Size = new System.Drawing.Size(60, 24);
            this.chkRoleTr.TabIndex = 12;
            this.chkRoleTr.Text = "T&R";
            this.chkRoleTr.UseVisualStyleBackColor = true;
            this.chkRoleTr.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // lnkCustomFilter
            // 
            this.lnkCustomFilter.BackColor = System.Drawing.Color.Transparent;
            this.lnkCustomFilter.LinkArea = new System.Windows.Forms.LinkArea(0, 10);
            this.lnkCustomFilter.Location = new System.Drawing.Point(8, 153);
            this.lnkCustomFilter.Name = "lnkCustomFilter";
            this.lnkCustomFilter.Size = new System.Drawing.Size(228, 20);
            this.lnkCustomFilter.TabIndex = 15;
            this.lnkCustomFilter.TabStop = true;
            this.lnkCustomFilter.Text = "Custom fields...";
            this.lnkCustomFilter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkCustomFilter.UseCompatibleTextRendering = true;
            this.lnkCustomFilter.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCustomFilter_LinkClicked);
            // 
            // txtSubject
            // 
            this.txtSubject.Location = new System.Drawing.Point(336, 48);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(140, 20);
            this.txtSubject.TabIndex = 7;
            this.txtSubject.TextChanged += new System.EventHandler(this.controlChanged);
            // 
            // txtDomain
            // 
            this.txtDomain.Location = new System.Drawing.Point(100, 48);
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.Size = new System.Drawing.Size(136, 20);
            this.txtDomain.TabIndex = 5;
            this.txtDomain.TextChanged += new System.EventHandler(this.controlChanged);
            // 
            // txtClientID
            // 
            this.txtClientID.Location = new System.Drawing.Point(336, 24);
            this.txtClientID.Name = "txtClientID";
            this.txtClientID.Size = new System.Drawing.Size(140, 20);
            this.txtClientID.TabIndex = 3;
            this.txtClientID.TextChanged += new System.EventHandler(this.controlChanged);
            // 
            // txtProjectID
            // 
            this.txtProjectID.Location = new System.Drawing.Point(100, 24);
            this.txtProjectID.Name = "txtProjectID";
            this.txtProjectID.Size = new System.Drawing.Size(136, 20);
            this.txtProjectID.TabIndex = 1;
            this.txtProjectID.TextChanged += new System.EventHandler(this.controlChanged);
            // 
            // lblSubject
            // 
            this.lblSubject.Location = new System.Drawing.Point(244, 48);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new System.Drawing.Size(92, 23);
            this.lblSubject.TabIndex = 6;
            this.lblSubject.Text = "Sub&ject";
            this.lblSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDomain
            // 
            this.lblDomain.Location = new System.Drawing.Point(8, 48);
            this.lblDomain.Name = "lblDomain";
            this.lblDomain.Size = new System.Drawing.Size(92, 23);
            this.lblDomain.TabIndex = 4;
            this.lblDomain.Text = "&Domain";
            this.lblDomain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblClientID
            // 
            this.lblClientID.Location = new System.Drawing.Point(244, 24);
            this.lblClientID.Name = "lblClientID";
            this.lblClientID.Size = new System.Drawing.Size(92, 23);
            this.lblClientID.TabIndex = 2;
            this.lblClientID.Text = "C&lient";
            this.lblClientID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblProjectID
            // 
            this.lblProjectID.Location = new System.Drawing.Point(8, 24);
            this.lblProjectID.Name = "lblProjectID";
            this.lblProjectID.Size = new System.Drawing.Size(92, 23);
            this.lblProjectID.TabIndex = 0;
            this.lblProjectID.Text = "&Project";
            this.lblProjectID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAuthor
            // 
            this.txtAuthor.Location = new System.Drawing.Point(100, 72);
            this.txtAuthor.Name = "txtAuthor";
            this.txtAuthor.Size = new System.Drawing.Size(136, 20);
            this.txtAuthor.TabIndex = 9;
            this.txtAuthor.TextChanged += new System.EventHandler(this.controlChanged);
            // 
            // lblAuthor
            // 
            this.lblAuthor.Location = new System.Drawing.Point(8, 72);
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.Size = new System.Drawing.Size(92, 23);
            this.lblAuthor.TabIndex = 8;
            this.lblAuthor.Text = "A&uthor";
            this.lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grpOrder
            // 
            this.grpOrder.Controls.Add(this.radDESC);
            this.grpOrder.Controls.Add(this.radASC);
            this.grpOrder.Location = new System.Drawing.Point(492, 132);
            this.grpOrder.Name = "grpOrder";
            this.grpOrder.Size = new System.Drawing.Size(144, 68);
            this.grpOrder.TabIndex = 4;
            this.grpOrder.TabStop = false;
            this.grpOrder.Text = "Sort order";
            // 
            // radDESC
            // 
            this.radDESC.Location = new System.Drawing.Point(8, 40);
            this.radDESC.Name = "radDESC";
            this.radDESC.Size = new System.Drawing.Size(132, 24);
            this.radDESC.TabIndex = 1;
            this.radDESC.Text = "Desce&nding";
            this.radDESC.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // radASC
            // 
            this.radASC.Checked = true;
            this.radASC.Location = new System.Drawing.Point(8, 16);
            this.radASC.Name = "radASC";
            this.radASC.Size = new System.Drawing.Size(132, 24);
            this.radASC.TabIndex = 0;
            this.radASC.TabStop = true;
            this.radASC.Text = "Asc&ending";
            this.radASC.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // grpDimension
            // 
            this.grpDimension.Controls.Add(this.radNone);
            this.grpDimension.Controls.Add(this.radModifiedDate);
            this.grpDimension.Controls.Add(this.radTargetText);
            this.grpDimension.Controls.Add(this.radSourceText);
            this.grpDimension.Location = new System.Drawing.Point(492, 8);
            this.grpDimension.Name = "grpDimension";
            this.grpDimension.Size = new System.Drawing.Size(144, 116);
            this.grpDimension.TabIndex = 3;
            this.grpDimension.TabStop = false;
            this.grpDimension.Text = "Sort by";
            // 
            // radNone
            // 
            this.radNone.Checked = true;
            this.radNone.Location = new System.Drawing.Point(8, 16);
            this.radNone.Name = "radNone";
            this.radNone.Size = new System.Drawing.Size(132, 24);
            this.radNone.TabIndex = 0;
            this.radNone.TabStop = true;
            this.radNone.Text = "ID";
            // 
            // radModifiedDate
            // 
            this.radModifiedDate.Location = new System.Drawing.Point(8, 88);
            this.radModifiedDate.Name = "radModifiedDate";
            this.radModifiedDate.Size = new System.Drawing.Size(132, 24);
            this.radModifiedDate.TabIndex = 3;
            this.radModifiedDate.Text = "Modification date";
            this.radModifiedDate.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // radTargetText
            // 
            this.radTargetText.Location = new System.Drawing.Point(8, 64);
            this.radTargetText.Name = "radTargetText";
            this.radTargetText.Size = new System.Drawing.Size(132, 24);
            this.radTargetText.TabIndex = 2;
            this.radTargetText.Text = "Target text";
            this.radTargetText.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // radSourceText
            // 
            this.radSourceText.Location = new System.Drawing.Point(8, 40);
            this.radSourceText.Name = "radSourceText";
            this.radSourceText.Size = new System.Drawing.Size(132, 24);
            this.radSourceText.TabIndex = 1;
            this.radSourceText.Text = "Source text";
            this.radSourceText.CheckedChanged += new System.EventHandler(this.controlChanged);
            // 
            // grpModification
            // 
            this.grpModification.Controls.Add(this.dateTo);
            this.grpModification.Controls.Add(this.dateFrom);
            this.grpModification.Controls.Add(this.chkTo);
            this.grpModification.Controls.Add(this.chkFrom);
            this.grpModification.Location = new System.Drawing.Point(6, 92);
            this.grpModification.Name = "grpModification";
            this.grpModification.Size = new System.Drawing.Size(480, 80);
            this.grpModification.TabIndex = 1;
            this.grpModification.TabStop = false;
            this.grpModification.Text = "Filter - Modification date";
            // 
            // dateTo
            // 
            this.dateTo.Enabled = false;
            this.dateTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTo.Location = new System.Drawing.Point(136, 52);
            this.dateTo.Name = "dateTo";
            this.dateTo.Size = new System.Drawing.Size(200, 20);
            this.dateTo.TabIndex = 3;
            this.dateTo.ValueChanged += new System.EventHandler(this.controlChanged);
            // 
            // dateFrom
            // 
            this.dateFrom.Enabled = false;
            this.dateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateFrom.Location = new System.Drawing.Point(136, 24);
            this.dateFrom.Name = "dateFrom";
            this.dateFrom.Size = new System.Drawing.Size(200, 20);
            this.dateFrom.TabIndex = 1;
            this.dateFrom.ValueChanged += new System.EventHandler(this.controlChanged);
            // 
            // chkTo
            // 
            this.chkTo.Location = new System.Drawing.Point(8, 48);
            this.chkTo.Name = "chkTo";
            this.chkTo.Size = new System.Drawing.Size(128, 24);
            this.chkTo.TabIndex = 2;
            this.chkTo.Text = "&Before";
            // 
            // chkFrom
            // 
            this.chkFrom.Location = new System.Drawing.Point(8, 24);
            this.chkFrom.Name = "chkFrom";
            this.chkFrom.Size = new System.Drawing.Size(128, 24);
            this.chkFrom.TabIndex = 0;
            this.chkFrom.Text = "&After";
            // 
            // grpContent
            // 
            this.grpContent.Controls.Add(this.txtTargetWords);
            this.grpContent.Controls.Add(this.lblTargetWords);
            this.grpContent.Controls.Add(this.txtSourceWords);
            this.grpContent.Controls.Add(this.lblSourceWords);
            this.grpContent.Location = new System.Drawing.Point(6, 8);
            this.grpContent.Name = "grpContent";
            this.grpContent.Size = new System.Drawing.Size(480, 76);
            this.grpContent.TabIndex = 0;
            this.grpContent.TabStop = false;
            this.grpContent.Text = "Filter - Entry contents";
            // 
            // txtTargetWords
            // 
            this.txtTargetWords.Location = new System.Drawing.Point(136, 48);
            this.txtTargetWords.Name = "txtTargetWords";
            this.txtTargetWords.Size = new System.Drawing.Size(336, 20);
            this.txtTargetWords.TabIndex = 3;
            this.txtTargetWords.TextChanged += new System.EventHandler(this.controlChanged);
            // 
            // lblTargetWords
            // 
            this.lblTargetWords.Location = new System.Drawing.Point(8, 44);
            this.lblTargetWords.Name = "lblTargetWords";
            this.lblTargetWords.Size = new System.Drawing.Size(128, 23);
            this.lblTargetWords.TabIndex = 2;
            this.lblTargetWords.Text = "&Target words";
            this.lblTargetWords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSourceWords
            // 
            this.txtSourceWords.Location = new System.Drawing.Point(136, 24);
            this.txtSourceWords.Name = "txtSourceWords";
            this.txtSourceWords.Size = new System.Drawing.Size(336, 20);
            this.txtSourceWords.TabIndex = 1;
            this.txtSourceWords.TextChanged += new System.EventHandler(this.controlChanged);
            // 
            // lblSourceWords
            // 
            this.lblSourceWords.Location = new System.Drawing.Point(8, 20);
            this.lblSourceWords.Name = "lblSourceWords";
            this.lblSourceWords.Size = new System.Drawing.Size(128, 23);
            this.lblSourceWords.TabIndex = 0;
            this.lblSourceWords.Text = "&Source words";
            this.lblSourceWords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lnkClear
            // 
            this.lnkClear.BackColor = System.Drawing.Color.Transparent;
            this.lnkClear.LinkArea = new System.Windows.Forms.LinkArea(0, 10);
            this.lnkClear.Location = new System.Drawing.Point(492, 204);
            this.lnkClear.Name = "lnkClear";
            this.lnkClear.Size = new System.Drawing.Size(144, 20);
            this.lnkClear.TabIndex = 5;
            this.lnkClear.TabStop = true;
            this.lnkClear.Text = "• Clear";
            this.lnkClear.UseCompatibleTextRendering = true;
            this.lnkClear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkClear_LinkClicked);
            // 
            // TMQuerySettingsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(642, 384);
            this.Controls.Add(this.lnkClear);
            this.Controls.Add(this.grpOther);
            this.Controls.Add(this.grpOrder);
            this.Controls.Add(this.grpDimension);
            this.Controls.Add(this.grpModification);
            this.Controls.Add(this.grpContent);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TMQuerySettingsDialog";
            this.ShowInTaskbar = false;
            this.Text = "Filtering and sorting";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TMQuerySettingsDialog_KeyDown);
            this.grpOther.ResumeLayout(false);
            this.grpOther.PerformLayout();
            this.grpOrder.ResumeLayout(false);
            this.grpDimension.ResumeLayout(false);
            this.grpModification.ResumeLayout(false);
            this.grpContent.ResumeLayout(false);
            this.grpContent.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
