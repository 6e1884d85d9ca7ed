/*
 * Implements a Windows Forms panel where the user builds a termbase query: a grid of per-language
 * text criteria, an optional modification-date range, comma- or semicolon-separated meta-info
 * lists, a sort dimension and a sort order. The control state and a TBFilter plus two sort fields
 * are kept in step by two methods: SetValuesFromText copies control state into them, and
 * SetTextFromValues copies them back into the controls. Callers set Languages first, then call
 * SetValuesFromText and read QueryFilter, SortDimension and SortOrder. Text criteria go through a
 * BindingSource over a private list, so the Add and Remove links and the grid all see the same
 * items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.Data;
using RentaZo.Controls;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using ControlLocalizer = RentaZo.Controls.ControlLocalizer;

namespace RentaZo.TBDirectEdit
{
    [RentaZoLocalizedAttribute]
    public class TBQuerySettingsControl : UserControl
    {
        #region Members
        /// <summary>
        /// Criteria shown in the grid; the constructor binds it through bs, and SetValuesFromText
        /// reads it directly to build the filter.
        /// </summary>
        List<TBTextCriterion> criteriaList;
        /// <summary>
        /// Every add, remove and clear of criteria goes through this source, so the grid is
        /// notified and criteriaList changes with it.
        /// </summary>
        BindingSource bs;
        /// <summary>
        /// Characters that split treats as separators alongside whitespace.
        /// </summary>
        static private char[] splitSeparator = new char[] { ',', ';' };
        static private string joinSeparator = ", ";

        /// <summary>
        /// Holds the last value given to Languages; SetValuesFromText walks it to group criteria,
        /// so it must be set before that call.
        /// </summary>
        private System.Collections.Specialized.StringCollection languages;

        private TBSortDimension sortDimension;
        private TBSortOrder sortOrder;
        /// <summary>
        /// The filter built by SetValuesFromText; it keeps its values until the next successful or
        /// partial run of that method.
        /// </summary>
        private TBFilter queryFilter;
        #endregion

        #region Designer members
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
        private System.Windows.Forms.LinkLabel lbRemove;
        private System.Windows.Forms.LinkLabel lbNew;
        private DataGridViewEx gvCriterias;
        private System.Windows.Forms.CheckBox cbExactMatch;
        private System.Windows.Forms.TextBox tbText;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.ComboBox ddlLanguage;
        private System.Windows.Forms.Label lblLanguage;
        private System.Windows.Forms.CheckBox chkNeedsModerationOnly;
        #endregion

        #region Constructors
        /// <summary>
        /// Localizes the texts before the control is bound to data. It then sets the defaults (no
        /// text criteria, sort None, Ascending) and pushes them into the controls.
        /// SetTextFromValues appends to the binding source, and criteriaList is still empty at that
        /// point.
        /// </summary>
        public TBQuerySettingsControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            queryFilter = new TBFilter();
            sortDimension = TBSortDimension.None;
            sortOrder = TBSortOrder.Ascending;

            criteriaList = new List<TBTextCriterion>();
            bs = new BindingSource();
            bs.DataSource = this.criteriaList;
            this.gvCriterias.DataSource = bs;
            SetTextFromValues();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set the list of the available languages in combobox
        /// </summary>
        public System.Collections.Specialized.StringCollection Languages
        {
            // Replaces the combo box items with the given languages. A null value throws in the
            // foreach.
            set
            {
                this.languages = value;
                this.ddlLanguage.Items.Clear();
                foreach (string language in this.languages)
                {
                    this.ddlLanguage.Items.Add(language);
                }
            }
        }

        /// <summary>
        /// Returns constructed query filter
        /// </summary>
        public TBFilter QueryFilter
        {
            get
            {
                return queryFilter;
            }
        }

        /// <summary>
        /// Returns choosed query sort dimension
        /// </summary>
        public TBSortDimension SortDimension
        {
            get
            {
                return sortDimension;
            }
        }

        /// <summary>
        /// Returns constructed query sort order
        /// </summary>
        public TBSortOrder SortOrder
        {
            get
            {
                return sortOrder;
            }
        }

        /// <summary>
        /// Reports whether any filter part is set. Text criteria and the meta-info lists are read
        /// from queryFilter, so they reflect the last SetValuesFromText. The date range is read
        /// from the live check boxes. The meta-info lists count as set only when split returned a
        /// non-null array.
        /// </summary>
        public bool IsFiltered
        {
            get
            {
                if (queryFilter.TextCriteria != null && queryFilter.TextCriteria.Length > 0)
                {
                    return true;
                }
                else if (isNotEmpty(queryFilter.Authors))
                {
                    return true;
                }
                else if (isNotEmpty(queryFilter.ClientID))
                {
                    return true;
                }
                else if (isNotEmpty(queryFilter.Domain))
                {
                    return true;
                }
                else if (isNotEmpty(queryFilter.ProjectID))
                {
                    return true;
                }
                else if (isNotEmpty(queryFilter.Subject))
                {
                    return true;
                }
                else if (queryFilter.NeedsModeration)
                {
                    return true;
                }
                else if (this.chkFrom.Checked)
                {
                    return true;
                }
                else if (this.chkTo.Checked)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region Helper functions
        /// <summary>
        /// Splits a sting by "," and ";"
        /// </summary>
        private string[] split(string text)
        {
            // Turns each separator into a space so the whitespace split below handles both. For
            // example, "a, b;c" becomes "a  b c".
            foreach (char ch in splitSeparator)
            {
                text = text.Replace(ch, ' ');
            }
            // A null separator array splits on whitespace characters, so a value that contains a
            // space also becomes several entries.
            string[] result = text.Split((char[])null); // Split with no arg. nymore
            // Adjacent separators leave empty entries. Continuing the example, "a  b c" yields
            // ["a","","b","c"] with one blank.
            int blanks = 0;
            for (int i = 0; i < result.Length; ++i)
            {
                if (result[i].Length == 0)
                {
                    blanks++;
                }
            }

            // Copies only the non-empty entries, keeping their order: ["a","b","c"].
            if (blanks > 0)
            {
                string[] original = result;
                result = new string[original.Length - blanks];
                for (int i = 0, j = 0; i < original.Length; ++i)
                {
                    if (original[i].Length > 0)
                    {
                        result[j++] = original[i];
                    }
                }
            }

            // An empty or all-separator input such as "" gives [""], then zero entries, then null.
            // The filter and isNotEmpty rely on null meaning "not set".
            return result.Length > 0 ? result : null;
        }

        /// <summary>
        /// Joins the elements of a string array together by "," and space.
        /// </summary>
        private string join(string[] elements)
        {
            // A null array becomes "", so an unset filter list shows an empty text box. Text
            // joined with ", " splits back into the same entries.
            if (elements != null)
            {
                return String.Join(joinSeparator, elements);
            }
            return "";
        }

        /// <summary>
        /// Clear all filter and sort dimesion &amp; order parameters.
        /// </summary>
        public void Clear()
        {
            // Clearing the binding source also empties criteriaList. queryFilter and the sort
            // fields are not touched here; they change only on the next SetValuesFromText.
            bs.Clear();

            this.chkFrom.Checked = false;
            // Each picker goes to the bound that SetValuesFromText and SetTextFromValues treat as
            // "no limit".
            this.dateFrom.Value = this.dateFrom.MinDate;

            this.chkTo.Checked = false;
            this.dateTo.Value = this.dateTo.MaxDate;

            this.txtAuthor.Text = "";
            this.txtDomain.Text = "";
            this.txtSubject.Text = "";
            this.txtClientID.Text = "";
            this.txtProjectID.Text = "";

            // Radio buttons in the same group uncheck each other, so this restores the Internal
            // dimension and Ascending order.
            this.radNone.Checked = true;
            this.radASC.Checked = true;
        }

        private bool isNotEmpty(string[] s)
        {
            return s != null && s.Length > 0;
        }
        #endregion

        #region Set text from/to values
        /// <summary>
        /// Set internal filter values from visual components text.
        /// Also checks the input values consistancy.
        /// </summary>
        public bool SetValuesFromText()
        {
            // Text criteria
            List<Termbase.Common.TBTextCriterion[]> lst = new List<TBTextCriterion[]>();
            List<TBTextCriterion> sameLangPairlist;

            // Groups the criteria by language, following the order of the languages collection.
            // For example, with languages [en, de] and criteria en:a, de:b, en:c, the result is
            // [[a, c], [b]]. A criterion whose language is not in the collection is left out. A
            // language with no criteria adds no group.
            foreach (string lang1 in this.languages)
            {
                sameLangPairlist = new List<TBTextCriterion>();
                foreach (TBTextCriterion criteria in criteriaList)
                {
                    if (criteria.Language == lang1)
                        sameLangPairlist.Add(criteria);
                }

                if (sameLangPairlist.Count != 0)
                    lst.Add(sameLangPairlist.ToArray());
            }

            // This assignment happens before the date check below. If that check fails, the filter
            // holds the new text criteria but the previous dates and meta-info.
            queryFilter.TextCriteria = lst.Count > 0 ? lst.ToArray() : null;

            // Time of modification
            if (this.chkFrom.Checked && this.chkTo.Checked && this.dateFrom.Value > this.dateTo.Value)
            {
                string msg = RentaZoResourceManager.Instance.GetString("TMDirectEdit.InconsistantDates");
                string caption = AppDefines.AppName;
                MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            // A disabled end is stored as the picker's MinDate or MaxDate. SetTextFromValues reads
            // those values as "unchecked".
            queryFilter.ModifiedAfter = this.chkFrom.Checked ? this.dateFrom.Value : this.dateFrom.MinDate;
            queryFilter.ModifiedBefore = this.chkTo.Checked ? this.dateTo.Value : this.dateTo.MaxDate;

            // Other components
            queryFilter.Authors = split(this.txtAuthor.Text);
            queryFilter.Domain = split(this.txtDomain.Text);
            queryFilter.Subject = split(this.txtSubject.Text);
            queryFilter.ClientID = split(this.txtClientID.Text);
            queryFilter.ProjectID = split(this.txtProjectID.Text);
            queryFilter.NeedsModeration = chkNeedsModerationOnly.Checked;

            // The radio buttons share one group, so at most one branch matches. radNone is the
            // only one that falls to the else branch.
            if (this.radSourceText.Checked)
            {
                sortDimension = TBSortDimension.SourceText;
            }
            else if (this.radTargetText.Checked)
            {
                sortDimension = TBSortDimension.TargetText;
            }
            else if (this.radModifier.Checked)
            {
                sortDimension = TBSortDimension.Modifier;
            }
            else if (this.radModificationDate.Checked)
            {
                sortDimension = TBSortDimension.ModificationDate;
            }
            else if (this.radDomain.Checked)
            {
                sortDimension = TBSortDimension.Domain;
            }
            else if (this.radSubject.Checked)
            {
                sortDimension = TBSortDimension.Subject;
            }
            else if (this.radNeedsModeration.Checked)
            {
                sortDimension = TBSortDimension.NeedsModeration;
            }
            else
            {
                sortDimension = TBSortDimension.None;
            }

            
            // Sort order
            if (this.radDESC.Checked)
            {
                sortOrder = TBSortOrder.Descending;
            }
            else
            {
                sortOrder = TBSortOrder.Ascending;
            }

            return true;
        }

        /// <summary>
        /// Set visual texts based on values.
        /// </summary>
        public void SetTextFromValues()
        {
            // Each inner array holds one language's group, and the groups are flattened back into
            // single grid rows. Rows are appended, not replacing existing ones.
            if (queryFilter.TextCriteria != null)
            {
                foreach (TBTextCriterion[] cs in queryFilter.TextCriteria)
                {
                    foreach (TBTextCriterion c in cs)
                    {
                        bs.Add(c);
                    }
                }

            }

            // A date strictly after the picker's MinDate enables the "After" box. The value is
            // clamped to the picker's MaxDate so the assignment stays in range. Setting Checked
            // raises chkFrom_CheckedChanged, which enables or disables the picker.
            this.chkFrom.Checked = this.queryFilter.ModifiedAfter > this.dateFrom.MinDate;
            this.dateFrom.Value = this.chkFrom.Checked
                 ? (this.queryFilter.ModifiedAfter < this.dateFrom.MaxDate
                        ? this.queryFilter.ModifiedAfter : this.dateFrom.MaxDate)
                 : this.dateFrom.MinDate;

            // Mirrors the "After" logic: a date strictly before MaxDate enables "Before", and the
            // value is clamped up to MinDate.
            this.chkTo.Checked = this.queryFilter.ModifiedBefore < this.dateTo.MaxDate;
            this.dateTo.Value = this.chkTo.Checked
                 ? (this.queryFilter.ModifiedBefore > this.dateTo.MinDate
                        ? this.queryFilter.ModifiedBefore : this.dateTo.MinDate)
                 : this.dateTo.MaxDate;

            this.txtAuthor.Text = join(this.queryFilter.Authors);
            this.txtDomain.Text = join(this.queryFilter.Domain);
            this.txtSubject.Text = join(this.queryFilter.Subject);
            this.txtClientID.Text = join(this.queryFilter.ClientID);
            this.txtProjectID.Text = join(this.queryFilter.ProjectID);
            this.chkNeedsModerationOnly.Checked = this.queryFilter.NeedsModeration;

            // Unknown or None dimensions fall to the default and select radNone.
            switch (sortDimension)
            {
                case TBSortDimension.SourceText:
                    {
                        this.radSourceText.Checked = true;
                        break;
                    }

                case TBSortDimension.TargetText:
                    {
                        this.radTargetText.Checked = true;
                        break;
                    }

                case TBSortDimension.Modifier:
                    {
                        this.radModifier.Checked = true;
                        break;
                    }

                case TBSortDimension.ModificationDate:
                    {
                        this.radModificationDate.Checked = true;
                        break;
                    }

                case TBSortDimension.Domain:
                    {
                        this.radDomain.Checked = true;
                        break;
                    }

                case TBSortDimension.Subject:
                    {
                        this.radSubject.Checked = true;
                        break;
                    }

                case TBSortDimension.NeedsModeration:
                    {
                        this.radNeedsModeration.Checked = true;
                        break;
                    }

                default:
                    {
                        this.radNone.Checked = true;
                        break;
                    }
            }

            switch (sortOrder)
            {
                case TBSortOrder.Descending:
                    {
                        this.radDESC.Checked = true;
                        break;
                    }

                default:
                    {
                        this.radASC.Checked = true;
                        break;
                    }
            }
        }
        #endregion
        /// <summary>
        /// Keeps the picker usable only while its check box is on, so a disabled picker always
        /// stands for an open end.
        /// </summary>
        void chkFrom_CheckedChanged(object sender, EventArgs e)
        {
            this.dateFrom.Enabled = this.chkFrom.Checked;
        }

        void chkTo_CheckedChanged(object sender, EventArgs e)
        {
            this.dateTo.Enabled = this.chkTo.Checked;
        }

        /// <summary>
        /// Builds the criterion from the combo box text, the search text and the exact-match flag.
        /// Adding it through bs also appends it to criteriaList. The inputs are reset only after a
        /// successful add, so a rejected entry keeps what the user typed.
        /// </summary>
        void lbNew_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (TextCriteriaIsValid())
            {
                TBTextCriterion criteria = new TBTextCriterion(this.ddlLanguage.Text, this.tbText.Text, this.cbExactMatch.Checked);
                this.bs.Add(criteria);

                this.ddlLanguage.SelectedItem = null;
                this.tbText.Text = "";
                this.cbExactMatch.Checked = false;
            }
        }

        /// <summary>
        /// Both checks always run, so the language and the text can each show an error icon at the
        /// same time. Clearing first removes icons left from an earlier attempt.
        /// </summary>
        private bool TextCriteriaIsValid()
        {
            bool result = true;
            this.errorProvider.Clear();

            // Check language
            if (this.ddlLanguage.SelectedItem == null)
            {
                this.errorProvider.SetError(this.ddlLanguage, "Language is empty");
                result = false;
            }

            // Check text
            if (this.tbText.Text == "")
            {
                this.errorProvider.SetError(this.tbText, "Text is empty");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Removes the bound TBTextCriterion of each selected row through bs, so criteriaList
        /// shrinks with the grid. Selection is single-row, so at most one item goes per click.
        /// </summary>
        void lbRemove_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            foreach (DataGridViewRow row in gvCriterias.SelectedRows)
            {
                this.bs.Remove(row.DataBoundItem);
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Disposes the designer container, which owns the ErrorProvider, before the base control
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the five group boxes and wires the check-box and link handlers. Both pickers
        /// start disabled and unchecked, and both Ascending and Internal start checked, matching
        /// the constructor defaults. The grid is read-only and blocks user add and delete, so
        /// criteria change only through the Add and Remove links.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grpOther = new System.Windows.Forms.GroupBox();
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
            this.lbRemove = new System.Windows.Forms.LinkLabel();
            this.lbNew = new System.Windows.Forms.LinkLabel();
            this.gvCriterias = new DataGridViewEx();
            this.chkNeedsModerationOnly = new System.Windows.Forms.CheckBox();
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
            this.grpOther.Size = new System.Drawing.Size(480, 104);
            this.grpOther.TabIndex = 8;
            this.grpOther.TabStop = false;
            this.grpOther.Text = "Filter - Meta-info";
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
            this.lblSubject.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblSubject.Location = new System.Drawing.Point(252, 48);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new System.Drawing.Size(92, 23);
            this.lblSubject.TabIndex = 6;
            this.lblSubject.Text = "Sub&ject";
            this.lblSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDomain
            // 
            this.lblDomain.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblDomain.Location = new System.Drawing.Point(8, 48);
            this.lblDomain.Name = "lblDomain";
            this.lblDomain.Size = new System.Drawing.Size(92, 23);
            this.lblDomain.TabIndex = 4;
            this.lblDomain.Text = "&Domain";
            this.lblDomain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblClientID
            // 
            this.lblClientID.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblClientID.Location = new System.Drawing.Point(252, 22);
            this.lblClientID.Name = "lblClientID";
            this.lblClientID.Size = new System.Drawing.Size(92, 23);
            this.lblClientID.TabIndex = 2;
            this.lblClientID.Text = "C&lient";
            this.lblClientID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblProjectID
            // 
            this.lblProjectID.ImeMode = System.Windows.Forms.ImeMode.On;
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
            this.lblAuthor.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblAuthor.Location = new System.Drawing.Point(8, 74);
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.Size = new System.Drawing.Size(92, 23);
            this.lblAuthor.TabIndex = 8;
            this.lblAuthor.Text = "A&uthor";
            this.lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radDESC
            // 
            this.radDESC.ImeMode = System.Windows.Forms.ImeMode.On;
            this.radDESC.Location = new System.Drawing.Point(12, 40);
            this.radDESC.Name = "radDESC";
            this.radDESC.Size = new System.Drawing.Size(128, 24);
            this.radDESC.TabIndex = 1;
            this.radDESC.Text = "Desce&nding";
            // 
            // radModifier
            // 
            this.radModifier.ImeMode = System.Windows.Forms.ImeMode.On;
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
            this.radASC.ImeMode = System.Windows.Forms.ImeMode.On;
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
            this.radNone.ImeMode = System.Windows.Forms.ImeMode.On;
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
            this.radModificationDate.ImeMode = System.Windows.Forms.ImeMode.On;
            this.radModificationDate.Location = new System.Drawing.Point(12, 88);
            this.radModificationDate.Name = "radModificationDate";
            this.radModificationDate.Size = new System.Drawing.Size(128, 24);
            this.radModificationDate.TabIndex = 7;
            this.radModificationDate.Text = "M&odification date";
            // 
            // radNeedsModeration
            // 
            this.radNeedsModeration.ImeMode = System.Windows.Forms.ImeMode.On;
            this.radNeedsModeration.Location = new System.Drawing.Point(12, 160);
            this.radNeedsModeration.Name = "radNeedsModeration";
            this.radNeedsModeration.Size = new System.Drawing.Size(128, 24);
            this.radNeedsModeration.TabIndex = 6;
            this.radNeedsModeration.Text = "Needs moderation";
            // 
            // radSubject
            // 
            this.radSubject.ImeMode = System.Windows.Forms.ImeMode.On;
            this.radSubject.Location = new System.Drawing.Point(12, 136);
            this.radSubject.Name = "radSubject";
            this.radSubject.Size = new System.Drawing.Size(128, 24);
            this.radSubject.TabIndex = 5;
            this.radSubject.Text = "Subject";
            // 
            // radDomain
            // 
            this.radDomain.ImeMode = System.Windows.Forms.ImeMode.On;
            this.radDomain.Location = new System.Drawing.Point(12, 112);
            this.radDomain.Name = "radDomain";
            this.radDomain.Size = new System.Drawing.Size(128, 24);
            this.radDomain.TabIndex = 4;
            this.radDomain.Text = "Domain";
            // 
            // radTargetText
            // 
            this.radTargetText.ImeMode = System.Windows.Forms.ImeMode.On;
            this.radTargetText.Location = new System.Drawing.Point(12, 40);
            this.radTargetText.Name = "radTargetText";
            this.radTargetText.Size = new System.Drawing.Size(128, 24);
            this.radTargetText.TabIndex = 1;
            this.radTargetText.Text = "Ta&rget text";
            // 
            // radSourceText
            // 
            this.radSourceText.ImeMode = System.Windows.Forms.ImeMode.On;
            this.radSourceText.Location = new System.Drawing.Point(12, 16);
            this.radSourceText.Name = "radSourceText";
            this.radSourceText.Size = new System.Drawing.Size(128, 24);
            this.radSourceText.TabIndex = 0;
            this.radSourceText.Text = "S&ource text";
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
            this.dateTo.Location = new System.Drawing.Point(152, 52);
            this.dateTo.Name = "dateTo";
            this.dateTo.Size = new System.Drawing.Size(200, 20);
            this.dateTo.TabIndex = 3;
            // 
            // dateFrom
            // 
            this.dateFrom.Checked = false;
            this.dateFrom.Enabled = false;
            this.dateFrom.Location = new System.Drawing.Point(152, 24);
            this.dateFrom.Name = "dateFrom";
            this.dateFrom.Size = new System.Drawing.Size(200, 20);
            this.dateFrom.TabIndex = 1;
            // 
            // chkTo
            // 
            this.chkTo.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkTo.Location = new System.Drawing.Point(8, 48);
            this.chkTo.Name = "chkTo";
            this.chkTo.Size = new System.Drawing.Size(112, 24);
            this.chkTo.TabIndex = 2;
            this.chkTo.Text = "&Before";
            this.chkTo.CheckedChanged += new System.EventHandler(this.chkTo_CheckedChanged);
            // 
            // chkFrom
            // 
            this.chkFrom.ImeMode = System.Windows.Forms.ImeMode.On;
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
            this.lbRemove.AutoSize = true;
            this.lbRemove.Location = new System.Drawing.Point(422, 123);
            this.lbRemove.Name = "lbRemove";
            this.lbRemove.Size = new System.Drawing.Size(47, 13);
            this.lbRemove.TabIndex = 15;
            this.lbRemove.TabStop = true;
            this.lbRemove.Text = "Remove";
            this.lbRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbRemove_LinkClicked);
            // 
            // lbNew
            // 
            this.lbNew.AutoSize = true;
            this.lbNew.Location = new System.Drawing.Point(422, 99);
            this.lbNew.Name = "lbNew";
            this.lbNew.Size = new System.Drawing.Size(26, 13);
            this.lbNew.TabIndex = 13;
            this.lbNew.TabStop = true;
            this.lbNew.Text = "Add";
            this.lbNew.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbNew_LinkClicked);
            // 
            // gvCriterias
            // 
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
            this.Size = new System.Drawing.Size(639, 408);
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
        #endregion
    }
}
