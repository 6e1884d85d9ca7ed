/*
 * Collects the filter and sort settings for a new named view in a modal dialog and hands them back
 * to the caller as a ViewCreateFilterOptions and a DocumentSortingOptions value. The constructor
 * loads an existing options object into the controls, and the event handlers keep the controls
 * consistent while the user edits. After the dialog closes, the caller reads FilteringSettings,
 * SortingSettings and ViewName, which rebuild their results from the current control state. OK
 * stays disabled until the view name is non-empty and not already used in the project's current
 * target language.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Translation;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    public class FilterViewForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Used only by the view-name check in tbViewName_TextChanged, so it must be assigned
        /// before the name text can change.
        /// </summary>
        private ProjectDocument projectDoc;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBoxOther;
        private System.Windows.Forms.GroupBox groupBoxStatusSettings;
        private System.Windows.Forms.NumericUpDown numFrequency;
        private System.Windows.Forms.CheckBox cbFrequencyThreshold;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbSourceContent;
        private System.Windows.Forms.Button btnSourceContentAdd;
        private System.Windows.Forms.Button btnSourceContentRemove;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbTargetContent;
        private System.Windows.Forms.Button btnTargetContentAdd;
        private System.Windows.Forms.Button btnTargetContentRemove;
        private System.Windows.Forms.CheckBox cbKeepDuplicates;
        private System.Windows.Forms.CheckBox cbSourceContentCaseSensitive;
        private System.Windows.Forms.CheckBox cbTargetCaseSensitive;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown numSegmentRangeEnd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numSegmentRangeStart;
        private System.Windows.Forms.CheckBox cbIncludeRange;
        /// <summary>
        /// Each item's Tag holds a bool case-sensitivity flag; FilteringSettings casts every Tag
        /// back to bool, so every added item needs one.
        /// </summary>
        private System.Windows.Forms.ListView listSourceContent;
        private System.Windows.Forms.ListView listTargetContent;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton rbSortingAlphabeticByTarget;
        private System.Windows.Forms.RadioButton rbSortingAlphabeticBySource;
        private System.Windows.Forms.RadioButton rbSortingNosorting;
        private System.Windows.Forms.RadioButton rbSortingFrequency;
        private System.Windows.Forms.RadioButton rbSortingTargetTextLength;
        private System.Windows.Forms.RadioButton rbSortingMatchRate;
        private System.Windows.Forms.RadioButton rbSortingSourceTextLenth;
        private System.Windows.Forms.TextBox tbViewName;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Filled in the constructor so that index 0 means ascending and index 1 means descending,
        /// which SortingSettings relies on.
        /// </summary>
        private System.Windows.Forms.ComboBox listSortingDirection;
        private System.Windows.Forms.Label lblTextFilterExplain2;
		private System.Windows.Forms.Label lblTextFilterExplain1;
        private System.Windows.Forms.Label lblSegmentRangeExplain;
        private System.Windows.Forms.Label lblSortOrder;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
		private RentaZo.Translation.RowFilterControl rowFilterControl;
        private Button btnHelp;
        private RadioButton rbSortingSegStatus;
        private RadioButton rbSortingLastChanged;

        /// <summary>
        /// The controls are created and localized before any value is copied in, because the range,
        /// frequency and keyword steps below write straight into those controls.
        /// </summary>
        public FilterViewForm(ViewCreateFilterOptions filterOptions, bool onlyOneDoc, int documentLength, ProjectDocument projectDoc)
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // The order of these two items defines the direction indexes read by SortingSettings.
            this.listSortingDirection.Items.Add(RentaZoResourceManager.Instance.GetString("Project.CreateNamedView.Sorting.Ascending"));
            this.listSortingDirection.Items.Add(RentaZoResourceManager.Instance.GetString("Project.CreateNamedView.Sorting.Descending"));

            // A range can only be picked within one document of known length; otherwise the whole
            // range group is disabled.
            if (onlyOneDoc && documentLength > 0)
            {
                this.cbIncludeRange.Enabled = true;
                // Maximum is set before Minimum so both bounds are valid against the designer
                // value of 1.
                this.numSegmentRangeStart.Maximum = documentLength;
                this.numSegmentRangeEnd.Maximum = documentLength;
                this.numSegmentRangeStart.Minimum = 1;
                this.numSegmentRangeEnd.Minimum = 1;
                // A bound of -1 means no range was stored; both bounds must be present for the
                // range to be restored.
                if (filterOptions.segmentRangeEnd != -1 && filterOptions.segmentRangeStart != -1)
                {
                    this.cbIncludeRange.Checked = true;
                    // Stored bounds are 0-based and the spinners are 1-based, then clamped to
                    // 1..documentLength; for example, stored 0 shows as 1, and stored 150 in a
                    // 100-row document shows as 100. Setting the start first also raises the end's
                    // Minimum through numSegmentRangeStart_ValueChanged.
                    this.numSegmentRangeStart.Value = Math.Max(Math.Min(filterOptions.segmentRangeStart + 1, documentLength), 1);
                    this.numSegmentRangeEnd.Value = Math.Max(Math.Min(filterOptions.segmentRangeEnd + 1, documentLength), 1);
                }
            }
            else
            {
                // With cbIncludeRange disabled as well, the user cannot turn the range back on, so
                // FilteringSettings always reports -1 bounds here.
                this.cbIncludeRange.Checked = this.numSegmentRangeEnd.Enabled = this.label1.Enabled = this.numSegmentRangeStart.Enabled = this.cbIncludeRange.Enabled = false;
            }

            // Only thresholds above 1 count as active, so the -1 that FilteringSettings writes for
            // an unused filter leaves the box unchecked. Checking it fires
            // cbFrequencyThreshold_CheckedChanged, which enables the spinner and the duplicates
            // box.
            if (filterOptions.frequencyThreshold > 1)
            {
                this.cbFrequencyThreshold.Checked = true;
                this.numFrequency.Value = filterOptions.frequencyThreshold;
                this.cbKeepDuplicates.Checked = filterOptions.keepDuplicates;
            }

            // With no stored status filter, the control defaults to the all-workflow-segments
            // preset.
            if (filterOptions.statusSettings != null)
            {
                this.rowFilterControl.Settings = filterOptions.statusSettings;
            }
            else
            {
                this.rowFilterControl.Settings.SetCommonType(CommonRowFilters.Type_AllWorkflowSegments);
            }

            if (filterOptions.keywordsSource != null)
            {
                // The bool in each pair becomes the item's Tag and is the entry's case-sensitivity
                // flag.
                foreach (KeyValuePair<string, bool> keyword in filterOptions.keywordsSource)
                {
                    ListViewItem item = new ListViewItem(keyword.Key);
                    item.Tag = keyword.Value;
                    this.listSourceContent.Items.Add(item);
                }
            }
            if (filterOptions.keywordsTarget != null)
            {
                foreach (KeyValuePair<string, bool> keyword in filterOptions.keywordsTarget)
                {
                    ListViewItem item = new ListViewItem(keyword.Key);
                    item.Tag = keyword.Value;
                    this.listTargetContent.Items.Add(item);
                }
            }
            // This sets the default direction to ascending; it matters only once a sort other than
            // No sorting is chosen.
            this.listSortingDirection.SelectedIndex = 0;

			this.projectDoc = projectDoc;

            this.tbViewName.Focus();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Each read builds a new options object from the controls, so later edits to the controls
        /// do not change one that has already been returned.
        /// </summary>
        public ViewCreateFilterOptions FilteringSettings
        {
            get
            {
                // Disabled filters are reported as -1, and keepDuplicates is forced to true when
                // no frequency filter is used. For example, rows 5 to 10 on screen become a range
                // of 4 to 9.
                ViewCreateFilterOptions filterSettings = new ViewCreateFilterOptions(
                    this.cbFrequencyThreshold.Checked ? (int)this.numFrequency.Value : -1,
                    this.cbFrequencyThreshold.Checked ? this.cbKeepDuplicates.Checked : true,
                    this.cbIncludeRange.Checked ? (int)this.numSegmentRangeStart.Value - 1 : -1,//This "-1" is very problematic. Now the GUI number is local based (from 1 to inf), but internal number is 0-based (from 0 to inf), so adding/removing 1 must be done everywhere we refer to the numbers! (In the popup we must add, in the database we must remove...).
                    this.cbIncludeRange.Checked ? (int)this.numSegmentRangeEnd.Value - 1 : -1, //This "-1" is very problematic.
                    null,
                    null,
                    rowFilterControl.Settings);
                // An empty list is reported as null rather than as an empty list, the same form
                // the constructor accepts for no keywords.
                if (this.listSourceContent.Items.Count > 0)
                {
                    filterSettings.keywordsSource = new List<KeyValuePair<string, bool>>();
                    for (int i = 0; i < this.listSourceContent.Items.Count; i++)
                    {
                        filterSettings.keywordsSource.Add(new KeyValuePair<string, bool>(this.listSourceContent.Items[i].Text, (bool)this.listSourceContent.Items[i].Tag));
                    }
                }
                if (this.listTargetContent.Items.Count > 0)
                {
                    filterSettings.keywordsTarget = new List<KeyValuePair<string, bool>>();
                    for (int i = 0; i < this.listTargetContent.Items.Count; i++)
                    {
                        filterSettings.keywordsTarget.Add(new KeyValuePair<string, bool>(this.listTargetContent.Items[i].Text, (bool)this.listTargetContent.Items[i].Tag));
                    }
                }
                return filterSettings;
            }
        }

        /// <summary>
        /// The radio button picks the key and the combo index picks the direction; No sorting wins
        /// regardless of direction.
        /// </summary>
        public RentaZo.Translation.DocumentSortingOptions SortingSettings
        {
            get
            {
                if (this.rbSortingNosorting.Checked)
                {
                    return Translation.DocumentSortingOptions.None;
                }
                else if (this.listSortingDirection.SelectedIndex == 0)
                {
                    if (this.rbSortingAlphabeticBySource.Checked)
                    {
                        return Translation.DocumentSortingOptions.AlphabeticBySource_Ascending;
                    }
                    else if (this.rbSortingAlphabeticByTarget.Checked)
                    {
                        return Translation.DocumentSortingOptions.AlphabeticByTarget_Ascending;
                    }
                    else if (this.rbSortingFrequency.Checked)
                    {
                        return Translation.DocumentSortingOptions.Frequency_Ascending;
                    }
                    else if (this.rbSortingMatchRate.Checked)
                    {
                        return Translation.DocumentSortingOptions.MatchRate_Ascending;
                    }
                    else if (this.rbSortingSourceTextLenth.Checked)
                    {
                        return Translation.DocumentSortingOptions.SourceTextLength_Ascending;
                    }
                    else if (this.rbSortingTargetTextLength.Checked)
                    {
                        return Translation.DocumentSortingOptions.TargetTextLength_Ascending;
                    }
                    else if (rbSortingLastChanged.Checked)
                    {
                        // Last changed and segment status have no ascending suffix; their
                        // descending form is the Reverse value below.
                        return DocumentSortingOptions.LastModified;
                    }
                    else if (rbSortingSegStatus.Checked)
                    {
                        return DocumentSortingOptions.Status;
                    }
                }
                else
                {
                    if (this.rbSortingAlphabeticBySource.Checked)
                    {
                        return Translation.DocumentSortingOptions.AlphabeticBySource_Descending;
                    }
                    else if (this.rbSortingAlphabeticByTarget.Checked)
                    {
                        return Translation.DocumentSortingOptions.AlphabeticByTarget_Descending;
                    }
                    else if (this.rbSortingFrequency.Checked)
                    {
                        return Translation.DocumentSortingOptions.Frequency_Descending;
                    }
                    else if (this.rbSortingMatchRate.Checked)
                    {
                        return Translation.DocumentSortingOptions.MatchRate_Descending;
                    }
                    else if (this.rbSortingSourceTextLenth.Checked)
                    {
                        return Translation.DocumentSortingOptions.SourceTextLength_Descending;
                    }
                    else if (this.rbSortingTargetTextLength.Checked)
                    {
                        return Translation.DocumentSortingOptions.TargetTextLength_Descending;
                    }
                    else if (this.rbSortingLastChanged.Checked)
                    {
                        return DocumentSortingOptions.LastModifiedReverse;
                    }
                    else if (this.rbSortingSegStatus.Checked)
                    {
                        return DocumentSortingOptions.StatusReverse;
                    }
                }

                // Reached only if no sort radio button is checked; the designer checks No sorting
                // by default.
                throw new ApplicationException("No sorting is selected!");
            }
        }

        public string ViewName
        {
            get
            {
                return this.tbViewName.Text;
            }
            set
            {
                this.tbViewName.Text = value;
            }
        }

        /// <summary>
        /// Together with numSegmentRangeEnd_ValueChanged, this keeps start at or below end by
        /// moving the other spinner's bound; for example, start 3 sets end's minimum to 3, and end
        /// 7 sets start's maximum to 7.
        /// </summary>
        private void numSegmentRangeStart_ValueChanged(object sender, EventArgs e)
        {
            this.numSegmentRangeEnd.Minimum = this.numSegmentRangeStart.Value;
        }

        private void numSegmentRangeEnd_ValueChanged(object sender, EventArgs e)
        {
            this.numSegmentRangeStart.Maximum = this.numSegmentRangeEnd.Value;
        }

        /// <summary>
        /// MultiSelect is off, so index 0 is the only selection. Loading the item's flag into the
        /// checkbox fires cbSourceContentCaseSensitive_CheckedChanged, which writes the same value
        /// back to the item.
        /// </summary>
        private void listSourceContent_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listSourceContent.SelectedItems.Count > 0 && this.listSourceContent.SelectedItems[0] != null)
            {
                this.cbSourceContentCaseSensitive.Checked = (bool)this.listSourceContent.SelectedItems[0].Tag;
                this.btnSourceContentRemove.Enabled = true;
            }
            else
            {
                this.btnSourceContentRemove.Enabled = false;
            }
        }

        /// <summary>
        /// The current checkbox state becomes the new entry's flag. Identical entries are allowed,
        /// and clearing the box disables Add again through tbSourceContent_TextChanged.
        /// </summary>
        private void btnSourceContentAdd_Click(object sender, EventArgs e)
        {
            if (this.tbSourceContent.Text != "")
            {
                ListViewItem item = new ListViewItem(this.tbSourceContent.Text);
                item.Tag = this.cbSourceContentCaseSensitive.Checked;
                this.listSourceContent.Items.Add(item);
                this.tbSourceContent.Text = "";
            }
        }

        /// <summary>
        /// Removing the selected item clears the selection, which raises SelectedIndexChanged and
        /// disables Remove.
        /// </summary>
        private void btnSourceContentRemove_Click(object sender, EventArgs e)
        {
            if (this.listSourceContent.SelectedItems.Count > 0 && this.listSourceContent.SelectedItems[0] != null)
            {
                this.listSourceContent.Items.Remove(this.listSourceContent.SelectedItems[0]);
            }
        }

        private void tbSourceContent_TextChanged(object sender, EventArgs e)
        {
            this.btnSourceContentAdd.Enabled = this.tbSourceContent.Text != "";
        }

        /// <summary>
        /// The one checkbox edits the selected entry's flag and also sets the flag for the next
        /// entry added.
        /// </summary>
        private void cbSourceContentCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (this.listSourceContent.SelectedItems.Count > 0 && this.listSourceContent.SelectedItems[0] != null)
            {
                this.listSourceContent.SelectedItems[0].Tag = this.cbSourceContentCaseSensitive.Checked;
            }
        }

        /// <summary>
        /// Same as the source list: the selected item's flag is loaded into the checkbox, and
        /// Remove is enabled only while something is selected.
        /// </summary>
        private void listTargetContent_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listTargetContent.SelectedItems.Count > 0 && this.listTargetContent.SelectedItems[0] != null)
            {
                this.cbTargetCaseSensitive.Checked = (bool)this.listTargetContent.SelectedItems[0].Tag;
                this.btnTargetContentRemove.Enabled = true;
            }
            else
            {
                this.btnTargetContentRemove.Enabled = false;
            }
        }

        /// <summary>
        /// Same rule as btnSourceContentAdd_Click, applied to the target list.
        /// </summary>
        private void btnTargetContentAdd_Click(object sender, EventArgs e)
        {
            if (this.tbTargetContent.Text != "")
            {
                ListViewItem item = new ListViewItem(this.tbTargetContent.Text);
                item.Tag = this.cbTargetCaseSensitive.Checked;
                this.listTargetContent.Items.Add(item);
                this.tbTargetContent.Text = "";
            }
        }

        private void btnTargetContentRemove_Click(object sender, EventArgs e)
        {
            if (this.listTargetContent.SelectedItems.Count > 0 && this.listTargetContent.SelectedItems[0] != null)
            {
                this.listTargetContent.Items.Remove(this.listTargetContent.SelectedItems[0]);
            }
        }

        private void tbTargetContent_TextChanged(object sender, EventArgs e)
        {
            this.btnTargetContentAdd.Enabled = this.tbTargetContent.Text != "";
        }

        /// <summary>
        /// Wired to cbTargetCaseSensitive in InitializeComponent despite the different prefix; it
        /// writes the checkbox state into the selected target entry.
        /// </summary>
        private void vbTargetCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (this.listTargetContent.SelectedItems.Count > 0 && this.listTargetContent.SelectedItems[0] != null)
            {
                this.listTargetContent.SelectedItems[0].Tag = this.cbTargetCaseSensitive.Checked;
            }
        }

        /// <summary>
        /// This is the only place that enables OK, which starts disabled; assigning ViewName also
        /// runs it. A null language code is passed when the project has no current target language.
        /// </summary>
        private void tbViewName_TextChanged(object sender, EventArgs e)
        {
            string targetLangCode = null;
            if (this.projectDoc.CurrentTargetLang != null)
            {
                targetLangCode = this.projectDoc.CurrentTargetLang.LangCode;
            }
            // The uniqueness check is scoped to the current target language code.
            bool documentNameExists = this.projectDoc.DoesDocOrViewNameExistInLang(this.tbViewName.Text, targetLangCode);
            this.btnOK.Enabled = !documentNameExists && this.tbViewName.Text != "";
		}

        /// <summary>
        /// Carries the KeyDown result to the KeyPress event of the same keystroke, since KeyDown is
        /// raised first.
        /// </summary>
        private bool allowKey = false;
        private void tbViewName_KeyDown(object sender, KeyEventArgs e)
        {
            allowKey = FilenameFilter.OnKeyDown(e);
        }

        private void tbViewName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The result is stored back, so the decision rests on both the KeyDown result and the
            // KeyPress event.
            allowKey = FilenameFilter.OnKeyPress(allowKey, e);
        }

        private void cbFrequencyThreshold_CheckedChanged(object sender, EventArgs e)
        {
            // The spinner and the duplicates option are editable only while the frequency filter
            // is on, which matches FilteringSettings ignoring them otherwise.
            this.numFrequency.Enabled = this.cbFrequencyThreshold.Checked;
            this.cbKeepDuplicates.Enabled = this.cbFrequencyThreshold.Checked;
        }

        private void cbIncludeRange_CheckedChanged(object sender, EventArgs e)
        {
            // label1 is disabled along with the spinners, so the whole range row looks inactive
            // together.
            this.numSegmentRangeStart.Enabled = this.label1.Enabled = this.numSegmentRangeEnd.Enabled = this.cbIncludeRange.Checked;
        }

        private void rbSortingNosorting_CheckedChanged(object sender, EventArgs e)
        {
            // While No sorting is checked, the direction is ignored by SortingSettings, so the
            // combo is disabled.
            this.listSortingDirection.Enabled = !this.rbSortingNosorting.Checked;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            this.showHelp();
        }

        /// <summary>
        /// KeyPreview is set, so the form sees F1 before the focused control does. KeyData must
        /// equal F1 exactly, so F1 with a modifier key does not open help.
        /// </summary>
        private void FilterViewForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                this.showHelp();
            }
        }

        /// <summary>
        /// Both the Help button and F1 open the same help page through this method.
        /// </summary>
        private void showHelp()
        {
            HelpHelper.ShowHelp("Create-view-filtering-and-sorting.html");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are released on explicit disposal; the base class then
            // disposes the controls.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            RentaZo.Common.RowFilterOptions rowFilterOptions1 = new RentaZo.Common.RowFilterOptions();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterViewForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBoxOther = new System.Windows.Forms.GroupBox();
            this.cbKeepDuplicates = new System.Windows.Forms.CheckBox();
            this.numFrequency = new System.Windows.Forms.NumericUpDown();
            this.cbFrequencyThreshold = new System.Windows.Forms.CheckBox();
            this.groupBoxStatusSettings = new System.Windows.Forms.GroupBox();
            this.rowFilterControl = new RentaZo.Translation.RowFilterControl(false);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblTextFilterExplain2 = new System.Windows.Forms.Label();
            this.lblTextFilterExplain1 = new System.Windows.Forms.Label();
            this.listTargetContent = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.listSourceContent = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.cbSourceContentCaseSensitive = new System.Windows.Forms.CheckBox();
            this.cbTargetCaseSensitive = new System.Windows.Forms.CheckBox();
            this.tbTargetContent = new System.Windows.Forms.TextBox();
            this.btnTargetContentAdd = new System.Windows.Forms.Button();
            this.btnTargetContentRemove = new System.Windows.Forms.Button();
            this.tbSourceContent = new System.Windows.Forms.TextBox();
            this.btnSourceContentAdd = new System.Windows.Forms.Button();
            this.btnSourceContentRemove = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblSegmentRangeExplain = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.numSegmentRangeEnd = new System.Windows.Forms.NumericUpDown();
            this.numSegmentRangeStart = new System.Windows.Forms.NumericUpDown();
            this.cbIncludeRange = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rbSortingSegStatus = new System.Windows.Forms.RadioButton();
            this.rbSortingLastChanged = new System.Windows.Forms.RadioButton();
            this.lblSortOrder = new System.Windows.Forms.Label();
            this.listSortingDirection = new System.Windows.Forms.ComboBox();
            this.rbSortingFrequency = new System.Windows.Forms.RadioButton();
            this.rbSortingTargetTextLength = new System.Windows.Forms.RadioButton();
            this.rbSortingMatchRate = new System.Windows.Forms.RadioButton();
            this.rbSortingSourceTextLenth = new System.Windows.Forms.RadioButton();
            this.rbSortingAlphabeticByTarget = new System.Windows.Forms.RadioButton();
            this.rbSortingAlphabeticBySource = new System.Windows.Forms.RadioButton();
            this.rbSortingNosorting = new System.Windows.Forms.RadioButton();
            this.tbViewName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.groupBoxOther.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numFrequency)).BeginInit();
            this.groupBoxStatusSettings.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSegmentRangeEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSegmentRangeStart)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(726, 583);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(632, 583);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBoxOther
            // 
            this.groupBoxOther.Controls.Add(this.cbKeepDuplicates);
            this.groupBoxOther.Controls.Add(this.numFrequency);
            this.groupBoxOther.Controls.Add(this.cbFrequencyThreshold);
            this.groupBoxOther.Location = new System.Drawing.Point(4, 32);
            this.groupBoxOther.Name = "groupBoxOther";
            this.groupBoxOther.Size = new System.Drawing.Size(332, 68);
            this.groupBoxOther.TabIndex = 2;
            this.groupBoxOther.TabStop = false;
            this.groupBoxOther.Text = "Filter by frequency";
            // 
            // cbKeepDuplicates
            // 
            this.cbKeepDuplicates.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbKeepDuplicates.Checked = true;
            this.cbKeepDuplicates.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbKeepDuplicates.Enabled = false;
            this.cbKeepDuplicates.Location = new System.Drawing.Point(9, 42);
            this.cbKeepDuplicates.Name = "cbKeepDuplicates";
            this.cbKeepDuplicates.Size = new System.Drawing.Size(315, 20);
            this.cbKeepDuplicates.TabIndex = 2;
            this.cbKeepDuplicates.Text = "Keep duplicates";
            this.cbKeepDuplicates.UseVisualStyleBackColor = true;
            // 
            // numFrequency
            // 
            this.numFrequency.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.numFrequency.Enabled = false;
            this.numFrequency.Location = new System.Drawing.Point(268, 20);
            this.numFrequency.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numFrequency.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numFrequency.Name = "numFrequency";
            this.numFrequency.Size = new System.Drawing.Size(57, 20);
            this.numFrequency.TabIndex = 1;
            this.numFrequency.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // cbFrequencyThreshold
            // 
            this.cbFrequencyThreshold.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbFrequencyThreshold.Location = new System.Drawing.Point(9, 19);
            this.cbFrequencyThreshold.Name = "cbFrequencyThreshold";
            this.cbFrequencyThreshold.Size = new System.Drawing.Size(259, 20);
            this.cbFrequencyThreshold.TabIndex = 0;
            this.cbFrequencyThreshold.Text = "Minimum frequency";
            this.cbFrequencyThreshold.UseVisualStyleBackColor = true;
            this.cbFrequencyThreshold.CheckedChanged += new System.EventHandler(this.cbFrequencyThreshold_CheckedChanged);
            // 
            // groupBoxStatusSettings
            // 
            this.groupBoxStatusSettings.Controls.Add(this.rowFilterControl);
            this.groupBoxStatusSettings.Location = new System.Drawing.Point(344, 108);
            this.groupBoxStatusSettings.Name = "groupBoxStatusSettings";
            this.groupBoxStatusSettings.Size = new System.Drawing.Size(564, 345);
            this.groupBoxStatusSettings.TabIndex = 5;
            this.groupBoxStatusSettings.TabStop = false;
            this.groupBoxStatusSettings.Text = "Filter by segment status";
            // 
            // rowFilterControl
            // 
            this.rowFilterControl.Location = new System.Drawing.Point(8, 16);
            this.rowFilterControl.Name = "rowFilterControl";
            rowFilterOptions1.AutoPropagated = false;
            rowFilterOptions1.AutoSplitJoined = false;
            rowFilterOptions1.BilingUpdateWarning = false;
            rowFilterOptions1.CommentText = null;
            rowFilterOptions1.HasChange = false;
            rowFilterOptions1.HasChangeTracked = false;
            rowFilterOptions1.HasComment = false;
            rowFilterOptions1.HasConflictAccepted = false;
            rowFilterOptions1.HasConflictRejected = false;
            rowFilterOptions1.HasError = false;
            rowFilterOptions1.HasFindReplaceMark = false;
            rowFilterOptions1.HasLastModifyingUserName = false;
            rowFilterOptions1.HasLiveWarning = false;
            rowFilterOptions1.HasLQAError = false;
            rowFilterOptions1.HasRentaZoTagSource = false;
            rowFilterOptions1.HasRentaZoTagTarget = false;
            rowFilterOptions1.HasModifiedAfter = false;
            rowFilterOptions1.HasModifyingTranslator = false;
            rowFilterOptions1.InlineTagsSource = null;
            rowFilterOptions1.InlineTagsSourceListValid = false;
            rowFilterOptions1.InlineTagsTarget = null;
            rowFilterOptions1.inlineTagsTargetListValid = false;
            rowFilterOptions1.InsertedMatchEdited = false;
            rowFilterOptions1.LastModifyingUserNames = new System.Collections.Generic.List<string>();
            rowFilterOptions1.LockedMatching = RentaZo.Common.RowFilterOptions.LockedMatchingOptions.NotLocked;
            rowFilterOptions1.ModifiedAfter = ((Bridarix.Utils.TimeStamp)(resources.GetObject("rowFilterOptions1.ModifiedAfter")));
            rowFilterOptions1.ModifyingTranslators = new System.Collections.Generic.List<string>();
            rowFilterOptions1.NoInsertedMatch = false;
            rowFilterOptions1.RepetitionNo = false;
            rowFilterOptions1.StatusTCMatch = false;
            rowFilterOptions1.RepetitionYes = false;
            rowFilterOptions1.StatusPreBelow100 = false;
            rowFilterOptions1.StatusPreUnambiguous = false;
            rowFilterOptions1.StatusConfirmed = false;
            rowFilterOptions1.StatusEdited = false;
            rowFilterOptions1.StatusAssembled = false;
            rowFilterOptions1.StatusMachineTranslated = false;
            rowFilterOptions1.StatusMultiple100_101Matches = false;
            rowFilterOptions1.StatusNotStarted = false;
            rowFilterOptions1.StatusProofread = false;
            rowFilterOptions1.StatusRejected = false;
            rowFilterOptions1.StatusXTranslated = false;
            rowFilterOptions1.HasMatchrate = false;
            this.rowFilterControl.Settings = rowFilterOptions1;
            this.rowFilterControl.Size = new System.Drawing.Size(548, 321);
            this.rowFilterControl.TabIndex = 0;
            this.rowFilterControl.UserNameProvider = null;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblTextFilterExplain2);
            this.groupBox1.Controls.Add(this.lblTextFilterExplain1);
            this.groupBox1.Controls.Add(this.listTargetContent);
            this.groupBox1.Controls.Add(this.listSourceContent);
            this.groupBox1.Controls.Add(this.cbSourceContentCaseSensitive);
            this.groupBox1.Controls.Add(this.cbTargetCaseSensitive);
            this.groupBox1.Controls.Add(this.tbTargetContent);
            this.groupBox1.Controls.Add(this.btnTargetContentAdd);
            this.groupBox1.Controls.Add(this.btnTargetContentRemove);
            this.groupBox1.Controls.Add(this.tbSourceContent);
            this.groupBox1.Controls.Add(this.btnSourceContentAdd);
            this.groupBox1.Controls.Add(this.btnSourceContentRemove);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Location = new System.Drawing.Point(4, 108);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(332, 467);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Filter by text";
            // 
            // lblTextFilterExplain2
            // 
            this.lblTextFilterExplain2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTextFilterExplain2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblTextFilterExplain2.Location = new System.Drawing.Point(197, 311);
            this.lblTextFilterExplain2.Name = "lblTextFilterExplain2";
            this.lblTextFilterExplain2.Size = new System.Drawing.Size(128, 136);
            this.lblTextFilterExplain2.TabIndex = 13;
            this.lblTextFilterExplain2.Text = "Enter words or \"longer expressions\" that must ALL be present in the segment. All" +
    " segments that meet ANY of the rows are included.";
            // 
            // lblTextFilterExplain1
            // 
            this.lblTextFilterExplain1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTextFilterExplain1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblTextFilterExplain1.Location = new System.Drawing.Point(200, 88);
            this.lblTextFilterExplain1.Name = "lblTextFilterExplain1";
            this.lblTextFilterExplain1.Size = new System.Drawing.Size(128, 136);
            this.lblTextFilterExplain1.TabIndex = 6;
            this.lblTextFilterExplain1.Text = "Enter words or \"longer expressions\" that must ALL be present in the segment. All" +
    " segments that meet ANY of the rows are included.";
            // 
            // listTargetContent
            // 
            this.listTargetContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listTargetContent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.listTargetContent.FullRowSelect = true;
            this.listTargetContent.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listTargetContent.HideSelection = false;
            this.listTargetContent.Location = new System.Drawing.Point(5, 287);
            this.listTargetContent.MultiSelect = false;
            this.listTargetContent.Name = "listTargetContent";
            this.listTargetContent.Size = new System.Drawing.Size(184, 160);
            this.listTargetContent.TabIndex = 11;
            this.listTargetContent.UseCompatibleStateImageBehavior = false;
            this.listTargetContent.View = System.Windows.Forms.View.Details;
            this.listTargetContent.SelectedIndexChanged += new System.EventHandler(this.listTargetContent_SelectedIndexChanged);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "";
            this.columnHeader2.Width = 204;
            // 
            // listSourceContent
            // 
            this.listSourceContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listSourceContent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listSourceContent.FullRowSelect = true;
            this.listSourceContent.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listSourceContent.HideSelection = false;
            this.listSourceContent.Location = new System.Drawing.Point(8, 64);
            this.listSourceContent.MultiSelect = false;
            this.listSourceContent.Name = "listSourceContent";
            this.listSourceContent.Size = new System.Drawing.Size(184, 160);
            this.listSourceContent.TabIndex = 4;
            this.listSourceContent.UseCompatibleStateImageBehavior = false;
            this.listSourceContent.View = System.Windows.Forms.View.Details;
            this.listSourceContent.SelectedIndexChanged += new System.EventHandler(this.listSourceContent_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = 204;
            // 
            // cbSourceContentCaseSensitive
            // 
            this.cbSourceContentCaseSensitive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSourceContentCaseSensitive.Location = new System.Drawing.Point(152, 20);
            this.cbSourceContentCaseSensitive.Name = "cbSourceContentCaseSensitive";
            this.cbSourceContentCaseSensitive.Size = new System.Drawing.Size(176, 18);
            this.cbSourceContentCaseSensitive.TabIndex = 2;
            this.cbSourceContentCaseSensitive.Text = "Case sensitive";
            this.cbSourceContentCaseSensitive.UseVisualStyleBackColor = true;
            this.cbSourceContentCaseSensitive.CheckedChanged += new System.EventHandler(this.cbSourceContentCaseSensitive_CheckedChanged);
            // 
            // cbTargetCaseSensitive
            // 
            this.cbTargetCaseSensitive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTargetCaseSensitive.Location = new System.Drawing.Point(149, 243);
            this.cbTargetCaseSensitive.Name = "cbTargetCaseSensitive";
            this.cbTargetCaseSensitive.Size = new System.Drawing.Size(176, 18);
            this.cbTargetCaseSensitive.TabIndex = 9;
            this.cbTargetCaseSensitive.Text = "Case sensitive";
            this.cbTargetCaseSensitive.UseVisualStyleBackColor = true;
            this.cbTargetCaseSensitive.CheckedChanged += new System.EventHandler(this.vbTargetCaseSensitive_CheckedChanged);
            // 
            // tbTargetContent
            // 
            this.tbTargetContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTargetContent.Location = new System.Drawing.Point(5, 263);
            this.tbTargetContent.Name = "tbTargetContent";
            this.tbTargetContent.Size = new System.Drawing.Size(184, 20);
            this.tbTargetContent.TabIndex = 8;
            this.tbTargetContent.TextChanged += new System.EventHandler(this.tbTargetContent_TextChanged);
            // 
            // btnTargetContentAdd
            // 
            this.btnTargetContentAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTargetContentAdd.Enabled = false;
            this.btnTargetContentAdd.Location = new System.Drawing.Point(193, 263);
            this.btnTargetContentAdd.Name = "btnTargetContentAdd";
            this.btnTargetContentAdd.Size = new System.Drawing.Size(80, 20);
            this.btnTargetContentAdd.TabIndex = 10;
            this.btnTargetContentAdd.Text = "Add";
            this.btnTargetContentAdd.UseVisualStyleBackColor = true;
            this.btnTargetContentAdd.Click += new System.EventHandler(this.btnTargetContentAdd_Click);
            // 
            // btnTargetContentRemove
            // 
            this.btnTargetContentRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTargetContentRemove.Enabled = false;
            this.btnTargetContentRemove.Location = new System.Drawing.Point(193, 287);
            this.btnTargetContentRemove.Name = "btnTargetContentRemove";
            this.btnTargetContentRemove.Size = new System.Drawing.Size(80, 20);
            this.btnTargetContentRemove.TabIndex = 12;
            this.btnTargetContentRemove.Text = "Remove";
            this.btnTargetContentRemove.UseVisualStyleBackColor = true;
            this.btnTargetContentRemove.Click += new System.EventHandler(this.btnTargetContentRemove_Click);
            // 
            // tbSourceContent
            // 
            this.tbSourceContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSourceContent.Location = new System.Drawing.Point(8, 40);
            this.tbSourceContent.Name = "tbSourceContent";
            this.tbSourceContent.Size = new System.Drawing.Size(184, 20);
            this.tbSourceContent.TabIndex = 1;
            this.tbSourceContent.TextChanged += new System.EventHandler(this.tbSourceContent_TextChanged);
            // 
            // btnSourceContentAdd
            // 
            this.btnSourceContentAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSourceContentAdd.Enabled = false;
            this.btnSourceContentAdd.Location = new System.Drawing.Point(196, 40);
            this.btnSourceContentAdd.Name = "btnSourceContentAdd";
            this.btnSourceContentAdd.Size = new System.Drawing.Size(80, 20);
            this.btnSourceContentAdd.TabIndex = 3;
            this.btnSourceContentAdd.Text = "Add";
            this.btnSourceContentAdd.UseVisualStyleBackColor = true;
            this.btnSourceContentAdd.Click += new System.EventHandler(this.btnSourceContentAdd_Click);
            // 
            // btnSourceContentRemove
            // 
            this.btnSourceContentRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSourceContentRemove.Enabled = false;
            this.btnSourceContentRemove.Location = new System.Drawing.Point(196, 64);
            this.btnSourceContentRemove.Name = "btnSourceContentRemove";
            this.btnSourceContentRemove.Size = new System.Drawing.Size(80, 20);
            this.btnSourceContentRemove.TabIndex = 5;
            this.btnSourceContentRemove.Text = "Remove";
            this.btnSourceContentRemove.UseVisualStyleBackColor = true;
            this.btnSourceContentRemove.Click += new System.EventHandler(this.btnSourceContentRemove_Click);
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.Location = new System.Drawing.Point(5, 243);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(140, 20);
            this.label6.TabIndex = 7;
            this.label6.Text = "Target content";
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.Location = new System.Drawing.Point(8, 20);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(140, 20);
            this.label5.TabIndex = 0;
            this.label5.Text = "Source content";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblSegmentRangeExplain);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.numSegmentRangeEnd);
            this.groupBox2.Controls.Add(this.numSegmentRangeStart);
            this.groupBox2.Controls.Add(this.cbIncludeRange);
            this.groupBox2.Location = new System.Drawing.Point(344, 32);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(564, 68);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Segment range";
            // 
            // lblSegmentRangeExplain
            // 
            this.lblSegmentRangeExplain.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblSegmentRangeExplain.Location = new System.Drawing.Point(272, 16);
            this.lblSegmentRangeExplain.Name = "lblSegmentRangeExplain";
            this.lblSegmentRangeExplain.Size = new System.Drawing.Size(184, 48);
            this.lblSegmentRangeExplain.TabIndex = 4;
            this.lblSegmentRangeExplain.Text = "If your view is based on a single document, you can select a range of segments t" +
    "o be included";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(112, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 18);
            this.label1.TabIndex = 2;
            this.label1.Text = "to row";
            // 
            // numSegmentRangeEnd
            // 
            this.numSegmentRangeEnd.Enabled = false;
            this.numSegmentRangeEnd.Location = new System.Drawing.Point(208, 44);
            this.numSegmentRangeEnd.Name = "numSegmentRangeEnd";
            this.numSegmentRangeEnd.Size = new System.Drawing.Size(57, 20);
            this.numSegmentRangeEnd.TabIndex = 3;
            this.numSegmentRangeEnd.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numSegmentRangeEnd.ValueChanged += new System.EventHandler(this.numSegmentRangeEnd_ValueChanged);
            // 
            // numSegmentRangeStart
            // 
            this.numSegmentRangeStart.Enabled = false;
            this.numSegmentRangeStart.Location = new System.Drawing.Point(208, 16);
            this.numSegmentRangeStart.Name = "numSegmentRangeStart";
            this.numSegmentRangeStart.Size = new System.Drawing.Size(57, 20);
            this.numSegmentRangeStart.TabIndex = 1;
            this.numSegmentRangeStart.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numSegmentRangeStart.ValueChanged += new System.EventHandler(this.numSegmentRangeStart_ValueChanged);
            // 
            // cbIncludeRange
            // 
            this.cbIncludeRange.Location = new System.Drawing.Point(8, 16);
            this.cbIncludeRange.Name = "cbIncludeRange";
            this.cbIncludeRange.Size = new System.Drawing.Size(202, 18);
            this.cbIncludeRange.TabIndex = 0;
            this.cbIncludeRange.Text = "Only segments from row";
            this.cbIncludeRange.UseVisualStyleBackColor = true;
            this.cbIncludeRange.CheckedChanged += new System.EventHandler(this.cbIncludeRange_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbSortingSegStatus);
            this.groupBox3.Controls.Add(this.rbSortingLastChanged);
            this.groupBox3.Controls.Add(this.lblSortOrder);
            this.groupBox3.Controls.Add(this.listSortingDirection);
            this.groupBox3.Controls.Add(this.rbSortingFrequency);
            this.groupBox3.Controls.Add(this.rbSortingTargetTextLength);
            this.groupBox3.Controls.Add(this.rbSortingMatchRate);
            this.groupBox3.Controls.Add(this.rbSortingSourceTextLenth);
            this.groupBox3.Controls.Add(this.rbSortingAlphabeticByTarget);
            this.groupBox3.Controls.Add(this.rbSortingAlphabeticBySource);
            this.groupBox3.Controls.Add(this.rbSortingNosorting);
            this.groupBox3.Location = new System.Drawing.Point(344, 455);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(564, 120);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Sort segments in view";
            // 
            // rbSortingSegStatus
            // 
            this.rbSortingSegStatus.Location = new System.Drawing.Point(392, 36);
            this.rbSortingSegStatus.Name = "rbSortingSegStatus";
            this.rbSortingSegStatus.Size = new System.Drawing.Size(168, 20);
            this.rbSortingSegStatus.TabIndex = 8;
            this.rbSortingSegStatus.Text = "Segment status";
            this.rbSortingSegStatus.UseVisualStyleBackColor = true;
            // 
            // rbSortingLastChanged
            // 
            this.rbSortingLastChanged.Location = new System.Drawing.Point(392, 16);
            this.rbSortingLastChanged.Name = "rbSortingLastChanged";
            this.rbSortingLastChanged.Size = new System.Drawing.Size(168, 20);
            this.rbSortingLastChanged.TabIndex = 7;
            this.rbSortingLastChanged.Text = "Last changed";
            this.rbSortingLastChanged.UseVisualStyleBackColor = true;
            // 
            // lblSortOrder
            // 
            this.lblSortOrder.Location = new System.Drawing.Point(224, 68);
            this.lblSortOrder.Name = "lblSortOrder";
            this.lblSortOrder.Size = new System.Drawing.Size(208, 20);
            this.lblSortOrder.TabIndex = 9;
            this.lblSortOrder.Text = "Sort order";
            // 
            // listSortingDirection
            // 
            this.listSortingDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listSortingDirection.FormattingEnabled = true;
            this.listSortingDirection.Location = new System.Drawing.Point(224, 92);
            this.listSortingDirection.Name = "listSortingDirection";
            this.listSortingDirection.Size = new System.Drawing.Size(208, 21);
            this.listSortingDirection.TabIndex = 10;
            // 
            // rbSortingFrequency
            // 
            this.rbSortingFrequency.Location = new System.Drawing.Point(224, 36);
            this.rbSortingFrequency.Name = "rbSortingFrequency";
            this.rbSortingFrequency.Size = new System.Drawing.Size(164, 20);
            this.rbSortingFrequency.TabIndex = 6;
            this.rbSortingFrequency.Text = "Frequency";
            this.rbSortingFrequency.UseVisualStyleBackColor = true;
            // 
            // rbSortingTargetTextLength
            // 
            this.rbSortingTargetTextLength.Location = new System.Drawing.Point(8, 96);
            this.rbSortingTargetTextLength.Name = "rbSortingTargetTextLength";
            this.rbSortingTargetTextLength.Size = new System.Drawing.Size(212, 20);
            this.rbSortingTargetTextLength.TabIndex = 4;
            this.rbSortingTargetTextLength.Text = "Target text length";
            this.rbSortingTargetTextLength.UseVisualStyleBackColor = true;
            // 
            // rbSortingMatchRate
            // 
            this.rbSortingMatchRate.Location = new System.Drawing.Point(224, 16);
            this.rbSortingMatchRate.Name = "rbSortingMatchRate";
            this.rbSortingMatchRate.Size = new System.Drawing.Size(164, 20);
            this.rbSortingMatchRate.TabIndex = 5;
            this.rbSortingMatchRate.Text = "Match rate";
            this.rbSortingMatchRate.UseVisualStyleBackColor = true;
            // 
            // rbSortingSourceTextLenth
            // 
            this.rbSortingSourceTextLenth.Location = new System.Drawing.Point(8, 76);
            this.rbSortingSourceTextLenth.Name = "rbSortingSourceTextLenth";
            this.rbSortingSourceTextLenth.Size = new System.Drawing.Size(210, 20);
            this.rbSortingSourceTextLenth.TabIndex = 3;
            this.rbSortingSourceTextLenth.Text = "Source text length";
            this.rbSortingSourceTextLenth.UseVisualStyleBackColor = true;
            // 
            // rbSortingAlphabeticByTarget
            // 
            this.rbSortingAlphabeticByTarget.Location = new System.Drawing.Point(8, 56);
            this.rbSortingAlphabeticByTarget.Name = "rbSortingAlphabeticByTarget";
            this.rbSortingAlphabeticByTarget.Size = new System.Drawing.Size(210, 20);
            this.rbSortingAlphabeticByTarget.TabIndex = 2;
            this.rbSortingAlphabeticByTarget.Text = "Alphabetical by target";
            this.rbSortingAlphabeticByTarget.UseVisualStyleBackColor = true;
            // 
            // rbSortingAlphabeticBySource
            // 
            this.rbSortingAlphabeticBySource.Location = new System.Drawing.Point(8, 36);
            this.rbSortingAlphabeticBySource.Name = "rbSortingAlphabeticBySource";
            this.rbSortingAlphabeticBySource.Size = new System.Drawing.Size(210, 20);
            this.rbSortingAlphabeticBySource.TabIndex = 1;
            this.rbSortingAlphabeticBySource.Text = "Alphabetical by source";
            this.rbSortingAlphabeticBySource.UseVisualStyleBackColor = true;
            // 
            // rbSortingNosorting
            // 
            this.rbSortingNosorting.Checked = true;
            this.rbSortingNosorting.Location = new System.Drawing.Point(8, 16);
            this.rbSortingNosorting.Name = "rbSortingNosorting";
            this.rbSortingNosorting.Size = new System.Drawing.Size(210, 20);
            this.rbSortingNosorting.TabIndex = 0;
            this.rbSortingNosorting.TabStop = true;
            this.rbSortingNosorting.Text = "No sorting";
            this.rbSortingNosorting.UseVisualStyleBackColor = true;
            this.rbSortingNosorting.CheckedChanged += new System.EventHandler(this.rbSortingNosorting_CheckedChanged);
            // 
            // tbViewName
            // 
            this.tbViewName.Location = new System.Drawing.Point(180, 4);
            this.tbViewName.Name = "tbViewName";
            this.tbViewName.Size = new System.Drawing.Size(344, 20);
            this.tbViewName.TabIndex = 1;
            this.tbViewName.TextChanged += new System.EventHandler(this.tbViewName_TextChanged);
            this.tbViewName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbViewName_KeyDown);
            this.tbViewName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbViewName_KeyPress);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label2.Location = new System.Drawing.Point(4, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(176, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "&Name of the view";
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnHelp.Location = new System.Drawing.Point(820, 583);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 9;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // FilterViewForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(914, 612);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbViewName);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxStatusSettings);
            this.Controls.Add(this.groupBoxOther);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FilterViewForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Create view (filtering and sorting)";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FilterViewForm_KeyDown);
            this.groupBoxOther.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numFrequency)).EndInit();
            this.groupBoxStatusSettings.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numSegmentRangeEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSegmentRangeStart)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
