/*
 * Report subtype pairing an opaque byte payload with the headers of the documents it covers; both
 * may be null.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports.LqaStatistics;

[ProtoContract]
public class LqaStatisticsReportDto : ReportObjectDto
{
    [ProtoMember(1)]
    public byte[]? LqaCountInfo { get; init; }
    [ProtoMember(2)]
    public DocumentHeadersDto[]? DocumentHeaders { get; init; }
}
