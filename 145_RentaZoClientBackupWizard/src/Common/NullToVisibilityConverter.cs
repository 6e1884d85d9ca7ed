/*
 * Shows the element for a null value and collapses it otherwise, and a parameter that parses as
 * false inverts this.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Common
{
    class NullToVisibilityConverter : IValueConverter
    {
        public object Convert(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var isNull = value == null;

            // A parameter of "True" or unparseable text keeps the default, while "False" makes
            // non-null values visible.
            if (parameter != null && bool.TryParse(parameter.ToString(), out bool temp) && !temp)
                isNull = !isNull;

            return isNull ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
