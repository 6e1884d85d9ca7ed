namespace RentaZo.DocConverters.SRT
{
    /// <summary>
    /// Controls how newlines in segments are handled.
    /// </summary>
    public enum NewlineHandlingMode
    {
        /// <summary>
        /// Newlines are exported as inline tags.
        /// </summary>
        InlineTags,
        /// <summary>
        /// Newlines are exported as inline tags and break segments in document view.
        /// </summary>
        InlineTagsAndBreakSegment,
        /// <summary>
        /// Newlines break segments in document view and are not exported.
        /// </summary>
        BreakSegment,
    }
}
