/*
 * Exposes one read-only ReportItem per row of a fuzzy breakdown. The rows run from XTranslated and
 * Repetition, through the TMHits101 to TMHits50_74 ranges, to Fragments and NoMatch.
 */
namespace RentaZo.Project.POVReports
{
    public interface IReportItemFuzzyBreakdown
    {
        ReportItem XTranslated { get; }

        ReportItem Repetition { get; }

        ReportItem TMHits101 { get; }

        ReportItem TMHits100 { get; }

        ReportItem TMHits95_99 { get; }

        ReportItem TMHits85_94 { get; }

        ReportItem TMHits75_84 { get; }

        ReportItem TMHits50_74 { get; }

        ReportItem Fragments { get; }

        ReportItem NoMatch { get; }
    }
}
