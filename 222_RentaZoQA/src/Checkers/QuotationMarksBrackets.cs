/*
 * Checks that quotation marks and brackets in a translated target segment match those in its
 * source segment, and records warnings with problem ids 77 and 86 to 89. For each side,
 * ProcessSegment takes the language's punctuation options and keeps only quote and bracket types.
 * It then calls findMarkPairsInSegment, which scans the text into MarkPair entries (full pairs,
 * lone opens and lone closes) and drops marks the other language does not define. Both entry lists
 * are sorted by position, entries that cancel out are removed in two passes, and the rest are
 * compared from the start of the text to choose one warning per mismatch. The punctuationPairs
 * lookup, filled once in the constructor, says which characters may close which, and isThisAPair
 * reads it when neutral marks are matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using static RentaZo.CoreStructures.CharType;

namespace RentaZo.QA.Checkers
{
    internal class QuotationMarksBrackets : QACheckerBase
    {
        // Quotation marks and apostrophes
        char[] apostrophes = new [] { '\'', '＇', '’', '‚', '‘' };
        /// <summary>
        /// Maps each left character to every character that can close it. It is filled once by
        /// fillPunctuationPairs and read only through getRightPairs.
        /// </summary>
        private System.Linq.Lookup<char, char> punctuationPairs;

        /// <summary>
        /// Registers the five problem ids this checker can report, all with the same changeable
        /// warning severity, and then builds the pair lookup that every later ProcessSegment call
        /// relies on.
        /// </summary>
        public QuotationMarksBrackets(ProblemNameRegistry reg)
        {
            reg.Add(77, QADefaultSeverity.Warning_CanChange);
            reg.Add(86, QADefaultSeverity.Warning_CanChange);
            reg.Add(87, QADefaultSeverity.Warning_CanChange);
            reg.Add(88, QADefaultSeverity.Warning_CanChange);
            reg.Add(89, QADefaultSeverity.Warning_CanChange);
            fillPunctuationPairs();
        }

        /// <summary>
        /// The checker runs only when the QAB flag in the configuration is set.
        /// </summary>
        public override bool Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.CheckForQAB;
        }

        /// <summary>
        /// Runs the whole comparison for one source/target unit. Warnings go to ewr and are
        /// anchored on the target segment, except problem 87, which is anchored on the source
        /// segment and passes true where the others pass false.
        /// </summary>
        public override void ProcessSegment(CheckableUnit unit, QAEnvironment env, ErrorWarningRecorder ewr)
        {
            QAConfigurations qaConfig = env.Config;
            Segment sourceSegment = unit.Source;
            Segment targetSegment = unit.Target;

            Language langSource = env.LanguagePair.Source;
            Language langTarget = env.LanguagePair.Target;

            // An empty target has nothing to compare, so it never produces a warning even when the
            // source contains marks.
            if (targetSegment.FinalView.IsEmptyText)
            {
                return;
            }

            // get quotes brackets for both source and target language
            bool targetHasOverridden = false;
            // The names cross over: targetpo ends up holding the source language's options and
            // sourcepo the target language's, which is why sourceQPMarks is read from targetpo
            // below.
            bool sourceHasOverriden = false;
            PunctuationOptions targetpo = new PunctuationOptions();
            PunctuationOptions sourcepo = new PunctuationOptions();

            // The loop does not stop at the first match, so when several overrides share a
            // language code, the last one in the list wins.
            foreach (PunctuationOptions po in qaConfig.PunctuationOverrides)
            {
                if (po.LangCode.Equals(langSource.LangCode))
                {
                    sourceHasOverriden = true;
                    targetpo = po;
                }
            }

            foreach (PunctuationOptions po in qaConfig.PunctuationOverrides)
            {
                if (po.LangCode.Equals(langTarget.LangCode))
                {
                    targetHasOverridden = true;
                    sourcepo = po;
                }
            }

            // Without an override, the built-in defaults for that language code are used.
            if (!sourceHasOverriden)
            {
                targetpo = PunctuationOptions.GetDefaultPunctuationOptions(langSource.LangCode);
            }
            if (!targetHasOverridden)
            {
                sourcepo = PunctuationOptions.GetDefaultPunctuationOptions(langTarget.LangCode);
            }

            QAPunctuationMark[] sourceQPMarks = targetpo.PunctuationMarks;
            QAPunctuationMark[] targetQPMarks = sourcepo.PunctuationMarks;
            // getQuotesBrackets filters out ordinary punctuation, bullets, ignored marks and
            // symbols, so those characters are never paired or counted.
            List<QAPunctuationMark> sourceQB = getQuotesBrackets(sourceQPMarks);
            List<QAPunctuationMark> targetQB = getQuotesBrackets(targetQPMarks);

            int sourcePairlessOpen;
            int sourcePairlessClose;
            int sourceNumOfPairs;
            // Each side is scanned together with the other side's marks and text. This lets a mark
            // the other language does not define be dropped when the other text also contains that
            // character.
            List<MarkPair> sourcePairsInSegment = findMarkPairsInSegment(sourceSegment.FinalView, sourceQB, targetSegment.FinalView,
                                                                         targetQB, out sourcePairlessOpen, out sourcePairlessClose, out sourceNumOfPairs);

            int targetPairlessOpen;
            int targetPairlessClose;
            int targetNumOfPairs;
            List<MarkPair> targetPairsInSegment = findMarkPairsInSegment(targetSegment.FinalView, targetQB, sourceSegment.FinalView,
                                                                         sourceQB, out targetPairlessOpen, out targetPairlessClose, out targetNumOfPairs);


            // if count of quotes/brackets mark in pairs is not the same is target in source segment
            if (sourcePairsInSegment.Count() != targetPairsInSegment.Count())
            {
                // Problem 77 is raised with no mark position (0, length 0) when the two sides end
                // up with different numbers of entries, counting pairs and lone marks alike. The
                // checks below still run afterwards.
                ewr.AddWarningUsingFinalPosition(targetSegment, 77, 5, null, true, 0, 0, targetSegment.GetHashCode(), false, null, false, false);
            }

            // if every mark is in a pair on both sides, don't need to check further
            if (sourceNumOfPairs == sourcePairsInSegment.Count && targetNumOfPairs == targetPairsInSegment.Count)
            {
                // This is reached when, on both sides, the pair counter equals the number of
                // entries. For example, two built pairs per side give 2 == 2 and 2 == 2, so there
                // is nothing lone to explain.
                return;
            }

            // if both source and target has pairless open and close pairs in same number return, don't need to check further
            if (sourcePairlessOpen == targetPairlessOpen && sourcePairlessClose == targetPairlessClose)
            {
                // Equal lone-open and lone-close counts are accepted even when the characters
                // differ. For example, one stray ( in the source and one stray [ in the target
                // pass here.
                return;
            }

            // compareMarkPairs sorts by descending position, so index Count - 1 holds the entry
            // nearest the start of the text. The backward loops below therefore walk the segment
            // from left to right.
            sourcePairsInSegment.Sort(compareMarkPairs);
            targetPairsInSegment.Sort(compareMarkPairs);

            // First pass: cancel each source entry against the target entry of the same shape and
            // characters that has the highest index, which is the earliest one in the text.
            // Looping from the end keeps the smaller source indexes still to be visited valid
            // after a removal.
            for (int i = sourcePairsInSegment.Count - 1; i >= 0; i--)
            {
                MarkPair smp = sourcePairsInSegment[i];
                int targetIndex = -1;

                if (smp.OnlyOpen)
                {
                    targetIndex = targetPairsInSegment.FindLastIndex(p => p.OnlyOpen && p.OpenMarkInfo.Mark.Mark == smp.OpenMarkInfo.Mark.Mark);
                }
                else if (smp.OnlyClose)
                {
                    targetIndex = targetPairsInSegment.FindLastIndex(p => p.OnlyClose && p.CloseMarkInfo.Mark.Mark == smp.CloseMarkInfo.Mark.Mark);
                }
                else
                {
                    // A full pair cancels only a full pair whose opening and closing characters
                    // both match.
                    targetIndex = targetPairsInSegment.FindLastIndex(p => !p.OnlyClose && !p.OnlyOpen && p.OpenMarkInfo.Mark.Mark == smp.OpenMarkInfo.Mark.Mark && p.CloseMarkInfo.Mark.Mark == smp.CloseMarkInfo.Mark.Mark);
                }

                if (targetIndex != -1)
                {
                    removePairsFromLists(sourcePairsInSegment, i, targetPairsInSegment, targetIndex);
                }
            }

            // Second pass: cancel entries by shape alone, ignoring characters. Full pairs cancel
            // full pairs, lone opens cancel lone opens and lone closes cancel lone closes.
            // Afterwards no shape is present on both sides, which the six warning cases below rely
            // on.
            for (int i = sourcePairsInSegment.Count - 1; i >= 0; i--)
            {
                MarkPair smp = sourcePairsInSegment[i];
                int targetIndex = -1;

                // Pairless together with OnlyOpen identifies the shape, because every entry still
                // in the list has at least one mark.
                targetIndex = targetPairsInSegment.FindLastIndex(p => p.Pairless == smp.Pairless && p.OnlyOpen == smp.OnlyOpen);
                if (targetIndex != -1)
                {
                    removePairsFromLists(sourcePairsInSegment, i, targetPairsInSegment, targetIndex);
                }
            }

            // Every difference cancelled out, so there is nothing to report.
            if (sourcePairsInSegment.Count == 0 && targetPairsInSegment.Count == 0)
            {
                return;
            }


            int index = sourcePairsInSegment.Count - 1;
            int targetPairsIndex = targetPairsInSegment.Count - 1;

            // Pairs the leftovers one to one from the start of the text until either side runs
            // out. Because the remaining shapes differ, each step falls into exactly one of the
            // six cases below.
            for (; index >= 0 && targetPairsIndex >= 0; index--, targetPairsIndex--)
            {
                MarkPair sourceMarkPair = sourcePairsInSegment[index];
                MarkPair targetMarkPair = targetPairsInSegment[targetPairsIndex];

                // If source has a pair of mark and target has only an open or a close mark then the warning will be show in the target segment
                if (!sourceMarkPair.Pairless && targetMarkPair.OnlyClose)
                {
                    // Problem 88: the source has a full pair where the target has only a close, so
                    // that single target character is highlighted with length 1.
                    ewr.AddWarningUsingFinalPosition(targetSegment, 88, 5, new string[] { targetMarkPair.CloseMarkInfo.Mark.Mark.ToString() }, true,
                                                     targetMarkPair.CloseMarkInfo.Position, 1, targetSegment.GetHashCode(), false, null, false, false);
                }
                else if (!sourceMarkPair.Pairless && targetMarkPair.OnlyOpen)
                {
                    // Problem 88 again, this time for a target lone open facing a source full
                    // pair.
                    ewr.AddWarningUsingFinalPosition(targetSegment, 88, 5, new string[] { targetMarkPair.OpenMarkInfo.Mark.Mark.ToString() }, true,
                                                     targetMarkPair.OpenMarkInfo.Position, 1, targetSegment.GetHashCode(), false, null, false, false);
                }
                // If source has open and target has a pair of mark then the warning will be show in the target segment
                else if (sourceMarkPair.OnlyOpen && !targetMarkPair.Pairless)
                {
                    // Problem 86: the source has only a lone open here while the target has a full
                    // pair, so the target's closing character is highlighted.
                    ewr.AddWarningUsingFinalPosition(targetSegment, 86, 5, new string[] { targetMarkPair.CloseMarkInfo.Mark.Mark.ToString() }, true,
                                                     targetMarkPair.CloseMarkInfo.Position, 1, targetSegment.GetHashCode(), false, null, false, false);
                }
                else if (sourceMarkPair.OnlyClose && !targetMarkPair.Pairless)
                {
                    // Problem 86 for a source lone close facing a target full pair, so the
                    // target's opening character is highlighted.
                    ewr.AddWarningUsingFinalPosition(targetSegment, 86, 5, new string[] { targetMarkPair.OpenMarkInfo.Mark.Mark.ToString() }, true,
                                                     targetMarkPair.OpenMarkInfo.Position, 1, targetSegment.GetHashCode(), false, null, false, false);
                }
                // If source has open and target has a close then warning will be show in the target segment
                else if (sourceMarkPair.OnlyOpen && targetMarkPair.OnlyClose)
                {
                    // Problem 89: the lone marks point in opposite directions. The message
                    // receives the target mark first and the source mark second.
                    ewr.AddWarningUsingFinalPosition(targetSegment, 89, 5, new string[] { targetMarkPair.CloseMarkInfo.Mark.Mark.ToString(),
                                                     sourceMarkPair.OpenMarkInfo.Mark.Mark.ToString() }, true,
                                                     targetMarkPair.CloseMarkInfo.Position, 1, targetSegment.GetHashCode(), false, null, false, false);
                }
                else if (sourceMarkPair.OnlyClose && targetMarkPair.OnlyOpen)
                {
                    ewr.AddWarningUsingFinalPosition(targetSegment, 89, 5, new string[] { targetMarkPair.OpenMarkInfo.Mark.Mark.ToString(),
                                                     sourceMarkPair.CloseMarkInfo.Mark.Mark.ToString() }, true,
                                                     targetMarkPair.OpenMarkInfo.Position, 1, targetSegment.GetHashCode(), false, null, false, false);
                }
            }
            // Source entries left once the target list is exhausted. Lone marks are reported on
            // the source segment as problem 87 unless they are apostrophe characters; leftover
            // full pairs produce no warning.
            for (; index >= 0; index--)
            {
                MarkPair sourceMarkPair = sourcePairsInSegment[index];

                if (sourceMarkPair.OnlyOpen && !apostrophes.Contains(sourceMarkPair.OpenMarkInfo.Mark.Mark))
                {
                    ewr.AddWarningUsingFinalPosition(sourceSegment, 87, 5, new string[] { sourceMarkPair.OpenMarkInfo.Mark.Mark.ToString() }, true,
                                                     sourceMarkPair.OpenMarkInfo.Position, 1, sourceSegment.GetHashCode(), true, null, false, false);
                }
                else if (sourceMarkPair.OnlyClose && !apostrophes.Contains(sourceMarkPair.CloseMarkInfo.Mark.Mark))
                {
                    ewr.AddWarningUsingFinalPosition(sourceSegment, 87, 5, new string[] { sourceMarkPair.CloseMarkInfo.Mark.Mark.ToString() }, true,
                                                     sourceMarkPair.CloseMarkInfo.Position, 1, sourceSegment.GetHashCode(), true, null, false, false);
                }
            }

            // Target leftovers are reported as problem 86 with the same apostrophe exemption. At
            // most one of these two tail loops has work, because the loop above ran until one side
            // ran out.
            for (; targetPairsIndex >= 0; targetPairsIndex--)
            {
                MarkPair targetMarkPair = targetPairsInSegment[targetPairsIndex];

                if (targetMarkPair.OnlyOpen && !apostrophes.Contains(targetMarkPair.OpenMarkInfo.Mark.Mark))
                {
                    ewr.AddWarningUsingFinalPosition(targetSegment, 86, 5, new string[] { targetMarkPair.OpenMarkInfo.Mark.Mark.ToString() }, true,
                                                     targetMarkPair.OpenMarkInfo.Position, 1, targetSegment.GetHashCode(), false, null, false, false);
                }
                else if (targetMarkPair.OnlyClose && !apostrophes.Contains(targetMarkPair.CloseMarkInfo.Mark.Mark))
                {
                    ewr.AddWarningUsingFinalPosition(targetSegment, 86, 5, new string[] { targetMarkPair.CloseMarkInfo.Mark.Mark.ToString() }, true,
                                                     targetMarkPair.CloseMarkInfo.Position, 1, targetSegment.GetHashCode(), false, null, false, false);
                }
            }
        }

        /// <summary>
        /// If we find qurates/brackets in the segment and check if there is another match add indexes off this match into a list of MatchInfo
        /// </summary>
        /// <param name="segment">The segment to check in</param>
        /// <param name="definedPunctMarks">Punctuation marks by language</param>
        /// <param name="otherSegment">The other segment on the other side (opposite of the parameter segment)</param>
        /// <param name="otherPunctMarks">Punctuation marks from the opposite language</param>
        /// <param name="pairlessOpenMarks">Count of pairless open marks</param>
        /// <param name="pairlessCloseMarks">Count of pairless close marks</param>
        /// <param name="numberOfPairs">Count of pair marks</param>
        private List<MarkPair> findMarkPairsInSegment(SegmentFinalView segment, List<QAPunctuationMark> definedPunctMarks, SegmentFinalView otherSegment,
                                                      List<QAPunctuationMark> otherPunctMarks, out int pairlessOpenMarks, out int pairlessCloseMarks, out int numberOfPairs)
        {
            // Entries come from a left-to-right scan, then removal of marks undefined on the other
            // side, then a re-pairing pass over the sorted list. The out counters track built
            // pairs, lone opens (including unmatched neutrals) and lone closes.
            List<MarkPair> returnList = new List<MarkPair>();
            // prevMarks is a stack of open marks waiting for a close. prevMarks2 holds neutral
            // marks, which can act as either side, waiting for a partner.
            List<MarkInfo> prevMarks = new List<MarkInfo>();
            List<MarkInfo> prevMarks2 = new List<MarkInfo>();
            pairlessOpenMarks = 0;
            pairlessCloseMarks = 0;
            numberOfPairs = 0;

            for (int j = 0; j < segment.Length; j++)
            {
                // if marker we don't need to anything - quotes brackets cannot be markers
                if (segment[j].IsMarker)
                {
                    continue;
                }

                // A character can match several defined marks with different types, so all matches
                // are collected and resolved together below.
                List<QAPunctuationMark> currentMark = definedPunctMarks.FindAll(m => m.Mark == segment[j].CharValue);

                // if the current mark is not in quotes/brackets marks move on
                if (currentMark.Count == 0)
                {
                    continue;
                }

                // if single apostrophe is between letters move on
                bool skip = false;
                // The apostrophe test needs both neighbours, so a mark at the first or last
                // position is never skipped. A mark is skipped only when neither neighbour is a
                // marker, the previous character is not whitespace or pre-punctuation, and the
                // next is not whitespace or post-punctuation, as in don't. A break leaves the
                // remaining matches unexamined.
                if (j > 0 && j < segment.Length - 1)
                {
                    foreach (QAPunctuationMark qpm in currentMark)
                    {
                        if (apostrophes.Contains(qpm.Mark))
                        {
                            FormattedChar preChar = segment[j - 1];
                            FormattedChar postChar = segment[j + 1];

                            if (postChar.IsMarker)
                            {
                                break;
                            }
                            if (preChar.IsMarker)
                            {
                                break;
                            }
                            if (IsWhitespaceOrPrePunctuation(preChar.CharValue))
                            {
                                break;
                            }
                            if (IsWhitespaceOrPostPunctuation(postChar.CharValue))
                            {
                                break;
                            }
                            skip = true;
                        }
                    }
                }
                if (skip == true)
                {
                    continue;
                }

                char tempMark = segment[j].CharValue;
                bool onlyOpen = false;
                bool onlyClose = false;
                bool neutral = false;
                QAPunctuationMark mark;

                // With a single match, its type decides the role. A type that is none of open,
                // close or neutral leaves all three flags false, and the character is ignored.
                if (currentMark.Count == 1)
                {
                    mark = currentMark[0];

                    if (mark.MarkType == PunctuationMarkTypes.OpenDouble || mark.MarkType == PunctuationMarkTypes.OpenSingle)
                    {
                        onlyOpen = true;
                    }
                    else if (mark.MarkType == PunctuationMarkTypes.CloseDouble || mark.MarkType == PunctuationMarkTypes.CloseSingle)
                    {
                        onlyClose = true;
                    }
                    else if (mark.MarkType == PunctuationMarkTypes.Neutral)
                    {
                        neutral = true;
                    }
                }
                else
                {
                    // With several matches, a neutral entry wins. Matches containing both open and
                    // close types become a synthesized neutral. Matches all of one type take that
                    // type, treated as close unless it is an open type. Mixed open types or mixed
                    // close types become a synthesized double open or double close. Anything else
                    // falls back to the first match, used as neutral.
                    QAPunctuationMark firstM = currentMark.First();
                    QAPunctuationMark m1 = currentMark.FirstOrDefault(m => m.MarkType == PunctuationMarkTypes.Neutral);

                    if (m1 != null)
                    {
                        mark = m1;
                        neutral = true;
                    }
                    else if (currentMark.Any(m => m.MarkType == PunctuationMarkTypes.OpenDouble || m.MarkType == PunctuationMarkTypes.OpenSingle)
                             && currentMark.Any(m => m.MarkType == PunctuationMarkTypes.CloseDouble || m.MarkType == PunctuationMarkTypes.CloseSingle))
                    {
                        mark = new QAPunctuationMark(tempMark, PunctuationMarkTypes.Neutral, SpaceUsage.Always, SpaceUsage.Always);
                        neutral = true;
                    }
                    else if (currentMark.All(m => m.MarkType == firstM.MarkType))
                    {
                        mark = firstM;

                        if (mark.MarkType == PunctuationMarkTypes.OpenSingle || mark.MarkType == PunctuationMarkTypes.OpenDouble)
                        {
                            onlyOpen = true;
                        }
                        else
                        {
                            onlyClose = true;
                        }
                    }
                    else if (currentMark.All(m => m.MarkType == PunctuationMarkTypes.OpenDouble || m.MarkType == PunctuationMarkTypes.OpenSingle))
                    {
                        mark = new QAPunctuationMark(tempMark, PunctuationMarkTypes.OpenDouble, SpaceUsage.Always, SpaceUsage.Never);
                        onlyOpen = true;
                    }
                    else if (currentMark.All(m => m.MarkType == PunctuationMarkTypes.CloseDouble || m.MarkType == PunctuationMarkTypes.CloseSingle))
                    {
                        mark = new QAPunctuationMark(tempMark, PunctuationMarkTypes.CloseDouble, SpaceUsage.Always, SpaceUsage.Always);
                        onlyClose = true;
                    }
                    else
                    {
                        neutral = true;
                        mark = firstM;
                    }
                }

                // A neutral mark first looks for the latest waiting neutral with the same
                // character, or one that lists it as a closer. Failing that, it tries the top open
                // on the stack. With no partner it waits as a neutral. For "a" with straight
                // quotes, the first quote waits in prevMarks2 and the second pairs with it.
                if (neutral)
                {
                    MarkInfo prevMarksLast = prevMarks.Count > 0 ? prevMarks[prevMarks.Count - 1] : null;
                    MarkInfo otherMarkInfo = null;

                    if (prevMarks2.Count > 0)
                    {
                        otherMarkInfo = prevMarks2.FindLast(m => m.Mark.Mark == mark.Mark || isThisAPair(m.Mark.Mark, mark.Mark));
                    }

                    if (otherMarkInfo == null && prevMarksLast != null)
                    {
                        if (prevMarksLast.Mark.Mark == mark.Mark || isThisAPair(prevMarksLast.Mark.Mark, mark.Mark))
                        {
                            otherMarkInfo = prevMarksLast;
                            prevMarks.RemoveAt(prevMarks.Count - 1);
                        }
                    }

                    if (otherMarkInfo == null)
                    {
                        prevMarks2.Add(new MarkInfo(mark, j, OpenClose.Neutral));
                    }
                    else
                    {
                        returnList.Add(new MarkPair(otherMarkInfo, new MarkInfo(mark, j, OpenClose.Neutral)));
                        numberOfPairs++;
                        // Remove does nothing when the partner came from the prevMarks stack,
                        // because that entry was already popped above.
                        prevMarks2.Remove(otherMarkInfo);
                    }
                }
                else if (onlyClose)
                {
                    // A close takes the most recent open regardless of its character, so (
                    // followed by ] still forms a pair. Waiting neutrals are not considered here.
                    if (prevMarks.Count > 0)
                    {
                        returnList.Add(new MarkPair(prevMarks[prevMarks.Count - 1], new MarkInfo(mark, j, OpenClose.Close)));
                        numberOfPairs++;
                        prevMarks.RemoveAt(prevMarks.Count - 1);
                    }
                    else
                    {
                        // With no open waiting, the mark is recorded as a lone close.
                        returnList.Add(new MarkPair(null, new MarkInfo(mark, j, OpenClose.Close)));
                        pairlessCloseMarks++;
                    }
                }
                else if (onlyOpen)
                {
                    prevMarks.Add(new MarkInfo(mark, j, OpenClose.Open));
                }
            }

            // Opens left on the stack and neutrals never matched both become lone opens, and both
            // raise the pairless open count.
            foreach (MarkInfo mInfo in prevMarks)
            {
                returnList.Add(new MarkPair(mInfo, null));
                pairlessOpenMarks++;
            }

            foreach (MarkInfo mInfo in prevMarks2)
            {
                returnList.Add(new MarkPair(mInfo, null));
                pairlessOpenMarks++;
            }

            // This runs before the re-pairing pass, so marks dropped for the other language cannot
            // be joined into new pairs.
            removeUndefinedMarksFromSegmentOnOtherSide(returnList, otherPunctMarks, otherSegment);

            // After this sort, index 0 is the entry nearest the end of the text.
            returnList.Sort(compareMarkPairs);

            // Re-pairing walks from the earliest entry. A lone open or unmatched neutral looks for
            // the closest later lone entry: FindLastIndex searches indexes i - 1 down to 0, and
            // the first hit is the nearest later position. The loop stops at 1 because index 0 has
            // nothing after it.
            for (int i = returnList.Count - 1; i > 0; i--)
            {
                MarkPair m = returnList[i];
                if (m.Pairless && !m.OnlyClose)
                {
                    int newIndex = returnList.FindLastIndex(i - 1, i, mark => mark.OnlyClose || mark.OnlyOpen);
                    if (newIndex != -1)
                    {
                        MarkPair newMarkPair = returnList[newIndex];
                        MarkInfo newMarkInfo = null;
                        bool shouldCreateANewPair = false;

                        // Allowed combinations are a neutral or an open followed by either a later
                        // lone close or a later unmatched neutral. A later ordinary lone open
                        // never qualifies.
                        if (m.OpenMarkInfo.OpenClose == OpenClose.Neutral && newMarkPair.OnlyClose)
                        {
                            shouldCreateANewPair = true;
                        }
                        else if (m.OpenMarkInfo.OpenClose == OpenClose.Neutral && newMarkPair.OnlyOpen && newMarkPair.OpenMarkInfo.OpenClose == OpenClose.Neutral)
                        {
                            shouldCreateANewPair = true;
                        }
                        else if (m.OpenMarkInfo.OpenClose == OpenClose.Open && newMarkPair.OnlyOpen && newMarkPair.OpenMarkInfo.OpenClose == OpenClose.Neutral)
                        {
                            shouldCreateANewPair = true;
                        }
                        else if (m.OpenMarkInfo.OpenClose == OpenClose.Open && newMarkPair.OnlyClose)
                        {
                            shouldCreateANewPair = true;
                        }

                        if (shouldCreateANewPair)
                        {
                            if (newMarkPair.OnlyOpen)
                            {
                                newMarkInfo = newMarkPair.OpenMarkInfo;
                            }
                            else
                            {   // If else is enough because the parent IF conditions.
                                newMarkInfo = newMarkPair.CloseMarkInfo;
                            }

                            shouldCreateANewPair = false;

                            // The characters must be identical or of the same kind per
                            // areSameKind. For example, an OpenSingle and a later lone CloseSingle
                            // join even when their characters differ, while a neutral and a
                            // CloseDouble join only if the characters are equal.
                            if (m.OpenMarkInfo.Mark.Mark == newMarkInfo.Mark.Mark)
                            {
                                shouldCreateANewPair = true;
                            }
                            else if (areSameKind(m.OpenMarkInfo.Mark, newMarkInfo.Mark))
                            {
                                shouldCreateANewPair = true;
                            }

                            if (!shouldCreateANewPair)
                            {
                                continue;
                            }

                            // m is no longer a pairless open. The partner also leaves the count it
                            // was in: a lone close lowers pairlessCloseMarks, and an unmatched
                            // neutral lowers pairlessOpenMarks a second time.
                            pairlessOpenMarks--;
                            if (newMarkInfo.OpenClose == OpenClose.Close)
                            {
                                pairlessCloseMarks--;
                            }
                            else
                            {
                                pairlessOpenMarks--;
                            }

                            MarkPair markPair1;
                            markPair1 = new MarkPair(m.OpenMarkInfo, newMarkInfo);

                            numberOfPairs++;
                            // The new pair takes the partner's slot and m is removed. newIndex is
                            // below i, so removing index i does not shift it.
                            returnList[newIndex] = markPair1;
                            returnList.RemoveAt(i);
                        }
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Helper method for sorting the marks lists in a order we can compare
        /// </summary>
        private int compareMarkPairs(MarkPair m1, MarkPair m2)
        {
            // Orders entries by the position of their opening mark, or by their closing mark when
            // there is none, from largest to smallest. For positions 3 and 10, the entry at 10
            // comes first. Null entries sort last.
            if (m1 == null && m2 == null)
            {
                return 0;
            }
            if (m1 == null && m2 != null)
            {
                return 1;
            }
            if (m1 != null && m2 == null)
            {
                return -1;
            }

            if (m1.OpenMarkInfo != null && m2.OpenMarkInfo != null)
            {
                return m2.OpenMarkInfo.Position.CompareTo(m1.OpenMarkInfo.Position);
            }

            if (m1.OpenMarkInfo == null && m2.OpenMarkInfo != null && m1.CloseMarkInfo != null)
            {
                return m2.OpenMarkInfo.Position.CompareTo(m1.CloseMarkInfo.Position);
            }

            if (m1.OpenMarkInfo != null && m2.OpenMarkInfo == null && m2.CloseMarkInfo != null)
            {
                return m2.CloseMarkInfo.Position.CompareTo(m1.OpenMarkInfo.Position);
            }

            if (m1.CloseMarkInfo != null && m2.CloseMarkInfo != null)
            {
                return m2.CloseMarkInfo.Position.CompareTo(m1.CloseMarkInfo.Position);
            }

            return 0;
        }

        /// <summary>
        /// Used to take all the quotesbracket marks from allMarks and put them into a list, we only need these types of marks for this check.
        /// </summary>
        private List<QAPunctuationMark> getQuotesBrackets(QAPunctuationMark[] allMarks)
        {
            // Keeps every mark whose type is not one of the five excluded types, so open, close
            // and neutral marks pass through along with any other type.
            List<QAPunctuationMark> ret = new List<QAPunctuationMark>();

            foreach (QAPunctuationMark qpm in allMarks)
            {
                if (qpm.MarkType == PunctuationMarkTypes.Bullet)
                {
                    continue;
                }
                if (qpm.MarkType == PunctuationMarkTypes.Punctuation)
                {
                    continue;
                }
                if (qpm.MarkType == PunctuationMarkTypes.PrePunctuation)
                {
                    continue;
                }
                if (qpm.MarkType == PunctuationMarkTypes.Ignored)
                {
                    continue;
                }

                if (qpm.MarkType == PunctuationMarkTypes.Symbol)
                {
                    continue;
                }
                ret.Add(qpm);
            }

            return ret;
        }

        /// <summary>
        /// We need to remove all of the quotesbracket marks from a segment which are not in the other segments marks(in a different language).
        /// For example source is English and target is Hungarian if we find a marks which is in english marks but not Hungarian we need to remove it.
        /// </summary>
        private void removeUndefinedMarksFromSegmentOnOtherSide(List<MarkPair> pairlessMarks, List<QAPunctuationMark> definedMarksOtherSide, SegmentFinalView otherSegment)
        {
            // Walks backwards so that RemoveAt keeps the indexes still to be visited valid.
            // removedPos is shared by every call for this list, so each occurrence of a character
            // in the other segment's plain text justifies removing only one mark.
            int index = pairlessMarks.Count - 1;
            bool[] removedPos = new bool[otherSegment.PlainText.Length];

            for (; index >= 0; index--)
            {
                MarkPair mp = pairlessMarks[index];

                if (mp.OpenMarkInfo != null && shouldRemoveMark(mp.OpenMarkInfo, otherSegment.PlainText, definedMarksOtherSide, ref removedPos))
                {
                    mp.RemoveOpenMark();
                }

                if (mp.CloseMarkInfo != null && shouldRemoveMark(mp.CloseMarkInfo, otherSegment.PlainText, definedMarksOtherSide, ref removedPos))
                {
                    mp.RemoveCloseMark();
                }

                // An entry whose marks were both stripped is dropped, because a MarkPair with
                // neither mark has no meaning for the comparison.
                if (mp.OpenMarkInfo == null && mp.CloseMarkInfo == null)
                {
                    pairlessMarks.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Helper method for removeUndefinedMarksFromSegmentOnOtherSide.
        /// </summary>
        private bool shouldRemoveMark(MarkInfo markInfo, string segmentText, List<QAPunctuationMark> definedMarksOtherSide, ref bool[] removedPos)
        {
            if (markInfo == null)
            {
                return false;
            }

            // A mark defined on the other side is always kept. Otherwise, the first occurrence of
            // its character in the other text that no earlier call has claimed is marked in
            // removedPos, and the mark is removed. With two undefined « here and one « in the
            // other text, only one is removed. With no unclaimed occurrence, the mark is kept.
            if (!definedMarksOtherSide.Any(x => markInfo.Mark.Mark == x.Mark))
            {
                for (int i = 0; i < segmentText.Length; i++)
                {
                    i = segmentText.IndexOf(markInfo.Mark.Mark, i);
                    if (i == -1)
                    {
                        break;
                    }

                    if (!removedPos[i])
                    {
                        removedPos[i] = true;
                        return true;
                    }
                }
            }

            return false;
        }

        private List<char> getRightPairs(char leftMark)
        {
            // Lookup's indexer returns an empty sequence for a character that is not a key, so the
            // result is then an empty list.
            IEnumerable<char> pair = punctuationPairs[leftMark];
            return pair.ToList();
        }

        private bool isThisAPair(char leftMark, char rightMark)
        {
            // The check is directional: it is true only when rightMark is listed as a closer of
            // leftMark, so ( then ) gives true but ) then ( gives false.
            List<char> pairs = getRightPairs(leftMark);

            if (pairs == null)
            {
                return false;
            }

            if (pairs.Contains(rightMark))
            {
                return true;
            }

            return false;
        }

        private void removePairsFromLists
        (List<MarkPair> pairsInSource, int sourceIx, List<MarkPair> pairsInTarget, int targetIx)
        {
            // The source index comes from a backward loop, so removing it leaves the indexes the
            // loop visits next unchanged. The target list is only searched, never iterated, so any
            // target index is fine.
            pairsInSource.RemoveAt(sourceIx);
            pairsInTarget.RemoveAt(targetIx);
        }

        private bool areSameKind (QAPunctuationMark x, QAPunctuationMark y)
        {
            // Identical types match. Otherwise OpenDouble and CloseDouble count as one kind and
            // OpenSingle and CloseSingle as another, so an open double and a close single never
            // match, and a neutral matches only another neutral.
            if (x.MarkType == y.MarkType)
            {
                return true;
            }

            if (x.MarkType == PunctuationMarkTypes.OpenDouble
                || x.MarkType == PunctuationMarkTypes.CloseDouble)
            {
                if (y.MarkType == PunctuationMarkTypes.OpenDouble
                    || y.MarkType == PunctuationMarkTypes.CloseDouble)
                    return true;
            }

            if (x.MarkType == PunctuationMarkTypes.OpenSingle
                || x.MarkType == PunctuationMarkTypes.CloseSingle)
            {
                if (y.MarkType == PunctuationMarkTypes.OpenSingle
                    || y.MarkType == PunctuationMarkTypes.CloseSingle)
                    return true;
            }

            return false;
        }

        // All the quotes and brackets which are relevant in QAB check
        private void fillPunctuationPairs()
        {
            // Several quote styles are listed in both directions, and some left characters have
            // more than one closer, so a key can return several values. Repeated tuples only add
            // repeated values, which does not change what Contains reports.
            List<Tuple<char, char>> lst = new List<Tuple<char, char>>();
            lst.Add(new Tuple<char, char>('"', '"'));
            lst.Add(new Tuple<char, char>('(', ')'));
            lst.Add(new Tuple<char, char>('[', ']'));
            lst.Add(new Tuple<char, char>('{', '}'));
            lst.Add(new Tuple<char, char>('<', '>'));
            lst.Add(new Tuple<char, char>('⟨', '〉'));
            lst.Add(new Tuple<char, char>('‚', '‘'));
            lst.Add(new Tuple<char, char>('«', '»'));
            lst.Add(new Tuple<char, char>('»', '«'));
            lst.Add(new Tuple<char, char>('‘', '’'));
            lst.Add(new Tuple<char, char>('’', '‘'));
            lst.Add(new Tuple<char, char>('‘', '„'));
            lst.Add(new Tuple<char, char>('„', '‘'));
            lst.Add(new Tuple<char, char>('’', '‘'));
            lst.Add(new Tuple<char, char>('‚', '’'));
            lst.Add(new Tuple<char, char>('“', '”'));
            lst.Add(new Tuple<char, char>('”', '“'));
            lst.Add(new Tuple<char, char>('„', '“'));
            lst.Add(new Tuple<char, char>('“', '„'));
            lst.Add(new Tuple<char, char>('„', '”'));
            lst.Add(new Tuple<char, char>('‚', '’'));
            lst.Add(new Tuple<char, char>('〈', '〉'));
            lst.Add(new Tuple<char, char>('《', '》'));
            lst.Add(new Tuple<char, char>('「', '」'));
            lst.Add(new Tuple<char, char>('『', '』'));
            lst.Add(new Tuple<char, char>('【', '】'));
            lst.Add(new Tuple<char, char>('〔', '〕'));
            lst.Add(new Tuple<char, char>('〖', '〗'));
            lst.Add(new Tuple<char, char>('〘', '〙'));
            lst.Add(new Tuple<char, char>('〚', '〛'));
            lst.Add(new Tuple<char, char>('﹙', '﹚'));
            lst.Add(new Tuple<char, char>('﹜', '﹛'));
            lst.Add(new Tuple<char, char>('﹞', '﹝'));
            lst.Add(new Tuple<char, char>('（', '）'));
            lst.Add(new Tuple<char, char>('［', '］'));
            lst.Add(new Tuple<char, char>('｛', '｝'));
            lst.Add(new Tuple<char, char>('｟', '｠'));
            lst.Add(new Tuple<char, char>('｢', '｣'));

            // The result of ToLookup is cast to the concrete Lookup type that the field holds.
            punctuationPairs = (System.Linq.Lookup<char, char>)lst.ToLookup(item => item.Item1, item => item.Item2);
        }

        /// <summary>
        /// Holds info for a mark we found in a segment, the char of the mark including its position in the segment and if it is opening, closing or neutral mark
        /// </summary>
        private class MarkInfo
        {
            public QAPunctuationMark Mark { get; set; }
            /// <summary>
            /// Index of the character within the scanned segment's final view, taken from the scan
            /// loop. The other side's removal step compares it only indirectly, through its own
            /// plain-text positions.
            /// </summary>
            public int Position { get; set; }
            /// <summary>
            /// Neutral records a character that could act as either side. The re-pairing pass reads
            /// this to decide which lone entries may join.
            /// </summary>
            public OpenClose OpenClose;

            public MarkInfo(QAPunctuationMark mark, int pos, OpenClose openorclose)
            {
                this.Mark = mark;
                this.Position = pos;
                this.OpenClose = openorclose;
            }
        }

        /// <summary>
        /// Represents a pair of marks with  their infos, could be only one Open or only one Close these are Pairless MarkPairs
        /// </summary>
        private class MarkPair
        {
            public MarkInfo OpenMarkInfo { get; private set; }
            public MarkInfo CloseMarkInfo { get; private set; }

            /// <summary>
            /// At least one side must be set. The Remove methods can later clear both, and
            /// removeUndefinedMarksFromSegmentOnOtherSide discards entries left in that state.
            /// </summary>
            public MarkPair(MarkInfo openMark, MarkInfo closeMark)
            {
                if (openMark == null && closeMark == null)
                {
                    throw new ArgumentException("Both marks are null.");
                }
                this.OpenMarkInfo = openMark;
                this.CloseMarkInfo = closeMark;
            }

            public bool Pairless
            {
                // An entry with both marks is a full pair, and one with exactly one mark is
                // pairless. Lone neutrals are stored as opens, so OnlyOpen also covers them.
                get { return this.OnlyOpen || this.OnlyClose; }
            }

            public bool OnlyOpen
            {
                get { return this.OpenMarkInfo != null && this.CloseMarkInfo == null; }
            }

            public bool OnlyClose
            {
                get { return this.CloseMarkInfo != null && this.OpenMarkInfo == null; }
            }

            public void RemoveOpenMark()
            {
                this.OpenMarkInfo = null;
            }

            public void RemoveCloseMark()
            {
                this.CloseMarkInfo = null;
            }
        }

        /// <summary>
        /// The role a mark played when recorded: pushed as an open, matched as a close, or handled
        /// as a neutral that may serve as either.
        /// </summary>
        private enum OpenClose
        {
            Open,
            Close,
            Neutral
        }
    }
}
