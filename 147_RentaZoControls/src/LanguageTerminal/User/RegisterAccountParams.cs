/*
 * Immutable bundle of the registration inputs passed as the worker argument; the class has no
 * modifier, so it is internal.
 */
namespace RentaZo.Controls.LanguageTerminal.User
{
	class RegisterAccountParams
	{
		public readonly string UserName;
		public readonly string EMailAddress;
		public readonly string Password;
		public readonly string FirstName;
		public readonly string LastName;

		public RegisterAccountParams( string userName, string emailAddress, string password, string firstName, string lastName )
		{
			UserName = userName;
			EMailAddress = emailAddress;
			Password = password;
			FirstName = firstName;
			LastName = lastName;
		}
	}
}
