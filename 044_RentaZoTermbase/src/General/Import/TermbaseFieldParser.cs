/*
 * Parses text fields from an import into dates, integer arrays and matching-option enums. Each
 * method returns whether parsing succeeded and always sets its out value: a date parse yields a
 * UTC-marked value, an array parse yields null on failure, and the enum parses yield a fallback
 * member when the text is not recognised.
 */
using System;
using System.Globalization;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.General.Import
{
    public static class TermbaseFieldParser
    {
        /// <summary>
        /// A fixed culture, so the first date attempt reads AM/PM and slash separators the same way
        /// on any machine.
        /// </summary>
        private static CultureInfo enUSCulture = new CultureInfo("en-US");
        /// <summary>
        /// Standard .NET format specifiers, such as "s" for sortable and "u" for universal
        /// sortable, tried as the last resort.
        /// </summary>
        private static string[] dateFormats = new[]{
                "G", "g", "s", "U", "u", "F", "f", "D", "d", "R", "r" };

        public static bool TryParseDateTime(string value, out DateTime parsedValue)
        {
            DateTimeStyles dateTimeStyles = DateTimeStyles.None;
            // Tries three parses in order and stops at the first success: the exact en-US format
            // with AM/PM, then any form the current culture accepts, then the standard formats
            // with surrounding whitespace allowed.
            bool isSuccefullParse = DateTime.TryParseExact(value, "M/d/yyyy h:mm:ss tt",
                    enUSCulture.DateTimeFormat, dateTimeStyles, out parsedValue);
            if (!isSuccefullParse)
            {
                isSuccefullParse = DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal, out parsedValue);
            }

            if (!isSuccefullParse)
            {
                dateTimeStyles = DateTimeStyles.AllowWhiteSpaces;
                isSuccefullParse = DateTime.TryParseExact(value, 
                    dateFormats, null, dateTimeStyles, out parsedValue);
            }

            // Every result, including the default value left by a failed parse, is marked UTC; only
            // a value carrying a zone designator has been adjusted to UTC.
            parsedValue = DateTime.SpecifyKind(parsedValue, DateTimeKind.Utc);
            return isSuccefullParse;
        }

        public static bool TryParseIntArray(string value, out int[] parsedValue)
        {
            // Requires a non-null value. "1;2;3" gives [1,2,3], while "1;;3" or a trailing
            // semicolon fails because an empty piece is not a number.
            string[] splitValue = value.Split(new[] { ';' });
            parsedValue = new int[splitValue.Length];

            for(int i = 0; i < splitValue.Length; i++)
            {
                if(!int.TryParse(splitValue[i], out parsedValue[i]))
                {
                    parsedValue = null;
                    return false;
                }
            }

            return true;
        }

        public static bool TryParseStringToPartialMatch(string value,
            out TBPartialMatch partialMatch)
        {
            // Matching is exact and case-sensitive, so "prefix" is rejected.
            switch (value)
            {
                case "Prefix":
                    partialMatch = TBPartialMatch.Prefix;
                    break;
                case "HalfPrefix":
                    partialMatch = TBPartialMatch.HalfPrefix;
                    break;
                case "NoPrefix":
                    partialMatch = TBPartialMatch.NoPrefix;
                    break;
                case "Custom":
                    partialMatch = TBPartialMatch.Custom;
                    break;
                default:
                    //Default case is no prefix
                    partialMatch =  TBPartialMatch.NoPrefix;
                    return false;
            }

            return true;
        }

        public static bool TryParseStringToCaseSense(string value,
            out TBCaseSense caseSense)
        {
            switch (value)
            {
                case "CaseSense":
                    caseSense = TBCaseSense.CaseSense;
                    break;
                case "CasePermissive":
                    caseSense = TBCaseSense.CasePermissive;
                    break;
                case "CaseInsense":
                    caseSense = TBCaseSense.CaseInsense;
                    break;
                default:
                    // Text that is not recognised falls back to CaseSense while the method still
                    // returns false.
                    caseSense = TBCaseSense.CaseSense;
                    return false;
            }

            return true;
        }
    }
}
