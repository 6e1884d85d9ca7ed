/*
 * Gives each inner hit array its own message, so LookupResultsDto can send an array of hit arrays.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemories.Models;

[ProtoContract]
public class TmHitArrayDto
{
    [ProtoMember(1)]
    public TmHitDto[] Hits;
}
