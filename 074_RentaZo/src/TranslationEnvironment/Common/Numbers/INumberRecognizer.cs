/*
 * Declares a lookup that returns the number hits found in a segment, given source and target
 * number settings.
 */
using RentaZo.CoreStructures;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface INumberRecognizer
    {
        List<NumberHit> Lookup(
            Segment lookupSegment,
            ImmersiveNumberSettings sourceNumberSettings,
            ImmersiveNumberSettings targetNumberSettings);
    }
}
