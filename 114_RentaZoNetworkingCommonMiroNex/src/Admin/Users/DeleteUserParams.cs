/*
 * Carries user ids as a data contract; the constructor copies the sequence into a new array and
 * throws on null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class DeleteUserParams
	{
		[DataMember]
		public Guid[] UserSids { get; set; }

		public DeleteUserParams(IEnumerable<Guid> userSids)
		{
			UserSids = userSids.ToArray();
		}
	}
}
