using System;
using System.Collections.Generic;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.Reports.DocumentAnalyzedSize;
/// <summary>
/// The type parameter must derive from Report.
/// </summary>
public interface ILatestReportFetcher
{
    /// <summary>
    /// Get the latest reports for given documents
    /// </summary>
    IDictionary<Guid, TReport> GetLatestReportsForDocuments<TReport>(
        Guid[] documentGuids,
        Guid[] reportsToIgnore)
        where TReport : Report;
}
