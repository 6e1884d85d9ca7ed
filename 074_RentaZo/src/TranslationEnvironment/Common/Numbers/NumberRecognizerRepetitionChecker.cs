using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    internal class NumberRecognizerRepetitionChecker : INumberRecognizerRepetitionChecker
    {
        private const int FirstUnlikelyNumberType = 300;

        private readonly HashSet<string> repetitionSet = new HashSet<string>();

        public bool IsRepetition(string match, NumberHit.NumberType type)
        {
            if ((int)type >= FirstUnlikelyNumberType)
            {
                // Match is a prefix or suffix to a number
                // Most likely it is repetition of other content than numbers.
                // Ex.: "Schedule 6" and "Schedule 7" or "Part I", "Part II", "Part III", ...
                return repetitionSet.Contains(match);
            }
            // The match is the actual number and not a prefix or a suffix
            // It might be Grouped or UnGrouped which we don't know now.
            // We'll record this number in case it repeats later in the text.
            repetitionSet.Add(match);
            return false;
        }
    }
}
