using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace RentaZo.Controls 
{
    /// <summary>
    /// Grid that keeps its row selection across sorting when data-bound.
    /// </summary>
    public class DataGridViewEx : DataGridView
    {
        public DataGridViewEx()
        {
            // Full-row selection so the saved selection is per data item.
            this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        public override void Sort(DataGridViewColumn dataGridViewColumn, ListSortDirection direction)
        {
            ArrayList rows = new ArrayList();
            
            // Data items are saved rather than row indexes, since sorting reorders the rows.
            if (this.DataSource != null)
            {
                // First, save the data items of the selected rows in an arraylist.
                // This is pretty ugly but other solution doesn't work because
                // the sorting changes the rows of the datagrid even with no datasource.
                for (int i = 0; i < this.Rows.Count; i++)
                {
                    if (this.Rows[i].Selected)
                        rows.Add(this.Rows[i].DataBoundItem);
                }
            }
            // Sort the datagrid 
            base.Sort(dataGridViewColumn, direction);

            // Reselect the rows that were selected before sorting
            if (this.DataSource != null)
            {
                // First, clear all of the selection even calling sort if sorting while there is no row now.
                this.ClearSelection();
                for (int i = 0; i < this.Rows.Count; i++)
                {
                    // Rows are matched by equality of the bound item, so duplicate items are all
                    // reselected when MultiSelect is on.
                    if (rows.Contains(this.Rows[i].DataBoundItem))
                    {
                        this.Rows[i].Selected = true;
                        // With single selection only the first matching row is reselected.
                        if (!this.MultiSelect)
                        {
                            break;
                        }
                    }
                }
            }            
        }

        public override void Sort(IComparer comparer)
        {
            base.Sort(comparer);
        }
    }
}
