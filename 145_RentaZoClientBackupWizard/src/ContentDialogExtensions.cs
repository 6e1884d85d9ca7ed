/*
 * Attached properties carrying layout settings for a content dialog's button bar: horizontal and
 * vertical alignment, button width and bar height. A value set on any UIElement through a Set
 * method is stored on that element and read back through the matching Get method. An element that
 * never had the property set returns the registered default instead. XAML resolves an attached
 * property by its registered name together with these static Get and Set methods.
 */
using System.Windows;

namespace RentaZo.ClientBackup.Wizard
{
    internal class ContentDialogExtensions
    {
        /// <summary>
        /// Defaults to Stretch, so the bar spans the available width unless an element overrides
        /// it.
        /// </summary>
        public static readonly DependencyProperty ButtonBarHorizontalAlignmentProperty =
            DependencyProperty.RegisterAttached("ButtonBarHorizontalAlignment", typeof(HorizontalAlignment),
                                                typeof(ContentDialogExtensions), new PropertyMetadata(HorizontalAlignment.Stretch));

        /// <summary>
        /// Defaults to vertically centred.
        /// </summary>
        public static readonly DependencyProperty ButtonBarVerticalAlignmentProperty =
            DependencyProperty.RegisterAttached("ButtonBarVerticalAlignment", typeof(VerticalAlignment),
                                                typeof(ContentDialogExtensions), new PropertyMetadata(VerticalAlignment.Center));

        /// <summary>
        /// NaN is WPF's value for automatic width, so when this is bound to a Width, buttons keep
        /// their natural size by default.
        /// </summary>
        public static readonly DependencyProperty ButtonsWidthProperty =
            DependencyProperty.RegisterAttached("ButtonsWidth", typeof(double), typeof(ContentDialogExtensions), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Defaults to 60 device-independent units; the d suffix makes the default a double to
        /// match the registered type.
        /// </summary>
        public static readonly DependencyProperty ButtonBarHeightProperty =
            DependencyProperty.RegisterAttached("ButtonBarHeight", typeof(double), typeof(ContentDialogExtensions), new PropertyMetadata(60d));

        /// <summary>
        /// Each Set/Get pair must keep this exact prefix-plus-name form for XAML attribute syntax
        /// to find it.
        /// </summary>
        public static void SetButtonBarHorizontalAlignment(UIElement element, HorizontalAlignment value)
        {
            element.SetValue(ButtonBarHorizontalAlignmentProperty, value);
        }

        public static HorizontalAlignment GetButtonBarHorizontalAlignment(UIElement element)
        {
            // The cast matches the registered type, and an unset element yields the metadata
            // default.
            return (HorizontalAlignment)element.GetValue(ButtonBarHorizontalAlignmentProperty);
        }

        public static void SetButtonBarVerticalAlignment(UIElement element, VerticalAlignment value)
        {
            element.SetValue(ButtonBarVerticalAlignmentProperty, value);
        }

        public static VerticalAlignment GetButtonBarVerticalAlignment(UIElement element)
        {
            return (VerticalAlignment)element.GetValue(ButtonBarVerticalAlignmentProperty);
        }

        public static void SetButtonsWidth(UIElement element, double value)
        {
            element.SetValue(ButtonsWidthProperty, value);
        }

        public static double GetButtonsWidth(UIElement element)
        {
            return (double)element.GetValue(ButtonsWidthProperty);
        }

        public static void SetButtonBarHeight(UIElement element, double value)
        {
            element.SetValue(ButtonBarHeightProperty, value);
        }

        public static double GetButtonBarHeight(UIElement element)
        {
            return (double)element.GetValue(ButtonBarHeightProperty);
        }
    }
}
