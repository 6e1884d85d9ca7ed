using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, AvailabilityControl.) The width of the
    /// day header and overlay: the list's viewport width less the user column before the days.
    /// </summary>
    public class HeaderWidthConverter : IValueConverter
    {
        public double FirstColumnWidth { get; set; } = 300;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double width)
                return Math.Max(0, width - FirstColumnWidth);
            return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
