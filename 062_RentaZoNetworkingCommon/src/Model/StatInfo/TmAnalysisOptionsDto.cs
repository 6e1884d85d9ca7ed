/*
 * Switches for the analysis part of a report: results for each file, Analysis, Homogenity,
 * AnalysisByTm and the Asian/non-Asian split; fields left unset read back as false.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class TmAnalysisOptionsDto
    {
        [ProtoMember(1)]
        public bool ShowResultsForEachFile { get; set; }

        [ProtoMember(2)]
        public bool Analysis { get; set; }

        [ProtoMember(3)]
        public bool Homogenity { get; set; }

        [ProtoMember(4)]
        public bool AnalysisByTm { get; set; }

        [ProtoMember(5)]
        public bool ShowAsianNonAsian { get; set; }
    }
}
