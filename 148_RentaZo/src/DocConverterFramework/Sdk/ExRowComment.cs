using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// A comment that refers to the original character positions in the original
    /// document element (sentence etc). Because the original positions could have 
    /// changed, each positions should be adjusted on export.
    ///
    /// Note that positions may be null, and even if not, they may be invalid.
    /// </summary>
    public sealed class ExRowComment
    {
        /// <summary>
        /// The row comment.
        /// </summary>
        public readonly Comment Comment;
        /// <summary>
        /// Character index within the original document element of the start position
        /// of the document element that the comment refers to.
        /// </summary>
        public readonly CharIndex Start;
        /// <summary>
        /// Length of the text range the comment is pointing to.
        /// </summary>
        public readonly int Length;

        /// <summary>
        /// Creates a new row comment.
        /// </summary>
        /// <param name="comment">The comment.</param>
        /// <param name="start">Start index of the commented text range.</param>
        /// <param name="length">Length of the commented text range.</param>
        public ExRowComment(Comment comment, CharIndex start, int length)
        {
            // Start and Length are stored as given and are not validated here; the class summary
            // says they may be invalid and must be adjusted on export.
            Comment = comment;
            Start = start;
            Length = length;
        }
    }
}
