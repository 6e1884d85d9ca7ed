/*
 * Reviewer change report body: rows grouped under string keys plus a flat list of per-document
 * rows, both null unless set.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ReviewerChangeReportDto : ReportObjectDto
    {
        [ProtoMember(1)]
        public Dictionary<string, List<ReviewerChangeReportItemDto>> ResultGroups { get; set; }
        [ProtoMember(2)]
        public List<ReviewerChangeReportItemDto> ByDocument { get; set; }
    }
}
