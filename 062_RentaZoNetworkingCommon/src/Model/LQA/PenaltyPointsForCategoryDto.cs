using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// An object containing the penalty points of issues belongs to the same category.
  /// </summary>
  [ProtoContract]
  public class PenaltyPointsForCategoryDto
  {
    /// <summary>
    /// The name of the category.
    /// </summary>
    [ProtoMember(1)]
    public string CategoryName { get; set; }

    /// <summary>
    /// Penalty points for issues belong to the subcategories of the category.
    /// Key : Name of the subcategory.
    /// Value: penalty point of all issues belong to the subcategory.
    /// </summary>
    [ProtoMember(2)]
    public Dictionary<string, int> PenaltyPointsBySubCategories { get; set; }

    /// <summary>
    /// The total penalty point of the category.
    /// </summary>
    [ProtoMember(3)]
    public int TotalPenalty { get; set; }
  }
}
