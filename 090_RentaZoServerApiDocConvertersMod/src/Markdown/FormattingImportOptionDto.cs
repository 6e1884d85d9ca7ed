/*
 * Values are positional, so FormattedText is 0 and InlineTag is 1.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Markdown
{
    [ProtoContract]
    public enum FormattingImportOptionDto
    {
        [ProtoEnum] FormattedText,
        [ProtoEnum] InlineTag
    }
}
