/*
 * Holds an LQA statistics result as a single entry under the empty-string language key, without
 * aggregation. The content by document is the result's LqaCountInfo, and the document list holds
 * the GUIDs of those entries that have one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.POVReports;
using RentaZo.Project.ProjectOperations;
using RentaZo.Project.Reports.Lqa;

namespace RentaZo.Project.Reports
{
  [Serializable]
  public class LqaStatisticsReport : Report
  {
    public LqaStatisticsReport(ReportInfo info, ReportSettings settings, LqaStatisticsResult lqaStatisticsResult)
      : base(info, settings)
    {
      info.ReportType = ReportType.LqaStatistics;
      info.SetFileNameForNewInfo();
      // This counts every LqaCountInfo entry, including entries without a DocumentGuid, so it can
      // be larger than the number of GUIDs that ListDocuments returns.
      info.NumberOfDocuments = lqaStatisticsResult.LqaCountInfo.Count();
      this.reportsByLang[string.Empty] = lqaStatisticsResult ?? throw new ArgumentNullException(nameof(lqaStatisticsResult));
    }

    public override object CreateAggregated(IList<string> targetLangs)
    {
      // Always throws; this report is never aggregated by language.
      throw new NotSupportedException();
    }

    public override IEnumerable<object> ListContentByDocument()
    {
      return ((LqaStatisticsResult) reportsByLang[string.Empty]).LqaCountInfo;
    }

    public override IEnumerable<Guid> ListDocuments()
    {
      // DocumentGuid is nullable: entries without one are skipped, and the remaining values are
      // unwrapped to Guid.
      return ((LqaStatisticsResult) reportsByLang[string.Empty]).LqaCountInfo
        .Where(d => d.DocumentGuid != null).Select(d => (Guid) d.DocumentGuid);
    }
  }
}
