/*
 * Adds two arrays to a document assignment, user ids and user headers; nothing here keeps them the
 * same length.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentAssignmentInfo
{
    [ProtoContract]
    public class ChaotsourcingDocumentAssignmentDetailsInfoDto : DocumentAssignmentInfoDto
    {
        [ProtoMember(1)] public Guid[] UserGuids;
        [ProtoMember(2)] public UserHeaderInfoDto[] Users;
    }
}
