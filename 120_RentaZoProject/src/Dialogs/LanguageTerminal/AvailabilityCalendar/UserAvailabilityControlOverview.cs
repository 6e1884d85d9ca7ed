/*
 * Keeps one OverviewItem per visible calendar column and updates those items when the visible
 * range or the data changes. Both handlers first resize the item list to the range length. They
 * then update item i with absolute day Start + i and visible column i. Range changes are unforced,
 * so items skip days whose capacity object is unchanged. Data-context changes force every item to
 * redraw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using RentaZo.ApplicationFramework.Controls.WPF.SmoothPanel;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class UserAvailabilityControlOverview
    {
        private Grid containerGrid;

        private List<OverviewItem> overviewItems = new List<OverviewItem>();

        public UserAvailabilityControlOverview(Grid containerGrid)
        {
            this.containerGrid = containerGrid;
        }

        public void HandleVisibleColumnsChange(ColumnRange oldRange, ColumnRange newRange, UserAvailabilityDataContext dataContext)
        {
            adjustOverviewColumnsCount(newRange.Length);
            for (int i = 0; i < newRange.Length; i++)
            {
                overviewItems[i].Update(dataContext, newRange.Start + i, i, false);
            }
        }

        public void HandleDataContextChange(ColumnRange visibleRange, UserAvailabilityDataContext dataContext)
        {
            adjustOverviewColumnsCount(visibleRange.Length);
            for (int i = 0; i < visibleRange.Length; i++)
            {
                overviewItems[i].Update(dataContext, visibleRange.Start + i, i, true);
            }
        }

        /// <summary>
        /// The list grows by appending new items. It shrinks from the end, and each removed item's
        /// controls are detached from the grid first. For example, going from 7 columns to 5 drops
        /// items 5 and 6, and items 0 to 4 keep their columns.
        /// </summary>
        private void adjustOverviewColumnsCount(int columnCount)
        {
            while (columnCount > overviewItems.Count)
            {
                overviewItems.Add(new OverviewItem(containerGrid));
            }

            while (columnCount < overviewItems.Count)
            {
                OverviewItem lastItem = overviewItems.Last();
                lastItem.RemoveFromGrid();
                overviewItems.Remove(lastItem);
            }
        }
    }
}
