using System;
using RentaZo.CoreStructures;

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

        /// <summary>The user names of the single-user assignments of the translator and the two reviewers; null when the role has none.</summary>
        public string TranslatorName => userName(DocumentAssignmentRoles.Translator);
        public string Reviewer1Name => userName(DocumentAssignmentRoles.Reviewer1);
        public string Reviewer2Name => userName(DocumentAssignmentRoles.Reviewer2);

        /// <summary>The users assigned to the three roles (null: the role has no single assigned user).</summary>
        public Guid? TranslatorId => Assignments?[DocumentAssignmentRoles.Translator]?.AssignedUserGuid;
        public Guid? Reviewer1Id => Assignments?[DocumentAssignmentRoles.Reviewer1]?.AssignedUserGuid;
        public Guid? Reviewer2Id => Assignments?[DocumentAssignmentRoles.Reviewer2]?.AssignedUserGuid;

        /// <summary>The deadlines of the translator's and the two reviewers' assignments (null: the role has no assignment).</summary>
        public DateTime? TranslatorDeadline => Assignments?[DocumentAssignmentRoles.Translator]?.Deadline;
        public DateTime? Reviewer1Deadline => Assignments?[DocumentAssignmentRoles.Reviewer1]?.Deadline;
        public DateTime? Reviewer2Deadline => Assignments?[DocumentAssignmentRoles.Reviewer2]?.Deadline;

        private string userName(ushort roleId) => (Assignments?[roleId] as SingleUserRoleAssignmentDetailsInfo)?.User?.UserName;

        public DocumentWorkflowInfo2(DocumentAssignmentInfoCollection2 assignments, SubvendorTaskCollection subvendorTasks)
        {
            Assignments = assignments;
            SubvendorTasks = subvendorTasks;
        }
    }
}
