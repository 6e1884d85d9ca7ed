using System;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// Sometimes we want to keep the original column width even when user changes width/visibility preferences 
    /// to be able to store this original width in the user preferences. If we set the actual ColumnDefinition.Width,
    /// that will change the original column width in the UI and won't be possible to store in the user preferences. 
    /// </summary>
    public class ColumnDefinitionExt : ColumnDefinition
    {
        public static DependencyProperty FakeMinWidthProperty = DependencyProperty.Register(
            "FakeMinWidth", typeof(double), typeof(ColumnDefinitionExt), new PropertyMetadata(0.0));

        public double FakeMinWidth
        {
            get { return (double)GetValue(FakeMinWidthProperty); }
            set { SetValue(FakeMinWidthProperty, value); }
        }

        public static double GetFakeMinWidth(DependencyObject dependencyObject)
        {
            return (double)dependencyObject.GetValue(FakeMinWidthProperty);
        }

        public static void SetFakeMinWidth(DependencyObject dependencyObject, double value)
        {
            dependencyObject.SetValue(FakeMinWidthProperty, value);
        }

        private double originalWidth;
        public static DependencyProperty IsVisibleProperty = DependencyProperty.Register(
            "IsVisible", typeof(bool), typeof(ColumnDefinitionExt), new PropertyMetadata(true, onIsVisibleChanged));

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public static bool GetIsVisible(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsVisibleProperty);
        }

        public static void SetIsVisible(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(IsVisibleProperty, value);
        }

        /// <summary>
        /// Coupled with the IsVisible=false event, we get the last actual visible width which was the original width
        /// the user set for that column.
        /// </summary>
        private static void onIsVisibleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var wasVisible = e.OldValue as bool?;
            ColumnDefinitionExt col = dependencyObject as ColumnDefinitionExt;
            if (col != null && wasVisible.HasValue && wasVisible.Value == true)
            {
                // Hiding captures the width the column had while it was last shown; this runs
                // before the coercion below, which collapses it to zero.
                col.originalWidth = col.ActualWidth;
            }
            // Width and MinWidth are re-coerced so onCoerceWidth sees the new IsVisible value and
            // returns zero or the normal value.
            dependencyObject.CoerceValue(ColumnDefinition.WidthProperty);
            dependencyObject.CoerceValue(ColumnDefinition.MinWidthProperty);
        }

        /// <summary>
        /// When column is hidden, we want to store the original width and be able to retrieve it.
        /// If FakeMinWidth is set (like user preferences), and original width is smaller, we return FakeMinWidth.
        /// </summary>
        public double OriginalWidth
        {
            get
            {
                // While hidden, ActualWidth is zero, so the width captured on hiding is returned,
                // raised to at least FakeMinWidth.
                if (!IsVisible)
                {
                    // Example: captured 40, FakeMinWidth 120 gives 120; captured 200 gives 200.
                    return Math.Max(originalWidth, FakeMinWidth);
                }
                return ActualWidth;
            }
        }

        /// <summary>
        /// Width and MinWidth both coerce through onCoerceWidth, so a hidden column collapses to
        /// zero without losing the Width the user set, which stays as the base value.
        /// </summary>
        static ColumnDefinitionExt()
        {
            WidthProperty.OverrideMetadata(typeof(ColumnDefinitionExt), 
                new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, onCoerceWidth));

            MinWidthProperty.OverrideMetadata(typeof(ColumnDefinitionExt), 
                new FrameworkPropertyMetadata(0.0, null, onCoerceWidth));
        }

        /// <summary>
        /// Hidden columns always coerce to zero; otherwise numeric values below FakeMinWidth are
        /// raised to it and a GridLength base value is returned unchanged.
        /// </summary>
        private static object onCoerceWidth(DependencyObject dependencyObject, object baseValue)
        {
            ColumnDefinitionExt column = dependencyObject as ColumnDefinitionExt;
            if (column == null)
            {
                return new GridLength(0);
            }
            if (!column.IsVisible)
            {
                return baseValue is double ? (object)0.0 : new GridLength(0);
            }
            // Only MinWidth carries a double here; Width carries a GridLength, so this is null for
            // Width and it returns unchanged.
            var gridLengthValue = baseValue as double?;
            if (!gridLengthValue.HasValue)
            {
                return baseValue;
            }
            if (!double.IsNaN(column.MinWidth) &&
                gridLengthValue.Value < column.FakeMinWidth)
            {
                return column.FakeMinWidth;
            }
            return baseValue;
        }
    }
}
