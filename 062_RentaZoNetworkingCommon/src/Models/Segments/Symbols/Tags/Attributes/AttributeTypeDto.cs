/*
 * Byte-sized protobuf-net enum sorting tag attributes into simple ones and two translatable kinds.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols.Tags.Attributes
{
    [ProtoContract]
    public enum AttributeTypeDto : byte
    {
        [ProtoEnum]
        Simple,
        [ProtoEnum]
        SeparateRowTranslatable,
        [ProtoEnum]
        SelfContainedTranslatable,
    }
}
