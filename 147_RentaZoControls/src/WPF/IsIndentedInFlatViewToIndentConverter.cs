/*
 * Turns a boolean into a left margin: true gives a 19-unit indent and false gives none. Converting
 * back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Controls.WPF
{
    public class IsIndentedInFlatViewToIndentConverter : IValueConverter
    {
        const double indentSize = 19;

        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws on a null or non-bool value.
            if ((bool)o)
                return new Thickness(indentSize, 0, 0, 0);
            else
                return new Thickness(0, 0, 0, 0);
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
