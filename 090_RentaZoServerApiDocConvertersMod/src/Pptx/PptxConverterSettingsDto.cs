/*
 * Holds presentation import options as a protobuf-serialized record. Its members are init-only, so
 * a changed copy is made with a with-expression instead of by mutation.
 */
using System;
using RentaZo.Server.Api.DocConverters.Model.Common;
using ProtoBuf;

// ReSharper disable once CheckNamespace
namespace RentaZo.Server.Api.DocConverters.Model.Pptx;

[ProtoContract]
public record PptxConverterSettingsDto : FilterConfigurationSettingsBaseDto
{
    /// <summary>
    /// Tag 1 carries the filter kind in every settings record here. The other tags are local to
    /// this record, and renumbering any of them breaks reading stored data.
    /// </summary>
    [ProtoMember(1)]
    public override FilterTypes Type { get; init; } = FilterTypes.Pptx;

    [ProtoMember(2)]
    public bool ImportMasterSlides { get; init; }

    [ProtoMember(3)]
    public bool ImportNotes { get; init; }

    [ProtoMember(4)]
    public bool ImportComments { get; init; }

    [ProtoMember(5)]
    public bool ImportAltText { get; init; }

    [ProtoMember(6)]
    public bool ImportSoftBreaks { get; init; }

    [ProtoMember(7)]
    public bool ImportSections { get; init; }

    [ProtoMember(8)]
    public bool ImportHiddenSlides { get; init; }

    [ProtoMember(9)]
    public bool IgnoreSpacing { get; init; }

    [ProtoMember(10)]
    public MarkupType ImportMarkup { get; init; }

    [ProtoMember(11)]
    public OfficeCompatibility Compatibility { get; init; }
}
