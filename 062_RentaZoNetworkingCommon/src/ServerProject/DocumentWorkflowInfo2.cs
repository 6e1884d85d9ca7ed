using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The workflow state of a document or division: its status, assignments and subvendor tasks.
    /// </summary>
    [Serializable]
    public class DocumentWorkflowInfo2
    {
        public ushort WorkflowStatus { get; set; }
        public readonly DocumentAssignmentInfoCollection2 Assignments;
        public readonly SubvendorTaskCollection SubvendorTasks;

        /// <summary>The user names of the single-user assignments of the translator (role 1000) and the two reviewers (2000, 3000); null when the role has none.</summary>
        public string TranslatorName => userName(1000);
        public string Reviewer1Name => userName(2000);
        public string Reviewer2Name => userName(3000);

        /// <summary>The users assigned to the three roles (null: the role has no single assigned user).</summary>
        public Guid? TranslatorId => Assignments?[1000]?.AssignedUserGuid;
        public Guid? Reviewer1Id => Assignments?[2000]?.AssignedUserGuid;
        public Guid? Reviewer2Id => Assignments?[3000]?.AssignedUserGuid;

        private string userName(ushort roleId) => (Assignments?[roleId] as SingleUserRoleAssignmentDetailsInfo)?.User?.UserName;

        public DocumentWorkflowInfo2(DocumentAssignmentInfoCollection2 assignments, SubvendorTaskCollection subvendorTasks)
        {
            Assignments = assignments;
            SubvendorTasks = subvendorTasks;
        }
    }
}
