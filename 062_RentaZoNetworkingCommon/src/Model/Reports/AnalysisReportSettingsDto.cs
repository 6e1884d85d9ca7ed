/*
 * Holds option flags for an analysis report on top of ReportSettingsDto. The ProtoInclude lets an
 * AnalysisWithMTReportSettingsDto be sent as this type and read back as that subtype.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    using RentaZo.Networking.Common.Model.Reports.AnalysisWithMT;

    [ProtoContract]
    [ProtoInclude(101, typeof(AnalysisWithMTReportSettingsDto))]
    public class AnalysisReportSettingsDto
        : ReportSettingsDto
    {
        [ProtoMember(1)]
        public bool ProjectTmsAndCorpora { get; set; }

        [ProtoMember(2)]
        public bool Homogenity { get; set; }

        [ProtoMember(3)]
        public bool IncludeLockedRows { get; set; }

        [ProtoMember(4)]
        public bool DisableCrossFileRepetition { get; set; }

        [ProtoMember(5)]
        public bool ShowWeightedCounts { get; set; }
    }
}
