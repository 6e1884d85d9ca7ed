using ProtoBuf;

namespace RentaZo.Termbase.Common.Models.TbPolymorphicValues;

/// <summary>
/// DTO for Polymorphic value.
/// </summary>
[ProtoContract]
[ProtoInclude(100, typeof(TbStringValueDto))]
[ProtoInclude(101, typeof(TbBooleanValueDto))]
[ProtoInclude(102, typeof(TbIntegerValueDto))]
[ProtoInclude(103, typeof(TbFloatingPointValueDto))]
[ProtoInclude(104, typeof(TbIntegerVectorValueDto))]
[ProtoInclude(105, typeof(TbCaseSenseValueDto))]
[ProtoInclude(106, typeof(TbPartialMatchValueDto))]
[ProtoInclude(107, typeof(TbDateTimeValueDto))]
[ProtoInclude(108, typeof(TbImageValueDto))]
public abstract class TbPolymorphicValueDto
{
}
