/*
 * One-way binding converter that turns a ChangeTypes value into its localized display name. Each
 * enum member is mapped to its own resource key.
 */
namespace RentaZo.Controls.WPF.Configuration.CompareBox
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using RentaZo.Common;

    public class ChangeTypeToStringConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or any value of another type is rejected here before the switch runs.
            if (!(value is CompareBoxConfigurationItemViewModel.ChangeTypes))
            {
                throw new ArgumentException("ChangeTypeToStringConverter can only convert from CompareBoxConfigurationItemViewModel.ChangeTypes.");
            }

            switch ((CompareBoxConfigurationItemViewModel.ChangeTypes)value)
            {
                case CompareBoxConfigurationItemViewModel.ChangeTypes.Changes:
                    return RentaZoResourceManager.Instance.GetString("RentaZo.Controls.GlobalSettingsForm.Appearance.CompareBoxConfigurationItemViewModel.ChangeTypes.Changes");
                case CompareBoxConfigurationItemViewModel.ChangeTypes.Deletion:
                    return RentaZoResourceManager.Instance.GetString("RentaZo.Controls.GlobalSettingsForm.Appearance.CompareBoxConfigurationItemViewModel.ChangeTypes.Deletion");
                case CompareBoxConfigurationItemViewModel.ChangeTypes.DifferentCase:
                    return RentaZoResourceManager.Instance.GetString("RentaZo.Controls.GlobalSettingsForm.Appearance.CompareBoxConfigurationItemViewModel.ChangeTypes.DifferentCase");
                case CompareBoxConfigurationItemViewModel.ChangeTypes.Insertion:
                    return RentaZoResourceManager.Instance.GetString("RentaZo.Controls.GlobalSettingsForm.Appearance.CompareBoxConfigurationItemViewModel.ChangeTypes.Insertion");
                // Reached by integers cast to ChangeTypes that match no member, for example
                // (ChangeTypes)7. That value throws instead of producing text.
                default:
                    throw new ArgumentException("Invalid change type.");
            }
        }

        /// <summary>
        /// The conversion runs in one direction only, so bindings that use this converter must not
        /// write values back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
