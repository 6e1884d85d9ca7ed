/*
 * Edits a zip filter configuration held in the zipConfig field and keeps the grid, sample list and
 * preview tree in step with it. Every handler changes zipConfig first and then calls updateUI,
 * refreshBindingList or updateArchiveContentTreeView to redraw from it, so the controls never hold
 * state of their own. Most edits call OnChanged, while loading through the constructor or the
 * ViewState setter ends with ResetChanged so that loading does not count as a user change.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.ZipFilter;
using RentaZo.DocConverterFramework.Sdk.UI;
using System.Reflection;
using System.IO;
using RentaZo.Utils.Gui.CommonControls;
using System.ComponentModel;
using System.Drawing;

namespace RentaZo.DocConverters.ZipFilter.UI
{
    [Control(typeof(ZipFilterConfiguration))]
    public partial class ZipFilterConfigurationControl : ParagraphBasedConfigControlBase
    {
        /// <summary>
        /// Does nothing, not even a redraw, when configuration changes are not allowed. Paths that
        /// are null or do not exist are dropped; for example, additional samples {null, "a.zip"
        /// (exists), "gone.zip"} add only "a.zip", and an all-invalid array skips the second
        /// AddSampleFiles call.
        /// </summary>
        public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded)
        {
            if (!configModificationAllowedIfNeeded)
                return;

            if (primarySample != null && File.Exists(primarySample))
                zipConfig.AddSampleFiles(new List<string> { primarySample });

            if (additionalSamples != null)
            {
                List<string> otherSamples = new List<string>();
                foreach (string path in additionalSamples)
                {
                    if (path != null && File.Exists(path))
                        otherSamples.Add(path);
                }

                if (otherSamples.Count > 0)
                    zipConfig.AddSampleFiles(otherSamples);
            }

            this.updateUI();
        }

        public ZipFilterConfigurationControl()
        {
            InitializeComponent();

            //lokalizacio
            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(
                System.Reflection.Assembly.GetExecutingAssembly(), this);

            // Clears the changed flag so that building and localizing the control does not mark it
            // as modified.
            this.ResetChanged();
        }

        /// <summary>
        /// Working copy that all handlers edit; callers never get this instance, only copies
        /// through ViewState.
        /// </summary>
        ZipFilterConfiguration zipConfig = new ZipFilterConfiguration();

        public override ParagraphBasedConverterConfigBase ViewState
        {
            get
            {
                // Returns a new object filled by CopyData, so the caller gets a different instance
                // from the field.
                ZipFilterConfiguration result = new ZipFilterConfiguration();
                result.CopyData(zipConfig);
                return result;
            }
            set
            {
                // A null value also fails the is test and throws.
                if (!(value is ZipFilterConfiguration))
                    throw new ArgumentException();

                ZipFilterConfiguration c = value as ZipFilterConfiguration;
                zipConfig.CopyData(c);
                this.updateUI();

                // Runs after updateUI because setting the checkbox can fire CheckedChanged, which
                // calls OnChanged; resetting last clears that flag.
                this.ResetChanged();
            }
        }

        private void updateUI()
        {
            this.cbImportUnmatchedEntries.Checked = zipConfig.ZipFilterSearchPattern.ImportUnmatchedEntries;
            // Clearing the text also disables the Add button through
            // tbNewSearchPattern_TextChanged.
            this.tbNewSearchPattern.Text = "";
            this.refreshBindingList();

            this.updateArchiveContentTreeView();
        }

        private void cbImportUnmatchedEntries_CheckedChanged(object sender, EventArgs e)
        {
            zipConfig.ZipFilterSearchPattern.ImportUnmatchedEntries = this.cbImportUnmatchedEntries.Checked;
            updateArchiveContentTreeView();
            this.OnChanged(sender, e);
        }

        private void btnAddSearchPattern_Click(object sender, EventArgs e)
        {
            bool tempChange = false;

            string pattern = this.tbNewSearchPattern.Text;
            // AddPattern reports whether the pattern was accepted; a false result leaves the UI
            // and the changed flag as they were.
            tempChange |= zipConfig.AddPattern(pattern);

            if (tempChange)
            {
                this.OnChanged(sender, e);
                this.updateUI();
            }
        }

        void searchPatternRemove()
        {
            bool tempChange = false;
            List<string> patterns = new List<string>();
            // Values are read from selected cells in any column and passed to RemovePattern as
            // strings.
            int i = this.dgvSearchPatterns.GetCellCount(DataGridViewElementStates.Selected);

            if (i > 0)
            {
                for (int num = 0; num < i; num++)
                {
                    object value = this.dgvSearchPatterns.SelectedCells[num].Value;
                    if (value != null)
                        patterns.Add(value.ToString());
                }
            }

            for (int k = patterns.Count - 1; k >= 0; k--)
            {
                tempChange |= zipConfig.RemovePattern(patterns[k]);
            }

            // The grid is rebound only when RemovePattern reported a removal; the callers raise
            // OnChanged either way.
            if (tempChange)
            {
                this.refreshBindingList();
                this.updateUI();
            }
        }
        private void dgvSearchPatterns_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                this.searchPatternRemove();
                this.OnChanged(sender, e);
            }
        }
        private void btnRemoveSearchPattern_Click(object sender, EventArgs e)
        {
            searchPatternRemove();
            this.OnChanged(sender, e);
        }

        void refreshBindingList()
        {
            // The BindingList wraps the configuration's list instead of copying it, so grid edits
            // write straight into zipConfig.
            BindingList<SearchPattern> source = new BindingList<SearchPattern>(zipConfig.ZipFilterSearchPattern.SearchPatternsamples);
            // Ends any edit in progress before the data source is replaced.
            this.dgvSearchPatterns.EndEdit();
            this.dgvSearchPatterns.DataSource = source;

            BindingList<string> source2 = new BindingList<string>(this.zipConfig.SampleFiles);
            this.listBoxZipFiles.DataSource = source2;
        }

        private void tbNewSearchPattern_TextChanged(object sender, EventArgs e)
        {
            // Only an empty string disables Add; text made of spaces still enables it.
            if (this.tbNewSearchPattern.Text == "")
            {
                this.btnAddSearchPattern.Enabled = false;
            }
            else
            {
                this.btnAddSearchPattern.Enabled = true;
            }
        }

        private void btnAddZipFiles_Click(object sender, EventArgs e)
        {
            List<string> newFiles = this.getNewSampleFiles();
            // A cancelled dialog yields an empty list, which is still passed on and still raises
            // OnChanged.
            zipConfig.AddSampleFiles(newFiles);

            this.OnChanged(sender, e);
            this.updateUI();
        }
        private void removeSampleFiles()
        {
            // SelectedIndex is -1 when nothing is selected, so no change is raised then.
            if (listBoxZipFiles.SelectedIndex != -1)
            {
                // Reads the items backwards, from the last selected to the first.
                for (int i = this.listBoxZipFiles.SelectedItems.Count - 1; i >= 0; i--)
                {
                    string fileToRemove = this.listBoxZipFiles.SelectedItems[i].ToString();
                    this.zipConfig.RemoveSampleFile(fileToRemove);
                }
                // Clears the selection before updateUI rebinds the list box.
                this.listBoxZipFiles.ClearSelected();
                updateUI();
                this.OnChanged(this, EventArgs.Empty);
            }
        }

        private void btnRemoveSampleFiles_Click(object sender, EventArgs e)
        {
            removeSampleFiles();
        }

        private void listBoxSampleFiles_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                removeSampleFiles();
        }

        public void updateArchiveContentTreeView()
        {
            this.tvArchiveFiles.Nodes.Clear();
            FilteredPreviewStructure filteredPreviewStructure = this.zipConfig.GetAvailableFilteredPreviewStructure();
            // The warning is hidden on each rebuild and shown again only while the preview reports
            // ambiguous filtering.
            this.lblWarning.Hide();

            if (!filteredPreviewStructure.UnAmbiguousFiltering)
            {
                this.lblWarning.Show();
            }

            foreach (FilteredPreviewStructure.FilteredPreviewNode current in filteredPreviewStructure.topLevelNodes)
            {
                TreeNode treeViewNode = this.getTreeViewNode(current);
                // A top-level archive that cannot be extracted keeps its node but gets a localized
                // suffix and red text.
                if (!current.Extractable)
                {
                    treeViewNode.Text = string.Concat(new string[]
                    {
                    treeViewNode.Text,
                    " - ",
                    RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocConverter.Zip Filter.ExceptionOccured")
                    });
                    treeViewNode.ForeColor = Color.Red;
                }
                this.tvArchiveFiles.Nodes.Add(treeViewNode);
                // Called once per top-level node after it is added, so that the node and its
                // subtree are in the tree when their checkboxes are refreshed.
                this.tvArchiveFiles.RefreshCheckBoxes(treeViewNode);
            }
            this.tvArchiveFiles.ExpandAll();
        }

        /// <summary>
        /// Builds the subtree recursively. Each child is checked when it is not filtered out, so a
        /// checked node is one the filter would import; the checked state of the returned node
        /// itself is left to the caller.
        /// </summary>
        TreeNode getTreeViewNode(FilteredPreviewStructure.FilteredPreviewNode node)
        {
            TreeNode treeNode = new TreeNode
            {
                Text = node.Name,
                ToolTipText = node.Tooltip
            };
            foreach (FilteredPreviewStructure.FilteredPreviewNode current in node.embeddedNodes)
            {
                TreeNode treeViewNode = this.getTreeViewNode(current);
                treeViewNode.Checked = (!current.IsFiltered);
                treeNode.Nodes.Add(treeViewNode);
            }
            return treeNode;
        }

        List<string> getNewSampleFiles()
        {
            // The filter string pairs a localized label with each wildcard, giving a zip choice
            // and an all-files choice; the using block disposes the dialog.
            using (OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Multiselect = true,
                Filter = (RentaZo.Common.RentaZoResourceManager.Instance.GetString("FileNameFilters.ZIP") + " (*.zip)|*.zip|" + RentaZo.Common.RentaZoResourceManager.Instance.GetString("FileNameFilters.All") + " (*.*)|*.*")
            })
            {
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return new List<string>(openFileDialog.FileNames);
                }
            }
            // Reached when the dialog is cancelled or closed, giving callers an empty list instead
            // of null.
            return new List<string>();
        }

        private void dgvSearchPatterns_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A checkbox cell keeps its new value uncommitted until it leaves edit mode;
            // committing on click makes CellValueChanged fire at once.
            this.dgvSearchPatterns.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgvSearchPatterns_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A RowIndex of -1 is the header row, which has no cell to check.
            if (e.RowIndex != -1)
            {
                // A row whose changed cell has been emptied is removed from the grid. The lookup
                // uses the cell given in e.
                if (this.dgvSearchPatterns.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null)
                    dgvSearchPatterns.Rows.Remove(dgvSearchPatterns.Rows[e.RowIndex]);
            }
            // The grid is rebound from zipConfig and the preview redrawn, so the new value shows
            // at once.
            this.refreshBindingList();
            updateArchiveContentTreeView();
            OnChanged(sender, e);
        }

        private void dgvSearchPatterns_SelectionChanged(object sender, EventArgs e)
        {
            // The Remove button starts disabled and is enabled only if a selected cell lies in
            // column index 1, the Import checkbox column.
            this.btnRemoveSearchPattern.Enabled = false;
            int i = this.dgvSearchPatterns.GetCellCount(DataGridViewElementStates.Selected);
            if (i > 0)
            {
                for (int num = 0; num < i; num++)
                {
                    if (this.dgvSearchPatterns.SelectedCells[num].ColumnIndex == 1)
                    {
                        this.btnRemoveSearchPattern.Enabled = true;
                        break;
                    }
                }
            }
        }
    }
}
