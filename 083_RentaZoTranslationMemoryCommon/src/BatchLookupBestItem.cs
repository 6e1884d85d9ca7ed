using RentaZo.CoreStructures;
using RentaZo.Languages;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Represents the input of the best enabled language pair for each query component.
    /// </summary>
    public class BatchLookupBestItem
    {
        /// <summary>
        /// The query segment.
        /// </summary>
        public readonly Segment Segment;

        /// <summary>
        /// Preceding context segment.
        /// </summary>
        public readonly Segment PrecedingSegment;

        /// <summary>
        /// Following context segment.
        /// </summary>
        public readonly Segment FollowingSegment;

        /// <summary>
        /// The host's (document's) unique ID, used to build up the TREK TM context for CLR.
        /// </summary>
        public readonly string ContextId;

        /// <summary>
        /// One item of a batch lookup; the context segments are reduced the same way as in
        /// BasicLookupParams.
        /// </summary>
        public BatchLookupBestItem(
            Segment segment,
            Segment precedingSegments,
            Segment followingSegments,
            string context)
        {
            // Stored as given; no check is made here.
            Segment = segment;

            // Do not allow lookups with locked segments, and do not use them as context segments. Only look at the corners.
            PrecedingSegment = precedingSegments.GetFinalSegmentMarkupOrNull();
            FollowingSegment = followingSegments.GetFinalSegmentMarkupOrNull();

            // Passed through unchanged; may be null.
            ContextId = context;
        }
    }
}
