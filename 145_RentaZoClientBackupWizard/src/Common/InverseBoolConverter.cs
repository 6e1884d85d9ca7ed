using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Common
{
    class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-bool values pass through unchanged.
            if (!(value is bool)) return value;
            bool boolean = (bool)value;
            return !boolean;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
