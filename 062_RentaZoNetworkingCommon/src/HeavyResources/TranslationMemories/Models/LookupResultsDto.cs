/*
 * Protobuf message for translation memory lookup results: an array of hit arrays, per-source
 * details, and a nullable exception list.
 */
using RentaZo.Networking.Common.Exceptions;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemories.Models;

[ProtoContract]
public class LookupResultsDto
{
    [ProtoMember(1)]
    public TmHitArrayDto[] Hits;

    [ProtoMember(2)]
    public LookupSourceInfoDto[] SourceInfos;
        
    [ProtoMember(3)]
    public ExceptionInfo[]? Exceptions;
}
