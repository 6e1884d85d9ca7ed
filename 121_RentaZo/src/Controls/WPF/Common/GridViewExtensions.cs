/*
 * Exposes ColumnConfigurator as GridView extension methods. Each call builds a fresh configurator
 * over the grid, so no state carries over between applying settings and reading them.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    public static class GridViewExtensions
    {
        public static void ApplyColumnSettings(this GridView gridView, List<GridViewColumnSettings> columnSettings)
        {
            ColumnConfigurator configurator = new ColumnConfigurator(gridView);
            configurator.ApplyColumnSettings(columnSettings);
        }

        /// <summary>
        /// hiddenColumns maps global positions to the columns that fill those positions instead of
        /// grid columns.
        /// </summary>
        public static List<GridViewColumnSettings> GetColumnSettings(this GridView gridView, Dictionary<int, GridViewColumn> hiddenColumns)
        {
            ColumnConfigurator configurator = new ColumnConfigurator(gridView);
            return configurator.GetColumnSettings(hiddenColumns);
        }
    }
}
