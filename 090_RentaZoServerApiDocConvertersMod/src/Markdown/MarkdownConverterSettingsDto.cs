/*
 * Holds the Markdown converter's options as a protobuf-net subtype of the shared settings base.
 */
using RentaZo.Server.Api.DocConverters.Model.Common;
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Markdown;

[ProtoContract]
public record MarkdownConverterSettingsDto : FilterConfigurationSettingsBaseDto
{
    /// <summary>
    /// Fixes Type to Markdown and sets code blocks and YAML front matter to be imported as
    /// translatable. The other enum options start at their zero value and the booleans at false.
    /// </summary>
    public MarkdownConverterSettingsDto()
    {
        Type = FilterTypes.Markdown;
        CodeBlocksImportOption = CodeBlocksImportOptionDto.ImportAsTranslatable;
        YamlFrontmatterImportOption = YamlFrontmatterImportOptionDto.ImportAsTranslatable;
    }

    /// <summary>
    /// Uses tag 1, the same number as the base's Type declaration, as every settings subtype shown
    /// here does.
    /// </summary>
    [ProtoMember(1)]
    public override FilterTypes Type { get; init; }

    [ProtoMember(2)]
    public FormattingImportOptionDto FormattingImportOption { get; init; }

    [ProtoMember(3)]
    public SoftLineBreakOptionDto SoftLineBreakOption { get; init; }

    [ProtoMember(4)]
    public HardLineBreakOptionDto HardLineBreakOption { get; init; }

    [ProtoMember(5)]
    public CodeBlocksImportOptionDto CodeBlocksImportOption { get; init; }

    [ProtoMember(6)]
    public bool ImportKnownTypesAsEmbeddedObjects { get; init; }

    [ProtoMember(7)]
    public bool ImportTopLevelHtmlComments { get; init; }

    [ProtoMember(8)]
    public EscapeOptionDto EscapeOption { get; init; }

    [ProtoMember(9)]
    public YamlFrontmatterImportOptionDto YamlFrontmatterImportOption { get; init; }

    [ProtoMember(10)]
    public bool ImportYamlFrontmatterAsEmbeddedObject { get; init; }
}
