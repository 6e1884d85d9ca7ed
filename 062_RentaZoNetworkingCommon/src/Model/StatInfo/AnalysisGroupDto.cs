/*
 * Bundles one analysis result for protobuf-net: overall counts, a combined analysis, an array of
 * analyses in TmAnalysisInfoByTm, and a separate AnalysisWithMTInfo analysis.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class AnalysisGroupDto
    {
        [ProtoMember(1)]
        public CountInfoDto CountInfo { get; set; }

        [ProtoMember(2)]
        public TmAnalysisInfoDto TmAnalysisInfo { get; set; }

        [ProtoMember(3)]
        public TmAnalysisInfoDto[] TmAnalysisInfoByTm { get; set; }

        [ProtoMember(4)]
        public TmAnalysisInfoDto AnalysisWithMTInfo { get; set; }
    }
}
