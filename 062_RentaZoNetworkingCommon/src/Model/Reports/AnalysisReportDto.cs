namespace RentaZo.Networking.Common.Model.Reports;

using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Analysis report, that we'll be able to use and give to clients.
/// </summary>
[ProtoContract]
public class AnalysisReportDto : ReportObjectDto
{

    [ProtoMember(1)]
    public string? Language { get; set; }

    /// <summary>
    /// Totals across all documents.
    /// </summary>
    [ProtoMember(2)] 
    public AnalysisReportItemDto? Summary { get; set; }

    /// <summary>
    /// One entry per document.
    /// </summary>
    [ProtoMember(3)]
    public List<AnalysisReportItemDto>? ByDocument { get; set; }
}
