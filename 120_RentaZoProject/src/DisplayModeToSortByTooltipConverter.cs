/*
 * Maps the list view's display mode to a localized tooltip string for the sort-by box, for one-way
 * WPF binding. Any value that is not a HierarchicalListViewDisplayMode, null included, raises
 * ArgumentException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;
using RentaZo.Common;
using RentaZo.Controls.WPF;

namespace RentaZo.Project
{
    /// <summary>
    /// Converts the displaymode of the TranslationListView to an appropriate sort by box tooltip.
    /// </summary>
    public class DisplayModeToSortByTooltipConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is HierarchicalListViewDisplayMode))
                throw new ArgumentException("DisplayModeToSortByTooltipConverter can convert only from HierarchicalListViewDisplayMode", "value");
            HierarchicalListViewDisplayMode displayMode = (HierarchicalListViewDisplayMode)value;
            // Only HierarchicalView gets the structured tooltip. Every other mode, including any
            // added later, falls through to the not-structured text.
            if (displayMode == HierarchicalListViewDisplayMode.HierarchicalView)
                return RentaZoResourceManager.Instance.GetString("TranslationsTab.SortBy.Tooltip.Structured");
            return RentaZoResourceManager.Instance.GetString("TranslationsTab.SortBy.Tooltip.NotStructured");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This converter works one way only, since a tooltip string cannot be turned back into
            // a display mode.
            throw new NotSupportedException();
        }
    }
}
