using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The assignments of a document or division, one per role.
    /// </summary>
    [Serializable]
    public class DocumentAssignmentInfoCollection2 : IEnumerable<DocumentAssignmentInfo>
    {
        private DocumentAssignmentInfo[] documentAssignments;

        public DocumentAssignmentInfoCollection2()
            : this(null)
        {
        }

        public DocumentAssignmentInfoCollection2(DocumentAssignmentInfo[] documentAssignments)
        {
            this.documentAssignments = documentAssignments ?? new DocumentAssignmentInfo[0];
        }

        /// <summary>The assignment of the role, or null when the role has none. Setting replaces it, or adds it.</summary>
        public DocumentAssignmentInfo this[ushort roleId]
        {
            get => Array.Find(documentAssignments, a => a.RoleId == roleId);
            set
            {
                int i = Array.FindIndex(documentAssignments, a => a.RoleId == roleId);
                if (i >= 0)
                    documentAssignments[i] = value;
                else
                    documentAssignments = documentAssignments.Concat(new[] { value }).ToArray();
            }
        }

        /// <summary>
        /// A role holds a user-level assignment and may hold a subvendor one besides (120's ServerProjectModificationJob
        /// sends both). This gives the subvendor one (subvendor true) or the user-level one; a role without it reads as
        /// unassigned. Setting replaces that one, or adds it.
        /// </summary>
        public DocumentAssignmentInfo this[ushort roleId, bool subvendor]
        {
            get
            {
                return Array.Find(documentAssignments, a => a.RoleId == roleId && (a is SubvendorAssignmentDetailsInfo) == subvendor)
                    ?? new NoUserAssignmentInfo { RoleId = roleId };
            }
            set
            {
                int i = Array.FindIndex(documentAssignments, a => a.RoleId == roleId && (a is SubvendorAssignmentDetailsInfo) == subvendor);
                if (i >= 0)
                    documentAssignments[i] = value;
                else
                    documentAssignments = documentAssignments.Concat(new[] { value }).ToArray();
            }
        }

        /// <summary>A new collection over a copy of the assignment list (the assignments themselves are shared): setting a role on either leaves the other as it is.</summary>
        public DocumentAssignmentInfoCollection2 Clone() => new DocumentAssignmentInfoCollection2((DocumentAssignmentInfo[])documentAssignments.Clone());

        /// <summary>Whether a role is assigned to a subvendor group.</summary>
        public bool ContainsSubvendorAssignment() => Array.Exists(documentAssignments, a => a is SubvendorAssignmentDetailsInfo);

        /// <summary>The roles assigned to subvendor groups.</summary>
        public IEnumerable<SubvendorAssignmentDetailsInfo> SubvendorAssignments() => documentAssignments.OfType<SubvendorAssignmentDetailsInfo>();

        /// <summary>The roles assigned to users (single user, first accept, group sourcing): neither subvendor nor unassigned ones.</summary>
        public IEnumerable<DocumentAssignmentInfo> UserAssignments() => documentAssignments.Where(a => !(a is SubvendorAssignmentDetailsInfo) && !(a is NoUserAssignmentInfo));

        public IEnumerator<DocumentAssignmentInfo> GetEnumerator() => ((IEnumerable<DocumentAssignmentInfo>)documentAssignments).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
