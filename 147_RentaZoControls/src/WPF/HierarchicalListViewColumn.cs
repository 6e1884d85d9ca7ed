/*
 * Extends GridViewColumn so a column can be hidden or left out of the current view without losing
 * its width. A coerce callback on Width reports 0 for such a column and records the requested
 * width in _width. Turning IsVisible or IsUsedInCurrentView back on writes _width into Width
 * again. The same callback clamps widths to MinWidth..MaxWidth, lets FixedWidth override the
 * requested width, and enables or collapses the header. InitialVisibility and InitialWidth seed
 * IsVisible and Width until ApplyColumnSettings loads persisted values, and OnResetLayout lets
 * them apply again.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF
{
    public class HierarchicalListViewColumn : GridViewColumn
    {
        public static readonly DependencyProperty ColumnIdProperty = DependencyProperty.Register("ColumnId", typeof(string), typeof(HierarchicalListViewColumn), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Defaults to true; when it turns false the column collapses to width 0, as it does for
        /// IsVisible false.
        /// </summary>
        public static readonly DependencyProperty IsUsedInCurrentViewProperty = DependencyProperty.Register("IsUsedInCurrentView", typeof(bool), typeof(HierarchicalListViewColumn), new FrameworkPropertyMetadata(true, onIsUsedInCurrentViewChanged));

        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(HierarchicalListViewColumn), new PropertyMetadata(true, onIsVisibleChanged));
        public static readonly DependencyProperty IsHeaderVisibleProperty = DependencyProperty.Register("IsHeaderVisible", typeof(bool), typeof(HierarchicalListViewColumn), new PropertyMetadata(true));

        /// <summary>
        /// The callback runs only on a change, so setting Visible while the value is already
        /// Visible does nothing to IsVisible.
        /// </summary>
        public static readonly DependencyProperty InitialVisibilityProperty = DependencyProperty.Register("InitialVisibility", typeof(Visibility), typeof(HierarchicalListViewColumn), new PropertyMetadata(Visibility.Visible, onInitialVisibilityChanged));

        /// <summary>
        /// double.MinValue is the "not set" sentinel that onInitialWidthChanged and
        /// ResetColumnLayout both check for.
        /// </summary>
        public static readonly DependencyProperty InitialWidthProperty = DependencyProperty.Register("InitialWidth", typeof(double), typeof(HierarchicalListViewColumn), new PropertyMetadata(double.MinValue, onInitialWidthChanged));

        /// <summary>
        /// NaN means no fixed width; any other value replaces the requested width during coercion
        /// and is itself clamped to MinWidth..MaxWidth.
        /// </summary>
        public static readonly DependencyProperty FixedWidthProperty = DependencyProperty.Register("FixedWidth", typeof(double), typeof(HierarchicalListViewColumn), new FrameworkPropertyMetadata(double.NaN, onFixedWidthChanged));
        /// <summary>
        /// Both limits default to the extremes of double, so by default coercion clamps nothing;
        /// changing either re-coerces Width.
        /// </summary>
        public static readonly DependencyProperty MaxWidthProperty = DependencyProperty.Register("MaxWidth", typeof(double), typeof(HierarchicalListViewColumn), new FrameworkPropertyMetadata(double.MaxValue, onMaxWidthChanged));
        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.Register("MinWidth", typeof(double), typeof(HierarchicalListViewColumn), new FrameworkPropertyMetadata(double.MinValue, onMinWidthChanged));
        /// <summary>
        /// NaN keeps the column out of ListViewResizeBehavior's proportional split; any other value
        /// is the column's weight in that split.
        /// </summary>
        public static readonly DependencyProperty RelativeWidthProperty = DependencyProperty.Register("RelativeWidth", typeof(double), typeof(HierarchicalListViewColumn), new PropertyMetadata(double.NaN));

        static HierarchicalListViewColumn()
        {
            // Attaches onCoerceWidth so every Width value on this column type passes through it.
            WidthProperty.OverrideMetadata(typeof(HierarchicalListViewColumn), new FrameworkPropertyMetadata(null, onCoerceWidth));
        }
        
        /// <summary>
        /// Set by ApplyColumnSettings and cleared by OnResetLayout; while it is set, changes to
        /// InitialVisibility and InitialWidth no longer overwrite IsVisible and Width.
        /// </summary>
        private bool initializedFromPersistedColumnSettings;

        /// <summary>
        /// Runs whenever Width is set or re-coerced; the return value is what Width reports, while
        /// baseValue is the requested width. With MinWidth 50, MaxWidth 300 and no FixedWidth, a
        /// request of 400 gives 300 and 20 gives 50; with FixedWidth 40, any request gives 50.
        /// </summary>
        private static object onCoerceWidth(DependencyObject o, object baseValue)
        {
            HierarchicalListViewColumn column = o as HierarchicalListViewColumn;
            if (column != null)
            {
                // Shown column: the header is enabled and made visible only if IsHeaderVisible,
                // and it is touched only when Header is a GridViewColumnHeader.
                if (column.IsUsedInCurrentView && column.IsVisible)
                {
                    if (column.Header is GridViewColumnHeader)
                    {
                        ((GridViewColumnHeader) column.Header).IsEnabled = true;

                        ((GridViewColumnHeader) column.Header).Visibility = column.IsHeaderVisible
                            ? Visibility.Visible
                            : Visibility.Collapsed;

                    }
                    if (!double.IsNaN(column.FixedWidth))
                    {
                        if (column.FixedWidth >= column.MinWidth && column.FixedWidth <= column.MaxWidth)
                        {
                            return column.FixedWidth;
                        }
                        return column.FixedWidth < column.MinWidth ? column.MinWidth : column.MaxWidth;
                    }
                    // Comparisons with NaN are false, so a NaN request skips this branch and the
                    // next line returns it unclamped, leaving the column auto-sized.
                    if ((double)baseValue >= column.MinWidth && (double)baseValue <= column.MaxWidth)
                    {
                        return baseValue;
                    }
                    if (double.IsNaN((double) baseValue)) return baseValue;
                    return (double)baseValue < column.MinWidth ? column.MinWidth : column.MaxWidth;
                }
                // Hidden or unused column: the header is disabled and collapsed, the requested
                // width is kept in _width and 0 is reported. A width set while hidden, such as by
                // ApplyColumnSettings, therefore returns once the column is shown.
                if (column.Header is GridViewColumnHeader)
                {
                    ((GridViewColumnHeader) column.Header).IsEnabled = false;
                    ((GridViewColumnHeader) column.Header).Visibility = Visibility.Collapsed;
                }
                column._width = (double) baseValue;
                return 0d;
            }

            return baseValue;
        }

        public string ColumnId
        {
            get { return (string)GetValue(ColumnIdProperty); }
            set { SetValue(ColumnIdProperty, value); }
        }

        public bool IsUsedInCurrentView
        {
            get { return (bool)GetValue(IsUsedInCurrentViewProperty); }
            set { SetValue(IsUsedInCurrentViewProperty, value); }
        }
        /// <summary>
        /// Remembered width that is written back to Width when the column is shown or used again;
        /// it starts at double.MinValue.
        /// </summary>
        private double _width = double.MinValue;
        private static void onIsUsedInCurrentViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListViewColumn column = d as HierarchicalListViewColumn;
            if (column != null)
            {
                // Turning off re-coerces Width, so onCoerceWidth reports 0 and records the
                // column's base Width in _width.
                if (!(bool) e.NewValue)
                {
                    if (column.IsVisible)
                    {
                        column._width = column.ActualWidth == 0 ? column.Width : column.ActualWidth;
                    }
                    column.CoerceValue(WidthProperty);
                }
                else
                {
                    // Turning on writes the remembered width back; that value goes through
                    // coercion and is clamped like any other request.
                    column.Width = column._width;
                }
            }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        private static void onIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListViewColumn column = d as HierarchicalListViewColumn;
            if (column != null)
            {
                // Hiding re-coerces Width to 0, and onCoerceWidth stores the base Width in _width;
                // showing writes _width back through coercion.
                if (!(bool) e.NewValue)
                {
                    column._width = column.ActualWidth;
                    column.CoerceValue(WidthProperty);
                }
                else
                {
                    column.Width = column._width;
                }
            }
        }

        public bool IsHeaderVisible
        {
            get { return (bool)GetValue(IsHeaderVisibleProperty); }
            set { SetValue(IsHeaderVisibleProperty, value); }
        }

        public Visibility InitialVisibility
        {
            get { return (Visibility)GetValue(InitialVisibilityProperty); }
            set { SetValue(InitialVisibilityProperty, value); }
        }

        private static void onInitialVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListViewColumn column = d as HierarchicalListViewColumn;
            // Skipped after ApplyColumnSettings, so a value arriving later does not override
            // persisted visibility.
            if (column != null && !column.initializedFromPersistedColumnSettings)
            {
                column.IsVisible = ((Visibility) e.NewValue) == Visibility.Visible;
            }
        }

        public double InitialWidth
        {
            get { return (double)GetValue(InitialWidthProperty); }
            set { SetValue(InitialWidthProperty, value); }
        }

        private static void onInitialWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The sentinel default means no initial width, so it never resets Width.
            if (Double.MinValue == (double)e.NewValue)
            {
                return;
            }
            HierarchicalListViewColumn column = d as HierarchicalListViewColumn;
            if (column != null && !column.initializedFromPersistedColumnSettings)
            {
                column.Width = (double)e.NewValue;
            }
        }

        public double FixedWidth
        {
            get { return (double)GetValue(FixedWidthProperty); }
            set { SetValue(FixedWidthProperty, value); }
        }

        /// <summary>
        /// Re-coercing makes a new FixedWidth take effect at once; a NaN FixedWidth falls back to
        /// the base Width.
        /// </summary>
        private static void onFixedWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListViewColumn column = d as HierarchicalListViewColumn;
            if (column != null)
            {
                column.CoerceValue(WidthProperty);
            }
        }

    
        public double MaxWidth
        {
            get { return (double)GetValue(MaxWidthProperty); }
            set { SetValue(MaxWidthProperty, value); }
        }

        /// <summary>
        /// Coercion reads MaxWidth, so the current Width is clamped again immediately.
        /// </summary>
        private static void onMaxWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListViewColumn column = d as HierarchicalListViewColumn;
            if (column != null)
            {
                column.CoerceValue(WidthProperty);
            }
        }

        public double MinWidth
        {
            get { return (double)GetValue(MinWidthProperty); }
            set { SetValue(MinWidthProperty, value); }
        }

        /// <summary>
        /// Coercion reads MinWidth, so the current Width is clamped again immediately.
        /// </summary>
        private static void onMinWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListViewColumn column = d as HierarchicalListViewColumn;
            if (column != null)
            {
                column.CoerceValue(WidthProperty);
            }
        }

        public double RelativeWidth
        {
            get { return (double)GetValue(RelativeWidthProperty); }
            set { SetValue(RelativeWidthProperty, value); }
        }

        /// <summary>
        /// Visibility is set first, so for a hidden column the width goes through coercion into
        /// _width rather than onto the screen. The flag is set last, so InitialVisibility and
        /// InitialWidth stop overriding these values.
        /// </summary>
        public void ApplyColumnSettings(bool isVisible, double width)
        {
            IsVisible = isVisible;
            Width = width;
            initializedFromPersistedColumnSettings = true;
        }

        /// <summary>
        /// Width reads 0 for a hidden or unused column, so the remembered _width is saved in that
        /// case.
        /// </summary>
        public HierarchicalListViewColumnSettings GetColumnSettings()
        {
            return new HierarchicalListViewColumnSettings
            {
                ColumnId = this.ColumnId,
                IsVisible = this.IsVisible,
                Width = IsUsedInCurrentView && IsVisible ? this.Width : _width
            };
        }

        /// <summary>
        /// Lets InitialVisibility and InitialWidth drive the column again; it does not reapply them
        /// itself.
        /// </summary>
        public void OnResetLayout()
        {
            initializedFromPersistedColumnSettings = false;
        }
    }
}
