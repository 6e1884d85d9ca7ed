/*
 * Top level of a fuzzy edit distance report: an optional ReportId, a Total and one entry per
 * language. ByLanguage defaults to an empty array, not null.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class FuzzyEditDistanceReportDto
    {
        [ProtoMember(1)]
        public Guid? ReportId { get; init; }

        [ProtoMember(2)]
        public FuzzyEditDistanceResultDto Total { get; init; }

        [ProtoMember(3)]
        public FuzzyEditDistanceResultForLangDto[] ByLanguage { get; init; } = Array.Empty<FuzzyEditDistanceResultForLangDto>();
    }
}
