/*
 * Progress report for one language: a summary row, per-document rows and per-user rows, with both
 * lists initialized empty so they are never null after deserialization.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ProgressReportDto : ReportObjectDto
    {
        [ProtoMember(1)]
        public string Language { get; set; }
        [ProtoMember(2)]
        public ProgressReportItemDto Summary { get; set; }
        [ProtoMember(3)]
        public List<ProgressReportItemDto> ByDocument { get; set; } = new List<ProgressReportItemDto>();
        [ProtoMember(4)]
        public List<ProgressByUserReportItemDto> ByUser { get; set; } = new List<ProgressByUserReportItemDto>();
    }
}
