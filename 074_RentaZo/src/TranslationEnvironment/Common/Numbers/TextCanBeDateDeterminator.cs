using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    /// <summary>
    /// Simple heuristic to determine if a text is a date or time.
    /// If the input has unrealistic values, does not necessarily mean that it is not
    /// possible to make a date out of it: if the format
    /// that the user was able to enter the date in is different from the system-wide
    /// date enter format, the date will not be recognized when entered. In such
    /// a case heuristics said this is not a date at all.
    /// </summary>
    internal class TextCanBeDateDeterminator : ITextCanBeDateDeterminator
    {
        /// <summary>
        /// The text is split on every non-digit. Only the first part, or the third when the first
        /// is not a year, may exceed 31, and then only if it parses as a year.
        /// </summary>
        public bool CanBeDate(string s)
        {
            StringBuilder current = new StringBuilder();
            List<string> substrings = new List<string>();
            foreach (char ch in s)
            {
                if (Char.IsDigit(ch))
                {
                    current.Append(ch);
                }
                else
                {
                    // Adjacent separators leave empty parts, which parse to 0 and so pass the
                    // range check.
                    substrings.Add(current.ToString());
                    current.Clear();
                }
            }
            substrings.Add(current.ToString());

            bool mayBeYear = false;
            for (int i = 0; i < substrings.Count; i++)
            {
                long number = ParseDifferentDigits(substrings[i]);
                if (number < 0)
                {
                    return false;
                }
                if (i == 0 || (i == 2 && !mayBeYear))
                {
                    if (number > 31)
                    {
                        DateTime dt;
                        if (!DateTime.TryParseExact(substrings[i], "yyyy",
                            CultureInfo.CurrentCulture, DateTimeStyles.None, out dt)
                            && !DateTime.TryParseExact(substrings[i], "yy", CultureInfo.CurrentCulture,
                            DateTimeStyles.None, out dt))
                        {
                            return false;
                        }
                        else if (i == 0 && number > 31)
                        {
                            // A year first means a year-month-day order, so the third part must
                            // then also be 31 or less.
                            mayBeYear = true;
                        }
                    }
                }
                else if (number > 31)
                {
                    return false;
                }
            }

            return true;
        }

        private static long ParseDifferentDigits(string numberWithDifferentDigits)
        {
            // A value over 19 digits cannot fit in a long; -1 marks failure and is never above 31.
            if (numberWithDifferentDigits.Length > 19)
            {
                return -1;
            }

            long result = 0;

            foreach (char c in numberWithDifferentDigits)
            {
                // Stopping above long.MaxValue / 10 prevents the multiplication by 10 from
                // overflowing.
                if (result > 922337203685477580)
                {
                    return -1;
                }
                result *= 10;

                // Decimal digits from any script are accepted, so full-width or Arabic-Indic
                // digits parse the same as ASCII.
                int val = CharUnicodeInfo.GetDecimalDigitValue(c);
                if (val == -1)
                {
                    return -1;
                }
                if (result > long.MaxValue - val)
                {
                    return -1;
                }
                result += val;
            }

            return result;
        }
    }
}
