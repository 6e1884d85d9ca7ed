/*
 * Adds bidding data to a document assignment: bidding id, status and deadline, one user header and
 * the array of bidding users.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentAssignmentInfo
{
    [ProtoContract]
    public class BiddingDocumentAssignmentDetailsInfoDto : DocumentAssignmentInfoDto
    {
        [ProtoMember(1)] public Guid BiddingGuid;
        [ProtoMember(2)] public BiddingStatusDto BiddingStatus;
        [ProtoMember(3)] public DateTime BiddingDeadline;
        [ProtoMember(4)] public UserHeaderInfoDto User;
        [ProtoMember(5)] public BiddingUserDto[] BiddingUsers;
    }
}
