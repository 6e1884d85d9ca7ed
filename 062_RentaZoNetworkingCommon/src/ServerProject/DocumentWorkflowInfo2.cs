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

        /// <summary>The role value of a document that was not handed off.</summary>
        public const ushort NoHandoffRole = 127;

        /// <summary>
        /// The role the document was handed off in (a DocumentUserRoles value; NoHandoffRole when none). The server's
        /// workflow info does not carry it: the handoff package of the document (ServerProjectHandoffPackageDetails.HandoffRole) holds it.
        /// </summary>
        public ushort HandoffRole { get; set; } = NoHandoffRole;

        /// <summary>The delivery deadline of the handoff (null: none); like HandoffRole, the handoff package holds it (ServerProjectHandoffPackageDetails.DueDate).</summary>
        public DateTime? HandoffDeadline { get; set; }

        /// <summary>
        /// The older server document grid's in-place editing (120's ServerTranslationDocDataSourceManager): sets the
        /// role's single user (null: unassigned), keeping its deadline; true when the assignment changed.
        /// </summary>
        public bool SetTranslatorAndRelatedFields(Guid? userGuid, string userName) => setUser(DocumentAssignmentRoles.Translator, userGuid, userName);
        public bool SetReviewer1AndRelatedFields(Guid? userGuid, string userName) => setUser(DocumentAssignmentRoles.Reviewer1, userGuid, userName);
        public bool SetReviewer2AndRelatedFields(Guid? userGuid, string userName) => setUser(DocumentAssignmentRoles.Reviewer2, userGuid, userName);

        /// <summary>Sets the deadline of each role named in the flags that has an assignment; true when one changed.</summary>
        public bool SetDeadline(DeadlinesFlags roles, DateTime deadline)
        {
            bool changed = false;
            foreach (var role in new[] { (DeadlinesFlags.Translator, DocumentAssignmentRoles.Translator), (DeadlinesFlags.Reviewer1, DocumentAssignmentRoles.Reviewer1), (DeadlinesFlags.Reviewer2, DocumentAssignmentRoles.Reviewer2) })
            {
                DocumentAssignmentInfo assignment = (roles & role.Item1) != 0 ? Assignments[role.Item2] : null;
                if (assignment != null && assignment.Deadline != deadline)
                {
                    assignment.Deadline = deadline;
                    changed = true;
                }
            }
            return changed;
        }

        private bool setUser(ushort roleId, Guid? userGuid, string userName)
        {
            DocumentAssignmentInfo old = Assignments[roleId];
            if (old?.AssignedUserGuid == userGuid && (old != null || userGuid == null)) return false;
            DocumentAssignmentInfo assignment = userGuid == null
                ? new NoUserAssignmentInfo()
                : (DocumentAssignmentInfo)new SingleUserRoleAssignmentDetailsInfo { User = new UserHeaderInfo { UserGuid = userGuid.Value, UserName = userName } };
            assignment.RoleId = roleId;
            if (old != null) assignment.Deadline = old.Deadline;
            Assignments[roleId] = assignment;
            return true;
        }

        private string userName(ushort roleId) => (Assignments?[roleId] as SingleUserRoleAssignmentDetailsInfo)?.User?.UserName;

        public DocumentWorkflowInfo2(DocumentAssignmentInfoCollection2 assignments, SubvendorTaskCollection subvendorTasks)
        {
            Assignments = assignments;
            SubvendorTasks = subvendorTasks;
        }
    }
}
