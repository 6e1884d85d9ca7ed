/*
 * Narrows the translation memory hits for one segment to the best hit. It adds the best hit
 * flagged for the original segment version when that is a different hit. Trivial inputs come back
 * untouched, fragment hits are rejected with an ArgumentException, and the caller's callback
 * decides whether the best hit is marked ambiguous. The result is built from the two winners that
 * GetBestHits finds in one pass.
 */
using System;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.ProjectOperations
{
    /// <summary>
    /// For internal use only. Can be changed / deleted at any time.
    /// </summary>
    internal static class TMHitLimiter
    {
        public static TMHit[] GetRelevantHitsWithUnambiguityUpdate(
            TMHit[] hits,
            Func<TMHit[], bool> hasOnlyUnambiguous)
        {
            // The callback is checked first, so a null callback throws even when hits is null or
            // empty.
            if (hasOnlyUnambiguous == null)
            {
                throw new ArgumentNullException(nameof(hasOnlyUnambiguous));
            }

            if (hits == null)
            {
                return null;
            }

            if (hits.Length == 0)
            {
                return hits;
            }

            // A lone non-null hit comes back as the same array without consulting the callback, so
            // it is never marked ambiguous.
            if (HasOneNotNullHit(hits))
            {
                return hits;
            }

            var (bestHit, bestHitForOriginalSegmentVersion) = GetBestHits(hits);

            return RelevantHitsWithUnambiguityUpdate(
                hits,
                hasOnlyUnambiguous,
                bestHit,
                bestHitForOriginalSegmentVersion);
        }

        private static (TMHit bestHit, TMHit bestHitForOriginalSegmentVersion) GetBestHits(TMHit[] hits)
        {
            TMHit bestHit = null;
            TMHit bestHitForOriginalSegmentVersion = null;

            foreach (var hit in hits)
            {
                if (hit == null)
                {
                    continue;
                }

                ThrowIfHitIsFragmentHit(hit);
                bestHit = GetBetterHit(hit, bestHit);
                bestHitForOriginalSegmentVersion = GetBetterHitForOriginalSegmentVersion(
                    hit,
                    bestHitForOriginalSegmentVersion);
            }

            return (bestHit, bestHitForOriginalSegmentVersion);
        }

        /// <summary>
        /// Ranks by MatchRate and then by later LastModified. On an exact tie the hit seen first is
        /// kept, because a newer hit must be strictly greater to replace it.
        /// </summary>
        private static TMHit GetBetterHit(TMHit hit, TMHit bestHit)
        {
            bool updating =
                bestHit is null ||
                hit.MatchRate > bestHit.MatchRate ||
                (hit.MatchRate == bestHit.MatchRate && hit.LastModified > bestHit.LastModified);
            return updating ? hit : bestHit;
        }

        private static TMHit GetBetterHitForOriginalSegmentVersion(
            TMHit hit,
            TMHit bestHitForOriginalSegmentVersion)
        {
            // Uses the same ranking, but only among hits with HitForOriginalSegementVersion set,
            // so the result stays null when no hit is flagged.
            bool updating = hit.HitForOriginalSegementVersion &&
                (bestHitForOriginalSegmentVersion is null ||
                hit.MatchRate > bestHitForOriginalSegmentVersion.MatchRate ||
                    (hit.MatchRate == bestHitForOriginalSegmentVersion.MatchRate && hit.LastModified > bestHitForOriginalSegmentVersion.LastModified));
            return updating ? hit : bestHitForOriginalSegmentVersion;
        }

        private static bool HasOneNotNullHit(TMHit[] hits)
        {
            if (hits.Length == 1 && hits[0] != null)
            {
                ThrowIfHitIsFragmentHit(hits[0]);
                return true;
            }

            return false;
        }

        private static TMHit[] RelevantHitsWithUnambiguityUpdate(
            TMHit[] hits,
            Func<TMHit[], bool> hasOnlyUnambiguous,
            TMHit bestHit,
            TMHit bestHitForOriginalSegmentVersion)
        {
            // Results are created with the input array's runtime element type, so an array of a
            // derived hit type keeps that type.
            Type arrayType = hits.GetType().GetElementType();

            if (arrayType is null)
            {
                throw new Exception("Array element type could not be determined.");
            }

            // Reached when every entry is null, including a one-element array that holds null.
            if (bestHit == null)
            {
                return (TMHit[])Array.CreateInstance(arrayType, 0);
            }

            bool hasNoDuplicatedSegment = hasOnlyUnambiguous(hits);

            if (!hasNoDuplicatedSegment)
            {
                // SetAmbiguous acts on the hit object taken from the caller's array, so the change
                // is also visible through the input.
                bestHit.SetAmbiguous();
            }

            // Example: a 95 hit and a 90 hit flagged for the original version give [95, 90]. If
            // the 95 hit is itself flagged, both winners are the same object and the result is
            // [95].
            int resultArrayLength = (bestHitForOriginalSegmentVersion is null) || (bestHit == bestHitForOriginalSegmentVersion) ? 1 : 2;
            TMHit[] results = (TMHit[])Array.CreateInstance(arrayType, resultArrayLength);

            results[0] = bestHit;

            if (resultArrayLength == 2)
            {
                results[1] = bestHitForOriginalSegmentVersion;
            }

            return results;
        }

        private static void ThrowIfHitIsFragmentHit(TMHit hit)
        {
            if (hit.FragmentHit)
            {
                throw new ArgumentException(
                    @"The 'hits' parameter must not contain any fragment hits (as it would be possibly filtered out, but fragment hits are all have to be preserved).");
            }
        }
    }
}
