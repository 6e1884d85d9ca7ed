using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// This dto represents the correction part of a lqa rejection.
  /// </summary>
  [ProtoContract]
  public class LqaCorrectionDto
  {
    /// <summary>
    /// The original content of the target segment when the correction is rejected.
    /// </summary>
    [ProtoMember(1)]
    public string Original { get; set; }

    /// <summary>
    /// The suggested correction for the given rejection.
    /// </summary>
    [ProtoMember(2)]
    public string Suggestion { get; set; }
  }
}
