/*
 * Holds SRT subtitle filter settings as a protobuf record: encoding choices, timing and
 * line-length limits, newline handling and regex segmentation, with Type defaulting to Srt.
 */
using System;
using RentaZo.Server.Api.DocConverters.Model.Common;
using ProtoBuf;

// ReSharper disable once CheckNamespace
namespace RentaZo.Server.Api.DocConverters.Model.Srt;

[ProtoContract]
public record SrtConverterSettingsDto : FilterConfigurationSettingsBaseDto
{
    [ProtoMember(1)]
    public override FilterTypes Type { get; init; } = FilterTypes.Srt;

    [ProtoMember(2)]
    public bool AutoDetectImportEncoding { get; init; }

    [ProtoMember(3)]
    public int InputCodePage { get; init; }

    [ProtoMember(4)]
    public int OutputCodePage { get; init; }

    [ProtoMember(5)]
    public WriteBomModeDto WriteBom { get; init; }

    /// <summary>
    /// This is nullable so that an unset limit stays null and can be told apart from an explicit
    /// zero; the two rate members below work the same way.
    /// </summary>
    [ProtoMember(6)]
    public int? CharacterLimitForLineLength { get; init; }

    [ProtoMember(7)]
    public int? WordsPerMinute { get; init; }

    [ProtoMember(8)]
    public int? CharactersPerSecond { get; init; }

    [ProtoMember(9)]
    public NewlineHandlingDto NewlineHandling { get; init; }

    [ProtoMember(10)]
    public RegexBasedSegmentationDto RegexBasedSegmentation { get; init; }

    [ProtoMember(11)]
    public bool OutputEncodingSameAsInput { get; init; }
}
