/*
 * Rewrites a recognised number into the target locale's form. Digits are shifted onto the target
 * digit set through a zero character, the sign and currency are emitted again, group separators
 * are inserted every three digits, decimals are rejoined with the target decimal symbol, and
 * trailing text is appended. NumberStructure carries the parsed pieces. TransformNumberInHit reads
 * them together with the settings and hands the rebuilt segment, plus the bare number text, back
 * to the hit through SetTargetText. Mixed and symbol hits keep their body as it is, and
 * unrecognised group types only get their digits remapped.
 */
using System;
using System.Globalization;
using System.Linq;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Immutable container for the pieces of a parsed number; the transformer only reads it.
    /// </summary>
    public class NumberStructure
    {
        readonly FormattedString numberBody;
        readonly FormattedString decimals;
        readonly FormattedChar sign;
        readonly FormattedChar currency;
        readonly FormattedString afterNumber;
        readonly NumberHit.NumberType originalGroupType;

        public FormattedString NumberBody { get { return numberBody; } }
        public FormattedString Decimals { get { return decimals; } }
        public FormattedChar Sign { get { return sign; } }
        public FormattedChar Currency { get { return currency; } }
        public FormattedString AfterNumber { get { return afterNumber; } }
        public NumberHit.NumberType OriginalGroupType { get { return originalGroupType; } }

        public NumberStructure(FormattedString numberBody, FormattedString decimals, FormattedChar sign, FormattedChar currency, FormattedString afterNumber, NumberHit.NumberType originalGroupType)
        {
            this.numberBody = numberBody;
            // Missing decimals become FormattedString.Empty, and a missing sign or currency
            // becomes a '\0' char. Later checks compare against these defaults rather than null,
            // while the body and trailing text are stored as given.
            this.decimals = decimals ?? FormattedString.Empty;
            this.sign = sign ?? new FormattedChar(default(char), 0);
            this.currency = currency ?? new FormattedChar(default(char), 0);
            this.afterNumber = afterNumber;
            this.originalGroupType = originalGroupType;
        }
    }

    public class NumberTransformer
    {
        public NumberTransformer()
        {
        }

        public static void TransformNumberInHit(NumberHit sourceHit, ImmersiveNumberSettings numberSettings)
        {
            NumberStructure number = sourceHit.NumberStructure;
            char decSymbol = numberSettings.DecimalSymbol;
            char groupingSymbol = numberSettings.GroupingChar;
            char negSymbol = numberSettings.NegativeSign;
            char zeroChr = numberSettings.ZeroChar;
            // These hits are copied through unchanged, and the number part reported is the hit's
            // original SourceNumberPart.
            if (number.OriginalGroupType == NumberHit.NumberType.MixedAnything || number.OriginalGroupType == NumberHit.NumberType.Symbols)
            {
                SetHitTargetText(sourceHit, number.NumberBody, sourceHit.SourceNumberPart);
                return;
            }

            if (number.OriginalGroupType == NumberHit.NumberType.Grouped || number.OriginalGroupType == NumberHit.NumberType.UnGrouped)
            {
                SegmentBuilder nn = new SegmentBuilder();
                if (number.Currency.CharValue != '\0')
                {
                    nn.AppendFormattedChar(number.Currency, null);
                }
                // Any sign listed in NumberSettings.NegativeSigns is replaced by the target
                // negative symbol, while any other sign, such as a plus, keeps its original
                // character and formatting.
                if (NumberSettings.NegativeSigns.Contains(number.Sign.CharValue))
                {
                    nn.AppendChar(negSymbol);
                }
                else if (number.Sign.CharValue != '\0')
                {
                    nn.AppendFormattedChar(number.Sign, null);
                }
                // Currency and sign are already in the builder, so this offset lets grouping
                // insert positions count from the first body digit, and lets the reported number
                // text leave out currency and sign.
                int start = nn.Length;
                int startTargetPart = nn.Length;
                
                nn.AppendFormattedString(transformDigits(number.NumberBody, zeroChr));
                // An empty body, as with a bare ".5", gets a leading zero in target digits unless
                // the language code starts with "eng".
                if (number.NumberBody == FormattedString.Empty && !numberSettings.LanguageCode.StartsWith("eng"))
                {
                    nn.AppendChar(makeDigit('0', zeroChr));
                }
                bool isItYear = isYear(number);
                bool isLargeNumber = IsLargeNumber(number);
             
                // Grouping needs more than three body digits. A Grouped source is grouped unless
                // NoGrouping is set, in which case only large numbers are grouped. An UnGrouped
                // source is grouped only under ForceGrouping, never for a year, and under
                // NoGrouping only when large.
                if (number.NumberBody.Length > 3 && ((number.OriginalGroupType == NumberHit.NumberType.Grouped && numberSettings.NoGrouping) & isLargeNumber ||
                    (number.OriginalGroupType == NumberHit.NumberType.Grouped && !numberSettings.NoGrouping) ||
                     (number.OriginalGroupType == NumberHit.NumberType.UnGrouped && numberSettings.ForceGrouping && !isItYear && (!numberSettings.NoGrouping || (numberSettings.NoGrouping & isLargeNumber))))
                    )
                {
                    // Positions run from the right toward the front so each insert leaves earlier
                    // offsets valid; for a body of "1234567" the loop inserts at 4, then at 1,
                    // giving 1,234,567.
                    for (int i = (number.NumberBody.Length - 3); i > 0; i -= 3)
                    {
                        if (groupingSymbol != 0)
                        {
                            // Decimals are not appended yet, so each separator takes the flags of
                            // the body's last character.
                            byte flags = nn.Length > 0 ? nn.GetElementAt(nn.Length - 1).Flags : (byte)0;                                                 
                            nn.InsertFormattedChar(i + start, new FormattedChar(groupingSymbol, flags), null);
                        }
                    }
                }
                if (number.Decimals != FormattedString.Empty)
                {
                    nn.AppendChar(decSymbol);
                    FormattedString flags = transformDigits(number.Decimals, zeroChr);
                    nn.AppendFormattedString(flags);
                }
                // Captured before the space and the trailing text are added, so the reported
                // number holds only the body, separators and decimals.
                var finalText = nn.ToString().Substring(startTargetPart);
                // A space goes before a unit-like suffix when SpaceMeasurement is on, but never
                // before a plain "%".
                if (numberSettings.SpaceMeasurement && number.AfterNumber != FormattedString.Empty && number.AfterNumber.StoredText != "%")
                {
                    nn.AppendChar(' ');

                }
                nn.AppendFormattedString(number.AfterNumber);
                sourceHit.SetTargetText(nn.ToSegment(), finalText);
                return;

            }

            // Other group types get only a digit remap, and the transformed body also serves as
            // the reported number text.
            FormattedString newNumber = transformDigits(number.NumberBody, zeroChr);
            SetHitTargetText(sourceHit, newNumber, newNumber.ToString());
        }

        private static void SetHitTargetText(NumberHit sourceHit, FormattedString text, string numberPart)
        {
            SegmentBuilder nn = new SegmentBuilder();
                nn.AppendFormattedString(text);
                sourceHit.SetTargetText(nn.ToSegment(), numberPart);
        }

        /// <summary>
        /// Maps a Unicode decimal digit to the same value in the target set, e.g. 7 becomes
        /// zeroChar + 7. Numeric chars without a decimal value, such as vulgar fractions, are
        /// returned unchanged.
        /// </summary>
        private static char makeDigit(char oldDigit, char zeroChar)
        {
            if (Char.IsNumber(oldDigit))
            {
                int digit = CharUnicodeInfo.GetDecimalDigitValue(oldDigit);
                if (digit != -1)
                    return (char)(zeroChar + digit);
                else
                    return oldDigit;
            }
            else
                return oldDigit;
        }

        /// <summary>
        /// Each char keeps its formatting flags; non-digits pass through untouched.
        /// </summary>
        private static FormattedString transformDigits(FormattedString oldNumber, char zeroChar)
        {
            SegmentBuilder result = new SegmentBuilder();
            foreach (FormattedChar chr in oldNumber)
            {
                if (Char.IsNumber(chr.CharValue))
                    result.AppendChar(makeDigit(chr.CharValue, zeroChar), chr.Flags, null);
                else  
                    result.AppendFormattedChar(chr, null);
            }  
                   
            return result.ToSegment().FinalText;
        }


        /// <summary>
        /// Only a bare four-character body that parses to 1800–2100 counts, so "1999" is a year and
        /// is spared forced grouping, but "2150" is not.
        /// </summary>
        private static bool isYear(NumberStructure numstruct)
        {
            int value;
            if (numstruct.Sign.CharValue == '\0' &&
                numstruct.Currency.CharValue == '\0' &&
                numstruct.Decimals == FormattedString.Empty &&
                numstruct.AfterNumber == FormattedString.Empty &&
                numstruct.NumberBody.Length == 4 &&
                int.TryParse(numstruct.NumberBody.StoredText, out value) &&
                (value >= 1800 && value <= 2100))
                return true;
            else
                return false;
        }

        /// <summary>
        /// True when the body parses to at least 10000, e.g. "12345". When parsing fails, for
        /// example on overflow like "12345678901" or on digits from another script, it falls back
        /// to true for any body longer than four chars made entirely of decimal digits.
        /// </summary>
        public static bool IsLargeNumber(NumberStructure numstruct)
        {
            int value;
            if (Int32.TryParse(numstruct.NumberBody.StoredText, out value) && value >= 10000)
            {
                return true;
            }
            else
            {
                if (numstruct.NumberBody.Length > 4)
                {   
                    int convertedDigit;
                    foreach (FormattedChar chr in numstruct.NumberBody)
                    {    
                         convertedDigit = CharUnicodeInfo.GetDecimalDigitValue(chr.CharValue);                                              
                         if (convertedDigit == -1)
                             return false;                                                              
                     }
                    return true;
                }
                return false;
            }




        }
    }
}
