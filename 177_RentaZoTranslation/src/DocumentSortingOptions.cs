/*
 * Sort orders for a document's rows, each criterion given as an Ascending and Descending pair;
 * NoSorting comes first, so it is the default value.
 */
namespace RentaZo.Translation
{
    public enum DocumentSortingOptions
    {
        NoSorting,
        AlphabeticBySource_Ascending,
        AlphabeticBySource_Descending,
        AlphabeticByTarget_Ascending,
        AlphabeticByTarget_Descending,
        SourceTextLength_Ascending,
        SourceTextLength_Descending,
        TargetTextLength_Ascending,
        TargetTextLength_Descending,
        MatchRate_Ascending,
        MatchRate_Descending,
        Frequency_Ascending,
        Frequency_Descending,
        LastChanged_Ascending,
        LastChanged_Descending,
        SegmentStatus_Ascending,
        SegmentStatus_Descending
    }
}
