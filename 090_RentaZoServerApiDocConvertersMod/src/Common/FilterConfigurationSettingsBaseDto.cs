/*
 * Serves as the polymorphic root for converter settings serialized with protobuf-net. Each
 * converter's settings record derives from it, and a value typed as this base still records its
 * concrete subtype on the wire, so it is read back as the right record.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Common;

/// <summary>
/// Include tags 100 to 109 identify the subtypes in serialized data. Keep them unchanged and give
/// any new settings record an unused tag.
/// </summary>
[ProtoContract]
[ProtoInclude(100, typeof(RentaZo.Server.Api.DocConverters.Model.Pptx.PptxConverterSettingsDto))]
[ProtoInclude(101, typeof(RentaZo.Server.Api.DocConverters.Model.Docx.DocxConverterSettingsDto))]
[ProtoInclude(102, typeof(RentaZo.Server.Api.DocConverters.Model.Xlsx.XlsxConverterSettingsDto))]
[ProtoInclude(103, typeof(RentaZo.Server.Api.DocConverters.Model.MuLiDelimited.MuLiDelimitedConverterSettingsDto))]
[ProtoInclude(104, typeof(RentaZo.Server.Api.DocConverters.Model.Psd.PsdConverterSettingsDto))]
[ProtoInclude(105, typeof(RentaZo.Server.Api.DocConverters.Model.MXliff.MXliffConverterSettingsDto))]
[ProtoInclude(106, typeof(RentaZo.Server.Api.DocConverters.Model.PlainText.PlainTextConverterSettingsDto))]
[ProtoInclude(107, typeof(RentaZo.Server.Api.DocConverters.Model.Srt.SrtConverterSettingsDto))]
[ProtoInclude(108, typeof(RentaZo.Server.Api.DocConverters.Model.Markdown.MarkdownConverterSettingsDto))]
[ProtoInclude(109, typeof(RentaZo.Server.Api.DocConverters.Model.Yaml.YamlConverterSettingsDto))]
public abstract record FilterConfigurationSettingsBaseDto
{
    /// <summary>
    /// Each subtype overrides this and fixes the value in its own constructor.
    /// </summary>
    [ProtoMember(1)]
    public abstract FilterTypes Type { get; init; }}
