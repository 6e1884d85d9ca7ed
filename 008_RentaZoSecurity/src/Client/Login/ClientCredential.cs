/*
 * Immutable user name and password, with a flag telling whether the password is already a hash
 * rather than plain text.
 */
namespace RentaZo.Security.Client.Login
{
	public class ClientCredential
	{
		public readonly string UserName;
		public readonly string Password;
		public readonly bool IsPasswordHashed;

		public ClientCredential(string userName, string password, bool isPasswordHashed)
		{
			this.UserName = userName;
			this.Password = password;
			this.IsPasswordHashed = isPasswordHashed;
		}
	}
	
}
