/*
 * Compares entity hits (mixed number forms) between source and target and removes them from
 * further number checks. Check first drops source/target pairs whose normalized entity texts are
 * equal. It then reports what is left, either as a single changed entity or as removed and added
 * ones, and strips those hits from both the formatted-number and just-digit lists. IgnoreEntities
 * is a separate path. It merges split digit hits of grouped numbers, cancels equal-valued digits
 * that belong to entities on either side, and finally discards every entity formatted number, so
 * only unmatched digits stay for later checks.
 */
using RentaZo.QA.Checkers.NumberFormatting.Errors;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using Bridarix.Utils.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;

namespace RentaZo.QA.Checkers.NumberFormatting
{
    /// <summary>
    /// Checks whether Entity (Times, Number, Percentage) hits in source and target match. 
    /// </summary>
    internal class EntityChecker : INumberMatchChecker
    {
        /// <summary>
        /// Check Entity hits equality
        /// </summary>
        /// <returns>A list of Entity Mismatch Errors</returns>
        public IReadOnlyList<INumberMismatchError> Check(NumberHits hits)
        {   
            // Pairs removed here can no longer show up as entity errors below, so an unchanged
            // entity produces no error.
            RemoveMixedNumberPairs(hits);

            var sourceEntityHits = hits.SourceFormattedNumbers.Where(h => HitIsEntity(h)).Select(h => h).ToList();
            var targetEntityHits = hits.TargetFormattedNumbers.Where(h => HitIsEntity(h)).Select(h=>h).ToList();

            // Exactly one entity on each side is read as one entity that was altered, rather than
            // as a removal plus an addition.
            if (sourceEntityHits.Count == 1 && targetEntityHits.Count == 1)
            {
                hits.RemoveSourceHitsFromFormattedNumbersAndJustDigits(sourceEntityHits);
                hits.RemoveTargetHitsFromFormattedNumbersAndJustDigits(targetEntityHits);

                return new List<INumberMismatchError>() { new EntityError(EntityErrorType.EntityChanged, sourceEntityHits[0], targetEntityHits[0]) };
            }
            else
            {
                // Reached when either side has no entities or more than one. If both lists are
                // empty, the result is an empty error list and the removals below do nothing.
                List<EntityError> errors = new List<EntityError>();
                foreach(var h in sourceEntityHits)
                {
                    errors.Add(new EntityError(EntityErrorType.EntityRemoved, h, null));
                }
                foreach (var h in targetEntityHits)
                {
                    errors.Add(new EntityError(EntityErrorType.EntityAdded, null, h));
                }

                // Removal happens after the errors are built, so the errors still point to hits
                // that are no longer in the lists.
                hits.RemoveSourceHitsFromFormattedNumbersAndJustDigits(sourceEntityHits);
                hits.RemoveTargetHitsFromFormattedNumbersAndJustDigits(targetEntityHits);

                return errors;
            }

        }
        public static void RemoveMixedNumberPairs(NumberHits hits)
        {
            var normalizer = new EntityNormalizerForSpecialCharacters();

            // The pair predicate accepts a pair only when the target is an entity and both bodies
            // are equal after normalization. HitIsEntity is also passed as the second filter.
            hits.RemovePairs((source, target) => HitIsEntity(target) && EntityPairCheck(source, target), m => HitIsEntity(m));
        }

        private static bool EntityPairCheck(NumberHit source, NumberHit target)
        {
            var normalizer = new EntityNormalizerForSpecialCharacters();

            // Both bodies go through the same normalizer, and the comparison is an ordinal string
            // equality on the results.
            var normalizedSourceText = normalizer.Normalize(source.NumberStructure.NumberBody.ToString());
            var normalizedTargetText = normalizer.Normalize(target.NumberStructure.NumberBody.ToString());
            return normalizedSourceText.Equals(normalizedTargetText);
        }

        /// <summary>
        /// Only MixedAnything and VeryLowPriorityMixed count as entities; every other type,
        /// including Date and JustDigits, returns false.
        /// </summary>
        private static bool HitIsEntity(NumberHit hit)
        {
            switch (hit.NumberStructure.OriginalGroupType)
            {
                case NumberHit.NumberType.MixedAnything:
                case NumberHit.NumberType.VeryLowPriorityMixed:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// In Entity checking, formatted numbers are separated into their just digits to ignore their functions.
        /// We compare their just digits individually and then remove them from number hits list.
        /// After, collecting their functions to see if there is a difference. If not;
        /// we discard them from math because formatted numbers don't have any mismatch, just their digits have.
        /// Finally, the chance of remaining just digit is that they could be mismatch.
        /// </summary>
        /// <param name="sourceSegment">Original source segment before removing placeables</param>
        /// <param name="targetSegment">Original target segment before removing placeables</param>
        public static void IgnoreEntities(NumberHits hits, Segment sourceSegment, Segment targetSegment)
        {
            // We have to merge the separate digits of grouped numbers to be able to get the separate functions for checking
            hits.SourceFormattedNumbers.ForEach(number => JustDigitHelper.MergeSeparateDigitHitsOfGroupedHit(number, hits.SourceJustDigits, sourceSegment));
            // Merging appends new merged hits at the end of the list, so it is re-sorted by
            // descending start position.
            hits.SourceJustDigits.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));

            hits.TargetFormattedNumbers.ForEach(number => JustDigitHelper.MergeSeparateDigitHitsOfGroupedHit(number, hits.TargetJustDigits, targetSegment));
            hits.TargetJustDigits.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));


