/*
 * Carries the outcome of a confirm-and-update run as protobuf-net messages: overall row, word and
 * character counts, then a dictionary of per-language entries, each holding an array of
 * per-document counts. The totals are stored as sent and are not computed from the nested parts.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.ServerProject.Models.ConfirmAndUpdate
{
    [ProtoContract]
    public class ConfirmAllResultInfoDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public int FullRowCount { get; init; }

        [ProtoMember(2)]
        public int? RowsConfirmed { get; init; }

        [ProtoMember(3)]
        public int? RowsUpdated { get; init; }

        [ProtoMember(4)]
        public string UpdatedTM { get; init; }

        [ProtoMember(5)]
        public int FullWordCount { get; init; }

        [ProtoMember(6)]
        public int FullCharCount { get; init; }
        
        [ProtoMember(7)]
        public Dictionary<string, ConfirmAllResultPerLangInfoDto> PerLangResults { get; init; } = new();
    }

    [ProtoContract]
    public class ConfirmAllResultPerLangInfoDto 
    {
        [ProtoMember(1)]
        public string Language { get; init; }

        [ProtoMember(2)]
        public ConfirmAllResultPerDocInfoDto[] PerDocResults { get; init; } = Array.Empty<ConfirmAllResultPerDocInfoDto>();
    }

    [ProtoContract]
    public class ConfirmAllResultPerDocInfoDto
    {
        [ProtoMember(1)]
        public string DocumentName { get; init; }

        [ProtoMember(2)]
        public int FullRowCount { get; init; }

        [ProtoMember(3)]
        public int FullWordCount { get; init; }

        [ProtoMember(4)]
        public int FullCharCount { get; init; }
    }
}
