using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The document assignment roles (071's DocumentAssignmentRoles codes) of a server project's documents: their
    /// names, and the role a user works in on a document.
    /// </summary>
    public static class DocumentUserRoles
    {
        public const ushort Translator = DocumentAssignmentRoles.Translator;
        public const ushort Reviewer1 = DocumentAssignmentRoles.Reviewer1;
        public const ushort Reviewer2 = DocumentAssignmentRoles.Reviewer2;

        /// <summary>The roles a document is assigned in, in workflow order.</summary>
        public static ushort[] RoleIds => DocumentAssignmentRoles.RolesForAssignment;

        /// <summary>
        /// The role a user works in on a document: of the roles the user holds, the one of the workflow's current phase
        /// (reviewer 1 from 3000 on, reviewer 2 from 5000 on), else the earliest; the project manager's role when the
        /// user holds none.
        /// </summary>
        public static ushort GetUserAssignmentRoleOrPM(bool isTranslator, bool isReviewer1, bool isReviewer2, ushort workflowStatus)
        {
            if (isReviewer2 && (workflowStatus >= WorkflowStatuses.R2NotStarted || !(isTranslator || isReviewer1)))
                return Reviewer2;
            if (isReviewer1 && (workflowStatus >= WorkflowStatuses.R1NotStarted || !isTranslator))
                return Reviewer1;
            return isTranslator ? Translator : DocumentAssignmentRoles.ProjectManager;
        }

        /// <summary>The role's name; an empty string for a code that is no role.</summary>
        public static string RoleToString(ushort role) => roleString("ServerProject.UserRole.", role);

        /// <summary>The role's short name (grid columns).</summary>
        public static string RoleToStringShort(ushort role) => roleString("ServerProject.UserRole.Short.", role);

        private static string roleString(string prefix, ushort role)
        {
            switch (role)
            {
                case Translator: return RentaZoResourceManager.Instance.GetTrickyString(prefix + "Translator");
                case Reviewer1: return RentaZoResourceManager.Instance.GetTrickyString(prefix + "Reviewer1");
                case Reviewer2: return RentaZoResourceManager.Instance.GetTrickyString(prefix + "Reviewer2");
                case DocumentAssignmentRoles.ProjectManager: return RentaZoResourceManager.Instance.GetTrickyString(prefix + "ProjectManager");
                default: return "";
            }
        }
    }
}
