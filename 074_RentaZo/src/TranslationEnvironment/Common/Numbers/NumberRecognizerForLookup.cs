/*
 * Recognizes numbers in a segment for lookup and matching. Lookup routes the work through the
 * change-tracked executer, which calls DoLookup with the segment view it chooses. DoLookup splits
 * the segment into tag-free ranges and runs three kinds of pattern on each range: the shared
 * lookup regexes, a language-dependent alphanumeric pattern, and, for English sources, a
 * zero-fraction pattern. It then reformats the hits for the target, merges numbers joined by "x"
 * into XNumber hits, and resolves overlaps. One repetition checker is shared by all ranges and
 * patterns within a single call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.CoreStructures.Lookup;
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    /// <summary>
    /// This class finds hits matching to source numbers in a segment.
    /// It is used for both matching and lookup.
    /// </summary>
    public class NumberRecognizerForLookup: INumberRecognizer
    {
        private readonly INumberRecognizerRegexes regexes;
        private readonly ISegmentByTagSplitter segmentSplitter;
        private readonly INumberHitExtractor hitExtractor;
        private readonly IChangeTrackedLookupExecuter lookupExecuter;

        /// <summary>
        /// Passed to the lookup executer to choose which view of the segment is searched.
        /// </summary>
        private readonly bool performOnOriginalView;

        public NumberRecognizerForLookup(
            INumberRecognizerRegexes regexes,
            ISegmentByTagSplitter segmentSplitter,
            INumberHitExtractor hitExtractor,
            IChangeTrackedLookupExecuter lookupExecuter,
            bool performOnOriginalView = false)
        {
            this.regexes = regexes;
            this.segmentSplitter = segmentSplitter;
            this.hitExtractor = hitExtractor;
            this.lookupExecuter = lookupExecuter;

            this.performOnOriginalView = performOnOriginalView;
        }

        private NumberLookupPattern BuildEngZeroFractionNumbersPattern(ImmersiveNumberSettings sourceNumberSettings)
        {
            // Only language codes starting with "eng" get the pattern; for any other language null
            // is returned and FindNumbers skips it. A null LanguageCode would throw here.
            if (!sourceNumberSettings.LanguageCode.StartsWith("eng"))
            {
                return null;
            }

            return this.regexes.EngZeroFractionWithMeasurement;
        }

        private static NumberLookupPattern BuildMixedWhateverPattern(ImmersiveNumberSettings sourceNumberSettings)
        {
            string pattern;

            // The pattern is an optional leading run of separators, dashes, digits and letters,
            // one required non-superscript digit, then an optional trailing run. For nonspacing
            // languages, NonSpacingLanguageCharacters are subtracted from both runs so a code does
            // not absorb neighbouring script text.
            if (LanguageData.IsNonspacingLanguage(sourceNumberSettings.LanguageCode))
            {
                pattern
                    = $"{@"[\\/\.,\*"}{NumberLookupPatternConstants.Dashes}{NumberLookupPatternConstants.NumericCharacters}{NumberLookupPatternConstants.Letters}{@"-[" + NumberRecognizerPunctuationConstants.NonSpacingLanguageCharacters + "]]*"}" +
                      $"{NumberLookupPatternConstants.RequisiteNumericCharactersForAlphanumericCodes}" +
                      $"{@"[\\/\.\*"}{NumberLookupPatternConstants.Dashes}{NumberLookupPatternConstants.NumericCharacters}{NumberLookupPatternConstants.Letters}{@"-[" + NumberRecognizerPunctuationConstants.NonSpacingLanguageCharacters + "]]*"}";
            }
            else
            {
                // Same shape without the subtraction. Only the leading class contains ',', so a
                // trailing comma is not absorbed: "AB-12," yields "AB-12". A word made only of
                // letters never matches because a digit is required.
                pattern
                    = $"{@"[\\/\.,\*"}{NumberLookupPatternConstants.Dashes}{NumberLookupPatternConstants.NumericCharacters}{NumberLookupPatternConstants.Letters}]*" +
                      $"{NumberLookupPatternConstants.RequisiteNumericCharactersForAlphanumericCodes}" +
                      $"{@"[\\/\.\*"}{NumberLookupPatternConstants.Dashes}{NumberLookupPatternConstants.NumericCharacters}{NumberLookupPatternConstants.Letters}]*";
            }

            // Hits typed MixedAnything are left unchanged by TransformAllNumbers, so these codes
            // are never reformatted.
            var numberLookupPattern = new NumberLookupPattern(
                new Regex(pattern),
                NumberHit.NumberType.MixedAnything);

            return numberLookupPattern;
        }

        public List<NumberHit> Lookup(
            Segment lookupSegment,
            ImmersiveNumberSettings sourceNumberSettings,
            ImmersiveNumberSettings targetNumberSettings)
        {
            // The delegate captures both settings. The executer's result is copied into a new
            // list.
            return this.lookupExecuter.Lookup(
                    lookupSegment,
                    segment => this.DoLookup(
                        segment,
                        sourceNumberSettings,
                        targetNumberSettings),
                    this.performOnOriginalView)
                .ToList();
        }

        private List<NumberHit> DoLookup(
            Segment lookupSegment,
            ImmersiveNumberSettings sourceNumberSettings,
            ImmersiveNumberSettings targetNumberSettings)
        {
            List<NoTagRange> notags = this.segmentSplitter.SplitByTags(lookupSegment);
            List<NumberHit> hits = this.FindNumbers(
                lookupSegment, notags, sourceNumberSettings, targetNumberSettings);
            // Reformatting must precede GetXNumbers, because X-number text is assembled from each
            // hit's TargetText.
            NumberRecognizerHelper.TransformAllNumbers(hits, targetNumberSettings);
            GetXNumbers(lookupSegment, ref hits);
            NumberRecognizerLookupResultCleaner lookupResultCleaner = new NumberRecognizerLookupResultCleaner();
            // Cleaning runs last so that XNumber hits and the number hits they were built from,
            // which overlap, are resolved by CleanUpOverlappingHits.
            return lookupResultCleaner.CleanUpOverlappingHits(hits);
        }

        private List<NumberHit> FindNumbers(
            Segment segment,
            List<NoTagRange> ranges,
            ImmersiveNumberSettings sourceNumberSettings,
            ImmersiveNumberSettings targetNumberSettings)
        {
            List<NumberHit> hits = new List<NumberHit>();
            NumberLookupPattern mixedWhateverPattern = BuildMixedWhateverPattern(sourceNumberSettings);
            NumberLookupPattern engZeroFractionNumbers = this.BuildEngZeroFractionNumbersPattern(sourceNumberSettings);
            // Created once per call and passed to every pattern and range, so repetition tracking
            // spans the whole segment.
            NumberRecognizerRepetitionChecker repetitionChecker = new NumberRecognizerRepetitionChecker();
            foreach (NoTagRange ntr in ranges)
            {
                // All lookup patterns pass inferSourceFormatFromMatch as true, letting the
                // extractor infer the format from the matched text.
                var lookupHits =
                    this.regexes.LookupRegexes.SelectMany(pattern => NumberRecognizerHelper.PatternToNumberHits(
                        segment,
                        ntr,
                        pattern,
                        sourceNumberSettings,
                        targetNumberSettings,
                        repetitionChecker, this.hitExtractor, true));

                hits.AddRange(lookupHits);

                // Runs on every range after the shared regexes, so its hits follow theirs in the
                // list before cleaning.
                var whateverHits = NumberRecognizerHelper.PatternToNumberHits(
                    segment,
                    ntr,
                    mixedWhateverPattern,
                    sourceNumberSettings,
                    targetNumberSettings,
                    repetitionChecker, this.hitExtractor, true);

                hits.AddRange(whateverHits);
                
                if (engZeroFractionNumbers != null)
                {
                    IEnumerable<NumberHit> engZeroFractionNumbersHits = NumberRecognizerHelper.PatternToNumberHits(
                        segment,
                        ntr,
                        engZeroFractionNumbers,
                        sourceNumberSettings,
                        targetNumberSettings,
                        repetitionChecker, this.hitExtractor, true);

                    hits.AddRange(engZeroFractionNumbersHits);
                }
            }
            return hits;
        }

        private static void GetXNumbers(Segment source, ref List<NumberHit> hits)
        {
            int nextChar;
            // An X-number needs at least two hits in total, so a null or short list is left
            // unchanged.
            if (hits == null || hits.Count < 2)
            {
                return;
            }

            // Get the number hits and sort them so they can be connected if necessary
            var numberHits = hits.FindAll(h => h.NumberStructure.OriginalGroupType == NumberHit.NumberType.Grouped
                                               || h.NumberStructure.OriginalGroupType == NumberHit.NumberType.UnGrouped
                                               || h.NumberStructure.OriginalGroupType == NumberHit.NumberType.Other);
            // Only Grouped, UnGrouped and Other hits take part. Other hits, such as MixedAnything,
            // stay in hits but are never merged.
            numberHits.Sort(NumberHitSorter.CompareHitsAsTheyShouldAppear);

            SegmentBuilder xNumberSb = new SegmentBuilder();
            // True while no chain of "number x number" is open; a lone number without a following
            // x is then discarded.
            bool isCurrentXNumberClosed = true;
            //this is needed because we're building a new segment and we need to know the offset 
            //relative to the original one when some inline tags are prepended to a hit
            //(in that case, the hit is added starting at xNumberSb.Length which is 0 => start position is zero), but 
            //in the original part it does not start at 0 but where these tags begin.
            int tagOffset = 0;
            //The hit currently being merged (to avoid creating overlaps)
            var mergedHitRange = IntRange.Invalid;

            List<NumberHit> xNumberHits = new List<NumberHit>();
            for (int i = 0; i < numberHits.Count; i++)
            {
                NumberHit hit = numberHits[i];
                
                //Exclude hits inside of another one
                if (hit.StartPosInSegment.Value >= mergedHitRange.Start && hit.StartPosInSegment.Value + hit.LengthInSegment <= mergedHitRange.End)
                {
                    continue;
                }
                
                // Remembers the current hit's span, so a later hit lying inside it, such as "234"
                // within "1,234", is skipped at the check above.
                mergedHitRange = IntRange.CreateFromStartLength(hit.StartPosInSegment.Value, hit.LengthInSegment);

                // Position right after the hit, from which tags, whitespace and an x are looked
                // for.
                nextChar = hit.StartPosInSegment.Value + hit.LengthInSegment;
                if (xNumberSb.Length == 0)
                {
                    //Handle prepending tags. This is the first hit.
                    tagOffset = AppendTagsIfAny(
                        xNumberSb,
                        source,
                        hit.StartPosInSegment.Value - 1,
                        backwardsInSource: true);
                }
                else
                {
                    //This is not the first, so there are no more pre-pended tags.
                    isCurrentXNumberClosed = false;
                }

                // Uses the already reformatted target text, not the source characters.
                xNumberSb.AppendFormattedString(hit.TargetText);
                // Between a number and the x, tags, at most one whitespace character and more tags
                // are allowed, and all are copied to the builder.
                nextChar = AppendTagsIfAny(xNumberSb, source, nextChar);
                if (nextChar < source.FinalText.Length && CharType.IsWhiteSpace(source.FinalText[nextChar].CharValue))
                {
                    xNumberSb.AppendFormattedChar(source.FinalText[nextChar]);
                    nextChar++;
                }

                nextChar = AppendTagsIfAny(xNumberSb, source, nextChar);

                // The x is matched case-insensitively. For "10 x 20" the space after "10" is
                // copied, then the 'x' is found at the next position.
                bool xFollows = nextChar < source.FinalText.Length && Char.ToUpper(source.FinalText[nextChar].CharValue) == 'X';
                if (xFollows)
                {
                    xNumberSb.AppendFormattedChar(source.FinalText[nextChar]);
                    nextChar++;

                    nextChar = AppendTagsIfAny(xNumberSb, source, nextChar);

                    if (nextChar < source.FinalText.Length && CharType.IsWhiteSpace(source.FinalText[nextChar].CharValue))
                    {
                        xNumberSb.AppendFormattedChar(source.FinalText[nextChar]);
                        nextChar++;
                    }

                    nextChar = AppendTagsIfAny(xNumberSb, source, nextChar);
                }
                else
                {
                    // With no x and no chain open there is nothing to merge. If a chain is open,
                    // the code falls through and the chain ends with this hit.
                    if (isCurrentXNumberClosed)
                    {
                        //Ignore the current xNumberSb as this isn't anything close to an X-number
                        xNumberSb = new SegmentBuilder();
                        continue;
                    }
                }

                // Another hit must start exactly at nextChar, right after the x, the optional
                // whitespace and the tags. Otherwise the chain cannot continue.
                NumberHit xNumberHit = numberHits.Find(h => h.StartPosInSegment == nextChar);
                // The chain ends on the last hit, on no adjacent hit, or on no x. Otherwise the
                // builder is kept and the next iteration appends the next number.
                if (i == numberHits.Count - 1 || xNumberHit == null || !xFollows)
                {
                    // Recomputes the end of the source span from the current hit and skips
                    // trailing tags without copying them. The source span thus covers those tags
                    // but not a trailing x or space.
                    nextChar = hit.StartPosInSegment.Value + hit.LengthInSegment;
                    nextChar = AppendTagsIfAny(xNumberSb, source, nextChar, skipInTarget: true);
                    // Strips the x and whitespace appended after the final number. A lone number
                    // followed by x with no number after it, such as "5x", still yields an XNumber
                    // hit with text "5".
                    for (int j = xNumberSb.Length - 1; xNumberSb.GetElementAt(j).CharValue == 'x'
                                                       || xNumberSb.GetElementAt(j).CharValue == 'X' ||
                                                       CharType.IsWhiteSpace(xNumberSb.GetElementAt(j).CharValue); j--)
                    {
                        xNumberSb.RemoveAt(j);
                    }

                    Segment xNumber = xNumberSb.ToSegment();
                    // For example, "10 x 20" at position 0 with no tags has tagOffset 0; "20"
                    // starts at 5 with length 2, so nextChar and the length are both 7.
                    int lengthOfSource = nextChar - tagOffset;

                    NumberStructure xNumberStructure = new NumberStructure(
                        xNumber.FinalText,
                        FormattedString.Empty,
                        null,
                        null,
                        FormattedString.Empty,
                        NumberHit.NumberType.XNumber);

                    var sourceSubsegment = source.Subsegment(tagOffset, lengthOfSource);

                    xNumberHits.Add(
                        new NumberHit(
                            sourceSubsegment,
                            xNumber,
                            sourceSubsegment.FinalView.PlainText,
                            xNumber.FinalView.PlainText,
                            (CharIndex) tagOffset,
                            lengthOfSource,
                            xNumberStructure));
                    // Resets the builder so the next hit starts a new chain and its leading tags
                    // are looked for again.
                    xNumberSb = new SegmentBuilder();
                    isCurrentXNumberClosed = true;
                }
            }

            //The XNumber that was created from the hits has to be returned by the method
            hits.AddRange(xNumberHits);

            //The hits (because of the newly added XNumbers) must be sorted again.
            hits.Sort(NumberHitSorter.CompareHitsAsTheyShouldAppear);
        }

        /// <summary>
        /// Forward mode walks consecutive markers from nextChar and appends inline tags with their
        /// flags, or structural tags, unless skipInTarget is set; it returns the first non-marker
        /// index. Backward mode walks left over markers without appending, then appends them
        /// forward in source order and returns the index of the first marker.
        /// </summary>
        private static int AppendTagsIfAny(
            SegmentBuilder sbTarget,
            Segment source,
            int nextChar,
            bool backwardsInSource = false,
            bool skipInTarget = false)
        {
            while (((!backwardsInSource && nextChar < source.FinalView.Length)
                    || (backwardsInSource && nextChar >= 0)) && source.FinalView[nextChar].IsMarker)
            {
                if (!skipInTarget && !backwardsInSource)
                {
                    if (source.FinalView[nextChar].IsInlineTag)
                    {
                        sbTarget.AppendInlineTag(source.FinalView.GetInlineTagAtPos(nextChar), source.FinalView[nextChar].Flags);
                    }
                    else
                    {
                        sbTarget.AppendStructuralTag();
                    }
                }
                if (!backwardsInSource)
                {
                    nextChar++;
                }
                else
                {
                    nextChar--;
                }

            }

            if (!backwardsInSource)
            {
                return nextChar;
            }
            // The forward call re-appends the tags found backwards, so they keep their source
            // order in the builder.
            AppendTagsIfAny(sbTarget, source, nextChar + 1, skipInTarget: skipInTarget);
            return nextChar + 1;
        }
    }
}
