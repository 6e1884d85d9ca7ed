/*
 * Exposes settable horizontal and vertical offsets for a ScrollViewer, whose own offset properties
 * are read-only, so a binding or animation can drive the scroll position. Each property's change
 * callback passes the new value to ScrollToHorizontalOffset or ScrollToVerticalOffset.
 */
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    public class ScrollViewerUtilities
    {
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.RegisterAttached("HorizontalOffset", typeof(double), typeof(ScrollViewerUtilities),
                new FrameworkPropertyMetadata(0d, onHorizontalOffsetChanged));

        public static double GetHorizontalOffset(DependencyObject d)
        {
            return (double)d.GetValue(HorizontalOffsetProperty);
        }

        public static void SetHorizontalOffset(DependencyObject d, double value)
        {
            d.SetValue(HorizontalOffsetProperty, value);
        }

        /// <summary>
        /// The callback runs only when the value changes, so after a manual scroll, setting the
        /// same offset again does not scroll back, and the default of 0 never scrolls. The cast
        /// throws InvalidCastException if the property is attached to anything other than a
        /// ScrollViewer.
        /// </summary>
        private static void onHorizontalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)d;
            scrollViewer.ScrollToHorizontalOffset((double)e.NewValue);
        }

        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.RegisterAttached("VerticalOffset", typeof(double), typeof(ScrollViewerUtilities),
                new FrameworkPropertyMetadata(0d, onVerticalOffsetChanged));

        public static double GetVerticalOffset(DependencyObject d)
        {
            return (double)d.GetValue(VerticalOffsetProperty);
        }

        public static void SetVerticalOffset(DependencyObject d, double value)
        {
            d.SetValue(VerticalOffsetProperty, value);
        }

        /// <summary>
        /// Behaves like the horizontal callback: it scrolls only on a changed value and requires
        /// the target to be a ScrollViewer.
        /// </summary>
        private static void onVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)d;
            scrollViewer.ScrollToVerticalOffset((double)e.NewValue);
        }
    }
}
