namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Constants regarding the splitting and joining capabilities
    /// </summary>
    public enum SectionSplitJoinMode
    {
        /// <summary>
        /// Anything may be split or joined.
        /// </summary>
        EverythingGoes,
        NoJoinNext,//no joining with the next one
        NoJoinPrevNext,//no joining with the previous or the next one
        NothingAllowed,//totally locked
        Default,//Use configuration that is applicable to all paragraph based filters               
        // 082's ExportController and ImportExportHelper
        KeepStructure, FromTranslationSection, Segment, OneSegment,
        // 168's XLIFF 2 filter: a segment's meta takes its section's mode; a segment before an ignorable is not joined to the next
        Inherit = FromTranslationSection, SplitAlways = NoJoinNext,
        // The newer filters' names (YAML, SRT, PO): the same modes
        InParagraphAllowed = NoJoinPrevNext, Unspecified = NoJoinPrevNext, SplitJoinIsAllowed = NoJoinPrevNext,
        NONSPLITTABLE = NothingAllowed, SplitJoinIsNotAllowed = NothingAllowed,
        SetToDefaultAndLocked = Default
    }
}
