/*
 * Declares extraction of number hits from one regex match in a tag-free range, using source and
 * target number settings and a repetition checker; unless the optional flag is set, the source
 * format is not inferred from the match.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface INumberHitExtractor
    {
        IEnumerable<INumberHit> GetHitsByRegexMatch(
            Segment sourceSegment,
            NoTagRange ntr,
            Match match,
            NumberHit.NumberType type,
            ImmersiveNumberSettings sourceNumberSettings,
            ImmersiveNumberSettings targetNumberSettings,
            INumberRecognizerRepetitionChecker repetitionChecker,
            bool inferSourceFormatFromMatch = false);
    }
}
