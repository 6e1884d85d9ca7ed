/*
 * Snapshot of project resources at ChangeTimestamp: four heavy-resource arrays, light resources
 * with a list of changed ones, and an offline-checkout flag.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentSync
{
    [ProtoContract]
    public class ProjectResourcesDto
    {
        [ProtoMember(1)] public DateTime ChangeTimestamp { get; init; }
        /// <summary>
        /// With no initialiser, an empty array is written as nothing and arrives as null.
        /// </summary>
        [ProtoMember(2)] public HeavyResourceInfoDto[] TMs { get; init; }
        [ProtoMember(3)] public HeavyResourceInfoDto[] TBs { get; init; }
        [ProtoMember(4)] public HeavyResourceInfoDto[] LiveDocs { get; init; }
        [ProtoMember(5)] public HeavyResourceInfoDto[] Muses { get; init; }

        [ProtoMember(6)]
        public ServerProjectResourceInfoDto[] LightResources { get; init; }

        [ProtoMember(7)]
        public string[] ChangedLightResources { get; init; }

        [ProtoMember(8)] public bool CheckoutOfflineTMTB { get; init; }
    }
}
