using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// Shows a UTC date as local time and stores it back as UTC; a missing date stays missing (in no part of the
    /// first commit; LowCostDatePickerPanelDerivative binds its nullable SelectedDate through it).
    /// </summary>
    public class UtcToLocalDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as DateTime?)?.ToLocalTime();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as DateTime?)?.ToUniversalTime();
        }
    }
}
