/*
 * Protobuf payload for import minor-version details, with FilePath as field 1.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
    [ProtoContract]
    public class MinorVersionDetailsImportDto : MinorVersionDetailsBaseDto
    {
        [ProtoMember(1)]
        public string FilePath { get; set; }
    }
}
