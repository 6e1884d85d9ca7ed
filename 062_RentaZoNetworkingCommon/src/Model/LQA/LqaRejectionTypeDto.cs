using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA{
  /// <summary>
  /// Definition of the type of a lqa rejection.
  /// </summary>
  [ProtoContract]
  public class LqaRejectionTypeDto
  {
    /// <summary>
    /// The category of the lqa rejection.
    /// </summary>
    [ProtoMember(1)]
    public string Category { get; set; }

    /// <summary>
    /// The subcategory of the lqa rejection.
    /// </summary>
    [ProtoMember(2)]
    public string Subcategory { get; set; }

    /// <summary>
    /// The severity of the lqa rejection.
    /// </summary>
    [ProtoMember(3)]
    public string Severity { get; set; }
  }
}
