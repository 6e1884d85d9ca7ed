/*
 * Get-only holder for a fuzzy hit's sanitized source and target segments and its match rate; the
 * target can be null.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project.ProjectOperations.AGT
{
    internal class SanitationTranslationPairs
    {
        public Segment Source { get; }

        public Segment Target { get; }

        public int MatchRate { get; }

        public SanitationTranslationPairs(Segment source, Segment target, int matchRate)
        {
            Source = source;
            Target = target;
            MatchRate = matchRate;
        }
    }
}
