using ProtoBuf;

namespace RentaZo.Termbase.Common.Models.TbPolymorphicValues;

/// <summary>
/// DTO for Partial Match value.
/// </summary>
[ProtoContract]
public class TbPartialMatchValueDto : TbPolymorphicValueDto
{
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    [ProtoMember(1)]
    public TBPartialMatch? Value { get; set; }
}
