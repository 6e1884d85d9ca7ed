using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// Shows a UTC date as local time in the short date and time pattern the date picker uses; a missing date shows
    /// as empty text (in no part of the first commit; LowCostDatePickerPanelDerivative's stand-in text block uses it).
    /// </summary>
    public class UtcToLocalStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime? date = value as DateTime?;
            var format = CultureInfo.CurrentCulture.DateTimeFormat;
            return date.HasValue ? date.Value.ToLocalTime().ToString(format.ShortDatePattern + " " + format.ShortTimePattern) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
