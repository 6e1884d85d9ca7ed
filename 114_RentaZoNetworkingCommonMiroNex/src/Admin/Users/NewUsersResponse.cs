using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	/// <summary>
	/// Reports failures for each user. Users in neither collection are taken to have been created.
	/// </summary>
	[DataContract]
	public class NewUsersResponse
	{
		/// <summary>
		/// This is a list of users were we could no create since an Exception was raised during data validation.
		/// </summary>
		[DataMember]
		public Dictionary<string, Exception> ExceptionsByUsername { get; private set; }

		/// <summary>
		/// This is a list of users were we could not create since the given username already exists.
		/// </summary>
		[DataMember]
		public List<string> UsernamesAlreadyExist { get; private set; }

		public NewUsersResponse(Dictionary<string, Exception> exceptionsByUsername,
			List<string> usernamesAlreadyExist)
		{
			ExceptionsByUsername = exceptionsByUsername;
			UsernamesAlreadyExist = usernamesAlreadyExist;
		}
	}
}
