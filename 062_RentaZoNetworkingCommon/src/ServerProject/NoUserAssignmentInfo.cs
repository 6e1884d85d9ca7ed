/*
 * Assignment variant for a role with no user. It reports no assigned user and equals only another
 * instance of this type with the same base fields. It converts to ArchNoUserAssignmentInfo or
 * NoUserAssignment and gives no change when users are removed or modified.
 */
using System;
using RentaZo.Networking.Common.ServerProject.UserAssignment.Persistable;
using RentaZo.Networking.Common.ServerProject.ModifyProject;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class NoUserAssignmentInfo : DocumentAssignmentInfo
	{
		public override Guid? AssignedUserGuid => null;

		public override bool AssignmentEquals(DocumentAssignmentInfo o)
		{
			if(!base.AssignmentEquals(o)) return false;

			return o is NoUserAssignmentInfo;
		}

		public override ArchDocumentAssignmentInfo ConvertToPersistable()
		{
			return new ArchNoUserAssignmentInfo(this);
		}

		public override DocAssignment ConvertToDocAssignment()
		{
			return new NoUserAssignment(RoleId);
		}

		/// <summary>
		/// Null means no change, since no user is held. The modify override also returns null
		/// without splitting its input.
		/// </summary>
		protected override DocAssignment getAssignmentChangeForRemovingUsers(System.Collections.Generic.HashSet<Guid> usersToRemove)
		{
			return null;
		}

		public override DocAssignment GetAssignmentChangeForModifyingUsers(System.Collections.Generic.Dictionary<Guid, Guid?> usersToModify)
		{
			return null;
		}
	}
}
