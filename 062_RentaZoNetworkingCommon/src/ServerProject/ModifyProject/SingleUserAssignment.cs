using System;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
    /// <summary>
    /// Change of a document role to one assigned user.
    /// </summary>
    [Serializable]
    public class SingleUserAssignment : DocAssignment
    {
        public Guid AssignedUser;

        public SingleUserAssignment()
        {
        }

        public SingleUserAssignment(SingleUserRoleAssignmentDetailsInfo assignment)
        {
            RoleId = assignment.RoleId;
            Deadline = assignment.Deadline;
            IcrConfigId = assignment.IcrConfigId;
            AssignedUser = assignment.User.UserGuid;
        }
    }
}
