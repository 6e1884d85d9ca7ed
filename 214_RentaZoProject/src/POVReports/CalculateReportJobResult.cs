/*
 * Serializable result of a report-calculation job, with one nullable field for each kind of
 * report.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common.Job;
using RentaZo.Project.Reports;
using RentaZo.Project.Reports.AnalysisWithMT;

namespace RentaZo.Project.POVReports;

[Serializable]
[JobResultType]
public class CalculateReportJobResult
{
    public ProgressReports? ProgressReport;
    public AnalysisReports? AnalysisReport;
    public PostTransAnalysisReports? PostTranReport;
    /// <summary>
    /// OptionalField lets a serialized stream that lacks this field still deserialize, leaving it
    /// null; the same holds for each field marked this way below.
    /// </summary>
    [OptionalField]
    public EditDistanceReports? EditDistanceReport;
    public EditingTimeReports? EditTimeReport;
    [OptionalField]
    public ReviewerChangeReports? ReviewerChangeReport;
    [OptionalField]
    public ChangeTrackReports? ChangeTrackReport;
    [OptionalField]
    public LqaStatisticsReport? LqaStatistics;
    [OptionalField]
    public LqaStatisticsOverviewReport? LqaStatisticsOverview;
    [OptionalField]
    public LqaErrorListReport? LqaErrorList;
    [OptionalField]
    public AnalysisWithMTReports? AnalysisWithMTReport;
}
