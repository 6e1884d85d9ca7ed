/*
 * Splits a date number hit into its numeric parts. The hit must be non-null and of Date type, and
 * its stored body text must contain no letters. Each run of digits is then parsed as an integer,
 * and exactly three parts are required.
 */
using RentaZo.TranslationEnvironment.Common;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RentaZo.QA.Checkers.NumberFormatting
{
    internal class DateHitExtractor
    {
        internal static List<int> GetNumbersFromDate(NumberHit date)
        {
            if (date == null || date.NumberStructure.OriginalGroupType != NumberHit.NumberType.Date) throw new ArgumentException("The provided NumberHit must be a Date type.");

            string plainText = date.NumberStructure.NumberBody.StoredText;
            if (Regex.IsMatch(plainText, "\\p{L}")) throw new ArgumentException("The provided NumberHit should contain no letter.");

            var numberPats = Regex.Matches(plainText, "\\d+");
            List<int> numbers = new List<int>();

            foreach (Match m in numberPats) numbers.Add(int.Parse(m.Value));
            // For example, a body of "12/05/2022" yields 12, 5 and 2022, while "12/05" yields two
            // parts and throws.
            if (numbers.Count != 3) throw new ArgumentException("The provided date number hit can't be interpreted as a date.");

            return numbers;
        }
    }

}
