namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Segmentation modes of sections.
    /// </summary>    
    public enum SectionSegmentationMode
    {
        /// <summary>Source is not segmented at all.</summary>
        NoSegmentation,
        /// <summary>The source is segmented.</summary>
        SegmentSource,
        /// <summary>Every unit is one segment, and no further segmentation.</summary>
        UseSegmentationMarkersExclusivelyFromUnit,
        /// <summary>Segmentation markers of the unit are used together with regular-expression based rules.</summary>
        UseSegmentationMarkersFromUnitAndRegexBasedRules,
        /// <summary>Use configuration that is applicable to all paragraph based filters</summary>
        Default,
        /// <summary>082's ExportController: a row's meta takes the mode of its section.</summary>
        FromTranslationSection,
        /// <summary>168's XLIFF 2 filter: kept as the file segments it (no further segmentation).</summary>
        Frozen = UseSegmentationMarkersExclusivelyFromUnit,
        /// <summary>168's XLIFF 2 filter: the file's segments, further segmented by the rules while translating.</summary>
        UpdateWhileTranslating = UseSegmentationMarkersFromUnitAndRegexBasedRules,
        // The newer filters' names (YAML, SRT, PO): the same modes
        Explicit = SegmentSource,
        NONSEGMENTABLE = NoSegmentation, SegmentationIsNotAllowed = NoSegmentation, Unspecified = NoSegmentation,
        SegmentIsSplitAtStructuralTags = UseSegmentationMarkersExclusivelyFromUnit, StructuralTagsActAsSegmentEngine = UseSegmentationMarkersExclusivelyFromUnit,
        // SRT's segments: the end points it gives (it gives no target end points, which the regex-based mode needs)
        Normal = UseSegmentationMarkersExclusivelyFromUnit, UseSourceOnlySegEndPoints = UseSegmentationMarkersExclusivelyFromUnit,
        SEG = UseSegmentationMarkersFromUnitAndRegexBasedRules, SPLIT_ONLY_IN_SEGMENT = UseSegmentationMarkersFromUnitAndRegexBasedRules,
        SetToDefaultAndLocked = Default,
    }
}
