/*
 * Converts term hit positions between the change-tracked and final plain-text coordinates of a
 * segment when the other side's version is below the track-changes minimum. The server maps hits
 * to plain text and the client maps them back to change-tracked positions. With a null or newer
 * version, hits are returned unchanged. Hits are changed in place, and the same objects are
 * returned.
 */
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Activator.Common;
using RentaZo.Termbase.Common;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.Termbase
{
    public static class TBHitPositionAdapter
    {
        /// <summary>
        /// The middle index j selects the lookup segment, so lookupSegment needs at least as many
        /// elements as every hits[i]. Null rows and cells are skipped.
        /// </summary>
        public static TBHit[][][] CorrectPositionInServer(this TBHit[][][] hits, Segment[] lookupSegment, RentaZoVersion mqVersionOfOtherSide)
        {
            if (hits == null) return null;

            if (mqVersionOfOtherSide != null && !mqVersionOfOtherSide.IsVersionMinimum(ServerMinVersions.TrackChanges))
            {
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i] == null) continue;

                    for (int j = 0; j < hits[i].Length; j++)
                    {
                        if (hits[i][j] == null) continue;

                        // 'j' is the position of the lookupSegment
                        for (int k = 0; k < hits[i][j].Length; k++)
                        {
                            // The single-hit overload repeats the version check, which is already
                            // known to hold here.
                            hits[i][j][k] = CorrectPositionInServer(hits[i][j][k], lookupSegment[j], mqVersionOfOtherSide);
                        }
                    }
                }
            }

            return hits;
        }


        public static TBHit CorrectPositionInServer(this TBHit hit, Segment lookupSegment, RentaZoVersion mqVersionOfOtherSide)
        {
            if (hit == null)
                return null;

            if (mqVersionOfOtherSide != null && !mqVersionOfOtherSide.IsVersionMinimum(ServerMinVersions.TrackChanges))
                hit = convertChangeTrackedToPlainText(hit, lookupSegment);

            return hit;
        }

        public static TBHit CorrectPositionInClient(this TBHit hit, Segment lookupSegment, RentaZoVersion mqVersionOfOtherSide)
        {
            if (hit == null)
                return null;

            if (mqVersionOfOtherSide != null && !mqVersionOfOtherSide.IsVersionMinimum(ServerMinVersions.TrackChanges))
                hit = convertPlainTextToChangeTracked(hit, lookupSegment);

            return hit;
        }

        public static TBHit convertChangeTrackedToPlainText(this TBHit hit, Segment lookupSegment)
        {
            // Maps the hit's span from change-tracked to final plain-text coordinates and writes
            // the new start and length back into the same hit.
            var mappedRange = lookupSegment.ChangeTrackedRange2FinalPlainTextRange(CharRange.CreateFromStartLength(hit.StartPosInSegment, hit.LengthInSegment));
            hit.CorrectPositionInHit(new CharIndex(mappedRange.Start), mappedRange.Length);
            return hit;
        }

        public static TBHit convertPlainTextToChangeTracked(this TBHit hit, Segment lookupSegment)
        {
            // Performs the reverse mapping. Here StartPosInSegment.Value is passed as an int range
            // start, while the other direction passes the index itself.
            var mappedRange = lookupSegment.FinalPlainTextRange2ChangeTrackedRange(IntRange.CreateFromStartLength(hit.StartPosInSegment.Value, hit.LengthInSegment));
            hit.CorrectPositionInHit(mappedRange.Start, mappedRange.Length);
            return hit;
        }
    }
}
