/*
 * Turns an array of exchange rates into multi-line display text for a one-way binding, one line
 * per rate that has a value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace RentaZo.Project.ServerProject.Finances.Settings
{
    public class RatesConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not an ExchangeRate array, null included, throws rather than
            // returning a fallback.
            var rates = value as SettingsViewModel.ExchangeRate[];
            if (rates == null)
            {
                throw new NotImplementedException("RatesConverter can only convert from List<SettingsViewModel.Rate>.");
            }

            var sb = new StringBuilder();
            // Rates with a null Rate are skipped, and an empty array yields an empty string. A
            // rate of 1.2345 to EUR prints as "1.23 EUR" followed by the short date in
            // parentheses. Formatting uses the thread culture, not the culture argument, and every
            // line, the last included, ends with a newline.
            foreach (var rate in rates.Where(r => r.Rate != null))
            {
                sb.Append(string.Format("{0:0.00} {1} ({2})", rate.Rate, rate.CurrencyTo, rate.CreatedAt.ToShortDateString()));
                sb.Append(Environment.NewLine);
            }
            var output = sb.ToString();
            return output;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
