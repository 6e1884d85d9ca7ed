using System;
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA{

  /// <summary>
  /// This DTO contains the basic lqa statistics of a document.
  /// </summary>
  [ProtoContract]
  public class DocumentLqaStatisticsDto
  {
    /// <summary>
    /// The guid of the lqa model the results are provided for.
    /// </summary>
    [ProtoMember(1)]
    public Guid ModelGuid { get; init; }

    /// <summary>
    /// The name of the document we are showing the statistics for them in the report.
    /// </summary>
    [ProtoMember(2)]
    public string DocumentName { get; init; }

    /// <summary>
    /// True if the document passed the lqa check.
    /// </summary>
    [ProtoMember(3)]
    public bool Passed { get; init; }

    /// <summary>
    /// The number of words in the document.
    /// </summary>
    [ProtoMember(4)]
    public int NumberOfWords { get; init; }

    /// <summary>
    /// The number of segments in the document.
    /// </summary>
    [ProtoMember(5)]
    public int NumberOfSegments { get; init; }

    /// <summary>
    /// The number of the rejected segments in the document.
    /// </summary>
    [ProtoMember(6)]
    public int NumberOfRejectedSegments { get; init; }

    /// <summary>
    /// The Total counter of errors calculated by the service.
    /// </summary>
    [ProtoMember(7)]
    public int TotalNumberOfErrors { get; init; }

    /// <summary>
    /// The list of categories containing severity errors calculated by the service.
    /// </summary>
    [ProtoMember(8)]
    public List<NumberOfErrorsPerSeveritiesForCategoryDto> TotalsOfCategoriesPerSeverities { get; init; }

    /// <summary>
    /// Dictionary of total counters of errors grouped by severity type.
    /// Key : severity
    /// Value : total counter of errors of the requested severity type.
    /// </summary>
    [ProtoMember(9)]
    public Dictionary<string, int> TotalNumberOfErrorsBySeverities { get; init; }

    /// <summary>
    /// Dictionary of total counters of errors grouped by category type.
    /// Key : category
    /// Value : total counter of errors of the requested category type.
    /// </summary>
    [ProtoMember(10)]
    public Dictionary<string, int> TotalNumberOfErrorsByCategories { get; init; }

    /// <summary>
    /// The total penalty of the errors of the document.
    /// </summary>
    [ProtoMember(11)]
    public int TotalPenaltyPoints { get; init; }

    /// <summary>
    /// List of the penalty of errors calculated by the service grouped by categories and subcategories
    /// </summary>
    [ProtoMember(12)]
    public List<PenaltyPointsForCategoryDto> PenaltyPointsPerCategories { get; init; }

    /// <summary>
    /// Dictionary of normalized penalty values grouped by severity.
    /// </summary>
    [ProtoMember(13)]
    public Dictionary<string, double> NormalizedPenaltyPointsBySeverities { get; init; }

    /// <summary>
    /// The normalized penalty value of the document.
    /// </summary>
    [ProtoMember(14)]
    public double NormalizedPenaltyPoint { get; init; }

    /// <summary>
    /// The normalized penalty values for the rules.
    /// </summary>
    [ProtoMember(15)]
    public List<double> NormalizedValuesForRuleList { get; init; }
  }
}
