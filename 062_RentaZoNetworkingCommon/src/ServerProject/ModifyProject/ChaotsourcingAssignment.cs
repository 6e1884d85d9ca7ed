using System;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
    /// <summary>
    /// Change of a document role to several users working on it together.
    /// </summary>
    [Serializable]
    public class ChaotsourcingAssignment : DocAssignment
    {
        public Guid[] AssignedUsers;

        public ChaotsourcingAssignment()
        {
        }

        public ChaotsourcingAssignment(ChaotsourcingDocumentAssignmentDetailsInfo assignment)
        {
            RoleId = assignment.RoleId;
            Deadline = assignment.Deadline;
            IcrConfigId = assignment.IcrConfigId;
            AssignedUsers = assignment.UserGuids;
        }
    }
}
