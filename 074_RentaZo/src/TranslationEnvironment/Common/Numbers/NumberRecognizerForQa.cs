/*
 * Finds numbers for quality checks. It runs the supplied measurement patterns and two entity
 * patterns on each tag-free range of the segment, sharing one repetition checker per call. Hits
 * are reformatted for the target, overlaps are resolved, the list is sorted from the last start
 * position to the first, and QAHitPositionCorrector adjusts positions. Unlike the lookup
 * recognizer, it uses no change-tracked executer and builds no X-numbers.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using System.Text.RegularExpressions;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public class NumberRecognizerForQa : INumberRecognizer
    {
        private readonly ISegmentByTagSplitter segmentSplitter;
        private readonly INumberHitExtractor hitExtractor;

        /// <summary>
        /// Supplied by the factory, which substitutes the default BuildForQA patterns when none are
        /// given.
        /// </summary>
        private readonly IReadOnlyList<NumberLookupPattern> patternsWithMeasurements;

        public NumberRecognizerForQa(
            ISegmentByTagSplitter segmentSplitter,
            INumberHitExtractor hitExtractor,
            IReadOnlyList<NumberLookupPattern> patternsWithMeasurements)
        {
            this.segmentSplitter = segmentSplitter;
            this.hitExtractor = hitExtractor;

            this.patternsWithMeasurements = patternsWithMeasurements;
        }

        /// <summary>
        /// Both patterns are rebuilt on every lookup because the character classes depend on the
        /// source language.
        /// </summary>
        private static List<NumberLookupPattern> BuildEntityPatternsForQA(ImmersiveNumberSettings sourceNumberSettings)
        {
            string encodedEntities = string.Concat(NumberRecognizerPunctuationConstants.EntityCharacters
                .Select(NumberLookupPatternConstants.GetUnicodeCharCodeForRegex));
            string encodedClosing = string.Concat(NumberRecognizerPunctuationConstants.ClosingCharacters
                .Select(NumberLookupPatternConstants.GetUnicodeCharCodeForRegex));

            //EntityEnd: assert that no closing character is right after the found pattern
            string entityEnd = @"(?<![" + encodedClosing + "])";

            //This will be built into the entity pattern again and again. String-concat is fast enough for these short strings.
            string sharedCharactersInPattern = NumberLookupPatternConstants.NumericCharacters + NumberLookupPatternConstants.Letters;
            string inWordCharacters;
            // For nonspacing languages, NonSpacingLanguageCharacters are subtracted from the class
            // so an entity does not extend into adjacent script text.
            if (Languages.LanguageData.IsNonspacingLanguage(sourceNumberSettings.LanguageCode))
            {
                inWordCharacters =
                    $"{@"[" + encodedEntities}{NumberLookupPatternConstants.Dashes}{sharedCharactersInPattern}{@"-[" + NumberRecognizerPunctuationConstants.NonSpacingLanguageCharacters + "]]*"}";
            }
            else
            {
                inWordCharacters =
                    $"{@"[" + encodedEntities}{NumberLookupPatternConstants.Dashes}{sharedCharactersInPattern}]*";
            }

            // An optional run of entity, dash, digit and letter characters, one required
            // non-superscript digit, and another run. The closing negative lookbehind checks that
            // the last matched character is not a closing character.
            var entityPattern = $"{inWordCharacters}" +
                                $"{NumberLookupPatternConstants.RequisiteNumericCharactersForAlphanumericCodes}" +
                                $"{inWordCharacters}" +
                                $"{entityEnd}";

            //BeforeOpeningParentheses: assert that there is an opening parentheses before the entity
            string beforeOpeningParentheses = @"(?<=\()";
            // The lookbehind and lookahead require parentheses around the entity without including
            // them in the match, so "(A12)" yields "A12".
            string afterClosingParentheses = @"(?=\))";
            string parenthesedEntityPattern = $"{beforeOpeningParentheses}{entityPattern}{afterClosingParentheses}";

            NumberLookupPattern entityLookupPattern = new NumberLookupPattern(
                new Regex(entityPattern),
                NumberHit.NumberType.MixedAnything);

            NumberLookupPattern parenthesedLookupPattern = new NumberLookupPattern(
                new Regex(parenthesedEntityPattern),
                NumberHit.NumberType.MixedAnything);

            // The parenthesized pattern comes first, so for each range its hits are produced
            // before those of the plain entity pattern.
            return new List<NumberLookupPattern>(2) {parenthesedLookupPattern, entityLookupPattern};
        }

        public List<NumberHit> Lookup(
            Segment lookupSegment,
            ImmersiveNumberSettings sourceNumberSettings,
            ImmersiveNumberSettings targetNumberSettings)
        {
            List<NoTagRange> notags = this.segmentSplitter.SplitByTags(lookupSegment);

            List<NumberHit> hits = this.FindQANumbers(
                lookupSegment, notags, sourceNumberSettings, targetNumberSettings);
            NumberRecognizerHelper.TransformAllNumbers(hits, targetNumberSettings);
            NumberRecognizerLookupResultCleaner lookupResultCleaner = new NumberRecognizerLookupResultCleaner();
            List<NumberHit> list = lookupResultCleaner.CleanUpOverlappingHits(hits);
            // Compares y to x, giving descending start positions, so hits later in the segment
            // come first.
            list.Sort((NumberHit x, NumberHit y) => 
                y.StartPosInSegment.CompareTo(x.StartPosInSegment));
            
            // The correction runs on the sorted, cleaned list and changes the hits in place.
            QAHitPositionCorrector.CorrectQAHitPositions(lookupSegment, list);
            return list;
        }

        private List<NumberHit> FindQANumbers(
            Segment segment,
            List<NoTagRange> ranges,
            ImmersiveNumberSettings sourceNumberSettings,
            ImmersiveNumberSettings targetNumberSettings)
        {
            List<NumberHit> hits = new List<NumberHit>();
            List<NumberLookupPattern> entityPatterns = BuildEntityPatternsForQA(sourceNumberSettings);
            NumberRecognizerRepetitionChecker repetitionChecker = new NumberRecognizerRepetitionChecker();
            foreach (NoTagRange ntr in ranges)
            {
                // inferSourceFormatFromMatch keeps its default of false here, unlike the lookup
                // recognizer.
                var measurementHits = this.patternsWithMeasurements.SelectMany(pattern => NumberRecognizerHelper.PatternToNumberHits(
                        segment,
                        ntr,
                        pattern,
                        sourceNumberSettings,
                        targetNumberSettings,
                        repetitionChecker, this.hitExtractor));

                hits.AddRange(measurementHits);

                var entityHits = entityPatterns.SelectMany(pattern => NumberRecognizerHelper.PatternToNumberHits(
                        segment,
                        ntr,
                        pattern,
                        sourceNumberSettings,
                        targetNumberSettings,
                        repetitionChecker, this.hitExtractor));

                hits.AddRange(entityHits);
            }
            return hits;
        }
    }
}
