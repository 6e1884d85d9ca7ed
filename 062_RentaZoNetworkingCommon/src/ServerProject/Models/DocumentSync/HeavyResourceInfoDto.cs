/*
 * Describes one heavy project resource: its guid, language code, filter guid and name, a rank, and
 * flags for primary, master, local handling and QA exclusion. ProjectResourcesDto uses this one
 * shape for its TM, TB, LiveDocs and Muses arrays.
 */
using System;
using RentaZo.Networking.Common.ServerProject.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentSync
{
    [ProtoContract]
    public class HeavyResourceInfoDto
    {
        [ProtoMember(1)] public Guid Guid { get; init; }
        [ProtoMember(2)] public bool IsPrimary { get; init; }
        [ProtoMember(3)] public bool HandledLocally { get; init; }
        [ProtoMember(4)] public string LanguageCode { get; init; }
        [ProtoMember(5)] public Guid FilterGuid { get; init; }
        [ProtoMember(6)] public int Rank { get; init; }
        [ProtoMember(7)] public bool IsMaster { get; init; }
        [ProtoMember(8)] public bool ExcludeFromQA { get; init; }
        [ProtoMember(9)] public string FilterName { get; init; }
    }
}
