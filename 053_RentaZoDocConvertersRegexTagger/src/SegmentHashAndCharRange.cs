/*
 * Pairs a character range with the segment hash recorded at its creation, so that tagging moves
 * only ranges belonging to that segment.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.RegexTagger
{
    public class SegmentHashAndCharRange
    {
        public CharRange Range { get; set; }
        public int SegmentHashAtCreation { get; set; }

        public SegmentHashAndCharRange(CharRange range, int segmentHashAtCreation)
        {
            this.Range = range;
            this.SegmentHashAtCreation = segmentHashAtCreation;
        }
    }
}
