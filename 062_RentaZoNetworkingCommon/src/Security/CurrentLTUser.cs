/*
 * Serializable, immutable description of the current LT user, holding an id, a user type, an
 * optional role and a user name. Each value is set once in the constructor and exposed through
 * read-only properties.
 */
using System;
using RentaZo.Security.LT;

namespace RentaZo.Networking.Common.Security
{
	[Serializable]
	public class CurrentLTUser
	{
		private readonly string ltUserId;
		private readonly LTUserType userType;
		private readonly LTRole? role;
		private readonly string userName;

		public CurrentLTUser(string ltUserId, LTUserType userType, LTRole? role, string userName)
		{
			this.ltUserId = ltUserId;
			this.userType = userType;
			this.role = role;
			this.userName = userName;
		}

		public string LTUserId { get { return ltUserId; } }
		public LTUserType UserType { get { return userType; } }
		public LTRole? Role { get { return role; } }
		public string UserName { get { return userName; } }
	}
}
