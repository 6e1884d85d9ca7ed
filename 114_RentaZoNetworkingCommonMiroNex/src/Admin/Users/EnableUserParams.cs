/*
 * Holds user ids copied into an array at construction; UserSids stays publicly settable, so it can
 * be replaced afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class EnableUserParams
	{
		[DataMember]
		public Guid[] UserSids { get; set; }

		public EnableUserParams(IEnumerable<Guid> userSids)
		{
			UserSids = userSids.ToArray();
		}
	}
}
