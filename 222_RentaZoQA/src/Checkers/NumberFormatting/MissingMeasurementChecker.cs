/*
 * Matches numbers between a source and a target text by value and by the unit text that follows
 * each number, and removes matched hits from the shared NumberHits so later checks do not see
 * them. Check first removes pairs whose value and following text are equal. When measurement
 * checking is off, it also removes pairs that agree on value alone and reports nothing. Otherwise
 * it pairs each remaining source number with a target of the same value whose following text
 * differs, and reports whether the unit was added, removed or changed.
 */
using System;
using System.Collections.Generic;

using RentaZo.QA.Checkers.NumberFormatting.Errors;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA.Checkers.NumberFormatting
{
    internal partial class MissingMeasurementChecker : INumberMatchChecker
    {
        /// <summary>
        /// With the default of false, Check only removes matched pairs and always returns an empty
        /// list.
        /// </summary>
        public MissingMeasurementChecker(bool checkMeasurements = false)
        {
            CheckMeasurements = checkMeasurements;
        }

        public bool CheckMeasurements { get; init; }

        public IReadOnlyList<INumberMismatchError> Check(NumberHits hits)
        {
            // Pairs that agree on both number and following text are removed first, so the loop
            // below only meets leftovers.
            RemoveNumberPairsWithMeasurement(hits);

            // With checking off, hits that agree on numeric value are paired regardless of unit,
            // so unit differences go unreported.
            if (!CheckMeasurements)
            {
                RemoveNumberPairsWithoutMeasurementCheck(hits);
                return Array.Empty<INumberMismatchError>();
            }

            var correctSourceHits = new List<NumberHit>();
            var measurementErrors = new List<MeasurementError>();

            foreach (var sourceHit in hits.SourceFormattedNumbers)
            {
                var sourceQuantity = GetQuantity(sourceHit);
                if (sourceQuantity is null)
                {
                    continue;
                }

                // Each target is removed as soon as it matches, and the break then leaves this
                // loop, so one source hit takes at most one target.
                foreach (var targetHit in hits.TargetFormattedNumbers)
                {
                    var targetQuantity = GetQuantity(targetHit);
                    if (targetQuantity is null)
                    {
                        continue;
                    }

                    // Pairs where neither side has a measurement are left in place and produce no
                    // error here.
                    if (sourceQuantity.HasMeasurement || targetQuantity.HasMeasurement)
                    {
                        if (sourceQuantity == targetQuantity)
                        {
                            correctSourceHits.Add(sourceHit);
                            hits.RemoveTargetHitFromFormattedNumbersAndJustDigits(targetHit);
                            break;
                        }

                        // For example, source 5 "kg" and target 5 "" give MeasurementRemoved, and
                        // the source still counts as matched.
                        if (sourceQuantity.Number == targetQuantity.Number)
                        {
                            var err = GetDifferenceBetweenMeasurements(sourceQuantity.Measurement, targetQuantity.Measurement);
                            correctSourceHits.Add(sourceHit);
                            measurementErrors.Add(new MeasurementError(err, sourceHit, targetHit));
                            hits.RemoveTargetHitFromFormattedNumbersAndJustDigits(targetHit);
                            break;
                        }
                    }
                }
            }

            // Source hits are removed only after the outer loop ends, so SourceFormattedNumbers is
            // not changed while it is being iterated.
            hits.RemoveSourceHitsFromFormattedNumbersAndJustDigits(correctSourceHits);

            return measurementErrors;
        }

        private void RemoveNumberPairsWithMeasurement(NumberHits hits)
        {
            hits.RemovePairs(HitsArePairWithMeasurements, static hit => HitIsNumberWithMeasurement(hit));
        }

        private static bool HitIsNumberWithMeasurement(NumberHit hit)
        {
            var quantity = GetQuantity(hit);
            return quantity is not null && !string.IsNullOrEmpty(quantity.Measurement);
        }

        private static bool HitsArePairWithMeasurements(NumberHit left, NumberHit right)
        {
            var leftQuantity = GetQuantity(left);
            if(leftQuantity is not null)
            {
                var rightQuantity = GetQuantity(right);
                if(rightQuantity is not null)
                {
                    return (leftQuantity == rightQuantity);
                }
            }

            return false;
        }

        /// <summary>
        /// Requires the two measurements to differ. "kg" to "g" gives Changed, "kg" to "" gives
        /// Removed, and "" to "kg" gives Added.
        /// </summary>
        private MeasurementErrorType GetDifferenceBetweenMeasurements(string sourceMeasurement, string targetMeasurement)
        {
            if (sourceMeasurement == targetMeasurement)
            {
                throw new ArgumentException("Compared arguments should differ in case of caught error.");
            }

            int sourceMeasurementLength = sourceMeasurement.Length;

            if (sourceMeasurementLength > 0)
            {
                return (targetMeasurement.Length > 0)
                    ? MeasurementErrorType.MeasurementChanged
                    : MeasurementErrorType.MeasurementRemoved;
            }

            return MeasurementErrorType.MeasurementAdded;
        }

        /// <summary>
        /// Pairs the numeric value with the stored text after the number; hits with no numeric
        /// value give null, and every caller skips or rejects them.
        /// </summary>
        private static Quantity? GetQuantity(NumberHit hit)
        {
            if (!hit.NumericValue.HasValue)
            {
                return null;
            }

            decimal value = hit.NumericValue.Value;
            return new Quantity(value, hit.NumberStructure.AfterNumber.StoredText);
        }

        private static void RemoveNumberPairsWithoutMeasurementCheck(NumberHits hits)
        {
            hits.RemovePairs(NumericValuesAreEqual, static hit => HasNumericValueAndCorrectType(hit));
        }

        /// <summary>
        /// Both hits must pass HasNumericValueAndCorrectType before their values are compared.
        /// </summary>
        private static bool NumericValuesAreEqual(NumberHit left, NumberHit right)
        {
            return HasNumericValueAndCorrectType(left)
                && HasNumericValueAndCorrectType(right)
                && right.NumericValue.HasValue
                && right.NumericValue == left.NumericValue;
        }
    }
}
