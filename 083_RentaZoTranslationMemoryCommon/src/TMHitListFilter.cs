using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common
{
    public class TMHitListFilter
    {
        /// <summary>
        /// Filters the hit array based on the ambiguous hits drop rules:
        /// If there are exact (100) hits with identical matchrate but different targets and no near exact (101) hit,
        /// or there are near exact hits with different targets, an empty array is returned.
        /// Otherwise the array is returned unchanged.
        /// </summary>
        /// <param name="hits">The hit array to be filtered.</param>
        /// <returns>The filtered hit array.</returns>
        public static TMHit[] DropAmbiguousHits(TMHit[] hits)
        {
            bool existsAmbiguousExactHit = false;
            bool existsAmbiguousExactAndNearExactHit = false;
            bool existsNearExactHit = false;

            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i] == null || hits[i].MatchRate < 100)
                {
                    continue;
                }
                if (hits[i].MatchRate == 101)
                {
                    existsNearExactHit = true;
                }
                // Compares against every earlier hit only, so each pair is tested once.
                for (int j = 0; j < i; j++)
                {
                    if (hits[j] != null && hits[i].MatchRate == hits[j].MatchRate && !Segment.Equals(hits[i].TargetSegment, hits[j].TargetSegment))
                    {
                        if (hits[i].MatchRate == 100)
                        {
                            existsAmbiguousExactHit = true;
                        }
                        else if (hits[i].MatchRate == 101)
                        {
                            existsAmbiguousExactAndNearExactHit = true;
                        }
                    }
                }
            }

            // The test runs once every hit is seen, so a 101 hit later in the array still keeps
            // ambiguous exact hits before it.
            if ((existsAmbiguousExactHit && !existsNearExactHit) || existsAmbiguousExactAndNearExactHit)
            {
                hits = new TMHit[0];
            }

            return hits;
        }

    }
}
