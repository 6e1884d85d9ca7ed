/*
 * Validation rule that rejects text longer than MaximumLength; null is checked as an empty string.
 */
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common.Validators
{
    public class MaxWidthValidationRule : ValidationRule
    {
        public int MaximumLength { get; set; }

        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string textValue = (value ?? string.Empty).ToString();
            // A limit of zero or less turns the check off. ErrorMessage is used as a format string
            // with the limit as {0}; e.g. a limit of 10 fails 12 characters.
            if (MaximumLength > 0 && textValue.Length > MaximumLength)
            {
                return new ValidationResult(false, string.Format(this.ErrorMessage, MaximumLength));
            }
            return new ValidationResult(true, null);
        }
    }
}
