/*
 * One-way WPF value converter that shows a DateTime as local time in the short date and short time
 * pattern.
 */
using System;
using System.Windows.Data;

namespace RentaZo.Project
{
    internal class DateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is DateTime))
                throw new NotImplementedException("DateTimeConverter can only convert from DateTime");
            // Formats with the current culture, not the culture argument. ToLocalTime treats an
            // Unspecified kind as UTC.
            return String.Format("{0:g}", ((DateTime)value).ToLocalTime());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
