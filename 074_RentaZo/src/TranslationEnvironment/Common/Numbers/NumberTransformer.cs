/*
 * Rewrites the number held by a hit into the target language's format and stores the result on the
 * hit through SetTargetText. Mixed and symbol hits are copied as they are, other types outside
 * Grouped and UnGrouped only get their digits mapped to the target digit set, and grouped or
 * ungrouped numbers are rebuilt from currency, sign, body, separators, decimals and trailing text,
 * with isYear and IsLargeNumber deciding on separators.
 */
using System;
using System.Globalization;
using System.Linq;
using NumberSettings = RentaZo.Languages.NumberSettings;
using Bridarix.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    /// <summary>
    /// Takes a number and changes its format to the target number format
    /// </summary>
    public class NumberTransformer
    {
        public NumberTransformer()
        {
        }
        public static void TransformNumberInHit(NumberHit sourceHit, ImmersiveNumberSettings numberSettings)
        {
            INumberStructure numstruct = sourceHit.NumberStructure;
            char decimalsym = numberSettings.DecimalSymbol;
            char groupingsym = numberSettings.GroupingChar;
            char negativeSym = numberSettings.NegativeSign;
            char zchar = numberSettings.ZeroChar;

            // Copied unchanged; the number part handed on is the hit's own source number part.
            if (numstruct.OriginalGroupType == NumberHit.NumberType.MixedAnything || numstruct.OriginalGroupType == NumberHit.NumberType.Symbols)
            {
                SetHitTargetText(sourceHit, numstruct.NumberBody, sourceHit.SourceNumberPart);
                return;
            }

            // Types such as Date keep their layout and only change digit script, starting from the
            // target's zero character.
            if (numstruct.OriginalGroupType != NumberHit.NumberType.Grouped && numstruct.OriginalGroupType != NumberHit.NumberType.UnGrouped)
            {
                var numbody = transformDigits(numstruct.NumberBody, zchar);
                SetHitTargetText(sourceHit, numbody, numbody.ToString());
                return;
            }

            SegmentBuilder seb = new SegmentBuilder();

            if (numstruct.Currency.CharValue != '\0')
            {
                seb.AppendFormattedChar(numstruct.Currency, null);
            }

            // A source negative sign is replaced by the target's negative symbol; any other sign,
            // such as '+', keeps its own char and formatting.
            if (NumberSettings.NegativeSigns.Contains(numstruct.Sign.CharValue))
            {
                seb.AppendChar(negativeSym);
            }
            else if (numstruct.Sign.CharValue != '\0')
            {
                seb.AppendFormattedChar(numstruct.Sign, null);
            }
            // Both mark where the body starts, after currency and sign: separator offsets count
            // from the first, the reported number part is cut from the second.
            int idxnumberbodystart = seb.Length;
            int idxnumberpartstart = seb.Length;

            seb.AppendFormattedString(transformDigits(numstruct.NumberBody, zchar));

            // An empty body, as in ".5", gets a zero before the decimals unless the language code
            // starts with "eng", giving "0,5" in a comma-decimal target.
            if (numstruct.NumberBody == FormattedString.Empty && !numberSettings.LanguageCode.StartsWith("eng"))
            {
                seb.AppendChar(makeDigit('0', zchar));
            }
            bool bYear = isYear(numstruct);
            bool bLarge = IsLargeNumber(numstruct);

            // Separators go in when a grouped source stays grouped, when a grouped body over three
            // characters is large despite a no-grouping target, or when an ungrouped non-year is
            // forced into groups and the target allows grouping or the number is large. So for a
            // no-grouping target a grouped 1234 loses its separator while 12345 keeps it.
            if ((numstruct.NumberBody.Length > 3 && numstruct.OriginalGroupType == NumberHit.NumberType.Grouped && numberSettings.NoGrouping && bLarge) ||
                (numstruct.OriginalGroupType == NumberHit.NumberType.Grouped && !numberSettings.NoGrouping) ||
                (numstruct.OriginalGroupType == NumberHit.NumberType.UnGrouped && numberSettings.ForceGrouping && !bYear && (!numberSettings.NoGrouping || (numberSettings.NoGrouping && bLarge))))            // No yyyy year separators, targets preferring no grouping don't get separators for small numbers
            {

                // Offsets run from right to left so an insertion never shifts those still to come:
                // body 1234567 gets a separator at offset 4, then at 1, giving 1,234,567.
                for (int p = numstruct.NumberBody.Length - 3; p > 0; p -= 3)
                {
                    if (groupingsym != '\0')
                    {
                        byte flags = seb.Length > 0 ? seb.GetElementAt(seb.Length - 1).Flags : (byte)0;
                        seb.InsertFormattedChar(p + idxnumberbodystart, new FormattedChar(groupingsym, flags), null);
                    }
                }
            }

            if (numstruct.Decimals != FormattedString.Empty)
            {
                seb.AppendChar(decimalsym);
                FormattedString rdecimals = transformDigits(numstruct.Decimals, zchar);
                seb.AppendFormattedString(rdecimals);
            }
            var numberPart = seb.ToSegment().ToString().Substring(idxnumberpartstart);
            // A space goes before the trailing text when the target wants spaced measurements,
            // except before a percent sign.
            if (numberSettings.SpaceMeasurement && numstruct.AfterNumber != FormattedString.Empty && numstruct.AfterNumber.StoredText != "%")
            {
                seb.AppendChar(' ');
            }
            seb.AppendFormattedString(numstruct.AfterNumber);

            sourceHit.SetTargetText(seb.ToSegment(), numberPart);
        }

        private static void SetHitTargetText(NumberHit sourceHit, FormattedString text, string numberPart)
        {
            var builder = new SegmentBuilder();
            builder.AppendFormattedString(text);
            sourceHit.SetTargetText(builder.ToSegment(), numberPart);
        }

        private static char makeDigit(char oldDigit, char zeroChar)
        {
            if (char.IsNumber(oldDigit))
            {
                int digitValue = CharUnicodeInfo.GetDecimalDigitValue(oldDigit);
                if (digitValue != -1)
                {
                    // The digit value is added to the target zero, so '7' with the Arabic-Indic
                    // zero U+0660 becomes U+0667; number chars with no decimal value, such as '½',
                    // stay as they are.
                    return (char)(zeroChar + digitValue);
                }
                return oldDigit;
            }
            return oldDigit;
        }
        private static FormattedString transformDigits(FormattedString oldNumber, char zeroChar)
        {
            SegmentBuilder seb = new SegmentBuilder();
            foreach (FormattedChar fchar in oldNumber)
            {
                var charValue = fchar.CharValue;
                if (char.IsNumber(charValue))
                {
                    seb.AppendChar(makeDigit(charValue, zeroChar), fchar.Flags, null);
                    continue;
                }
                seb.AppendFormattedChar(fchar, null);
            }
            return seb.ToSegment().FinalText;
        }
        private static bool isYear(INumberStructure numstruct)
        {
            // A bare four-digit body from 1800 to 2100 counts as a year, so ForceGrouping alone
            // never splits it.
            if (numstruct.Sign.CharValue == '\0' &&
                numstruct.Currency.CharValue == '\0'
                && numstruct.Decimals == RentaZo.CoreStructures.FormattedString.Empty
                && numstruct.AfterNumber == FormattedString.Empty
                && numstruct.NumberBody.Length == 4
                && int.TryParse(numstruct.NumberBody.StoredText, out int first)
                && first >= 1800 && first <= 2100)
            {
                return true;
            }
            return false;
        }
        public static bool IsLargeNumber(INumberStructure numstruct)
        {
            if (int.TryParse(numstruct.NumberBody.StoredText, out int first) && first >= 10000)
            {
                return true;
            }

            // This also catches bodies that int cannot hold or that start with zeros: "00123"
            // parses to 123, yet has five decimal digits and is large.
            if (numstruct.NumberBody.Length > 4
                && numstruct.NumberBody.Select(c => CharUnicodeInfo.GetDecimalDigitValue(c.CharValue)).All(value => value != -1))
            {
                return true; // if more than 4 digits
            }
            return false;
        }
    }
}
