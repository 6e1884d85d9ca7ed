/*
 * Protobuf-serialized date kinds, with the same values 0 to 2 as DateTimeKind.
 */
using ProtoBuf;

namespace RentaZo.Common.Models.Date
{
    [ProtoContract]
    public enum DateTimeKindDto
    {
        [ProtoEnum]
        Unspecified = 0,
        [ProtoEnum]
        Utc = 1,
        [ProtoEnum]
        Local = 2
    }
}
