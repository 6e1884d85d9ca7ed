/*
 * Declares two ways to turn a regex match within a segment's tag-free range into number hits: one
 * returns a single hit and the other an enumerable of hits; both take the number type, a decimal
 * character and the target number settings.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface IMatchToNumberHitMaker
    {
        INumberHit MakeNumberHitFromMatch(
            Segment sourceSegment,
            Match match,
            NumberHit.NumberType type,
            NoTagRange noTagRange,
            char sourceDecChar,
            ImmersiveNumberSettings targetNumberSettings);

        IEnumerable<INumberHit> CreateNumberHitFromWordContainingHit(
            Segment sourceSegment,
            Match match,
            NumberHit.NumberType newType,
            NoTagRange ntr,
            char decimalSymbol,
            ImmersiveNumberSettings targetNumberSettings);
    }
}
