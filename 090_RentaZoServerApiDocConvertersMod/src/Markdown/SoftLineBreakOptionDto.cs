/*
 * Values are positional: Import is 0, DoNotImport 1, DoNotImportButGenerateAverageLength 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Markdown
{
    [ProtoContract]
    public enum SoftLineBreakOptionDto
    {
        [ProtoEnum] Import,
        [ProtoEnum] DoNotImport,
        [ProtoEnum] DoNotImportButGenerateAverageLength
    }
}
