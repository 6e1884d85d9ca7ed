/*
 * Parses a number string with the invariant culture and Number style; blank input gives zero
 * rather than null. Otherwise, on failure the text is normalized by
 * EntityNormalizerForSpecialCharacters (full-width digits, dash forms) and parsed once more,
 * giving null if that also fails.
 */
using System.Globalization;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    internal class DecimalParser
    {
        public decimal? Parse(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) return decimal.Zero;
            if (decimal.TryParse(number, NumberStyles.Number, CultureInfo.InvariantCulture, out var result)) return result;
            return ParseFullWidthDecimal(number);
        }

        private static decimal? ParseFullWidthDecimal(string number)
        {
            var asciiNumber = new EntityNormalizerForSpecialCharacters().Normalize(number);
            if (decimal.TryParse(asciiNumber, NumberStyles.Number, CultureInfo.InvariantCulture, out var result)) return result;
            return null;
        }
    }
}
