/*
 * Names the summary part of a result and carries its AnalysisGroupDto, the same shape each
 * DocumentInfoDto carries.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class SummaryInfoDto
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public AnalysisGroupDto AnalysisGroup { get; set; }
    }
}
