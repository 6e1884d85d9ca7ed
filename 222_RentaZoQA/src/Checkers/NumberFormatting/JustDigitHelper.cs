using Bridarix.Utils.Utils;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RentaZo.QA.Checkers.NumberFormatting
{
    internal class JustDigitHelper
    {
        /// <summary>
        /// Formatted numbers in types are resulted using selected NumberLookup options, like "Grouped and decimal numbers", "Decimal numbers",and "Just digits".
        /// For "Grouped and decimal numbers" the only hit is formatted number with its decimal like "100.00". At this point it works with translations as expected.
        /// "Decimal numbers" option does not provide group numbers i.e. "100.00" but it provides it as coherent string consisting just numbers like "10000" both in source and target.
        /// In order to have a match check with "Decimal numbers", we need to break the grouped number and deal with its just digits as separately.
        /// This method finds a corresponding pieces of a pure digit number consisting groups.
        /// </summary>
        /// <param name="formattedNumber">The formatted number whose digit sequences are looked up</param>
        /// <param name="justDigits">List of just digit hits in a segment</param>
        /// <returns>Returns the just digit hits which belong to provided formatted number</returns>
        public static List<NumberHit> CollectAllJustDigitsOfFormattedNumber(NumberHit formattedNumber, List<NumberHit> justDigits)
        {
            List<NumberHit> digits = new List<NumberHit>();

            var numbersInHit = GetNumbersInHit(formattedNumber);
            // Null rather than an empty list signals that the number cannot be mapped to digit
            // hits.
            if (!numbersInHit.Any()) return null;
  
            foreach (var number in numbersInHit)
            {
                // A digit run must match a just-digit hit exactly by start offset and text; one
                // missing run makes the whole lookup fail.
                var digit = justDigits.Where(jd => jd.StartPosInSegment.Value == number.Item2 && jd.GetText1.ToString() == number.Item1).SingleOrDefault();
                if (digit == null) return null;

                digits.Add(digit);
            }

            return digits;
        }

        public static List<NumberHit> CollectAllJustDigitsOfReallyNumberHit(NumberHit formattedNumber, List<NumberHit> justDigits)
        {
            if (!formattedNumber.IsGroupedOrUngrouped)
            {
                return null;
            }

            int wholePartStartPosition = formattedNumber.StartPosInSegment.Value;
            // The decimal part starts one character past the whole part, skipping a single decimal
            // separator, e.g. start 10, body "123" gives 14.
            int decimalPartStartPosition = formattedNumber.StartPosInSegment.Value + formattedNumber.NumberStructure.NumberBody.Length + 1;

            // A sign character shifts both parts one position to the right.
            if (formattedNumber.NumberStructure.Sign.CharValue != '\0')
            {
                wholePartStartPosition++;
                decimalPartStartPosition++;
            }

            var wholeJustDigits = justDigits.Where(hit => hit.StartPosInSegment == wholePartStartPosition &&
                               hit.NumberStructure.NumberBody == formattedNumber.NumberStructure.NumberBody);

            // Exactly one whole-part hit is required; none or several means the mapping is
            // ambiguous.
            if (wholeJustDigits.Count() != 1)
            {
                return null;
            }

            if (formattedNumber.NumberStructure.Decimals.Length == 0)
            {
                return wholeJustDigits.ToList();
            }

            var decimalJustDigits = justDigits.Where(hit => hit.StartPosInSegment == decimalPartStartPosition &&
                                hit.NumberStructure.NumberBody == formattedNumber.NumberStructure.Decimals);

            if (decimalJustDigits.Count() == 1)
            {
                List<NumberHit> digits = new List<NumberHit>();
                digits.AddRange(wholeJustDigits);
                digits.AddRange(decimalJustDigits);

                return digits;
            }

            return null;
        }

        public static NumberHit GetCorrespondingFormattedNumberOfJustDigit(NumberHit justDigit, List<NumberHit> formattedNumbers)
        {
            // Only JustDigit hits may be looked up; other types throw.
            if (justDigit.NumberStructure.OriginalGroupType != NumberHit.NumberType.JustDigits) throw new ArgumentException();

            foreach (var number in formattedNumbers)
            {
                var numberEndPos = number.StartPosInSegment + number.LengthInSegment;
                var justDigitEndPos = justDigit.StartPosInSegment + justDigit.LengthInSegment;

                // The first formatted number whose span fully covers the digit is returned, e.g.
                // span 5..12 covers a digit at 7..9.
                if (number.StartPosInSegment <= justDigit.StartPosInSegment && numberEndPos >= justDigitEndPos)
                {
                    // This does mean that the given justdigit is within the range of number.StartPosInSegment and number.StartPosInSegment + number.LengthInSegment
                    return number;
                }
            }

            return null;
        }

        private static IEnumerable<(string, int)> GetNumbersInHit(NumberHit formattedNumber)
        {
            var numberMatches = Regex.Matches(formattedNumber.GetText1.ToString(), NumberLookupPatternConstants.NumericCharacters + "+");
            foreach (Match match in numberMatches)
            {
                // Offsets are converted from the hit text to segment positions by adding the hit's
                // start.
                yield return (match.Value, formattedNumber.StartPosInSegment.Value + match.Index);
            }
        }

        /// <summary>
        /// This is a helper function to deal with arithmetic form whose just digits are inside another numbers like date.
        /// Currently at first following two hits are resulted in segment "230500730 = 27 juin 2022", 
        /// "230500" for time and "730" for JustDigit.
        /// We don't have a transition from number hits to tokens in this problem and lack of tokenization.
        /// The purpose of this method is to merge the separate just digits of a digit number into one coherent object.
        /// After the merging operation, JustDigit "730" Hit wouldn't be exist in allJustDigits list.
        /// Instead of that, a new NumberHit object is added to withholding list. 
        /// This new object would contain the junk of hits from all inner parts like "30 and 730".
        /// Also, replacing of the source inner parts is done in the original source segment,
        /// this way we won't see inner parts as affected, after current operation.
        /// </summary>
        public static void MergeSeparateDigitHitsOfGroupedHit(NumberHit number, List<NumberHit> justDigits, Segment originalSegment)
        {
            // Only Grouped hits are split into separate digit hits; other types are left
            // untouched.
            if (number.NumberStructure.OriginalGroupType != NumberHit.NumberType.Grouped) return;

            var collectedJustDigitHitPair = CollectAllJustDigitsOfFormattedNumber(number, justDigits)?
                                        .OrderBy(d => d.StartPosInSegment).ToList();

            if (collectedJustDigitHitPair == null) return;

            List<NumberHit> relatedJustDigitBag = new List<NumberHit>();
            // Digit hits are accumulated in position order until their concatenation equals the
            // number body, e.g. "230" + "500" gives "230500"; if never equal, nothing is merged.
            if (!string.IsNullOrEmpty(number.NumberStructure.NumberBody.StoredText))
            {
                string wholeText = string.Empty;

                bool found = false;
                foreach (var digit in collectedJustDigitHitPair)
                {
                    relatedJustDigitBag.Add(digit);
                    wholeText = string.Join(string.Empty, relatedJustDigitBag.Select(d => d.GetText1.ToString()));
                    if (wholeText == number.NumberStructure.NumberBody.StoredText)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return;
                }
            }          

            // Digit hits after the body, such as decimals, are merged into a second, separate hit.
            var allRestOfDigits = collectedJustDigitHitPair.Skip(relatedJustDigitBag.Count).ToList();


            MergeMultipleDigitHitsToSingleDigitHit(relatedJustDigitBag, justDigits, originalSegment);
            MergeMultipleDigitHitsToSingleDigitHit(allRestOfDigits, justDigits, originalSegment);
        }

        private static void MergeMultipleDigitHitsToSingleDigitHit(List<NumberHit> relevantDigits, List<NumberHit> allJustDigits, Segment originalSegment)
        {
            if (relevantDigits.Count == 0) return;

            var firstDigit = relevantDigits.First();
            var lastDigit = relevantDigits.Last();

            // The merged length spans from the first digit's start to the last digit's end,
            // including any separators between them.
            int lengthInSegment = (lastDigit.StartPosInSegment + lastDigit.LengthInSegment - firstDigit.StartPosInSegment).Value;

            string innerDigits = string.Join(string.Empty, relevantDigits.Select(d => d.GetText1.ToString()));

            // Segment that contains just this number (not the whole string in a segment)
            Segment bucket = originalSegment.Subsegment(firstDigit.StartPosInSegment, lengthInSegment);

            var dateDigit = new NumberHit(bucket,
                                            bucket,
                                            innerDigits,
                                            innerDigits,
                                            firstDigit.StartPosInSegment,
                                            lengthInSegment,
                                            new TranslationEnvironment.Common.Numbers.NumberStructure(
                                                SegmentBuilder.CreateFromString(innerDigits).Text, null, null, null, FormattedString.Empty, NumberHit.NumberType.JustDigits)
            );

            // allJustDigits has to be purged from all relevantDigits and the merged hit added instead.
            ListExtensions.RemoveAll(allJustDigits, relevantDigits);
            // The caller's list is changed in place, so its order is no longer the sorted one.
            allJustDigits.Add(dateDigit);
        }
    }
}
