/*
 * One-way binding converter that turns a decoration style into a WPF TextDecorationCollection for
 * line styles. Font styles are handled by the separate style and weight converters.
 */
namespace RentaZo.Controls.WPF.Configuration.CompareBox
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class TextDecorationStyleToTextDecorationConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a TextDecorationStyles, including null, throws.
            if (!(value is CompareBoxConfigurationItemViewModel.TextDecorationStyles))
            {
                throw new ArgumentException("TextDecorationStyleToTextDecorationConverter can only convert from CompareBoxConfigurationItemViewModel.TextDecorationStyles.");
            }

            switch ((CompareBoxConfigurationItemViewModel.TextDecorationStyles)value)
            {
                case CompareBoxConfigurationItemViewModel.TextDecorationStyles.Strikethrough:
                    return TextDecorations.Strikethrough;
                case CompareBoxConfigurationItemViewModel.TextDecorationStyles.Underlined:
                    return TextDecorations.Underline;
                // Normal, Bold, Italic and undefined values all give null, so no lines are drawn.
                // Unlike the other converters, this one does not throw for an undefined value.
                default:
                    return null;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
