namespace RentaZo.DocConverters
{
    /// <summary>
    /// Keeps every relevant data regarding modern comment to slide relations.
    /// </summary>
    public class ModernCommentSlideRelationshipInformation
    {
        /// <summary>
        /// Source slide's name.
        /// </summary>
        public readonly string SlideName;
        /// <summary>
        /// Target comment's name.
        /// </summary>
        public readonly string ModernCommentName;
        /// <summary>
        /// Identifier of the relationship.
        /// </summary>
        public readonly string Id;
        /// <summary>
        /// Creates a ModernCommentRelationshipInformation.
        /// </summary>
        /// <param name="slideName">Source slide name.</param>
        /// <param name="modernCommentName">Target comment's name.</param>
        /// <param name="id">Identifier of the relationship.</param>
        public ModernCommentSlideRelationshipInformation(string slideName, string modernCommentName, string id)
        {
            // SlideName is compared against a file name without extension, so it must be stored
            // the same way to match.
            SlideName = slideName;
            ModernCommentName = modernCommentName;
            Id = id;
        }
    }
}
