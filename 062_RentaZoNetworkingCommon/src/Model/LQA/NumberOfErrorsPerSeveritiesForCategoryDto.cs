using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// Definition of the issues according to their categories and severities in terms of number of errors.
  /// </summary>
  [ProtoContract]
  public class NumberOfErrorsPerSeveritiesForCategoryDto
  {
    /// <summary>
    /// The name of the category.
    /// </summary>
    [ProtoMember(1)]
    public string CategoryName { get; set; }

    /// <summary>
    /// The errors grouped by severities of category.
    /// </summary>
    [ProtoMember(2)]
    public List<NumberOfErrorsForSeverityDto> NumberOfErrorsPerSeverities { get; set; }
  }
}
