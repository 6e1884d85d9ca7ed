/*
 * One-way binding converter that maps a decoration style to a WPF FontStyle.
 */
namespace RentaZo.Controls.WPF.Configuration.CompareBox
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class TextDecorationStyleToFontStyleConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a TextDecorationStyles, including null, throws.
            if (!(value is CompareBoxConfigurationItemViewModel.TextDecorationStyles))
            {
                throw new ArgumentException("TextDecorationStyleToFontStyleConverter can only convert from CompareBoxConfigurationItemViewModel.TextDecorationStyles.");
            }

            var style = (CompareBoxConfigurationItemViewModel.TextDecorationStyles)value;
            if (style == CompareBoxConfigurationItemViewModel.TextDecorationStyles.Italic)
            {
                return FontStyles.Italic;
            }

            // Every style other than Italic, including Bold, gives null instead of a FontStyle.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
