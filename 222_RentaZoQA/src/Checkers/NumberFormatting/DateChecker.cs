/*
 * Reports dates that differ between a source and a target text, and takes the handled hits out of
 * the shared NumberHits object. Check first drops source–target pairs that DateComparer finds
 * equal, then handles the date hits that remain: one on each side becomes a single changed-date
 * error, otherwise every source date is reported as removed and every target date as added. For
 * each such date, its numeric parts are looked up among the other side's ungrouped numbers, and
 * the first match per part is removed. The caller's hits object is changed in place, so it no
 * longer holds any of these entries afterwards.
 */
namespace RentaZo.QA.Checkers.NumberFormatting
{
    using RentaZo.QA.Checkers.NumberFormatting.Errors;
    using RentaZo.TranslationEnvironment.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class DateChecker : INumberMatchChecker
    {
        public IReadOnlyList<INumberMismatchError> Check(NumberHits hits)
        {
            // Runs before the date lists below are built, so dates that are equal on both sides
            // never reach the error paths.
            RemoveDatePairs(hits);
            var sDateHits = (from h in hits.SourceFormattedNumbers
                where HitIsDate(h)
                select h).ToList<NumberHit>();
            var tDateHits = (from h in hits.TargetFormattedNumbers
                where HitIsDate(h)
                select h).ToList<NumberHit>();
            // Exactly one leftover date per side is read as the same date edited, which gives one
            // DateChanged error instead of a removed error and an added error. With two dates on
            // either side, each date becomes its own error.
            if ((sDateHits.Count == 1) && (tDateHits.Count == 1))
            {
                hits.RemoveSourceHitsFromFormattedNumbersAndJustDigits(sDateHits);
                hits.RemoveTargetHitsFromFormattedNumbersAndJustDigits(tDateHits);
                List<INumberMismatchError> singleMismatch = new List<INumberMismatchError>();
                singleMismatch.Add(new DateError(DateErrorType.DateChanged, sDateHits[0], tDateHits[0]));
                return singleMismatch;
            }
            List<INumberMismatchError> errors = new List<INumberMismatchError>();
            foreach (NumberHit sDateHit in sDateHits)
            {
                errors.Add(new DateError(DateErrorType.DateRemoved, sDateHit, null));
                // For example, a source date with parts 3, 4 and 2020 removes the first ungrouped
                // target hit valued 3, then 4, then 2020, where present. A part listed twice
                // removes up to two hits.
                this.RemoveDatePartsFromTarget(GetDatePartsOrEmpty(sDateHit), hits);
            }
            foreach (NumberHit tDateHit in tDateHits)
            {
                errors.Add(new DateError(DateErrorType.DateAdded, null, tDateHit));
                this.RemoveDatePartsFromSource(GetDatePartsOrEmpty(tDateHit), hits);
            }
            // The date hits themselves are taken out last, from both the formatted and the
            // just-digits collections.
            hits.RemoveSourceHitsFromFormattedNumbersAndJustDigits(sDateHits);
            hits.RemoveTargetHitsFromFormattedNumbersAndJustDigits(tDateHits);
            return errors;
        }

        private void RemoveDatePartsFromSource(List<int> dateParts, NumberHits hits)
        {
            foreach (int number in dateParts)
            {
                // Matches only UnGrouped hits whose NumericValue has a value equal to the part, so
                // a null NumericValue never matches. For example, part 2020 matches a hit valued
                // 2020m.
                Func<NumberHit, bool> predicate = delegate (NumberHit hit) {
                    if (hit.NumberStructure.OriginalGroupType == NumberHit.NumberType.UnGrouped)
                    {
                        decimal value = number;
                        decimal? numericValue = hit.NumericValue;
                        return ((value == numericValue.GetValueOrDefault()) && numericValue.HasValue);
                    }
                    return false;
                };
                // Only the first match is removed per part, so one date part takes away at most
                // one plain number.
                NumberHit found = hits.SourceFormattedNumbers.Where<NumberHit>(predicate).FirstOrDefault<NumberHit>();
                if (found != null)
                {
                    hits.RemoveSourceHitFromFormattedNumbersAndJustDigits(found);
                }
            }
        }

        private void RemoveDatePartsFromTarget(List<int> dateParts, NumberHits hits)
        {
            foreach (int number in dateParts)
            {
                Func<NumberHit, bool> predicate = delegate (NumberHit hit) {
                    bool shouldBeMeasured;
                    NumberHit.NumberType originalGroupType = hit.NumberStructure.OriginalGroupType;
                    if ((originalGroupType == NumberHit.NumberType.UnGrouped))
                    {
                        shouldBeMeasured = true;
                    }
                    else
                    {
                        shouldBeMeasured = false;
                    }
                    if (shouldBeMeasured)
                    {
                        decimal value = number;
                        decimal? numericValue = hit.NumericValue;
                        return ((value == numericValue.GetValueOrDefault()) && numericValue.HasValue);
                    }
                    return false;
                };
                NumberHit found = hits.TargetFormattedNumbers.Where<NumberHit>(predicate).FirstOrDefault<NumberHit>();
                if (found != null)
                {
                    hits.RemoveTargetHitFromFormattedNumbersAndJustDigits(found);
                }
            }
        }

        public static void RemoveDatePairs(NumberHits hits)
        {
            // A pair is taken out only when the target is a date and DateComparer finds that both
            // dates hold the same numbers in any order.
            hits.RemovePairs((source, target) => HitIsDate(target) && DateComparer.DatesAreTheSame(source, target), HitIsDate);
        }

        private static bool HitIsDate(NumberHit hit) => 
            (hit.NumberStructure.OriginalGroupType == NumberHit.NumberType.Date);

        /// <summary>
        /// Catches every exception type, not just ArgumentException, so the calling loop always
        /// gets a list and the date is still reported.
        /// </summary>
        private static List<int> GetDatePartsOrEmpty(NumberHit hit)
        {
            try
            {
                return DateHitExtractor.GetNumbersFromDate(hit);
            }
            catch (Exception)
            {
                // A date that cannot be split into numeric parts leaves the plain numbers as they are.
                return new List<int>();
            }
        }
    }
}
