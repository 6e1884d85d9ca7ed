/*
 * One-way binding converter that maps a decoration style to a WPF FontWeight.
 */
namespace RentaZo.Controls.WPF.Configuration.CompareBox
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class TextDecorationStyleToFontWeightConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a TextDecorationStyles, including null, throws.
            if (!(value is CompareBoxConfigurationItemViewModel.TextDecorationStyles))
            {
                throw new ArgumentException("TextDecorationStyleToFontWeightConverter can only convert from CompareBoxConfigurationItemViewModel.TextDecorationStyles.");
            }

            var style = (CompareBoxConfigurationItemViewModel.TextDecorationStyles)value;
            if (style == CompareBoxConfigurationItemViewModel.TextDecorationStyles.Bold)
            {
                return FontWeights.Bold;
            }

            // Every style other than Bold, including Italic, gives null instead of a FontWeight.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
