using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, 120's SpecialGridLengthToDoubleConverter.)
    /// Binds a grid column or row size to a plain width: an absolute GridLength gives its pixels, a
    /// double gives back an absolute GridLength. Anything else gives null.
    /// </summary>
    public class GridLengthToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is GridLength length && length.IsAbsolute)
                return length.Value;
            if (value is double d)
                return d;
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double d)
                return new GridLength(d);
            if (value is GridLength length)
                return length;
            return null;
        }
    }
}
