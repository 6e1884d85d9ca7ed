/*
 * Base type for serializable assignment descriptions. It holds a role, a deadline and an optional
 * IcrConfigId, and each subclass converts itself to a persistable form or to a DocAssignment.
 * Subclasses also compute the assignment change caused by removing or replacing users. The public
 * removal call turns its input into a set before calling the protected hook.
 * distinguishRemoveFromModify runs removal before replacement.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.UserAssignment.Persistable;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// KnownType lets a data contract serializer resolve these subclasses when a value is declared
	/// as this abstract base.
	/// </summary>
	[Serializable]
	[KnownType(typeof (NoUserAssignmentInfo))]
	[KnownType(typeof (BiddingDocumentAssignmentDetailsInfo))]
	[KnownType(typeof (ChaotsourcingDocumentAssignmentDetailsInfo))]
	[KnownType(typeof (SingleUserRoleAssignmentDetailsInfo))]
	[KnownType(typeof (SubvendorAssignmentDetailsInfo))]
	public abstract class DocumentAssignmentInfo
	{
		protected ushort roleId;
		protected DateTime deadline;
		/// <summary>
		/// OptionalField lets serialized data without this field still deserialize, leaving the
		/// value null.
		/// </summary>
		[OptionalField]
		protected Guid? icrConfigId;

		public Guid? IcrConfigId
		{
			get { return icrConfigId; }
			set { icrConfigId = value; }
		}

		public ushort RoleId
		{
			get { return roleId; }
			set { roleId = value; }
		}

		public DateTime Deadline
		{
			get { return deadline; }
			set { deadline = value; }
		}

		public abstract Guid? AssignedUserGuid { get; }


		public abstract ArchDocumentAssignmentInfo ConvertToPersistable();

		public abstract DocAssignment ConvertToDocAssignment();

		protected abstract DocAssignment getAssignmentChangeForRemovingUsers(HashSet<Guid> usersToRemove);

		public abstract DocAssignment GetAssignmentChangeForModifyingUsers(Dictionary<Guid, Guid?> usersToModify);

		/// <summary>
		/// Compares only the shared fields. Two null IcrConfigId values count as equal, and
		/// subclasses add their own checks after this one.
		/// </summary>
		public virtual bool AssignmentEquals(DocumentAssignmentInfo o)
		{
			if(o == null) return false;

			return
				RoleId == o.RoleId &&
				Deadline == o.Deadline &&
				IcrConfigId == o.IcrConfigId
				;
		}

		public DocAssignment GetAssignmentChangeForRemovingUsers(IEnumerable<Guid> usersToRemove)
		{
			// Duplicate Guids collapse here, so the hook sees each user once.
			HashSet<Guid> usersToRemoveHash = new HashSet<Guid>(usersToRemove);
			return getAssignmentChangeForRemovingUsers(usersToRemoveHash);
		}

		/// <summary>
		/// Entries with a null value are removals and the rest are replacements. For example, {A:
		/// null, B: C} removes A first, then passes {B: C} and the removal result to
		/// doModification. An empty dictionary returns null.
		/// </summary>
		protected DocAssignment distinguishRemoveFromModify<T>(Dictionary<Guid, Guid?> usersToModify, Func<Dictionary<Guid, Guid>, T, T> doModification) where T : DocAssignment
		{
			DocAssignment docAssignment = null;
			HashSet<Guid> usersToRemove = new HashSet<Guid>(usersToModify.Where(pair => !pair.Value.HasValue).Select(pair => pair.Key));
			if(usersToRemove.Count > 0)
			{
				docAssignment = getAssignmentChangeForRemovingUsers(usersToRemove);
			}
			// Once removal leaves no user, the replacements are skipped and that result is
			// returned.
			if(docAssignment != null && docAssignment is NoUserAssignment) return docAssignment;
			Dictionary<Guid, Guid> usersToReplace = usersToModify.Where(pair => pair.Value.HasValue).ToDictionary(pair => pair.Key, pair => pair.Value.Value);
			if(usersToReplace.Count > 0)
			{
				// The removal result is passed as T and arrives as null if there was no removal or
				// it is another type.
				docAssignment = doModification(usersToReplace, docAssignment as T);
			}
			return docAssignment;
		}
	}
}
