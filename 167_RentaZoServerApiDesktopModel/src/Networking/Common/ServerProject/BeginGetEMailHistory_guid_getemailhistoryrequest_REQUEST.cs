/*
 * Protobuf message carrying a server project Guid and email history options; it has the same
 * layout as the archived history request but a different options type.
 */
using RentaZo.Networking.Common.ServerProject;
using ProtoBuf;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    [Serializable]
    [ProtoContract]
    public record BeginGetEMailHistory_guid_getemailhistoryrequest_REQUEST([field: ProtoMember(1)] Guid serverProjectGuid, [field: ProtoMember(2)] GetEmailHistoryRequest options)
    {
        public BeginGetEMailHistory_guid_getemailhistoryrequest_REQUEST() : this(default(Guid), null)
        {
        }
    }
}
