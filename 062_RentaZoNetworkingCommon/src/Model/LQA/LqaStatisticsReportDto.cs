using System;
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// Definition of the lqa statistics report object.
  /// </summary>
  [ProtoContract]
  public class LqaStatisticsReportDto
  {
    /// <summary>
    /// The statistics of the requested project.
    /// </summary>
    [ProtoMember(1)]
    public ProjectLqaStatisticsDto ProjectLqaStatistics { get; set; }

    /// <summary>
    /// The statistics of the requested documents.
    /// </summary>
    [ProtoMember(2)]
    public DocumentLqaStatisticsDto[] DocumentsLqaStatistics { get; set; }

    /// <summary>
    /// The Dictionary containing the model guids and their names the project and its documents are assigned.
    /// Key: model guid
    /// Value: name of the model
    /// </summary>
    [ProtoMember(3)]
    public Dictionary<Guid, string> ModelNames { get; set; }

    /// <summary>
    /// The statistics of the lqa models grouped by lqa models which are assigned to the project and its documents.
    /// Key : guid of the lqa model.
    /// Value: statistics of the lqa model.
    /// </summary>
    [ProtoMember(4)]
    public Dictionary<Guid, AggregatedLqaStatisticsDto> AggregatedLqaStatisticsByModels { get; set; }
  }
}
