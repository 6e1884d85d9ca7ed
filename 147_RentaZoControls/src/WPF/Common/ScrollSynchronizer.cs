using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, 120's PeopleAndPricesView and
    /// TasksAndCostsView.) The attached ScrollGroup property: every ScrollViewer that carries the same
    /// group name keeps the same horizontal offset, so a header scrolls with its list.
    /// </summary>
    public static class ScrollSynchronizer
    {
        private static readonly Dictionary<ScrollViewer, string> scrollViewers = new Dictionary<ScrollViewer, string>();
        private static readonly Dictionary<string, double> horizontalOffsets = new Dictionary<string, double>();

        public static readonly DependencyProperty ScrollGroupProperty =
            DependencyProperty.RegisterAttached("ScrollGroup", typeof(string), typeof(ScrollSynchronizer),
                new PropertyMetadata(null, onScrollGroupChanged));

        public static void SetScrollGroup(DependencyObject obj, string scrollGroup)
        {
            obj.SetValue(ScrollGroupProperty, scrollGroup);
        }

        public static string GetScrollGroup(DependencyObject obj)
        {
            return (string)obj.GetValue(ScrollGroupProperty);
        }

        private static void onScrollGroupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ScrollViewer scrollViewer))
                return;

            if (e.OldValue is string)
            {
                scrollViewers.Remove(scrollViewer);
                scrollViewer.ScrollChanged -= onScrollChanged;
                scrollViewer.Unloaded -= onUnloaded;
            }

            if (e.NewValue is string group)
            {
                if (horizontalOffsets.TryGetValue(group, out double offset))
                    scrollViewer.ScrollToHorizontalOffset(offset);
                else
                    horizontalOffsets[group] = scrollViewer.HorizontalOffset;

                scrollViewers[scrollViewer] = group;
                scrollViewer.ScrollChanged += onScrollChanged;
                scrollViewer.Unloaded += onUnloaded;
            }
        }

        private static void onUnloaded(object sender, RoutedEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            scrollViewers.Remove(scrollViewer);
            scrollViewer.ScrollChanged -= onScrollChanged;
            scrollViewer.Unloaded -= onUnloaded;
        }

        private static void onScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.HorizontalChange == 0)
                return;

            var changed = (ScrollViewer)sender;
            string group = scrollViewers[changed];
            horizontalOffsets[group] = changed.HorizontalOffset;

            foreach (var pair in scrollViewers)
            {
                if (pair.Value == group && pair.Key != changed && Math.Abs(pair.Key.HorizontalOffset - changed.HorizontalOffset) > 0)
                    pair.Key.ScrollToHorizontalOffset(changed.HorizontalOffset);
            }
        }
    }
}
