/*
 * Values are positional: InlineTags is 0, InlineTagsAndBreakSegment 1 and BreakSegment 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Srt
{
    [ProtoContract]
    public enum NewlineHandlingDto
    {
        [ProtoEnum]
        InlineTags,
        [ProtoEnum]
        InlineTagsAndBreakSegment,
        [ProtoEnum]
        BreakSegment
    }
}
