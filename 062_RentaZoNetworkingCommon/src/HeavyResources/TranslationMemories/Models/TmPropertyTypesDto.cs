/*
 * Protobuf enum of translation memory property types, sent as the numbers 0 to 4, so existing
 * values must stay put.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemories.Models
{
    [ProtoContract]
    public enum TmPropertyTypesDto
    {
        [ProtoEnum]
        PlainText = 0,
        [ProtoEnum]
        Integer = 1,
        [ProtoEnum]
        Date = 2,
        [ProtoEnum]
        PickListSingle = 3,
        [ProtoEnum]
        PickListMultiple = 4
    }
}
