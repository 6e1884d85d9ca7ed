using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The assignments of a document or division, one per role.
    /// </summary>
    [Serializable]
    public class DocumentAssignmentInfoCollection2 : IEnumerable<DocumentAssignmentInfo>
    {
        private readonly DocumentAssignmentInfo[] documentAssignments;

        public DocumentAssignmentInfoCollection2()
            : this(null)
        {
        }

        public DocumentAssignmentInfoCollection2(DocumentAssignmentInfo[] documentAssignments)
        {
            this.documentAssignments = documentAssignments ?? new DocumentAssignmentInfo[0];
        }

        /// <summary>The assignment of the role, or null when the role has none.</summary>
        public DocumentAssignmentInfo this[ushort roleId] => Array.Find(documentAssignments, a => a.RoleId == roleId);

        public IEnumerator<DocumentAssignmentInfo> GetEnumerator() => ((IEnumerable<DocumentAssignmentInfo>)documentAssignments).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
