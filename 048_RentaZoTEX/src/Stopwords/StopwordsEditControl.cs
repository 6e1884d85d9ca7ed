using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common.LightResources.Stopwords;
using RentaZo.Common.Data;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using System.Reflection;
using System.Linq;

namespace RentaZo.TEX.Stopwords
{
    /// <summary>
    /// Control which can edit a stopword list.
    /// </summary>
    [DesignerCategory("UserControl")]
    public partial class StopwordsEditControl : UserControl
    {
        #region Data
        /// <summary>
        /// Always holds a list; the setter rejects null, so the property never returns null.
        /// </summary>
        private StopwordsData data = new StopwordsData();
        /// <summary>
        /// In virtual mode grid row i shows dataList[i], so this list's order is the display order
        /// and must stay in step with the grid's RowCount.
        /// </summary>
        private SortableBindingList<StopwordsDataItem> dataList = new SortableBindingList<StopwordsDataItem>(typeof(StopwordsDataItem));
        /// <summary>
        /// Set only by enableDisableEdit; refreshUI reads it so the Add and Delete links stay off
        /// while editing is disabled.
        /// </summary>
        private bool editingDisabled;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new StopwordsEditControl.
        /// </summary>
        public StopwordsEditControl()
        {
            // Designer code runs first because the localizer below sets texts on the controls it
            // creates.
            InitializeComponent();
            // At design time the control keeps its designer texts and skips localization.
            if (DesignHelper.IsDesigning())
                return;
            // ensure that the custom labels get localized texts
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }
        #endregion

        #region Enable and disable edit
        /// <summary>
        /// Turns off all editing controls.
        /// </summary>
        public void DisableEdit()
        {
            enableDisableEdit(false);
        }

        /// <summary>
        /// Turns on all editing controls.
        /// </summary>
        public void EnableEdit()
        {
            enableDisableEdit(true);
        }

        /// <summary>
        /// Enables or disables user controls.
        /// </summary>
        /// <param name="enable">true to enable edit, false to disable edit</param>
        private void enableDisableEdit(bool enable)
        {
            // The flag is set before refreshUI runs, because refreshUI enables the links from this
            // flag and not from the argument.
            editingDisabled = !enable;
            lnkDelete.Enabled = lnkAdd.Enabled = txtWord.Enabled = enable;
            dataGridView.Enabled = enable;
            refreshUI();
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Handle component disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // prevent possible event-handling infinite loop
            this.MightHaveChanges = null;

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region StopwordsData
        /// <summary>
        /// The data which this control edits. Set to edit a new data list.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StopwordsData StopwordsData
        {
            get { return data; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                data = value;
                dataList = new SortableBindingList<StopwordsDataItem>(typeof(StopwordsDataItem));
                foreach (StopwordsDataItem item in data.EasyIterator())
                    dataList.Add(item);
                // Only the count matters here, so sorting afterwards still shows the sorted order;
                // cells are fetched on demand.
                dataGridView.RowCount = dataList.Count;
                dataList.CustomSort(new StopwordComparer());
            }
        }
        #endregion

        #region HasChanges
        /// <summary>
        /// Tells you if you have made any addition or deletion in the data.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return data != null && data.HasChanges;
            }
        }
        #endregion

        #region MightHaveChanges
        /// <summary>
        /// An event that fires when the edited word list may have changed.
        /// </summary>
        public event EventHandler MightHaveChanges;
        #endregion

        #region External communication

        /// <summary>
        /// Adds a new word to the list and selects it. Text control and button
        /// states are refreshed too.
        /// </summary>
        public void AddNewWord(string word)
        {
            // Null is treated as an empty word, and an empty word adds nothing.
            txtWord.Text = word ?? "";
            if (txtWord.Text != "")
                lnkAdd_LinkClicked(null, null);
        }

