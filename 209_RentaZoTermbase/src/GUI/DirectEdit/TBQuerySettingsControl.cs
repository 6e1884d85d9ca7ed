/*
 * A WinForms user control for editing a termbase query. It covers text criteria per language, a
 * modification date range, comma- or semicolon-separated meta fields, note and moderation flags,
 * and the sort dimension and order. SetValuesFromText copies the controls into the single shared
 * TBFilter and the sort fields. SetTextFromValues copies them back into the controls. Callers read
 * QueryFilter, SortDimension and SortOrder after SetValuesFromText returns true. Languages must be
 * assigned before SetValuesFromText runs, because that method iterates the collection. Text
 * criteria live in criteriaList, which is bound through a BindingSource to the grid and edited
 * only by the Add and Remove links.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;

using RentaZo.Controls;

using RentaZo.Utils.Gui;
using System.Windows.Forms;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    public class TBQuerySettingsControl : UserControl
    {
        /// <summary>
        /// Flat list of criteria shown in the grid. It is changed only through bs, so that the grid
        /// refreshes; SetValuesFromText regroups it by language.
        /// </summary>
        private List<TBTextCriterion> criteriaList;
        private BindingSource bs;
        /// <summary>
        /// Localized display text of the OnlyWithGivenNote mode. ddlNote's text is compared against
        /// it to decide whether txtNote is editable.
        /// </summary>
        private string onlyWithThisNoteText;
        /// <summary>
        /// Its order sets the order of the per-language groups that SetValuesFromText builds.
        /// </summary>
        private StringCollection languages;
        private TBSortDimension sortDimension;
        private TBSortOrder sortOrder;
        /// <summary>
        /// The one filter instance handed out by QueryFilter. It is mutated in place, so callers
        /// holding it see later changes.
        /// </summary>
        private TBFilter queryFilter;

        private System.ComponentModel.IContainer components;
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
        private System.Windows.Forms.RadioButton radDESC;
        private System.Windows.Forms.RadioButton radModifier;
        private System.Windows.Forms.GroupBox grpOrder;
        private System.Windows.Forms.RadioButton radASC;
        private System.Windows.Forms.RadioButton radNone;
        private System.Windows.Forms.GroupBox grpDimension;
        private System.Windows.Forms.RadioButton radTargetText;
        private System.Windows.Forms.RadioButton radSourceText;
        private System.Windows.Forms.GroupBox grpModification;
        private System.Windows.Forms.DateTimePicker dateTo;
        private System.Windows.Forms.DateTimePicker dateFrom;
        private System.Windows.Forms.CheckBox chkTo;
        private System.Windows.Forms.CheckBox chkFrom;
        private System.Windows.Forms.RadioButton radModificationDate;
        private System.Windows.Forms.RadioButton radNeedsModeration;
        private System.Windows.Forms.RadioButton radSubject;
        private System.Windows.Forms.RadioButton radDomain;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.GroupBox grpTextCriteria;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lbRemove;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lbNew;
        private RentaZo.Controls.Grids.DataGridViewEx gvCriterias;
        private System.Windows.Forms.CheckBox cbExactMatch;
        private System.Windows.Forms.TextBox tbText;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.ComboBox ddlLanguage;
        private System.Windows.Forms.Label lblLanguage;
        private System.Windows.Forms.CheckBox chkNeedsModerationOnly;
        private System.Windows.Forms.CheckBox chkForbiddenTermOnly;
        private System.Windows.Forms.TextBox txtNote;
        private System.Windows.Forms.ComboBox ddlNote;
        private System.Windows.Forms.Label lblNote;

        public TBQuerySettingsControl()
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // Must run before SetTextFromValues below, which sets ddlNote.SelectedIndex from the
            // filter and needs the items to exist.
            loadNoteFilterModes();

            queryFilter = new TBFilter();
            this.sortDimension=TBSortDimension.None;
            this.sortOrder=TBSortOrder.Asc;

            criteriaList = new List<TBTextCriterion>();
            bs = new BindingSource();
            bs.DataSource = criteriaList;
            gvCriterias.DataSource = bs;

            DataGridViewColumn c;
            // Each header is set only if the column exists, so a missing column is skipped rather
            // than dereferenced.
            c = gvCriterias.Columns["Language"]; if (c != null) c.HeaderText = RentaZoResourceManager.Instance.GetString("TBQuerySettingsControl.CriteriaGrid.Columns.Language");
            c = gvCriterias.Columns["Text"]; if (c != null) c.HeaderText = RentaZoResourceManager.Instance.GetString("TBQuerySettingsControl.CriteriaGrid.Columns.Text");
            c = gvCriterias.Columns["ExactMatch"]; if (c != null) c.HeaderText = RentaZoResourceManager.Instance.GetString("TBQuerySettingsControl.CriteriaGrid.Columns.ExactMatch");

            // Pushes the fresh filter and the default sort values into the controls; the grid is
            // still empty at this point.
            SetTextFromValues();

            // localized date format that works with DatePicker
            string dateFormat = getDateTimePickerFormat();
            dateFrom.CustomFormat = dateFormat;
            dateTo.CustomFormat = dateFormat;

            // Both bounds come from dateFrom's limits in UTC. SetTextFromValues treats a bound
            // that sits at a picker limit as unset.
            QueryFilter.ModifiedAfter = dateFrom.MinDate.ToUniversalTime();
            QueryFilter.ModifiedBefore = dateFrom.MaxDate.ToUniversalTime();

            // The pickers display the current time, but they stay disabled and ignored until their
            // checkbox is checked.
            dateFrom.Value = DateTime.Now.ToLocalTime();
            dateTo.Value = DateTime.Now.ToLocalTime();
        }

        /// <summary>
        /// Write-only. The dropdown items are replaced with the current contents, and a null value
        /// throws in the foreach.
        /// </summary>
        public StringCollection Languages
        {
            set
            {
                languages = value;
                ddlLanguage.Items.Clear();
                foreach (string s in languages)
                {
                    ddlLanguage.Items.Add(s);
                }
            }
        }

        public TBFilter QueryFilter
        {
            get { return queryFilter; }
        }

        public TBSortDimension SortDimension
        {
            get { return sortDimension; }
        }

        public TBSortOrder SortOrder
        {
            get { return sortOrder; }
        }


        /// <summary>
        /// Disables the note filter and the forbidden term filter.
        /// </summary>
        internal void Disable84Filters()
        {
            // Only ddlNote and chkForbiddenTermOnly are disabled. Their current values are still
            // read by SetValuesFromText.
            this.ddlNote.Enabled = this.chkForbiddenTermOnly.Enabled = false;
        }

        /// <summary>
        /// Null and zero-length arrays both count as empty, which matches split returning null for
        /// blank input.
        /// </summary>
        private bool isNotEmpty(string[] s)
        {
            return s != null && s.Length > 0;
        }

        /// <summary>
        /// Counts only text criteria, the split list fields, the needs-moderation flag and the date
        /// checkboxes. Note, the forbidden-term flag never makes this true. The list fields come
        /// from the last SetValuesFromText, while the date part reads the checkboxes directly.
        /// </summary>
        public bool IsFiltered
        {
            get
            {
                if (queryFilter.TextCriteria != null && queryFilter.TextCriteria.Length > 0)
                    return true;
                if (isNotEmpty(queryFilter.Authors))
                    return true;
                if (isNotEmpty(queryFilter.ClientID))
                    return true;
                if (isNotEmpty(queryFilter.Domain))
                    return true;
                if (isNotEmpty(queryFilter.ProjectID))
                    return true;
                if (isNotEmpty(queryFilter.Subject))
                    return true;
                if (queryFilter.NeedsModeration)
                    return true;
                if (chkFrom.Checked)
                    return true;
                if (chkTo.Checked)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Either character separates list entries; join always writes a comma and a space.
        /// </summary>
        private static char[] splitSeparator = new char[] { ',', ';' };
        private static string joinSeparator = ", ";

        /// <summary>
        /// A value wrapped in quotes and longer than two characters becomes one trimmed entry.
        /// Otherwise each separator becomes a space, the text is split on whitespace and empty
        /// pieces are dropped. Example: "a, b;c" becomes "a  b c", which splits to ["a","","b","c"]
        /// and then ["a","b","c"]. Empty text splits to [""], which leaves zero entries and returns
        /// null. A bare pair of quotes has length 2 and stays as a single token.
        /// </summary>
        private string[] split(string text)
        {
            if(text.Length>2 && text.StartsWith("\"") && text.EndsWith("\""))
            {
                return (new string[]{text.Substring(1,text.Length-2).Trim()});
            }
            foreach (char c in splitSeparator)
                text = text.Replace(c, ' ');
            string[] res = text.Split((char[])null);
            //merge multiple whitespaces:
            int countzerolength = 0;
            foreach (string a in res)
            {
                if (a.Length == 0)
                {
                    countzerolength++;
                }
            }
            if (countzerolength > 0)
            {
                string[] tmp = res;
                res = new string[tmp.Length - countzerolength];
                int j = 0;
                int k = 0;
                for (; j < tmp.Length; j++)
                {
                    if (tmp[j].Length > 0)
                    {
                        res[k++] = tmp[j];
                    }
                }
            }

            return (res.Length == 0) ? null : res;
        }

        /// <summary>
        /// Null gives an empty string, so an unset field shows a blank text box.
        /// </summary>
        private string join(string[] elements)
        {
            return (elements != null) ? string.Join(joinSeparator, elements) : "";
        }

        /// <summary>
        /// Sets all filter controls to defaults.
        /// </summary>
        public void Clear()
        {
            // Clearing bs also empties criteriaList. queryFilter is not touched; it changes only
            // when SetValuesFromText runs.
            bs.Clear();

            chkFrom.Checked = false;
            dateFrom.Value = dateFrom.MinDate;
            chkTo.Checked = false;
            dateTo.Value = dateTo.MaxDate;
            txtAuthor.Text = "";
            txtDomain.Text = "";
            txtSubject.Text = "";
            txtClientID.Text = "";
            txtProjectID.Text = "";

            radNone.Checked = true;
            radASC.Checked = true;

            txtNote.Text = "";
            chkNeedsModerationOnly.Checked = false;
            chkForbiddenTermOnly.Checked = false;
            ddlNote.SelectedIndex = 0;
        }

        /// <summary>
        /// Builds one array per language, in the order of languages, holding the criteria whose
        /// Language string equals that language. Criteria for languages not in the collection are
        /// dropped. Example: languages [en, de] and criteria (de, Haus), (en, house), (en, home)
        /// give [[house, home], [Haus]]. Returns false after a message box if both dates are
        /// checked and From is later than To. By then TextCriteria has already been written, while
        /// the other fields keep their previous values.
        /// </summary>
        public bool SetValuesFromText()
        {
            List<TBTextCriterion[]> languageCombinations = new List<TBTextCriterion[]>();
            foreach(string myL in this.languages)
            {
                List<TBTextCriterion> perLanguage = new List<TBTextCriterion>();
                foreach(TBTextCriterion myCriterion in criteriaList)
                {
                    if(myCriterion.Language == myL)
                    {
                        perLanguage.Add(myCriterion);
                    }
                }
                if(perLanguage.Count > 0)
                {
                    languageCombinations.Add(perLanguage.ToArray());
                }
            }
            // Null rather than an empty array when no criteria matched, which IsFiltered and
            // SetTextFromValues treat as no criteria.
            queryFilter.TextCriteria = languageCombinations.Count > 0 ? languageCombinations.ToArray() : null; ;

            if (chkFrom.Checked && chkTo.Checked && dateFrom.Value > dateTo.Value)
            {
                string msg = RentaZoResourceManager.Instance.GetString("TMDirectEdit.InconsistantDates");
                string caption = AppDefines.AppName;
                MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // An unchecked bound is stored as the picker's limit in UTC, which is the value
            // SetTextFromValues reads back as unchecked.
            queryFilter.ModifiedAfter = chkFrom.Checked ? dateFrom.Value.ToUniversalTime() : dateFrom.MinDate.ToUniversalTime();
            queryFilter.ModifiedBefore = chkTo.Checked ? dateTo.Value.ToUniversalTime() : dateTo.MaxDate.ToUniversalTime();
            queryFilter.Authors = split(txtAuthor.Text);
            queryFilter.Domain = split(txtDomain.Text);
            queryFilter.Subject = split(txtSubject.Text);
            queryFilter.ClientID = split(txtClientID.Text);
            queryFilter.ProjectID = split(txtProjectID.Text);
            queryFilter.NeedsModeration = chkNeedsModerationOnly.Checked;
            queryFilter.ForbiddenTerm = chkForbiddenTermOnly.Checked;
            queryFilter.NoteFilter = txtNote.Text;
            // Items were added in Enum.GetNames order, so index i maps back to the right mode only
            // while the enum values run 0, 1, 2 and so on without gaps.
            queryFilter.NoteFilterMode =(TBNoteFilterMode) ddlNote.SelectedIndex;

            // The first checked button wins. If none is checked the dimension falls back to None,
            // which the button labelled Internal also selects.
            if (radSourceText.Checked)
                this.sortDimension = TBSortDimension.SourceText;
            else if (radTargetText.Checked)
                this.sortDimension = TBSortDimension.TargetText;
            else if (radModifier.Checked)
                this.sortDimension = TBSortDimension.Modifier;
            else if (radModificationDate.Checked)
                this.sortDimension = TBSortDimension.ModificationDate;
            else if (radDomain.Checked)
                this.sortDimension = TBSortDimension.Domain;
            else if (radSubject.Checked)
                this.sortDimension = TBSortDimension.Subject;
            else if (radNeedsModeration.Checked)
                this.sortDimension = TBSortDimension.NeedsModeration;
            else
                this.sortDimension = TBSortDimension.None;

            // Any state other than Descending checked yields Asc.
            this.sortOrder = radDESC.Checked ? TBSortOrder.Desc : TBSortOrder.Asc;

            return true;
        }

        /// <summary>
        /// Criteria are appended to the rows already bound, flattening the per-language groups;
        /// SetValuesFromText rebuilds the groups. Existing rows stay in place.
        /// </summary>
        public void SetTextFromValues()
        {
            if(queryFilter.TextCriteria != null)
            {
                foreach(TBTextCriterion[] listOfCriteriaAlternatives in queryFilter.TextCriteria)
                {
                    foreach(TBTextCriterion tbtc in listOfCriteriaAlternatives)
                    {
                        bs.Add(tbtc);
                    }
                }
                
            }

            // A bound counts as set only when it lies strictly inside the picker range. The value
            // is clamped to the opposite limit because DateTimePicker.Value throws outside
            // MinDate..MaxDate. Example: ModifiedAfter equal to MinDate leaves After unchecked
            // with the picker at MinDate.
            chkFrom.Checked = queryFilter.ModifiedAfter.ToLocalTime() > dateFrom.MinDate;
            dateFrom.Value = chkFrom.Checked ? (queryFilter.ModifiedAfter.ToLocalTime() < dateFrom.MaxDate ? queryFilter.ModifiedAfter.ToLocalTime() : dateFrom.MaxDate) : dateFrom.MinDate;
            chkTo.Checked = queryFilter.ModifiedBefore.ToLocalTime() < dateTo.MaxDate;
            dateTo.Value = chkTo.Checked ? (queryFilter.ModifiedBefore.ToLocalTime() > dateTo.MinDate ? queryFilter.ModifiedBefore.ToLocalTime() : dateTo.MinDate) : dateTo.MaxDate;
            txtAuthor.Text = join(queryFilter.Authors);
            txtDomain.Text = join(queryFilter.Domain);
            txtSubject.Text = join(queryFilter.Subject);
            txtClientID.Text = join(queryFilter.ClientID);
            txtProjectID.Text = join(queryFilter.ProjectID);
            chkNeedsModerationOnly.Checked = queryFilter.NeedsModeration;
            chkForbiddenTermOnly.Checked = queryFilter.ForbiddenTerm;
            txtNote.Text = queryFilter.NoteFilter;
            // The mode value is used as an item index, so it must lie within the number of modes
            // loaded into ddlNote.
            ddlNote.SelectedIndex = (int)queryFilter.NoteFilterMode;

            // Mirror of the mapping in SetValuesFromText; a new dimension has to be added to both
            // chains.
            if (sortDimension == TBSortDimension.SourceText)
                radSourceText.Checked = true;
            else if (sortDimension == TBSortDimension.TargetText)
                radTargetText.Checked = true;
            else if (sortDimension == TBSortDimension.Modifier)
                radModifier.Checked = true;
            else if (sortDimension == TBSortDimension.ModificationDate)
                radModificationDate.Checked = true;
            else if (sortDimension == TBSortDimension.Domain)
                radDomain.Checked = true;
            else if (sortDimension == TBSortDimension.Subject)
                radSubject.Checked = true;
            else if (sortDimension == TBSortDimension.NeedsModeration)
                radNeedsModeration.Checked = true;
            else
                radNone.Checked = true;

            if (sortOrder == TBSortOrder.Desc)
                radDESC.Checked = true;
            else
                radASC.Checked = true;
        }

        /// <summary>
        /// The designer starts both pickers disabled, so a picker is usable only while its checkbox
        /// is checked.
        /// </summary>
        private void chkFrom_CheckedChanged(object sender, System.EventArgs e)
        {
            dateFrom.Enabled = chkFrom.Checked;
        }

        private void chkTo_CheckedChanged(object sender, System.EventArgs e)
        {
            dateTo.Enabled = chkTo.Checked;
        }

        /// <summary>
        /// The criterion takes the displayed language text. It goes through bs so that the grid and
        /// criteriaList update together, then the inputs reset for the next entry. Duplicates are
        /// not checked, and text made only of spaces passes validation because only an empty string
        /// is rejected.
        /// </summary>
        private void lbNew_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if(TextCriteriaIsValid())
            {
                TBTextCriterion newCriterion = new TBTextCriterion(ddlLanguage.Text, tbText.Text, cbExactMatch.Checked);

                bs.Add(newCriterion);

                ddlLanguage.SelectedItem = null;
                tbText.Text = "";
                cbExactMatch.Checked = false;
            }
        }

        /// <summary>
        /// Checks user input of term filter options for validity
        /// </summary>
        /// <returns>whether user input is valid</returns>
        private bool TextCriteriaIsValid()
        {
            bool isvalid = true;
            // Earlier error icons are cleared first. Both checks always run, so both errors can
            // show at once.
            errorProvider.Clear();

            if(ddlLanguage.SelectedItem == null)
            {
                errorProvider.SetError(ddlLanguage, "Language is empty");
                isvalid = false;
            }

            if(tbText.Text == "")
            {
                errorProvider.SetError(tbText, "Text is empty");
                isvalid = false;
            }

            return isvalid;
        }

        /// <summary>
        /// The grid allows single selection only, so this removes at most one criterion from bs and
        /// criteriaList.
        /// </summary>
        private void lbRemove_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            foreach (DataGridViewRow row in gvCriterias.SelectedRows)
            {
                bs.Remove(row.DataBoundItem);
            }
        }

        /// <summary>
        /// Creates localized mode strings and fill modes dropdown
        /// </summary>
        private void loadNoteFilterModes()
        {
            // One dropdown item per enum name in Enum.GetNames order, which is the order the index
            // cast in SetValuesFromText relies on.
            string[] modes = System.Enum.GetNames(typeof(TBNoteFilterMode));
            foreach (string s in modes)
            {
                string localized = RentaZoResourceManager.Instance.GetTrickyString("TBNoteFilterMode." + s, null);
                if (s == "OnlyWithGivenNote")
                {
                    // Kept so that ddlNote_SelectedValueChanged can recognise this mode by its
                    // displayed text.
                    this.onlyWithThisNoteText = localized;
                }
                ddlNote.Items.Add(localized);
            }
            // Index 0 is the default mode, which Clear also restores.
            ddlNote.SelectedIndex = 0;
        }

        /// <summary>
        /// Selects textbox only when filter should be applied to given note text
        /// </summary>
        private void ddlNote_SelectedValueChanged(object sender, EventArgs e)
        {
            // When read-only, the box keeps its text, and SetValuesFromText still copies it into
            // NoteFilter.
            txtNote.ReadOnly = ddlNote.Text != this.onlyWithThisNoteText;
        }

        /// <summary>
        /// Formats Date & Time sample to system locale-specific Date & Time format
        /// </summary>
        /// <returns>returns date+time format string</returns>
        private string getDateTimePickerFormat()
        {
            // Only the exact pattern M/d/yyyy is widened to zero-padded MM/dd/yyyy; other cultures
            // keep their own pattern. The short time pattern is appended, for example "MM/dd/yyyy
            // h:mm tt" under en-US.
            string date = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            date = date == "M/d/yyyy" ? "MM/dd/yyyy" : date;
            string time = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            return date + " " + time;
        }

        /// <summary>
        /// Disposes the designer container, which owns the ErrorProvider, before the base control
        /// disposes its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers for ddlNote, both date checkboxes and both
        /// links. The grid is read-only, with no user adding or deleting and single selection, so
        /// criteria change only through the Add and Remove links. Ascending and Internal start
        /// checked, and txtNote starts read-only.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grpOther = new System.Windows.Forms.GroupBox();
            this.chkForbiddenTermOnly = new System.Windows.Forms.CheckBox();
            this.txtNote = new System.Windows.Forms.TextBox();
            this.ddlNote = new System.Windows.Forms.ComboBox();
            this.lblNote = new System.Windows.Forms.Label();
            this.chkNeedsModerationOnly = new System.Windows.Forms.CheckBox();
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
            this.radDESC = new System.Windows.Forms.RadioButton();
            this.radModifier = new System.Windows.Forms.RadioButton();
            this.grpOrder = new System.Windows.Forms.GroupBox();
            this.radASC = new System.Windows.Forms.RadioButton();
            this.radNone = new System.Windows.Forms.RadioButton();
            this.grpDimension = new System.Windows.Forms.GroupBox();
            this.radModificationDate = new System.Windows.Forms.RadioButton();
            this.radNeedsModeration = new System.Windows.Forms.RadioButton();
            this.radSubject = new System.Windows.Forms.RadioButton();
            this.radDomain = new System.Windows.Forms.RadioButton();
            this.radTargetText = new System.Windows.Forms.RadioButton();
            this.radSourceText = new System.Windows.Forms.RadioButton();
            this.grpModification = new System.Windows.Forms.GroupBox();
            this.dateTo = new System.Windows.Forms.DateTimePicker();
            this.dateFrom = new System.Windows.Forms.DateTimePicker();
            this.chkTo = new System.Windows.Forms.CheckBox();
            this.chkFrom = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.grpTextCriteria = new System.Windows.Forms.GroupBox();
            this.cbExactMatch = new System.Windows.Forms.CheckBox();
            this.tbText = new System.Windows.Forms.TextBox();
            this.lblText = new System.Windows.Forms.Label();
            this.ddlLanguage = new System.Windows.Forms.ComboBox();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.lbRemove = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lbNew = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.gvCriterias = new RentaZo.Controls.Grids.DataGridViewEx();
            this.grpOther.SuspendLayout();
            this.grpOrder.SuspendLayout();
            this.grpDimension.SuspendLayout();
            this.grpModification.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.grpTextCriteria.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvCriterias)).BeginInit();
            this.SuspendLayout();
            // 
            // grpOther
            // 
            this.grpOther.Controls.Add(this.chkForbiddenTermOnly);
            this.grpOther.Controls.Add(this.txtNote);
            this.grpOther.Controls.Add(this.ddlNote);
            this.grpOther.Controls.Add(this.lblNote);
            this.grpOther.Controls.Add(this.chkNeedsModerationOnly);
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
            this.grpOther.Location = new System.Drawing.Point(3, 301);
            this.grpOther.Name = "grpOther";
            this.grpOther.Size = new System.Drawing.Size(480, 158);
            this.grpOther.TabIndex = 8;
            this.grpOther.TabStop = false;
            this.grpOther.Text = "Filter - Meta-info";
            // 
            // chkForbiddenTermOnly
            // 
            this.chkForbiddenTermOnly.AutoSize = true;
            this.chkForbiddenTermOnly.Location = new System.Drawing.Point(255, 101);
            this.chkForbiddenTermOnly.Name = "chkForbiddenTermOnly";
            this.chkForbiddenTermOnly.Size = new System.Drawing.Size(126, 17);
            this.chkForbiddenTermOnly.TabIndex = 11;
            this.chkForbiddenTermOnly.Text = "Has forbidden term(s)";
            this.chkForbiddenTermOnly.UseVisualStyleBackColor = true;
            // 
            // txtNote
            // 
            this.txtNote.Location = new System.Drawing.Point(11, 129);
            this.txtNote.Name = "txtNote";
            this.txtNote.ReadOnly = true;
            this.txtNote.Size = new System.Drawing.Size(217, 20);
            this.txtNote.TabIndex = 19;
            // 
            // ddlNote
            // 
            this.ddlNote.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlNote.FormattingEnabled = true;
            this.ddlNote.Location = new System.Drawing.Point(100, 102);
            this.ddlNote.Name = "ddlNote";
            this.ddlNote.Size = new System.Drawing.Size(128, 21);
            this.ddlNote.TabIndex = 18;
            this.ddlNote.SelectedValueChanged += new System.EventHandler(this.ddlNote_SelectedValueChanged);
            // 
            // lblNote
            // 
            this.lblNote.Location = new System.Drawing.Point(8, 100);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(92, 23);
            this.lblNote.TabIndex = 11;
            this.lblNote.Text = "&Note";
            this.lblNote.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkNeedsModerationOnly
            // 
            this.chkNeedsModerationOnly.AutoSize = true;
            this.chkNeedsModerationOnly.Location = new System.Drawing.Point(255, 78);
            this.chkNeedsModerationOnly.Name = "chkNeedsModerationOnly";
            this.chkNeedsModerationOnly.Size = new System.Drawing.Size(112, 17);
            this.chkNeedsModerationOnly.TabIndex = 10;
            this.chkNeedsModerationOnly.Text = "Needs moderation";
            this.chkNeedsModerationOnly.UseVisualStyleBackColor = true;
            // 
            // txtSubject
            // 
            this.txtSubject.Location = new System.Drawing.Point(344, 50);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(128, 20);
            this.txtSubject.TabIndex = 7;
            // 
            // txtDomain
            // 
            this.txtDomain.Location = new System.Drawing.Point(100, 50);
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.Size = new System.Drawing.Size(128, 20);
            this.txtDomain.TabIndex = 5;
            // 
            // txtClientID
            // 
            this.txtClientID.Location = new System.Drawing.Point(344, 24);
            this.txtClientID.Name = "txtClientID";
            this.txtClientID.Size = new System.Drawing.Size(128, 20);
            this.txtClientID.TabIndex = 3;
            // 
            // txtProjectID
            // 
            this.txtProjectID.Location = new System.Drawing.Point(100, 24);
            this.txtProjectID.Name = "txtProjectID";
            this.txtProjectID.Size = new System.Drawing.Size(128, 20);
            this.txtProjectID.TabIndex = 1;
            // 
            // lblSubject
            // 
            this.lblSubject.Location = new System.Drawing.Point(252, 48);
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
            this.lblClientID.Location = new System.Drawing.Point(252, 22);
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
            this.txtAuthor.Location = new System.Drawing.Point(100, 76);
            this.txtAuthor.Name = "txtAuthor";
            this.txtAuthor.Size = new System.Drawing.Size(128, 20);
            this.txtAuthor.TabIndex = 9;
            // 
            // lblAuthor
            // 
            this.lblAuthor.Location = new System.Drawing.Point(8, 74);
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.Size = new System.Drawing.Size(92, 23);
            this.lblAuthor.TabIndex = 8;
            this.lblAuthor.Text = "A&uthor";
            this.lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radDESC
            // 
            this.radDESC.Location = new System.Drawing.Point(12, 40);
            this.radDESC.Name = "radDESC";
            this.radDESC.Size = new System.Drawing.Size(128, 24);
            this.radDESC.TabIndex = 1;
            this.radDESC.Text = "Desce&nding";
            // 
            // radModifier
            // 
            this.radModifier.Location = new System.Drawing.Point(12, 64);
            this.radModifier.Name = "radModifier";
            this.radModifier.Size = new System.Drawing.Size(128, 24);
            this.radModifier.TabIndex = 2;
            this.radModifier.Text = "M&odifier";
            // 
            // grpOrder
            // 
            this.grpOrder.Controls.Add(this.radDESC);
            this.grpOrder.Controls.Add(this.radASC);
            this.grpOrder.Location = new System.Drawing.Point(491, 225);
            this.grpOrder.Name = "grpOrder";
            this.grpOrder.Size = new System.Drawing.Size(144, 68);
            this.grpOrder.TabIndex = 10;
            this.grpOrder.TabStop = false;
            this.grpOrder.Text = "Sort order";
            // 
            // radASC
            // 
            this.radASC.Checked = true;
            this.radASC.Location = new System.Drawing.Point(12, 16);
            this.radASC.Name = "radASC";
            this.radASC.Size = new System.Drawing.Size(128, 24);
            this.radASC.TabIndex = 0;
            this.radASC.TabStop = true;
            this.radASC.Text = "Asc&ending";
            // 
            // radNone
            // 
            this.radNone.Checked = true;
            this.radNone.Location = new System.Drawing.Point(12, 184);
            this.radNone.Name = "radNone";
            this.radNone.Size = new System.Drawing.Size(128, 24);
            this.radNone.TabIndex = 3;
            this.radNone.TabStop = true;
            this.radNone.Text = "&Internal";
            // 
            // grpDimension
            // 
            this.grpDimension.Controls.Add(this.radModificationDate);
            this.grpDimension.Controls.Add(this.radNeedsModeration);
            this.grpDimension.Controls.Add(this.radSubject);
            this.grpDimension.Controls.Add(this.radDomain);
            this.grpDimension.Controls.Add(this.radNone);
            this.grpDimension.Controls.Add(this.radModifier);
            this.grpDimension.Controls.Add(this.radTargetText);
            this.grpDimension.Controls.Add(this.radSourceText);
            this.grpDimension.Location = new System.Drawing.Point(491, 3);
            this.grpDimension.Name = "grpDimension";
            this.grpDimension.Size = new System.Drawing.Size(144, 216);
            this.grpDimension.TabIndex = 9;
            this.grpDimension.TabStop = false;
            this.grpDimension.Text = "Sort by";
            // 
            // radModificationDate
            // 
            this.radModificationDate.Location = new System.Drawing.Point(12, 88);
            this.radModificationDate.Name = "radModificationDate";
            this.radModificationDate.Size = new System.Drawing.Size(128, 24);
            this.radModificationDate.TabIndex = 7;
            this.radModificationDate.Text = "M&odification date";
            // 
            // radNeedsModeration
            // 
            this.radNeedsModeration.Location = new System.Drawing.Point(12, 160);
            this.radNeedsModeration.Name = "radNeedsModeration";
            this.radNeedsModeration.Size = new System.Drawing.Size(128, 24);
            this.radNeedsModeration.TabIndex = 6;
            this.radNeedsModeration.Text = "Needs moderation";
            // 
            // radSubject
            // 
            this.radSubject.Location = new System.Drawing.Point(12, 136);
            this.radSubject.Name = "radSubject";
            this.radSubject.Size = new System.Drawing.Size(128, 24);
            this.radSubject.TabIndex = 5;
            this.radSubject.Text = "Subject";
            // 
            // radDomain
            // 
            this.radDomain.Location = new System.Drawing.Point(12, 112);
            this.radDomain.Name = "radDomain";
            this.radDomain.Size = new System.Drawing.Size(128, 24);
            this.radDomain.TabIndex = 4;
            this.radDomain.Text = "Domain";
            // 
            // radTargetText
            // 
            this.radTargetText.Location = new System.Drawing.Point(12, 40);
            this.radTargetText.Name = "radTargetText";
            this.radTargetText.Size = new System.Drawing.Size(128, 24);
            this.radTargetText.TabIndex = 1;
            this.radTargetText.Text = "Language &2";
            // 
            // radSourceText
            // 
            this.radSourceText.Location = new System.Drawing.Point(12, 16);
            this.radSourceText.Name = "radSourceText";
            this.radSourceText.Size = new System.Drawing.Size(128, 24);
            this.radSourceText.TabIndex = 0;
            this.radSourceText.Text = "Language &1";
            // 
            // grpModification
            // 
            this.grpModification.Controls.Add(this.dateTo);
            this.grpModification.Controls.Add(this.dateFrom);
            this.grpModification.Controls.Add(this.chkTo);
            this.grpModification.Controls.Add(this.chkFrom);
            this.grpModification.Location = new System.Drawing.Point(3, 215);
            this.grpModification.Name = "grpModification";
            this.grpModification.Size = new System.Drawing.Size(480, 80);
            this.grpModification.TabIndex = 7;
            this.grpModification.TabStop = false;
            this.grpModification.Text = "Filter - Modification date";
            // 
            // dateTo
            // 
            this.dateTo.Checked = false;
            this.dateTo.Enabled = false;
            this.dateTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTo.Location = new System.Drawing.Point(152, 52);
            this.dateTo.Name = "dateTo";
            this.dateTo.Size = new System.Drawing.Size(200, 20);
            this.dateTo.TabIndex = 3;
            // 
            // dateFrom
            // 
            this.dateFrom.Checked = false;
            this.dateFrom.Enabled = false;
            this.dateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateFrom.Location = new System.Drawing.Point(152, 24);
            this.dateFrom.Name = "dateFrom";
            this.dateFrom.Size = new System.Drawing.Size(200, 20);
            this.dateFrom.TabIndex = 1;
            // 
            // chkTo
            // 
            this.chkTo.Location = new System.Drawing.Point(8, 48);
            this.chkTo.Name = "chkTo";
            this.chkTo.Size = new System.Drawing.Size(112, 24);
            this.chkTo.TabIndex = 2;
            this.chkTo.Text = "&Before";
            this.chkTo.CheckedChanged += new System.EventHandler(this.chkTo_CheckedChanged);
            // 
            // chkFrom
            // 
            this.chkFrom.Location = new System.Drawing.Point(8, 24);
            this.chkFrom.Name = "chkFrom";
            this.chkFrom.Size = new System.Drawing.Size(112, 24);
            this.chkFrom.TabIndex = 0;
            this.chkFrom.Text = "&After";
            this.chkFrom.CheckedChanged += new System.EventHandler(this.chkFrom_CheckedChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // grpTextCriteria
            // 
            this.grpTextCriteria.Controls.Add(this.cbExactMatch);
            this.grpTextCriteria.Controls.Add(this.tbText);
            this.grpTextCriteria.Controls.Add(this.lblText);
            this.grpTextCriteria.Controls.Add(this.ddlLanguage);
            this.grpTextCriteria.Controls.Add(this.lblLanguage);
            this.grpTextCriteria.Controls.Add(this.lbRemove);
            this.grpTextCriteria.Controls.Add(this.lbNew);
            this.grpTextCriteria.Controls.Add(this.gvCriterias);
            this.grpTextCriteria.Location = new System.Drawing.Point(3, 3);
            this.grpTextCriteria.Name = "grpTextCriteria";
            this.grpTextCriteria.Size = new System.Drawing.Size(480, 206);
            this.grpTextCriteria.TabIndex = 11;
            this.grpTextCriteria.TabStop = false;
            this.grpTextCriteria.Text = "Filter - Text criteria";
            // 
            // cbExactMatch
            // 
            this.cbExactMatch.AutoSize = true;
            this.cbExactMatch.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbExactMatch.Location = new System.Drawing.Point(6, 74);
            this.cbExactMatch.Name = "cbExactMatch";
            this.cbExactMatch.Size = new System.Drawing.Size(85, 17);
            this.cbExactMatch.TabIndex = 21;
            this.cbExactMatch.Text = "Exact match";
            this.cbExactMatch.UseVisualStyleBackColor = true;
            // 
            // tbText
            // 
            this.tbText.Location = new System.Drawing.Point(77, 48);
            this.tbText.Name = "tbText";
            this.tbText.Size = new System.Drawing.Size(259, 20);
            this.tbText.TabIndex = 19;
            // 
            // lblText
            // 
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(4, 51);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(28, 13);
            this.lblText.TabIndex = 18;
            this.lblText.Text = "Text";
            // 
            // ddlLanguage
            // 
            this.ddlLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlLanguage.FormattingEnabled = true;
            this.ddlLanguage.Location = new System.Drawing.Point(77, 21);
            this.ddlLanguage.Name = "ddlLanguage";
            this.ddlLanguage.Size = new System.Drawing.Size(259, 21);
            this.ddlLanguage.TabIndex = 17;
            // 
            // lblLanguage
            // 
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new System.Drawing.Point(5, 22);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new System.Drawing.Size(55, 13);
            this.lblLanguage.TabIndex = 16;
            this.lblLanguage.Text = "Language";
            // 
            // lbRemove
            // 
            this.lbRemove.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lbRemove.AutoSize = true;
            this.lbRemove.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lbRemove.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lbRemove.LinkArea = new System.Windows.Forms.LinkArea(0, 7);
            this.lbRemove.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lbRemove.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lbRemove.Location = new System.Drawing.Point(422, 123);
            this.lbRemove.Name = "lbRemove";
            this.lbRemove.Size = new System.Drawing.Size(50, 18);
            this.lbRemove.TabIndex = 15;
            this.lbRemove.TabStop = true;
            this.lbRemove.Text = "Remove";
            this.lbRemove.UseCompatibleTextRendering = true;
            this.lbRemove.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lbRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbRemove_LinkClicked);
            // 
            // lbNew
            // 
            this.lbNew.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lbNew.AutoSize = true;
            this.lbNew.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lbNew.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lbNew.LinkArea = new System.Windows.Forms.LinkArea(0, 4);
            this.lbNew.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lbNew.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lbNew.Location = new System.Drawing.Point(422, 99);
            this.lbNew.Name = "lbNew";
            this.lbNew.Size = new System.Drawing.Size(26, 18);
            this.lbNew.TabIndex = 13;
            this.lbNew.TabStop = true;
            this.lbNew.Text = "Add";
            this.lbNew.UseCompatibleTextRendering = true;
            this.lbNew.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lbNew.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbNew_LinkClicked);
            // 
            // gvCriterias
            // 
            this.gvCriterias.AllowHomeEndInFullRowSelect = false;
            this.gvCriterias.AllowUserToAddRows = false;
            this.gvCriterias.AllowUserToDeleteRows = false;
            this.gvCriterias.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvCriterias.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.gvCriterias.Location = new System.Drawing.Point(11, 97);
            this.gvCriterias.MultiSelect = false;
            this.gvCriterias.Name = "gvCriterias";
            this.gvCriterias.ReadOnly = true;
            this.gvCriterias.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gvCriterias.Size = new System.Drawing.Size(389, 103);
            this.gvCriterias.TabIndex = 12;
            // 
            // TBQuerySettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpTextCriteria);
            this.Controls.Add(this.grpOther);
            this.Controls.Add(this.grpOrder);
            this.Controls.Add(this.grpDimension);
            this.Controls.Add(this.grpModification);
            this.Name = "TBQuerySettingsControl";
            this.Size = new System.Drawing.Size(639, 465);
            this.grpOther.ResumeLayout(false);
            this.grpOther.PerformLayout();
            this.grpOrder.ResumeLayout(false);
            this.grpDimension.ResumeLayout(false);
            this.grpModification.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.grpTextCriteria.ResumeLayout(false);
            this.grpTextCriteria.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvCriterias)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
