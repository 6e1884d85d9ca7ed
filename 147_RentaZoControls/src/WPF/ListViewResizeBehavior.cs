/*
 * Sizes a HierarchicalListView's RelativeWidth columns so they share its free width in proportion
 * to their weights. A one-shot Timer schedules each pass and posts it to the dispatcher. Width
 * changes and display-mode or all-language-mode changes restart the timer, and each pass
 * subscribes to SizeChanged again after resizing. A pass does nothing unless Enabled is true and
 * the list view has no ColumnSettings. ResetColumnLayout clears those settings, restores initial
 * widths and visibility, and resizes at once.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF
{
    public class ListViewResizeBehavior
    {
        /// <summary>
        /// Width kept back from the free space in resize.
        /// </summary>
        private const double margin = 25;
        /// <summary>
        /// A period of -1 equals Timeout.Infinite, so the constructor and each Change fire the
        /// timer only once.
        /// </summary>
        private const long refreshTime = -1;
        /// <summary>
        /// Milliseconds before the first pass after construction and after a width change.
        /// </summary>
        private const long delay = 250;

        private readonly HierarchicalListView listView;
        private readonly Timer timer;

        public ListViewResizeBehavior(HierarchicalListView element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            listView = element;

            element.Loaded += onLoaded;
            Action resizeAndEnableSize = () =>
            {
                resize();
                listView.SizeChanged += onSizeChanged;
            };
            // The callback runs on a thread-pool thread, so the resize is posted to the list
            // view's dispatcher instead of touching WPF objects there.
            timer = new Timer(
                state =>
                {
                    listView.Dispatcher.BeginInvoke(resizeAndEnableSize);
                }, null, delay, refreshTime);
        }

        public bool Enabled { get; set; }

        public bool ScrollBarEnabled { get; set; }

        /// <summary>
        /// Requires View to be a GridView whose columns are all HierarchicalListViewColumn, or the
        /// casts throw. Nulling ColumnSettings lets the following resize pass run instead of
        /// returning early.
        /// </summary>
        public void ResetColumnLayout()
        {
            listView.SizeChanged -= onSizeChanged;
            listView.ColumnSettings = null;
            foreach (HierarchicalListViewColumn col in ((GridView) listView.View).Columns)
            {
                if (col.IsVisible)
                {
                    if (col.InitialWidth != double.MinValue)
                    {
                        col.Width = col.InitialWidth;
                    }
                    if (col.InitialVisibility != Visibility.Visible)
                    {
                        col.IsVisible = false;
                    }
                }
                else
                {
                    // Hidden column: the width is set while the column is still hidden, so
                    // coercion stores it in _width; showing the column afterwards writes that
                    // width back.
                    if (col.InitialWidth != double.MinValue)
                    {
                        col.Width = col.InitialWidth;
                    }
                    if (col.InitialVisibility == Visibility.Visible)
                    {
                        col.IsVisible = true;
                    }
                }
                col.OnResetLayout();
            }

            timer.Change(0, refreshTime);
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            listView.SizeChanged += onSizeChanged;
            listView.DisplayModeChanged += onDisplayModeChanged;
            listView.AllLanguageModeChanged += onAllLanguageModeChanged;
        }

        /// <summary>
        /// Only width changes count. Unsubscribing means the first change in a burst schedules one
        /// pass 250 ms later, and the rest are ignored until that pass subscribes again.
        /// </summary>
        private void onSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                listView.SizeChanged -= onSizeChanged;
                timer.Change(delay, refreshTime);
            }
        }

        /// <summary>
        /// Schedules an immediate pass and detaches SizeChanged until that pass runs.
        /// </summary>
        private void onDisplayModeChanged(object sender, EventArgs e)
        {
            listView.SizeChanged -= onSizeChanged;
            timer.Change(0, refreshTime);
        }

        private void onAllLanguageModeChanged(object sender, EventArgs e)
        {
            listView.SizeChanged -= onSizeChanged;
            timer.Change(0, refreshTime);
        }

        private void resize()
        {
            // Persisted column settings take priority: while ColumnSettings is non-null, no column
            // is resized.
            if (Enabled)
            {
                if (listView.ColumnSettings != null)
                {
                    return;
                }
                var gridView = listView.View as GridView;
                if (gridView != null)
                {
                    // With ActualWidth 800 and 200 allocated, 575 is free; weights 1 and 2 give a
                    // total of 3 and widths of about 191.67 and 383.33. With ActualWidth 300, the
                    // free 75 is below 3 × 60 = 180, so with ScrollBarEnabled it becomes 180 and
                    // the widths are 60 and 120, wider than the list.
                    double totalRelativeWidth = getTotalRelativeWidth(gridView);
                    double allocatedSpace = getAllocatedSpace(gridView);
                    double freeSpace = listView.ActualWidth - allocatedSpace - margin;
                    // With ScrollBarEnabled, each weight unit gets at least 60, even past the
                    // visible width; without it, negative free space ends the pass below.
                    if (ScrollBarEnabled && (freeSpace < totalRelativeWidth * 60))
                    {
                        freeSpace = totalRelativeWidth * 60;
                    }

                    if (freeSpace < 0) return;

                    foreach (HierarchicalListViewColumn column in gridView.Columns)
                    {
                        // Same filter as getTotalRelativeWidth, so the shares add up to freeSpace.
                        // A column with IsVisible false still takes its share, which coercion
                        // stores in _width.
                        if (column.IsUsedInCurrentView && column.InitialVisibility == Visibility.Visible &&
                            !double.IsNaN(column.RelativeWidth))
                        {
                            column.Width = freeSpace * (column.RelativeWidth / totalRelativeWidth);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Filters on InitialVisibility rather than IsVisible, so a currently hidden column that
        /// starts visible still holds weight.
        /// </summary>
        private static double getTotalRelativeWidth(GridView gridView)
        {
            double result = 0d;
            foreach (HierarchicalListViewColumn column in gridView.Columns)
            {
                if (column.IsUsedInCurrentView && column.InitialVisibility == Visibility.Visible &&
                    !double.IsNaN(column.RelativeWidth))
                {
                    result += column.RelativeWidth;
                }
            }

            return result;
        }

        /// <summary>
        /// Space taken by shown columns outside the split: FixedWidth where it is set, otherwise
        /// ActualWidth for columns without RelativeWidth. Relative columns without FixedWidth add
        /// nothing.
        /// </summary>
        private static double getAllocatedSpace(GridView gridView)
        {
            double result = 0d;
            foreach (HierarchicalListViewColumn column in gridView.Columns)
            {
                if (column.IsUsedInCurrentView && column.IsVisible)
                {
                    if (!double.IsNaN(column.FixedWidth))
                    {
                        result += column.FixedWidth;
                    }
                    else if (double.IsNaN(column.RelativeWidth))
                    {
                        result += column.ActualWidth;
                    }
                }
            }

            return result;
        }
    }
}
