using ProtoBuf;

namespace RentaZo.Termbase.Common.Models.TbPolymorphicValues;

/// <summary>
/// DTO for Case sense value.
/// </summary>
[ProtoContract]
public class TbCaseSenseValueDto : TbPolymorphicValueDto
{
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    [ProtoMember(1)]
    public TBCaseSense? Value { get; set; }
}
