/*
 * Checks the numbers in a translated segment against those in its source and records a warning for
 * each difference. Number settings for both languages are built from defaults and overrides, then
 * formatted numbers and bare digit runs are looked up in source and target and held in four lists
 * of one shared NumberHits object. A fixed sequence of checks then runs over that object. Each
 * check either records a warning and removes the hits it dealt with, or removes pairs that agree,
 * so every later check sees only what is still unexplained. Whatever is left at the end is
 * reported as missing from the target or extra in the target.
 */
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using RentaZo.QA.Checkers.NumberFormatting.Errors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.QA.Checkers.NumberFormatting
{
    /// <summary>
    /// Segment-level QA checker. The constructor registers its warning codes, Enabled decides
    /// whether it runs, and ProcessSegment is called once per source/target unit.
    /// </summary>
    internal class NumberFormat : QACheckerBase
    {
        /// <summary>
        /// Builds two recognizers per segment pair: one for formatted numbers driven by lookup
        /// patterns, and one for plain digit runs.
        /// </summary>
        private readonly INumberRecognizerFactory numberRecognizerFactory;
        /// <summary>
        /// Used only in ProcessSegment, where a CCJK target language turns off the full-width digit
        /// check.
        /// </summary>
        private readonly ICcjkChecker ccjkChecker;
        /// <summary>
        /// Both dependencies are optional, so tests can pass their own. A null argument is resolved
        /// from the shared service provider, and GetRequiredService throws if that service is not
        /// registered. All seventeen codes this checker can report are registered with
        /// Warning_CanChange severity.
        /// </summary>
        public NumberFormat(ProblemNameRegistry reg, ICcjkChecker ccjkChecker = null, INumberRecognizerFactory numberRecognizerFactory = null)
        {
            this.numberRecognizerFactory = numberRecognizerFactory ?? MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<INumberRecognizerFactory>();
            this.ccjkChecker = ccjkChecker ?? MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<ICcjkChecker>();

            reg.Add(NumberFormattingErrorCodes.NonStandardNumberFormatInTarget, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.NumbersDoNotMatch, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.NumberMissingFromTarget, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.ExtraNumberInTarget, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.FullWidthDigitInTarget, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.StrictFormatsNotMatching, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.DifferentNumberFormats, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.TargetNumberShouldBeGrouped, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.MeasurementAdded, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.MeasurementRemoved, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.MeasurementChanged, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.EntitiesChanged, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.EntitiesAdded, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.EntitiesRemoved, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.DatesChanged, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.DatesAdded, QADefaultSeverity.Warning_CanChange);
            reg.Add(NumberFormattingErrorCodes.DatesRemoved, QADefaultSeverity.Warning_CanChange);
        }

        /// <summary>
        /// The checker runs if any one of the three flags is set. Inside ProcessSegment each flag
        /// gates only some steps: the pair, date and measurement checks run whenever the checker
        /// runs at all.
        /// </summary>
        public override bool Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.CheckForNumberFormats || qaConfig.CheckForMismatchedNumbers || qaConfig.CheckEntities;
        }

        /// <summary>
        /// Runs the number checks for one unit. Each step takes hits out of the shared NumberHits
        /// lists, so the order of the calls below decides which warning a given number ends up
        /// with.
        /// </summary>
        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            QAConfigurations qaConfig = ie.Config;
            bool addMeasurementsToNumbersInWarnings = qaConfig.CheckMeasurements;
            Segment sourceSegment = unit.Source;
            Segment targetSegment = unit.Target;
            // An empty target produces no lookup and no warnings, so nothing is reported as
            // missing for it.
            if (targetSegment.IsEmpty)
            {
                return;
            }

            // The target settings also serve as the output format in the source lookups made by
            // LookupSegments.
            ImmersiveNumberSettings targetNumberSettings = GetNumberSettings(ie.LanguagePair.Target.LangCode, qaConfig);
            // All later steps read from and remove from the four lists returned here.
            NumberHits numberHits = LookupSegments(ie, qaConfig, targetNumberSettings, sourceSegment, targetSegment);

            if (ie.Config.CheckForNumberFormats)
            {
                CheckTargetNumberFormats(ewr, targetNumberSettings, numberHits, targetSegment, addMeasurementsToNumbersInWarnings);
            }
            // Full-width digits are reported only when format checking is on and the target
            // language is not CCJK.
            bool hasToCheckFullWidthDigit = qaConfig.CheckForNumberFormats && !ccjkChecker.IsCCJK(ie.LanguagePair.Target);
            if (hasToCheckFullWidthDigit)
            {
                CheckDoubleWidthDigitsInTarget(ewr, numberHits, targetSegment);
            }
            // No recorder is passed here, so any effect this call has is on the hit lists alone.
            CheckNumberPairs(numberHits);

            // The date and measurement checks run whatever the configuration flags say. The
            // measurement checker receives CheckMeasurements itself and decides inside what to do
            // with it.
            CheckDates(ewr, numberHits);
            CheckNumbersWithMeasurements(ie.Config.CheckMeasurements, ewr, numberHits);

            // With entity checking off, the entity hits are handed to IgnoreEntities together with
            // both segments instead of being checked.
            if (ie.Config.CheckEntities)
            {
                CheckEntities(ewr, numberHits);
            }
            else
            {
                EntityChecker.IgnoreEntities(numberHits, sourceSegment, targetSegment);
            }

            // If the earlier steps left no hit in any of the four lists, there is nothing left to
            // pair or report.
            if (!AreAnyNumbersToCheck(numberHits))
            {
                return;
            }
            
            // Overlaps are trimmed only now, after the target grouping and full-width checks have
            // already seen the full target list.
            RemoveOverlappingHits(numberHits.SourceFormattedNumbers);
            RemoveOverlappingHits(numberHits.TargetFormattedNumbers);
            
            // The CheckEntities flag is passed as letterNumberFormats, which enables the
            // letter-and-number comparison inside CheckNumberFormats.
            CheckNumberFormats(ewr, ie.Config.CheckForNumberFormats, ie.Config.CheckEntities, targetNumberSettings, numberHits, targetSegment, addMeasurementsToNumbersInWarnings);
            // Removing the pairs that agree before the strict and mismatch checks means those
            // checks only see numbers without an obvious counterpart. With StrictNumbers set, the
            // loosest of the three matching rules is skipped.
            RemoveMatchingNumbers(numberHits, qaConfig.StrictNumbers);

            if (qaConfig.StrictNumbers)
            {
                CheckStrictFormats(ewr, numberHits, targetSegment, addMeasurementsToNumbersInWarnings);
            }

            if (ie.Config.CheckForMismatchedNumbers)
            {
                // This step reports every hit still left as missing or extra. When
                // CheckForMismatchedNumbers is off, the leftovers are simply not reported.
                CheckMismatchedNumbers(ewr, numberHits, sourceSegment, targetSegment, addMeasurementsToNumbersInWarnings);
            }
        }

        /// <summary>
        /// Only target formatted numbers are checked here, against the target language's grouping
        /// settings. The resulting errors are recorded against the target segment's hash code.
        /// </summary>
        private void CheckTargetNumberFormats(ErrorWarningRecorder ewr, ImmersiveNumberSettings targetNumberSettings, NumberHits hits, Segment targetSegment, bool addMeasurementsToNumbersInWarnings)
        {
            // This runs before RemoveOverlappingHits, so the grouping checker can see hits that
            // overlap each other.
            var groupingErrors = new TargetGroupingChecker().Check(hits.TargetFormattedNumbers, targetNumberSettings);
            new TargetGroupingErrorHandler().HandleErrors(groupingErrors, ewr, targetSegment.GetHashCode(), addMeasurementsToNumbersInWarnings);
        }

        private void CheckNumberPairs(NumberHits hits)
        {
            new NumberPairChecker().Check(hits);
        }

        private void CheckDates(ErrorWarningRecorder ewr, NumberHits hits)
        {
           // The date errors are passed straight to their handler. This method removes no hits
           // itself.
           IReadOnlyList<INumberMismatchError> errors = new DateChecker().Check(hits);
            new DateErrorHandler().HandleErrors(errors, ewr);
        }

        private void CheckNumbersWithMeasurements(bool checkMeasurements, ErrorWarningRecorder ewr, NumberHits hits)
        {
            // The checker is built with the CheckMeasurements flag, and its errors go through the
            // measurement handler.
            var errors = new MissingMeasurementChecker(checkMeasurements).Check(hits);
            new MeasurementErrorHandler().HandleErrors(errors, ewr);
        }

        private void CheckEntities(ErrorWarningRecorder ewr, NumberHits hits)
        {
            // Only called when CheckEntities is on. Otherwise ProcessSegment calls IgnoreEntities
            // instead.
            var errors = new EntityChecker().Check(hits);
            new EntityErrorHandler().HandleErrors(errors, ewr);
        }

        private bool AreAnyNumbersToCheck(NumberHits hits)
        {
            // True if any of the four lists still holds a hit.
            return hits.SourceFormattedNumbers.Any() || hits.TargetFormattedNumbers.Any() || hits.SourceJustDigits.Any() || hits.TargetJustDigits.Any();
        }

        /// <summary>
        /// The pattern store is null-conditional, so the formatted-number recognizer may receive a
        /// null pattern list. Patterns are always chosen by the target language code and the
        /// configured measurement list, even for the source lookup.
        /// </summary>
        private NumberHits LookupSegments(QAEnvironment ie, QAConfigurations qaConfig, ImmersiveNumberSettings targetNumberSettings, Segment sourceSegment, Segment targetSegment)
        {
            IReadOnlyList<NumberLookupPattern> numberLookupPatterns = ie.NumberRecognitionPatternStore?.GetPatterns(targetNumberSettings.LanguageCode, qaConfig.MeasurementList);
            var sourceNumberSettings = GetNumberSettings(ie.LanguagePair.Source.LangCode, qaConfig);

            INumberRecognizer formattedNumbersRecognizer = numberRecognizerFactory.CreateForQa(numberLookupPatterns);
            INumberRecognizer numbersRecognizer = numberRecognizerFactory.CreateForDigits();
            
            // Source numbers are read with the source settings and described with the target
            // settings.
            var sourceFormattedNumbers = formattedNumbersRecognizer.Lookup(sourceSegment, sourceNumberSettings, targetNumberSettings);
            var sourceJustDigits = numbersRecognizer.Lookup(sourceSegment, sourceNumberSettings, targetNumberSettings);
            // Sorting by descending start puts the last number in the segment at index 0. For
            // example, starts 5, 20 and 12 become 20, 12, 5. The formatted lists are left in the
            // order the recognizer returned.
            sourceJustDigits.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));
            
            // The target formatted numbers use the target settings for both arguments. The target
            // digit runs below are read with the source settings, as in the source lookup.
            var targetFormattedNumbers = formattedNumbersRecognizer.Lookup(targetSegment, targetNumberSettings, targetNumberSettings);
            var targetJustDigits = numbersRecognizer.Lookup(targetSegment, sourceNumberSettings, targetNumberSettings);
            targetJustDigits.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));

            var sourceNumbers = sourceJustDigits;
            var targetNumbers = targetJustDigits;
            // The digit-run lists are stored as SourceJustDigits and TargetJustDigits. Later steps
            // change these same list instances in place.
            var allHits = new NumberHits(sourceFormattedNumbers, targetFormattedNumbers, sourceNumbers, targetNumbers);
            return allHits;
        }

        /// <summary>
        /// Pairs each source formatted hit with a target hit and removes both, together with the
        /// digit runs inside them, so they are not reported later. A match is tried three ways,
        /// from strictest to loosest: first the GetText2 plain text ignoring case, then an equal
        /// NumberStructure, and then, only when strict matching is off, the GetText1 text or the
        /// SourceNumberPart. FindLastIndex picks the last qualifying target when several match.
        /// </summary>
        private void RemoveMatchingNumbers(NumberHits hits, bool strictFormatMatching)
        {
            // The loop walks backwards because RemoveHitPairFromAllLists deletes the source hit at
            // index i. Entries below i keep their indexes.
            for (int i = hits.SourceFormattedNumbers.Count - 1; i >= 0; i--)
            {
                NumberHit sourceHit = hits.SourceFormattedNumbers[i];

                int index = hits.TargetFormattedNumbers.FindLastIndex(hit =>
                    hit.GetText2.FinalView.PlainText.Equals(sourceHit.GetText2.FinalView.PlainText, StringComparison.OrdinalIgnoreCase));

                if (index == -1)
                {
                    index = hits.TargetFormattedNumbers.FindLastIndex(hit => hit.NumberStructure.Equals(sourceHit.NumberStructure));
                }

                if (index == -1 && !strictFormatMatching)
                {
                    index = hits.TargetFormattedNumbers.FindLastIndex(hit =>
                            hit.GetText1.FinalView.PlainText.Equals(sourceHit.GetText1.FinalView.PlainText, StringComparison.OrdinalIgnoreCase) ||
                            hit.SourceNumberPart.Equals(sourceHit.SourceNumberPart, StringComparison.OrdinalIgnoreCase));
                }

                if (index != -1)
                {
                    RemoveHitPairFromAllLists(hits, sourceHit, hits.TargetFormattedNumbers[index]);
                }
                else if (sourceHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.Date)
                {
                    RemoveHitPairFromAllLists(hits, sourceHit, null);
                }
            }

            for (int i = hits.TargetFormattedNumbers.Count - 1; i >= 0; i--)
            {
                // hits got from the target segment
                NumberHit targetHit = hits.TargetFormattedNumbers[i];


                // all source dates/times were already removed, the others we already dealt with
                if (targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.Date)
                {
                    // Every target date still here had no source partner. It is dropped silently
                    // too, since date differences are left to the date checker.
                    RemoveHitPairFromAllLists(hits, null, targetHit);
                }
            }
        }

        /// <summary>
        /// Pairs source and target digit runs, first by identical text and then by numeric value
        /// for numbers of the same length. For example, "1000" in the source pairs with a target
        /// run of four digits from another script that has the value 1000. Any exception thrown
        /// during the value comparison counts as no match. A paired run also takes the formatted
        /// hit that contains it out of each side's formatted list.
        /// </summary>
        private void RemoveMatchingJustNumbers(NumberHits hits)
        {
            for (int i = hits.SourceJustDigits.Count - 1; i >= 0; i--)
            {
                // Ordinal comparison, so this first test only pairs runs written with the same
                // characters.
                int j = hits.TargetJustDigits.FindLastIndex(h => h.GetText1.FinalView.PlainText.Equals(hits.SourceJustDigits[i].GetText1.FinalView.PlainText, StringComparison.Ordinal));
                try
                {
                    if (j == -1)
                    {
                        j = FindIndexForDifferentDigitNumber(hits.SourceJustDigits[i].GetText1.FinalView.PlainText, hits.TargetJustDigits);
                    }
                }
                catch
                {
                    j = -1;
                }

                if (j != -1)
                {
                    RemoveJustNumbersMatchingHit(hits.TargetJustDigits[j], hits.TargetFormattedNumbers);
                    RemoveJustNumbersMatchingHit(hits.SourceJustDigits[i], hits.SourceFormattedNumbers);
                    hits.TargetJustDigits.RemoveAt(j);
                    // The source entry is removed last, at index i. Because the loop runs
                    // downward, the indexes of the entries not yet visited stay valid.
                    hits.SourceJustDigits.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Removes a formatted hit and every digit run on the same side whose start lies inside the
        /// hit's span. For a hit starting at 10 with length 5, runs starting at 10 to 14 are
        /// removed and a run starting at 15 is kept. Either hit may be null, and then that side is
        /// left untouched.
        /// </summary>
        private void RemoveHitPairFromAllLists(NumberHits hits, NumberHit sourceHit, NumberHit targetHit)
        {
            if (sourceHit != null)
            {
                hits.SourceFormattedNumbers.Remove(sourceHit);
                // The loop goes backwards so RemoveAt does not shift entries that have not been
                // checked yet.
                for (int i = hits.SourceJustDigits.Count - 1; i >= 0; i--)
                {
                    var justNumber = hits.SourceJustDigits[i];
                    if (justNumber.StartPosInSegment >= sourceHit.StartPosInSegment &&
                        justNumber.StartPosInSegment < sourceHit.StartPosInSegment + sourceHit.LengthInSegment)
                    {
                        hits.SourceJustDigits.RemoveAt(i);
                    }
                }
            }

            if (targetHit != null)
            {
                hits.TargetFormattedNumbers.Remove(targetHit);
                // FindAll copies the matches first, because the list cannot be changed while it is
                // being searched.
                List<NumberHit> matchingDigits = hits.TargetJustDigits.FindAll(hit => hit.StartPosInSegment >= targetHit.StartPosInSegment &&
                                                     hit.StartPosInSegment < targetHit.StartPosInSegment + targetHit.LengthInSegment);
                foreach (var digits in matchingDigits)
                {
                    hits.TargetJustDigits.Remove(digits);
                }
            }
        }

        /// <summary>
        /// Removes at most one formatted hit: the last one in the list whose span fully contains
        /// the digit run. For a run at 12 with length 3, a hit spanning 10 to 16 qualifies, and a
        /// hit spanning 13 to 20 does not.
        /// </summary>
        private void RemoveJustNumbersMatchingHit(NumberHit justNumber, List<NumberHit> formattedNumbers)
        {
            int index = formattedNumbers.FindLastIndex(h => justNumber.StartPosInSegment >= h.StartPosInSegment &&
              justNumber.StartPosInSegment + justNumber.LengthInSegment <= h.StartPosInSegment + h.LengthInSegment);
            if (index != -1)
            {
                formattedNumbers.RemoveAt(index);
            }
        }

        /// <summary>
        /// Compares each hit only with the entry after it in the list. An overlap is seen when the
        /// earlier entry starts strictly inside the later entry's span. The longer hit survives,
        /// and on equal length the earlier entry is removed. Example: the later entry starts at 4
        /// with length 6 and the earlier one starts at 6 with length 2, so the earlier one is
        /// removed. Lists with fewer than two hits are left as they are.
        /// </summary>
        private void RemoveOverlappingHits(List<NumberHit> hits)
        {
            if (hits == null || hits.Count < 2)
            {
                return;
            }
            NumberHit currentHit = hits[hits.Count - 1];
            for (int i = hits.Count - 2; i >= 0; i--)
            {
                NumberHit previousHit = hits[i];
                if (previousHit.StartPosInSegment > currentHit.StartPosInSegment && previousHit.StartPosInSegment < currentHit.StartPosInSegment + currentHit.LengthInSegment)
                {
                    bool removeCurrentHit = false;
                    // Only a strictly longer earlier hit wins. Equal lengths fall through to
                    // removing the earlier one.
                    if (previousHit.LengthInSegment > currentHit.LengthInSegment)
                    {
                        removeCurrentHit = true;
                    }
                    if (removeCurrentHit)
                    {
                        hits.RemoveAt(i + 1);
                    }
                    else
                    {
                        hits.RemoveAt(i);
                    }
                }
                // After either removal, index i holds the hit that was kept, so it becomes the
                // comparison base for the next entry down.
                currentHit = hits[i];
            }
        }

        /// <summary>
        /// For each target formatted hit, looks for its source counterpart. It first tries
        /// SourceNumberPart or GetText1 text. If that fails, it tries by digits through
        /// FindHitPair, which can return several source hits that together cover one target number.
        /// Depending on the flags, it reports a wrong negative sign, the same digits in a different
        /// format, grouping where the target language forbids it, or a letter-and-number mismatch.
        /// Each report removes the target hit, the first source hit and any further source hits in
        /// the pair.
        /// </summary>
        private void CheckNumberFormats(ErrorWarningRecorder ewr, bool checkNumberFormats, bool letterNumberFormats,
            ImmersiveNumberSettings targetSettings, NumberHits hits, Segment targetSegment, bool addMeasurementsToNumbersInWarnings)
        {
            for (int targetIndex = hits.TargetFormattedNumbers.Count - 1; targetIndex >= 0; targetIndex--)
            {
                NumberHit targetHit = hits.TargetFormattedNumbers[targetIndex];
                List<NumberHit> hitPair = new List<NumberHit>();

                NumberHit sourceHit = hits.SourceFormattedNumbers.Find(hit =>
                    hit.SourceNumberPart.Equals(targetHit.SourceNumberPart, StringComparison.OrdinalIgnoreCase) ||
                    hit.GetText1.FinalView.PlainText.Equals(targetHit.GetText1.FinalView.PlainText, StringComparison.OrdinalIgnoreCase));

                if (sourceHit == null)
                {
                    hitPair = FindHitPair(targetHit, hits.SourceFormattedNumbers, hits.SourceJustDigits);
                }
                else
                {
                    hitPair.Add(sourceHit);
                }

                // FindHitPair returns null when neither the digit comparison nor the digit-run
                // search finds anything. Such a target hit is left for the later steps.
                if (hitPair == null || hitPair.Count == 0)
                {
                    continue;
                }

                // When several source hits were found, they are sorted by start, so index 0 is the
                // leftmost.
                NumberHit sourceNumber = hitPair[0];
                if (checkNumberFormats)
                {
                    bool isIncorrect = false;
                    if (sourceNumber.IsGroupedOrUngrouped && targetHit.IsGroupedOrUngrouped)
                    {
                        // Flagged when the target's sign is one of the known negative signs but is
                        // not the one the target language uses.
                        if (NumberSettings.NegativeSigns.Contains(targetHit.NumberStructure.Sign.CharValue) && targetHit.NumberStructure.Sign.CharValue != targetSettings.NegativeSign)
                        {
                            isIncorrect = true;
                        }
                    }

                    if (isIncorrect)
                    {
                        // The suggestion is the source number's GetText2 text, formatted like the
                        // target character where the hit starts.
                        Segment incorrectTargetNumber = SetFormatting(sourceNumber.GetText2, targetHit.StartPosInSegment, targetSegment);

                        string metric = addMeasurementsToNumbersInWarnings ? targetHit.Description : targetHit.HitWithoutMeasurement;

                        ewr.Add(NumberFormattingErrorCodes.NonStandardNumberFormatInTarget, 4,
                            new string[] { metric }, true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, incorrectTargetNumber, true, false);

                        RemoveHitPairFromAllLists(hits, sourceNumber, targetHit);
                        for (int i = 1; i < hitPair.Count; i++)
                        {
                            RemoveHitPairFromAllLists(hits, hitPair[i], null);
                        }
                    }
                    // numbers have matching digits but different formats
                    else if (sourceHit == null && sourceNumber.NotNumberButNoLetters() &&
                        targetHit.NotNumberButNoLetters() && ContainsSameNumbers(sourceNumber.GetText1.FinalPlainText, targetHit.GetText1.FinalPlainText))
                    {
                        // Reached only for pairs found by digits. Both hits must be free of
                        // letters and hold the same count of each digit value: "1,000.5" and
                        // "1.000,5" both hold one 1, three 0s and one 5.
                        Segment incorrectNumber = SetFormatting(sourceNumber.GetText1, targetHit.StartPosInSegment, targetSegment);

                        NumberHit lastNumber = hitPair[hitPair.Count - 1];
                        int lengthInSegment = (lastNumber.StartPosInSegment.Value + lastNumber.LengthInSegment) - sourceNumber.StartPosInSegment.Value;

                        string[] metrics = addMeasurementsToNumbersInWarnings ? new string[] { sourceNumber.Description, targetHit.Description } : new string[] { sourceNumber.HitWithoutMeasurement, targetHit.HitWithoutMeasurement };

                        ewr.Add(NumberFormattingErrorCodes.DifferentNumberFormats, 4, metrics, true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, incorrectNumber, true, false);

                        RemoveHitPairFromAllLists(hits, hitPair[0], targetHit);
                        for (int i = 1; i < hitPair.Count; i++)
                        {
                            RemoveHitPairFromAllLists(hits, hitPair[i], null);
                        }
                    }
                    // No report or removal here. The target hit stays in the lists for the
                    // matching steps that follow.
                    if (targetSettings.ForceGrouping && sourceNumber.IsGroupedOrUngrouped && targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.UnGrouped)
                    {
                        // this is just an IL target grouping error, don't need to change any numbers in this case
                    }
                    else if (targetSettings.NoGrouping && sourceNumber.IsGroupedOrUngrouped && targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.Grouped && !NumberTransformer.IsLargeNumber(targetHit.NumberStructure))
                    {
                        // The target language does not group numbers, yet a grouped target number
                        // below the large-number limit is flagged. The source GetText2 text is
                        // offered as the suggestion.
                        Segment incorrectTargetNumber = SetFormatting(sourceNumber.GetText2, targetHit.StartPosInSegment, targetSegment);

                        string metric = addMeasurementsToNumbersInWarnings ? targetHit.Description : targetHit.HitWithoutMeasurement;

                        ewr.Add(NumberFormattingErrorCodes.NonStandardNumberFormatInTarget, 4,
                            new string[] { metric }, true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, incorrectTargetNumber, true, false);

                        RemoveHitPairFromAllLists(hits, hitPair[0], targetHit);
                        for (int i = 1; i < hitPair.Count; i++)
                        {
                            RemoveHitPairFromAllLists(hits, hitPair[i], null);
                        }
                    }
                }
                
                // Runs whether or not checkNumberFormats is set, and only for pairs found by
                // digits. It can therefore see a pair that one of the blocks above has already
                // reported.
                if (letterNumberFormats && sourceHit == null)
                {
                    var sourceTextModel = sourceNumber.NumberStructure.OriginalGroupType;
                    var targetTextModel = targetHit.NumberStructure.OriginalGroupType;
                    var sourceGroupStatus = sourceNumber.IsGroupedOrUngrouped;
                    var targetGroupStatus = targetHit.IsGroupedOrUngrouped;
                    var sourceIsNumberWithLetter = sourceNumber.ContainsLetters();
                    var targetIsNumberWithLetter = targetHit.ContainsLetters();
                    var hasLetter = sourceIsNumberWithLetter || targetIsNumberWithLetter;

                    var isContainSameNumbers = ContainsSameNumbers(sourceNumber.GetText1.FinalPlainText, targetHit.GetText1.FinalPlainText);

                    // Neither side is a plain grouped or ungrouped number, and at least one side
                    // contains letters.
                    bool groupAndNumber = !sourceGroupStatus && !targetGroupStatus && hasLetter;

                    if (groupAndNumber && isContainSameNumbers)
                    {
                        // The suggestion uses the source's GetText1 text, formatted like the
                        // target character at the target hit's start.
                        Segment incorrectNumber = SetFormatting(sourceNumber.GetText1, targetHit.StartPosInSegment, targetSegment);

                        NumberHit lastNumber = hitPair[hitPair.Count - 1];
                        int lengthInSegment = (lastNumber.StartPosInSegment.Value + lastNumber.LengthInSegment) - sourceNumber.StartPosInSegment.Value;

                        string[] metrics = addMeasurementsToNumbersInWarnings ? new string[] { sourceNumber.Description, targetHit.Description } : new string[] { sourceNumber.HitWithoutMeasurement, targetHit.HitWithoutMeasurement };

                        ewr.Add(NumberFormattingErrorCodes.DifferentNumberFormats, 4, metrics, true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, incorrectNumber, true, false);

                        RemoveHitPairFromAllLists(hits, hitPair[0], targetHit);
                        for (int i = 1; i < hitPair.Count; i++)
                        {
                            RemoveHitPairFromAllLists(hits, hitPair[i], null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In strict mode, compares the Decimals text of each grouped or ungrouped target number
        /// with its digit-matched source number. Both the value and the number of characters must
        /// agree. "50" against "5" differs in value. "05" against "5" has equal values after the
        /// leading zeros are trimmed, but different lengths. Digits of another script with the same
        /// value and length pass. A report removes the target hit and only the first source hit of
        /// the pair.
        /// </summary>
        private void CheckStrictFormats(ErrorWarningRecorder ewr, NumberHits hits, Segment targetSegment, bool addMeasurementsToNumbersInWarnings)
        {
            for (int i = hits.TargetFormattedNumbers.Count - 1; i >= 0; i--) //i index for target hits
            {
                NumberHit targetHit = hits.TargetFormattedNumbers[i];
                if (targetHit.IsGroupedOrUngrouped)
                {
                    List<NumberHit> hitPair = FindHitPair(targetHit, hits.SourceFormattedNumbers, hits.SourceJustDigits);
                    if (hitPair == null || hitPair.Count == 0)
                    {
                        continue;
                    }
                    NumberHit sourceNumber = hitPair[0];
                    if (sourceNumber != null && sourceNumber.IsGroupedOrUngrouped)
                    {
                        // ParseDifferentDigits returns -1 for text it cannot parse.
                        long sourceNumberParsed = ParseDifferentDigits(sourceNumber.NumberStructure.Decimals.StoredText);
                        long targetNumberParsed = ParseDifferentDigits(targetHit.NumberStructure.Decimals.StoredText);
                        if (sourceNumberParsed != targetNumberParsed || sourceNumber.NumberStructure.Decimals.StoredText.Length != targetHit.NumberStructure.Decimals.StoredText.Length)
                        {
                            Segment formattedTarget = SetFormatting(sourceNumber.GetText2, targetHit.StartPosInSegment, targetSegment);

                            string[] metrics = addMeasurementsToNumbersInWarnings ? new string[] { sourceNumber.Description, targetHit.Description } : new string[] { sourceNumber.HitWithoutMeasurement, targetHit.HitWithoutMeasurement };

                            // This report is recorded with 3 as its second argument, where the
                            // other reports in this class pass 4.
                            ewr.Add(NumberFormattingErrorCodes.StrictFormatsNotMatching, 3, metrics, true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, formattedTarget, true, false);

                            RemoveHitPairFromAllLists(hits, sourceNumber, targetHit);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports everything the earlier steps left. Formatted hits are handled first, then digit
        /// runs. Within each group, when exactly one hit is left on each side, a compatible pair is
        /// reported as numbers that do not match. Otherwise each leftover source hit is reported as
        /// missing and each leftover target hit as extra.
        /// </summary>
        private void CheckMismatchedNumbers(ErrorWarningRecorder ewr, NumberHits hits, Segment sourceSegment, Segment targetSegment, bool addMeasurementsToNumbersInWarnings)
        {
            // Computed once before the loop. For example, with one source and one target hit left,
            // the single pair is reported as NumbersDoNotMatch instead of as one missing and one
            // extra number.
            bool differentSpecialTypes = hits.SourceFormattedNumbers.Count == 1 && hits.TargetFormattedNumbers.Count == 1;
            for (int sourceIndex = hits.SourceFormattedNumbers.Count - 1; sourceIndex >= 0; sourceIndex--)
            {
                NumberHit sourceHit = hits.SourceFormattedNumbers[sourceIndex];
                bool notSameNumber = true;
                NumberHit goodTargetHit;
                // A plain grouped or ungrouped source is only compatible with a plain target. A
                // date, time or other special source is only compatible with a non-plain target.
                if (sourceHit.IsGroupedOrUngrouped)
                {
                    goodTargetHit = hits.TargetFormattedNumbers.Find(hit => hit.NumberStructure.OriginalGroupType == NumberHit.NumberType.UnGrouped ||
                        hit.NumberStructure.OriginalGroupType == NumberHit.NumberType.Grouped);
                    // found target hit as numbers that aren't date/time/number expression spaced unit 42:50 i.e. won't be a grouped source hit pair
                    if (goodTargetHit != null)
                    {
                        notSameNumber = false;
                    }
                }
                else // checking date/time/number expression spaced unit pairs
                {
                    goodTargetHit = hits.TargetFormattedNumbers.Find(hit => hit.NumberStructure.OriginalGroupType != NumberHit.NumberType.UnGrouped &&
                        hit.NumberStructure.OriginalGroupType != NumberHit.NumberType.Grouped);
                    // found target hits that aren't grouped (date/time/number expression spaced unit) i.e. won't be a source hit pair
                    if (goodTargetHit != null)
                    {
                        notSameNumber = false;
                    }
                }
                // if there's a compatible target hit and a single hit in the source and target, this is a mismatch
                if (!notSameNumber && differentSpecialTypes)
                {
                    Segment formattedTarget = SetFormatting(sourceHit.GetText1, goodTargetHit.StartPosInSegment, targetSegment);

                    string[] metrics = addMeasurementsToNumbersInWarnings ? new string[] { sourceHit.Description, goodTargetHit.Description } : new string[] { sourceHit.HitWithoutMeasurement, goodTargetHit.HitWithoutMeasurement };

                    // The warning is placed on the target span. The suggestion is the source's
                    // GetText1 text, formatted like the target character at that position.
                    ewr.Add(NumberFormattingErrorCodes.NumbersDoNotMatch, 4, metrics, true, goodTargetHit.StartPosInSegment, goodTargetHit.LengthInSegment, targetSegment.GetHashCode(), false, formattedTarget, true, false);

                    RemoveHitPairFromAllLists(hits, sourceHit, goodTargetHit);
                }
                else
                {
                    string metric = addMeasurementsToNumbersInWarnings ? sourceHit.Description : sourceHit.HitWithoutMeasurement;

                    // Missing numbers are recorded against the source segment's hash code, with
                    // the source span and no suggestion.
                    ewr.Add(NumberFormattingErrorCodes.NumberMissingFromTarget, 4, new string[] { metric }, true, sourceHit.StartPosInSegment, sourceHit.LengthInSegment, sourceSegment.GetHashCode(), true, null, true, false);

                    // Every pass of this loop removes its source hit, so the source formatted list
                    // is empty once the loop ends.
                    RemoveHitPairFromAllLists(hits, sourceHit, null);
                }
            }

            // Anything still in the target formatted list had no source partner. It is reported as
            // extra, with an empty suggestion.
            for (int i = hits.TargetFormattedNumbers.Count - 1; i >= 0; i--)
            {
                // hits got from the target segment that didn't match any of the source
                NumberHit targetHit = hits.TargetFormattedNumbers[i];

                string metric = addMeasurementsToNumbersInWarnings ? targetHit.Description : targetHit.HitWithoutMeasurement;

                ewr.Add(NumberFormattingErrorCodes.ExtraNumberInTarget, 4, new string[] { metric }, true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, Segment.Empty, true, false);

                RemoveHitPairFromAllLists(hits, null, targetHit);
            }
            // The digit runs are paired by text or value before any of them is reported.
            RemoveMatchingJustNumbers(hits);
            // sorting so the numbers can be distinguished with index by matching starting at the end
            hits.SourceJustDigits.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));
            hits.TargetJustDigits.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));
            // The one-hit-per-side rule is worked out again, this time for the digit runs that are
            // left.
            differentSpecialTypes = hits.SourceJustDigits.Count == 1 && hits.TargetJustDigits.Count == 1;
            // Source runs are visited from the end of the descending list, which is the earliest
            // in the segment. The target entry is taken at targetIndex, which moves forward after
            // every source entry. Once targetIndex passes the end of the target list, the source
            // run is reported as missing.
            int targetIndex = 0;
            for (int sourceIndex = hits.SourceJustDigits.Count - 1; sourceIndex >= 0; sourceIndex--)
            {
                NumberHit sourceHit = hits.SourceJustDigits[sourceIndex];
                NumberHit goodTargetHit = null;
                if (targetIndex < hits.TargetJustDigits.Count)
                {
                    goodTargetHit = hits.TargetJustDigits[targetIndex];
                }
                if (goodTargetHit == null)
                {
                    string metric = addMeasurementsToNumbersInWarnings ? sourceHit.Description : sourceHit.HitWithoutMeasurement;

                    ewr.Add(NumberFormattingErrorCodes.NumberMissingFromTarget, 4, new string[] { metric }, true, sourceHit.StartPosInSegment, sourceHit.LengthInSegment, sourceSegment.GetHashCode(), true, null, true, false);
                }
                else if (differentSpecialTypes)
                {
                    string[] metrics = addMeasurementsToNumbersInWarnings ? new string[] { sourceHit.Description, goodTargetHit.Description } : new string[] { sourceHit.HitWithoutMeasurement, goodTargetHit.HitWithoutMeasurement };

                    // The suggestion is the source run's GetText1 text, formatted like the target
                    // character where the target run starts.
                    Segment formattedTarget = SetFormatting(sourceHit.GetText1, goodTargetHit.StartPosInSegment, targetSegment);

                    ewr.Add(NumberFormattingErrorCodes.NumbersDoNotMatch, 4, metrics, true, goodTargetHit.StartPosInSegment, goodTargetHit.LengthInSegment, targetSegment.GetHashCode(), false, formattedTarget, true, false);
                }
                else
                {
                    string missingMetric = addMeasurementsToNumbersInWarnings ? sourceHit.Description : sourceHit.HitWithoutMeasurement;
                    string extraMetric = addMeasurementsToNumbersInWarnings ? goodTargetHit.Description : goodTargetHit.HitWithoutMeasurement;

                    // When there is no one-to-one case, the pair is reported as two separate
                    // warnings: missing on the source side and extra on the target side.
                    ewr.Add(NumberFormattingErrorCodes.NumberMissingFromTarget, 4, new string[] { missingMetric }, true, sourceHit.StartPosInSegment, sourceHit.LengthInSegment, sourceSegment.GetHashCode(), true, null, true, false);

                    ewr.Add(NumberFormattingErrorCodes.ExtraNumberInTarget, 4, new string[] { extraMetric }, true, goodTargetHit.StartPosInSegment, goodTargetHit.LengthInSegment, targetSegment.GetHashCode(), false, null, true, false);
                }
                // The source entry is removed whatever was reported, and the target entry only if
                // one was used.
                hits.SourceJustDigits.RemoveAt(sourceIndex);
                if (goodTargetHit != null)
                {
                    hits.TargetJustDigits.RemoveAt(targetIndex);
                }
                targetIndex++;
            }

            // Target runs that were not consumed above are reported as extra and removed, so both
            // digit lists end up empty.
            for (int i = hits.TargetJustDigits.Count - 1; i >= 0; i--)
            {
                // hits got from the target segment that didn't match any of the source
                NumberHit targetHit = hits.TargetJustDigits[i];
                string metric = addMeasurementsToNumbersInWarnings ? targetHit.Description : targetHit.HitWithoutMeasurement;

                ewr.Add(NumberFormattingErrorCodes.ExtraNumberInTarget, 4, new string[] { metric }, true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, Segment.Empty, true, false);

                hits.TargetJustDigits.RemoveAt(i);
            }
        }

        /// <summary>
        /// Scans the target's final text for characters in the full-width digit range and reports
        /// the number that contains each one, with a corrected suggestion. Marker characters are
        /// skipped. A full-width digit that falls inside no hit is passed over without a report.
        /// </summary>
        private void CheckDoubleWidthDigitsInTarget(ErrorWarningRecorder ewr, NumberHits hits, Segment targetSegment)
        {
            FormattedString formatStr = targetSegment.FinalText;
            int idx = 0;
            while (idx < formatStr.Length)
            {
                int charsSkipped = 1;

                if (((formatStr)[(idx)]).IsMarker)
                {
                    idx++;
                    continue;
                }

                // check for other full-width digit 
                if ((formatStr)[(idx)].CharValue >= '\uFF10' && (formatStr)[(idx)].CharValue <= '\uFF19')
                {

                    // Hit positions are change-tracked positions, so the final-text index is
                    // converted before the hits are searched.
                    CharIndex ctPos = (targetSegment).FinalPos2ChangeTrackedPos(idx, PositionSelectionPolicy.SnapLeft);

                    // The formatted hits are searched first. The digit runs are the fallback.
                    NumberHit numberWithFullWidthDigit = hits.TargetFormattedNumbers.Find(h => h.StartPosInSegment <= ctPos && (h.StartPosInSegment + h.LengthInSegment) > ctPos);
                    // try the hits just containing digits, if it is one then find the hit containing it in the segment
                    if (numberWithFullWidthDigit == null)
                    {
                        numberWithFullWidthDigit = hits.TargetJustDigits.Find(h => h.StartPosInSegment <= ctPos && (h.StartPosInSegment + h.LengthInSegment) > ctPos);
                    }
                    // if not then it should be a space, . or ,
                    if (numberWithFullWidthDigit == null)
                    {
                        idx++;
                        continue;
                    }

                    // The suggestion is rebuilt from the hit without its measurement. Every
                    // decimal digit of any script becomes its ASCII digit, and the full-width
                    // comma and full stop become ',' and '.'. Any other character, such as a space
                    // or an ASCII comma, is left out. So full-width "１，０００" gives "1,000".
                    string replacingNumber = numberWithFullWidthDigit.HitWithoutMeasurement;
                    StringBuilder correctedFullNumber = new StringBuilder();
                    foreach (char c in replacingNumber.ToCharArray())
                    {
                        if (char.IsNumber(c))
                        {
                            int digitValue = System.Globalization.CharUnicodeInfo.GetDecimalDigitValue(c);
                            // A character that char.IsNumber accepts but that has no decimal digit
                            // value is kept unchanged.
                            if (digitValue != -1)
                            {
                                correctedFullNumber.Append((char)('0' + digitValue));
                            }
                            else
                            {
                                correctedFullNumber.Append(c);
                            }
                        }
                        else if (c == '\uFF0C')
                        {
                            correctedFullNumber.Append(',');
                        }
                        else if (c == '\uFF0E')
                        {
                            correctedFullNumber.Append('.');
                        }
                    }
                    Segment suggestion = Segment.Empty; 
                    {
                        // The formatting of the first full-width digit found (bold, italic,
                        // underline, superscript, subscript) is applied to the whole suggestion.
                        int textPos = targetSegment.FinalView.PlainTextPosFromFormatted(idx);
                        FormattedChar ch = targetSegment.FinalView[textPos]; 
                        suggestion = SegmentBuilder.InsertString(suggestion, correctedFullNumber.ToString(), 0, ch.IsFmtBold, ch.IsFmtItalic, ch.IsFmtUnderline, ch.IsFmtSuper, ch.IsFmtSub);
                    }
                    // The warning covers the whole hit, and the hit text without its measurement
                    // is used as the message argument.
                    ewr.Add(NumberFormattingErrorCodes.FullWidthDigitInTarget, 4, new string[] { replacingNumber}, true, numberWithFullWidthDigit.StartPosInSegment, numberWithFullWidthDigit.LengthInSegment, targetSegment.GetHashCode(), false, suggestion, true, false);

                    // The scan jumps past the end of the hit, so one number is reported once rather
                    // than once per full-width digit.
                    CharIndex hitEnd = numberWithFullWidthDigit.StartPosInSegment + numberWithFullWidthDigit.LengthInSegment;
                    while (idx + charsSkipped < formatStr.Length && targetSegment.FinalPos2ChangeTrackedPos(idx + charsSkipped, PositionSelectionPolicy.SnapLeft) < hitEnd)
                    {
                        charsSkipped++;
                    }
                }

                // charsSkipped is 1 for ordinary characters. After a report it is large enough to
                // jump past the reported hit.
                idx += charsSkipped;
            }
        }

        /// <summary>
        /// Finds the source hits that correspond to a target hit. The first choice is a single
        /// formatted hit with the same digit sequence. The fallback asks MatchFinder for the
        /// matching digit runs and then collects every formatted hit touching the span from the
        /// first to the last of those runs, sorted by start. The result is null when neither path
        /// finds anything, and it can be empty when the runs overlap no formatted hit.
        /// </summary>
        private List<NumberHit> FindHitPair(NumberHit hit, List<NumberHit> formattedNumbers, List<NumberHit> justNumbers)
        {
            List<NumberHit> pairs = null;
            NumberHit match = formattedNumbers.Find(listhit => HasSameDigits(hit.GetText1.FinalView.PlainText, listhit.GetText1.FinalView.PlainText));
            if (match != null)
            {
                pairs = new List<NumberHit>();
                pairs.Add(match);
                return pairs;
            }
            List<NumberHit> justNumbersMatch = new MatchFinder().FindMatchingNumbersForHit(hit, justNumbers);
            if (justNumbersMatch.Count != 0)
            {
                CharIndex lastNumberEnd = justNumbersMatch[justNumbersMatch.Count - 1].StartPosInSegment + justNumbersMatch[justNumbersMatch.Count - 1].LengthInSegment;
                // Both ends are inclusive, so a formatted hit that ends exactly where the first
                // run starts, or starts exactly where the last run ends, is included.
                pairs = formattedNumbers.FindAll(h => (h.StartPosInSegment + h.LengthInSegment) >= justNumbersMatch[0].StartPosInSegment && h.StartPosInSegment <= lastNumberEnd);
            }

            pairs?.Sort((x, y) => x.StartPosInSegment.CompareTo(y.StartPosInSegment));

            return pairs;
        }

        /// <summary>
        /// Copies the final text of the given segment and gives every character the formatting
        /// flags of the target character at formatBaseSegmPos. The suggestion then looks like the
        /// text around it.
        /// </summary>
        private Segment SetFormatting(Segment match, CharIndex formatBaseSegmPos, Segment targetSegment)
        {
            SegmentBuilder sb = new SegmentBuilder();
            sb.Append(match.FinalText);
            sb.SetFormatingOfAllChars(targetSegment[formatBaseSegmPos].Flags);
            return sb.ToSegment();
        }

        /// <summary>
        /// Compares the digit characters of both strings in order, ignoring everything else.
        /// "1,000.5" and "1 000,5" both reduce to "10005" and match. "12" and "21" do not match,
        /// because order counts here, unlike in ContainsSameNumbers. A null string matches one that
        /// contains no digits.
        /// </summary>
        private bool HasSameDigits(string hit1, string hit2)
        {
            if (hit1 == null && hit2 == null)
            {
                return true;
            }
            if (hit1 == null)
            {
                return !hit2.Any(char.IsDigit);
            }
            if (hit2 == null)
            {
                return !hit1.Any(char.IsDigit);
            }
            if (hit1.Length == 0 && hit2.Length == 0)
            {
                return true;
            }
            // char.IsDigit accepts decimal digits from any script. The digits are compared as
            // characters, not by value, so the same number written in two scripts does not match
            // here.
            string digits1 = new string(hit1.Where(char.IsDigit).ToArray());
            string digits2 = new string(hit2.Where(char.IsDigit).ToArray());
            if (digits1.CompareTo(digits2) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a run of decimal digits from any script to its value, digit by digit, using
        /// GetDecimalDigitValue. The result is -1 for a character without a decimal value, for more
        /// than 19 digits after trimming, or on overflow. Only ASCII '0' is trimmed. For example,
        /// "0042" becomes "42" and gives 42, "12a" gives -1, and an empty or all-zero string gives
        /// 0.
        /// </summary>
        private long ParseDifferentDigits(string numberWithDifferentDigits)
        {
            numberWithDifferentDigits = numberWithDifferentDigits.TrimStart('0');
            if (numberWithDifferentDigits.Length > 19)
            {
                return -1;
            }
            long convertedNumber = 0;
            foreach (char number in numberWithDifferentDigits)
            {
                // Checked before multiplying, so the multiplication by 10 cannot overflow a long.
                if (convertedNumber > long.MaxValue / 10)
                {
                    return -1;
                }
                convertedNumber *= 10;
                int number2 = System.Globalization.CharUnicodeInfo.GetDecimalDigitValue(number);
                if (number2 == -1)
                {
                    return -1;
                }
                // Checked before adding, so the addition of the digit cannot overflow either.
                if (convertedNumber > long.MaxValue - number2)
                {
                    return -1;
                }
                convertedNumber += number2;
            }
            return convertedNumber;
        }

        // matches on the number level instead of the phrase level, i.e. 1000 would match ١٠٠٠
        // returns -1 if no number of the same length has the same value
        private int FindIndexForDifferentDigitNumber(string numberToFind, List<NumberHit> numbers)
        {
            // The digit-run lists are sorted by descending start, so scanning from the end tries
            // the earliest run in the segment first. The first run of equal length and equal value
            // is chosen. A run of equal length but a different value leaves the result at -1 and
            // the search goes on.
            int unqiueIndex = -1;
            long numberParsed = ParseDifferentDigits(numberToFind);
            for (int i = numbers.Count - 1; i >= 0; i--)
            {
                string currentNumber = numbers[i].GetText1.FinalView.PlainText;
                if (numberToFind.Length == currentNumber.Length)
                {
                    long currentNumberParsed = ParseDifferentDigits(currentNumber);
                    // found a match
                    if (numberParsed == currentNumberParsed && unqiueIndex == -1)
                    {
                        unqiueIndex = i;
                        break;
                    }
                    else
                    {
                        unqiueIndex = -1;
                    }
                }
            }
            return unqiueIndex;
        }

        // checks if two different writing systems contain the same numbers, i.e. 123 is considered equal to １２３
        private bool ContainsSameNumbers(string number1, string number2) 
        {
            // One counter for each digit value 0 to 9. GetDecimalDigitValue maps a decimal digit
            // of any script to that value and returns -1 for anything else, and those characters
            // are ignored.
            int[] counts1 = new int[10];
            int[] counts2 = new int[10];

            string numberText = number1;
            int[] currentCount = counts1;

            // The first pass counts number1 into counts1. After it, the loop switches to number2
            // and counts2 for the second pass.
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (char digitChar in numberText)
                
                {
                    int digit = System.Globalization.CharUnicodeInfo.GetDecimalDigitValue(digitChar);
                    if (digit != -1)
                    {
                        currentCount[digit]++;
                    }
                }
                currentCount = counts2;
                numberText = number2;
                
            }
            // if the amount of numbers in both strings is the same then they contain the same numbers
            return counts1.SequenceEqual(counts2);
        }

        /// <summary>
        /// Starts from the language's default number format options. An override entry whose
        /// language code matches, ignoring case, replaces them. The loop does not stop at the first
        /// match, so the last matching override wins.
        /// </summary>
        private ImmersiveNumberSettings GetNumberSettings(string langCode, QAConfigurations qaConfig)
        {
            NumberFormatOptions numberSettings = NumberFormatOptions.GetDefaultNumberFormatOptions(langCode);
            foreach (NumberFormatOptions option in qaConfig.NumberFormatOverrides)
            {
                if (option.LangCode.Equals(langCode, StringComparison.OrdinalIgnoreCase)) numberSettings = option;
            }

            return new ImmersiveNumberSettings(langCode, numberSettings.DecimalSymbol, numberSettings.NegativeSign, numberSettings.GetGroupingChar(), '0',
                false, numberSettings.NoGroupingForSmallNumbers(), numberSettings.ForceGrouping, true);
        }
    }
}
