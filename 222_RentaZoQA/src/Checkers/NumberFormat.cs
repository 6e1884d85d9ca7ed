using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using RentaZo.Common.Exception;
using RentaZo.Addins.Common.DataStructs;

namespace RentaZo.QA.Checkers
{
    internal class NumberFormat : QACheckerBase
    {
        private NumberRecognizer numrec;
        private Segment sourceSegment;
        private Segment targetSegment;
        private List<NumberHit> sourceFormattedNumbers = new();
        private List<NumberHit> targetFormattedNumbers = new();
        private List<NumberHit> sourceJustDigits = new();
        private List<NumberHit> targetJustDigits = new();

        /// <summary>
        /// Registers problem codes 61 to 69, all as warnings whose severity can be changed. ewr.Add
        /// in this class uses codes 61 to 65, 67, 68 and 69.
        /// </summary>
        public NumberFormat(ProblemNameRegistry reg)
        {
            reg.Add(61, QADefaultSeverity.Warning_CanChange);
            reg.Add(62, QADefaultSeverity.Warning_CanChange);
            reg.Add(63, QADefaultSeverity.Warning_CanChange);
            reg.Add(64, QADefaultSeverity.Warning_CanChange);
            reg.Add(65, QADefaultSeverity.Warning_CanChange);
            reg.Add(66, QADefaultSeverity.Warning_CanChange);
            reg.Add(67, QADefaultSeverity.Warning_CanChange);
            reg.Add(68, QADefaultSeverity.Warning_CanChange);
            reg.Add(69, QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            // The checker runs if any of its three options is on. Each step in ProcessSegment
            // checks its own option separately.
            return qaConfig.CheckForNumberFormats || qaConfig.CheckForMismatchedNumbers || qaConfig.FormattingLettersNumbers;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            QAConfigurations qaConfig = ie.Config;

            sourceSegment = unit.Source;
            targetSegment = unit.Target;

            // An empty target produces no reports, not even missing-number reports for source
            // numbers.
            if (targetSegment.IsEmpty)
            {
                return;
            }

            // The lists are fields reused across segments, so they must be emptied before each
            // run.
            sourceFormattedNumbers.Clear();
            targetFormattedNumbers.Clear();
            sourceJustDigits.Clear();
            targetJustDigits.Clear();

            bool checkDoubleWidthDigit = false;
            // Full-width digits are normal in Japanese, Chinese and Korean targets, so they are
            // only flagged for other target languages.
            if (qaConfig.CheckForNumberFormats && ie.LanguagePair.Target.LangCode != "jpn" && ie.LanguagePair.Target.MajorLang != "zho" && ie.LanguagePair.Target.LangCode != "kor")
            {
                checkDoubleWidthDigit = true;
            }


            ImmersiveNumberSettings sourceNumberSettings = getNumberSettings(ie.LanguagePair.Source.LangCode, qaConfig);
            ImmersiveNumberSettings targetNumberSettings = getNumberSettings(ie.LanguagePair.Target.LangCode, qaConfig);

            numrec = new NumberRecognizer(sourceNumberSettings, targetNumberSettings);
            numrec.LookupForQA(sourceSegment, ref sourceFormattedNumbers, ref sourceJustDigits);

            //hits should be ordered from the bottom of segment to the top
            sourceJustDigits.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));

            // The target is recognized with target settings on both sides; the source above uses
            // source settings for reading and target settings for the converted form.
            numrec = new NumberRecognizer(targetNumberSettings, targetNumberSettings);
            numrec.LookupForQA(targetSegment, ref targetFormattedNumbers, ref targetJustDigits);

