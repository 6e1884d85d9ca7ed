using System;
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models.TbPolymorphicValues;

/// <summary>
/// DTO for DateTime value.
/// </summary>
[ProtoContract]
public class TbDateTimeValueDto : TbPolymorphicValueDto
{
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    [ProtoMember(1)]
    public DateTime? Value { get; set; }
}
