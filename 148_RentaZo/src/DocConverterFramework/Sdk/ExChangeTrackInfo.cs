using Bridarix.Utils;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Change tracking / revision info.
    /// </summary>
    public class ExChangeTrackInfo
    {
        /// <summary>
        /// Character offset of the start of the changed piece of text.
        /// </summary>
        public int Start;
        /// <summary>
        /// Length of the changed piece of text.
        /// </summary>
        public int Length;
        /// <summary>
        /// Indicates whether the change is a deletion or an insertion.
        /// </summary>
        public bool IsDeletion;
        /// <summary>
        /// The author associated with the change.
        /// </summary>
        public string Author;
        /// <summary>
        /// The time stamp associated with the change.
        /// </summary>
        public TimeStamp TimeStamp;
    }
}
