/*
 * Identifies a user by Sid and Username plus an optional Domain. Domain is null by default and
 * marked IsRequired = false, so serialized data may omit it.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
	[DataContract]
	public class UserHeaderInfo
	{
		[DataMember]
		public Guid Sid { get; private set; }

		[DataMember]
		public string Username { get; private set; }

		[DataMember(IsRequired = false)]
		public string Domain { get; private set; }

		public UserHeaderInfo(Guid sid, string username, string domain = null)
		{
			Sid = sid;
			Username = username;
			Domain = domain;
		}
	}
}
