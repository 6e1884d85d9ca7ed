/*
 * Abstract base for five assignment variants, holding role id, deadline and an optional config id.
 * protobuf-net writes the concrete subtype as a nested message under its ProtoInclude tag, so
 * subtype member 1 never clashes with base member 1.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentAssignmentInfo
{
    /// <summary>
    /// Renumbering these tags breaks reading of data written under the old numbers.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(NoUserAssignmentInfoDto))]
    [ProtoInclude(101, typeof(BiddingDocumentAssignmentDetailsInfoDto))]
    [ProtoInclude(102, typeof(ChaotsourcingDocumentAssignmentDetailsInfoDto))]
    [ProtoInclude(103, typeof(SingleUserRoleAssignmentDetailsInfoDto))]
    [ProtoInclude(104, typeof(SubvendorAssignmentDetailsInfoDto))]
    public abstract class DocumentAssignmentInfoDto
    {
        [ProtoMember(1)] public ushort RoleId;
        [ProtoMember(2)] public DateTime Deadline;
        [ProtoMember(3)] public Guid? IcrConfigId;
    }
}
