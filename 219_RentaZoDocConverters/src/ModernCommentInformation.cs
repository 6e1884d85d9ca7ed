namespace RentaZo.DocConverters
{
    /// <summary>
    /// Keeps every relevant data regarding modern comments that are single paragraphed comments.
    /// Mapping of comment is based on paragraph content analyzis.
    /// </summary>
    public class ModernCommentInformation
    {
        /// <summary>
        /// Name of the commentxxx.xml file where this comment is located.
        /// </summary>
        public string ModernCommentFileName { get; set; }

        /// <summary>
        /// Id of the comment.
        /// </summary>
        public string CmId { get; set; }
        /// <summary>
        /// Text box identifier.
        /// </summary>
        public int SpMkId { get; set; }
        /// <summary>
        /// Character position of the comment in the textbox.
        /// </summary>
        public int TxMkCp { get; set; }
        /// <summary>
        /// Character length of the comment in the textbox.
        /// </summary>
        public int TxMkLen { get; set; }
        /// <summary>
        /// Position of the actual paragraph in the textbox.
        /// </summary>
        public int ContextLen { get; set; }
        /// <summary>
        /// A pre-calculated hash for making comment identification faster.
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// Creates a ModernCommentInformation.
        /// </summary>
        public ModernCommentInformation()
        {
            // Minus one marks "not yet known" for position, length and context; any caller reading
            // these before they are set must treat negative values as absent.
            TxMkCp = -1;
            TxMkLen = -1;
            ContextLen = -1;
            Hash = null;
        }
    }
}
