/*
 * Holds one segment to look up, the segments before and after it, and a context id, all fixed once
 * by the constructor.
 */
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common
{
    public class BatchLookupItem
    {
        public readonly Segment Segment;
        public readonly Segment PrecedingSegment;
        public readonly Segment FollowingSegment;
        public readonly string ContextId;

        /// <summary>
        /// Stores each argument as given, with no null checks or copying.
        /// </summary>
        public BatchLookupItem(Segment segment, Segment precedingSegments, Segment followingSegments, string context)
        {
            this.Segment = segment;
            this.PrecedingSegment = precedingSegments;
            this.FollowingSegment = followingSegments;
            this.ContextId = context;
        }
    }
}
