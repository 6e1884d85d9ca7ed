namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Type of char-based formatation
    /// </summary>
    public enum ExCharFormatType
    {
        /// <summary>
        /// Bolded
        /// </summary>
        Bold = 0,
        /// <summary>
        /// Italic
        /// </summary>
        Italics,
        /// <summary>
        /// Underlined
        /// </summary>
        Underline,
        /// <summary>
        /// Super scripted
        /// </summary>
        Superscript,
        /// <summary>
        /// Sub scripted
        /// </summary>
        Subscript,
        // 082's RowToSegmentCollectionAdapter (format mask 8)
        StrikeOut
    }

    /// <summary>
    /// Type of inline tag
    /// </summary>
    public enum ExITagType
    {
        /// <summary>
        /// Open tag, e.g. {1}, needs a closing char
        /// </summary>
        Open = 0,

        /// <summary>
        /// Close tag, ex. {/1}, needs an open char
        /// </summary>
        Close,

        /// <summary>
        /// Open and close tag in one, e.g. {1/}
        /// </summary>
        OpenClose,

        /// <summary>
        /// A placeholder standing for a tag pair (the chained converter's mq:gap)
        /// </summary>
        PairedTag
    }

    /// <summary>
    /// Translation state of the segment.
    /// </summary>
    public enum ExTranslationState
    {
        /// <summary>
        /// Not started.
        /// </summary>
        NotStarted = 0,

        /// <summary>
        /// Pre-translated
        /// </summary>
        PreTranslated,

        /// <summary>
        /// Partially edited.
        /// </summary>
        PartiallyEdited,

        /// <summary>
        /// Manually confirmed.
        /// </summary>
        ManuallyConfirmed,

        /// <summary>
        /// The target was assembled from fragments.
        /// </summary>
        AssembledFromFragments,

        /// <summary>
        /// The segment was joined automatically.
        /// </summary>
        AutoJoined,

        /// <summary>
        /// The segment was split automatically.
        /// </summary>
        AutoSplit,

        /// <summary>
        /// The segment was split automatically and left empty.
        /// </summary>
        AutoSplitAndEmpty,

        /// <summary>
        /// Confirmed by the first reviewer
        /// </summary>
        Reviewer1Confirmed,

        // 082's RowToSegmentCollectionAdapter (row states 4000, 3200, 1000)
        Reserved, ProofreadByPM, Translated,
        // 075's StarTransit filter: Transit states 6000 (finalized by segmentation), an empty segment,
        // and source-side states that export as 6000
        FinalizedBySegmentation, Empty, SourceForReference, SourceUpdatedScoured,
        // 082's RowStatusConverter: older row states with no current value (joined with the next row, joined with the
        // previous one, both split and joined, draft, exported)
        JoinedTranslation, JoinedWithPrevious, BothSplitAndJoin, Draft, Exported
    }
}
