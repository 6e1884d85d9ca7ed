/*
 * Protobuf-serialized pair linking a column header to its import interpretation; both properties
 * stay null unless initialized.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public record ColumnMappingEntryDto
    {
        [ProtoMember(1)]
        public string ColumnHeader { get; init; }

        [ProtoMember(2)]
        public ColumnImportInfoDto Info { get; init; }

        public ColumnMappingEntryDto()
        {
        }
    }
}
