/*
 * Flag set of user-creation errors; each value is one bit, so 2 | 4 = 6 means both the email and
 * the username are taken.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	[Flags]
	public enum CreateUserErrorReason
	{
		None = 0,
		CannotCreateUserType										= 1,
		ExistingUserWithSameEmail									= 2,
		ExistingUserWithSameUsername								= 4,
		ExistingUserWithSameEmailOutsideOrg							= 8,
		ExistingUserWithSameUsernameOutsideOrg						= 16,
		InvalidEmail												= 32,
		InvalidUsername												= 64,
	}
}
