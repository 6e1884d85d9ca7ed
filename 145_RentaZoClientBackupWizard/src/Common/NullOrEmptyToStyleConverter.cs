/*
 * Picks one of two configurable styles. NullValue goes to null or empty strings, and NotNullValue
 * goes to everything else, including non-string objects.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Common
{
    class NullOrEmptyToStyleConverter : IValueConverter
    {
        public Style NullValue { get; set; }
        public Style NotNullValue { get; set; }

        public object Convert(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return NullValue;

            // Only strings can count as empty, so a whitespace-only string still gets
            // NotNullValue.
            if (value is string s && string.IsNullOrEmpty(s))
                return NullValue;

            return NotNullValue;
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
