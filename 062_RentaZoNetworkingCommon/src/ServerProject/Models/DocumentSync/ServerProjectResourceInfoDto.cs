/*
 * Identifies one light project resource by guid, a primary flag, an object id string and its type
 * carried as a text name.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentSync
{
    [ProtoContract]
    public class ServerProjectResourceInfoDto
    {
        [ProtoMember(1)] public Guid ResourceGuid { get; init; }
        [ProtoMember(2)] public bool Primary { get; init; }
        [ProtoMember(3)] public string ObjectId { get; init; }
        [ProtoMember(4)] public string ResourceTypeName { get; init; }
    }
}
