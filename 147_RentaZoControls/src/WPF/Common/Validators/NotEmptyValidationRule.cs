using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common.Validators
{
    /// <summary>
    /// Fails for a missing or empty value (in no part of the first commit; LowCostDatePickerPanelDerivative adds it
    /// to its date bindings when a date is required).
    /// </summary>
    public class NotEmptyValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            return new ValidationResult(!string.IsNullOrEmpty(value?.ToString()), null);
        }
    }
}