            //hits should be ordered from the bottom of segment to the top
            targetJustDigits.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));

            //remove overlapping hits
            removeOverlappingHits(ref sourceFormattedNumbers);
            removeOverlappingHits(ref targetFormattedNumbers);

            //mark double width digits
            if (checkDoubleWidthDigit == true)
            {
                // Runs before any matching removes hits, because it looks up the full target hit
                // lists to find the hit that contains each full-width digit.
                checkDoubleWidth(ewr);
            }

            //check proper formats
            checkNumberFormats(ewr, ie.Config.CheckForNumberFormats, ie.Config.FormattingLettersNumbers, targetNumberSettings);

            // Exact matches are removed after the format checks and before the strict and mismatch
            // checks. This leaves only unpaired or differently formatted numbers for those passes.
            removeMatchingNumbers(qaConfig.StrictNumbers);

            if (qaConfig.StrictNumbers)
            {
                // Strict checks only see pairs left over after non-strict matching was skipped in
                // removeMatchingNumbers.
                checkStrictFormats(targetNumberSettings.ForceGrouping, ewr);
            }

            //check mismatched numbers.
            if (ie.Config.CheckForMismatchedNumbers)
            {
                checkMismatchedNumbers(ewr);
            }
        }

        /// <summary>
        /// Remove the pairs of hits with match texts from the lists.
        /// </summary>
        /// <param name="strictFormatMatching">This parameter is of great importance. If it is true, ignore the hits which are matching the plain text but has different formatting, thus they will be handled by checkStrictFormats().
        /// If it is false and the match is exact, no numberhit pairs are left to be checked by checkStrictFormats(), it is as if the numbers are originally the same in source and target.</param>
        private void removeMatchingNumbers(bool strictFormatMatching)
        {
            //iterate through the source to find an exact match for every hit and remove both the source and a target hit
            for (int s = sourceFormattedNumbers.Count - 1; s >= 0; s--)
            {
                NumberHit sourceHit = sourceFormattedNumbers[s];
                // The target's display text (GetText1) is compared with the source's converted
                // text (GetText2), so a source number already converted to target conventions
                // counts as an exact match.
                int foundMatchingTarget = targetFormattedNumbers.FindLastIndex(hit => hit.GetText1.FinalView.PlainText.Equals(sourceHit.GetText2.FinalView.PlainText, StringComparison.OrdinalIgnoreCase));
                // An ordinal or abbreviation without an exact text match is dropped from the
                // source without being reported.
                if (sourceHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.RankOrdinal || sourceHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.Abbreviation)
                {
                    if (foundMatchingTarget == -1)
                    {
                        sourceFormattedNumbers.RemoveAt(s);
                        continue;
                    }
                }

                if (foundMatchingTarget == -1)
                {
                    // This second attempt compares number parts across sides: the target's
                    // SourceNumberPart against the source's TargetNumberPart.
                    foundMatchingTarget = targetFormattedNumbers.FindLastIndex(hit => hit.SourceNumberPart.Equals(sourceHit.TargetNumberPart, StringComparison.OrdinalIgnoreCase));
                }

                if (foundMatchingTarget == -1 && !strictFormatMatching)
                {
                    foundMatchingTarget = targetFormattedNumbers.FindLastIndex(hit => hit.GetText1.FinalView.PlainText.Equals(sourceHit.GetText1.FinalView.PlainText, StringComparison.OrdinalIgnoreCase) || hit.SourceNumberPart.Equals(sourceHit.SourceNumberPart, StringComparison.OrdinalIgnoreCase));
                }

                if (foundMatchingTarget != -1)
                {
                    removeHitPairFromAllLists(sourceHit, targetFormattedNumbers[foundMatchingTarget]);
                }
                else
                {
                    // Reminder-type source hits without a match are discarded silently, so they
                    // never reach the missing-number report.
                    if (sourceHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.PlainTextReminder || sourceHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.NoFormattingReminder)
                    {
                        removeHitPairFromAllLists(sourceHit, null);
                    }
                }
            }

            //iterate through the rest of target hits to find matches for hits with plaintextreminder or noformattingreminder type and remove both source and target hit
            for (int t = targetFormattedNumbers.Count - 1; t >= 0; t--)
            {
                NumberHit targetHit = targetFormattedNumbers[t];
                if (targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.PlainTextReminder || targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.NoFormattingReminder)
                {
                    removeHitPairFromAllLists(null, targetHit);
                }
                else if (targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.RankOrdinal || targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.Abbreviation)
                {
                    targetFormattedNumbers.RemoveAt(t);
                }
            }
        }

        /// <summary>
        /// remove just number type hits which are matching the plain text of other formatted type hits.
        /// Since they will be handled by checkNumberFormats() it will be seen as double entry if they are also handled in removeMatchingJustNumbers()
        /// </summary>
        private void removeMatchingJustNumbers()
        {
            //iterate through source justnumbers and remove the first matching pair of just number source and target
            for (int sourceIndex = sourceJustDigits.Count - 1; sourceIndex >= 0; sourceIndex--)
            {
                // An ordinal exact match is tried first; then a match by numeric value with equal
                // length, for example "01" against "٠١".
                int foundCorrespondingIndex = targetJustDigits.FindLastIndex(h => h.GetText1.FinalView.PlainText.Equals(sourceJustDigits[sourceIndex].GetText1.FinalView.PlainText, StringComparison.Ordinal));

                try
                {
                    if (foundCorrespondingIndex == -1)
                    {
                        foundCorrespondingIndex = findIndexForDifferentDigitNumber(sourceJustDigits[sourceIndex].GetText1.FinalView.PlainText, targetJustDigits);
                    }
                }
                catch
                {
                    foundCorrespondingIndex = -1;
                }

                if (foundCorrespondingIndex != -1)
                {
                    // Each side removes at most one enclosing formatted hit along with the
                    // just-number pair.
                    removeJustNumbersMatchingHit(targetJustDigits[foundCorrespondingIndex], targetFormattedNumbers);
                    removeJustNumbersMatchingHit(sourceJustDigits[sourceIndex], sourceFormattedNumbers);
                    targetJustDigits.RemoveAt(foundCorrespondingIndex);
                    sourceJustDigits.RemoveAt(sourceIndex);
                }
            }
        }

        /// <summary>
        /// remove the source and target hits and their combined hits from the lists.
        /// </summary>
        /// <param name="sourceHit">the single source hit to remove from the sourceFormattedNumbers and sourceJustDigits</param>
        /// <param name="targetHit">the single target hit to remove from the targetFormattedNumbers and targetJustDigits</param>
        private void removeHitPairFromAllLists(NumberHit sourceHit, NumberHit targetHit)
        {
            //remove source hits
            if (sourceHit != null)
            {
                sourceFormattedNumbers.Remove(sourceHit);

                //remove all just numbers which are inside the formatted bounds from the list
                for (int i = sourceJustDigits.Count - 1; i >= 0; i--)
                {
                    NumberHit justnum = sourceJustDigits[i];
                    // The test is on the start position only, so a just-number that starts inside
                    // the hit is removed even if it runs past the hit's end.
                    if (justnum.StartPosInSegment >= sourceHit.StartPosInSegment && justnum.StartPosInSegment < sourceHit.StartPosInSegment + sourceHit.LengthInSegment)
                    {
                        sourceJustDigits.RemoveAt(i);
                    }
                }
            }

            //remove target hits
            if (targetHit != null)
            {
                targetFormattedNumbers.Remove(targetHit);
                var justHits = targetJustDigits.FindAll(hit => hit.StartPosInSegment >= targetHit.StartPosInSegment && hit.StartPosInSegment < targetHit.StartPosInSegment + targetHit.LengthInSegment);
                foreach (var justHit in justHits)
                {
                    targetJustDigits.Remove(justHit);
                }
            }
        }

        /// <summary>
        /// Remove just number type hits which are within the borders of the given hit. 
        /// </summary>
        /// <param name="justNumber">the number which bounds will be checked for containing just numbers</param>
        /// <param name="formattedNumbers">the list to remove just numbers inbetween justnumber</param>
        private void removeJustNumbersMatchingHit(NumberHit justNumber, List<NumberHit> formattedNumbers)
        {
            // Finds the last formatted hit that fully contains the just-number and removes only
            // that one.
            int index = formattedNumbers.FindLastIndex(h => justNumber.StartPosInSegment >= h.StartPosInSegment && justNumber.StartPosInSegment + justNumber.LengthInSegment <= h.StartPosInSegment + h.LengthInSegment);
            if (index != -1)
            {
                formattedNumbers.RemoveAt(index);
            }
        }

        /// <summary>
        /// removes the overlapping hits from the list
        /// </summary>
        /// <param name="hits"></param>
        private void removeOverlappingHits(ref List<NumberHit> hits)
        {
            if (hits == null || hits.Count < 2)
            {
                return;
            }

            NumberHit previousHit = hits[hits.Count - 1];
            for (int i = hits.Count - 2; i >= 0; i--)
            {
                NumberHit hit = hits[i];
                //test segment start pos difference is less than length of new hit
                if (hit.StartPosInSegment > previousHit.StartPosInSegment && hit.StartPosInSegment < previousHit.StartPosInSegment + previousHit.LengthInSegment)
                {
                    //remove the hit which is overlapping with the expected one.
                    bool removeOtherHit = false;
                    if (hit.LengthInSegment > previousHit.LengthInSegment)
                    {
                        removeOtherHit = true;
                    }
                    if (removeOtherHit)
                    {
                        // After removing at i + 1, hits[i] is still the surviving hit, so the
                        // reassignment below stays correct in both branches.
                        hits.RemoveAt(i + 1);
                    }
                    else
                    {
                        hits.RemoveAt(i);
                    }
                }

                previousHit = hits[i];
            }
        }

        /// <summary>
        /// Error is set if the formatted versions of the same numbers are different in source and target hits
        /// </summary>
        /// <param name="ewr">error or warning recorder object</param>
        private void checkNumberFormats(ErrorWarningRecorder ewr, bool numberFormats, bool letterNumberFormats, ImmersiveNumberSettings targetSettings)
        {
            //iterate through the hits in target and check if they occur identically in the source
            for (int i = targetFormattedNumbers.Count - 1; i >= 0; i--)
            {
                NumberHit targetHit = targetFormattedNumbers[i];
                List<NumberHit> formattedMatches = new List<NumberHit>();

                // A direct match uses either the number part or the displayed text. Only if both
                // fail is the digit-based pair search used, and in that case the letter/number
                // checks below become possible.
                NumberHit matchingNumber = sourceFormattedNumbers.Find(hit => hit.SourceNumberPart.Equals(targetHit.SourceNumberPart, StringComparison.OrdinalIgnoreCase) || hit.GetText1.FinalView.PlainText.Equals(targetHit.GetText1.FinalView.PlainText, StringComparison.OrdinalIgnoreCase));
                if (matchingNumber == null)
                {
                    formattedMatches = findHitPair(targetHit, sourceFormattedNumbers, sourceJustDigits);
                }
                else
                {
                    formattedMatches.Add(matchingNumber);
                }

                if (formattedMatches != null && formattedMatches.Count > 0)
                {
                    NumberHit numberHit = formattedMatches[0];
                    if (numberFormats)
                    {
                        bool sourceTargetNumberTypeMismatch = false;
                        // When the target splits digits that the source has as a single grouped or
                        // ungrouped number, the format is reported as wrong.
                        if (targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.SeparatedDigits && formattedMatches.Count == 1)
                        {
                            if (numberHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.WithGrouping || numberHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.NoGrouping)
                            {
                                sourceTargetNumberTypeMismatch = true;
                            }
                        }

                        if (numberHit.IsReallyNumber() && targetHit.IsReallyNumber())
                        {
                            char tc = targetHit.NumberStructure.Sign.CharValue;
                            // A negative sign is reported when it is one of the known negative
                            // signs but not the sign the target language uses.
                            if (NumberSettings.NegativeSigns.Contains(tc) && (tc != targetSettings.NegativeSign))
                            {
                                sourceTargetNumberTypeMismatch = true;
                            }
                        }

                        if (sourceTargetNumberTypeMismatch)
                        {
                            // The suggested replacement is the source number in its converted form
                            // (GetText2), styled like the first character of the target hit.
                            Segment newFormattedSegment = setFormatting(numberHit.GetText2, targetHit.StartPosInSegment);
                            ewr.Add(61, 4, new string[] { targetHit.GetText1.FinalView.PlainText },
                                true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, newFormattedSegment, true, false);

                            removeHitPairFromAllLists(numberHit, targetHit);

                            //remove other hit pairs lying within 
                            for (int match = 1; match < formattedMatches.Count; match++)
                            {
                                removeHitPairFromAllLists(formattedMatches[match], null);
                            }
                        }
                        else// don't handle it as number formatting 
                        {
                            //if numbers become letters and vice versa, let them be handled by formatting letters and numbers.
                            if (matchingNumber == null)
                            {
                                //there isn't a corresponding match, try checkup for the hit pair
                                if (numberHit.NotNumberButNoLetters() && targetHit.NotNumberButNoLetters())
                                {
                                    if (containsSameNumbers(numberHit.GetText1.FinalPlainText, targetHit.GetText1.FinalPlainText))
                                    {
                                        Segment newFormattedSegment = setFormatting(numberHit.GetText1, targetHit.StartPosInSegment);
                                        var formattedMatch = formattedMatches[formattedMatches.Count - 1];
                                        // The source span runs from the first to the last matched
                                        // source hit, so a number that the source splits into
                                        // several parts is quoted whole.
                                        int len = formattedMatch.StartPosInSegment.Value + formattedMatch.LengthInSegment - numberHit.StartPosInSegment.Value;
                                        ewr.Add(68, 4, new string[] { sourceSegment.Subsegment(numberHit.StartPosInSegment, len).FinalView.PlainText, targetHit.GetText1.FinalView.PlainText },
                                            true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, newFormattedSegment, true, false);

                                        removeHitPairFromAllLists(formattedMatches[0], targetHit);

                                        //remove other hit pairs lying within 
                                        for (int match = 1; match < formattedMatches.Count; match++)
                                        {
                                            removeHitPairFromAllLists(formattedMatches[match], null);
                                        }
                                    }
                                }
                            }
                        }

                        //strict number check
                        if (targetSettings.ForceGrouping == true && (numberHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.WithGrouping || numberHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.NoGrouping) && targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.NoGrouping && (!targetSettings.NoGrouping && targetHit.NumberStructure.NumberBody.Length > 3 || NumberTransformer.IsLargeNumber(targetHit.NumberStructure)))
                        {
                            Segment newFormattedSegment = setFormatting(numberHit.GetText2, targetHit.StartPosInSegment);
                            ewr.Add(69, 4, new string[] { targetHit.GetText1.FinalView.PlainText },
                                true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, newFormattedSegment, true, false);

                            removeHitPairFromAllLists(formattedMatches[0], targetHit);

                            //remove other hit pairs lying within 
                            for (int match = 1; match < formattedMatches.Count; match++)
                            {
                                removeHitPairFromAllLists(formattedMatches[match], null);
                            }
                        }
                        else
                        {
                            // The reverse case is a language that does not group small numbers,
                            // where the target has grouped a number that is not large.
                            if (targetSettings.NoGrouping == true && (numberHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.WithGrouping || numberHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.NoGrouping) && targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.WithGrouping && !NumberTransformer.IsLargeNumber(targetHit.NumberStructure))
                            {
                                Segment newFormattedSegment = setFormatting(numberHit.GetText2, targetHit.StartPosInSegment);

                                ewr.Add(61, 4, new string[] { targetHit.GetText1.FinalView.PlainText },
                                    true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, newFormattedSegment, true, false);

                                removeHitPairFromAllLists(formattedMatches[0], targetHit);

                                //remove other hit pairs lying within 
                                for (int match = 1; match < formattedMatches.Count; match++)
                                {
                                    removeHitPairFromAllLists(formattedMatches[match], null);
                                }
                            }
                        }
                    }

                    //number formatting letter type behaviour
                    if (letterNumberFormats && matchingNumber == null)
                    {
                        // Letter/number formatting is reported only without a direct match, when
                        // neither side is a true number, at least one side contains letters, and
                        // the digit counts agree.
                        if (!numberHit.IsReallyNumber() && !targetHit.IsReallyNumber() && (numberHit.ContainsLetters() || targetHit.ContainsLetters()))
                        {
                            if (containsSameNumbers(numberHit.GetText1.FinalPlainText, targetHit.GetText1.FinalPlainText))
                            {
                                Segment newFormattedSegment = setFormatting(numberHit.GetText1, targetHit.StartPosInSegment);
                                var formattedMatch = formattedMatches[formattedMatches.Count - 1];
                                int len = formattedMatch.StartPosInSegment.Value + formattedMatch.LengthInSegment - numberHit.StartPosInSegment.Value;
                                ewr.Add(68, 4, new string[] { sourceSegment.Subsegment(numberHit.StartPosInSegment, len).FinalView.PlainText, targetHit.GetText1.FinalView.PlainText },
                                    true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, newFormattedSegment, true, false);

                                removeHitPairFromAllLists(formattedMatches[0], targetHit);

                                //remove other hit pairs lying within 
                                for (int match = 1; match < formattedMatches.Count; match++)
                                {
                                    removeHitPairFromAllLists(formattedMatches[match], null);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void checkStrictFormats(bool forceGroupingInTarget, ErrorWarningRecorder ewr)
        {
            //iterate through the hits in target and check if the formatting is strictly matching their source counterparts
            NumberHit targetHit;
            for (int i = targetFormattedNumbers.Count - 1; i >= 0; i--)
            {
                targetHit = targetFormattedNumbers[i];

                if (!targetHit.IsReallyNumber()) //strict checks need to be performed on really numbers
                {
                    continue;
                }

                //at this point only really numbers are in the format list
                if (!forceGroupingInTarget && targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.NoGrouping && string.IsNullOrEmpty(targetHit.NumberStructure.Decimals.StoredText))
                {
                    continue;
                }

                List<NumberHit> formattedMatches = findHitPair(targetHit, sourceFormattedNumbers, sourceJustDigits);

                if (formattedMatches == null || formattedMatches.Count == 0)
                {
                    continue;
                }

                NumberHit numberHit = formattedMatches[0];
                if (numberHit == null || !numberHit.IsReallyNumber())
                {
                    continue;
                }

                bool sourceTargetNumberTypeMismatch = false;
                //strict decimal part check
                if (parseDifferentDigits(numberHit.NumberStructure.Decimals.StoredText) != parseDifferentDigits(targetHit.NumberStructure.Decimals.StoredText))
                {
                    sourceTargetNumberTypeMismatch = true;
                }

                if (sourceTargetNumberTypeMismatch)
                {
                    Segment newFormattedSegment = setFormatting(numberHit.GetText2, targetHit.StartPosInSegment);
                    ewr.Add(67, 3,
                        new string[] { numberHit.GetText1.FinalView.PlainText, targetHit.GetText1.FinalView.PlainText },
                        true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, newFormattedSegment, true, false);
                    removeHitPairFromAllLists(numberHit, targetHit);
                }
            }
        }

        /// <summary>
        /// Error if the numbers are mismatched between the segments (plaintext or just numbers)
        /// </summary>
        /// <param name="ewr">error or warning recorder object</param>
        private void checkMismatchedNumbers(ErrorWarningRecorder ewr)
        {
            //keep deleting hit pairs, where source hit has matching target number hits altogether
            for (int s = sourceFormattedNumbers.Count - 1; s >= 0; s--)
            {
                NumberHit sourceHit = sourceFormattedNumbers[s];
                List<NumberHit> foundMatchingTarget = findMatchingNumbersForHit(sourceHit, targetJustDigits);

                if (foundMatchingTarget.Count != 0)
                {
                    removeHitPairFromAllLists(sourceHit, null);
                    foreach (NumberHit target in foundMatchingTarget)
                    {
                        targetJustDigits.Remove(target);
                        removeJustNumbersMatchingHit(target, targetFormattedNumbers);
                    }
                }
            }

            //delete target hit if there is a matching just number in source
            for (int t = targetFormattedNumbers.Count - 1; t >= 0; t--)
            {
                NumberHit targetHit = targetFormattedNumbers[t];
                List<NumberHit> foundMatchingsSource = findMatchingNumbersForHit(targetHit, sourceJustDigits);
                if (foundMatchingsSource.Count != 0)
                {
                    removeHitPairFromAllLists(null, targetHit);
                    foreach (var foundSource in foundMatchingsSource)
                    {
                        sourceJustDigits.Remove(foundSource);
                        removeJustNumbersMatchingHit(foundSource, sourceFormattedNumbers); //just numbers might be hidden by plaintext containing hits. Remove them here.
                    }
                }
            }


            //iterate through the remaining source hits, find their targets and remove from the lists
            bool expectText;
            for (int s = sourceFormattedNumbers.Count - 1; s >= 0; s--)
            {
                NumberHit sourceHit = sourceFormattedNumbers[s];

                expectText = false;
                NumberHit foundCorrespondingTarget;
                // Pairing is by category only, not by value: a numeric source takes the first
                // remaining numeric target, and a textual source takes the first remaining textual
                // target. The pair is reported as a changed number (62).
                if (sourceHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.WithGrouping || sourceHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.NoGrouping)
                {
                    foundCorrespondingTarget = targetFormattedNumbers.Find(hit => (hit.NumberStructure.OriginalGroupType == NumberHit.NumberType.WithGrouping || hit.NumberStructure.OriginalGroupType == NumberHit.NumberType.NoGrouping || hit.NumberStructure.OriginalGroupType == NumberHit.NumberType.SeparatedDigits));
                    if (foundCorrespondingTarget != null)
                    {
                        expectText = true;
                    }
                }
                else
                {
                    foundCorrespondingTarget = targetFormattedNumbers.Find(hit => (hit.NumberStructure.OriginalGroupType != NumberHit.NumberType.WithGrouping && hit.NumberStructure.OriginalGroupType != NumberHit.NumberType.NoGrouping && hit.NumberStructure.OriginalGroupType != NumberHit.NumberType.SeparatedDigits));
                    if (foundCorrespondingTarget != null)
                    {
                        expectText = true;
                    }
                }

                if (expectText)
                {
                    Segment newFormattedSegment = setFormatting(sourceHit.GetText1, foundCorrespondingTarget.StartPosInSegment);
                    ewr.Add(62, 4, new string[] { sourceHit.GetText1.FinalView.PlainText, foundCorrespondingTarget.GetText1.FinalView.PlainText },
                                true, foundCorrespondingTarget.StartPosInSegment, foundCorrespondingTarget.LengthInSegment, targetSegment.GetHashCode(), false, newFormattedSegment, true, false);
                    removeHitPairFromAllLists(sourceHit, foundCorrespondingTarget);
                }
                else//can't find equivalent number in the target hits for this source hit, report error
                {
                    List<NumberHit> foundMatchingTarget = findMatchingNumbersForHit(sourceHit, targetJustDigits);
                    if (foundMatchingTarget.Count != 0)//try a match in justnumber list
                    {
                        removeHitPairFromAllLists(sourceHit, null);
                        foreach (NumberHit target in foundMatchingTarget)
                        {
                            targetJustDigits.Remove(target);
                        }
                    }
                    else//report source without target
                    {
                        // This is the missing-number report (63), anchored in the source segment
                        // because there is no target position.
                        ewr.Add(63, 4, new string[] { sourceHit.GetText1.FinalView.PlainText },
                            true, sourceHit.StartPosInSegment, sourceHit.LengthInSegment, sourceSegment.GetHashCode(), true, null, true, false);
                        removeHitPairFromAllLists(sourceHit, null);
                    }
                }
            }


            //iterate through the remaining targets and report error for the remaining ones
            for (int t = targetFormattedNumbers.Count - 1; t >= 0; t--)
            {
                NumberHit targetHit = targetFormattedNumbers[t];
                // Formatted targets still left have no source counterpart and are reported as
                // extra (64) with an empty suggestion.
                ewr.Add(64, 4, new string[] { targetHit.GetText1.FinalView.PlainText },
                    true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, Segment.Empty, true, false);
                removeHitPairFromAllLists(null, targetHit);
            }

            //remove matching formatted and justnumbers to avoid originally matching segments (if the source and target have the same number but just formatted differently)
            removeMatchingJustNumbers();

            //handle justnumbers only type
            sourceJustDigits.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));
            targetJustDigits.Sort((x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment));

            // Remaining just-numbers are paired by position. The s-th one from the start of the
            // source pairs with the element at foundIndexForTarget. That index stays in place
            // after a removal, so the next target moves into it; pairs are reported as changed
            // (62), and unpaired sources as missing (63).
            int foundIndexForTarget = 0;
            for (int s = sourceJustDigits.Count - 1; s >= 0; s--)
            {
                NumberHit sourceHit = sourceJustDigits[s];
                NumberHit foundMatchingTarget = null;

                if (foundIndexForTarget < targetJustDigits.Count)
                {
                    foundMatchingTarget = targetJustDigits[foundIndexForTarget];
                }

                if (foundMatchingTarget == null)
                {
                    ewr.Add(63, 4, new string[] { sourceHit.GetText1.FinalView.PlainText },
                        true, sourceHit.StartPosInSegment, sourceHit.LengthInSegment, sourceSegment.GetHashCode(), true, null, true, false);
                }
                else
                {
                    Segment newFormattedSegment = setFormatting(sourceHit.GetText1, foundMatchingTarget.StartPosInSegment);
                    ewr.Add(62, 4, new string[] { sourceHit.GetText1.FinalView.PlainText, foundMatchingTarget.GetText1.FinalView.PlainText },
                                true, foundMatchingTarget.StartPosInSegment, foundMatchingTarget.LengthInSegment, targetSegment.GetHashCode(), false, newFormattedSegment, true, false);
                }

                //remove the hits used
                sourceJustDigits.RemoveAt(s);
                if (foundMatchingTarget != null)
                {
                    targetJustDigits.RemoveAt(foundIndexForTarget);
                }
                else
                {
                    foundIndexForTarget++;
                }
            }

            //all left non-formatted numbers in the targetJustDigits are missing from the source, thus let an error be reported.
            for (int t = targetJustDigits.Count - 1; t >= 0; t--)
            {
                NumberHit targetHit = targetJustDigits[t];
                ewr.Add(64, 4, new string[] { targetHit.GetText1.FinalView.PlainText },
                    true, targetHit.StartPosInSegment, targetHit.LengthInSegment, targetSegment.GetHashCode(), false, Segment.Empty, true, false);
                targetJustDigits.RemoveAt(t);
            }
        }

        //check if there are double width digit markers in the target
        private void checkDoubleWidth(ErrorWarningRecorder ewr)
        {
            FormattedString targetFmt = targetSegment.FinalText;
            int i = 0;
            while (i < targetFmt.Length)
            {
                int jump = 1;
                if (targetFmt[i].IsMarker)
                {
                    i++;
                    continue;
                }

                // U+FF10..U+FF19 (65296..65305) are the full-width digits zero to nine; only these
                // trigger the check, while other full-width characters are handled only when they
                // fall inside a hit that contains one.
                if (targetFmt[i].CharValue >= 65296 && targetFmt[i].CharValue <= 65305)
                {
                    // Hit positions are change-tracked positions, so the final-text index has to
                    // be converted before it is compared with hit bounds.
                    CharIndex ctPos = targetSegment.FinalPos2ChangeTrackedPos(i);

                    NumberHit matchingtargetHit = targetFormattedNumbers.Find(h => (h.StartPosInSegment <= ctPos) && (h.StartPosInSegment + h.LengthInSegment > ctPos));

                    if (matchingtargetHit == null)
                    {
                        matchingtargetHit = targetJustDigits.Find(delegate (NumberHit h) { return (h.StartPosInSegment <= ctPos) && (h.StartPosInSegment + h.LengthInSegment > ctPos); });
                    }

                    // A full-width digit that lies outside every recognized hit is skipped and not
                    // reported.
                    if (matchingtargetHit == null)
                    {
                        i++;
                        continue;
                    }

                    string numberText = matchingtargetHit.GetText1.FinalView.PlainText;
                    StringBuilder newTargetHit = new StringBuilder();
                    // Digits with a decimal value become ASCII '0'..'9', so a full-width seven
                    // becomes '7'. Full-width comma (U+FF0C) and full-width full stop (U+FF0E)
                    // become ',' and '.'. Every other non-digit character of the hit is dropped
                    // from the suggestion.
                    foreach (char c in numberText)
                    {
                        if (char.IsNumber(c))
                        {
                            int num = CharUnicodeInfo.GetDecimalDigitValue(c);
                            if (num != -1)
                            {
                                newTargetHit.Append((char)('0' + num));
                            }
                            else
                            {
                                newTargetHit.Append(c);
                            }
                        }
                        else if (c == 0xff0c)
                        {
                            newTargetHit.Append(',');

                        }
                        else if (c == 0xff0e)
                        {
                            newTargetHit.Append('.');
                        }
                    }

                    Segment formattedSegment = Segment.Empty;
                    // The formatting of the first offending character is applied to the whole
                    // suggested replacement, so a hit with mixed formatting is proposed with
                    // uniform formatting.
                    int plainPos = targetSegment.FinalView.PlainTextPosFromFormatted(i);
                    FormattedChar firstChar = targetSegment.FinalView[plainPos];
                    formattedSegment = SegmentBuilder.InsertString(formattedSegment, newTargetHit.ToString(), 0, firstChar.IsFmtBold, firstChar.IsFmtItalic, firstChar.IsFmtUnderline, firstChar.IsFmtSuper, firstChar.IsFmtSub, null);

                    ewr.Add(65, 4, new string[] { numberText },
                        true, matchingtargetHit.StartPosInSegment, matchingtargetHit.LengthInSegment, targetSegment.GetHashCode(), false, formattedSegment, true, false);
                    // Skips ahead to the first character past the end of the hit, so each hit is
                    // reported once.
                    CharIndex hitEnd = matchingtargetHit.StartPosInSegment + matchingtargetHit.LengthInSegment;
                    while (i + jump < targetFmt.Length && targetSegment.FinalPos2ChangeTrackedPos(i + jump) < hitEnd)
                    {
                        jump++;
                    }

                }

                i += jump;
            }
        }

        /// <summary>
        /// returns the matching justNumber list which covers the whole hit.
        /// </summary>
        /// <param name="hit">the numberhit to find in the justnumberlist</param>
        /// <param name="justNumbers">the justnumbers to find combination for the hit</param>
        /// <returns></returns>
        private List<NumberHit> findMatchingNumbersForHit(NumberHit? hit, List<NumberHit>? justNumbers)
        {
            List<NumberHit> foundHits = new List<NumberHit>();
            if (justNumbers == null || justNumbers.Count == 0)
            {
                return foundHits;
            }

            if (hit == null)
            {
                return foundHits;
            }

            string plausibleNumberCombination = hit.GetText1.FinalView.PlainText;
            if (plausibleNumberCombination.Length == 0)
            {
                return foundHits;
            }

            //order just the hits from the start of segment to the end
            justNumbers.Sort((x, y) => x.StartPosInSegment.CompareTo(y.StartPosInSegment));

            int counterplausibleNumber = 0;
            int curhitIndex = 0;
            int numberIndex = 0;
            string? curhit = justNumbers[0].GetText1.FinalView.PlainText;

            bool first = true;

            while (counterplausibleNumber < plausibleNumberCombination.Length)
            {
                if (!char.IsDigit(plausibleNumberCombination[counterplausibleNumber]))
                {
                    counterplausibleNumber++;
                    continue;
                }

                if (curhitIndex >= justNumbers.Count)
                {
                    break;
                }

                bool currentLengthCheck = true;
                // Rejects the current just-number when it cannot fit in the digits still
                // unmatched. The check uses mixed indices, so it is only an approximate bound.
                if ((curhit.Length - counterplausibleNumber) > (plausibleNumberCombination.Length - numberIndex))
                {
                    currentLengthCheck = false;
                }

                //break the loop if numbers don't match
                if (!currentLengthCheck || (numberIndex < curhit.Length && plausibleNumberCombination[counterplausibleNumber] != curhit[numberIndex] && CharUnicodeInfo.GetNumericValue(plausibleNumberCombination[counterplausibleNumber]) != CharUnicodeInfo.GetNumericValue(curhit[numberIndex])))
                {
                    //next hit, is defined in numberIndex
                    if (first == true)
                    {
                        curhitIndex++;
                    }

                    if (curhitIndex < justNumbers.Count)
                    {
                        curhit = justNumbers[curhitIndex].GetText1.FinalView.PlainText;
                    }

                    counterplausibleNumber = 0;
                    first = true;
                    numberIndex = 0;//starting new loop, restart it from zero

                    // Any partial chain is discarded, so a result never mixes just-numbers from
                    // two separate attempts.
                    foundHits.Clear(); //forget previous found numbers and start again
                    continue;
                }
                //all digits are matching, jump one character ahead in both check strings
                else
                {
                    counterplausibleNumber++;
                    numberIndex++;

                    //all the digits of the plausiblenumber are found
                    if (numberIndex >= curhit.Length)
                    {
                        foundHits.Add(justNumbers[curhitIndex]);

                        //restart the number checkups again from the next hit
                        numberIndex = 0;
                        curhitIndex++;

                        first = false;

                        if (curhitIndex < justNumbers.Count)
                        {
                            curhit = justNumbers[curhitIndex].GetText1.FinalView.PlainText;
                        }
                    }
                }
            }

            // If the loop stopped because the just-numbers ran out, some digits of the hit are
            // unmatched, so there is no match.
            if (counterplausibleNumber != plausibleNumberCombination.Length)
            {
                return new List<NumberHit>();
            }

            // A non-zero numberIndex means the last just-number was only partly consumed, so its
            // digits go beyond the hit.
            if (numberIndex != 0)
            {
                return new List<NumberHit>();
            }

            if (foundHits.Count == 0)
            {
                return new List<NumberHit>();
            }

            return foundHits;
        }

        /// <summary>
        /// Returns null when neither a same-digit formatted hit nor a just-number cover is found,
        /// and an empty list for an ordinal-to-ordinal pair. Callers must handle both cases.
        /// </summary>
        private List<NumberHit> findHitPair(NumberHit hit, List<NumberHit> formattedNumbers, List<NumberHit> justNumbers)
        {
            List<NumberHit> foundHits = null;

            NumberHit matchingNumber = formattedNumbers.Find(listhit => hasSameDigits(hit.GetText1.FinalView.PlainText, listhit.GetText1.FinalView.PlainText));
            if (matchingNumber != null)
            {
                foundHits = new List<NumberHit>();

                //handle "1." <-> "1." match first
                if (matchingNumber.NumberStructure.OriginalGroupType == NumberHit.NumberType.RankOrdinal && hit.NumberStructure.OriginalGroupType == NumberHit.NumberType.RankOrdinal)
                {
                    return new List<NumberHit>();
                }
                foundHits.Add(matchingNumber);
                return foundHits;
            }

            //find matching pair from justnumbers
            List<NumberHit> justNumbersMatch = findMatchingNumbersForHit(hit, justNumbers);
            if (justNumbersMatch.Count != 0)
            {
                CharIndex lastNumberEnd = justNumbersMatch[justNumbersMatch.Count - 1].StartPosInSegment + justNumbersMatch[justNumbersMatch.Count - 1].LengthInSegment;
                // Collects every formatted source hit that touches the span of the matched
                // just-numbers. Element 0 after sorting is used as the representative, and the
                // rest are cleared as contained pairs.
                foundHits = formattedNumbers.FindAll(h => (h.StartPosInSegment + h.LengthInSegment >= justNumbersMatch[0].StartPosInSegment) && (h.StartPosInSegment <= lastNumberEnd));
            }

            if (foundHits != null)
            {
                foundHits.Sort((x, y) => x.StartPosInSegment.CompareTo(y.StartPosInSegment));
            }
            return foundHits;
        }

        /// <summary>
        /// Set the formatting of match similar to the formatting of formatBaseSegment starting at formatBasePos.
        /// </summary>
        /// <param name="match">match to get formatted</param>
        /// <param name="formatBaseSegmPos">position of the hit in the original target segment</param>
        /// <returns>the formatted version of the match</returns>
        private Segment setFormatting(Segment match, CharIndex formatBaseSegmPos)
        {
            // The suggestion takes the text of match with the formatting flags of the target
            // character at formatBaseSegmPos applied to every character.
            SegmentBuilder formattedMatch = new SegmentBuilder();
            formattedMatch.Append(match.FinalText);
            formattedMatch.SetFormatingOfAllChars(targetSegment[formatBaseSegmPos].Flags);
            return formattedMatch.ToSegment();
        }

        /// <summary>
        /// check if the two given strings contain the same digits (in the order of appearance, regardless of their locations)
        /// </summary>
        /// <param name="hit1">Text 1 to check</param>
        /// <param name="hit2">Text 2 to check</param>
        /// <returns>true if they are the same, false otherwise</returns>
        private bool hasSameDigits(string hit1, string hit2)
        {
            if (hit1 == null && hit2 == null)
            {
                return true;
            }

            if (hit1 == null)
            {
                return !hit2.Any(c => char.IsDigit(c));
            }

            if (hit2 == null)
            {
                return !hit1.Any(c => char.IsDigit(c));
            }

            if (hit1.Length == 0 && hit2.Length == 0)
            {
                return true;
            }

            string numbers1 = new string(hit1.Where(c => char.IsDigit(c)).ToArray());
            string numbers2 = new string(hit2.Where(c => char.IsDigit(c)).ToArray());

            //compare only the digits
            if (numbers1.CompareTo(numbers2) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Parses a run of decimal digits from any Unicode script into a long; for example "0١٢"
        /// gives 12. Returns -1 on a non-digit or on overflow, so two unparseable inputs compare as
        /// equal to each other.
        /// </summary>
        private long parseDifferentDigits(string numberWithDifferentDigits)
        {
            //trim zeros back, this way the strings can be compared in length and on the number level
            numberWithDifferentDigits = numberWithDifferentDigits.TrimStart('0');

            //could not parse due to the length
            if (numberWithDifferentDigits.Length > 19)
            {
                return -1;
            }

            long sum = 0;
            foreach (char c in numberWithDifferentDigits)
            {
                //can't parse, this is not digit, or number overflow
                if (sum > 922337203685477580)
                {
                    return -1;
                }

                sum *= 10;
                // GetDecimalDigitValue gives -1 for any character that is not a decimal digit,
                // including separators and signs.
                int digitValue = CharUnicodeInfo.GetDecimalDigitValue(c);

                if (digitValue == -1)
                {
                    return -1;
                }

                // Guards the addition itself. For example, with sum at 9223372036854775800 after
                // multiplying, adding 8 would pass long.MaxValue (…807).
                if (sum > long.MaxValue - digitValue)
                {
                    return -1;
                }

                sum += digitValue;
            }

            return sum;
        }

        /// <summary>
        /// Find the number in the list which has the same numeric value as in the "numberToFind" argument, but there might be differences in number formatting style. E.g. 0123 and 123.
        /// </summary>
        /// <param name="numberToFind"></param>
        /// <param name="numbers"></param>
        /// <returns></returns>
        private int findIndexForDifferentDigitNumber(string numberToFind, List<NumberHit> numbers)
        {
            int foundIndex = -1;
            // The search value is parsed once. If it is -1, any same-length candidate that also
            // fails to parse counts as a match.
            long numberToFindLong = parseDifferentDigits(numberToFind);

            for (int i = numbers.Count - 1; i >= 0; i--)
            {
                var numberText = numbers[i].GetText1.FinalView.PlainText;
                if (numberToFind.Length == numberText.Length)
                {
                    long numberLong = parseDifferentDigits(numberText);
                    if (numberToFindLong == numberLong)
                    {
                        foundIndex = i;
                        break;
                    }
                    else
                    {
                        // Reset on a mismatch; the loop keeps scanning toward the start of the
                        // list.
                        foundIndex = -1;
                    }
                }
            }

            return foundIndex;
        }

        /// <summary>
        /// All digits are the same in the two given strings, regardless of their order in the string
        /// </summary>
        /// <param name="number1">the first string containing numbers</param>
        /// <param name="number2">the second string containing numbers</param>
        /// <returns></returns>
        private bool containsSameNumbers(string number1, string number2)
        {
            int[] numberCount1 = new int[10];
            int[] numberCount2 = new int[10];

            string s1 = number1;
            int[] n = numberCount1;
            // The loop runs twice: first over number1 into numberCount1, then it swaps to number2
            // and numberCount2.
            for (int i = 0; i < 2; i++)
            {
                foreach (var c in s1)
                {
                    int value = CharUnicodeInfo.GetDecimalDigitValue(c);
                    if (value != -1)
                    {
                        n[value]++;
                    }
                }
                n = numberCount2;
                s1 = number2;
            }

            return numberCount1.SequenceEqual(numberCount2);
        }

        /// <summary>
        /// Returns a settings object for the specified langugae.
        /// </summary>
        /// <param name="langCode">ISO639-2 language code.</param>
        /// <param name="qaConfig">QA configuration, to get config settings.</param>
        /// <returns>
        /// The language-specific <see cref="ImmersiveNumberSettings"/> object.
        /// </returns>
        private ImmersiveNumberSettings getNumberSettings(string langCode, QAConfigurations qaConfig)
        {
            NumberFormatOptions options = NumberFormatOptions.GetDefaultNumberFormatOptions(langCode);
            // When several overrides share a language code, the last one wins, and the code
            // comparison ignores case.
            foreach (NumberFormatOptions ov in qaConfig.NumberFormatOverrides)
            {
                if (ov.LangCode.Equals(langCode, StringComparison.OrdinalIgnoreCase)) { options = ov; }
            }
            // Both source and target settings are built here. The positional flags (digit '0',
            // false, small-number grouping, forced grouping, true) must follow the constructor's
            // parameter order.
            ImmersiveNumberSettings settings = new ImmersiveNumberSettings(
                langCode,
                options.DecimalSymbol,
                options.NegativeSign,
                options.GetGroupingChar(),
                '0',
                false,
                options.NoGroupingForSmallNumbers(),
                options.ForceGrouping,
                true); //it is not needed techically at the moment, as there is a explicit checking of zeros in the length check.
            return settings;
        }
    }
}
