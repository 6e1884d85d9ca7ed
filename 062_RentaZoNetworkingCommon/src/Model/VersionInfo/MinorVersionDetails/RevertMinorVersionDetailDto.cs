/*
 * Protobuf payload for a revert detail, holding a major and a minor version number in fields 1 and
 * 2.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
    [ProtoContract]
    public class RevertMinorVersionDetailDto : MinorVersionDetailsBaseDto
    {
        [ProtoMember(1)]
        public int MajorVersionNumber { get; set; }

        [ProtoMember(2)]
        public int MinorVersionNumber { get; set; }
    }
}
