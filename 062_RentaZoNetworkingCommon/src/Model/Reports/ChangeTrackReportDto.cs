/*
 * A change-track report whose payload sits in Result, on top of ReportObjectDto.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ChangeTrackReportDto : ReportObjectDto
    {
        [ProtoMember(1)]
        public ChangeTrackReportResultDto Result { get; set; }
    }
}
