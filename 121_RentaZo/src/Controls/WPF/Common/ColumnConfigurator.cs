/*
 * Reorders, resizes and hides the columns of a WPF GridView from a list of saved settings, and
 * builds such a list back from the grid. Applying records each column's starting index, empties
 * the grid, re-adds the columns named by a setting in the settings' order, then puts every
 * unmatched column back at its recorded index. A column matches a setting when its header is a
 * GridViewColumnHeader whose Name equals the setting's Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    internal class ColumnConfigurator
    {
        private GridView gridView = null;

        public ColumnConfigurator(GridView gridView)
        {
            this.gridView = gridView;
        }


        public void ApplyColumnSettings(List<GridViewColumnSettings> columnSettings)
        {
            // Taken before the grid is cleared, because unmatched columns are later put back at
            // these indices.
            Dictionary<GridViewColumn, int> columnOrder = getDefaultColumnOrder();

            // The copy holds the columns while the grid is empty; each matched column is removed
            // from it, so only unmatched columns are left for addColumnsFromCollection.
            List<GridViewColumn> columnCollectionCopy = gridView.Columns.ToList();
            gridView.Columns.Clear();

            addColumnsFromSettings(columnSettings, columnCollectionCopy);
            addColumnsFromCollection(columnCollectionCopy, columnOrder);
        }

        public List<GridViewColumnSettings> GetColumnSettings(Dictionary<int, GridViewColumn> hiddenColumns)
        {
            List<GridViewColumnSettings> columnSettings = new List<GridViewColumnSettings>();

            int visibleColumnIndex = 0;
            // The bound counts both the grid's columns and the hidden ones, since hiddenColumns is
            // keyed by global position. Example: 3 grid columns and hidden {1: X} give positions 0
            // to 3 as Columns[0], X, Columns[1], Columns[2].
            for (int globalIndex = 0; globalIndex < gridView.Columns.Count + hiddenColumns.Count; globalIndex++)
            {
                GridViewColumn column = getColumnAtGlobalIndex(globalIndex, hiddenColumns, ref visibleColumnIndex);
                addColumnSettings(columnSettings, column);
            }

            return columnSettings;
        }

        private Dictionary<GridViewColumn, int> getDefaultColumnOrder()
        {
            GridViewColumnCollection columnCollection = gridView.Columns;

            Dictionary<GridViewColumn, int> order = new Dictionary<GridViewColumn, int>();
            for (int i = 0; i < columnCollection.Count; i++)
            {
                order.Add(columnCollection[i], i);
            }

            return order;
        }

        private void addColumnsFromSettings(
            List<GridViewColumnSettings> columnSettings,
            List<GridViewColumn> columnCollectionCopy)
        {
            foreach (GridViewColumnSettings setting in columnSettings)
            {
                foreach (GridViewColumn column in columnCollectionCopy)
                {
                    GridViewColumnHeader header = column.Header as GridViewColumnHeader;
                    if (header != null && header.Name == setting.Id)
                    {
                        // The list being enumerated is changed only right before a break, so the
                        // enumeration never continues after the change. A second setting with the
                        // same Id finds nothing, because the column is already gone from the copy.
                        columnCollectionCopy.Remove(column);
                        gridView.Columns.Add(column);

                        // For a fixed-width GridViewColumnExt, coercion keeps the current width,
                        // so this assignment has no effect.
                        column.Width = setting.Width;
                        configureColumnExtFromSetting(column, setting);

                        if (setting.IsVisible)
                        {
                            break;
                        }
                        else
                        {
                            column.Width = 0;
                            break;
                        }
                    }
                }
            }
        }

        private void configureColumnExtFromSetting(GridViewColumn column, GridViewColumnSettings columnSetting)
        {
            GridViewColumnExt columnExt = column as GridViewColumnExt;
            if (columnExt != null)
            {
                columnExt.IsVisible = columnSetting.IsVisible;
                // Fixed-width columns keep their remembered width instead of taking the saved one.
                if (!columnExt.IsWidthFixed)
                {
                    columnExt.OriginalWidth = columnSetting.Width;
                }
            }
        }

        private void addColumnsFromCollection(
            List<GridViewColumn> columnCollectionCopy,
            Dictionary<GridViewColumn, int> order)
        {
            foreach (GridViewColumn column in columnCollectionCopy)
            {
                // Columns go back in the order they remain in the copy, each at the index it had
                // before the grid was cleared.
                gridView.Columns.Insert(order[column], column);
            }
        }

        private GridViewColumn getColumnAtGlobalIndex(
            int globalIndex,
            Dictionary<int, GridViewColumn> hiddenColumns,
            ref int visibleColumnIndex)
        {
            GridViewColumn column = null;
            if (!hiddenColumns.TryGetValue(globalIndex, out column))
            {
                // A position not found in hiddenColumns is filled by the next grid column in
                // order.
                column = gridView.Columns[visibleColumnIndex];
                ++visibleColumnIndex;
            }

            return column;
        }

        private static void addColumnSettings(
            List<GridViewColumnSettings> columnSettings,
            GridViewColumn column)
        {
            GridViewColumnHeader columnHeader = column.Header as GridViewColumnHeader;
            if (columnHeader == null)
            {
                return;
            }

            GridViewColumnExt columnExt = column as GridViewColumnExt;

            // Plain columns are always saved as visible with their rendered width. Extended
            // columns report OriginalWidth, which is the actual width while visible and the
            // remembered width while hidden.
            bool isVisible = columnExt == null ? true : columnExt.IsVisible;
            double width = columnExt == null ? column.ActualWidth : columnExt.OriginalWidth;

            columnSettings.Add(new GridViewColumnSettings(columnHeader.Name, width, isVisible));
        }
    }
}
