/*
 * Serializable, fully settable OIDC login request. Its only password field is the encrypted one
 * inside EncryptedClientCredential.
 */
using System;


namespace RentaZo.Security.Client.Login.Oidc
{
	[Serializable]
	public class OidcClientLoginInfo
	{
		public string LoginId { get; set; }

		public EncryptedClientCredential EncryptedClientCredential { get; set; }
		
		public ClientProduct ClientProduct { get; set; }
		
		public string UILangCode { get; set; }

		public LoginMode SupportedLoginModes { get; set; }
	}
}
