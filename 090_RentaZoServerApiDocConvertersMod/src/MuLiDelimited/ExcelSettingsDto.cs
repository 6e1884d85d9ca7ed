/*
 * Protobuf-serialized spreadsheet import options covering hidden rows and sheets, formulas, inline
 * formatting and filtering by background colours given as hex codes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited
{
    [ProtoContract]
    public record ExcelSettingsDto
    {
        [ProtoMember(1)]
        public bool IncludeHiddenRows { get; init; }

        [ProtoMember(2)]
        public bool ImportHiddenSheets { get; init; }

        [ProtoMember(3)]
        public bool ImportFormulas { get; init; }

        [ProtoMember(4)]
        [DefaultValue(true)]
        public bool OverwriteIgnoredFormulas { get; init; }

        [ProtoMember(5)]
        [DefaultValue(true)]
        public bool MaintainInlineFormatting { get; init; }

        [ProtoMember(6)]
        public BackgroundColorFilterModeDto BackgroundColorFilterMode { get; init; }

        [ProtoMember(7)]
        public List<string> BackgroundColorHexCodes { get; init; }

        public ExcelSettingsDto()
        {
            // protobuf-net can skip writing a value equal to its DefaultValue, so the constructor
            // must also set true; otherwise an omitted field would read back as false. The
            // hex-code list likewise starts empty rather than null.
            this.OverwriteIgnoredFormulas = true;
            this.MaintainInlineFormatting = true;
            this.BackgroundColorHexCodes = new List<string>();
        }
    }
}
