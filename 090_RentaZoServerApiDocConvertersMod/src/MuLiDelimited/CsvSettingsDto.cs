/*
 * Protobuf-serialized delimited-text options: separator, import and export code pages and a BOM
 * mode; ExportCodePage is nullable, so being unset is distinct from any code page number.
 */
using ProtoBuf;
using RentaZo.Server.Api.DocConverters.Model.Common;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public record CsvSettingsDto
    {
        [ProtoMember(1)]
        public string Separator { get; init; }

        [ProtoMember(2)]
        public int ImportCodePage { get; init; }

        [ProtoMember(3)]
        public int? ExportCodePage { get; init; }

        [ProtoMember(4)]
        public WriteBomModeDto WriteBom { get; init; }

        public CsvSettingsDto()
        {
        }
    }
}
