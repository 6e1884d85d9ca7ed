/*
 * Protobuf enum choosing between two translation memory engines, sent as 0 or 1.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemory.Models
{
    [ProtoContract]
    public enum TmEngineTypeDto
    {
        [ProtoEnum]
        OldTMEngine = 0,
        [ProtoEnum]
        NGTMEngine = 1
    }
}
