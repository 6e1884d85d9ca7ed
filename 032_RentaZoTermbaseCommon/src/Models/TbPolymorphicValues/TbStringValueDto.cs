using ProtoBuf;

namespace RentaZo.Termbase.Common.Models.TbPolymorphicValues;

/// <summary>
/// DTO for String value.
/// </summary>
[ProtoContract]
public class TbStringValueDto : TbPolymorphicValueDto
{
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    [ProtoMember(1)]
    public string Value { get; set; }
}
