/*
 * Protobuf message carrying only two Guids, a project and a document, under tags 1 and 2.
 */
using RentaZo.Networking.Common.ServerProject;
using ProtoBuf;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    [Serializable]
    [ProtoContract]
    public record BeginGetDocumentStatisticsByRow_REQUEST([field: ProtoMember(1)] Guid projectGuid, [field: ProtoMember(2)] Guid documentGuid)
    {
        /// <summary>
        /// Both Guids start at their default value.
        /// </summary>
        public BeginGetDocumentStatisticsByRow_REQUEST() : this(default(Guid), default(Guid))
        {
        }
    }
}
