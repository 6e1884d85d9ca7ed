/*
 * One-way binding converter that turns a TextDecorationStyles value into a localized label. Each
 * member is mapped to a resource string.
 */
namespace RentaZo.Controls.WPF.Configuration.CompareBox
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using RentaZo.Common;

    public class TextDecorationStyleToStringConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or any value of another type is rejected here before the switch runs.
            if (!(value is CompareBoxConfigurationItemViewModel.TextDecorationStyles))
            {
                throw new ArgumentException("TextDecorationStyleToStringConverter can only convert from CompareBoxConfigurationItemViewModel.TextDecorationStyles.");
            }

            switch ((CompareBoxConfigurationItemViewModel.TextDecorationStyles)value)
            {
                case CompareBoxConfigurationItemViewModel.TextDecorationStyles.Bold:
                    return RentaZoResourceManager.Instance.GetString("TranslationAppearanceForm.FmtBold");
                case CompareBoxConfigurationItemViewModel.TextDecorationStyles.Italic:
                    return RentaZoResourceManager.Instance.GetString("TranslationAppearanceForm.FmtItalic");
                // Normal is mapped to the "none" formatting label, so the list shows no formatting
                // for it.
                case CompareBoxConfigurationItemViewModel.TextDecorationStyles.Normal:
                    return RentaZoResourceManager.Instance.GetString("TranslationAppearanceForm.FmtNone");
                case CompareBoxConfigurationItemViewModel.TextDecorationStyles.Strikethrough:
                    return RentaZoResourceManager.Instance.GetString("TranslationAppearanceForm.FmtStrikethrough");
                case CompareBoxConfigurationItemViewModel.TextDecorationStyles.Underlined:
                    return RentaZoResourceManager.Instance.GetString("TranslationAppearanceForm.FmtUnderline");
                // Reached by integers cast to the enum that match no member, for example
                // (TextDecorationStyles)9. That value throws instead of producing a label.
                default:
                    throw new ArgumentException("Invalid decoration.");
            }
        }

        /// <summary>
        /// The conversion runs in one direction only, so bindings must not write the label back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
