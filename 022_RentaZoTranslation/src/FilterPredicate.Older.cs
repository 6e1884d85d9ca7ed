using RentaZo.Common;

namespace RentaZo.Translation
{
    // The filter over a row of the older in-memory document (242's CollectionAccessor.Filter hands a
    // TranslationRowData): the row's status must pass the status settings, and its source and target texts
    // must match the filter text, unless the context matches. Written from the accessor's call; the
    // current rows' Visit(DocumentAccessor, int) above also sets filtering markers, which the older rows
    // do not carry.
    public partial class FilterPredicate
    {
        internal bool VisitOlderRow(TranslationRowData trd)
        {
            if (filteringOptions.StatusSettingsEx != null && !CollectionAccessor.RowMatchesFilter(trd, filteringOptions.StatusSettingsEx))
                return false;

            bool matchContext = trd.SourceSegment != null && MatchContextId(trd.SourceSegment.Context);
            if (filteringOptions.ExcludeSourceAndTarget)
                return matchContext;

            string sourceText = trd.SourceSegment == null ? string.Empty : trd.SourceSegment.Text;
            if (!matchContext && !MatchFilterText(sourceText ?? string.Empty, SourceOrTarget.Source).HasMatch)
                return false;
            string targetText = trd.TargetSegment == null ? string.Empty : trd.TargetSegment.Text;
            if (!matchContext && !MatchFilterText(targetText ?? string.Empty, SourceOrTarget.Target).HasMatch)
                return false;
            return true;
        }
    }
}
