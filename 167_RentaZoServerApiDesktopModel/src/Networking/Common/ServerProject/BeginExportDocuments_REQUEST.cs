/*
 * Protobuf message naming a project, the document Guids to export and the DocumentExportOptions,
 * under tags 1 to 3.
 */
using RentaZo.Networking.Common.ServerProject;
using ProtoBuf;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    [Serializable]
    [ProtoContract]
    public record BeginExportDocuments_REQUEST([field: ProtoMember(1)] Guid projectGuid, [field: ProtoMember(2)] Guid[] documentGuids, [field: ProtoMember(3)] DocumentExportOptions options)
    {
        public BeginExportDocuments_REQUEST() : this(default(Guid), null, null)
        {
        }
    }
}
