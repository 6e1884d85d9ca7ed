/*
 * Protobuf message carrying a server project Guid and archived email history options under tags 1
 * and 2.
 */
using RentaZo.Networking.Common.ServerProject;
using ProtoBuf;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    [Serializable]
    [ProtoContract]
    public record BeginGetArchivedEmailHistory_REQUEST([field: ProtoMember(1)] Guid serverProjectGuid, [field: ProtoMember(2)] GetArchivedEmailHistoryRequest options)
    {
        /// <summary>
        /// Options stay null unless the incoming message supplies tag 2.
        /// </summary>
        public BeginGetArchivedEmailHistory_REQUEST() : this(default(Guid), null)
        {
        }
    }
}
