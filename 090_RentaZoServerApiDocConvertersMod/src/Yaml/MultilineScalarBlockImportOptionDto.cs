/*
 * Values are positional, so SeparateSegment is 0 and SameSegmentWithMmQTag is 1.
 */
using ProtoBuf;
namespace RentaZo.Server.Api.DocConverters.Model.Yaml
{
    [ProtoContract]
    public enum MultilineScalarBlockImportOptionDto
    {
        [ProtoEnum]
        SeparateSegment,
        [ProtoEnum]
        SameSegmentWithMmQTag
    }
}
