/*
 * Abstract base for login parameters. The constructors set only the credential and the supported
 * login modes, so ClientProduct and UILangCode stay null until a subclass assigns them through
 * their protected setters.
 */
using System.Security.Cryptography;


namespace RentaZo.Security.Client.Login
{
	public abstract class ClientLoginParam
	{
		public ClientCredential ClientCredential { get; protected set; }

		public ClientProduct ClientProduct { get; protected set; }

		public LoginMode SupportedLoginModes { get; protected set; }

		public string UILangCode { get; protected set; }

		/// <summary>
		/// Bundles the three loose values into a new ClientCredential, so both constructors end on
		/// the same assignments.
		/// </summary>
		protected ClientLoginParam(string userName, string password, bool isPasswordHashed, LoginMode supportedLoginModes) : this(new ClientCredential(userName, password, isPasswordHashed), supportedLoginModes)
		{
		}

		protected ClientLoginParam(ClientCredential clientCredential, LoginMode supportedLoginModes)
		{
			ClientCredential = clientCredential;
			SupportedLoginModes = supportedLoginModes;
		}
	}
	
}
