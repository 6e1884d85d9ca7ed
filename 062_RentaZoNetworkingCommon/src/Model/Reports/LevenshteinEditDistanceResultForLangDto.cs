/*
 * Groups Levenshtein results for one target language: a Total and per-document entries. ByDocument
 * defaults to an empty array, so it is not null when nothing was set.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class LevenshteinEditDistanceResultForLangDto
    {
        [ProtoMember(1)]
        public string TargetLangCode { get; init; }

        [ProtoMember(2)]
        public LevenshteinEditDistanceResultDto Total { get; init; }

        [ProtoMember(3)]
        public LevenshteinEditDistanceResultForDocumentDto[] ByDocument { get; init; } = Array.Empty<LevenshteinEditDistanceResultForDocumentDto>();
    }
}
