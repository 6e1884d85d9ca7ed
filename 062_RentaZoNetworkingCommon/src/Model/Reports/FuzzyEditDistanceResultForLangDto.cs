/*
 * Groups fuzzy edit distance results for one target language: a Total plus per-document results.
 * ByDocument is an empty array rather than null by default.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class FuzzyEditDistanceResultForLangDto
    {
        [ProtoMember(1)]
        public string TargetLangCode { get; init; }

        [ProtoMember(2)]
        public FuzzyEditDistanceResultDto Total { get; init; }

        [ProtoMember(3)]
        public FuzzyEditDistanceResultForDocumentDto[] ByDocument { get; init; } = Array.Empty<FuzzyEditDistanceResultForDocumentDto>();
    }
}
