/*
 * DocAssignment subclass naming a subvendor group by Guid. It is built either empty or from a
 * SubvendorAssignmentDetailsInfo, whose deadline, role, group and config id it copies.
 */
using System;
using RentaZo.MTInterfaces;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
	[Serializable]
	public class SubvendorAssignment : DocAssignment
	{
		public Guid GroupGuid;

		public SubvendorAssignment()
		{
		}

		public SubvendorAssignment(SubvendorAssignmentDetailsInfo assignment)
		{
			Deadline = assignment.Deadline;
			base.RoleId = assignment.RoleId;
			// Requires assignment.Group to be non-null.
			GroupGuid = assignment.Group.GroupGuid;
			IcrConfigId = assignment.IcrConfigId;
		}
	}
}
