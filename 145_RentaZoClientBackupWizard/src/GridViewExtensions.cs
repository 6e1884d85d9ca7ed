/*
 * Attached property holding the background brush for grid view column headers. Its default is one
 * light grey solid brush, shared by every element that leaves the property unset.
 */
using System.Windows;
using System.Windows.Media;

namespace RentaZo.ClientBackup.Wizard
{
    internal class GridViewExtensions
    {
        public static readonly DependencyProperty GridColumnsHeaderBackgroundProperty =
                   DependencyProperty.RegisterAttached("GridColumnsHeaderBackground", typeof(Brush), typeof(GridViewExtensions),
                   new PropertyMetadata(new SolidColorBrush(Color.FromRgb(243, 243, 243))));

        public static void SetGridColumnsHeaderBackground(DependencyObject element, Brush value)
        {
            element.SetValue(GridColumnsHeaderBackgroundProperty, value);
        }
    }
}
