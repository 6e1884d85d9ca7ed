/*
 * Immutable description of a user: identifiers, login and full names, email, user type, an
 * optional role, language pairs and a comment. Every field is readonly and is set only in the
 * constructors. The shorter constructor chains to the full one with Guid.Empty as MQSid, so a
 * caller without that identifier still gets a fully populated object.
 */
using System;
using RentaZo.Common;
using RentaZo.Security.LT;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	public class LTUser
	{
		public readonly Guid MQSid;

		public readonly string LTId;
		public readonly string LoginName, FullName, Email;
		public readonly LTUserType UserType;

		public readonly LTRole? Role;
		public readonly LanguagePair[] LanguagePairs;

		public readonly string Comment;

		public LTUser(string ltId, string loginName, string fullName, string email,
			LTUserType userType, LTRole? role, LanguagePair[] languagePairs, string comment)
			: this(Guid.Empty, ltId, loginName, fullName, email, userType, role, languagePairs, comment)
		{
		}

		public LTUser(Guid mqSid, string ltId, string loginName, string fullName, string email,
			LTUserType userType, LTRole? role, LanguagePair[] languagePairs, string comment)
		{
			MQSid = mqSid;

			LTId = ltId;
			LoginName = loginName;
			FullName = fullName;
			Email = email;
			UserType = userType;

			Role = role;
			LanguagePairs = languagePairs;

			Comment = comment;
		}
	}
}
