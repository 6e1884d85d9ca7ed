/*
 * Turns a bound value into WPF star-sizing text for diagram line widths, so that 40 becomes "40*".
 */
using System;
using System.Windows.Data;


namespace RentaZo.Networking.Client.StorageSpaceStatistics
{
    public class DiagramLineWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value gives the string "*".
            string valueStr = value?.ToString() ?? string.Empty;
            return valueStr + "*";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotSupportedException();
        }
    }
}
