using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationEnvironment.SegmentationRules;

namespace RentaZo.TranslationEnvironment.GUI.Segmentation
{
    /// <summary>
    /// Editor of a segmentation rules resource ("SegRules"), opened by SegmentationRulesResourceControl.
    /// In no part of the first commit; written from its caller and from the data it edits (074's
    /// SegmentationRulesData): the break patterns, each with the exception patterns where the break must not
    /// happen, and the named lists ("#end#", "#cap#" ...) that the patterns name, with the case sensitivity of
    /// abbreviations and the sample text. Each side is a list of names with the items of the selected name, one
    /// a line. The data is edited on a copy: ResourceData builds the new data, HasChanges compares it with the
    /// data the form got (ListContainer.EqualsLC).
    /// </summary>
    [DesignerCategory("Form")]
    public class SegmentationRulesEditForm : ResourceEditFormBase
    {
        private IContainer components = null;
        private TabControl tabControl;
        private TabPage tabRules;
        private TabPage tabLists;
        private CheckBox chkCaseSensitiveAbbr;
        private Label lblSampleText;
        private TextBox txtSampleText;
        private NamedListEditor rulesEditor;
        private NamedListEditor listsEditor;

        private readonly SegmentationRulesData originalData;

        /// <summary>
        /// Creates the editor of a segmentation rules resource.
        /// </summary>
        /// <param name="info">resource descriptor</param>
        /// <param name="resourceData">resource data to edit</param>
        /// <param name="handleCommit">what to do on save</param>
        public SegmentationRulesEditForm(ResourceInfo info, SegmentationRulesData resourceData, ResourceEditSaveDelegate handleCommit)
            : base(info, handleCommit)
        {
            InitializeComponent();
            originalData = resourceData ?? new SegmentationRulesData();
            if (RentaZo.Common.DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            if (info != null)
                this.Text = this.Text + " - " + info.Name;

            rulesEditor.Load(originalData.SentenceMatchPatterns);
            listsEditor.Load(originalData.RegexExtensionNames);
            chkCaseSensitiveAbbr.Checked = originalData.CaseSensitiveAbbr;
            txtSampleText.Text = originalData.SampleText ?? string.Empty;
        }

        #region ResourceData

        /// <summary>
        /// The edited rules; the timestamp is the one of the data the form got.
        /// </summary>
        public override IDataWithTimestamp ResourceData
        {
            get
            {
                SegmentationRulesData data = new SegmentationRulesData();
                data.Timestamp = originalData.Timestamp;
                data.SentenceMatchPatterns = rulesEditor.ToListContainer();
                data.RegexExtensionNames = listsEditor.ToListContainer();
                data.CaseSensitiveAbbr = chkCaseSensitiveAbbr.Checked;
                data.SampleText = txtSampleText.Text;
                return data;
            }
        }

        #endregion

        #region HasChanges

        protected override bool HasChanges()
        {
            SegmentationRulesData edited = (SegmentationRulesData)ResourceData;
            return !sameLists(originalData.SentenceMatchPatterns, edited.SentenceMatchPatterns)
                || !sameLists(originalData.RegexExtensionNames, edited.RegexExtensionNames)
                || originalData.CaseSensitiveAbbr != edited.CaseSensitiveAbbr
                || (originalData.SampleText ?? string.Empty) != (edited.SampleText ?? string.Empty);
        }

        /// <summary>
        /// A missing container counts as an empty one.
        /// </summary>
        private static bool sameLists(ListContainer original, ListContainer edited)
        {
            if (original == null || original.List.Count == 0)
                return edited.List.Count == 0;
            return original.EqualsLC(edited);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabRules = new System.Windows.Forms.TabPage();
            this.rulesEditor = new NamedListEditor();
            this.tabLists = new System.Windows.Forms.TabPage();
            this.listsEditor = new NamedListEditor();
            this.chkCaseSensitiveAbbr = new System.Windows.Forms.CheckBox();
            this.lblSampleText = new System.Windows.Forms.Label();
            this.txtSampleText = new System.Windows.Forms.TextBox();
            this.tabControl.SuspendLayout();
            this.tabRules.SuspendLayout();
            this.tabLists.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabRules);
            this.tabControl.Controls.Add(this.tabLists);
            this.tabControl.Location = new System.Drawing.Point(6, 6);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(616, 330);
            this.tabControl.TabIndex = 0;
            // 
            // tabRules
            // 
            this.tabRules.Controls.Add(this.rulesEditor);
            this.tabRules.Name = "tabRules";
            this.tabRules.Padding = new System.Windows.Forms.Padding(3);
            this.tabRules.Text = "Break rules";
            this.tabRules.UseVisualStyleBackColor = true;
            // 
            // rulesEditor
            // 
            this.rulesEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rulesEditor.Name = "rulesEditor";
            this.rulesEditor.NameHeader = "Break after";
            this.rulesEditor.ItemsHeader = "Exceptions (one a line)";
            // 
            // tabLists
            // 
            this.tabLists.Controls.Add(this.listsEditor);
            this.tabLists.Name = "tabLists";
            this.tabLists.Padding = new System.Windows.Forms.Padding(3);
            this.tabLists.Text = "Lists";
            this.tabLists.UseVisualStyleBackColor = true;
            // 
            // listsEditor
            // 
            this.listsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listsEditor.Name = "listsEditor";
            this.listsEditor.NameHeader = "List name";
            this.listsEditor.ItemsHeader = "Items (one a line)";
            // 
            // chkCaseSensitiveAbbr
            // 
            this.chkCaseSensitiveAbbr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkCaseSensitiveAbbr.AutoSize = true;
            this.chkCaseSensitiveAbbr.Location = new System.Drawing.Point(8, 342);
            this.chkCaseSensitiveAbbr.Name = "chkCaseSensitiveAbbr";
            this.chkCaseSensitiveAbbr.TabIndex = 1;
            this.chkCaseSensitiveAbbr.Text = "Abbreviations are case sensitive";
            this.chkCaseSensitiveAbbr.UseVisualStyleBackColor = true;
            // 
            // lblSampleText
            // 
            this.lblSampleText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSampleText.AutoSize = true;
            this.lblSampleText.Location = new System.Drawing.Point(6, 368);
            this.lblSampleText.Name = "lblSampleText";
            this.lblSampleText.TabIndex = 2;
            this.lblSampleText.Text = "Sample text:";
            // 
            // txtSampleText
            // 
            this.txtSampleText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSampleText.Location = new System.Drawing.Point(6, 386);
            this.txtSampleText.Multiline = true;
            this.txtSampleText.Name = "txtSampleText";
            this.txtSampleText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtSampleText.Size = new System.Drawing.Size(616, 60);
            this.txtSampleText.TabIndex = 3;
            // 
            // SegmentationRulesEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(628, 490);
            this.Controls.Add(this.txtSampleText);
            this.Controls.Add(this.lblSampleText);
            this.Controls.Add(this.chkCaseSensitiveAbbr);
            this.Controls.Add(this.tabControl);
            this.MinimumSize = new System.Drawing.Size(520, 420);
            this.Name = "SegmentationRulesEditForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Edit segmentation rules";
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.Controls.SetChildIndex(this.chkCaseSensitiveAbbr, 0);
            this.Controls.SetChildIndex(this.lblSampleText, 0);
            this.Controls.SetChildIndex(this.txtSampleText, 0);
            this.tabRules.ResumeLayout(false);
            this.tabLists.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// A ListContainer of named ListContainers as it is edited: the names in a list (added, renamed and
        /// removed in place), the items of the selected name in a text box, one a line.
        /// </summary>
        private class NamedListEditor : UserControl
        {
            private readonly DataGridView dgvNames = new DataGridView();
            private readonly DataGridViewTextBoxColumn colName = new DataGridViewTextBoxColumn();
            private readonly Label lblItems = new Label();
            private readonly TextBox txtItems = new TextBox();
            private readonly SplitContainer split = new SplitContainer();

            /// <summary>
            /// The items of each name row (rows are matched by reference: names may repeat).
            /// </summary>
            private readonly Dictionary<DataGridViewRow, List<string>> itemsOfRow = new Dictionary<DataGridViewRow, List<string>>();
            private DataGridViewRow shownRow;

            public NamedListEditor()
            {
                colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                colName.SortMode = DataGridViewColumnSortMode.NotSortable;
                dgvNames.Columns.Add(colName);
                dgvNames.Dock = DockStyle.Fill;
                dgvNames.RowHeadersWidth = 24;
                dgvNames.AllowUserToAddRows = true;
                dgvNames.AllowUserToDeleteRows = true;
                dgvNames.AllowUserToResizeRows = false;
                dgvNames.MultiSelect = false;
                dgvNames.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                dgvNames.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
                dgvNames.CurrentCellChanged += (s, e) => showItemsOfCurrentRow();
                dgvNames.UserDeletingRow += (s, e) => { if (e.Row == shownRow) shownRow = null; itemsOfRow.Remove(e.Row); };

                lblItems.Dock = DockStyle.Top;
                lblItems.AutoSize = true;
                lblItems.Padding = new Padding(0, 0, 0, 3);
                txtItems.Dock = DockStyle.Fill;
                txtItems.Multiline = true;
                txtItems.AcceptsReturn = true;
                txtItems.WordWrap = false;
                txtItems.ScrollBars = ScrollBars.Both;
                txtItems.Enabled = false;

                split.Dock = DockStyle.Fill;
                split.Panel1.Controls.Add(dgvNames);
                split.Panel2.Controls.Add(txtItems);
                split.Panel2.Controls.Add(lblItems);
                Controls.Add(split);
            }

            public string NameHeader
            {
                get { return colName.HeaderText; }
                set { colName.HeaderText = value; }
            }

            public string ItemsHeader
            {
                get { return lblItems.Text; }
                set { lblItems.Text = value; }
            }

            /// <summary>
            /// Shows the named lists of the container (null shows none).
            /// </summary>
            public void Load(ListContainer container)
            {
                dgvNames.Rows.Clear();
                itemsOfRow.Clear();
                shownRow = null;
                if (container != null)
                {
                    foreach (object element in container.List)
                    {
                        ListContainer named = element as ListContainer;
                        if (named == null)
                            continue;
                        int index = dgvNames.Rows.Add(Convert.ToString(named.Name));
                        itemsOfRow[dgvNames.Rows[index]] = named.List.Cast<object>().Select(Convert.ToString).ToList();
                    }
                }
                showItemsOfCurrentRow();
            }

            /// <summary>
            /// The edited lists in the shape SegmentationRulesData holds them: a container of named containers,
            /// each also listed under its name. Rows without a name are left out, empty lines of the items too.
            /// </summary>
            public ListContainer ToListContainer()
            {
                storeShownItems();
                ListContainer result = new ListContainer();
                foreach (DataGridViewRow row in dgvNames.Rows)
                {
                    if (row.IsNewRow)
                        continue;
                    string name = Convert.ToString(row.Cells[0].Value);
                    if (string.IsNullOrEmpty(name))
                        continue;
                    ListContainer named = new ListContainer();
                    named.Name = name;
                    List<string> items;
                    if (itemsOfRow.TryGetValue(row, out items))
                    {
                        foreach (string item in items)
                            named.Add(item);
                    }
                    result.Add(named, named.Name);
                }
                return result;
            }

            private void storeShownItems()
            {
                if (shownRow == null || shownRow.Index < 0)
                    return;
                itemsOfRow[shownRow] = txtItems.Lines.Where(l => l.Length > 0).ToList();
            }

            private void showItemsOfCurrentRow()
            {
                storeShownItems();
                DataGridViewRow row = dgvNames.CurrentRow;
                if (row == null || row.IsNewRow)
                {
                    shownRow = null;
                    txtItems.Lines = new string[0];
                    txtItems.Enabled = false;
                    return;
                }
                shownRow = row;
                List<string> items;
                txtItems.Lines = itemsOfRow.TryGetValue(row, out items) ? items.ToArray() : new string[0];
                txtItems.Enabled = true;
            }
        }
    }
}
