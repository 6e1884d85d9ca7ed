/*
 * Converts segment version histories between their server model and protobuf DTO form in both
 * directions, with Mapperly generating the bodies of the four partial methods. The generated code
 * calls the private helpers below for members whose types differ: a translation row travels as a
 * byte array, and DateTime values go through the DateTimeDto converters.
 */
using System;
using Bridarix.Utils.Serialization;
using RentaZo.Common.Models.Date;
using RentaZo.Common.Models.Date.Converters;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;
using RentaZo.Networking.Common.ServerProject.Versioning;
using Riok.Mapperly.Abstractions;

namespace RentaZo.Networking.Common.Model.SegmentHistory.Mappers;

[Mapper]
public static partial class SegmentHistoryMapper
{
    public static partial SegmentHistoryDto ToDto(this ServerProject.Versioning.SegmentHistory model);
    public static partial ServerProject.Versioning.SegmentHistory ToModel(this SegmentHistoryDto dto);

    public static partial SegmentVersionDto ToDto(this SegmentVersion model);
    public static partial SegmentVersion ToModel(this SegmentVersionDto dto);

    /// <summary>
    /// Compact serialization of the row; ToTranslationRow reverses it by reading the same bytes
    /// back through a ByteBuffer.
    /// </summary>
    private static byte[]? ToBytes(TranslationRow tr)
    {
        return ByteBuffer.CompactSaveAndGetBytes(tr);
    }

    private static TranslationRow ToTranslationRow(byte[]? bytes)
    {
        return new TranslationRowImpl(new ByteBuffer(bytes));
    }

    private static DateTimeDto ToDateTimeDto(DateTime model)
    {
        return model.ToDto();
    }

    private static DateTime ToDateTime(DateTimeDto dto)
    {
        return dto.ToModel();
    }
}
