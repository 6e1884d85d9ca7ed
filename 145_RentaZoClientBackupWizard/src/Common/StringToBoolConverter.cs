/*
 * Gives true only for a non-empty string. Null, empty strings and non-string values give false,
 * and whitespace counts as non-empty.
 */
using System;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Common
{
    class StringToBoolConverter : IValueConverter
    {
        public object Convert(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
