/*
 * Settings for the MXliff filter, serialized with protobuf, holding joined-segment and match-rate
 * export options; the constructor presets Type to MXliff, which an object initializer can still
 * override.
 */
using System;
using ProtoBuf;
using RentaZo.Server.Api.DocConverters.Model.Common;

namespace RentaZo.Server.Api.DocConverters.Model.MXliff
{
    [ProtoContract]
    public record MXliffConverterSettingsDto : FilterConfigurationSettingsBaseDto
    {
        [ProtoMember(1)]
        public override FilterTypes Type { get; init; }

        [ProtoMember(2)]
        public JoinedSegmentsOptionDto JoinedSegmentsOption { get; init; }

        [ProtoMember(3)]
        public ExportRentaZoMatchRateOptionDto ExportRentaZoMatchRateOption { get; init; }

        public MXliffConverterSettingsDto()
        {
            this.Type = FilterTypes.MXliff;
        }
    }
}
