using RentaZo.CoreStructures;

namespace RentaZo.Project.ProjectOperations.AGT
{
    /// <summary>
    /// Data arguments for lookup.
    /// </summary>
    public class LookupCommonData
    {
        /// <summary>
        /// Gets or sets the source segment to be searched.
        /// </summary>
        public Segment SourceSegment { get; set; }

        /// <summary>
        /// Gets or sets the preceding segment.
        /// </summary>
        public Segment PrecendingSegment { get; set; }

        /// <summary>
        /// Gets or sets the following segment.
        /// </summary>
        public Segment FollowingSegment { get; set; }

        /// <summary>
        /// Gets or sets the Id of the context in which the search is performed. Providing this
        /// can help find context dependent matches.
        /// Context ID is a document-level property.
        /// </summary>
        public string ContextId { get; set; }
    }
}
