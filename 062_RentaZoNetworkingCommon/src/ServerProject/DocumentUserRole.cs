using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A user's role on a document, as the document assignment role codes (071's DocumentAssignmentRoles) that the
    /// callers cast it to: a project's handoff role, a handoff configuration's role, the role a confirmation goes by.
    /// </summary>
    public enum DocumentUserRole : ushort
    {
        None = DocumentAssignmentRoles.NotDefined,
        Translator = DocumentAssignmentRoles.Translator,
        Reviewer_1 = DocumentAssignmentRoles.Reviewer1,
        Reviewer_2 = DocumentAssignmentRoles.Reviewer2,
        Manager = DocumentAssignmentRoles.ProjectManager
    }
}
