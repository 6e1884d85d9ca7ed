namespace RentaZo.Controls.WPF.Common
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Attached behaviour for a ListView whose View must be a GridView by the time the ListView
    /// loads. Setting IsEnabled to true switches it on. Columns opt in through IsPrimary, MinWidth
    /// and MaxWidth. At most one column may be primary, because two make loading throw. With none,
    /// only the first sizing happens and later resizes leave widths alone.
    /// </summary>
    public class PrimaryColumnBehavior
    {
        private const double DefaultMinWidth = 80.0;

        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached(
                "IsEnabled",
                typeof(bool),
                typeof(ListView),
                new PropertyMetadata(OnSetEnabled));

        private static void OnSetEnabled(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            if (!(dependencyObject is ListView listView))
            {
                return;
            }

            // Only a true value attaches anything. The new instance is stored on the ListView so
            // it stays reachable from it.
            if (e.NewValue is bool isEnabled && isEnabled)
            {
                listView.SetValue(BehaviorProperty, new PrimaryColumnBehavior(listView));
            }
        }

        public static bool GetIsEnabled(ListView obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(ListView obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        public static readonly DependencyProperty BehaviorProperty =
            DependencyProperty.RegisterAttached(
                "Behavior",
                typeof(PrimaryColumnBehavior),
                typeof(ListView));

        public static readonly DependencyProperty IsPrimaryProperty =
            DependencyProperty.RegisterAttached(
                "IsPrimary",
                typeof(bool),
                typeof(GridViewColumn));

        public static bool GetIsPrimary(GridViewColumn obj)
        {
            return (bool)obj.GetValue(IsPrimaryProperty);
        }

        public static void SetIsPrimary(GridViewColumn obj, bool value)
        {
            obj.SetValue(IsPrimaryProperty, value);
        }

        public static readonly DependencyProperty MinWidthProperty =
            DependencyProperty.RegisterAttached(
                "MinWidth",
                typeof(double),
                typeof(GridViewColumn),
                new PropertyMetadata(DefaultMinWidth));

        public static double GetMinWidth(GridViewColumn obj)
        {
            return (double)obj.GetValue(MinWidthProperty);
        }

        public static void SetMinWidth(GridViewColumn obj, double value)
        {
            obj.SetValue(MinWidthProperty, value);
        }

        public static readonly DependencyProperty MaxWidthProperty =
            DependencyProperty.RegisterAttached(
                "MaxWidth",
                typeof(double),
                typeof(GridViewColumn),
                null);

        public static double GetMaxWidth(GridViewColumn obj)
        {
            return (double)obj.GetValue(MaxWidthProperty);
        }

        public static void SetMaxWidth(GridViewColumn obj, double value)
        {
            obj.SetValue(MaxWidthProperty, value);
        }

        private readonly ListView listView;
        private ScrollViewer scrollViewer = null; // Only present if the ListView has too many rows to fit on screen
        private double headerMargin = 0.0; // Some of the available width is lost to the header's margin
        private GridViewColumnCollection columns = null; // Will be initialized when the ListView loads
        private GridViewColumn primaryColumn = null; // The column which will be allowed to grow and shrink
        private double previousAvailableWidth = 0.0; // The scroll viewer's width prior to the last resize; used to determine whether a resize is a gain or a loss

        private PrimaryColumnBehavior(ListView listView)
        {
            this.listView = listView ?? throw new ArgumentNullException(nameof(listView));
            listView.Loaded += ListView_Loaded;
        }

        /// <summary>
        /// The width available in the ListView.
        /// </summary>
        private double AvailableWidth
        {
            // ViewportWidth leaves out a visible vertical scrollbar. Without a ScrollViewer the
            // whole ListView width is used.
            get => (this.scrollViewer?.ViewportWidth) ?? this.listView.ActualWidth;
        }

        /// <summary>
        /// Sums up the widths of all columns in the ListView.
        /// </summary>
        private double SumColumnWidth
        {
            // The header margin is counted so the sum compares directly with AvailableWidth. Valid
            // only after Loaded has cached the columns.
            get => this.columns.Sum(c => c.ActualWidth) + this.headerMargin;
        }

        /// <summary>
        /// Run once the ListView has finished loading, to make sure all the control's bindings have initialized
        /// </summary>
        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            // 1st: Cache and prepare all values we'll need for our size calculations

            // Add a ScrollChanged event handler to the ListView.
            // This will get fired if the ListView starts or stops having a scrolled overflow.
            if (this.scrollViewer != null)
            {
                this.scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            }
            this.scrollViewer = this.listView.FindVisualChild<ScrollViewer>();
            // Without a ScrollViewer no later resize is followed.
            if (this.scrollViewer != null)
            {
                this.scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
                this.scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
            }

            // Take note of the initial available width of the ListView
            this.previousAvailableWidth = this.AvailableWidth;

            // Give some thought to the ListView's header margin, which takes up some space that isn't in any of the columns
            var header = this.listView.FindVisualChild<GridViewHeaderRowPresenter>();
            var margin = (Thickness?)header?.GetValue(FrameworkElement.MarginProperty);
            // A missing header contributes no margin.
            this.headerMargin = (margin != null) ? margin.Value.Left + margin.Value.Right : 0.0;

            // Cache the ListView's columns
            this.columns = ((GridView)this.listView.View).Columns;

            // Watch for changes to the column sizes
            foreach (var column in this.columns)
            {
                ((System.ComponentModel.INotifyPropertyChanged)column).PropertyChanged -= Column_PropertyChanged;
                ((System.ComponentModel.INotifyPropertyChanged)column).PropertyChanged += Column_PropertyChanged;
            }

            // Designate the primary column
            this.primaryColumn = columns.SingleOrDefault(c => GetIsPrimary(c));

            // 2nd: Resize all the columns for the first time

            // Determine how much surplus space we need to play with after minimum column widths are taken into account
            var diff = this.AvailableWidth - this.headerMargin - this.columns.OfType<GridViewColumn>().Sum(GetMinWidth);

            // Take note of the total width of the columns collectively, to be used as the sum of original widths in one of the calculations below
            var sumColumnWidth = this.SumColumnWidth;

            // Resize all columns
            this.columns.OfType<GridViewColumn>().ToList().ForEach(c => c.Width = GetWidth(c, diff, sumColumnWidth));

            // Space still left after proportional sizing goes to the primary column, or to the
            // last column when none is marked.
            var resizeColumn = this.primaryColumn ?? this.columns.LastOrDefault();
            if (resizeColumn != null)
            {
                // The Math.Max means this step can only widen the column, never narrow it.
                resizeColumn.Width = Math.Max(resizeColumn.ActualWidth + (AvailableWidth - this.SumColumnWidth), resizeColumn.ActualWidth);
            }
        }

        /// <summary>
        /// Get the width that a column should be resized to, taking into account factors like MinWidth, MaxWidth, and the ListView's available width
        /// </summary>
        /// <param name="column">The column width to be calculated</param>
        /// <param name="diff">The ListView's available width minus the total MinWidths</param>
        /// <param name="sumColumnWidth">The ListView's columns collectively, to be used as the sum of original widths in one of the calculations</param>
        /// <returns></returns>
        private double GetWidth(GridViewColumn column, double diff, double sumColumnWidth)
        {
            // Cache the column's MinWidth and MaxWidth values
            var maxWidth = PrimaryColumnBehavior.GetMaxWidth(column);
            // Each column gets its minimum plus a share of the surplus in proportion to its
            // current width. Example: available 500, no margin, three minimums of 80 give a
            // surplus of 260. Widths 100, 100 and 200 (sum 400) then become 145, 145 and 210. A
            // negative surplus leaves every column at its minimum. An unset MaxWidth reads as 0
            // and caps nothing.
            var minWidth = PrimaryColumnBehavior.GetMinWidth(column);

            // Calculate the column's ActualWidth
            // The world of WPF has so far failed to share this value with us, so I'm working it out independently
            var width = Math.Max(minWidth + (diff / Math.Max(sumColumnWidth, 0.0)) * column.ActualWidth, minWidth);

            // Adjust the result to take MaxWidth into account, if it's set to anything
            return (maxWidth > 0) ? Math.Min(width, maxWidth) : width;
        }

        /// <summary>
        /// Fires every time the ListView transitions from scrollable to unscrollable or back again.
        /// This is great for telling us when the ListView's available width has changed.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Sanity checks
            if (this.columns == null || this.primaryColumn == null)
            {
                // These assets *should* already be set by the Loaded event, but we don't want everything to crash out if someone weirds it out.
                return;
            }

            // Determine the delta between the new available width and the old available width
            var currentAvailableWidth = this.AvailableWidth;
            var currentSumColumnWidth = this.SumColumnWidth;
            // Growth is limited to the free gap and shrinking to the overflow, compared in whole
            // pixels. The primary column never drops below its MinWidth. Example: width 500 to 560
            // with columns summing 520 grows it by 40, and 600 to 550 with columns summing 580
            // shrinks it by 30. Plain scrolling leaves the width unchanged, so delta is zero and
            // nothing runs.
            var delta = currentAvailableWidth - this.previousAvailableWidth;
            // Updated on every call, even when nothing is resized, so the next delta starts from
            // this width.
            this.previousAvailableWidth = currentAvailableWidth;

            // Decide whether there's enough spare room to add more width and that the ListView didn't get narrower (widen).
            // Then check if the sum of the column widths are less than the available width, meaning we have somewhere we should actually resize to (stop widening here)
            if (delta > 0.0 && Math.Round(currentAvailableWidth) > Math.Round(currentSumColumnWidth))
            {
                // Okay, time to widen the primary column
                this.primaryColumn.Width = Math.Max(this.primaryColumn.ActualWidth + Math.Min(delta, currentAvailableWidth - currentSumColumnWidth), GetMinWidth(this.primaryColumn));
            }

            // Decide whether we're missing some width and that the ListView didn't get wider (narrow).
            // Then check if the sum of the column sizes is greater than the available width, meaning more thinning needs to happen here to fit the viewport (stop thinning here)
            else if (delta < 0.0 && Math.Round(currentAvailableWidth) < Math.Round(currentSumColumnWidth))
            {
                // Time to thin the primary column
                this.primaryColumn.Width = Math.Max(this.primaryColumn.ActualWidth + Math.Max(delta, currentAvailableWidth - currentSumColumnWidth), GetMinWidth(this.primaryColumn));
            }
        }

        /// <summary>
        /// Fires every time a column's size changes, either by a manual resize or a programmatic one from this class.
        /// </summary>
        private void GridViewColumn_SizeChanged(GridViewColumn column)
        {
            // Check to make sure the column's ActualWidth isn't too low, but is high enough to fit the MinWidth property we've assigned it
            column.Width = Math.Max(column.ActualWidth, GetMinWidth(column));
        }

        private void Column_PropertyChanged(object s, System.ComponentModel.PropertyChangedEventArgs ea)
        {
            if (ea.PropertyName == nameof(GridViewColumn.ActualWidth) && s is GridViewColumn column)
            {
                // Setting Width here raises ActualWidth again, but the repeat settles once
                // the column is at or above its minimum.
                GridViewColumn_SizeChanged(column);
            }
        }
    }
}
