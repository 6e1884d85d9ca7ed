namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Flag enumeration for B flag
    /// </summary>
    public enum DOCXTagImportType
    {
        /// <summary>
        /// B-flag strategy: inline tag + segbreak
        /// Y-flag strategy: inline tags within a segment + invisible segbreak tag, both are inlines
        /// </summary>
        InlineTagSegBreakAfter,

        /// <summary>
        /// Treat as inline tag. All of these are inline tags, no extra segbreaks, even if they are segbreak tags
        /// </summary>
        InlineTag,

        /// <summary>
        /// Treat every tag as structural
        /// </summary>
        SegBreak,

        /// <summary>
        /// The tag is left as it is (the converter's other version names this setting)
        /// </summary>
        DontProcess
    }

    /// <summary>
    /// Flag enumeration for I flag
    /// </summary>
    public enum DOCXImportType
    {
        /// <summary>
        /// Treat as inline tag
        /// </summary>
        Inline,

        /// <summary>
        /// Treat as rentaZo inline tag
        /// </summary>
        RentaZo
    }

    /// <summary>
    /// Flag enumeration for F flag
    /// </summary>
    public enum DOCXNumberingFormatImportType
    {
        /// <summary>
        /// F-flag strategy: Import all numbering formats, with max of 9 levels
        /// R, F-flag strategy: Import all numbering formats and all levels, even if there are more than 9
        /// </summary>
        ImportAllNumberingFormat,

        /// <summary>
        /// F-flag strategy: Import only formats used in document, with max of 9 levels
        /// </summary>
        ImportUsedNumberingFormats,

        /// <summary>
        /// F-flag strategy: Import only formats used in document, with max of 9 levels, as inline tags
        /// </summary>
        ImportUsedNumberingFormatsInline,

        /// <summary>
        /// Numbering formats are not imported (the converter's other version names this setting)
        /// </summary>
        DoNotImportNumberingFormat,

        /// <summary>
        /// All numbering formats as inline tags (the converter's other version names this setting)
        /// </summary>
        ImportAllAvailableNumberingFormatsInline
    }
    /// <summary>
    /// Chooses whether imported comments become plain text or RentaZo comments.
    /// </summary>
    public enum DOCXCommentImportType
    {
        Text,
        RenraTorment

    }
}
