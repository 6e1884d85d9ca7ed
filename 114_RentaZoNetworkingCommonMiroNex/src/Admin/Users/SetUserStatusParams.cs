/*
 * Pairs a set of user ids with one status value shared by all of them; the ids are copied into an
 * array, and a null sequence throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class SetUserStatusParams
	{
		[DataMember]
		public Guid[] UserSids { get; set; }

		[DataMember]
		public UserStatusWebNext Status { get; set; }

		public SetUserStatusParams(IEnumerable<Guid> userSids, UserStatusWebNext status)
		{
			UserSids = userSids.ToArray();
			Status = status;
		}
	}
}
