/*
 * Holds PSD import options that choose whether hidden and locked text layers are taken in; Type
 * defaults to Psd and both flags default to false.
 */
using System;
using RentaZo.Server.Api.DocConverters.Model.Common;
using ProtoBuf;

// ReSharper disable once CheckNamespace
namespace RentaZo.Server.Api.DocConverters.Model.Psd;

[ProtoContract]
public record PsdConverterSettingsDto : FilterConfigurationSettingsBaseDto
{
    [ProtoMember(1)]
    public override FilterTypes Type { get; init; } = FilterTypes.Psd;

    [ProtoMember(2)]
    public bool ImportHiddenTextLayers { get; init; }

    [ProtoMember(3)]
    public bool ImportLockedTextLayers { get; init; }
}
