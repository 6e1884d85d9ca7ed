/*
 * Immutable user-name login request. The constructor fixes the encrypted credential, the client
 * product, the UI language and the login modes the client supports, and the class is serializable
 * for transport.
 */
using System;


namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class UserNameClientLoginInfo
	{
		public readonly EncryptedClientCredential EncryptedClientCredential;
		public readonly ClientProduct ClientProduct;
		public readonly string UILangCode;
		public readonly LoginMode SupportedLoginModes;
		
		public UserNameClientLoginInfo(EncryptedClientCredential encryptedClientCredential, ClientProduct clientProduct, string uiLangCode, LoginMode supportedLoginModes)
		{
			this.EncryptedClientCredential = encryptedClientCredential;
			this.ClientProduct = clientProduct;
			this.UILangCode = uiLangCode;
			this.SupportedLoginModes = supportedLoginModes;
		}
	}
}
