/*
 * Simple data holders: DocumentRoleId pairs a document with a role immutably, and RoleAssignment
 * describes who receives a role and by when.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.UserAssignment
{
    [Serializable]
    public class DocumentRoleId
    {
        public readonly Guid DocumentId;
        public readonly UInt16 RoleId;

        public DocumentRoleId(Guid documentId, UInt16 roleId)
        {
            DocumentId = documentId;
            RoleId = roleId;
        }
    }

    public class RoleAssignment
    {
        public string UserName { get; set; }
        /// <summary>
        /// Starts as an empty array, so it can be enumerated without a null check unless a caller
        /// assigns null.
        /// </summary>
        public Guid[] UserIds { get; set; } = Array.Empty<Guid>();
        public DateTime? Deadline { get; set; }
        public AssignmentType AssignmentType { get; set; }
    }

}
