/*
 * Makes an element visible only for a non-empty string. It collapses it for null, empty strings
 * and non-string values, which the cast turns into null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Common
{
    class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var stringValue = value as string;

            return stringValue == null || string.IsNullOrEmpty(stringValue)
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
