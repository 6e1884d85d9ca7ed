using System.Linq;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    /// <summary>
    /// Helper methods for validating a source number's format (i.e. its thousand and decimal separators)
    /// and for resolving heterogenous number formats in <see cref="ImmersiveNumberSettings"/>.
    /// </summary>
    internal static class SourceNumberFormat
    {
        private const int DigitsInAGroup = 3;
        private const char NoBreakSpace = '\u00A0';
        private const char Apostrophe = '\'';
        private const char ModifierLetterTurnedComma = 'ʻ';
        private const char ModifierLetterApostrophe = 'ʼ';
        private const char LeftSingleQuote = '‘';
        private const char RightSingleQuote = '’';
        private const char FullWidthComma = '，';
        private const char FullWidthPeriod = '．';
        /// <summary>
        /// Every character TryGetSeparatorsUsedInMatch may accept as a separator; any other
        /// non-digit inside the number bounds makes inference fail.
        /// </summary>
        private static readonly char[] separatorCandidates = new[] { ',', '，', '.', '．', ' ', NoBreakSpace, Apostrophe,
            ModifierLetterTurnedComma, ModifierLetterApostrophe, LeftSingleQuote, RightSingleQuote };

        /// <summary>
        /// Numbers other than Grouped and UnGrouped are not checked and always pass; an empty match
        /// or one with no digit always fails.
        /// </summary>
        public static bool IsRightFormat(string match, NumberHit.NumberType numberType, char decSep, char groupSep)
        {
            if (numberType != NumberHit.NumberType.Grouped && numberType != NumberHit.NumberType.UnGrouped)
            {
                return true;
            }

            if (string.IsNullOrEmpty(match))
            {
                return false;
            }

            // Space and apostrophe group separators, and comma and period decimal separators, are
            // widened to their look-alike characters before comparing.
            char[] validGroupSeparators = ExpandGroupSeparator(groupSep);
            char[] validDecimalSeparators = ExpandDecimalSeparator(decSep);

            if (!TryFindNumberBounds(match, out int firstNumberIndex, out int lastNumberIndex))
            {
                return false;
            }

            char groupingChar = '\0';
            char decimalSeparator = '\0';
            int separatorIndex = firstNumberIndex;

            int i = firstNumberIndex;
            while (i < match.Length && char.IsNumber(match[i]))
            {
                i++;
            }

            // The first non-digit after the leading run is taken as the grouping char only when it
            // lies before the last digit, so trailing text like "500,-" is not read as grouping.
            if (i < lastNumberIndex)
            {
                groupingChar = match[i];
                separatorIndex = i;
            }

            i = lastNumberIndex;
            while (i >= 0 && char.IsNumber(match[i]))
            {
                i--;
            }

            // Scanning back from the last digit, the first non-digit is taken as the decimal
            // separator, so "1,234.5" gives '.' here and ',' above.
            if (i > firstNumberIndex)
            {
                decimalSeparator = match[i];
            }

            int lastCharIndex = i;
            char secondDecimalSeparator = '\0';
            i = separatorIndex + 1;
            // Any further non-digit between the grouping char and the decimal separator is kept;
            // the scan stops early on one that is not a valid group separator.
            while (i < lastCharIndex)
            {
                if (!char.IsNumber(match[i]))
                {
                    secondDecimalSeparator = match[i];
                    if (groupSep != '\0' && !validGroupSeparators.Contains(secondDecimalSeparator))
                    {
                        break;
                    }
                }

                ++i;
            }

            if (numberType == NumberHit.NumberType.Grouped)
            {
                if (!validGroupSeparators.Contains(groupingChar))
                {
                    return false;
                }

                // An all-zero groupSep expands to an array holding '\0', so the Contains test
                // above can pass for a number with no separator; this check rejects it.
                if (groupingChar == '\0')
                {
                    return false;
                }

                if (!validGroupSeparators.Contains(decimalSeparator) && decimalSeparator != '\0'
                    && !validDecimalSeparators.Contains(decimalSeparator))
                {
                    return false;
                }

                if (secondDecimalSeparator != '\0' && !validGroupSeparators.Contains(secondDecimalSeparator))
                {
                    return false;
                }
            }
            else
            {
                // UnGrouped numbers allow at most one separator, and it must be a decimal one.
                if (decimalSeparator != '\0' && !validDecimalSeparators.Contains(decimalSeparator))
                {
                    return false;
                }

                if (secondDecimalSeparator != '\0')
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A match for a hit contains a number. The number's thousand and decimal separators
        /// are given in <paramref name="declaredSettings" />, and these are (usually) the separators
        /// for the language. However, in mixed content, sometimes numbers are in a differrent format
        /// than the language format, and <paramref name="declaredSettings" /> will be wrong, which
        /// would cause the number to be reduced to smallest  unit lookup, when a whole number  lookup
        /// is possible (which we know form <paramref name="match" />.
        /// 
        /// This procedure attempts to see whether the thousands separator of <paramref name="declaredSettings" />
        /// matches that in <paramref name="match" />. If it does not, it tries to infer the ousandth and
        /// decimal separators from <paramref name="match" />. Returns a copy of
        /// <paramref name="declaredSettings" /> with the possibly `corected' thousandth and decimal
        /// separators stored, or <paramref name="declaredSettings" /> if no corrections could
        /// be found.
        /// </summary>
        /// <param name="match"></param>
        /// <param name="numberType"></param>
        /// <param name="declaredSettings"></param>
        /// <returns>See description.</returns>
        public static ImmersiveNumberSettings ResolveForMatch(string match, NumberHit.NumberType numberType,
            ImmersiveNumberSettings declaredSettings)
        {
            // Only validation for (un)grouped numbers is supported.
            if (numberType != NumberHit.NumberType.Grouped && numberType != NumberHit.NumberType.UnGrouped)
            {
                return declaredSettings;
            }
            if (IsRightFormat(match, numberType, declaredSettings.DecimalSymbol, declaredSettings.GroupingChar))
            {
                return declaredSettings;
            }

            if (!TryGetSeparatorsUsedInMatch(match, numberType, declaredSettings, out char groupingChar, out char decimalSymbol))
            {
                return declaredSettings;
            }

            // The declared settings are cloned before the separators are overwritten, so the
            // caller's instance is left untouched.
            ImmersiveNumberSettings result = declaredSettings.Clone();
            result.GroupingChar = groupingChar;
            result.DecimalSymbol = decimalSymbol;

            // The inferred separators are only kept if the match validates with them; otherwise
            // the declared settings are returned.
            if (!IsRightFormat(match, numberType, result.DecimalSymbol, result.GroupingChar))
            {
                return declaredSettings;
            }

            return result;
        }

        private static bool TryGetSeparatorsUsedInMatch(string match, NumberHit.NumberType numberType,
            ImmersiveNumberSettings declaredSettings, out char groupingChar, out char decimalSymbol)
        {
            groupingChar = declaredSettings.GroupingChar;
            decimalSymbol = declaredSettings.DecimalSymbol;

            if (string.IsNullOrEmpty(match) || !TryFindNumberBounds(match, out int firstNumberIndex,
                out int lastNumberIndex))
            {
                return false;
            }

            // We collect all non-numeric characters in the region of the number.
            var foundSeparators = new System.Collections.Generic.List<char>();
            for (int i = firstNumberIndex + 1; i < lastNumberIndex; ++i)
            {
                if (!char.IsNumber(match[i]))
                {
                    foundSeparators.Add(match[i]);
                }
            }

            if (foundSeparators.Count == 0 || !AreSeparatorsInferable(foundSeparators, declaredSettings))
            {
                return false;
            }

            // The last separator inside the number is taken as the decimal candidate.
            char detectedDecimalSeparator = foundSeparators[foundSeparators.Count - 1];

            if (numberType == NumberHit.NumberType.UnGrouped)
            {
                // We have matches like 7.50, 390, 500,-. It's difficult to tell if a comma, a period or a space
                // is a thousands separator or a decimal separator, we assume 'UnGrouped' as a decimal separator.
                if (foundSeparators.Count != 1)
                {
                    return false;
                }

                // Try to find a valid grouping (n * thousands separator, plus a possibly incomplete group including the decimal symbol).
                var separatorIndex = match.IndexOfAny(separatorCandidates, firstNumberIndex + 1);
                // One separator splitting the digits as 1-3 before and exactly 3 after, with a
                // nonzero first digit, as in "7.500", is ambiguous, so no inference is made.
                if (FormsGroupedNumber(match, separatorIndex, firstNumberIndex, lastNumberIndex))
                {
                    return false;
                }
                else
                {
                    decimalSymbol = detectedDecimalSeparator;
                    return true;
                }
            }

            // A single separator that is already the declared decimal symbol gives nothing new to
            // infer.
            if (foundSeparators.Count == 1 && ExpandDecimalSeparator(declaredSettings.DecimalSymbol).Contains(foundSeparators[0]))
            {
                return false;
            }

            groupingChar = NormalizeGroupSeparator(foundSeparators[0]);
            // When the last separator is also a group separator, as in "1,234,567", the number has
            // no decimal part and the decimal symbol becomes '\0'.
            decimalSymbol = ExpandGroupSeparator(groupingChar).Contains(detectedDecimalSeparator)
                ? '\0'
                : detectedDecimalSeparator;
            return true;
        }

        private static bool AreSeparatorsInferable(System.Collections.Generic.List<char> separators, ImmersiveNumberSettings declaredSettings)
        {
            if (separators.Any(separator => !separatorCandidates.Contains(separator)))
            {
                return false;
            }
            // Non-space separators are accepted as they are; space separators are accepted only
            // when the language itself declares a space grouping.
            if (!separators.Any(IsSpace))
            {
                return true;
            }

            // We support for space separators in correspondence with the language-defined space separators.
            var declaredGroupSeparators = ExpandGroupSeparator(declaredSettings.GroupingChar);
            return separators.All(separator => !IsSpace(separator) || declaredGroupSeparators.Contains(separator));
        }

        private static bool IsSpace(char separator)
        {
            return separator == ' ' || separator == NoBreakSpace;
        }

        private static bool FormsGroupedNumber(string match, int separatorIndex, int firstNumberIndex, int lastNumberIndex)
        {
            // For "12.345" with the separator at 2, the first group holds 2 digits and the last
            // holds 3.
            int firstGroupSize = separatorIndex - firstNumberIndex;
            int lastGroupSize = lastNumberIndex - separatorIndex;
            double firstNumericValue = char.GetNumericValue(match[firstNumberIndex]);
            return firstNumericValue != 0 && firstGroupSize >= 1 && firstGroupSize <= DigitsInAGroup && lastGroupSize == DigitsInAGroup;
        }

        private static bool TryFindNumberBounds(string match, out int firstNumberIndex, out int lastNumberIndex)
        {
            firstNumberIndex = 0;
            lastNumberIndex = 0;

            int i = 0;
            while (i < match.Length && !char.IsNumber(match[i]))
            {
                i++;
            }

            if (i == match.Length)
            {
                return false;
            }

            firstNumberIndex = i;
            i = match.Length - 1;
            while (i >= 0 && !char.IsNumber(match[i]))
            {
                i--;
            }

            // If the char before the last digit is a letter, as in "5x2", the scan steps back to
            // the digit before that letter, so the suffix is left out of the number.
            if (i > 1 && char.IsLetter(match[i - 1]))
            {
                i--;
                while (i >= 0 && !char.IsNumber(match[i]))
                {
                    i--;
                }
            }

            lastNumberIndex = i;
            return true;
        }

        private static char NormalizeGroupSeparator(char separator)
        {
            switch (separator)
            {
                case NoBreakSpace:
                    return ' ';
                case ModifierLetterTurnedComma:
                case ModifierLetterApostrophe:
                case LeftSingleQuote:
                case RightSingleQuote:
                    return Apostrophe;
                default:
                    return separator;
            }
        }

        private static char[] ExpandGroupSeparator(char groupSep)
        {
            switch (groupSep)
            {
                case ' ':
                    return new[] { ' ', NoBreakSpace };
                case Apostrophe:
                    return new[]
                    {
                        Apostrophe,
                        ModifierLetterTurnedComma,
                        ModifierLetterApostrophe,
                        LeftSingleQuote,
                        RightSingleQuote
                    };
                default:
                    return new[] { groupSep };
            }
        }

        private static char[] ExpandDecimalSeparator(char decSep)
        {
            switch (decSep)
            {
                case ',':
                    return new[] { ',', FullWidthComma };
                case '.':
                    return new[] { '.', FullWidthPeriod };
                default:
                    return new[] { decSep };
            }
        }
    }
}
