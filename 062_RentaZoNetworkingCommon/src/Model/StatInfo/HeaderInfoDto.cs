/*
 * Header of a statistics result: a title plus the count and analysis option sets; StatInfoDto
 * sends it as tag 1.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class HeaderInfoDto
    {
        [ProtoMember(1)]
        public string Title { get; set; }

        [ProtoMember(2)]
        public CountOptionsDto CountOptions { get; set; }

        [ProtoMember(3)]
        public TmAnalysisOptionsDto TmAnalysisOptions { get; set; }
    }
}
