using ProtoBuf;

namespace RentaZo.Termbase.Common.Models.TbPolymorphicValues;

/// <summary>
/// DTO for Integer value.
/// </summary>
[ProtoContract]
public class TbIntegerValueDto : TbPolymorphicValueDto
{
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    [ProtoMember(1)]
    public int? Value { get; set; }
}
