/*
 * Holds the MuLiDelimited converter settings as an immutable record serialized with protobuf-net,
 * with each property bound to a fixed field number. It extends FilterConfigurationSettingsBaseDto
 * and overrides Type so that a new instance reports FilterTypes.MuLiDelimited. The Excel and CSV
 * settings and the column mappings are nested DTOs, and the optional simple configuration is
 * checked by its own Validate method.
 */
using System;
using System.Collections.Generic;
using RentaZo.Server.Api.DocConverters.Model.Common;
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.MuLiDelimited;

[ProtoContract]
public record MuLiDelimitedConverterSettingsDto : FilterConfigurationSettingsBaseDto
{
    /// <summary>
    /// The default applies unless an initializer sets Type, and field numbers must stay stable so
    /// that serialized data keeps matching.
    /// </summary>
    [ProtoMember(1)] public override FilterTypes Type { get; init; } = FilterTypes.MuLiDelimited;

    [ProtoMember(2)] public bool FirstRowContainsColumnNames { get; init; }
    [ProtoMember(3)] public string SourceLangCode { get; init; }

    [ProtoMember(4)] public TargetImportModeDto TargetImportMode { get; init; }

    [ProtoMember(5)] public FormatTypeDto Format { get; init; }

    /// <summary>
    /// Starts as an empty list, so a newly built instance has no null mapping collection.
    /// </summary>
    [ProtoMember(6)]
    public List<SheetMappingInfoDto> ColumnMappings { get; init; } = new();

    [ProtoMember(7)] public int? CharacterLimitForLineLength { get; init; }
    [ProtoMember(8)] public int? WordsPerMinute { get; init; }
    [ProtoMember(9)] public int? CharactersPerSecond { get; init; }

    [ProtoMember(10)] public ExcelSettingsDto ExcelSettings { get; init; } = new();

    [ProtoMember(11)] public CsvSettingsDto CsvSettings { get; init; } = new();

    [ProtoMember(12)]
    public SegmentationModeDto SegmentationMode { get; init; }

    [ProtoMember(13)]
    public bool ShouldSegmentOnLineBreak { get; init; }

    [ProtoMember(14)]
    public bool IncludeInlineTagOnLineBreak { get; init; }
    [ProtoMember(15)]
    public MuLiConfigModeDto ConfigMode { get; init; }
    /// <summary>
    /// This may be null. When it is present, its Validate call throws unless both the source and
    /// target columns are named.
    /// </summary>
    [ProtoMember(16)]
    public SimpleConfigurationDto? SimpleConfiguration { get; init; }
}
