using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Represents basic lookup parameters used when searching the TM/MT system for a translation.
    /// </summary>
    public class BasicLookupParams
    {
        /// <summary>
        /// The segment being looked up; unlike the context segments it is stored exactly as given.
        /// </summary>
        public Segment Segment;

        /// <summary>
        /// Null when the neighbouring segment is locked or has no final markup, so the lookup then
        /// runs without preceding context.
        /// </summary>
        public Segment PrecedingSegment;

        /// <summary>
        /// Null under the same conditions as PrecedingSegment.
        /// </summary>
        public Segment FollowingSegment;

        /// <summary>
        /// The host's (document's) unique ID, used to build up the TREK TM context for CLR.
        /// </summary>
        public string ContextId;
        
        /// <summary>
        /// If set to <c>true</c>, results of the search are checked using the unambiguity check logic.
        /// </summary>
        public bool BestOnly;

        /// <summary>
        /// If set to <c>true</c>, the lookup process creates a unique unambiguous search query instead of the normal query to ensure an "exact match".
        /// </summary>
        public bool UnambiguityCheck;

        /// <summary>
        /// Options of the LSC index to be used for generating alternative queries
        /// </summary>
        public LSCOptions LscOptions;

        /// <summary>
        /// Parameterless constructor kept for serializers; it leaves every field at its default.
        /// </summary>
        protected BasicLookupParams()
        {
            //for serialization
        }

        public BasicLookupParams(
            Segment segment,
            Segment precedingSegment,
            Segment followingSegment,
            string contextID,
            bool bestOnly = false,
            bool unambiguityCheck = false,
            LSCOptions lscOptions = null)
        {
            // Only the context segments are filtered, the query segment itself is taken as passed
            // in.
            Segment = segment;
            
            // Do not allow lookups with locked segments, and do not use them as context segments. Only look at the corners.
            PrecedingSegment = precedingSegment.GetFinalSegmentMarkupOrNull();
            FollowingSegment = followingSegment.GetFinalSegmentMarkupOrNull();

            // Context ID string, it is used by the TM to calculate context entry scoring
            ContextId = contextID;
            BestOnly = bestOnly;
            UnambiguityCheck = unambiguityCheck;
            LscOptions = lscOptions;
        }
    }
}
