using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// Definition of the rejected segment containing its rejections.
  /// </summary>
  [ProtoContract]
  public class LqaRejectedSegmentDto
  {
    /// <summary>
    /// The number of the row containing the error in the report
    /// </summary>
    [ProtoMember(1)]
    public int RowNumber { get; set; }

    /// <summary>
    /// The source text of the segment.
    /// </summary>
    [ProtoMember(2)]
    public string SourceSegment { get; set; }

    /// <summary>
    /// The target text of the segment.
    /// </summary>
    [ProtoMember(3)]
    public string TargetSegment { get; set; }

    /// <summary>
    /// Collection of rejections of the segment.
    /// </summary>
    [ProtoMember(4)]
    public List<LqaRejectionDto> Rejections { get; set; }
  }
}
