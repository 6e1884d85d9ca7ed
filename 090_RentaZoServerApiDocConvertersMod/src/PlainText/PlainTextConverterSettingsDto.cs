/*
 * Carries plain-text filter settings as an immutable protobuf contract. Type defaults to
 * PlainText, so a new instance names its filter without being set.
 */
using System;
using RentaZo.Server.Api.DocConverters.Model.Common;
using ProtoBuf;

// ReSharper disable once CheckNamespace
namespace RentaZo.Server.Api.DocConverters.Model.PlainText;

[ProtoContract]
public record PlainTextConverterSettingsDto : FilterConfigurationSettingsBaseDto
{
    /// <summary>
    /// Tag numbers are each member's identity on the wire, so renumbering one breaks reading data
    /// that was serialized earlier.
    /// </summary>
    [ProtoMember(1)]
    public override FilterTypes Type { get; init; } = FilterTypes.PlainText;

    [ProtoMember(2)]
    public bool AutoDetectImportEncoding { get; init; }

    [ProtoMember(3)]
    public int ImportCodePage { get; init; }

    [ProtoMember(4)]
    public int OutputCodePage { get; init; }

    [ProtoMember(5)]
    public WriteBomModeDto WriteBom { get; init; }

    [ProtoMember(6)]
    public bool OutputEncodingSameAsInput { get; init; }
}
