/*
 * Protobuf message pairing a TmName string with its array of LscHitDto entries, in fields 1 and 2.
 */
using RentaZo.Networking.Common.HeavyResources.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemories.Models;

[ProtoContract]
public class LookupSourceInfoDto
{
    [ProtoMember(1)]
    public LscHitDto[] LscHits;
    [ProtoMember(2)]
    public string TmName;
}
