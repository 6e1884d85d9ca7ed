/*
 * Maps each HierarchicalListViewDisplayMode to one of three values of any type for WPF bindings,
 * and maps those values back. The constructor sets the three values, and the public setters can
 * replace them later. Convert picks a value by mode and falls back to the flat value. ConvertBack
 * compares the bound value with the filter value, then the flat value, and otherwise defaults to
 * hierarchical.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Controls.WPF
{
    public class GenericDisplayModeConverter<T> : IValueConverter
    {
        public GenericDisplayModeConverter(T filterViewValue, T flatViewValue, T hierarchicalViewValue)
        {
            FilterViewValue = filterViewValue;
            FlatViewValue = flatViewValue;
            HierarchicalViewValue = hierarchicalViewValue;
        }

        public T FilterViewValue { get; set; }
        public T FlatViewValue { get; set; }
        public T HierarchicalViewValue { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-mode input, such as an unset binding, gets the flat value instead of
            // an error.
            if (value is HierarchicalListViewDisplayMode == false)
            {
                return FlatViewValue;
            }

            switch ((HierarchicalListViewDisplayMode)value)
            {
                case HierarchicalListViewDisplayMode.FlatView: return FlatViewValue;
                case HierarchicalListViewDisplayMode.HierarchicalView: return HierarchicalViewValue;
                case HierarchicalListViewDisplayMode.FilterView: return FilterViewValue;
                default: return FlatViewValue;
            }
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is T == false)
            {
                return HierarchicalListViewDisplayMode.HierarchicalView;
            }
            // The checks run in order, so when two values are equal, filter wins over flat. With
            // the Visibility subclass, Collapsed therefore converts back to FilterView.
            if (EqualityComparer<T>.Default.Equals((T)value,FilterViewValue))
            {
                return HierarchicalListViewDisplayMode.FilterView;
            }
            if (EqualityComparer<T>.Default.Equals((T)value, FlatViewValue))
            {
                return HierarchicalListViewDisplayMode.FlatView;
            }
            return HierarchicalListViewDisplayMode.HierarchicalView;
        }
    }
}
