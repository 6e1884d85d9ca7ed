/*
 * Byte-sized protobuf-net enums for tags: inline or structural, and for inline tags whether each
 * opens, closes or closes itself.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols.Tags
{
    [ProtoContract]
    public enum TagTypeDto : byte
    {
        [ProtoEnum]
        Inline,
        [ProtoEnum]
        Structural,
    }

    [ProtoContract]
    public enum InlineTagTypeDto : byte
    {
        [ProtoEnum]
        Open,
        [ProtoEnum]
        Close,
        [ProtoEnum]
        SelfClosed
    }
}
