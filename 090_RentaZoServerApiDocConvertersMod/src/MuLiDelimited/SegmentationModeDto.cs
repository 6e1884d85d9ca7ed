/*
 * Values are positional: Never is 0, IfThereIsNoTarget 1 and WheneverSameNumberOfSegments 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public enum SegmentationModeDto
    {
        [ProtoEnum]
        Never,
        [ProtoEnum]
        IfThereIsNoTarget,
        [ProtoEnum]
        WheneverSameNumberOfSegments
    }
}
