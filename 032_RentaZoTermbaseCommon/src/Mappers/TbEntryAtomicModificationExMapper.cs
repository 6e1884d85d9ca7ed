/*
 * Mapperly-generated conversions between TBEntryAtomicModificationEx and its DTO. Untyped values
 * are wrapped into the matching TbPolymorphicValueDto subclass, which protobuf-net can serialize
 * through the base class's ProtoInclude tags. The reverse helper unwraps them back to plain
 * objects, so a value of a supported type survives a round trip.
 */
using System;
using Riok.Mapperly.Abstractions;
using RentaZo.Termbase.Common.Models;
using RentaZo.Termbase.Common.Models.TbPolymorphicValues;
using RentaZo.Termbase.Common.Converters;

namespace RentaZo.Termbase.Common.Mappers;

[Mapper(EnumMappingIgnoreCase = true)]
public static partial class TbEntryAtomicModificationExMapper
{
    public static partial TbEntryAtomicModificationExDto ToDto(this TBEntryAtomicModificationEx model);

    /// <summary>
    /// The string must equal the model member's name exactly, because it is not checked through
    /// nameof like the source side.
    /// </summary>
    [MapProperty(nameof(TbEntryAtomicModificationExDto.Conflict), "inConflict")]
    public static partial TBEntryAtomicModificationEx ToModel(this TbEntryAtomicModificationExDto dto);

    private static TbPolymorphicValueDto ToTbPolymorphicValueDto(object value)
    {
        // Dispatches on the runtime type, e.g. a boxed int 5 becomes a TbIntegerValueDto whose
        // Value is 5. A boxed enum matches only its own enum arm, not the int arm. Any unlisted
        // type, such as a long, throws ArgumentOutOfRangeException.
        return value switch
        {
            null => null,
            TBCaseSense caseSense => new TbCaseSenseValueDto {Value = caseSense},
            TBPartialMatch partialMatch => new TbPartialMatchValueDto {Value = partialMatch},
            int[] intVector => new TbIntegerVectorValueDto {Value = intVector},
            string s => new TbStringValueDto {Value = s},
            bool b => new TbBooleanValueDto {Value = b},
            int integer => new TbIntegerValueDto {Value = integer},
            double doubleValue => new TbFloatingPointValueDto {Value = doubleValue},
            DateTime dateTimeValue => new TbDateTimeValueDto {Value = dateTimeValue},
            TBSatelliteProxy<TBImage> image => new TbImageValueDto {Value = image?.ToDto()},
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
        };
    }

    private static object ToObject(TbPolymorphicValueDto valueDto)
    {
        // Returns the wrapped value boxed, so a DTO whose nullable Value is null yields a null
        // object. Image proxies are converted back only when present, and an unknown subclass
        // throws.
        return valueDto switch
        {
            null => null,
            TbCaseSenseValueDto caseSenseDto => caseSenseDto.Value,
            TbPartialMatchValueDto partialMatchDto => partialMatchDto.Value,
            TbIntegerVectorValueDto integerVectorDto => integerVectorDto.Value,
            TbStringValueDto stringValueDto => stringValueDto.Value,
            TbBooleanValueDto booleanValueValueDto => booleanValueValueDto.Value,
            TbIntegerValueDto integerValueDto => integerValueDto.Value,
            TbFloatingPointValueDto floatingPointValueDto => floatingPointValueDto.Value,
            TbDateTimeValueDto dateTimeValueDto => dateTimeValueDto.Value,
            TbImageValueDto imageValueDto => imageValueDto.Value?.ToTBSatelliteProxy(),
            _ => throw new ArgumentOutOfRangeException(nameof(valueDto), valueDto, null)
        };
    }
}
