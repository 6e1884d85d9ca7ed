/*
 * Serializable, mutable set of a username, full name, email and user type, all filled by its only
 * constructor.
 */
using System;
using RentaZo.Security.LT;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	[Serializable]
	public class LTUserCandidate
	{
		public string Username, FullName, Email;
		public LTUserType UserType;

		public LTUserCandidate(string username, string fullName, string email, LTUserType userType)
		{
			Username = username;
			FullName = fullName;
			Email = email;
			UserType = userType;
		}
	}
}
