/*
 * Immutable pair of entered user name or email and password, handed to the login worker as its
 * argument.
 */
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Common.LanguageTerminal.Cas;
namespace RentaZo.Controls.LanguageTerminal.User
{
	public class LoginParams
	{
		public readonly string UserNameOrEmail;
		public readonly string Password;

		public LoginParams( string userNameOrEmail, string password )
		{
			UserNameOrEmail = userNameOrEmail;
			Password = password;
		}
	}
}
