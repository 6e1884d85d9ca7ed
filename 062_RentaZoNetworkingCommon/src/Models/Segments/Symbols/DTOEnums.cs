/*
 * Byte-sized protobuf-net enums for segment symbols: character or tag, and the text formats that
 * apply.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Models.Segments.Symbols
{
    [ProtoContract]
    public enum SymbolTypeDto : byte
    {
        [ProtoEnum]
        Char,
        [ProtoEnum]
        Tag,
    }

    [ProtoContract]
    public enum FormatTypeDto : byte
    {
        [ProtoEnum]
        None = 0,

        /// <summary>
        /// Each format is one bit, so formats combine within a byte: Bold plus Italic is 3.
        /// </summary>
        [ProtoEnum]
        Bold = 1 << 0,

        [ProtoEnum]
        Italic = 1 << 1,

        [ProtoEnum]
        Underline = 1 << 2,

        [ProtoEnum]
        Super = 1 << 3,

        [ProtoEnum]
        Sub = 1 << 4
    }
}
