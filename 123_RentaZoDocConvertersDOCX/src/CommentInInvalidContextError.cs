/*
 * Error or warning record whose only added data is a comment tag id.
 */
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.DOCX
{
    class CommentInInvalidContextError : ErrorWarningData
    {
        /// <summary>
        /// Assigned only by the constructor; the private setter blocks changes from outside the
        /// class.
        /// </summary>
        public int CommentTagId { get; private set; }

        public CommentInInvalidContextError(int commentTagId)
        {
            CommentTagId = commentTagId;
        }
    }
}
