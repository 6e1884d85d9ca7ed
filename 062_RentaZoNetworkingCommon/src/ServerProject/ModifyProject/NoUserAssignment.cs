/*
 * DocAssignment subclass that sets only the role id; Deadline keeps its default value.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
	[Serializable]
	public class NoUserAssignment : DocAssignment
	{
		public NoUserAssignment(ushort roleId)
		{
			base.RoleId = roleId;
		}
	}
}
