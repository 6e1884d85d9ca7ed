/*
 * Holds the result of a report calculation work unit, with one ReportDto slot per report kind on
 * top of WorkUnitResultDtoBase. Every slot is init-only, so the result is filled in once when it
 * is constructed, and a slot that is never set stays null.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class CalculateReportJobResultDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public ReportDto ProgressReport { get; init; }

        [ProtoMember(2)]
        public ReportDto AnalysisReport { get; init; }

        [ProtoMember(3)]
        public ReportDto PostTranReport { get; init; }

        [ProtoMember(4)]
        public ReportDto EditDistanceReport { get; init; }

        [ProtoMember(5)]
        public ReportDto EditTimeReport { get; init; }

        [ProtoMember(6)]
        public ReportDto ReviewerChangeReport { get; init; }

        [ProtoMember(7)]
        public ReportDto ChangeTrackReport { get; init; }

        [ProtoMember(8)]
        public ReportDto LqaStatisticsReport { get; init; }

        [ProtoMember(9)]
        public ReportDto LqaStatisticsOverviewReport { get; init; }

        /// <summary>
        /// The highest tag in use is 10. A new report kind needs an unused number, because reusing
        /// one would make older messages be read wrongly.
        /// </summary>
        [ProtoMember(10)]
        public ReportDto AnalysisWithMTReport { get; init; }
    }
}
