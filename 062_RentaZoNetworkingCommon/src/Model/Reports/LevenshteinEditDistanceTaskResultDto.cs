/*
 * A work unit result that carries a finished LevenshteinEditDistanceReportDto on top of
 * WorkUnitResultDtoBase.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class LevenshteinEditDistanceTaskResultDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public LevenshteinEditDistanceReportDto Report { get; init; }
    }
}
