using System;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
    /// <summary>
    /// Change of a document role to a bidding among users.
    /// </summary>
    [Serializable]
    public class BiddingAssignment : DocAssignment
    {
        public Guid BiddingGuid;
        public BiddingStatus BiddingStatus;
        public DateTime BiddingDeadline;
        public Guid? AssignedUser;
        public Guid[] BiddingUsers;

        public BiddingAssignment()
        {
        }

        public BiddingAssignment(BiddingDocumentAssignmentDetailsInfo assignment)
        {
            RoleId = assignment.RoleId;
            Deadline = assignment.Deadline;
            IcrConfigId = assignment.IcrConfigId;
            BiddingGuid = assignment.BiddingGuid;
            BiddingStatus = assignment.BiddingStatus;
            BiddingDeadline = assignment.BiddingDeadline;
            AssignedUser = assignment.AssignedUserGuid;
            BiddingUsers = assignment.BiddingUsers.Select(bu => bu.UserGuid).ToArray();
        }
    }
}
