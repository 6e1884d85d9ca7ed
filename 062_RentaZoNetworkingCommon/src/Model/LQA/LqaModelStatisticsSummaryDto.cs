using System;
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// The LqaModelStatisticsSummaryDto class contains the statistics summary of the given lqa model but too the statistics
  /// summary of every document that has assigned lqa model results.
  /// </summary>
  [ProtoContract]
  public class LqaModelStatisticsSummaryDto
  {
    /// <summary>
    /// The Guid of the lqa model.
    /// </summary>
    [ProtoMember(1)]
    public Guid Model { get; set; }

    /// <summary>
    /// The aggregated statistics of the lqa model over all of the documents.
    /// </summary>
    [ProtoMember(2)]
    public AggregatedLqaStatisticsDto AggregatedLqaStatistics { get; set; }

    /// <summary>
    /// The name of the documents assigned with the given lqa model.
    /// </summary>
    [ProtoMember(3)]
    public List<string> Documents { get; set; }

    /// <summary>
    /// The PassCriteria that is used to evaluate the quality of documents.
    /// </summary>
    [ProtoMember(4)]
    public string PassCriteria { get; set; }
  }
}
