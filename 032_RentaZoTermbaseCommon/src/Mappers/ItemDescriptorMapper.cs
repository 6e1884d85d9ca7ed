/*
 * Mapperly generates the bodies of the partial ToDto and ToModel methods, which convert between
 * ItemDescriptor and ItemDescriptorDto. It uses the private helpers and the partial array methods
 * below for members of matching types. Atomic-modification elements are converted by
 * TbEntryAtomicModificationExMapper, which is registered through UseStaticMapper.
 */
using Riok.Mapperly.Abstractions;
using RentaZo.Termbase.Common.Models;
using RentaZo.Termbase.Common.Converters;

namespace RentaZo.Termbase.Common.Mappers;

[Mapper(EnumMappingIgnoreCase = true)]
[UseStaticMapper(typeof(TbEntryAtomicModificationExMapper))]
public static partial class ItemDescriptorMapper
{
    public static partial ItemDescriptorDto ToDto(this ItemDescriptor model);

    public static partial ItemDescriptor ToModel(this ItemDescriptorDto dto);

    private static TbEntryDto ToTbEntryDto(TBEntry entry)
    {
        // A null entry stays null, so a descriptor without an entry maps without calling the
        // extension conversion.
        if (entry == null)
            return null;

        return entry.ToDto();
    }

    private static TBEntry ToTBEntry(TbEntryDto entryDto)
    {
        if (entryDto == null)
            return null;

        return entryDto.ToTBEntry();
    }

    private static partial TbEntryAtomicModificationExDto[] MapToTbEntryAtomicModificationExDtoArray(
        TBEntryAtomicModificationEx[] source);

    private static partial TBEntryAtomicModificationEx[] MapToTBEntryAtomicModificationExArray(
        TbEntryAtomicModificationExDto[] source);
}
