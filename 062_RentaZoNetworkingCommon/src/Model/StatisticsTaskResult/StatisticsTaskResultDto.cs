/*
 * Work-unit result of a statistics task: an optional report Guid and an array with one
 * StatisticsResultForLangDto for each entry in ResultsForTargetLangs.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;
using System;

namespace RentaZo.Networking.Common.Model.StatisticsTaskResult
{
    [ProtoContract]
    public class StatisticsTaskResultDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public Guid? AnalysisReportId { get; set; }

        [ProtoMember(2)]
        public StatisticsResultForLangDto[] ResultsForTargetLangs { get; set; }
    }
}