        /// <summary>
        /// Selects the given words.
        /// </summary>
        public void SelectWords(string[] words)
        {
            // Clearing first means only the given words end up selected; words not in the list are
            // ignored.
            dataGridView.ClearSelection();
            for (var i = 0; i < dataList.Count; i++)
            {
                // Matching is exact and case-sensitive; a null array throws.
                if (words.Contains(dataList[i].Word))
                {
                    dataGridView.Rows[i].Selected = true;
                    // With several matches, the last matching row is scrolled into view.
                    dataGridView.FirstDisplayedScrollingRowIndex = i;
                }
            }
        }
        #endregion

        #region OnLoad
        /// <summary>
        /// Lays out the controls.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignHelper.IsDesigning())
                return;

            // The designer positions are replaced at run time: the grid fills the control, and one
            // row of word box and links sits 2 pixels below it.
            dataGridView.Location = new Point(0, 0);
            dataGridView.Size = new Size(this.Width, this.Height - txtWord.Height - 2);
            dataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblWord.Location = new Point(0, dataGridView.Bottom + 2);
            lblWord.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            txtWord.Location = new Point(lblWord.Right, dataGridView.Bottom + 2);
            txtWord.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lnkAdd.Width = lnkAdd.PreferredWidth;
            lnkAdd.Location = new Point(txtWord.Right, dataGridView.Bottom + 2);
            lnkAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lnkDelete.Width = lnkDelete.PreferredWidth;
            // Delete is right-aligned to the control's edge, while the label, the word box and Add
            // run from the left.
            lnkDelete.Location = new Point(this.Width - lnkDelete.Width, dataGridView.Bottom + 2);
            lnkDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            txtWord.Focus();
        }
        #endregion

        #region Scale control
        /// <summary>
        /// Adjust DataGridView at DPI scaling.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            // The row height is 20 scaled by the DPI factor, e.g. factor 1.5 gives 30 pixels. This
            // replaces the designer's 18 for both headers and rows.
            float height = 20F * factor.Height;
            dataGridView.ColumnHeadersHeight = (int)height;
            dataGridView.RowTemplate.Height = (int)height;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Occurs when the text changes in the word text control. Refreshes UI.
        /// </summary>
        private void txtWord_TextChanged(object sender, EventArgs e)
        {
            refreshUI();
        }

        /// <summary>
        /// Occurs when the selected cells change in the word list data view.
        /// Refreshes UI.
        /// </summary>
        private void dgvData_SelectionChanged(object sender, EventArgs e)
        {
            refreshUI();
        }
        #endregion

        #region Refresh UI
        /// <summary>
        /// Sets the states of various controls by their parent's states and
        /// current selections.
        /// </summary>
        private void refreshUI()
        {
            lnkAdd.Enabled = !editingDisabled && txtWord.Text.Length > 0;
            lnkDelete.Enabled = !editingDisabled
                && dataGridView.SelectedRows != null && dataGridView.SelectedRows.Count > 0;
        }
        #endregion

        #region Data grid handlers
        /// <summary>
        /// Occurs when the data grid control needs another value to display.
        /// </summary>
        private void dgvData_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The grid can ask for rows that dataList no longer has; those get no value.
            if (e.RowIndex < 0 || e.RowIndex >= dataList.Count)
                return;
            StopwordsDataItem item = dataList[e.RowIndex];
            string colName = dataGridView.Columns[e.ColumnIndex].Name;
            // Columns are matched by Name, so a new column needs its own branch here or it throws.
            if (colName == dgvcolBlockInside.Name)
                e.Value = item.BlocksInside;
            else if (colName == dgvcolBlocksAsFirst.Name)
                e.Value = item.BlocksAsFirst;
            else if (colName == dgvcolBlocksAsLast.Name)
                e.Value = item.BlocksAsLast;
            else if (colName == dgvcolWord.Name)
                e.Value = item.Word;
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Occurs when the value of a check box is changed.
        /// </summary>
        private void dgvData_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            StopwordsDataItem incarnation1 = dataList[e.RowIndex];
            // The original item stays unchanged, so data.Change receives both the old and the new
            // state. The list then holds the new instance.
            StopwordsDataItem incarnation2 = incarnation1.Clone();
            string colName = dataGridView.Columns[e.ColumnIndex].Name;
            if (colName == dgvcolBlockInside.Name)
                incarnation2.BlocksInside = (bool)e.Value;
            else if (colName == dgvcolBlocksAsFirst.Name)
                incarnation2.BlocksAsFirst = (bool)e.Value;
            else if (colName == dgvcolBlocksAsLast.Name)
                incarnation2.BlocksAsLast = (bool)e.Value;
            else if (colName == dgvcolWord.Name)
                throw new NotSupportedException("Thie word string cannot be changed.");
            else
                throw new NotImplementedException();
            dataList[e.RowIndex] = incarnation2;
            data.Change(incarnation1, incarnation2);
            if (MightHaveChanges != null)
                MightHaveChanges(this, null);
        }

        /// <summary>
        /// Occurs when we ask if the user has made valid changes. Passes question
        /// to the grid.
        /// </summary>
        private void dgvData_RowDirtyStateNeeded(object sender, QuestionEventArgs e)
        {
            // Reporting the current cell's dirty state lets the grid decide whether the row has
            // pending edits.
            e.Response = dataGridView.IsCurrentCellDirty;
        }

        /// <summary>
        /// Occurs when the state of the current grid cell changes. Grid is instructed
        /// to forward this state.
        /// </summary>
        private void dataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Committing at once makes a checkbox click push its value straight away, instead of
            // waiting until the cell loses focus.
            if (dataGridView.IsCurrentCellDirty)
                dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }
        #endregion

        #region Add and delete links
        /// <summary>
        /// Adds a word to the stopword list.
        /// </summary>
        private void lnkAdd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (txtWord.Text.Length == 0)
                return;

            // check for a stopword phrase
            if (StopwordsPhrases.HasPhrasesInTerms(new string[] { txtWord.Text }))
            {
                // The text stays in the box so the user can correct the phrase.
                StopwordsPhrases.DisplayStopwordPhraseWarning(StopwordsPhrases.AddedStopwordSource.Dialog, false);
                return; // don't do anything (don't even select the list item)
            }

            // An existing word is selected rather than added twice, and no change event fires.
            if (data.Contains(txtWord.Text, true))
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    if (dataList[i].Word == txtWord.Text)
                    {
                        dataGridView.ClearSelection();
                        dataGridView.Rows[i].Selected = true;
                        dataGridView.FirstDisplayedScrollingRowIndex = i;
                        break;
                    }
                }
            }
            else
            {
                StopwordsDataItem item = new StopwordsDataItem(txtWord.Text);
                data.AddNew(item);
                dataList.Add(item);
                // RowCount must grow before the new last row can be selected. The new word is
                // appended at the end and is not sorted into place.
                dataGridView.RowCount = dataList.Count;
                dataGridView.ClearSelection();
                dataGridView.Rows[dataList.Count - 1].Selected = true;
                dataGridView.FirstDisplayedScrollingRowIndex = dataList.Count - 1;
                if (MightHaveChanges != null)
                    MightHaveChanges(this, null);
            }

            // The box is cleared whether the word was added or only selected.
            txtWord.Text = "";
        }

        /// <summary>
        /// Removes a word from the stopword list.
        /// </summary>
        private void lnkDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Each selected word is removed from the data, the display list and the grid together,
            // so the indices stay aligned.
            foreach (DataGridViewRow row in dataGridView.SelectedRows)
            {
                StopwordsDataItem item = dataList[row.Index];
                data.Remove(item);
                dataList.Remove(item);
                dataGridView.Rows.Remove(row);
            }
            // The change event fires even when nothing was selected.
            if (MightHaveChanges != null)
                MightHaveChanges(this, null);
        }
        #endregion
    }

    #region StopwordComparer
    /// <summary>
    /// Custom comparer that ignores bool values.
    /// </summary>
    class StopwordComparer : IComparer<StopwordsDataItem>
    {
        public int Compare(StopwordsDataItem x, StopwordsDataItem y)
        {
            // Orders by Word only, using the culture-sensitive and case-sensitive string.Compare.
            return string.Compare(x.Word, y.Word);
        }
    }
    #endregion
}
