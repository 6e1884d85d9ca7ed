/*
 * Result for one target language: its code, an opaque byte payload and two optional report Guids,
 * which stay null when not sent.
 */
using ProtoBuf;
using System;

namespace RentaZo.Networking.Common.Model.StatisticsTaskResult
{
    [ProtoContract]
    public class StatisticsResultForLangDto
    {
        [ProtoMember(1)]
        public string TargetLangCode { get; set; }
        [ProtoMember(2)]
        public byte[] ResultData { get; set; }

        [ProtoMember(3)]
        public Guid? AnalysisWithMTReportId { get; set; }

        [ProtoMember(4)]
        public Guid? AnalysisReportId { get; set; }
    }
}
