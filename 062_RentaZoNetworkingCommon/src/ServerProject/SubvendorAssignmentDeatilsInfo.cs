/*
 * Defines the assignment variant that holds a GroupHeaderInfo, and an immutable role and deadline
 * pair. The group's GroupGuid serves as the assigned user and is the only extra field compared in
 * equality. Both conversions pass the whole object to the constructors of
 * ArchSubvendorAssignmentDetailsInfo and SubvendorAssignment. Removing or modifying users yields
 * null, meaning no change.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.UserAssignment.Persistable;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class SubvendorAssignmentDetailsInfo : DocumentAssignmentInfo
	{
		private GroupHeaderInfo	group;
		public GroupHeaderInfo Group
		{
			get { return group; }
			set { group = value;}
		}

		public SubvendorAssignmentDetailsInfo(ushort role, DateTime deadline, GroupHeaderInfo group)
		{
			roleId = role;
			this.deadline = deadline;
			this.group = group;
		}

		/// <summary>
		/// Builds the GroupHeaderInfo from its parts and delegates to the main constructor.
		/// </summary>
		public SubvendorAssignmentDetailsInfo(ushort role, DateTime deadline, Guid groupSid, String groupName, DateTime? delivered)
			: this(role, deadline, new GroupHeaderInfo(groupSid, groupName, delivered))
		{}

		public override Guid? AssignedUserGuid => group.GroupGuid;

		public override bool AssignmentEquals(DocumentAssignmentInfo o)
		{
			if(!base.AssignmentEquals(o)) return false;

			SubvendorAssignmentDetailsInfo rhs = o as SubvendorAssignmentDetailsInfo;
			if(rhs == null) return false;
			// The group name and delivery time are not compared, so two instances with the same
			// group Guid and base fields are equal.
			if(rhs.Group.GroupGuid != Group.GroupGuid) return false;

			return true;
		}

		public override ArchDocumentAssignmentInfo ConvertToPersistable()
		{
			return new ArchSubvendorAssignmentDetailsInfo(this);
		}
		public override DocAssignment ConvertToDocAssignment()
		{
			return new SubvendorAssignment(this);
		}

		protected override DocAssignment getAssignmentChangeForRemovingUsers(HashSet<Guid> usersToRemove)
		{
			return null;
		}

		public override DocAssignment GetAssignmentChangeForModifyingUsers(Dictionary<Guid, Guid?> usersToModify)
		{
			return null;
		}
	}

	[Serializable]
	public class SubvendorTask
	{
		public readonly ushort Role;
		public readonly TimeStamp Deadline;

		public SubvendorTask(ushort role, TimeStamp deadline)
		{
			Role = role;
			Deadline = deadline;
		}
		/// <summary>
		/// The DateTime overload wraps the value in a TimeStamp so both constructors store the same
		/// field type.
		/// </summary>
		public SubvendorTask(ushort role, DateTime deadline)
		{
			Role = role;
			Deadline = new TimeStamp(deadline);
		}
	}
}
