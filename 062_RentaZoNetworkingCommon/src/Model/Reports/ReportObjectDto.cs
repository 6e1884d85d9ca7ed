/*
 * Empty base for every report body; its ProtoInclude list lets protobuf-net write and read ten
 * subtypes through one ReportObjectDto reference.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    /// <summary>
    /// Subtype numbers are part of the wire format: a new report type needs a fresh number, and
    /// changing one breaks reading existing data.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(1, typeof(AnalysisReportDto))]
    [ProtoInclude(2, typeof(ReviewerChangeReportDto))]
    [ProtoInclude(3, typeof(ProgressReportDto))]
    [ProtoInclude(4, typeof(PostTransAnalysisReportDto))]
    [ProtoInclude(5, typeof(ChangeTrackReportDto))]
    [ProtoInclude(6, typeof(EditDistanceReportDto))]
    [ProtoInclude(7, typeof(EditingTimeReportDto))]
    [ProtoInclude(8, typeof(LqaStatistics.LqaStatisticsReportDto))]
    [ProtoInclude(9, typeof(LqaStatisticsOverview.LqaStatisticsOverviewReportDto))]
    [ProtoInclude(10, typeof(LqaErrorList.LqaErrorListReportDto))]
    public class ReportObjectDto
    {
    }
}
