namespace RentaZo.QA.Checkers.NumberFormatting
{
    using RentaZo.TranslationEnvironment.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Compares two date hits by the numbers they contain, not by their order.
    /// </summary>
    internal class DateComparer
    {
        public static bool DatesAreTheSame(NumberHit first, NumberHit second)
        {
            // Both arguments must be non-null date hits; anything else throws ArgumentException.
            if (((first == null) || (first.NumberStructure.OriginalGroupType != NumberHit.NumberType.Date)) || ((second == null) || (second.NumberStructure.OriginalGroupType != NumberHit.NumberType.Date)))
            {
                throw new ArgumentException("The provided NumberHits must be a Date type.");
            }
            List<int> firstNumbers, secondNumbers;
            try
            {
                firstNumbers = DateHitExtractor.GetNumbersFromDate(first);
                secondNumbers = DateHitExtractor.GetNumbersFromDate(second);
            }
            catch (ArgumentException)
            {
                // A date that cannot be split into numeric parts is compared by its text.
                return first.NumberStructure.NumberBody.StoredText == second.NumberStructure.NumberBody.StoredText;
            }
            // The counts must match, and each list must contain each number as often as the other, so
            // order is ignored. For example, 3, 4, 2020 equals 4, 3, 2020.
            return ((firstNumbers.Count<int>() == secondNumbers.Count<int>()) && firstNumbers.OrderBy<int, int>(n => n).SequenceEqual<int>(secondNumbers.OrderBy<int, int>(n => n)));
        }
    }
}
