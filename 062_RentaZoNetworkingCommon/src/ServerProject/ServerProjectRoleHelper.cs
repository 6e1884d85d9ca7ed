using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Reads a user's project roles (ServerProjectRoles flags) and document assignment role (DocumentAssignmentRole codes).
    /// </summary>
    public static class ServerProjectRoleHelper
    {
        /// <summary>The document assignment role of a user who is not assigned to the document.</summary>
        public const int NotAssignedToOfflineDocsInt = DocumentAssignmentRole.NotDefined;

        /// <summary>
        /// The document assignment role (DocumentAssignmentRole's byte codes) a user holds on a document from the three assignments the
        /// server's document row names (written from 238's ServerProjectDAL.GetDocumentAssignmentRole): the earliest in workflow order
        /// (translator, reviewer 1, reviewer 2); NotDefined when the user holds none.
        /// </summary>
        public static byte GetUserAssignmentRole(bool isTranslator, bool isReviewer1, bool isReviewer2)
        {
            if (isTranslator)
                return DocumentAssignmentRole.Translator;
            if (isReviewer1)
                return DocumentAssignmentRole.Reviewer1;
            if (isReviewer2)
                return DocumentAssignmentRole.Reviewer2;
            return DocumentAssignmentRole.NotDefined;
        }

        public static bool IsProjectManager(ServerProjectRoles roles) => (roles & ServerProjectRoles.ProjectManager) != 0;

        public static bool IsTerminologist(ServerProjectRoles roles) => (roles & ServerProjectRoles.Terminologist) != 0;

        public static bool IsInProject(ServerProjectRoles roles) => (roles & ServerProjectRoles.NotInProject) == 0;

        /// <summary>Whether confirming a row as this user gives the proofread status: reviewers always, a project manager
        /// when the user prefers it, a translator never. The role is a document's (DocumentUserRoles' codes).</summary>
        public static bool IsProofreaderForConfirmation(int documentAssignmentRole, bool projectManagerIsProofreader)
        {
            if (documentAssignmentRole == DocumentUserRoles.Reviewer1 || documentAssignmentRole == DocumentUserRoles.Reviewer2)
                return true;
            return documentAssignmentRole == (int)DocumentUserRole.Manager && projectManagerIsProofreader;
        }
    }
}
