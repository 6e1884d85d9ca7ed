/*
 * Forwards two segments and a language to the TM engine's fuzzy score, casting the result to uint.
 */
using RentaZo.CoreStructures;

using RentaZo.TMEngineWrapper;

namespace RentaZo.Project
{
    public class SegmentComparer
    {
        public static uint CalculateFuzzyScore(Segment source, Segment target, string language)
        {
            return (uint)RentaZo.TMEngineWrapper.TranslationMemory.CalculateFuzzyScore(source, target, language);
        }
    }
}
