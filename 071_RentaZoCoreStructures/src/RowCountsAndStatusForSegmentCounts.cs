/*
 * A plain value struct of one row's source word and character counts, lock flag and translation
 * state, for simple word counts.
 */
namespace RentaZo.CoreStructures
{
    /// <summary>
    /// For SimpleWordCount
    /// </summary>
    public struct RowCountsAndStatusForSegmentCounts
    {
        public int SourceWordCount;
        public int SourceCharCount;
        public bool Locked;
        /// <summary>
        /// A ushort, the same type as RowDecoration.TranslationState.
        /// </summary>
        public ushort TranslationState;
    }
}
