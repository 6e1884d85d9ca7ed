/*
 * Protobuf payload for monolingual-update details, carrying the changed-segment count as field 1.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
    [ProtoContract]
    public class MinorVersionDetailsMonolingualUpdateDto : MinorVersionDetailsBaseDto
    {
        [ProtoMember(1)]
        public int NumChangedSegments { get; set; }
    }
}
