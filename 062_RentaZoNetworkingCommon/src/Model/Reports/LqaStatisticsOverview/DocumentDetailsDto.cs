/*
 * Protobuf-net record holding one document's LQA outcome: identity, model name, pass flag, target
 * language, and word, segment, rejected-segment and penalty counts.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports.LqaStatisticsOverview;

/// <summary>
/// Every property is required, so any code building one must set all nine, and tags 1 to 9 fix the
/// wire layout.
/// </summary>
[ProtoContract]
public record DocumentDetailsDto
{
    [ProtoMember(1)]
    public required string ModelName { get; init; }
    [ProtoMember(2)]
    public required string DocumentName { get; init; }
    [ProtoMember(3)]
    public required bool Passed { get; init; }
    [ProtoMember(4)]
    public required int NumberOfWords { get; init; }
    [ProtoMember(5)]
    public required int NumberOfSegments { get; init; }
    [ProtoMember(6)]
    public required int NumberOfRejectedSegments { get; init; }
    [ProtoMember(7)]
    public required int TotalPenaltyPoints { get; init; }
    [ProtoMember(8)]
    public required string TargetLanguage { get; init; }
    [ProtoMember(9)]
    public required System.Guid DocumentGuid { get; init; }
}
