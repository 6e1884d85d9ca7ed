/*
 * Protobuf-serialized record that groups the column mapping entries for one sheet, starting with
 * an empty list.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited;

[ProtoContract]
public record SheetMappingInfoDto
{
    [ProtoMember(1)]
    public List<ColumnMappingEntryDto> Columns { get; init; } = new();
}
