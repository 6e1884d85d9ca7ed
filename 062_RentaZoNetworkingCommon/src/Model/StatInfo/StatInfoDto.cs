/*
 * Top-level statistics result sent as a work-unit result: header options, a summary, per-document
 * info, per-user counts, post-translation counts, a ProjectTmDataFile string and three Guids. The
 * Guid fields are not nullable, so an unset id cannot come back as null, unlike the nullable ids
 * in StatisticsResultForLangDto.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;
using System;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class StatInfoDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public HeaderInfoDto HeaderInfo { get; set; }

        [ProtoMember(2)]
        public SummaryInfoDto SummaryInfo { get; set; }

        [ProtoMember(3)]
        public DocumentInfoDto[] DocumentInfos { get; set; }

        [ProtoMember(4)]
        public UserCountsDto UserCounts { get; set; }

        [ProtoMember(5)]
        public PostTranslationCountsDto PostTranslationCounts { get; set; }

        [ProtoMember(6)]
        public string ProjectTmDataFile { get; set; }

        [ProtoMember(7)]
        public Guid AnalysisReportId { get; set; }

        [ProtoMember(8)]
        public Guid ProjectGuid { get; set; }

        [ProtoMember(9)]
        public Guid AnalysisWithMTReportId { get; set; }
    }
}
