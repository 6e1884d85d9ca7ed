using ProtoBuf;


namespace RentaZo.Termbase.Common.Models.TbPolymorphicValues;

/// <summary>
/// DTO for Image value.
/// </summary>
[ProtoContract]
public class TbImageValueDto : TbPolymorphicValueDto
{
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    [ProtoMember(1)]
    public TbImageProxyDto Value { get; set; }
}
