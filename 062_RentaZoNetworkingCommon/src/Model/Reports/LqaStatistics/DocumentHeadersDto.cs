/*
 * Protobuf-net message naming one document by GUID, name and target language; object initializers
 * must set all three.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports.LqaStatistics;

[ProtoContract]
public record DocumentHeadersDto
{
    [ProtoMember(1)]
    public required System.Guid DocumentGuid { get; init; }
    [ProtoMember(2)]
    public required string DocumentName { get; init; }
    [ProtoMember(3)]
    public required string TargetLanguage { get; init; }
}
