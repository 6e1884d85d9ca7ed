/*
 * Values are positional, so Inline is 0 and Structural is 1.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MXliff
{
    [ProtoContract]
    public enum JoinedSegmentsOptionDto
    {
        [ProtoEnum]
        Inline,
        [ProtoEnum]
        Structural
    }
}
