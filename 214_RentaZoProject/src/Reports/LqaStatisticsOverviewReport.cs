/*
 * Holds an LQA statistics overview result as a single entry under the empty-string language key,
 * without per-language aggregation. The document list and the content by document both come
 * straight from the result's DocumentDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Project.POVReports;
using RentaZo.Project.Reports.Lqa;

namespace RentaZo.Project.Reports
{
  [Serializable]
  public class LqaStatisticsOverviewReport : Report
  {
    public LqaStatisticsOverviewReport(ReportInfo reportInfo, ReportSettings settings, LqaStatisticsOverviewResult data)
      : base(reportInfo, settings)
    {
      this.info.ReportType = ReportType.LqaStatisticsOverview;
      this.info.SetFileNameForNewInfo();
      // A null DocumentDetails gives a document count of 0.
      this.info.NumberOfDocuments = data.DocumentDetails?.Count() ?? 0;
      this.reportsByLang[string.Empty] = data;
    }

    public LqaStatisticsOverviewResult Data => this.ReportsByLang[string.Empty] as LqaStatisticsOverviewResult;

    public override object CreateAggregated(IList<string> targetLangs)
    {
      // Always throws; the result is read through Data instead.
      throw new NotSupportedException();
    }

    public override IEnumerable<object> ListContentByDocument()
    {
      return this.Data.DocumentDetails;
    }

    public override IEnumerable<Guid> ListDocuments()
    {
      // Yields one GUID per detail entry, with no duplicates removed.
      return this.Data.DocumentDetails.Select(d => d.DocumentGuid);
    }
  }
}
