/*
 * Shows a dialog where the user picks which AutoCorrect lists apply while typing in one target
 * language, turns smart quotes on or off, creates or deletes lists, and edits the selected list in
 * an embedded edit control. Init must run before the form is shown. It loads the settings from
 * XML, keeps the lists that have no language or the target language, sorts them and binds them to
 * the grid. OnLoad restores the previously selected list, and OnShown clears beingInitialised so
 * that grid events start writing changes back. Check-box toggles and list creation or deletion
 * rewrite the settings' list descriptors and serialize them. On closing, the settings are saved
 * again and the language's controller refreshes smart quotes, and it rebuilds its lists only if
 * something was marked dirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using HorizontalLine = Bridarix.Utils.GUI.CommonControls.HorizontalLine;
using HelpHelper = RentaZo.Controls.HelpHelper;

namespace RentaZo.TranslationEnvironment
{
    [RentaZoLocalized]
    public class AutoCorrectSettingsForm : Form
    {
        /// <summary>
        /// One grid row. The raw name can carry a language after '#', e.g. "Medical#de" shows as
        /// "Medical [de]", with NameNoLang "Medical" and NameLang "de". The Name getter uses only
        /// the first two '#'-separated parts.
        /// </summary>
        public class AutoCorrectListInfo : IComparable<AutoCorrectListInfo>
        {
            public bool IsChecked
            {
                get;
                set;
            }
            string name;
            public string Name
            {
                get
                {
                    string[] parts = name.Split('#');
                    if (parts.Length == 1)
                    {
                        return parts[0];
                    }
                    else
                    {
                        return parts[0] + " [" + parts[1] + "]";
                    }
                }
                set { name = value; }
            }
            public string NameRaw
            {
                get
                {
                    return name;
                }
            }
            public string NameNoLang
            {
                get
                {
                    string[] parts = name.Split('#');
                    return parts[0];
                }
            }
            public string NameLang
            {
                get
                {
                    string[] parts = name.Split('#');
                    if (parts.Length == 1)
                    {
                        // Null means the list has no language part and is offered for every target
                        // language.
                        return null;
                    }
                    else
                    {
                        return parts[1];
                    }
                }
            }
            public AutoCorrectListInfo(bool isChecked, string name)
            {
                IsChecked = isChecked;
                Name = name;
            }

            #region IComparable<AutoCorrectListInfo> Members

            /// <summary>
            /// Sorts by base name ascending, then by language descending, with a missing language
            /// treated as "", so it comes last, e.g. "A#fr", "A#de", "A" sort as "A [fr]", "A
            /// [de]", "A".
            /// </summary>
            public int CompareTo(AutoCorrectListInfo other)
            {
                if (NameNoLang == other.NameNoLang)
                {
                    string n1 = other.NameLang;
                    if (n1 == null)
                    {
                        n1 = "";
                    }
                    string n2 = NameLang;
                    if (n2 == null)
                    {
                        n2 = "";
                    }
                    // The operands are swapped on purpose (other's NameLang against this one's) to
                    // get the descending order.
                    return n1.CompareTo(n2);
                }
                else
                {
                    return NameNoLang.CompareTo(other.NameNoLang);
                }
            }

            #endregion
        }

        /// <summary>
        /// The grid's DataSource; list creation and deletion replace it with a new list and rebind
        /// it, because a plain List raises no change notifications to the grid.
        /// </summary>
        List<AutoCorrectListInfo> infoList = new List<AutoCorrectListInfo>();

        /// <summary>
        /// Stays null until Init loads it, which is why cbEnableSmartQuotes_CheckedChanged checks
        /// for null.
        /// </summary>
        AutoCorrectSettings options = null;
        /// <summary>
        /// When not null, OnLoad puts this text into the edit control's replacer field, but only if
        /// a list was selected.
        /// </summary>
        string termToAdd;
        string targetLang;
        /// <summary>
        /// Raw name of the list to select on load, read from the settings for targetLang.
        /// </summary>
        string lastSelection;

        public AutoCorrectSettingsForm()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            lnkDeleteList.Enabled = false;

            // These handlers return early while beingInitialised is true, so binding and restoring
            // the selection do not save anything.
            dgvRules.CellValueChanged += new DataGridViewCellEventHandler(dgvRules_CellValueChanged);
            dgvRules.SelectionChanged += new EventHandler(dgvRules_SelectionChanged);
        }

        /// <summary>
        /// Always returns true. It resets beingInitialised, so grid events raised by rebinding are
        /// ignored until OnShown.
        /// </summary>
        public bool Init(string newtargetLang, string newtermToAdd)
        {
            termToAdd = newtermToAdd;
            targetLang = newtargetLang;
            options = AutoCorrectSettings.DeserializeXML();

            // For a language without smart-quote support the box is cleared and disabled, and
            // updateOptions then leaves SmartQuotesEnabled as loaded.
            if (AutoCorrectControler.SmartQuoteSupported(targetLang))
            {
                cbEnableSmartQuotes.Checked = this.options.SmartQuotesEnabled;
            }
            else
            {
                cbEnableSmartQuotes.Checked = false;
                cbEnableSmartQuotes.Enabled = false;
            }

            List<AutoCorrectListDescriptor> lists = AutoCorrectControler.GetAllLists(options);
            beingInitialised = true;

            infoList.Clear();
            foreach (AutoCorrectListDescriptor list in lists)
            {
                // A descriptor with a null Lang is shared by all languages, so it is shown here
                // too.
                if (list.Lang == null || list.Lang == targetLang)
                {
                    AutoCorrectListInfo info = new AutoCorrectListInfo(list.IsInUse, list.Name);
                    infoList.Add(info);
                }
            }
            infoList.Sort();
            this.dgvRules.DataSource = infoList;
            this.lastSelection = options.GetLastSelection(targetLang);

            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);


            // Moves the line to start 4 px right of the localized label and shortens it by the
            // same amount. With the designer sizes, label1 ends at 8+69=77, so diff = 77+4-80 = 1,
            // giving Left 81 and Width 371.
            int diff = label1.Right + 4 - horizontalLine1.Left;
            horizontalLine1.Left += diff;
            horizontalLine1.Width -= diff;

            diff = label2.Right + 4 - horizontalLine2.Left;
            horizontalLine2.Left += diff;
            horizontalLine2.Width -= diff;


            // Runs while beingInitialised is still true, so the selection handler is skipped, and
            // selectLastSelected must initialise the edit control itself.
            selectLastSelected();
            if (this.autoCorrectRuleEditControl1.Enabled && this.termToAdd != null)
            {
                this.autoCorrectRuleEditControl1.SetReplacerText(this.termToAdd);
            }
        }

        /// <summary>
        /// Selects the row whose raw name equals lastSelection. Otherwise it selects the first row
        /// and adopts its name. With an empty grid it disables the editor and the delete link. A
        /// fallback choice is not written to the settings here.
        /// </summary>
        void selectLastSelected()
        {
            bool found = false;
            for (int i = 0; i != dgvRules.Rows.Count; i++)
            {
                AutoCorrectListInfo info = (AutoCorrectListInfo)dgvRules.Rows[i].DataBoundItem;
                string name = info.NameRaw;
                if (name == lastSelection)
                {
                    dgvRules.Rows[i].Selected = true;
                    found = true;
                    break;
                }
            }
            if (!found && dgvRules.Rows.Count > 0)
            {
                AutoCorrectListInfo info = (AutoCorrectListInfo)dgvRules.Rows[0].DataBoundItem;
                string name = info.NameRaw;
                dgvRules.Rows[0].Selected = true;
                lastSelection = name;
                found = true;
            }
            if (found)
            {
                this.autoCorrectRuleEditControl1.Init(lastSelection, this.setDirty);
                this.autoCorrectRuleEditControl1.Enabled = true;
                this.lnkDeleteList.Enabled = true;
            }
            else
            {
                this.autoCorrectRuleEditControl1.Enabled = false;
                this.lnkDeleteList.Enabled = false;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.autoCorrectRuleEditControl1.FocusOriginal();
            // From here on, selection and check-box changes reach their handlers.
            beingInitialised = false;
        }

        bool beingInitialised = true;

        bool dirty = false;
        /// <summary>
        /// Passed as a callback to the edit control, so that edits made there make FormClosing
        /// rebuild the controller's lists.
        /// </summary>
        void setDirty()
        {
            this.dirty = true;
        }

        /// <summary>
        /// The name column is read-only, so a value change here is a check-box toggle, which is
        /// saved at once.
        /// </summary>
        void dgvRules_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (beingInitialised)
            {
                return;
            }

            AutoCorrectListInfo info = (AutoCorrectListInfo)dgvRules.Rows[e.RowIndex].DataBoundItem;
            this.dirty = true;
            updateOptions();
        }

        void dgvRules_SelectionChanged(object sender, EventArgs e)
        {
            if (beingInitialised)
            {
                return;
            }

            // MultiSelect is off, so at most one row is selected.
            if (dgvRules.SelectedRows.Count > 0)
            {
                AutoCorrectListInfo info = (AutoCorrectListInfo)dgvRules.SelectedRows[0].DataBoundItem;
                string name = info.NameRaw;
                this.autoCorrectRuleEditControl1.Init(name, this.setDirty);
                this.autoCorrectRuleEditControl1.Enabled = true;
                this.lnkDeleteList.Enabled = true;
                // Held only in memory until the next updateOptions call serializes the settings.
                options.SetLastSelection(targetLang, name);
                this.autoCorrectRuleEditControl1.FocusOriginal();
            }
            else
            {
                this.autoCorrectRuleEditControl1.Enabled = false;
                this.lnkDeleteList.Enabled = false;
                options.SetLastSelection(targetLang, null);
            }
        }

        void cbEnableSmartQuotes_CheckedChanged(object sender, EventArgs e)
        {
            if (options != null)
            {
                // Changes only the loaded settings; the file is written by the next updateOptions
                // call, at the latest when the form closes.
                this.options.SmartQuotesEnabled = cbEnableSmartQuotes.Checked;
            }
        }

        /// <summary>
        /// Rebuilds the descriptor list by keeping every list bound to another language unchanged
        /// and appending one descriptor per grid row, in grid order. It then writes the whole
        /// settings object to XML.
        /// </summary>
        void updateOptions()
        {
            if (AutoCorrectControler.SmartQuoteSupported(targetLang))
            {
                this.options.SmartQuotesEnabled = cbEnableSmartQuotes.Checked;
            }

            List<AutoCorrectListDescriptor> allLists = options.AutoCorrectLists;
            List<AutoCorrectListDescriptor> keepLists = new List<AutoCorrectListDescriptor>();
            foreach (AutoCorrectListDescriptor list in allLists)
            {
                if (list.Lang != null && list.Lang != targetLang)
                {
                    keepLists.Add(list);
                }
            }
            for (int i = 0; i != dgvRules.Rows.Count; i++)
            {
                AutoCorrectListInfo info = (AutoCorrectListInfo)dgvRules.Rows[i].DataBoundItem;
                keepLists.Add(new AutoCorrectListDescriptor(info.NameRaw, info.IsChecked));
            }            
            options.AutoCorrectLists = keepLists;


            options.SerializeXML();
        }

        void AutoCorrectSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves first, so the controller works from the current settings.
            updateOptions();
            // Factory may give null, in which case nothing is rebuilt or refreshed. Lists are
            // rebuilt only after a change, and smart quotes are refreshed on every close.
            AutoCorrectControler controler = AutoCorrectControler.Factory(targetLang);
            if (controler != null && dirty)
            {
                controler.RebuildInternalLists();
            }
            if (controler != null)
            {
                controler.UpdateSmartQuotes();
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        void lnkNewList_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AutoCorrectNewListForm form = new AutoCorrectNewListForm();
            form.Language = this.targetLang;
            DialogResult dlgres = form.ShowDialog();
            if (dlgres == DialogResult.OK)
            {
                // A new list object is built and rebound, so the grid picks up the added row.
                List<AutoCorrectListInfo> newList = new List<AutoCorrectListInfo>();

                foreach (AutoCorrectListInfo info in this.infoList) {
                    newList.Add(info);
                }

                // A new list starts checked, so it is in use at once.
                newList.Add(new AutoCorrectListInfo(true, form.ListName));
                infoList = newList;

                this.infoList.Sort();
                this.dgvRules.DataSource = infoList;
                this.autoCorrectRuleEditControl1.Init(form.ListName, this.setDirty);



                // Creates an empty rule file for the new list. File.CreateText replaces an
                // existing file of that name.
                StreamWriter f = File.CreateText(AutoCorrectControler.GetRuleFileName(form.ListName));
                f.Close();
                this.updateOptions();
            }
            form.Dispose();
        }

        void lnkDeleteList_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (dgvRules.SelectedRows.Count == 0)
            {
                return;
            }

            // The display name goes into the confirmation text and the raw name identifies the
            // list to delete.
            AutoCorrectListInfo info = (AutoCorrectListInfo)dgvRules.SelectedRows[0].DataBoundItem;

            string messageText = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "AutoCorrectSettingsForm.ConfirmDelete.Text");
            string messageCaption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "AutoCorrectSettingsForm.ConfirmDelete.Caption");
            messageText = String.Format(messageText, info.Name);


            DialogResult result = MessageBox.Show(
                this,
                messageText,
                messageCaption,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            if (result != DialogResult.Yes)
            {
                return;
            }

            // The rule data is deleted before the row is removed and the settings are saved
            // without it.
            AutoCorrectControler.DeleteRules(info.NameRaw);

            List<AutoCorrectListInfo> newList = new List<AutoCorrectListInfo>();
            foreach (AutoCorrectListInfo i in this.infoList)
            {
                if (i.NameRaw != info.NameRaw)
                {
                    newList.Add(i);
                }
            }
            infoList = newList;


            infoList.Sort();
            this.dgvRules.DataSource = infoList;
            // Makes FormClosing rebuild the controller's lists without the deleted one.
            dirty = true;

            updateOptions();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "en_9999_typingaids.html");
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private CheckBox cbEnableSmartQuotes;
        private AutoCorrectRuleEditControl autoCorrectRuleEditControl1;
        private Button btnHelp;
        private Button btnClose;
        private LinkLabel lnkNewList;
        private LinkLabel lnkDeleteList;
        private Label label1;
        private Label label2;
        private HorizontalLine horizontalLine1;
        private HorizontalLine horizontalLine2;
        private HorizontalLine horizontalLine3;
        private Label label3;
        private DataGridView dgvRules;
        private BindingSource bsRuleList;
        private BindingSource autoCorrectSettingsFormBindingSource;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn isCheckedDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnClose is both AcceptButton and CancelButton, so Enter and Esc close the form and run
        /// FormClosing. The grid's designer DataSource, bsRuleList, is replaced by infoList in
        /// Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cbEnableSmartQuotes = new System.Windows.Forms.CheckBox();
            this.lnkDeleteList = new System.Windows.Forms.LinkLabel();
            this.lnkNewList = new System.Windows.Forms.LinkLabel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.dgvRules = new System.Windows.Forms.DataGridView();
            this.isCheckedDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bsRuleList = new System.Windows.Forms.BindingSource(this.components);
            this.horizontalLine3 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.horizontalLine2 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.horizontalLine1 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.autoCorrectRuleEditControl1 = new RentaZo.TranslationEnvironment.AutoCorrectRuleEditControl();
            this.autoCorrectSettingsFormBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsRuleList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoCorrectSettingsFormBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // cbEnableSmartQuotes
            // 
            this.cbEnableSmartQuotes.Location = new System.Drawing.Point(8, 24);
            this.cbEnableSmartQuotes.Name = "cbEnableSmartQuotes";
            this.cbEnableSmartQuotes.Size = new System.Drawing.Size(444, 20);
            this.cbEnableSmartQuotes.TabIndex = 1;
            this.cbEnableSmartQuotes.Text = "Replace straight \"quotes\" with &smart “quotes”";
            this.cbEnableSmartQuotes.UseVisualStyleBackColor = true;
            this.cbEnableSmartQuotes.CheckedChanged += new System.EventHandler(this.cbEnableSmartQuotes_CheckedChanged);
            // 
            // lnkDeleteList
            // 
            this.lnkDeleteList.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lnkDeleteList.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkDeleteList.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkDeleteList.Location = new System.Drawing.Point(204, 184);
            this.lnkDeleteList.Name = "lnkDeleteList";
            this.lnkDeleteList.Size = new System.Drawing.Size(204, 18);
            this.lnkDeleteList.TabIndex = 6;
            this.lnkDeleteList.TabStop = true;
            this.lnkDeleteList.Text = "• Delete list";
            this.lnkDeleteList.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkDeleteList.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDeleteList_LinkClicked);
            // 
            // lnkNewList
            // 
            this.lnkNewList.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lnkNewList.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkNewList.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkNewList.Location = new System.Drawing.Point(8, 184);
            this.lnkNewList.Name = "lnkNewList";
            this.lnkNewList.Size = new System.Drawing.Size(192, 18);
            this.lnkNewList.TabIndex = 5;
            this.lnkNewList.TabStop = true;
            this.lnkNewList.Text = "• New list";
            this.lnkNewList.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkNewList.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNewList_LinkClicked);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(360, 372);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(92, 24);
            this.btnHelp.TabIndex = 0;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(264, 372);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(92, 24);
            this.btnClose.TabIndex = 12;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Smart quotes";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "AutoCorrect";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label3.Location = new System.Drawing.Point(8, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(440, 28);
            this.label3.TabIndex = 3;
            this.label3.Text = "Check the AutoCorrect lists below that you wish to use while typing, and select an item to edit the list.";
            // 
            // dgvRules
            // 
            this.dgvRules.AllowUserToAddRows = false;
            this.dgvRules.AllowUserToDeleteRows = false;
            this.dgvRules.AllowUserToResizeColumns = false;
            this.dgvRules.AllowUserToResizeRows = false;
            this.dgvRules.AutoGenerateColumns = false;
            this.dgvRules.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvRules.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvRules.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvRules.ColumnHeadersVisible = false;
            this.dgvRules.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.isCheckedDataGridViewCheckBoxColumn,
            this.nameDataGridViewTextBoxColumn});
            this.dgvRules.DataSource = this.bsRuleList;
            this.dgvRules.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvRules.GridColor = System.Drawing.Color.Lavender;
            this.dgvRules.Location = new System.Drawing.Point(8, 102);
            this.dgvRules.MultiSelect = false;
            this.dgvRules.Name = "dgvRules";
            this.dgvRules.RowHeadersVisible = false;
            this.dgvRules.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvRules.Size = new System.Drawing.Size(444, 78);
            this.dgvRules.TabIndex = 4;
            // 
            // isCheckedDataGridViewCheckBoxColumn
            // 
            this.isCheckedDataGridViewCheckBoxColumn.DataPropertyName = "IsChecked";
            this.isCheckedDataGridViewCheckBoxColumn.HeaderText = "";
            this.isCheckedDataGridViewCheckBoxColumn.Name = "isCheckedDataGridViewCheckBoxColumn";
            this.isCheckedDataGridViewCheckBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.isCheckedDataGridViewCheckBoxColumn.Width = 25;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // bsRuleList
            // 
            this.bsRuleList.DataSource = typeof(RentaZo.TranslationEnvironment.AutoCorrectSettingsForm.AutoCorrectListInfo);
            // 
            // horizontalLine3
            // 
            this.horizontalLine3.Location = new System.Drawing.Point(0, 360);
            this.horizontalLine3.Name = "horizontalLine3";
            this.horizontalLine3.Size = new System.Drawing.Size(460, 8);
            this.horizontalLine3.TabIndex = 11;
            this.horizontalLine3.TabStop = false;
            // 
            // horizontalLine2
            // 
            this.horizontalLine2.Location = new System.Drawing.Point(72, 56);
            this.horizontalLine2.Name = "horizontalLine2";
            this.horizontalLine2.Size = new System.Drawing.Size(380, 8);
            this.horizontalLine2.TabIndex = 23;
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Location = new System.Drawing.Point(80, 12);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(372, 8);
            this.horizontalLine1.TabIndex = 22;
            this.horizontalLine1.TabStop = false;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn1.HeaderText = "";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // autoCorrectRuleEditControl1
            // 
            this.autoCorrectRuleEditControl1.Enabled = false;
            this.autoCorrectRuleEditControl1.Location = new System.Drawing.Point(8, 208);
            this.autoCorrectRuleEditControl1.Name = "autoCorrectRuleEditControl1";
            this.autoCorrectRuleEditControl1.Size = new System.Drawing.Size(444, 148);
            this.autoCorrectRuleEditControl1.TabIndex = 10;
            // 
            // autoCorrectSettingsFormBindingSource
            // 
            this.autoCorrectSettingsFormBindingSource.DataSource = typeof(RentaZo.TranslationEnvironment.AutoCorrectSettingsForm);
            // 
            // AutoCorrectSettingsForm
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(460, 403);
            this.Controls.Add(this.dgvRules);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.horizontalLine3);
            this.Controls.Add(this.horizontalLine2);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lnkDeleteList);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lnkNewList);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.autoCorrectRuleEditControl1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.cbEnableSmartQuotes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoCorrectSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "AutoCorrect settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutoCorrectSettingsForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsRuleList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoCorrectSettingsFormBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
