using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// Represents the report of the rejected segments of the documents.
  /// </summary>
  [ProtoContract]
  public class LqaRejectedSegmentsReportDto
  {
    /// <summary>
    /// The collection of the documents and their rejected segments.
    /// </summary>
    [ProtoMember(1)]
    public List<DocumentLqaRejectedSegmentsDto> DocumentsRejectedSegments { get; set; }

    /// <summary>
    /// The collection of the lqa models used by the document the service calculated its statistics.
    /// </summary>
    [ProtoMember(2)]
    public List<LqaModelStatisticsSummaryDto> LqaModelStatisticsSummaries { get; set; }
  }
}
