/*
 * Identifies one user by id, set once in the constructor with no check against Guid.Empty.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class GetEditedUserParams
	{
		[DataMember]
		public Guid UserId { get; private set; }

		public GetEditedUserParams(Guid userId)
		{
			UserId = userId;
		}
	}
}
