/*
 * Turns a TMImportOption into localized display text for WPF bindings. Each of the four known
 * options is looked up under its own key in the shared resource manager. Input that is not a
 * TMImportOption, and any other enum value, returns DependencyProperty.UnsetValue, which WPF
 * treats as having no value and so uses the binding's fallback. The conversion works only one way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using RentaZo.Common;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories
{
    /// <summary>
    /// TM import option to string converter.
    /// </summary>
    internal class TMImportOptionToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts the value.
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TMImportOption option;
            // Null and values of any other type fail this check and produce UnsetValue.
            if (value is TMImportOption)
                option = (TMImportOption)value;
            else
                return DependencyProperty.UnsetValue;

            // Every case reads from the same key prefix, so adding a new option needs both a case
            // here and a matching resource entry.
            switch (option)
            {
                case TMImportOption.DoNotImport:
                    return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.TranslationMemories.ImportOptions.DoNotImport");
                case TMImportOption.CreateNew:
                    return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.TranslationMemories.ImportOptions.CreateNew");
                case TMImportOption.ImportIntoTM:
                    return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.TranslationMemories.ImportOptions.ImportIntoTM");
                case TMImportOption.Link:
                    return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.TranslationMemories.ImportOptions.Link");
                // Reached by numeric values cast to the enum that match none of the four named
                // options.
                default:
                    return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// Converts back.
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter. Writing a value back from the target
            // throws.
            throw new NotSupportedException();
        }
    }
}
