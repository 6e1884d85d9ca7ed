/*
 * Data-contract wrapper around an array of group ids; the array stays null until a caller sets it.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
	[DataContract]
	public class GroupAssignedGroups
	{
		[DataMember]
		public Guid[] AssignedGroupIds;

		public GroupAssignedGroups()
		{
		}
	}
}
