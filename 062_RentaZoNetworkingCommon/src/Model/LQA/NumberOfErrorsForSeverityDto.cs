using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// The NumberOfErrorsForSeverityDto consists of the number of errors of a severity.
  /// </summary>
  [ProtoContract]
  public class NumberOfErrorsForSeverityDto
  {
    /// <summary>
    /// The name of the Severity.
    /// </summary>
    [ProtoMember(1)]
    public string SeverityName { get; set; }

    /// <summary>
    /// The number of errors of severity.
    /// </summary>
    [ProtoMember(2)]
    public int NumberOfErrors { get; set; }
  }
}
