/*
 * Stored as ushort with explicit values 0 to 9, so reordering members does not change what is
 * sent; NotImported, at 0, is the type's default value.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public enum ColumnMeaningDto : ushort
    {
        [ProtoEnum] NotImported = 0,
        [ProtoEnum] Context = 1,
        [ProtoEnum] Comment = 2,
        [ProtoEnum] Condition = 3,
        [ProtoEnum] SourceText = 4,
        [ProtoEnum] Translation = 5,
        [ProtoEnum] InPlaceTranslation = 6,
        [ProtoEnum] LengthLimit = 7,
        [ProtoEnum] SubtitleStart = 8,
        [ProtoEnum] SubtitleEnd = 9
    }
}
