using System;
using RentaZo.Networking.Common.MiroNex.Authentication.Credential;
using RentaZo.Networking.Common.MiroNex.Authentication.Enums;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Login
{
	/// <summary>
	/// Parameterless and fully settable, so the properties can be filled one by one after
	/// construction.
	/// </summary>
	[Serializable]
	public class OidcClientLoginInfo
	{
		/// <summary>
		/// Cookie header of the login page response.
		/// </summary>
		public string LoginId { get; set; }

		/// <summary>
		/// This is the original username and password encrypted with the public key we have given to the client.
		/// </summary>
		public EncryptedClientCredential EncryptedClientCredential { get; set; }

		/// <summary>
		/// The client product's name and version from the client application.
		/// </summary>
		public ClientProduct ClientProduct { get; set; }

		/// <summary>
		/// UI language code of the client application.
		/// </summary>
		public string UILangCode { set; get; }

		/// <summary>
		/// A LoginMode value that says which login modes the client can handle.
		/// </summary>
		public LoginMode SupportedLoginModes { get; set; }

		public OidcClientLoginInfo()
		{
		}
	}
}
