/*
 * Finds every maximal run of Unicode digits in a segment and reports each run as a JustDigits hit
 * whose target text is the same digits. The segment is split into tag-free ranges and each range
 * is matched separately. Each match position is mapped back to segment coordinates to cut the
 * source subsegment. Hit positions are then adjusted by QAHitPositionCorrector. Number settings
 * are accepted but never read.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Lookup;
using Bridarix.Utils;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    /// <summary>
    /// This class finds hits matching "digits" in a source segment.
    /// </summary>
    public class NumberRecognizerForDigits : INumberRecognizer
    {
        private ISegmentByTagSplitter segmentSplitter;
        public NumberRecognizerForDigits(
            ISegmentByTagSplitter segmentSplitter)
        {
            this.segmentSplitter = segmentSplitter;
        }

        public List<NumberHit> Lookup(
            Segment lookupSegment,
            ImmersiveNumberSettings sourceNumberSettings,
            ImmersiveNumberSettings targetNumberSettings)
        {
            // Matching runs on each range's plain text, so match indexes are relative to that
            // range and must be offset by its StartPos.
            List<NoTagRange> notags = this.segmentSplitter.SplitByTags(lookupSegment);
            var hits = LookupSimpleNumbers(lookupSegment, notags);
            // Positions are corrected only after all hits are collected, and the corrector works
            // on the list in place.
            QAHitPositionCorrector.CorrectQAHitPositions(lookupSegment, hits);
            return hits;
        }

        private static List<NumberHit> LookupSimpleNumbers(Segment lookupSegment, List<NoTagRange> ranges)
        {
            // The regex is compiled on every call. \p{N}+ takes maximal runs with no separators,
            // so "1.5" gives two hits, "1" and "5", and "12a34" gives "12" and "34".
            Regex digitPatternExpression = new Regex(NumberLookupPatternConstants.NumericCharacters + "+");
            List<NumberHit> numberHitList = new List<NumberHit>();
            foreach (NoTagRange noTagRange in ranges)
            {
                MatchCollection matchCollection = digitPatternExpression.Matches(noTagRange.RangeText.ToString());
                foreach (Match match in matchCollection)
                {
                    FormattedString targetText = MatchToNumberHitMaker.BuildSubSegmentFromMatch(match, noTagRange.RangeText, 0).FinalText;
                    // The range start plus the match index gives a plain-text position; for
                    // example, a range at 5 and a match at index 2 give 7. It is then converted to
                    // final-view coordinates, which count tags, and used for both the subsegment
                    // and the hit's start and length.
                    IntRange orInvalid = lookupSegment.FinalPlainTextRange2FinalRange(IntRange.CreateFromStartLength(noTagRange.StartPos + match.Index, match.Value.Length));
                    // The structure carries the digits as its text with empty prefix and suffix
                    // parts, typed JustDigits.
                    INumberStructure numberStructure = new NumberStructure(targetText, FormattedString.Empty, null, null, FormattedString.Empty, NumberHit.NumberType.JustDigits);
                    Segment subsegment = lookupSegment.Subsegment(orInvalid.Start, orInvalid.Length);
                    NumberHit numberHit = new NumberHit(
                        subsegment,
                        SegmentBuilder.CreateFromString(match.Value),
                        subsegment.FinalView.PlainText,
                        match.Value,
                        (CharIndex) orInvalid.Start,
                        orInvalid.Length,
                        numberStructure);
                    numberHitList.Add(numberHit);
                }
            }
            return numberHitList;
        }
    }
}
