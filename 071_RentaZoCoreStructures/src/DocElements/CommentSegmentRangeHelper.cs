/*
 * Joins the last-seen content of every range owned by one comment into a display segment, and
 * reports whether all of those ranges were created on a segment with the given hash.
 */
using RentaZo.CoreStructures.RowDecorations;
using System;
using System.Collections.Generic;

namespace RentaZo.CoreStructures.DocElements
{
    public static class CommentSegmentRangeHelper
    {
        public static void GetRangeDisplayText(Guid commentGuid, IEnumerable<SegmentRange> ranges, int segmentHash, out bool rangesValid, out Segment rangeText)
        {
            var changeSeen = false;
            // Set once the first owned range is appended, so each later range gets a separator; it
            // also records that at least one range was found.
            var first = false;
            var theRangeText = new SegmentBuilder();

            foreach (var range in ranges)
            {
                if (range.OwnerGuid == commentGuid)
                {
                    if (range.SegmentHashAtCreation != segmentHash)
                        changeSeen = true;
                    if (first)
                        theRangeText.AppendString(" … ");
                    theRangeText.AppendSegment(range.LastSeenRangeContent);
                    first = true;
                }
            }
            if (first)
                rangeText = theRangeText.ToSegment();
            else
                rangeText = Segment.Empty;
            rangesValid = first && !changeSeen;
        }
    }
}
