using System;

namespace RentaZo.Security.LT
{
	/// <summary> LT user data in a session. </summary>
	public class LTUserInSession
	{
		/// <summary>
		/// ID of LT user logged in current session. 
		/// </summary>
		public string LTUserId { get; private set; }

		/// <summary> Type of user </summary>
		public LTUserType UserType { get; private set; }

		/// <summary>
		/// Null is allowed only when UserType is not Login, and the setter keeps enforcing this
		/// after construction.
		/// </summary>
		public LTRole? Role
		{
			get { return role; }

			set
			{
				if (UserType == LTUserType.Login && !value.HasValue)
					throw new ArgumentException("An internal vendor must have a role.");

				role = value;
			}
		}

		/// <summary>
		/// The user's LT username (used to log in to LT)
		/// </summary>
		public string UserName { get; private set; }

		public LTUserInSession(string ltUserId, string userName, LTUserType userType, LTRole? role)
		{
			if (userType == LTUserType.Login && !role.HasValue)
				throw new ArgumentException("role cannot be null, when userType is Login.");

			// UserType must be assigned before Role, because the Role setter reads UserType to
			// validate the value.
			LTUserId = ltUserId;
			UserType = userType;
			Role = role;
			UserName = userName;
		}

		private LTRole? role;
	}
}
