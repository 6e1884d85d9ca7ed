namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// enum to show position of a paragraph part within an index entry field paragraph
    /// </summary>
    internal enum IndexEntryPartTypes
    {
        /// <summary>
        /// opening idx tag
        /// </summary>
        OpeningIdxTag,

        /// <summary>
        /// middle idx tag
        /// </summary>
        MiddleIdxTag,

        /// <summary>
        /// closing idx tag
        /// </summary>
        ClosingIdxTag,

        /// <summary>
        /// translatable text
        /// </summary>
        TranslatableText,
    }
}
