/*
 * Static helpers that turn CSV cell text into typed values: dates tried against three parsing
 * strategies in turn, semicolon-separated integer lists, and two enums matched by exact member
 * name. Each follows the Try pattern, returning false on failure and writing a fallback value to
 * the out parameter.
 */
using System;
using System.Globalization;

namespace RentaZo.Termbase.CSV
{
    public static class CsvFieldParser
    {
        /// <summary>
        /// A fixed culture makes the first attempt read US month/day order with AM/PM regardless of
        /// the machine culture.
        /// </summary>
        private static CultureInfo enUSCulture = new CultureInfo("en-US");
        /// <summary>
        /// These standard format specifiers are used only in the last pass, interpreted with the
        /// current culture because the provider is null.
        /// </summary>
        private static string[] dateFormats = {
                                     "G", "g", "s", "U", "u", // general, "best guess" formats
                                     "F", "f", "D", "d", "R", "r" }; // built-in .NET standard formats

        /// <summary>
        /// Results are always marked as UTC; a value carrying a zone designator is adjusted to UTC,
        /// any other value is not converted.
        /// </summary>
        public static bool TryParseDateTime(string value, out DateTime parsedValue)
        {
            // With no styles set, a match keeps Kind Unspecified and its clock time unchanged.
            bool success = DateTime.TryParseExact(value, "M/d/yyyy h:mm:ss tt", enUSCulture.DateTimeFormat, DateTimeStyles.None, out parsedValue);
            if (!success)
            {
                // AdjustToUniversal converts the value only when the text carries zone or offset
                // information.
                success = DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal, out parsedValue);
            }
            if (!success)
            {
                success = DateTime.TryParseExact(value, dateFormats, null, DateTimeStyles.AllowWhiteSpaces, out parsedValue);
            }

            // On failure parsedValue is the default DateTime, so callers then get MinValue marked
            // UTC and must check the return value.
            parsedValue = DateTime.SpecifyKind(parsedValue, DateTimeKind.Utc);
            return success;
        }

        public static bool TryParseIntArray(string value, out int[] parsedValue)
        {
            // Example: "1;2;3" gives [1, 2, 3], while "", "1;;3" or a trailing semicolon fail
            // because an empty piece is not an integer.
            var stringNumbers = value.Split(new char[] { ';' });
            parsedValue = new int[stringNumbers.Length];
            for (int i = 0; i < stringNumbers.Length; i++)
            {
                // int.TryParse uses the current culture and accepts surrounding whitespace and a
                // leading sign.
                if (!int.TryParse(stringNumbers[i], out parsedValue[i]))
                {
                    parsedValue = null;
                    return false;
                }
            }
            return true;
        }

        public static bool TryParseStringToPartialMatch(string value, out Common.TBPartialMatch partialMatch)
        {
            // Matching is exact and case-sensitive.
            switch (value)
            {
                case "Prefix":
                    partialMatch = Common.TBPartialMatch.Prefix;
                    return true;
                case "HalfPrefix":
                    partialMatch = Common.TBPartialMatch.HalfPrefix;
                    return true;
                case "NoPrefix":
                    partialMatch = Common.TBPartialMatch.NoPrefix;
                    return true;
                case "Custom":
                    partialMatch = Common.TBPartialMatch.Custom;
                    return true;
                default:
                    // NoPrefix is the fallback written when no name matches.
                    partialMatch = Common.TBPartialMatch.NoPrefix;
                    return false;
            }
        }

        public static bool TryParseStringToCaseSense(string value, out Common.TBCaseSense caseSense)
        {
            switch (value)
            {
                case "CaseSense":
                    caseSense = Common.TBCaseSense.CaseSense;
                    break;
                case "CasePermissive":
                    caseSense = Common.TBCaseSense.CasePermissive;
                    break;
                case "CaseInsense":
                    caseSense = Common.TBCaseSense.CaseInsense;
                    break;
                default:
                    // CaseSense is the fallback written when no name matches.
                    caseSense = Common.TBCaseSense.CaseSense;
                    return false;
            }

            return true;
        }

    }
}
