/*
 * Carries user ids; the constructor enumerates the sequence once into an array, so a lazy query
 * runs at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class UnlockUsersParams
	{
		[DataMember]
		public Guid[] UserSids { get; set; }

		public UnlockUsersParams(IEnumerable<Guid> userSids)
		{
			UserSids = userSids.ToArray();
		}
	}
}
