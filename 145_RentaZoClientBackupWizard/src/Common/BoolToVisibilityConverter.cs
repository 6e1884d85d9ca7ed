/*
 * Maps a bool to a Visibility for one-way bindings, and the result for true and for false can each
 * be configured.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Common
{
    class BoolToVisibilityConverter : IValueConverter
    {
        public Visibility TrueValue { get; set; }
        public Visibility FalseValue { get; set; }

        /// <summary>
        /// By default true gives Visible and false gives Collapsed. Either one can be overridden,
        /// for example to Hidden.
        /// </summary>
        public BoolToVisibilityConverter()
        {
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Collapsed;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Input that is not a bool, including null, yields null rather than either visibility.
            if (!(value is bool)) return null;
            return (bool)value ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
