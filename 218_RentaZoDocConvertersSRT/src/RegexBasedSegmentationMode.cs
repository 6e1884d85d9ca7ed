namespace RentaZo.DocConverters.SRT
{
    /// <summary>
    /// Controls how regex-based segmentation is handled.
    /// </summary>
    public enum RegexBasedSegmentationMode
    {
        /// <summary>
        /// Regexes are used with language rules.
        /// </summary>
        LanguageRules,
        /// <summary>
        /// Regexes are used but no languages rules are applied.
        /// </summary>
        DoNotSegment,
    }
}
