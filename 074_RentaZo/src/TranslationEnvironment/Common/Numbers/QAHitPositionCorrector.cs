/*
 * Maps each hit's range, measured in the segment's final view, onto the change-tracked text and
 * passes the tracked range and its subsegment to the hit so it can update its own position data.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Lookup;
using Bridarix.Utils;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    internal static class QAHitPositionCorrector
    {
        public static void CorrectQAHitPositions(Segment lookupSegment, List<NumberHit> hits)
        {
            foreach (IPositionTransformableHit hit in hits)
            {
                var trackedRange = lookupSegment.FinalRange2ChangeTrackedRange(IntRange.CreateFromStartLength(hit.StartPosInSegment.Value, hit.LengthInSegment));
                var trackedSubsegment = lookupSegment.Subsegment(trackedRange);
                hit.CorrectPositionRelatedData(trackedRange, trackedSubsegment);
            }
        }
    }
}
