/*
 * Holds group ids as an array copied from the given sequence at construction; a null sequence
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class UserGroupMemberships
	{
		[DataMember]
		public Guid[] GroupsIds {
			get; set;
		}

		public UserGroupMemberships(IEnumerable<Guid> groupsIds)
		{
			GroupsIds = groupsIds.ToArray();
		}
	}
}
