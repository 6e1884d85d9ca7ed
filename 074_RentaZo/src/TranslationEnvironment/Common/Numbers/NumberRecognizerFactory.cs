/*
 * Creates the three recognizer variants from one set of injected collaborators. Each Create call
 * returns a new recognizer, so recognizers share the services but keep no state with each other.
 * QA recognizers take measurement patterns, digit recognizers need only the tag splitter, and
 * lookup recognizers also get the regexes and the change-tracked executer.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Lookup;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public class NumberRecognizerFactory : INumberRecognizerFactory
    {
        private INumberRecognizerRegexes regexes;
        private ISegmentByTagSplitter segmentSplitter;
        private INumberHitExtractor hitExtractor;
        private IChangeTrackedLookupExecuter lookupExecuter;

        public NumberRecognizerFactory(
            INumberRecognizerRegexes regexes,
            ISegmentByTagSplitter segmentSplitter,
            INumberHitExtractor hitExtractor,
            IChangeTrackedLookupExecuter lookupExecuter)
        {
            this.regexes = regexes;
            this.segmentSplitter = segmentSplitter;
            this.hitExtractor = hitExtractor;
            this.lookupExecuter = lookupExecuter;
        }

        public INumberRecognizer CreateForQa(IReadOnlyList<NumberLookupPattern> patterns)
        {
            // A null pattern list falls back to the patterns from BuildForQA(null, ""), so callers
            // can omit patterns.
            return new NumberRecognizerForQa(this.segmentSplitter, this.hitExtractor,
                patterns ?? NumberLookupPatternBuilder.BuildForQA(null, ""));
        }

        public INumberRecognizer CreateForDigits()
        {
            return new NumberRecognizerForDigits(this.segmentSplitter);
        }

        public INumberRecognizer CreateForLookup(bool performOnOriginalView = false)
        {
            // performOnOriginalView is only forwarded; the recognizer hands it to the lookup
            // executer.
            return new NumberRecognizerForLookup(this.regexes, this.segmentSplitter, this.hitExtractor, this.lookupExecuter, performOnOriginalView);
        }
    }
}
