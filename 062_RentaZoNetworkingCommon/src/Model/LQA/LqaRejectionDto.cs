using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// A lqa rejection contains the issue, optionally a comment and a correction.
  /// </summary>
  [ProtoContract]
  public class LqaRejectionDto
  {
    /// <summary>
    /// Correction offered for the issue defined in the lqaissue.
    /// </summary>
    [ProtoMember(1)]
    public LqaCorrectionDto Correction { get; set; }

    /// <summary>
    /// Comment on the correction offered for the issue defined in the lqaissue.
    /// </summary>
    [ProtoMember(2)]
    public string Comment { get; set; }

    /// <summary>
    /// The reference to issue that is being corrected/explained in the rejection.
    /// </summary>
    [ProtoMember(3)]
    public LqaRejectionTypeDto RejectionType { get; set; }
  }
}
