using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// Public part of the result of the lqastatisticstask.
  /// </summary>
  [ProtoContract]
  public class LqaStatisticsTaskResultDto : WorkUnitResultDtoBase
  {
    /// <summary>
    /// The statistics report of the lqa models and files.
    /// </summary>
    [ProtoMember(1)]
    public LqaStatisticsReportDto Report { get; set; }

    /// <summary>
    /// Data of the Excel file
    /// </summary>
    [ProtoMember(2)]
    public byte[] ExportData { get; set; }
  }
}
