/*
 * Editing time report made of per-document results plus a Summary of the same type. ByDocument has
 * no initializer, so it can be null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class EditingTimeReportDto : ReportObjectDto
    {
        [ProtoMember(1)]
        public List<EditingTimeFileResultDto> ByDocument{ get; set; }

        [ProtoMember(2)]
        public EditingTimeFileResultDto Summary { get; set; }
    }
}
