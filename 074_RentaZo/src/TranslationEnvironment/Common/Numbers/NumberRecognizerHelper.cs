/*
 * Shared steps used by the lookup and QA recognizers. PatternToNumberHits turns the regex matches
 * of one pattern in one tag-free range into number hits through the hit extractor.
 * TransformAllNumbers reformats the hits in place for the target number settings.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;
using System.Text.RegularExpressions;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    internal static class NumberRecognizerHelper
    {
        public static IEnumerable<NumberHit> PatternToNumberHits(
            Segment segment,
            NoTagRange ntr,
            NumberLookupPattern pattern,
            ImmersiveNumberSettings sourceNumberSettings,
            ImmersiveNumberSettings targetNumberSettings,
            INumberRecognizerRepetitionChecker repetitionChecker,
            INumberHitExtractor hitExtractor,
            bool inferSourceFormatFromMatch = false)
        {
            // Matching runs on the range's plain text, so match positions are range-relative; the
            // extractor receives the range to map them into the segment.
            var matches = pattern
                .Pattern.Matches(ntr.RangeText.ToString())
                .OfType<Match>();

            // Evaluation is deferred until the caller enumerates the result. A match may yield
            // several hits, and any null hits from the extractor are dropped.
            var hits = matches
                .SelectMany(match => hitExtractor.GetHitsByRegexMatch(
                    segment,
                    ntr,
                    match,
                    pattern.NumberType,
                    sourceNumberSettings,
                    targetNumberSettings,
                    repetitionChecker,
                    inferSourceFormatFromMatch))
                .Where(hit => hit != null)
                .Cast<NumberHit>();

            return hits;
        }
        /// <summary>
        /// Changes the hits in place. Symbols and MixedAnything hits are never changed, and nothing
        /// is changed when FormatNumbers is false.
        /// </summary>
        public static void TransformAllNumbers(List<NumberHit> hits, ImmersiveNumberSettings numberSettings)
        {
            foreach (NumberHit nh in hits)
            {
                if (nh.NumberStructure.OriginalGroupType != NumberHit.NumberType.Symbols
                    && nh.NumberStructure.OriginalGroupType != NumberHit.NumberType.MixedAnything
                    && numberSettings.FormatNumbers)
                {
                    NumberTransformer.TransformNumberInHit(nh, numberSettings);
                }
            }
        }
    }
}
