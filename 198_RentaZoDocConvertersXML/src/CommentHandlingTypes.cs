namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// Describes behaviour of xml importeres regarding to comment tags
    /// </summary>
    public enum CommentHandlingTypes
    {
        /// <summary>
        /// Segmentbreaks will be placed before and after comment tag.
        /// </summary>
        SegmentBreak,
        /// <summary>
        /// Comment tags will be exported as segment splitter tags.
        /// </summary>
        InlineTag,
        /// <summary>
        /// Segmentpart breaks will be placed before and after comment tag. Segment will be stay together.
        /// </summary>
        SegmentPartBreak
    }
}
