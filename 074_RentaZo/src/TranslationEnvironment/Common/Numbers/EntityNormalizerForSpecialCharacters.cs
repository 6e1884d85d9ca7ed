using System.Text.RegularExpressions;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public class EntityNormalizerForSpecialCharacters
    {
        /// <summary>
        /// Maps full-width digits to ASCII and each listed dash or minus form to "-", then trims
        /// trailing dots. Example: "１２３．" loses nothing here, because the full-width
        /// dot is not in the class.
        /// </summary>
        public string Normalize(string entity)
        {
            if (string.IsNullOrWhiteSpace(entity)) return entity;
            const string fullWidthDigit = "[０-９‐–—―－−]";
            return Regex.Replace(entity, fullWidthDigit, match =>
            {
                var value = match.Value[0];
                // Full-width digits U+FF10..U+FF19 are offset to '0'..'9'. Every other match is a
                // dash variant.
                if (value >= 0xFF10 && value <= '\uFF19') return ((char)(value - 0xFF10 + '0')).ToString();
                return "-";
            }).TrimEnd(new[] { '.' });
        }
    }
}
