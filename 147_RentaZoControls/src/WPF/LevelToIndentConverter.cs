/*
 * Turns a nesting level into a left margin of 19 units per level, so level 2 gives
 * Thickness(38,0,0,0). The conversion is one-way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Controls.WPF
{
    public class LevelToIndentConverter : IValueConverter
    {
        const double indentSize = 19;

        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // The cast needs a boxed int; any other type throws, and a negative level gives a
            // negative margin.
            return new Thickness((int)o * indentSize, 0, 0, 0);
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
