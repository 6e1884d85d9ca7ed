/*
 * Protobuf payload for pre-translate details, where Acceptance and Options hold enum values as
 * ints in fields 1 and 2.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
    [ProtoContract]
    public class MinorVersionDetailsPreTranslateDto : MinorVersionDetailsBaseDto
    {
        [ProtoMember(1)]
        public int Acceptance { get; set; }

        [ProtoMember(2)]
        public int Options { get; set; }
    }
}
