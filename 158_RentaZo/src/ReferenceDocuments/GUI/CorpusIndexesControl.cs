/*
 * Lists corpus indexes in a read-only grid bound through a BindingSource to a SortableBindingList.
 * SetData merges each new snapshot into that list by IndexInstanceId. Rows missing from the
 * snapshot are removed, matching rows are updated in place, and unseen ones are appended. Because
 * existing row objects are kept, their InfoChanged subscribers and the grid's rows survive each
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common.Data;
using RentaZo.Common.GUI;
using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.ReferenceDocuments.Common;
using DataGridViewEx = RentaZo.Controls.Grids.DataGridViewEx;

namespace RentaZo.ReferenceDocuments.GUI;

public class CorpusIndexesControl : UserControl
{
    private SortableBindingList<CorpusIndexDisplayedRecord> dataList;

    private IContainer components;

    private BindingSource bsCorpusIndexes;

    private DataGridViewEx dgvIndexes;

    private DataGridViewAnimatedImageColumn IndexState;

    private DataGridViewTextBoxColumn corpusNameDataGridViewTextBoxColumn1;

    private DataGridViewTextBoxColumn languageDataGridViewTextBoxColumn1;

    private DataGridViewTextBoxColumn entriesPendingIndexingDataGridViewTextBoxColumn1;

    private DataGridViewTextBoxColumn entriesInExpressQueueDataGridViewTextBoxColumn1;

    public CorpusIndexesControl()
    {
        InitializeComponent();
        ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        dataList = new SortableBindingList<CorpusIndexDisplayedRecord>();
        // Replaces the type-only data source set in InitializeComponent with the live list.
        bsCorpusIndexes.DataSource = dataList;
    }

    public void HideNameColumn()
    {
        // Index 1 is the corpus name column, since AddRange puts the state image column at 0.
        dgvIndexes.Columns[1].Visible = false;
    }

    public void SetData(List<CorpusIndexDisplayedRecord> updateList)
    {
        bsCorpusIndexes.SuspendBinding();

        HashSet<int> updatedIds = new HashSet<int>();
        HashSet<int> newInstanceIds = new HashSet<int>(updateList.Select((CorpusIndexDisplayedRecord a) => a.IndexInstanceId));
        // Walking backwards lets RemoveAt shift only rows that have already been visited.
        for (int num = dataList.Count - 1; num >= 0; num--)
        {
            if (!newInstanceIds.Contains(dataList[num].IndexInstanceId))
            {
                dataList.RemoveAt(num);
                continue;
            }

            // Single requires exactly one match, so duplicate ids in updateList throw
            // InvalidOperationException.
            CorpusIndexDisplayedRecord index2 = updateList.Single((CorpusIndexDisplayedRecord index) => index.IndexInstanceId == dataList[num].IndexInstanceId);
            // Only counts and state are copied; the kept row's CorpusName stays as it was.
            dataList[num].IndexedEntryCount = index2.IndexedEntryCount;
            dataList[num].EntriesPendingIndexing = index2.EntriesPendingIndexing;
            dataList[num].EntriesInExpressQueue = index2.EntriesInExpressQueue;
            dataList[num].SetIndexStateEnum(index2.GetIndexStateEnum());
            updatedIds.Add(dataList[num].IndexInstanceId);
        }

        // Example: current ids {A, B}, update {B, C}: A is removed, B is updated in place, and C
        // is appended here.
        foreach (CorpusIndexDisplayedRecord item in updateList)
        {
            if (!updatedIds.Contains(item.IndexInstanceId))
            {
                dataList.Add(item);
            }
        }

        // Binding stays suspended across all the removes, updates and adds, and is resumed only
        // once they are finished.
        bsCorpusIndexes.ResumeBinding();
        dgvIndexes.Invalidate();
    }

    private IComparer<CorpusIndexDisplayedRecord> GetComparer(PropertyDescriptor property, ListSortDirection sortDirection)
    {
        // Converts the binding list's sort direction into the WinForms SortOrder the comparer
        // expects.
        return new CorpusIndexDisplayedRecordComparer<CorpusIndexDisplayedRecord>(property.Name, (sortDirection == ListSortDirection.Ascending) ? SortOrder.Ascending : SortOrder.Descending);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new Container();
        DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
        bsCorpusIndexes = new BindingSource(components);
        dgvIndexes = new DataGridViewEx();
        IndexState = new DataGridViewAnimatedImageColumn();
        corpusNameDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
        languageDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
        entriesPendingIndexingDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
        entriesInExpressQueueDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
        ((ISupportInitialize)bsCorpusIndexes).BeginInit();
        ((ISupportInitialize)dgvIndexes).BeginInit();
        SuspendLayout();
        bsCorpusIndexes.DataSource = typeof(CorpusIndexDisplayedRecord);
        dgvIndexes.AllowUserToAddRows = false;
        dgvIndexes.AllowUserToDeleteRows = false;
        dgvIndexes.AutoGenerateColumns = false;
        dgvIndexes.BackgroundColor = SystemColors.Window;
        headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        headerStyle.BackColor = SystemColors.Control;
        headerStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 238);
        headerStyle.ForeColor = SystemColors.WindowText;
        headerStyle.SelectionBackColor = SystemColors.Highlight;
        headerStyle.SelectionForeColor = SystemColors.HighlightText;
        headerStyle.WrapMode = DataGridViewTriState.False;
        dgvIndexes.ColumnHeadersDefaultCellStyle = headerStyle;
        dgvIndexes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgvIndexes.Columns.AddRange(new DataGridViewColumn[] { IndexState, corpusNameDataGridViewTextBoxColumn1, languageDataGridViewTextBoxColumn1, entriesPendingIndexingDataGridViewTextBoxColumn1, entriesInExpressQueueDataGridViewTextBoxColumn1 });
        dgvIndexes.DataSource = bsCorpusIndexes;
        dgvIndexes.Dock = DockStyle.Fill;
        dgvIndexes.Location = new Point(0, 0);
        dgvIndexes.MultiSelect = false;
        dgvIndexes.Name = "dgvIndexes";
        dgvIndexes.ReadOnly = true;
        dgvIndexes.RowHeadersVisible = false;
        dgvIndexes.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        dgvIndexes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvIndexes.Size = new Size(556, 216);
        dgvIndexes.TabIndex = 1;
        IndexState.DataPropertyName = "IndexState";
        IndexState.HeaderText = "";
        IndexState.Name = "IndexState";
        IndexState.ReadOnly = true;
        IndexState.Resizable = DataGridViewTriState.True;
        IndexState.Width = 26;
        corpusNameDataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        corpusNameDataGridViewTextBoxColumn1.DataPropertyName = "CorpusName";
        corpusNameDataGridViewTextBoxColumn1.HeaderText = "Corpus name";
        corpusNameDataGridViewTextBoxColumn1.Name = "corpusNameDataGridViewTextBoxColumn1";
        corpusNameDataGridViewTextBoxColumn1.ReadOnly = true;
        languageDataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        languageDataGridViewTextBoxColumn1.DataPropertyName = "Language";
        languageDataGridViewTextBoxColumn1.HeaderText = "Language";
        languageDataGridViewTextBoxColumn1.Name = "languageDataGridViewTextBoxColumn1";
        languageDataGridViewTextBoxColumn1.ReadOnly = true;
        entriesPendingIndexingDataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        entriesPendingIndexingDataGridViewTextBoxColumn1.DataPropertyName = "EntriesPendingIndexing";
        entriesPendingIndexingDataGridViewTextBoxColumn1.HeaderText = "Entries pending indexing";
        entriesPendingIndexingDataGridViewTextBoxColumn1.Name = "entriesPendingIndexingDataGridViewTextBoxColumn1";
        entriesPendingIndexingDataGridViewTextBoxColumn1.ReadOnly = true;
        entriesPendingIndexingDataGridViewTextBoxColumn1.Width = 147;
        entriesInExpressQueueDataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        entriesInExpressQueueDataGridViewTextBoxColumn1.DataPropertyName = "EntriesInExpressQueue";
        entriesInExpressQueueDataGridViewTextBoxColumn1.HeaderText = "Entries in express queue";
        entriesInExpressQueueDataGridViewTextBoxColumn1.Name = "entriesInExpressQueueDataGridViewTextBoxColumn1";
        entriesInExpressQueueDataGridViewTextBoxColumn1.ReadOnly = true;
        entriesInExpressQueueDataGridViewTextBoxColumn1.Width = 147;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(dgvIndexes);
        Name = "CorpusIndexesControl";
        Size = new Size(556, 216);
        ((ISupportInitialize)bsCorpusIndexes).EndInit();
        ((ISupportInitialize)dgvIndexes).EndInit();
        ResumeLayout(false);
    }
}
