/*
 * Wraps user ids in a data contract; ToArray snapshots the input, so later changes to the source
 * are not seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class DisableUserParams
	{
		[DataMember]
		public Guid[] UserSids { get; set; }

		public DisableUserParams(IEnumerable<Guid> userSids)
		{
			UserSids = userSids.ToArray();
		}
	}
}
