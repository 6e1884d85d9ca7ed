/*
 * Lists user ids, named UserIds here rather than UserSids; the sequence is copied into an array,
 * and null throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class ResetPasswordParams
	{
		[DataMember]
		public Guid[] UserIds { get; set; }

		public ResetPasswordParams(IEnumerable<Guid> userIds)
		{
			UserIds = userIds.ToArray();
		}
	}
}
