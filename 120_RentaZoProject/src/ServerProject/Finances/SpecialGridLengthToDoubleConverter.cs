/*
 * Two WPF converters live here. SpecialGridLengthToDoubleConverter delegates to a shared
 * GridLengthToDoubleConverter and adds an offset taken from the converter parameter in both
 * directions. PriceFormatterConverter joins a decimal amount and a currency string into display
 * text and only converts forward.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Windows;

namespace RentaZo.Project.ServerProject.Finances
{
    public class SpecialGridLengthToDoubleConverter : IValueConverter
    {
        private static RentaZo.Controls.WPF.Common.GridLengthToDoubleConverter baseConverter = new RentaZo.Controls.WPF.Common.GridLengthToDoubleConverter();
        
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var baseValue = baseConverter.Convert(value, targetType, parameter, culture) as double?;
            // Anything the base converter does not return as a double yields 0.0.
            if (!baseValue.HasValue)
                return 0.0;

            // The cast succeeds only for a boxed double. A string parameter such as one written in
            // XAML adds nothing here, whereas ConvertBack parses strings.
            var ext = parameter as double?;
            if (!ext.HasValue)
                return baseValue.Value;

            return baseValue.Value + ext.Value;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter,
                   System.Globalization.CultureInfo culture)
        {
            var newDouble = baseConverter.ConvertBack(value, targetType, parameter, culture) as GridLength?;
            if (!newDouble.HasValue)
                return new GridLength(0);

            string parameterString = parameter != null ? parameter.ToString() : null;
            if (parameterString == null)
                return newDouble.Value;

            double result;
            try
            {
                // The text is parsed with the current culture, and unparsable text returns the
                // length unadjusted. For example, a base result of 120 and parameter "10" give an
                // absolute GridLength of 130.
                result = System.Convert.ToDouble(parameterString);
            }
            catch (InvalidCastException)
            {
                return newDouble.Value;
            }
            catch (FormatException)
            {
                return newDouble.Value;
            }

            // Only absolute-sized Grid columns are adjusted
            if (!newDouble.Value.IsAbsolute)
                return newDouble.Value;

            return new GridLength(newDouble.Value.Value + result);
        }
    }

    public class PriceFormatterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than two values, or a first value that is not a decimal, yields UnsetValue.
            if (values.Length < 2)
                return DependencyProperty.UnsetValue;

            decimal? value = values[0] as decimal?;
            if (!value.HasValue)
                return DependencyProperty.UnsetValue;

            // for some reason the ValueConverter gets the Default Culture instead of the Current Culture, so we use the Culture Info to get the number format
            System.Globalization.NumberFormatInfo numberFormat = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
            // "0.##" keeps at most two decimals and drops trailing zeros: 12.50 becomes "12.5" and
            // 3 becomes "3". With currency "USD" the result is "12.5 USD".
            string stringValue = value.Value.ToString("0.##", numberFormat);

            string currency = values[1] as string;
            if (string.IsNullOrWhiteSpace(currency))
                return stringValue;

            return stringValue + " " + currency;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
