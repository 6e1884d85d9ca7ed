/*
 * A work unit result that carries a finished FuzzyEditDistanceReportDto on top of
 * WorkUnitResultDtoBase.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class FuzzyEditDistanceTaskResultDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public FuzzyEditDistanceReportDto Report { get; init; }
    }
}
