/*
 * Top level of a Levenshtein edit distance report, with the same shape as
 * FuzzyEditDistanceReportDto: an optional ReportId, a Total and per-language entries that default
 * to an empty array.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class LevenshteinEditDistanceReportDto
    {
        [ProtoMember(1)]
        public Guid? ReportId { get; init; }

        [ProtoMember(2)]
        public LevenshteinEditDistanceResultDto Total { get; init; }

        [ProtoMember(3)]
        public LevenshteinEditDistanceResultForLangDto[] ByLanguage { get; init; } = Array.Empty<LevenshteinEditDistanceResultForLangDto>();
    }
}
