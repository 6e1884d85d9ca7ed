using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// Public part of the result of the LqaRejectedSegmentsTask.
  /// </summary>
  [ProtoContract]
  public class LqaRejectedSegmentsTaskResultDto : WorkUnitResultDtoBase
  {
    /// <summary>
    /// The statistics report of the lqa models and files with rejected segments of the project and its documents.
    /// </summary>
    [ProtoMember(1)]
    public LqaRejectedSegmentsReportDto Report { get; set; }

    /// <summary>
    /// Data of the Excel file
    /// </summary>
    [ProtoMember(2)]
    public byte[] ExportData { get; set; }
  }
}
