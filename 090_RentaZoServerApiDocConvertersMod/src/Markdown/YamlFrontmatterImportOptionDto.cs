/*
 * Numbering starts at 1, so DoNotImport is 1 and ImportAsTranslatable is 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Markdown
{
    [ProtoContract]
    public enum YamlFrontmatterImportOptionDto
    {
        [ProtoEnum] DoNotImport = 1,
        [ProtoEnum] ImportAsTranslatable
    }
}