            List<NumberHit> sourceEntityDigitsToRemove = new List<NumberHit>();
            List<NumberHit> targetEntityDigitsToRemove = new List<NumberHit>();

            foreach (var sourceHit in hits.SourceFormattedNumbers.Where(h => HitIsEntity(h)))
            {
                // A null result means some digit run of the entity had no matching just-digit hit,
                // and that entity then contributes no digits.
                sourceEntityDigitsToRemove.AddRange(JustDigitHelper.CollectAllJustDigitsOfFormattedNumber(sourceHit, hits.SourceJustDigits) ?? new List<NumberHit>());
            }
            foreach (var targetHit in hits.TargetFormattedNumbers.Where(h => HitIsEntity(h)))
            {
                targetEntityDigitsToRemove.AddRange(JustDigitHelper.CollectAllJustDigitsOfFormattedNumber(targetHit, hits.TargetJustDigits) ?? new List<NumberHit>());
            }

            // Sorting both lists by descending start position makes later digits match first. For
            // example, source digits [10, 30] become [30, 10] and pair with target [30, 10] in
            // that order.
            sourceEntityDigitsToRemove.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));
            targetEntityDigitsToRemove.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));


            // Each source entity digit is first matched against an equal-valued target entity
            // digit. A match removes both from the just-digit lists and takes the target digit out
            // of the candidate list, so it cannot match twice.
            foreach (var sourceDigit in sourceEntityDigitsToRemove) {
                var foundedTargetDigit = targetEntityDigitsToRemove.FirstOrDefault(target => HitsAreJustDigitsAndEqual(target, sourceDigit));

                if (foundedTargetDigit != null)
                {
                    targetEntityDigitsToRemove.Remove(foundedTargetDigit);
                    hits.TargetJustDigits.Remove(foundedTargetDigit);

                    hits.SourceJustDigits.Remove(sourceDigit);
                }
                else
                {
                    // Chance remaining just digit as candidate for mismatch
                    foundedTargetDigit = hits.TargetJustDigits.FirstOrDefault(target => HitsAreJustDigitsAndEqual(target, sourceDigit));
                    // The fallback matches any remaining target just digit of equal value. The
                    // target formatted number that spans that digit is also removed from the
                    // target formatted numbers.
                    if (foundedTargetDigit != null)
                    {
                        hits.TargetJustDigits.Remove(foundedTargetDigit);
                        hits.SourceJustDigits.Remove(sourceDigit);

                        var remainingTargetFormattedNumber = JustDigitHelper.GetCorrespondingFormattedNumberOfJustDigit(foundedTargetDigit, hits.TargetFormattedNumbers);
                        if (remainingTargetFormattedNumber != null)
                        {
                            hits.TargetFormattedNumbers.Remove(remainingTargetFormattedNumber);
                        }
                    }
                }
            }

            // Only target entity digits that no source entity digit claimed are still here. Each
            // is looked up among the remaining source just digits, and the spanning source
            // formatted number is removed.
            foreach (var targetDigit in targetEntityDigitsToRemove)
            {
                var foundedSourceDigit = hits.SourceJustDigits.FirstOrDefault(source => HitsAreJustDigitsAndEqual(source, targetDigit));

                if (foundedSourceDigit != null)
                {
                    hits.TargetJustDigits.Remove(targetDigit);
                    hits.SourceJustDigits.Remove(foundedSourceDigit);

                    var remainingFormattedNumber = JustDigitHelper.GetCorrespondingFormattedNumberOfJustDigit(foundedSourceDigit, hits.SourceFormattedNumbers);
                    if (remainingFormattedNumber != null)
                    {
                        hits.SourceFormattedNumbers.Remove(remainingFormattedNumber);
                    }
                }
            }

            // All entity formatted numbers are dropped on both sides, so any of their digits that
            // found no equal partner stay in the just-digit lists as possible mismatches.
            hits.SourceFormattedNumbers.RemoveAll(h => HitIsEntity(h));
            hits.TargetFormattedNumbers.RemoveAll(h => HitIsEntity(h));
        }
        /// <summary>
        /// Checks hit type and equality of two hit if they are just digits. 
        /// </summary>
        private static bool HitsAreJustDigitsAndEqual(NumberHit left, NumberHit right)
        {
            // Both hits must be JustDigits, and their numeric values must be non-null and equal.
            // Equal text at different positions is enough to match.
            if (left.NumberStructure.OriginalGroupType == NumberHit.NumberType.JustDigits && right.NumberStructure.OriginalGroupType == NumberHit.NumberType.JustDigits
                && left.NumericValue != null && right.NumericValue != null && left.NumericValue == right.NumericValue)
            {
                return true;
            }
            return false;
        }
    }
}
