/*
 * Code-behind for the events list view. The constructor loads the XAML and, outside the designer,
 * applies localized texts. Clicking a column header sorts lvEvents by the property named in that
 * header's Tag and marks the sorted column with a SortAdorner.
 */
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ViewBase = RentaZo.Controls.WPF.Common.ViewBase;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public partial class CGEventsView : ViewBase
    {
        /// <summary>
        /// Holds the header that is currently sorted, and stays null until the first click;
        /// lvEventsSortAdorner is the marker drawn on that header.
        /// </summary>
        private GridViewColumnHeader lvEventsSortColumn;
        private SortAdorner lvEventsSortAdorner;
        
        public CGEventsView()
        {
            this.InitializeComponent();
            
            // In the designer, the localization step is skipped.
            if (WPFDesignHelper.IsDesigning())
            {
                return;
            }
            
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        private void gvEventsColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            var clickedColumn = sender as GridViewColumnHeader;
            var tag = clickedColumn.Tag.ToString();
            // Only one column is sorted at a time, so the previous adorner and sort are removed
            // first.
            if (lvEventsSortColumn != null)
            {
                AdornerLayer.GetAdornerLayer(lvEventsSortColumn).Remove(lvEventsSortAdorner);
                this.lvEvents.Items.SortDescriptions.Clear();
            }

            var direction = ListSortDirection.Ascending;
            // Clicking the sorted column again flips ascending to descending. Any other click,
            // including a third click on the same column, sorts ascending.
            if (lvEventsSortColumn == clickedColumn && lvEventsSortAdorner.Direction == direction)
            {
                direction = ListSortDirection.Descending;
            }

            lvEventsSortColumn = clickedColumn;
            lvEventsSortAdorner = new SortAdorner(lvEventsSortColumn, direction);
            AdornerLayer.GetAdornerLayer(lvEventsSortColumn).Add(lvEventsSortAdorner);
            lvEvents.Items.SortDescriptions.Add(new SortDescription(tag, direction));
        }
        
    }
}
