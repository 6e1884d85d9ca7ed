/*
 * Parses decimals typed with either '.' or ',' as the decimal mark by rewriting both, plus the
 * culture's currency decimal separator, to the culture's number decimal separator before calling
 * decimal.TryParse. It also formats decimals with the trailing zeros of the fraction removed.
 */
using System;
using System.Globalization;
using System.Linq;

namespace RentaZo.Controls.WPF.Common
{
    public static class DecimalHelper
    {
        public static bool TryParseDecimal(string inputValue, out decimal result, CultureInfo cultureInfo)
        {
            //converting the separators to common separator
            string separator = cultureInfo.NumberFormat.NumberDecimalSeparator;
            string currencyDec = cultureInfo.NumberFormat.CurrencyDecimalSeparator;

            // Both marks become the same separator, so grouped input such as "1,234.5" ends up
            // with two separators and fails, while in a ',' culture "1.5" becomes "1,5" and yields
            // 1.5. Only AllowDecimalPoint is passed, so a sign, whitespace or group separator also
            // makes parsing fail, and null input throws on Replace.
            inputValue = inputValue.Replace(".", separator);
            inputValue = inputValue.Replace(",", separator);
            inputValue = inputValue.Replace(currencyDec, separator);
            return decimal.TryParse(inputValue, System.Globalization.NumberStyles.AllowDecimalPoint, cultureInfo, out result);
        }

        public static bool TryParseDecimal(string inputValue, out decimal result)
        {
            return TryParseDecimal(inputValue, out result, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Trims the trailing zeros of the fraction, and the separator too if nothing is left after
        /// it: "12.500" counts two zeros and returns "12.5", while "3.000" counts three zeros, then
        /// the non-digit '.' adds one and "3" is returned. Strings without the current culture's
        /// separator are returned unchanged.
        /// </summary>
        public static string ToStringWithoutLeadingZeros(decimal num)
        {
            String str = num.ToString();

            if (!str.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
                return str; //There is no zeroend element

            int zeroCount = 0;
            for (int i = str.Length - 1; i >= 0; i--)
            {
                if (str[i] == '0')
                {
                    zeroCount++;
                }
                else
                {
                    if (!Char.IsDigit(str[i]))
                        zeroCount++;
                    return str.Substring(0, str.Length - zeroCount);
                }
            }
            return str;
        }
    }
}
