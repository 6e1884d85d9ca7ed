/*
 * Carries a list of user ids; the constructor turns any IEnumerable into an array, which throws on
 * a null argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class ExportUserParams
	{
		[DataMember]
		public Guid[] UserSids { get; set; }

		public ExportUserParams(IEnumerable<Guid> userSids)
		{
			UserSids = userSids.ToArray();
		}
	}
}
