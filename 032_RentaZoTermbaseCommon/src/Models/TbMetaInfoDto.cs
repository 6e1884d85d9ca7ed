using ProtoBuf;

namespace RentaZo.Termbase.Common.Models;

/// <summary>
/// DTO for Meta-info.
/// </summary>
[ProtoContract]
public class TbMetaInfoDto
{
    /// <summary>
    /// Gets or sets the name of the field.
    /// </summary>
    [ProtoMember(1)]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the scope of the field.
    /// </summary>
    [ProtoMember(2)]
    public TBMetaScope Scope { get; set; }

    /// <summary>
    /// Gets or sets the value of the field.
    /// </summary>
    [ProtoMember(3)]
    public TbPolymorphicValues.TbPolymorphicValueDto Value { get; set; }
}
